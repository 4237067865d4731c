// Stand-in for the Unity engine: how Unity finds and calls a script's message methods, and how
// its serializer fills and copies a script's fields.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	static class Messages
	{
		const BindingFlags Instance = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;
		static readonly Dictionary<string, MethodInfo[]> cache = new Dictionary<string, MethodInfo[]>();

		// Message methods of any visibility, declared on the type or a base type, most derived first.
		static MethodInfo[] Candidates(Type type, string name)
		{
			string key = type.AssemblyQualifiedName + ":" + name;
			MethodInfo[] found;
			if (!cache.TryGetValue(key, out found))
			{
				var list = new List<MethodInfo>();
				for (Type t = type; t != null && t != typeof(MonoBehaviour); t = t.BaseType)
					list.AddRange(t.GetMethods(Instance | BindingFlags.DeclaredOnly)
						.Where(m => m.Name == name && m.GetParameters().Length <= 1 && !m.IsGenericMethodDefinition));
				found = list.ToArray();
				cache[key] = found;
			}
			return found;
		}

		internal static MethodInfo Find(Type type, string name) { return Candidates(type, name).FirstOrDefault(); }

		internal static bool Has(Component c, string name) { return c is MonoBehaviour && Candidates(c.GetType(), name).Length > 0; }

		// An engine message without an argument.
		internal static void Call(Component c, string name)
		{
			if (!(c is MonoBehaviour)) return;
			MethodInfo m = Candidates(c.GetType(), name).FirstOrDefault(x => x.GetParameters().Length == 0);
			if (m != null) Invoke(c, m, new object[0]);
		}

		// A message with an argument: a method with one parameter takes it, one without ignores it.
		internal static bool CallWith(Component c, string name, object value)
		{
			MethodInfo[] ms = Candidates(c.GetType(), name);
			if (ms.Length == 0) return false;
			MethodInfo one = ms.FirstOrDefault(m => m.GetParameters().Length == 1 && Fits(m.GetParameters()[0].ParameterType, value));
			if (one != null) Invoke(c, one, new[] { value });
			else
			{
				MethodInfo none = ms.FirstOrDefault(m => m.GetParameters().Length == 0);
				if (none != null) Invoke(c, none, new object[0]);
				else Debug.LogError("Failed to call function " + name + " of class " + c.GetType().Name + ": the argument does not match its parameter.");
			}
			return true;
		}

		static bool Fits(Type parameter, object value)
		{
			return value == null ? !parameter.IsValueType : parameter.IsInstanceOfType(value);
		}

		internal static object Invoke(Component c, MethodInfo m, object[] args)
		{
			try
			{
				return m.Invoke(c, args);
			}
			catch (TargetInvocationException e)
			{
				Debug.LogException(e.InnerException ?? e);
				return null;
			}
		}
	}

	static class Serializer
	{
		const BindingFlags Instance = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
		const int MaxDepth = 7;

		static IEnumerable<FieldInfo> Fields(Type type)
		{
			for (Type t = type; t != null && t != typeof(object); t = t.BaseType)
				foreach (FieldInfo f in t.GetFields(Instance))
					yield return f;
		}

		static bool IsEngineType(Type t) { return t.Assembly == typeof(Object).Assembly; }

		// What Unity's serializer keeps: public or [SerializeField] fields, not static, const,
		// readonly or [NonSerialized].
		static bool Serialized(FieldInfo f)
		{
			if (f.IsInitOnly || f.IsLiteral || f.IsDefined(typeof(NonSerializedAttribute), false)) return false;
			return f.IsPublic || f.IsDefined(typeof(SerializeField), true);
		}

		static bool SerializableClass(Type t)
		{
			return t.IsClass && !t.IsAbstract && !typeof(Object).IsAssignableFrom(t) && t != typeof(string)
				&& !typeof(Delegate).IsAssignableFrom(t) && t.IsDefined(typeof(SerializableAttribute), false)
				&& t.Assembly != typeof(object).Assembly && t.GetConstructor(Type.EmptyTypes) != null;
		}

		static bool SerializableType(Type t)
		{
			// Jagged arrays, multidimensional arrays and lists of arrays or lists pass this test
			// and are copied by Instantiate. Unity's serializer skips such nested containers.
			if (t.IsArray) return SerializableType(t.GetElementType());
			if (IsList(t)) return SerializableType(t.GetGenericArguments()[0]);
			// A struct from outside the core library passes here without [Serializable]. Unity
			// serializes a custom struct only when it carries that attribute.
			return t.IsPrimitive || t.IsEnum || t == typeof(string) || typeof(Object).IsAssignableFrom(t)
				|| (t.IsValueType && t.Assembly != typeof(object).Assembly) || SerializableClass(t);
		}

		static bool IsList(Type t) { return t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>); }

		// A new script's fields as the serializer leaves them: strings "", arrays and lists empty,
		// [Serializable] class fields filled with instances.
		internal static void Initialise(object target) { Initialise(target, 0); }

		static void Initialise(object target, int depth)
		{
			if (depth > MaxDepth || IsEngineType(target.GetType())) return;
			foreach (FieldInfo f in Fields(target.GetType()))
			{
				if (!Serialized(f)) continue;
				Type t = f.FieldType;
				object value = f.GetValue(target);
				if (value == null)
				{
					if (t == typeof(string)) value = "";
					else if (t.IsArray) value = Array.CreateInstance(t.GetElementType(), 0);
					else if (IsList(t)) value = Activator.CreateInstance(t);
					else if (SerializableClass(t) && depth < MaxDepth) value = Activator.CreateInstance(t);
					f.SetValue(target, value);
				}
				if (value != null && SerializableClass(value.GetType())) Initialise(value, depth + 1);
			}
		}

		// Instantiate's copy of one component. Engine components keep all their state; scripts
		// keep their serialized fields and their enabled flag.
		internal static void Copy(Component from, Component to, Dictionary<Object, Object> map)
		{
			foreach (FieldInfo f in Fields(from.GetType()))
			{
				if (f.IsStatic || f.IsLiteral) continue;
				bool engineField = IsEngineType(f.DeclaringType);
				if (f.DeclaringType == typeof(Object) || f.DeclaringType == typeof(Component)) continue;
				if (!engineField && (!Serialized(f) || !SerializableType(f.FieldType))) continue;
				f.SetValue(to, CopyValue(f.GetValue(from), map, 0, engineField));
			}
		}

		static object CopyValue(object value, Dictionary<Object, Object> map, int depth, bool engineField)
		{
			// A null [Serializable] class field stays null in the copy here. Unity's serializer
			// has no null for such classes and gives the clone a new instance.
			if (value == null) return null;
			if (value is Object o)
			{
				Object mapped;
				return map.TryGetValue(o, out mapped) ? mapped : o;
			}
			Type t = value.GetType();
			if (t.IsValueType || value is string) return value;
			if (value is Array array)
			{
				Array copy = Array.CreateInstance(t.GetElementType(), array.Length);
				for (int i = 0; i < array.Length; i++) copy.SetValue(CopyValue(array.GetValue(i), map, depth + 1, engineField), i);
				return copy;
			}
			if (IsList(t))
			{
				var copy = (IList)Activator.CreateInstance(t);
				foreach (object item in (IList)value) copy.Add(CopyValue(item, map, depth + 1, engineField));
				return copy;
			}
			if (SerializableClass(t) && depth < MaxDepth)
			{
				object copy = Activator.CreateInstance(t);
				foreach (FieldInfo f in Fields(t))
					if (!f.IsStatic && (engineField || Serialized(f)))
						f.SetValue(copy, CopyValue(f.GetValue(value), map, depth + 1, engineField));
				return copy;
			}
			return engineField ? value : null;
		}
	}
}
