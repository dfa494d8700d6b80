// Stand-in for Unity's serialization as Instantiate and scene loading use it: which fields a script keeps,
// their defaults (empty arrays and lists, blank strings), and deep copies of a GameObject tree.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	internal static class Serialization
	{
		const BindingFlags Fields = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;

		static bool IsEngineType(Type t) { return t.Assembly == typeof(Object).Assembly; }

		internal static IEnumerable<FieldInfo> SerializedFields(Type type)
		{
			for (Type t = type; t != null && t != typeof(Object); t = t.BaseType)
				foreach (FieldInfo f in t.GetFields(Fields))
				{
					if (f.IsInitOnly || f.IsDefined(typeof(NonSerializedAttribute), false)) continue;
					if (IsEngineType(t) || ((f.IsPublic || f.IsDefined(typeof(SerializeField), false)) && IsSerializable(f.FieldType)))
						yield return f;
				}
		}

		static bool IsSerializable(Type t)
		{
			if (t.IsPrimitive || t.IsEnum || t == typeof(string) || typeof(Object).IsAssignableFrom(t)) return true;
			// Nested containers such as an array of arrays or a list of lists count as kept here,
			// whereas Unity's serializer drops them.
			if (t.IsArray) return t.GetArrayRank() == 1 && IsSerializable(t.GetElementType());
			if (t.IsGenericType) return t.GetGenericTypeDefinition() == typeof(List<>) && IsSerializable(t.GetGenericArguments()[0]);
			if (t.IsValueType) return IsEngineType(t) || t.IsDefined(typeof(SerializableAttribute), false);
			return t.IsClass && !t.IsAbstract && t.IsDefined(typeof(SerializableAttribute), false) && !typeof(Delegate).IsAssignableFrom(t);
		}

		// As a scene or the inspector leaves a script: empty arrays and lists, blank strings, new serializable objects.
		internal static void FillDefaults(object target, int depth = 0)
		{
			if (depth > 6 || IsEngineType(target.GetType())) return;
			foreach (FieldInfo f in SerializedFields(target.GetType()))
			{
				if (f.GetValue(target) != null) continue;
				Type t = f.FieldType;
				if (t == typeof(string)) f.SetValue(target, "");
				else if (t.IsArray) f.SetValue(target, Array.CreateInstance(t.GetElementType(), 0));
				else if (t.IsGenericType) f.SetValue(target, Activator.CreateInstance(t));
				else if (t.IsClass && !typeof(Object).IsAssignableFrom(t) && t.GetConstructor(Type.EmptyTypes) != null)
				{
					object v = Activator.CreateInstance(t);
					FillDefaults(v, depth + 1);
					f.SetValue(target, v);
				}
			}
		}

		internal static object Copy(object value, Dictionary<Object, Object> map, int depth = 0)
		{
			if (value == null) return null;
			if (value is Object o) return map.TryGetValue(o, out Object mapped) ? mapped : o;
			Type t = value.GetType();
			if (t.IsPrimitive || t.IsEnum || value is string || depth > 7 || t.IsValueType && IsEngineType(t)) return value;
			if (value is Array a)
			{
				Array copy = Array.CreateInstance(t.GetElementType(), a.Length);
				for (int i = 0; i < a.Length; i++) copy.SetValue(Copy(a.GetValue(i), map, depth + 1), i);
				return copy;
			}
			if (value is IList list && t.IsGenericType)
			{
				IList copy = (IList)Activator.CreateInstance(t);
				foreach (object item in list) copy.Add(Copy(item, map, depth + 1));
				return copy;
			}
			if (!IsSerializable(t) || IsEngineType(t) && t.IsClass) return value;
			object clone = t.IsValueType ? value : Activator.CreateInstance(t, true);
			foreach (FieldInfo f in SerializedFields(t)) f.SetValue(clone, Copy(f.GetValue(value), map, depth + 1));
			return clone;
		}
	}

	internal static class Cloner
	{
		internal static Object Instantiate(Object original, Vector3? position, Quaternion? rotation)
		{
			if (original == null) throw new ArgumentException("The Object you want to instantiate is null.");
			GameObject source = original as GameObject ?? (original as Component)?.gameObject;
			// An Object that is neither a GameObject nor a Component comes back here as the same
			// instance, since Copy maps engine objects to themselves, whereas Unity's Instantiate
			// returns a new copy of it.
			if (source == null) return Serialization.Copy(original, new Dictionary<Object, Object>()) as Object ?? original;

			var map = new Dictionary<Object, Object>();
			GameObject root;
			Engine.suspendLifecycle = true;
			try
			{
				root = CloneTree(source, null, map);
				foreach (var pair in map)
					if (pair.Key is Component from && !(from is Transform))
					{
						foreach (FieldInfo f in Serialization.SerializedFields(from.GetType()))
							f.SetValue(pair.Value, Serialization.Copy(f.GetValue(from), map));
						if (from is Behaviour b) ((Behaviour)pair.Value).enabledValue = b.enabledValue;
					}
			}
			finally { Engine.suspendLifecycle = false; }

			root.name = source.name + "(Clone)";
			root.transform.position = position ?? source.transform.position;
			root.transform.rotation = rotation ?? source.transform.rotation;
			root.transform.localScale = source.transform.localScale;
			Engine.WakeTree(root);
			return map[original];
		}

		static GameObject CloneTree(GameObject source, Transform parent, Dictionary<Object, Object> map)
		{
			var go = new GameObject(source.name);
			go.tag = source.tag;
			go.layer = source.layer;
			go.activeSelfValue = source.activeSelfValue;
			map[source] = go;
			map[source.transform] = go.transform;
			if (parent != null)
			{
				go.transform.parentValue = parent;
				parent.children.Add(go.transform);
			}
			go.transform.localPosition = source.transform.localPosition;
			go.transform.localRotation = source.transform.localRotation;
			go.transform.localScale = source.transform.localScale;
			foreach (Component c in source.components)
			{
				if (c is Transform || c.destroyed) continue;
				var copy = (Component)Activator.CreateInstance(c.GetType(), true);
				copy.Attach(go);
				go.components.Add(copy);
				map[c] = copy;
			}
			foreach (Transform child in source.transform.children.ToArray())
				if (!child.destroyed) CloneTree(child.gameObject, go.transform, map);
			return go;
		}
	}
}
