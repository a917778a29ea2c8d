// Stand-in for the Unity engine's GameObject: components, active state, tag/layer, Find, messages.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public sealed class GameObject : Object
	{
		internal readonly List<Component> m_Components = new List<Component>();
		internal bool m_ActiveSelf = true;
		internal bool m_DontDestroyOnLoad;
		internal bool m_Asset;              // a prefab asset (Resources, bundles): outside the scene, no callbacks
		internal bool m_Placeholder;        // a blank made for an unset serialized field: components appear on request
		internal int m_PlaceholderDepth;
		string m_Tag = "Untagged";

		public GameObject() : this("New Game Object") { }
		public GameObject(string name) : this(name, typeof(Transform)) { }
		public GameObject(string name, params Type[] components)
		{
			this.name = name;
			Type tr = components.FirstOrDefault(t => typeof(Transform).IsAssignableFrom(t)) ?? typeof(Transform);
			var t0 = (Transform)Activator.CreateInstance(tr, true);
			t0.m_GameObject = this;
			m_Components.Add(t0);
			Engine.Register(this);
			foreach (Type t in components) if (!typeof(Transform).IsAssignableFrom(t)) AddComponent(t);
		}
		internal GameObject(string name, Transform transform)   // for clones: the caller fills in components
		{
			this.name = name;
			transform.m_GameObject = this;
			m_Components.Add(transform);
			Engine.Register(this);
		}

		public Transform transform { get { return (Transform)m_Components[0]; } }
		public GameObject gameObject { get { return this; } }
		/// <summary>
		/// Any int is accepted here, unlike Unity, which rejects a layer outside 0 to 31 with an
		/// error.
		/// </summary>
		public int layer { get; set; }
		/// <summary>
		/// Any string is accepted as a tag here, unlike Unity, which throws for a tag not defined
		/// in the project's tag list.
		/// </summary>
		public string tag { get { return m_Tag; } set { m_Tag = value; } }
		public bool CompareTag(string tag) { return m_Tag == tag; }
		public bool activeSelf { get { return m_ActiveSelf; } }
		public bool activeInHierarchy
		{
			get { for (Transform t = transform; t != null; t = t.m_Parent) if (!t.m_GameObject.m_ActiveSelf) return false; return !m_Destroyed; }
		}

		public void SetActive(bool value)
		{
			if (m_ActiveSelf == value) return;
			bool before = activeInHierarchy;
			m_ActiveSelf = value;
			if (before != activeInHierarchy) Engine.ActiveChanged(this, !before);
		}

		// ---- components ----
		public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }
		public Component AddComponent(Type componentType) { return CorePlaceholders.Add(this, componentType, true); }

		public Component GetComponent(Type type)
		{
			foreach (Component c in m_Components) if (type.IsInstanceOfType(c)) return c;
			return m_Placeholder ? CorePlaceholders.AddOnRequest(this, type) : null;
		}
		public T GetComponent<T>() { return (T)(object)GetComponent(typeof(T)); }
		public Component GetComponent(string type) { Type t = Engine.FindType(type); return t == null ? null : GetComponent(t); }

		public T[] GetComponents<T>() { return m_Components.OfType<T>().ToArray(); }

		public Component GetComponentInChildren(Type type, bool includeInactive)
		{
			foreach (GameObject go in Walk(includeInactive))
				foreach (Component c in go.m_Components) if (type.IsInstanceOfType(c)) return c;
			return m_Placeholder && (includeInactive || activeInHierarchy) ? CorePlaceholders.AddOnRequest(this, type) : null;
		}
		public T GetComponentInChildren<T>() { return GetComponentInChildren<T>(false); }
		public T GetComponentInChildren<T>(bool includeInactive) { return (T)(object)GetComponentInChildren(typeof(T), includeInactive); }

		public T[] GetComponentsInChildren<T>() { return GetComponentsInChildren<T>(false); }
		public T[] GetComponentsInChildren<T>(bool includeInactive) { return Walk(includeInactive).SelectMany(g => g.m_Components).OfType<T>().ToArray(); }

		public Component GetComponentInParent(Type type)
		{
			for (Transform t = transform; t != null; t = t.m_Parent)
				if (t.gameObject.activeInHierarchy)
					foreach (Component c in t.gameObject.m_Components) if (type.IsInstanceOfType(c)) return c;
			return null;
		}
		public T GetComponentInParent<T>() { return (T)(object)GetComponentInParent(typeof(T)); }

		// self first, then children depth first; inactive objects (and what is under them) skipped unless asked
		internal IEnumerable<GameObject> Walk(bool includeInactive)
		{
			if (!includeInactive && !activeInHierarchy) yield break;
			yield return this;
			foreach (Transform c in transform.m_Children.ToArray())
				foreach (GameObject g in c.gameObject.Walk(includeInactive)) yield return g;
		}

		// ---- messages ----
		public void SendMessage(string methodName) { SendMessage(methodName, null, SendMessageOptions.RequireReceiver); }
		public void SendMessage(string methodName, object value, SendMessageOptions options)
		{
			if (!Engine.Send(this, methodName, value) && options == SendMessageOptions.RequireReceiver)
				Engine.LogError("SendMessage " + methodName + " has no receiver!");
		}

		// ---- find ----
		public static GameObject Find(string name)
		{
			if (string.IsNullOrEmpty(name)) return null;
			bool rootOnly = name.StartsWith("/");
			string[] parts = name.TrimStart('/').Split('/');
			foreach (GameObject go in Engine.AllGameObjects)
			{
				if (!go.activeInHierarchy || go.name != parts[parts.Length - 1]) continue;
				Transform t = go.transform;
				bool ok = true;
				for (int i = parts.Length - 2; i >= 0 && ok; i--) { t = t.m_Parent; ok = t != null && t.name == parts[i]; }
				if (ok && (!rootOnly || t.m_Parent == null)) return go;
			}
			return null;
		}
		/// <summary>
		/// A tag no object carries simply gives null in this stub; Unity throws when the tag is not
		/// defined in the project.
		/// </summary>
		public static GameObject FindGameObjectWithTag(string tag) { return Engine.AllGameObjects.FirstOrDefault(g => g.activeInHierarchy && g.m_Tag == tag); }
	}
}
