// Stand-in for Unity's engine: Unity's serialisation as Instantiate and AddComponent use it. A clone gets the
// serialised fields of its original (public or [SerializeField], of a type Unity serialises); references to
// objects inside the cloned tree point at their clones, others stay.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
	internal static class Cloner
	{
		sealed class RefComparer : IEqualityComparer<object>
		{
			public new bool Equals(object a, object b) { return ReferenceEquals(a, b); }
			public int GetHashCode(object o) { return RuntimeHelpers.GetHashCode(o); }
		}

		const BindingFlags Fields = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
		static readonly Assembly s_engine = typeof(Object).Assembly;

		public static Object Clone(Object original, Vector3? position, Quaternion? rotation)
		{
			if (original == null)
				throw new ArgumentException("The Object you want to instantiate is null.");
			GameObject srcGo = original as GameObject;
			if (srcGo == null && original is Component)
				srcGo = ((Component)original).gameObject;
			Dictionary<object, object> map = new Dictionary<object, object>(new RefComparer());
			if (srcGo == null)
			{
				Object copy = (Object)CreateInstance(original.GetType());
				CopyFields(original, copy, map, 0);
				copy.name = original.name + "(Clone)";
				return copy;
			}
			GameObject root = CloneTree(srcGo, map);
			foreach (KeyValuePair<object, object> kv in map)
				if (kv.Key is Component)
					CopyFields(kv.Key, kv.Value, map, 0);
			root.name = srcGo.name + "(Clone)";
			if (position.HasValue)
			{
				root.transform.position = position.Value;
				root.transform.rotation = rotation.Value;
			}
			EngineLoop.AddToScene(root);
			return (Object)map[original];
		}

		static GameObject CloneTree(GameObject src, Dictionary<object, object> map)
		{
			GameObject dst = GameObject.CreateAsset(src.name);
			dst.layer = src.layer;
			dst.tag = src.tag;
			dst.m_activeSelf = src.m_activeSelf;
			map[src] = dst;
			foreach (Component c in src.m_components)
			{
				if (c.m_destroyed)
					continue;
				if (c is Transform)
				{
					map[c] = dst.transform;
					continue;
				}
				Component n = (Component)CreateInstance(c.GetType());
				n.m_gameObject = dst;
				dst.m_components.Add(n);
				map[c] = n;
			}
			foreach (Transform child in src.transform.m_children)
				CloneTree(child.gameObject, map).transform.SetParent(dst.transform, false);
			return dst;
		}

		static object CreateInstance(Type t)
		{
			try
			{
				return Activator.CreateInstance(t, true);
			}
			catch (MissingMethodException)
			{
				return RuntimeHelpers.GetUninitializedObject(t);
			}
		}

		// Is the field one that Unity serialises (and so copies)?
		static bool Serialized(FieldInfo f)
		{
			if (f.IsStatic || f.IsNotSerialized || f.IsInitOnly)
				return false;
			if (f.DeclaringType.Assembly == s_engine)
				return true;
			if (!f.IsPublic && f.GetCustomAttribute<SerializeField>() == null)
				return false;
			return SerializableType(f.FieldType);
		}

		static bool SerializableClass(Type t)
		{
			if (!t.IsClass || t.IsAbstract || t.IsGenericType || typeof(Delegate).IsAssignableFrom(t) || typeof(Object).IsAssignableFrom(t))
				return false;
			if (t.Assembly == typeof(object).Assembly || t.Assembly == s_engine && t != typeof(AnimationCurve))
				return false;
			return t.IsSerializable;
		}

		static bool SerializableType(Type t)
		{
			if (t.IsPrimitive || t.IsEnum || t == typeof(string) || typeof(Object).IsAssignableFrom(t))
				return true;
			if (t.IsValueType)
				return t.Assembly == s_engine || t.IsSerializable;
			if (t.IsArray)
				return t.GetArrayRank() == 1 && !t.GetElementType().IsArray && SerializableType(t.GetElementType());
			if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
				return SerializableType(t.GetGenericArguments()[0]);
			return SerializableClass(t);
		}

		static void CopyFields(object src, object dst, Dictionary<object, object> map, int depth)
		{
			for (Type t = src.GetType(); t != null && t != typeof(Object) && t != typeof(object); t = t.BaseType)
				foreach (FieldInfo f in t.GetFields(Fields))
					if (Serialized(f))
						f.SetValue(dst, CloneValue(f.GetValue(src), map, depth));
		}

		static object CloneValue(object v, Dictionary<object, object> map, int depth)
		{
			// A null array, list, string or class field stays null in the clone; Unity's
			// serialiser would give it an empty or new value.
			if (v == null || v is string || v.GetType().IsPrimitive || v.GetType().IsEnum || v.GetType().IsValueType)
				return v;
			object mapped;
			if (v is Object)
				return map.TryGetValue(v, out mapped) ? mapped : v;
			if (depth > 10)
				return null;
			Type t = v.GetType();
			if (t.IsArray)
			{
				Array a = (Array)v;
				Array c = Array.CreateInstance(t.GetElementType(), a.Length);
				for (int i = 0; i < a.Length; ++i)
					c.SetValue(CloneValue(a.GetValue(i), map, depth + 1), i);
				return c;
			}
			if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
			{
				IList l = (IList)Activator.CreateInstance(t);
				foreach (object e in (IList)v)
					l.Add(CloneValue(e, map, depth + 1));
				return l;
			}
			// The copy keeps the value's runtime class; Unity's serialiser would make an instance
			// of the field's declared type.
			if (SerializableClass(t))
			{
				object c = CreateInstance(t);
				CopyFields(v, c, map, depth + 1);
				return c;
			}
			return v;
		}

		// Public fields of a [Serializable] class type are created with the component, as Unity does.
		static void CreateSerializableFields(object o, int depth)
		{
			if (depth > 7)
				return;
			for (Type t = o.GetType(); t != null && t.Assembly != s_engine && t != typeof(object); t = t.BaseType)
				foreach (FieldInfo f in t.GetFields(Fields))
				{
					if (!Serialized(f) || !SerializableClass(f.FieldType) || f.GetValue(o) != null)
						continue;
					if (f.FieldType.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) == null)
						continue;
					object v = Activator.CreateInstance(f.FieldType, true);
					f.SetValue(o, v);
					CreateSerializableFields(v, depth + 1);
				}
		}

		// A new component (AddComponent), or a scene or prefab read from its file: serialised fields hold what
		// Unity's serialiser gives them (an empty array, list or string rather than null).
		public static void FillSerializedDefaults(object o)
		{
			for (Type t = o.GetType(); t != null && t.Assembly != s_engine && t != typeof(object); t = t.BaseType)
				foreach (FieldInfo f in t.GetFields(Fields))
				{
					if (!Serialized(f) || f.GetValue(o) != null)
						continue;
					if (f.FieldType.IsArray)
						f.SetValue(o, Array.CreateInstance(f.FieldType.GetElementType(), 0));
					else if (f.FieldType.IsGenericType && f.FieldType.GetGenericTypeDefinition() == typeof(List<>))
						f.SetValue(o, Activator.CreateInstance(f.FieldType));
					else if (f.FieldType == typeof(string))
						f.SetValue(o, "");
				}
			CreateSerializableFields(o, 0);
		}
	}
}
