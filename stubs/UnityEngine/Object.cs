// Stand-in for the Unity engine: UnityEngine.Object, with Unity's null rules, Destroy and Instantiate,
// and Resources.
using System;
using System.Linq;

namespace UnityEngine
{
	public class Object
	{
		internal bool destroyed;
		string objectName = "";

		public virtual string name
		{
			get { return objectName; }
			set { objectName = value; }
		}

		// A destroyed object equals null, as in Unity.
		static bool IsNull(Object o) { return ReferenceEquals(o, null) || o.destroyed; }

		public static implicit operator bool(Object o) { return !IsNull(o); }

		public static bool operator ==(Object a, Object b)
		{
			bool aNull = IsNull(a), bNull = IsNull(b);
			if (aNull || bNull) return aNull && bNull;
			return ReferenceEquals(a, b);
		}

		public static bool operator !=(Object a, Object b) { return !(a == b); }

		public override bool Equals(object other)
		{
			if (other is Object o) return this == o;
			return other == null && IsNull(this);
		}

		public override int GetHashCode() { return System.Runtime.CompilerServices.RuntimeHelpers.GetHashCode(this); }

		public override string ToString() { return name + " (" + GetType().FullName + ")"; }

		// Destruction waits for the end of the frame, after the delay in game seconds.
		public static void Destroy(Object obj) { Destroy(obj, 0f); }

		public static void Destroy(Object obj, float t)
		{
			if (IsNull(obj)) return;
			Engine.QueueDestroy(obj, t);
		}

		public static void DestroyImmediate(Object obj)
		{
			if (IsNull(obj)) return;
			Engine.DestroyNow(obj);
		}

		public static void DontDestroyOnLoad(Object target)
		{
			GameObject go = target as GameObject ?? (target as Component)?.gameObject;
			if (go != null) go.transform.root.gameObject.keptOnLoad = true;
		}

		public static T Instantiate<T>(T original) where T : Object { return (T)Engine.Clone(original, null, null); }

		public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object
		{
			return (T)Engine.Clone(original, position, rotation);
		}

		public static Object FindObjectOfType(Type type) { return Engine.Find(type).FirstOrDefault(); }

		// Objects on active GameObjects only; the array has the asked type.
		public static Object[] FindObjectsOfType(Type type)
		{
			return Engine.ToArray(type, Engine.Find(type));
		}

		public static T[] FindObjectsOfType<T>() where T : Object
		{
			return Engine.Find(typeof(T)).Cast<T>().ToArray();
		}
	}

	public static class Resources
	{
		// Every loaded object of the type, inactive ones and prefabs included; the array has the
		// asked type.
		public static Object[] FindObjectsOfTypeAll(Type type)
		{
			return Engine.ToArray(type, Engine.Find(type, true));
		}

		public static T[] FindObjectsOfTypeAll<T>() where T : Object
		{
			return Engine.Find(typeof(T), true).Cast<T>().ToArray();
		}
	}
}
