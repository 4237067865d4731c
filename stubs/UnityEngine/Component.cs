// Stand-in for the Unity engine: Component, Behaviour and MonoBehaviour with coroutines.
using System;
using System.Collections;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	public class Component : Object
	{
		GameObject owner;
		internal bool awoken;
		internal bool enableSent;
		internal bool started;

		internal void Attach(GameObject go) { owner = go; }

		// Engine components' own work: on enabling, and once a frame after the coroutines.
		internal virtual void OnEngineEnable() { }
		internal virtual void OnEngineDisable() { }
		internal virtual void EngineUpdate() { }

		public GameObject gameObject { get { return owner; } }
		public Transform transform { get { return owner.transform; } }
		public string tag { get { return owner.tag; } set { owner.tag = value; } }
		public override string name { get { return owner.name; } set { owner.name = value; } }

		public T GetComponent<T>() { return owner.GetComponent<T>(); }
		public Component GetComponent(Type type) { return owner.GetComponent(type); }

		// This object first, then its parents.
		public T GetComponentInParent<T>()
		{
			// Parents that are inactive are searched too, unlike Unity, whose GetComponentInParent
			// without includeInactive skips components on inactive objects.
			for (Transform t = transform; t != null; t = t.parent)
			{
				T c = t.gameObject.GetComponent<T>();
				if (c != null) return c;
			}
			return default(T);
		}

		// This object and its children, depth first; inactive ones only when asked.
		public T[] GetComponentsInChildren<T>(bool includeInactive)
		{
			return Engine.Hierarchy(owner).Where(g => includeInactive || g.activeInHierarchy)
				.SelectMany(g => g.components).Where(c => !c.destroyed).OfType<T>().ToArray();
		}

		public T GetComponentInChildren<T>() { return owner.GetComponentInChildren<T>(); }

		public void SendMessage(string methodName, SendMessageOptions options) { SendMessage(methodName, null, options); }

		public void SendMessage(string methodName, object value, SendMessageOptions options)
		{
			Engine.SendMessage(owner, methodName, value, options);
		}
	}

	public class Behaviour : Component
	{
		bool enabledFlag = true;

		public bool enabled
		{
			get { return enabledFlag; }
			set
			{
				if (enabledFlag == value) return;
				enabledFlag = value;
				Engine.EnabledChanged(this);
			}
		}

		public bool isActiveAndEnabled { get { return enabledFlag && gameObject.activeInHierarchy; } }
	}

	public class MonoBehaviour : Behaviour
	{
		public Coroutine StartCoroutine(IEnumerator routine) { return Coroutines.Start(this, routine); }

		public Coroutine StartCoroutine(string methodName) { return StartCoroutine(methodName, null); }

		public Coroutine StartCoroutine(string methodName, object value)
		{
			MethodInfo method = Messages.Find(GetType(), methodName);
			if (method == null || !typeof(IEnumerator).IsAssignableFrom(method.ReturnType))
			{
				Debug.LogError("Coroutine '" + methodName + "' couldn't be started!");
				return null;
			}
			object[] args = method.GetParameters().Length == 0 ? new object[0] : new[] { value };
			Coroutine c = Coroutines.Start(this, (IEnumerator)method.Invoke(this, args));
			if (c != null) c.methodName = methodName;
			return c;
		}

		// Stops only the coroutines started by that name, as in Unity.
		public void StopCoroutine(string methodName) { Coroutines.Stop(this, methodName); }

		public void StopAllCoroutines() { Coroutines.Stop(this); }
	}
}
