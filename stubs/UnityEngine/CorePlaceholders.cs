// Stand-in for what the Unity engine reads from scenes and prefabs: AddComponent with [RequireComponent], and blank
// placeholder objects for serialized object fields that no scene fills in (the scene table sets the few a job needs).
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	internal static class CorePlaceholders
	{
		internal const int MaxDepth = 3;
		static readonly Dictionary<Type, FieldInfo[]> s_Fields = new Dictionary<Type, FieldInfo[]>();
		static readonly Dictionary<Type, Type> s_Concrete = new Dictionary<Type, Type>();

		internal static Component Add(GameObject go, Type type, bool fill)
		{
			if (go.m_Destroyed) return null;
			if (type == null || !typeof(Component).IsAssignableFrom(type))
			{
				Engine.LogError("AddComponent asking for invalid type " + type);
				return null;
			}
			Type concrete = Concrete(type);
			if (concrete == null) { Engine.LogError("Cannot add component of abstract type " + type.Name); return null; }
			if (typeof(Transform).IsAssignableFrom(concrete))
				return concrete == typeof(RectTransform) && !(go.transform is RectTransform) ? ToRect(go) : go.transform;
			if (concrete.IsDefined(typeof(DisallowMultipleComponent), true) && go.m_Components.Any(concrete.IsInstanceOfType))
				return null;
			foreach (RequireComponent rc in concrete.GetCustomAttributes(typeof(RequireComponent), true))
				if (rc.m_Type != null && !go.m_Components.Any(rc.m_Type.IsInstanceOfType)) Add(go, rc.m_Type, fill);

			Component c;
			try { c = (Component)Activator.CreateInstance(concrete, true); }
			catch (TargetInvocationException e) { Engine.LogException(e.InnerException); return null; }
			c.m_GameObject = go;
			go.m_Components.Add(c);
			if (fill) Fill(c);
			Engine.Attach(c);
			return c;
		}

		// GetComponent on a placeholder GameObject: the component it would have had in the prefab appears on request
		internal static Component AddOnRequest(GameObject go, Type type)
		{
			if (!typeof(Component).IsAssignableFrom(type) || Concrete(type) == null || Engine.IsSingleton(type)) return null;
			return Add(go, type, true);
		}

		// swaps the GameObject's Transform for a RectTransform, keeping place, values and children
		static RectTransform ToRect(GameObject go)
		{
			Transform old = go.transform;
			var rt = (RectTransform)Activator.CreateInstance(typeof(RectTransform), true);
			rt.m_GameObject = go;
			rt.m_LocalPosition = old.m_LocalPosition; rt.m_LocalRotation = old.m_LocalRotation; rt.m_LocalScale = old.m_LocalScale;
			rt.m_Parent = old.m_Parent;
			if (old.m_Parent != null) old.m_Parent.m_Children[old.m_Parent.m_Children.IndexOf(old)] = rt;
			foreach (Transform c in old.m_Children) { c.m_Parent = rt; rt.m_Children.Add(c); }
			old.m_Children.Clear(); old.m_Parent = null; old.m_Destroyed = true;
			go.m_Components[0] = rt;
			return rt;
		}

		// as the engine's scene data would: each serialized field still null gets a blank object of its type (for
		// UnityEngine.Object types), an empty array or list, "" for a string, or a new [Serializable] class; such a
		// class, new or made by the code's own initializer, is filled alike
		static void Fill(Component c) { Fill(c, c.gameObject, 0); }
		static void Fill(object target, GameObject owner, int nesting)
		{
			foreach (FieldInfo f in SerializedFields(target.GetType()))
			{
				Type t = f.FieldType;
				bool nested = nesting < 4 && t.IsClass && !t.IsAbstract && t.IsDefined(typeof(SerializableAttribute), false)
					&& !typeof(Delegate).IsAssignableFrom(t) && !(t.Namespace ?? "").StartsWith("System");
				object blank = f.GetValue(target);
				if (!ReferenceEquals(blank, null)) { if (nested && !(blank is Object)) Fill(blank, owner, nesting + 1); continue; }
				if (typeof(Object).IsAssignableFrom(t)) blank = Blank(t, f.Name, owner);
				else if (t == typeof(string)) blank = "";
				else if (t.IsArray) blank = Array.CreateInstance(t.GetElementType(), 0);
				else if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) blank = Activator.CreateInstance(t);
				else if (nested && t.GetConstructor(Type.EmptyTypes) != null)
				{
					blank = Activator.CreateInstance(t);
					Fill(blank, owner, nesting + 1);
				}
				else continue;
				if (!ReferenceEquals(blank, null) && !owner.m_Destroyed) f.SetValue(target, blank);
			}
		}

		static Object Blank(Type type, string name, GameObject owner)
		{
			bool deep = owner.m_PlaceholderDepth >= MaxDepth;   // blank children go down so far and no further
			if (type == typeof(GameObject)) return deep ? null : NewChild(name, owner);
			Type concrete = Concrete(type);
			if (concrete == null || Engine.IsSingleton(type)) return null;   // a scene's or setup's singleton: set by the code
			if (typeof(Component).IsAssignableFrom(concrete))
			{
				if (deep) return null;
				GameObject child = NewChild(name, owner);
				return child.m_Components.FirstOrDefault(concrete.IsInstanceOfType) ?? Add(child, concrete, true);
			}
			try
			{
				var o = (Object)Activator.CreateInstance(concrete, true);
				o.name = name;
				return o;
			}
			catch (Exception) { return null; }   // no parameterless constructor: stays null
		}

		static GameObject NewChild(string name, GameObject owner)
		{
			var go = new GameObject(name) { m_Placeholder = true, m_PlaceholderDepth = owner.m_PlaceholderDepth + 1 };
			go.transform.m_Parent = owner.transform;
			owner.transform.m_Children.Add(go.transform);
			return go;
		}

		// public or [SerializeField] instance fields, the way the engine serializes them
		static FieldInfo[] SerializedFields(Type type)
		{
			if (s_Fields.TryGetValue(type, out FieldInfo[] fields)) return fields;
			var list = new List<FieldInfo>();
			for (Type t = type; t != null && t != typeof(object) && t != typeof(MonoBehaviour) && t != typeof(Behaviour) && t != typeof(Component); t = t.BaseType)
				list.AddRange(t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly).Where(CoreClone.IsSerialized));
			return s_Fields[type] = list.ToArray();
		}

		// a type that can be made: itself, or for an abstract one its nearest concrete subclass (by name on a tie)
		internal static Type Concrete(Type type)
		{
			if (!type.IsAbstract && !type.IsInterface) return type;
			if (type.IsInterface) return null;
			if (s_Concrete.TryGetValue(type, out Type found)) return found;
			found = AppDomain.CurrentDomain.GetAssemblies().Where(a => a == type.Assembly || a.GetReferencedAssemblies().Any(n => n.Name == type.Assembly.GetName().Name))
				.SelectMany(a => { try { return a.GetTypes(); } catch (ReflectionTypeLoadException e) { return e.Types.Where(x => x != null).ToArray(); } })
				.Where(t => !t.IsAbstract && !t.IsGenericTypeDefinition && type.IsAssignableFrom(t) && t.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) != null)
				.OrderBy(t => Distance(t, type)).ThenBy(t => t.FullName, StringComparer.Ordinal).FirstOrDefault();
			return s_Concrete[type] = found;
		}
		static int Distance(Type t, Type baseType) { int n = 0; for (; t != null && t != baseType; t = t.BaseType) n++; return n; }
	}
}
