// Stand-in for the Unity engine: Component, Behaviour and MonoBehaviour with coroutines.
using System.Collections;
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
			return Coroutines.Start(this, (IEnumerator)method.Invoke(this, args));
		}

		public void StopAllCoroutines() { Coroutines.Stop(this); }
	}
}
