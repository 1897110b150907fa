// Stand-in for Unity's serialization as the scripts meet it: the defaults a new component gets,
// and Instantiate's copy of a hierarchy with its serialized fields.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
	/// <summary>
	/// Serializer fills empty serialized fields and copies them. Cloner builds the new hierarchy
	/// with fresh components and maps each original object to its copy. It then has Serializer copy
	/// the fields, so references into the copied tree point at the clones.
	/// </summary>
	internal static class Serializer
	{
		const int maxDepth = 7;

		// The fields Unity serializes: public or [SerializeField], not static or readonly.
		static IEnumerable<FieldInfo> Fields(Type type)
		{
			for (Type t = type; t != null && t != typeof(Component) && t != typeof(object); t = t.BaseType)
			{
				foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					// A public field marked [NonSerialized] still passes here, though Unity
					// neither saves nor copies it.
					if ((f.IsPublic || f.IsDefined(typeof(SerializeField), false)) && !f.IsInitOnly && Serializable(f.FieldType))
					{
						yield return f;
					}
				}
			}
		}

		static bool IsList(Type t) { return t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>); }

		static bool IsClass(Type t)
		{
			return t.IsClass && !t.IsAbstract && !t.IsGenericType && t.IsDefined(typeof(SerializableAttribute), false)
				&& !typeof(Object).IsAssignableFrom(t) && !typeof(Delegate).IsAssignableFrom(t) && !t.FullName.StartsWith("System.");
		}

		static bool Serializable(Type t)
		{
			if (t.IsArray) return t.GetArrayRank() == 1 && Serializable(t.GetElementType());
			if (IsList(t)) return Serializable(t.GetGenericArguments()[0]);
			return t.IsPrimitive || t.IsEnum || t == typeof(string) || typeof(Object).IsAssignableFrom(t) || (t.IsValueType && !t.IsGenericType) || IsClass(t);
		}

		static object New(Type t)
		{
			return t.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) != null
				? Activator.CreateInstance(t, true) : RuntimeHelpers.GetUninitializedObject(t);
		}

		// What Unity puts in a field that holds nothing: "" for strings, empty arrays and lists, new class instances.
		static object Empty(Type t, int depth)
		{
			if (t == typeof(string)) return string.Empty;
			if (t.IsArray) return Array.CreateInstance(t.GetElementType(), 0);
			if (IsList(t)) return Activator.CreateInstance(t);
			if (IsClass(t) && depth < maxDepth)
			{
				object o = New(t);
				ApplyDefaults(o, depth + 1);
				return o;
			}
			return null;
		}

		internal static void ApplyDefaults(object obj) { ApplyDefaults(obj, 0); }

		static void ApplyDefaults(object obj, int depth)
		{
			foreach (FieldInfo f in Fields(obj.GetType()))
			{
				object value = f.GetValue(obj);
				if (value == null) f.SetValue(obj, Empty(f.FieldType, depth));
				else if (IsClass(f.FieldType) && depth < maxDepth) ApplyDefaults(value, depth + 1);
			}
		}

		internal static void Copy(object source, object target, Dictionary<Object, Object> map, int depth)
		{
			foreach (FieldInfo f in Fields(source.GetType()))
			{
				f.SetValue(target, CopyValue(f.GetValue(source), f.FieldType, map, depth));
			}
		}

		static object CopyValue(object value, Type type, Dictionary<Object, Object> map, int depth)
		{
			Object unityObject = value as Object;
			if (!ReferenceEquals(unityObject, null))
			{
				Object mapped;
				return map.TryGetValue(unityObject, out mapped) ? mapped : value;
			}
			if (value == null) return Empty(type, depth);
			if (type.IsArray)
			{
				Array source = (Array)value;
				Array copy = Array.CreateInstance(type.GetElementType(), source.Length);
				for (int i = 0; i < source.Length; i++) copy.SetValue(CopyValue(source.GetValue(i), type.GetElementType(), map, depth), i);
				return copy;
			}
			if (IsList(type))
			{
				IList copy = (IList)Activator.CreateInstance(type);
				foreach (object item in (IList)value) copy.Add(CopyValue(item, type.GetGenericArguments()[0], map, depth));
				return copy;
			}
			if (IsClass(type))
			{
				if (depth >= maxDepth) return null;
				object copy = New(type);
				Copy(value, copy, map, depth + 1);
				return copy;
			}
			return value;
		}
	}

	internal static class Cloner
	{
		internal static bool cloning;

		internal static Object Instantiate(Object original, Vector3? position, Quaternion? rotation)
		{
			// Only a GameObject or a Component can be cloned here, and any other Object fails this
			// cast, whereas Unity's Instantiate copies any Object.
			GameObject source = original as GameObject ?? ((Component)original).gameObject;
			Dictionary<Object, Object> map = new Dictionary<Object, Object>();
			GameObject clone;
			cloning = true;
			try
			{
				clone = CloneTree(source, null, map);
				foreach (KeyValuePair<Object, Object> pair in map.ToList())
				{
					if (pair.Key is Component && !(pair.Key is Transform)) Serializer.Copy(pair.Key, pair.Value, map, 0);
				}
			}
			finally
			{
				cloning = false;
			}
			clone.name = source.name + "(Clone)";
			clone.transform.position = position ?? source.transform.position;
			clone.transform.rotation = rotation ?? source.transform.rotation;
			foreach (Object o in map.Values)
			{
				if (o is Component) World.Added((Component)o);
			}
			World.Refresh(clone);
			return map[original];
		}

		static GameObject CloneTree(GameObject source, Transform parent, Dictionary<Object, Object> map)
		{
			GameObject go = new GameObject(source.name);
			go.tag = source.tag;
			go.layer = source.layer;
			go.activeSelfFlag = source.activeSelfFlag;
			map[source] = go;
			map[source.transform] = go.transform;
			go.transform.SetParentLocal(parent);
			go.transform.localPosition = source.transform.localPosition;
			go.transform.localRotation = source.transform.localRotation;
			go.transform.localScale = source.transform.localScale;
			foreach (Component c in source.components)
			{
				if (!(c is Transform) && !c.destroyed) map[c] = go.Attach((Component)Activator.CreateInstance(c.GetType()));
			}
			foreach (Transform child in source.transform.children) CloneTree(child.gameObject, go.transform, map);
			return go;
		}
	}
}
