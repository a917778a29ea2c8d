// Stand-in for the Unity engine's UnityEngine.Object: identity, "destroyed equals null", Instantiate/Destroy, Find.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public enum SendMessageOptions { RequireReceiver = 0, DontRequireReceiver = 1 }

	public class Object
	{
		static int s_NextId;
		readonly int m_InstanceId = ++s_NextId;
		string m_Name = "";
		internal bool m_Destroyed;

		public string name { get { return GetName(); } set { SetName(value); } }
		internal virtual string GetName() { return m_Name; }
		internal virtual void SetName(string value) { m_Name = value ?? ""; }

		public int GetInstanceID() { return m_InstanceId; }

		static bool IsNull(Object o) { return ReferenceEquals(o, null) || o.m_Destroyed; }
		public static implicit operator bool(Object exists) { return !IsNull(exists); }
		public static bool operator ==(Object x, Object y)
		{
			bool xn = IsNull(x), yn = IsNull(y);
			return xn || yn ? xn && yn : ReferenceEquals(x, y);
		}
		public static bool operator !=(Object x, Object y) { return !(x == y); }
		public override bool Equals(object other) { return other is Object o ? this == o : other == null && IsNull(this); }
		public override int GetHashCode() { return m_InstanceId; }
		public override string ToString() { return name + " (" + GetType().FullName + ")"; }

		// ---- Instantiate ----
		public static T Instantiate<T>(T original) where T : Object { return (T)CoreClone.Instantiate(original); }

		// ---- Destroy ----
		public static void Destroy(Object obj, float t = 0f)
		{
			if (IsNull(obj)) return;
			if (obj is Transform) { Engine.LogError("Destroying the transform component is not permitted. Destroy the GameObject instead."); return; }
			Engine.QueueDestroy(obj, t);
		}
		/// <summary>
		/// allowDestroyingAssets is ignored here, unlike Unity, which refuses to destroy an asset
		/// unless it is true.
		/// </summary>
		public static void DestroyImmediate(Object obj, bool allowDestroyingAssets = false) { if (!IsNull(obj)) Engine.DestroyNow(obj); }
		public static void DestroyObject(Object obj, float t = 0f) { Destroy(obj, t); }

		public static void DontDestroyOnLoad(Object target)
		{
			GameObject go = target as GameObject ?? (target as Component)?.gameObject;
			// The target's root is marked without complaint here, unlike Unity, which logs a
			// warning when the target is not a root GameObject or a component on one.
			if (go) go.transform.root.gameObject.m_DontDestroyOnLoad = true;
		}

		// ---- Find ----
		public static Object FindObjectOfType(Type type) { return FindObjectsOfType(type).FirstOrDefault(); }
		public static T FindObjectOfType<T>() where T : Object { return (T)FindObjectOfType(typeof(T)); }
		public static Object[] FindObjectsOfType(Type type) { return FindLive(type).ToArray(); }
		public static T[] FindObjectsOfType<T>() where T : Object { return FindLive(typeof(T)).Cast<T>().ToArray(); }

		static IEnumerable<Object> FindLive(Type type)
		{
			foreach (GameObject go in Engine.AllGameObjects)
			{
				if (!go.activeInHierarchy) continue;
				if (type.IsInstanceOfType(go)) yield return go;
				foreach (Component c in go.m_Components.ToArray())
					if (type.IsInstanceOfType(c) && c) yield return c;
			}
		}
	}
}
