// Stand-in for the Unity engine: colliders, rays, Physics.Raycast and triggers. Nothing moves by
// physics; a ray finds the nearest enabled collider on an active object, and a collider that comes
// to overlap a trigger sends OnTriggerEnter.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public class Collider : Component
	{
		public bool enabled { get; set; } = true;
		public bool isTrigger { get; set; }

		// The world box around the unit box under the transform.
		internal void Bounds(out Vector3 min, out Vector3 max)
		{
			min = new Vector3(float.MaxValue, float.MaxValue, float.MaxValue);
			max = new Vector3(float.MinValue, float.MinValue, float.MinValue);
			for (int i = 0; i < 8; i++)
			{
				Vector3 p = transform.TransformPoint(new Vector3((i & 1) - 0.5f, (i >> 1 & 1) - 0.5f, (i >> 2 & 1) - 0.5f));
				min = new Vector3(Math.Min(min.x, p.x), Math.Min(min.y, p.y), Math.Min(min.z, p.z));
				max = new Vector3(Math.Max(max.x, p.x), Math.Max(max.y, p.y), Math.Max(max.z, p.z));
			}
		}

		// The distance along the ray to where it enters the collider, if it does.
		internal virtual bool Intersect(Ray ray, out float distance)
		{
			distance = 0f;
			return false;
		}

		// As in Unity, only a mesh gives the texture coordinate of a hit.
		internal virtual Vector2 TextureCoord(Vector3 point) { return new Vector2(0, 0); }
	}

	// A mesh of one unit quad in the object's xy plane, facing -z: the quad that a renderer is
	// drawn as. Its texture runs from (0, 0) at the bottom left corner to (1, 1) at the top right.
	public sealed class MeshCollider : Collider
	{
		internal override bool Intersect(Ray ray, out float distance)
		{
			Vector3 o = transform.InverseTransformPoint(ray.origin);
			Vector3 d = transform.InverseTransformPoint(ray.origin + ray.direction) - o;
			distance = Math.Abs(d.z) < 1E-09f ? -1f : -o.z / d.z;
			if (distance < 0f) return false;
			Vector3 p = o + d * distance;
			return Math.Abs(p.x) <= 0.5f && Math.Abs(p.y) <= 0.5f;
		}

		internal override Vector2 TextureCoord(Vector3 point)
		{
			Vector3 p = transform.InverseTransformPoint(point);
			return new Vector2(p.x + 0.5f, p.y + 0.5f);
		}
	}

	// A unit box around the object's origin, under its transform's position, rotation and scale.
	public sealed class BoxCollider : Collider
	{
		internal override bool Intersect(Ray ray, out float distance)
		{
			distance = 0f;
			Vector3 o = transform.InverseTransformPoint(ray.origin);
			Vector3 d = transform.InverseTransformPoint(ray.origin + ray.direction) - o;
			float enter = float.NegativeInfinity, exit = float.PositiveInfinity;
			float[] origin = { o.x, o.y, o.z }, dir = { d.x, d.y, d.z };
			for (int i = 0; i < 3; i++)
			{
				if (Math.Abs(dir[i]) < 1E-09f)
				{
					if (origin[i] < -0.5f || origin[i] > 0.5f) return false;
					continue;
				}
				float t1 = (-0.5f - origin[i]) / dir[i], t2 = (0.5f - origin[i]) / dir[i];
				enter = Math.Max(enter, Math.Min(t1, t2));
				exit = Math.Min(exit, Math.Max(t1, t2));
			}
			if (exit < Math.Max(enter, 0f)) return false;
			// The local parameter is the world one, since d maps back to the unit world direction.
			distance = Math.Max(enter, 0f);
			return true;
		}
	}

	public struct Ray
	{
		internal readonly Vector3 origin;
		internal readonly Vector3 direction;

		public Ray(Vector3 origin, Vector3 direction)
		{
			this.origin = origin;
			this.direction = direction.normalized;
		}

		internal Vector3 GetPoint(float distance) { return origin + direction * distance; }
	}

	public struct RaycastHit
	{
		public Collider collider { get; internal set; }
		public Vector3 point { get; internal set; }
		public Vector2 textureCoord { get; internal set; }
		public Transform transform { get { return collider == null ? null : collider.transform; } }
	}

	public static class Physics
	{
		static HashSet<KeyValuePair<Collider, Collider>> touching = new HashSet<KeyValuePair<Collider, Collider>>();

		internal static void Reset() { touching = new HashSet<KeyValuePair<Collider, Collider>>(); }

		// The physics step before Update: each pair with a trigger that has come to overlap since
		// the last step sends OnTriggerEnter to both objects, each with the other's collider.
		internal static void Step()
		{
			List<Collider> colliders = Engine.Find(typeof(Collider)).Cast<Collider>().Where(c => c.enabled).ToList();
			var now = new HashSet<KeyValuePair<Collider, Collider>>();
			for (int i = 0; i < colliders.Count; i++)
				for (int j = i + 1; j < colliders.Count; j++)
				{
					Collider a = colliders[i], b = colliders[j];
					if (!a.isTrigger && !b.isTrigger) continue;
					Vector3 amin, amax, bmin, bmax;
					a.Bounds(out amin, out amax);
					b.Bounds(out bmin, out bmax);
					if (amin.x > bmax.x || bmin.x > amax.x || amin.y > bmax.y || bmin.y > amax.y || amin.z > bmax.z || bmin.z > amax.z) continue;
					var pair = new KeyValuePair<Collider, Collider>(a, b);
					now.Add(pair);
					if (touching.Contains(pair)) continue;
					Engine.SendMessage(a.gameObject, "OnTriggerEnter", b, SendMessageOptions.DontRequireReceiver);
					Engine.SendMessage(b.gameObject, "OnTriggerEnter", a, SendMessageOptions.DontRequireReceiver);
				}
			touching = now;
		}

		public static bool Raycast(Ray ray, out RaycastHit hitInfo) { return Raycast(ray, out hitInfo, float.PositiveInfinity); }

		// A ray without a direction hits nothing.
		public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance)
		{
			hitInfo = new RaycastHit();
			if (ray.direction.magnitude < 1E-05f) return false;
			bool found = false;
			float nearest = 0f;
			foreach (Collider c in Engine.Find(typeof(Collider)))
			{
				float distance;
				if (!c.enabled || !c.Intersect(ray, out distance) || distance > maxDistance) continue;
				if (found && distance >= nearest) continue;
				found = true;
				nearest = distance;
				Vector3 point = ray.GetPoint(distance);
				hitInfo = new RaycastHit { collider = c, point = point, textureCoord = c.TextureCoord(point) };
			}
			return found;
		}
	}
}
