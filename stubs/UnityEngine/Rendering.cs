// Stand-in for the Unity engine: textures, renderers and the camera. Nothing is rendered; the host
// reads what would be drawn.
using System;

namespace UnityEngine
{
	public class Texture : Object
	{
		public int width { get; set; }
		public int height { get; set; }
	}

	public class Texture2D : Texture
	{
		public Texture2D(int width, int height)
		{
			this.width = width;
			this.height = height;
		}
	}

	public class Material : Object
	{
		public Material(Material source) { name = source.name; }

		internal Material(string name) { this.name = name; }
	}

	// Drawn as a unit quad under its transform.
	public class Renderer : Component
	{
		Material shared;
		bool ownMaterial;

		public bool enabled { get; set; } = true;

		public Material sharedMaterial
		{
			get { return shared; }
			set
			{
				shared = value;
				ownMaterial = false;
			}
		}

		// The first read gives the renderer its own copy of the shared material, as in Unity.
		public Material material
		{
			get
			{
				if (!ownMaterial && shared != null)
				{
					shared = new Material(shared) { name = shared.name + " (Instance)" };
					ownMaterial = true;
				}
				return shared;
			}
			set { sharedMaterial = value; }
		}
	}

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
