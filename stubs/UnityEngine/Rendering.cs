// Stand-in for the Unity engine: textures, materials, renderers and the camera. Nothing is
// rendered; the host reads what would be drawn.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public enum TextureFormat { ARGB32 = 5, RGBA32 = 4, RGB24 = 3, DXT1 = 10 }

	public class Texture : Object
	{
		public virtual int width { get; set; }
		public virtual int height { get; set; }
	}

	public class Texture2D : Texture
	{
		Color[] pixels;

		public Texture2D(int width, int height) : this(width, height, TextureFormat.RGBA32, true) { }

		public Texture2D(int width, int height, TextureFormat format, bool mipChain)
		{
			this.width = width;
			this.height = height;
		}

		// Coordinates out of range repeat, as with Unity's default wrap mode.
		int Index(int x, int y)
		{
			x = ((x % width) + width) % width;
			y = ((y % height) + height) % height;
			return y * width + x;
		}

		public Color GetPixel(int x, int y) { return pixels == null ? Color.white : pixels[Index(x, y)]; }

		public void SetPixel(int x, int y, Color color)
		{
			if (pixels == null)
			{
				pixels = new Color[width * height];
				for (int i = 0; i < pixels.Length; i++) pixels[i] = Color.white;
			}
			pixels[Index(x, y)] = color;
		}

		public void Apply() { }
	}

	public class Shader : Object { }

	// Properties by name; color is the "_Color" property and mainTexture "_MainTex".
	public class Material : Object
	{
		readonly Dictionary<string, object> properties = new Dictionary<string, object>();

		public Shader shader { get; set; }

		public Material(Shader shader) { this.shader = shader; }

		public Material(Material source)
		{
			shader = source.shader;
			properties = new Dictionary<string, object>(source.properties);
			name = source.name;
		}

		public Color color { get { return GetColor("_Color"); } set { SetColor("_Color", value); } }
		public Texture mainTexture { get { return GetTexture("_MainTex"); } set { SetTexture("_MainTex", value); } }

		public bool HasProperty(string propertyName) { return properties.ContainsKey(propertyName); }

		T Get<T>(string propertyName, T fallback)
		{
			object value;
			return properties.TryGetValue(propertyName, out value) && value is T t ? t : fallback;
		}

		public Color GetColor(string propertyName) { return Get(propertyName, Color.white); }
		public void SetColor(string propertyName, Color value) { properties[propertyName] = value; }
		public float GetFloat(string propertyName) { return Get(propertyName, 0f); }
		public void SetFloat(string propertyName, float value) { properties[propertyName] = value; }
		public Texture GetTexture(string propertyName) { return Get<Texture>(propertyName, null); }
		public void SetTexture(string propertyName, Texture value) { properties[propertyName] = value; }
	}

	// Drawn as a unit quad under its transform.
	public class Renderer : Component
	{
		bool enabledFlag = true;
		Material[] shared = new Material[0];
		bool instanced;

		public bool enabled { get { return enabledFlag; } set { enabledFlag = value; } }

		public Material sharedMaterial
		{
			get { return shared.Length > 0 ? shared[0] : null; }
			set { shared = new[] { value }; instanced = false; }
		}

		public Material[] sharedMaterials { get { return (Material[])shared.Clone(); } set { shared = (Material[])value.Clone(); instanced = false; } }

		// As in Unity, the first use gives this renderer its own copies of its materials.
		public Material[] materials
		{
			get
			{
				if (!instanced)
				{
					shared = Array.ConvertAll(shared, m => m == null ? null : new Material(m) { name = m.name + " (Instance)" });
					instanced = true;
				}
				return (Material[])shared.Clone();
			}
			set { shared = (Material[])value.Clone(); instanced = true; }
		}

		public Material material
		{
			get
			{
				if (shared.Length == 0) { shared = new[] { new Material((Shader)null) }; instanced = true; }
				return materials[0];
			}
			set { shared = new[] { value }; instanced = true; }
		}
	}

	public class MeshRenderer : Renderer { }

	public sealed class SpriteRenderer : Renderer
	{
		public Color color { get; set; } = Color.white;
	}

	public sealed class TextMesh : Component
	{
		public string text { get; set; } = "";
		public Color color { get; set; } = Color.white;
	}

	public sealed class Camera : Behaviour
	{
		public bool orthographic { get; set; }
		public float orthographicSize { get; set; } = 5f;
		public float fieldOfView { get; set; } = 60f;
		public float nearClipPlane { get; set; } = 0.3f;
		public float farClipPlane { get; set; } = 1000f;
		public float depth { get; set; }
		public Color backgroundColor { get; set; } = new Color(0.192f, 0.302f, 0.475f, 0f);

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

		float aspect { get { return (float)Screen.width / Screen.height; } }

		// Half the view's width and height at a distance in front of the camera.
		Vector2 HalfExtent(float distance)
		{
			float halfHeight = orthographic ? orthographicSize : distance * (float)Math.Tan(fieldOfView * Mathf.Deg2Rad / 2f);
			return new Vector2(halfHeight * aspect, halfHeight);
		}

		// Screen points are in pixels from the bottom left; z is the distance in front of the camera.
		public Vector3 ScreenToWorldPoint(Vector3 position)
		{
			Vector2 half = HalfExtent(position.z);
			var local = new Vector3((position.x / Screen.width * 2f - 1f) * half.x, (position.y / Screen.height * 2f - 1f) * half.y, position.z);
			return transform.position + transform.rotation * local;
		}

		public Vector3 WorldToScreenPoint(Vector3 position)
		{
			Vector3 local = Quaternion.Inverse(transform.rotation) * (position - transform.position);
			Vector2 half = HalfExtent(local.z);
			return new Vector3((local.x / half.x + 1f) / 2f * Screen.width, (local.y / half.y + 1f) / 2f * Screen.height, local.z);
		}

		public Ray ScreenPointToRay(Vector3 position)
		{
			if (orthographic)
				return new Ray(ScreenToWorldPoint(new Vector3(position.x, position.y, nearClipPlane)), transform.forward);
			Vector3 far = ScreenToWorldPoint(new Vector3(position.x, position.y, 1f));
			return new Ray(transform.position, far - transform.position);
		}
	}
}
