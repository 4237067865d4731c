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
		Transform ownTransform;

		public GameObject() : this("New Game Object") { }

		public GameObject(string name) : this(name, new Type[0]) { }

		public GameObject(string name, params Type[] components) : this(name, new Transform())
		{
			foreach (Type t in components) AddComponent(t);
		}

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
		public int layer { get; set; }
		public bool activeSelf { get { return activeFlag; } }
		public bool activeInHierarchy
		{
			get
			{
				for (Transform t = ownTransform; t != null; t = t.parentTransform)
					if (!t.gameObject.activeFlag) return false;
				return !destroyed;
			}
		}

		public bool CompareTag(string other) { return tag == other; }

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

		public T GetComponent<T>() { return (T)(object)GetComponent(typeof(T)); }

		public Component GetComponent(Type type) { return components.FirstOrDefault(c => !c.destroyed && type.IsInstanceOfType(c)); }

		public Component GetComponent(string type) { return components.FirstOrDefault(c => !c.destroyed && c.GetType().Name == type); }

		public T[] GetComponents<T>() { return components.Where(c => !c.destroyed && c is T).Cast<T>().ToArray(); }

		public T GetComponentInChildren<T>() { return GetComponentInChildren<T>(false); }

		public T GetComponentInChildren<T>(bool includeInactive)
		{
			return GetComponentsInChildren<T>(includeInactive).FirstOrDefault();
		}

		public T[] GetComponentsInChildren<T>() { return GetComponentsInChildren<T>(false); }

		public T[] GetComponentsInChildren<T>(bool includeInactive)
		{
			return Engine.Hierarchy(this)
				.Where(g => includeInactive || g.activeInHierarchy)
				.SelectMany(g => g.GetComponents<T>()).ToArray();
		}

		public T GetComponentInParent<T>()
		{
			for (Transform t = ownTransform; t != null; t = t.parentTransform)
			{
				if (!t.gameObject.activeInHierarchy) continue;
				T found = t.gameObject.GetComponent<T>();
				if (found != null) return found;
			}
			return default(T);
		}

		public void SendMessage(string methodName) { SendMessage(methodName, null, SendMessageOptions.RequireReceiver); }
		public void SendMessage(string methodName, object value) { SendMessage(methodName, value, SendMessageOptions.RequireReceiver); }
		public void SendMessage(string methodName, SendMessageOptions options) { SendMessage(methodName, null, options); }

		public void SendMessage(string methodName, object value, SendMessageOptions options)
		{
			Engine.SendMessage(new[] { this }, methodName, value, options);
		}

		public void BroadcastMessage(string methodName) { BroadcastMessage(methodName, null, SendMessageOptions.RequireReceiver); }
		public void BroadcastMessage(string methodName, object parameter) { BroadcastMessage(methodName, parameter, SendMessageOptions.RequireReceiver); }
		public void BroadcastMessage(string methodName, SendMessageOptions options) { BroadcastMessage(methodName, null, options); }

		public void BroadcastMessage(string methodName, object parameter, SendMessageOptions options)
		{
			Engine.SendMessage(Engine.Hierarchy(this), methodName, parameter, options);
		}

		// Only active objects are found.
		public static GameObject Find(string name)
		{
			return Engine.Objects().FirstOrDefault(g => g.name == name && g.activeInHierarchy);
		}

		public static GameObject[] FindGameObjectsWithTag(string tag)
		{
			return Engine.Objects().Where(g => g.tag == tag && g.activeInHierarchy).ToArray();
		}

		public static GameObject FindWithTag(string tag) { return FindGameObjectsWithTag(tag).FirstOrDefault(); }

		public static GameObject FindGameObjectWithTag(string tag) { return FindWithTag(tag); }
	}
}
