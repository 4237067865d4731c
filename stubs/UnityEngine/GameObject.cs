// Stand-in for the Unity engine: GameObject, its components, activation and messages.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public enum SendMessageOptions { RequireReceiver = 0, DontRequireReceiver = 1 }

	public sealed class GameObject : Object
	{
		internal readonly List<Component> components = new List<Component>();
		internal bool activeFlag = true;
		internal bool keptOnLoad;
		// A prefab: an asset outside the scene, which only Instantiate brings in.
		internal bool asset;
		Transform ownTransform;

		public GameObject() : this("New Game Object") { }

		public GameObject(string name) : this(name, new Transform()) { }

		// Used by Instantiate: the clone's transform type follows the original's.
		internal GameObject(string name, Transform transformComponent)
		{
			this.name = name;
			ownTransform = transformComponent;
			ownTransform.Attach(this);
			components.Add(ownTransform);
			Engine.Register(this);
		}

		public Transform transform { get { return ownTransform; } }
		public GameObject gameObject { get { return this; } }
		public string tag { get; set; } = "Untagged";
		public bool activeSelf { get { return activeFlag; } }
		public bool activeInHierarchy
		{
			get
			{
				for (Transform t = ownTransform; t != null; t = t.parentTransform)
					if (!t.gameObject.activeFlag || t.gameObject.asset) return false;
				return !destroyed;
			}
		}

		public void SetActive(bool value)
		{
			if (activeFlag == value) return;
			List<GameObject> before = Engine.Hierarchy(this).Where(g => g.activeInHierarchy).ToList();
			activeFlag = value;
			if (value) Engine.Activate(this);
			else Engine.Deactivate(before);
		}

		public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }

		public Component AddComponent(Type type) { return Engine.AddComponent(this, type); }

		internal Component Adopt(Component c)
		{
			c.Attach(this);
			components.Add(c);
			return c;
		}

		public void SendMessage(string methodName, SendMessageOptions options) { SendMessage(methodName, null, options); }

		public void SendMessage(string methodName, object value, SendMessageOptions options)
		{
			Engine.SendMessage(this, methodName, value, options);
		}

		public T GetComponent<T>() { return (T)(object)GetComponent(typeof(T)); }

		public Component GetComponent(Type type) { return components.FirstOrDefault(c => !c.destroyed && type.IsInstanceOfType(c)); }

		// This object first, then its active children, depth first.
		public T GetComponentInChildren<T>()
		{
			foreach (GameObject g in Engine.Hierarchy(this))
			{
				if (!g.activeInHierarchy) continue;
				Component c = g.GetComponent(typeof(T));
				if (c != null) return (T)(object)c;
			}
			return default(T);
		}

		public void SendMessage(string methodName) { SendMessage(methodName, null); }

		public void SendMessage(string methodName, object value)
		{
			Engine.SendMessage(this, methodName, value, SendMessageOptions.RequireReceiver);
		}

		// Only active objects are found.
		public static GameObject Find(string name)
		{
			// A name containing '/' is compared here as one whole name. Unity instead reads it as
			// a path down the hierarchy.
			return Engine.Objects().FirstOrDefault(g => g.name == name && g.activeInHierarchy);
		}

		public static GameObject[] FindGameObjectsWithTag(string tag)
		{
			// A tag that no object carries gives an empty array in this stub. Unity throws when
			// the tag is not defined in its tag list.
			return Engine.Objects().Where(g => g.tag == tag && g.activeInHierarchy).ToArray();
		}
	}
}
