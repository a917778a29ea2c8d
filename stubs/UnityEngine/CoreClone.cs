// Stand-in for the Unity engine's Instantiate: a deep copy of the object, its children and components, with
// references inside the copy pointing into the copy. Game types copy their serialized fields (as the engine
// serializes them); the stand-in's own components copy all their state.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Runtime.Serialization;

namespace UnityEngine
{
	internal static class CoreClone
	{
		sealed class RefEq : IEqualityComparer<object>
		{
			public new bool Equals(object a, object b) { return ReferenceEquals(a, b); }
			public int GetHashCode(object o) { return RuntimeHelpers.GetHashCode(o); }
		}
		static readonly object Skip = new object();
		static readonly Dictionary<Type, FieldInfo[]> s_Fields = new Dictionary<Type, FieldInfo[]>();
		static readonly Dictionary<Type, bool> s_Flat = new Dictionary<Type, bool>();
		const BindingFlags Declared = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;

		internal static Object Instantiate(Object original)
		{
			if (original == null) throw new ArgumentException("The Object you want to instantiate is null.");
			var map = new Dictionary<object, object>(new RefEq());
			GameObject src = original as GameObject ?? (original as Component)?.gameObject;
			if (src == null)
			{
				var copy = (Object)New(original.GetType());
				CopyFields(original, copy, map);
				copy.name = original.name + "(Clone)";
				return copy;
			}
			var pairs = new List<KeyValuePair<Component, Component>>();
			Engine.BeginDefer();
			try
			{
				GameObject root = CloneTree(src, map, pairs);
				root.name = src.name + "(Clone)";
				foreach (var p in pairs) CopyFields(p.Key, p.Value, map);
				foreach (var p in pairs) Engine.Attach(p.Value);
				return (Object)map[original];
			}
			finally { Engine.EndDefer(); }
		}

		static GameObject CloneTree(GameObject src, Dictionary<object, object> map, List<KeyValuePair<Component, Component>> pairs)
		{
			Transform st = src.transform;
			var tr = (Transform)New(st.GetType());
			tr.m_LocalPosition = st.m_LocalPosition; tr.m_LocalRotation = st.m_LocalRotation; tr.m_LocalScale = st.m_LocalScale;
			if (st is RectTransform sr && tr is RectTransform dr)
			{
				dr.m_AnchorMin = sr.m_AnchorMin; dr.m_AnchorMax = sr.m_AnchorMax; dr.m_SizeDelta = sr.m_SizeDelta; dr.m_Pivot = sr.m_Pivot;
			}
			var go = new GameObject(src.name, tr)
			{
				m_ActiveSelf = src.m_ActiveSelf, layer = src.layer, tag = src.tag,
				m_Placeholder = src.m_Placeholder, m_PlaceholderDepth = src.m_PlaceholderDepth
			};
			map[src] = go; map[st] = tr;
			foreach (Component c in src.m_Components.Skip(1))
			{
				var copy = (Component)New(c.GetType());
				copy.m_GameObject = go;
				if (c is Behaviour b) ((Behaviour)copy).m_Enabled = b.m_Enabled;
				go.m_Components.Add(copy);
				map[c] = copy;
				pairs.Add(new KeyValuePair<Component, Component>(c, copy));
			}
			foreach (Transform child in st.m_Children)
			{
				Transform ct = CloneTree(child.gameObject, map, pairs).transform;
				ct.m_Parent = tr;
				tr.m_Children.Add(ct);
			}
			return go;
		}

		static object New(Type t)
		{
			return t.GetConstructor(Declared & ~BindingFlags.DeclaredOnly, null, Type.EmptyTypes, null) != null
				? Activator.CreateInstance(t, true) : FormatterServices.GetUninitializedObject(t);
		}

		// the stand-in's own types keep all their state; the game's types only what the engine would serialize
		static bool Loose(Type declaring) { return declaring.Assembly == typeof(Object).Assembly; }

		internal static bool IsSerialized(FieldInfo f)
		{
			return !f.IsStatic && !f.IsInitOnly && !f.IsNotSerialized && (f.IsPublic || f.IsDefined(typeof(SerializeField), false));
		}

		static FieldInfo[] FieldsToCopy(Type type)
		{
			if (s_Fields.TryGetValue(type, out FieldInfo[] fields)) return fields;
			var list = new List<FieldInfo>();
			for (Type t = type; t != null && t != typeof(object) && t != typeof(Object) && t != typeof(Component)
				&& t != typeof(Behaviour) && t != typeof(MonoBehaviour) && t != typeof(Transform); t = t.BaseType)
				list.AddRange(t.GetFields(Declared).Where(f => !f.IsStatic && (Loose(t) || IsSerialized(f))));
			return s_Fields[type] = list.ToArray();
		}

		static void CopyFields(object src, object dst, Dictionary<object, object> map)
		{
			foreach (FieldInfo f in FieldsToCopy(src.GetType()))
			{
				object v = CopyValue(f.GetValue(src), map, Loose(f.DeclaringType));
				if (v != Skip) f.SetValue(dst, v);
			}
		}

		// a field value in the copy: objects of the copied hierarchy remapped, others shared; plain data copied
		static object CopyValue(object v, Dictionary<object, object> map, bool loose)
		{
			if (v == null) return null;
			if (v is Object o) return map.TryGetValue(o, out object r) ? r : o;
			Type t = v.GetType();
			if (t.IsPrimitive || t.IsEnum || v is string || v is decimal) return v;
			if (v is Delegate) return Skip;   // listeners added by code are not part of what the engine copies
			if (map.TryGetValue(v, out object done)) return done;
			if (v is Array a)
			{
				if (!loose && !Serializable(t.GetElementType())) return Skip;
				Array na = Array.CreateInstance(t.GetElementType(), a.Length);
				map[v] = na;
				for (int i = 0; i < a.Length; i++) { object e = CopyValue(a.GetValue(i), map, loose); if (e != Skip) na.SetValue(e, i); }
				return na;
			}
			if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
			{
				if (!loose && !Serializable(t.GetGenericArguments()[0])) return Skip;
				var nl = (IList)Activator.CreateInstance(t);
				map[v] = nl;
				foreach (object e in (IList)v) { object c = CopyValue(e, map, loose); if (c != Skip) nl.Add(c); }
				return nl;
			}
			if (!loose && !Serializable(t)) return Skip;
			// Dictionaries in a game type's fields are copied entry by entry here; Unity's
			// serializer does not store dictionary fields, so a Unity clone keeps whatever its own
			// field initializer made.
			if (v is IDictionary d && t.GetConstructor(Type.EmptyTypes) != null)
			{
				var nd = (IDictionary)Activator.CreateInstance(t);
				map[v] = nd;
				foreach (DictionaryEntry e in d) { object val = CopyValue(e.Value, map, loose); if (val != Skip) nd[e.Key] = val; }
				return nd;
			}
			// A System type that passes the check above, such as a HashSet, ends up shared between
			// original and copy; Unity does not serialize such fields, so its clone keeps its own
			// initializer's value.
			if (t.Namespace != null && t.Namespace.StartsWith("System")) return v;   // other library objects: shared
			if (t.IsValueType && Flat(t)) return v;
			object n = t.IsValueType ? v : New(t);
			// The map keeps a plain object that two fields point at as one shared copy; Unity's
			// serializer stores [Serializable] classes inline, so in Unity each of those fields
			// gets its own copy.
			if (!t.IsValueType) map[v] = n;
			else n = RuntimeHelpers.GetObjectValue(v);   // a boxed copy to fill in
			CopyFields(v, n, map);
			return n;
		}

		// what the engine serializes inside a component: Unity value types, [Serializable] types, objects, lists
		static bool Serializable(Type t)
		{
			if (t.IsPrimitive || t.IsEnum || t == typeof(string) || typeof(Object).IsAssignableFrom(t)) return true;
			if (t.IsArray) return Serializable(t.GetElementType());
			if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) return Serializable(t.GetGenericArguments()[0]);
			if (typeof(Delegate).IsAssignableFrom(t) || t.IsInterface || t.IsAbstract) return false;
			return Loose(t) || t.IsDefined(typeof(SerializableAttribute), false);
		}

		// a struct with no references inside can be copied as it is
		static bool Flat(Type t)
		{
			if (s_Flat.TryGetValue(t, out bool flat)) return flat;
			s_Flat[t] = true;   // guards recursion
			flat = t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)
				.All(f => f.FieldType.IsPrimitive || f.FieldType.IsEnum || (f.FieldType.IsValueType && Flat(f.FieldType)));
			return s_Flat[t] = flat;
		}
	}
}
