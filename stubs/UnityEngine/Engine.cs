// Stand-in for the Unity engine: the object registry and the rules by which Unity wakes, enables,
// clones, messages and destroys objects. Internal; the host drives it through Host.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	static class Engine
	{
		static List<GameObject> objects = new List<GameObject>();
		static List<KeyValuePair<Object, float>> pendingDestroys = new List<KeyValuePair<Object, float>>();
		// While a scene is built, Awake and OnEnable wait until the whole scene exists.
		internal static List<GameObject> loading;

		// The old objects count as destroyed, so scripts' static references to them read as null.
		internal static void Reset()
		{
			// Objects are only marked destroyed here, with no OnDisable or OnDestroy, whereas
			// Unity sends both to the scripts on any object it destroys.
			foreach (GameObject g in objects)
			{
				g.destroyed = true;
				foreach (Component c in g.components) c.destroyed = true;
			}
			objects = new List<GameObject>();
			pendingDestroys = new List<KeyValuePair<Object, float>>();
			loading = null;
		}

		internal static void Register(GameObject go)
		{
			objects.Add(go);
			if (loading != null) loading.Add(go);
		}

		internal static List<GameObject> Objects() { return objects.Where(g => !g.destroyed).ToList(); }

		internal static List<GameObject> Hierarchy(GameObject root)
		{
			var list = new List<GameObject>();
			AddHierarchy(root.transform, list);
			return list;
		}

		static void AddHierarchy(Transform t, List<GameObject> list)
		{
			list.Add(t.gameObject);
			foreach (Transform c in t.children.ToList()) AddHierarchy(c, list);
		}

		internal static IEnumerable<MonoBehaviour> Behaviours()
		{
			return Objects().SelectMany(g => g.components.ToList()).OfType<MonoBehaviour>();
		}

		// An engine message with an argument to every script on an active object.
		internal static void MessageAll(string name, object value)
		{
			foreach (MonoBehaviour mb in Behaviours().ToList())
				if (!mb.destroyed && mb.gameObject.activeInHierarchy) Messages.CallWith(mb, name, value);
		}

		// Objects on active GameObjects, or with inactiveToo inactive objects and prefabs too.
		internal static IEnumerable<Object> Find(Type type, bool inactiveToo = false)
		{
			foreach (GameObject g in Objects())
			{
				if (!inactiveToo && !g.activeInHierarchy) continue;
				if (type.IsInstanceOfType(g)) yield return g;
				foreach (Component c in g.components.ToList())
					if (!c.destroyed && type.IsInstanceOfType(c)) yield return c;
			}
		}

		internal static Object[] ToArray(Type type, IEnumerable<Object> items)
		{
			List<Object> list = items.ToList();
			Array array = Array.CreateInstance(type, list.Count);
			for (int i = 0; i < list.Count; i++) array.SetValue(list[i], i);
			return (Object[])array;
		}

		internal static Component AddComponent(GameObject go, Type type)
		{
			foreach (RequireComponent req in type.GetCustomAttributes(typeof(RequireComponent), true))
				if (go.GetComponent(req.m_Type0) == null) go.AddComponent(req.m_Type0);
			if (type.IsDefined(typeof(DisallowMultipleComponent), true) && go.GetComponent(type) != null)
			{
				Debug.LogError("Can't add component '" + type.Name + "' to " + go.name + " because such a component is already added to the game object!");
				return null;
			}
			var c = (Component)Activator.CreateInstance(type, true);
			Serializer.Initialise(c);
			go.Adopt(c);
			if (loading == null && go.activeInHierarchy) Wake(c);
			return c;
		}

		// Awake once, then OnEnable if the behaviour is enabled.
		static void Wake(Component c)
		{
			if (c.destroyed || !c.gameObject.activeInHierarchy) return;
			if (!c.awoken)
			{
				c.awoken = true;
				Messages.Call(c, "Awake");
			}
			Behaviour b = c as Behaviour;
			if (b != null && b.enabled && !c.enableSent && !c.destroyed && c.gameObject.activeInHierarchy)
			{
				c.enableSent = true;
				Messages.Call(c, "OnEnable");
				c.OnEngineEnable();
			}
		}

		static void Sleep(Component c)
		{
			if (c.enableSent)
			{
				c.enableSent = false;
				Messages.Call(c, "OnDisable");
				c.OnEngineDisable();
			}
			// Coroutines stop here even when only the behaviour is disabled through
			// EnabledChanged, unlike Unity, where setting enabled to false leaves them running and
			// only deactivating or destroying the object stops them.
			if (c is MonoBehaviour mb) Coroutines.Stop(mb);
		}

		internal static void Activate(GameObject go)
		{
			foreach (GameObject g in Hierarchy(go))
				foreach (Component c in g.components.ToList())
					Wake(c);
		}

		internal static void Deactivate(List<GameObject> wereActive)
		{
			foreach (GameObject g in wereActive)
				if (!g.activeInHierarchy)
					foreach (Component c in g.components.ToList())
						Sleep(c);
		}

		internal static void EnabledChanged(Behaviour b)
		{
			if (!b.awoken || b.destroyed || !b.gameObject.activeInHierarchy) return;
			if (b.enabled) Wake(b);
			else Sleep(b);
		}

		internal static void ParentChanged(GameObject go, bool wasActive)
		{
			if (loading != null && loading.Contains(go)) return;
			bool isActive = go.activeInHierarchy;
			if (isActive && !wasActive) Activate(go);
			else if (!isActive && wasActive) Deactivate(Hierarchy(go));
		}

		// Called when a scene has been built: every new active object now wakes, in creation order.
		internal static void FinishLoading()
		{
			List<GameObject> built = loading;
			loading = null;
			foreach (GameObject g in built)
				if (!g.destroyed && g.activeInHierarchy)
					foreach (Component c in g.components.ToList())
						Wake(c);
		}

		internal static void QueueDestroy(Object obj, float delay)
		{
			pendingDestroys.Add(new KeyValuePair<Object, float>(obj, Time.time + delay));
		}

		internal static void ProcessDestroys()
		{
			foreach (var entry in pendingDestroys.ToList())
			{
				if (entry.Value > Time.time) continue;
				pendingDestroys.Remove(entry);
				if (!entry.Key.destroyed) DestroyNow(entry.Key);
			}
		}

		internal static void DestroyNow(Object obj)
		{
			if (obj is GameObject go)
			{
				List<GameObject> all = Hierarchy(go);
				foreach (GameObject g in all)
					foreach (Component c in g.components.ToList())
						Sleep(c);
				foreach (GameObject g in all)
					foreach (Component c in g.components.ToList())
					{
						if (c.awoken) Messages.Call(c, "OnDestroy");
						c.destroyed = true;
					}
				if (go.transform.parentTransform != null) go.transform.parentTransform.children.Remove(go.transform);
				foreach (GameObject g in all)
				{
					g.destroyed = true;
					objects.Remove(g);
				}
			}
			else if (obj is Transform)
			{
				Debug.LogError("Destroying the transform component is not permitted. Destroy the game object instead.");
			}
			else if (obj is Component c)
			{
				Sleep(c);
				if (c.awoken) Messages.Call(c, "OnDestroy");
				c.destroyed = true;
				c.gameObject.components.Remove(c);
			}
			else
			{
				obj.destroyed = true;
			}
		}

		// Instantiate: the hierarchy, its components and their serialized fields are copied, and
		// references into the original hierarchy point into the copy.
		internal static Object Clone(Object original, Vector3? position, Quaternion? rotation)
		{
			if (original == null) throw new ArgumentException("The Object you want to instantiate is null.");
			GameObject source = original as GameObject ?? ((Component)original).gameObject;
			var map = new Dictionary<Object, Object>();
			var pairs = new List<KeyValuePair<Component, Component>>();
			GameObject root = CloneObject(source.transform, null, map, pairs);
			root.name = source.name + "(Clone)";
			if (position.HasValue) root.transform.position = position.Value;
			if (rotation.HasValue) root.transform.rotation = rotation.Value;
			foreach (var pair in pairs) Serializer.Copy(pair.Key, pair.Value, map);
			if (loading == null && root.activeInHierarchy) Activate(root);
			return map[original];
		}

		static GameObject CloneObject(Transform source, Transform parent, Dictionary<Object, Object> map, List<KeyValuePair<Component, Component>> pairs)
		{
			GameObject src = source.gameObject;
			var copy = new GameObject(src.name, (Transform)Activator.CreateInstance(source.GetType(), true));
			copy.activeFlag = src.activeFlag;
			copy.tag = src.tag;
			Transform t = copy.transform;
			t.parentTransform = parent;
			if (parent != null) parent.children.Add(t);
			t.localPos = source.localPos;
			t.localRot = source.localRot;
			t.localScl = source.localScl;
			// Only pivot, sizeDelta and anchoredPosition of a RectTransform are copied, unlike
			// Unity's Instantiate, which copies all its serialized values such as the anchors.
			if (source is RectTransform rs)
			{
				var rt = (RectTransform)t;
				rt.pivot = rs.pivot;
				rt.sizeDelta = rs.sizeDelta;
				rt.anchoredPosition = rs.anchoredPosition;
			}
			map[src] = copy;
			map[source] = t;
			foreach (Component c in src.components)
			{
				if (c is Transform || c.destroyed) continue;
				var cc = (Component)Activator.CreateInstance(c.GetType(), true);
				copy.Adopt(cc);
				map[c] = cc;
				pairs.Add(new KeyValuePair<Component, Component>(c, cc));
			}
			foreach (Transform child in source.children) CloneObject(child, t, map, pairs);
			return copy;
		}

		// SendMessage reaches every script on active objects; a receiver without parameters
		// ignores the argument.
		internal static void SendMessage(GameObject target, string methodName, object value, SendMessageOptions options)
		{
			bool received = false;
			if (target.activeInHierarchy)
				foreach (MonoBehaviour mb in target.components.OfType<MonoBehaviour>().ToList())
					if (!mb.destroyed && Messages.CallWith(mb, methodName, value)) received = true;
			if (!received && options == SendMessageOptions.RequireReceiver)
				Debug.LogError("SendMessage " + methodName + " has no receiver!");
		}
	}
}
