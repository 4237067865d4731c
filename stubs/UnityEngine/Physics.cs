// Stand-in for the Unity engine: rays against box colliders.
using System;

namespace UnityEngine
{
	public struct Ray
	{
		public Vector3 origin { get; set; }
		public Vector3 direction { get; set; }

		public Ray(Vector3 origin, Vector3 direction)
		{
			this.origin = origin;
			this.direction = direction.normalized;
		}

		public Vector3 GetPoint(float distance) { return origin + direction * distance; }
	}

	public struct RaycastHit
	{
		public Collider collider { get; internal set; }
		public Vector3 point { get; internal set; }
		public float distance { get; internal set; }
		public Transform transform { get { return collider == null ? null : collider.transform; } }
	}

	public class Collider : Component
	{
		public bool enabled { get; set; } = true;

		// Distance along the ray to this collider, or null when the ray misses it.
		internal virtual float? Intersect(Ray ray, float maxDistance) { return null; }
	}

	// A box of the given size around the centre, in the object's own space.
	public class BoxCollider : Collider
	{
		public Vector3 center { get; set; } = Vector3.zero;
		public Vector3 size { get; set; } = Vector3.one;

		internal override float? Intersect(Ray ray, float maxDistance)
		{
			Transform t = transform;
			Vector3 o = t.InverseTransformPoint(ray.origin) - center;
			Vector3 end = t.InverseTransformPoint(ray.origin + ray.direction) - center;
			Vector3 d = end - o;
			float enter = float.NegativeInfinity, exit = float.PositiveInfinity;
			for (int i = 0; i < 3; i++)
			{
				float half = Math.Abs(size[i]) / 2f;
				if (Math.Abs(d[i]) < 1E-12f)
				{
					if (o[i] < -half || o[i] > half) return null;
					continue;
				}
				float a = (-half - o[i]) / d[i], b = (half - o[i]) / d[i];
				enter = Math.Max(enter, Math.Min(a, b));
				exit = Math.Min(exit, Math.Max(a, b));
			}
			// The parameter is in world units, since the direction was one world unit long.
			if (exit < Math.Max(enter, 0f)) return null;
			float distance = Math.Max(enter, 0f);
			return distance <= maxDistance ? distance : (float?)null;
		}
	}

	public static class Physics
	{
		public static bool Raycast(Ray ray, out RaycastHit hitInfo) { return Raycast(ray, out hitInfo, float.PositiveInfinity); }

		// The nearest enabled collider on an active object.
		public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance)
		{
			hitInfo = default(RaycastHit);
			float best = float.PositiveInfinity;
			foreach (Object o in Engine.Find(typeof(Collider), false))
			{
				var c = (Collider)o;
				if (!c.enabled) continue;
				float? hit = c.Intersect(ray, maxDistance);
				if (hit.HasValue && hit.Value < best)
				{
					best = hit.Value;
					hitInfo = new RaycastHit { collider = c, point = ray.GetPoint(hit.Value), distance = hit.Value };
				}
			}
			return best < float.PositiveInfinity;
		}
	}
}
