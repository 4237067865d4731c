// Stand-in for the Unity engine: textures, shaders, materials, renderers, the camera and SystemInfo.
// Nothing is rendered; the host reads what would be drawn.
using System;
using System.Collections.Generic;
using System.IO;
using System.Runtime.InteropServices;

namespace UnityEngine
{
	public class Texture : Object
	{
		public int width { get; set; }
		public int height { get; set; }
	}

	public enum TextureFormat { ARGB32 = 5, DXT1 = 10 }

	// Pixels start clear. Coordinates outside the texture repeat, as with the default wrap mode.
	public class Texture2D : Texture
	{
		Color[] pixels;

		public Texture2D(int width, int height)
		{
			this.width = width;
			this.height = height;
		}

		public Texture2D(int width, int height, TextureFormat format, bool mipChain) : this(width, height) { }

		int Index(int x, int y)
		{
			if (pixels == null) pixels = new Color[width * height];
			return ((y % height + height) % height) * width + (x % width + width) % width;
		}

		public Color GetPixel(int x, int y) { return pixels == null ? default(Color) : pixels[Index(x, y)]; }
		public void SetPixel(int x, int y, Color color)
		{
			int i = Index(x, y);
			pixels[i] = color;
		}

		// Uploads to the GPU in Unity; nothing is drawn here.
		public void Apply() { }

		// For the host: whether pixels were set, and their mean.
		internal bool Painted { get { return pixels != null; } }

		internal Color Mean()
		{
			var sum = new Color(0, 0, 0, 0);
			foreach (Color c in pixels) sum = sum + c;
			return sum / pixels.Length;
		}

		// Takes the size of a PNG or JPEG image (its pixels are not kept: nothing is drawn); other
		// data leaves an 8x8 texture, as in Unity.
		public bool LoadImage(byte[] data)
		{
			width = height = 8;
			pixels = null;
			if (data.Length > 24 && data[0] == 0x89 && data[1] == 'P' && data[2] == 'N' && data[3] == 'G')
			{
				width = BigEndian(data, 16, 4);
				height = BigEndian(data, 20, 4);
				return true;
			}
			if (data.Length < 4 || data[0] != 0xFF || data[1] != 0xD8) return false;
			for (int i = 2; i + 9 < data.Length && data[i] == 0xFF; i += 2 + BigEndian(data, i + 2, 2))
			{
				int marker = data[i + 1];
				if (marker >= 0xC0 && marker <= 0xCF && marker != 0xC4 && marker != 0xC8 && marker != 0xCC)
				{
					height = BigEndian(data, i + 5, 2);
					width = BigEndian(data, i + 7, 2);
					return true;
				}
			}
			return false;
		}

		static int BigEndian(byte[] data, int at, int count)
		{
			int value = 0;
			for (int i = 0; i < count; i++) value = value << 8 | data[at + i];
			return value;
		}
	}

	public sealed class Shader : Object { }

	public sealed class ReflectionProbe : Behaviour { }

	// The device: this machine.
	public static class SystemInfo
	{
		public static int graphicsShaderLevel { get; set; } = 50;
		public static string deviceName { get { return Environment.MachineName; } }
		public static string deviceModel { get { return RuntimeInformation.OSArchitecture.ToString(); } }
		public static DeviceType deviceType { get { return DeviceType.Desktop; } }
		public static string operatingSystem { get { return RuntimeInformation.OSDescription; } }

		public static string deviceUniqueIdentifier
		{
			get { return File.Exists("/etc/machine-id") ? File.ReadAllText("/etc/machine-id").Trim() : "n/a"; }
		}
	}

	// A material keeps the values set on it by name; its shader is not run. color is "_Color" and
	// a property is there once it is set.
	public class Material : Object
	{
		internal readonly Dictionary<string, object> properties = new Dictionary<string, object>();

		public Material(Shader shader) { this.shader = shader; }

		public Material(Material source)
		{
			name = source.name;
			shader = source.shader;
			properties = new Dictionary<string, object>(source.properties);
		}

		public Shader shader { get; set; }

		public Color color { get { return GetColor("_Color"); } set { SetColor("_Color", value); } }

		public bool HasProperty(string name) { return properties.ContainsKey(name); }

		T Get<T>(string name)
		{
			object value;
			return properties.TryGetValue(name, out value) && value is T ? (T)value : default(T);
		}

		public Color GetColor(string name) { return Get<Color>(name); }
		public void SetColor(string name, Color value) { properties[name] = value; }
		public float GetFloat(string name) { return Get<float>(name); }
		public void SetFloat(string name, float value) { properties[name] = value; }
		public void SetTexture(string name, Texture value) { properties[name] = value; }
		public Texture GetTexture(string name) { return Get<Texture>(name); }
	}

	// Drawn as a unit quad under its transform.
	public class Renderer : Component
	{
		// The shared materials; the first is sharedMaterial.
		internal Material[] shared = new Material[1];
		bool ownMaterial;

		public bool enabled { get; set; } = true;

		public Material sharedMaterial
		{
			get { return shared[0]; }
			set
			{
				shared[0] = value;
				ownMaterial = false;
			}
		}

		// The first read gives the renderer its own copy of the shared material, as in Unity.
		public Material material
		{
			get
			{
				Own();
				return shared[0];
			}
			set { sharedMaterial = value; }
		}

		// Like material, for every material of the renderer; the array is a copy.
		public Material[] materials
		{
			get
			{
				Own();
				return (Material[])shared.Clone();
			}
			set
			{
				shared = (Material[])value.Clone();
				ownMaterial = false;
			}
		}

		void Own()
		{
			if (ownMaterial) return;
			for (int i = 0; i < shared.Length; i++)
				if (shared[i] != null) shared[i] = new Material(shared[i]) { name = shared[i].name + " (Instance)" };
			ownMaterial = true;
		}
	}

	// A legacy screen picture, which scripts switch on and off.
	public sealed class GUITexture : Behaviour { }

	public sealed class SpriteRenderer : Renderer
	{
		public Color color { get; set; } = Color.white;
	}

	public sealed class TextMesh : Component
	{
		public Color color { get; set; } = Color.white;
	}

	public sealed class Camera : Behaviour
	{
		public bool orthographic { get; set; }
		public float orthographicSize { get; set; } = 5f;
		public float fieldOfView { get; set; } = 60f;
		public float nearClipPlane { get; set; } = 0.3f;
		public float depth { get; set; }
		public Color backgroundColor { get; set; } = new Color(0.19215687f, 0.3019608f, 0.4745098f, 0.019607844f);

		// The first enabled camera tagged MainCamera on an active object.
		public static Camera main
		{
			get
			{
				foreach (GameObject g in GameObject.FindGameObjectsWithTag("MainCamera"))
				{
					Camera c = g.GetComponent<Camera>();
					if (c != null && c.enabled) return c;
				}
				return null;
			}
		}

		// Half the view's width and height at a distance in front of the camera.
		Vector2 HalfExtent(float distance)
		{
			float halfHeight = orthographic ? orthographicSize : distance * (float)Math.Tan(fieldOfView * Math.PI / 360.0);
			return new Vector2(halfHeight * Screen.width / Screen.height, halfHeight);
		}

		// Screen points are in pixels from the bottom left; z is the distance in front of the camera.
		public Vector3 ScreenToWorldPoint(Vector3 position)
		{
			Vector2 half = HalfExtent(position.z);
			var local = new Vector3((position.x / Screen.width * 2f - 1f) * half.x, (position.y / Screen.height * 2f - 1f) * half.y, position.z);
			return transform.position + transform.rotation * local;
		}

		// From the near plane: along the view for an orthographic camera, away from the eye otherwise.
		public Ray ScreenPointToRay(Vector3 position)
		{
			Vector3 origin = ScreenToWorldPoint(new Vector3(position.x, position.y, nearClipPlane));
			return new Ray(origin, orthographic ? transform.rotation * new Vector3(0, 0, 1) : origin - transform.position);
		}

		public Vector3 WorldToScreenPoint(Vector3 position)
		{
			Vector3 local = Quaternion.Inverse(transform.rotation) * (position - transform.position);
			Vector2 half = HalfExtent(local.z);
			return new Vector3((local.x / half.x + 1f) / 2f * Screen.width, (local.y / half.y + 1f) / 2f * Screen.height, local.z);
		}
	}
}
