// Stand-in for the Unity engine's animation types: Animator, AnimatorStateInfo, StateMachineBehaviour,
// RuntimeAnimatorController, AnimatorOverrideController, AnimationClip and their enums.
// No clip is evaluated. An Animator keeps its parameters and, per layer, the state last played (Play/CrossFade);
// that state's normalizedTime advances with simulated time over a nominal clip length and, as in the engine,
// keeps growing past 1. A controller's layers, parameters and behaviours are not known here, so they are
// learned as the code names them: a layer name asked for gets the next index, a parameter exists once set,
// and GetBehaviour<T> adds a T (on layer 0) on first request.
using System;
using System.Collections.Generic;
using System.Text;

namespace UnityEngine
{
	/// <summary>
	/// Enums, state info and controller types imitate the engine's animation API. Animator is
	/// ticked through IEngineTick. On each tick, each layer's current state and fading-in state
	/// advance in normalized time, and a cross-fade hands over once its fade time runs out.
	/// Behaviours on layer 0 then get enter, update and exit calls, with exit calls going first to
	/// states dropped since the last tick.
	/// </summary>
	public enum AnimatorCullingMode { AlwaysAnimate = 0, CullUpdateTransforms = 1 }
	public enum AnimatorUpdateMode { Normal = 0, UnscaledTime = 2 }
	public enum AnimatorControllerParameterType { Float = 1, Int = 3, Bool = 4, Trigger = 9 }

	public class AnimatorControllerParameter
	{
		internal float m_Float;
		internal int m_Int;
		internal bool m_Bool;
		public string name { get; set; }
		public AnimatorControllerParameterType type { get; set; }
	}

	public struct AnimatorStateInfo
	{
		internal int m_FullPath, m_ShortName;
		internal float m_NormalizedTime, m_Length, m_Speed;

		public bool IsName(string name)
		{
			if (m_FullPath == 0 && m_ShortName == 0) return false;
			int h = Animator.Hash(name);
			return h == m_FullPath || h == m_ShortName;
		}
		public int fullPathHash { get { return m_FullPath; } }
		public int shortNameHash { get { return m_ShortName; } }
		public float normalizedTime { get { return m_NormalizedTime; } }
		public float length { get { return m_Length; } }
		public float speed { get { return m_Speed; } }
	}

	public abstract class StateMachineBehaviour : Object
	{
		public virtual void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) { }
		public virtual void OnStateUpdate(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) { }
		public virtual void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) { }
	}

	public class AnimationClip : Object
	{
	}

	public class RuntimeAnimatorController : Object
	{
		internal AnimationClip[] m_Clips = new AnimationClip[0];
		public AnimationClip[] animationClips { get { return GetClips(); } }
		internal virtual AnimationClip[] GetClips() { return (AnimationClip[])m_Clips.Clone(); }
	}

	public class AnimatorOverrideController : RuntimeAnimatorController
	{
		readonly Dictionary<string, AnimationClip> m_Overrides = new Dictionary<string, AnimationClip>();
		public RuntimeAnimatorController runtimeAnimatorController { get; set; }

		// The clip that plays in place of the base controller's clip of that name.
		public AnimationClip this[string name] { set { m_Overrides[name] = value; } }

		AnimationClip[] BaseClips() { return runtimeAnimatorController != null ? runtimeAnimatorController.animationClips : new AnimationClip[0]; }
		internal override AnimationClip[] GetClips()
		{
			AnimationClip[] clips = BaseClips();
			for (int i = 0; i < clips.Length; i++)
				if (clips[i] != null && m_Overrides.TryGetValue(clips[i].name, out AnimationClip o) && o != null) clips[i] = o;
			return clips;
		}
	}

	public class Animator : Behaviour, IEngineTick
	{
		// Length in seconds given to every state, since no clip data is loaded.
		internal const float NominalClipLength = 1f;
		const string BaseLayerName = "Base Layer";

		sealed class State { public int shortHash, fullHash; public float time; public bool entered; }
		sealed class Layer { public string name; public float weight = 1f; public State current = new State(), next; public float fadeLeft; public readonly List<State> exiting = new List<State>(); }

		RuntimeAnimatorController m_Controller;
		[NonSerialized] List<Layer> m_Layers;
		[NonSerialized] List<AnimatorControllerParameter> m_Params;
		[NonSerialized] List<StateMachineBehaviour> m_Behaviours;

		public float speed { get; set; } = 1f;
		public AnimatorCullingMode cullingMode { get; set; }
		public AnimatorUpdateMode updateMode { get; set; }
		public bool applyRootMotion { get; set; }
		/// <summary>
		/// Always zero here, unlike Unity, which gives the root-motion movement of the last
		/// evaluated frame.
		/// </summary>
		public Vector3 deltaPosition { get { return Vector3.zero; } }
		public Vector3 rootPosition { get { return transform.position; } }
		public Quaternion rootRotation { get { return transform.rotation; } }

		public RuntimeAnimatorController runtimeAnimatorController
		{
			get { return m_Controller; }
			set
			{
				if (ReferenceEquals(m_Controller, value)) return;
				m_Controller = value;
				m_Layers = null; m_Params = null; m_Behaviours = null;   // a new controller starts from its defaults
			}
		}

		// ---- state names ----
		static readonly Dictionary<int, string> s_Names = new Dictionary<int, string>();
		static readonly uint[] s_Crc = MakeCrcTable();
		static uint[] MakeCrcTable()
		{
			var t = new uint[256];
			for (uint n = 0; n < 256; n++) { uint c = n; for (int k = 0; k < 8; k++) c = (c & 1) != 0 ? 0xEDB88320u ^ (c >> 1) : c >> 1; t[n] = c; }
			return t;
		}
		// The engine's name hash (CRC-32 of the UTF-8 name); names seen are remembered so a hash can be played back.
		internal static int Hash(string name)
		{
			if (name == null) return 0;
			uint c = 0xFFFFFFFFu;
			foreach (byte b in Encoding.UTF8.GetBytes(name)) c = s_Crc[(c ^ b) & 0xFF] ^ (c >> 8);
			int h = (int)(c ^ 0xFFFFFFFFu);
			lock (s_Names) s_Names[h] = name;
			return h;
		}

		// ---- layers ----
		List<Layer> Layers()
		{
			if (m_Layers == null) m_Layers = new List<Layer> { new Layer { name = BaseLayerName } };
			return m_Layers;
		}
		Layer GetLayer(int index)
		{
			List<Layer> layers = Layers();
			while (layers.Count <= index) layers.Add(new Layer());
			return layers[Math.Max(0, index)];
		}
		string LayerName(int index) { return GetLayer(index).name ?? "Layer " + index; }

		public int layerCount { get { return Layers().Count; } }
		/// <summary>
		/// An unknown name takes a free unnamed layer or a new one here, unlike Unity, which
		/// returns -1.
		/// </summary>
		public int GetLayerIndex(string layerName)
		{
			List<Layer> layers = Layers();
			int i = layers.FindIndex(l => l.name == layerName);
			if (i < 0 && layers.Count > 1) i = layers.FindIndex(1, l => l.name == null);
			if (i < 0) { layers.Add(new Layer()); i = layers.Count - 1; }
			layers[i].name = layerName;
			return i;
		}
		public void SetLayerWeight(int layerIndex, float weight)
		{
			if (layerIndex >= 0 && layerIndex < Layers().Count) m_Layers[layerIndex].weight = weight;
		}

		// ---- playing states ----
		public void Play(int stateNameHash, int layer = -1, float normalizedTime = float.NegativeInfinity) { Start(layer, null, stateNameHash, normalizedTime, 0f); }
		public void CrossFade(string stateName, float transitionDuration, int layer = -1, float normalizedTime = float.NegativeInfinity)
		{
			Start(layer, stateName, 0, normalizedTime, transitionDuration);
		}

		void Start(int layerIndex, string name, int hash, float normalizedTime, float normalizedFade)
		{
			if (layerIndex < 0) layerIndex = 0;
			Layer l = GetLayer(layerIndex);
			string prefix = LayerName(layerIndex) + ".";
			if (name == null) lock (s_Names) s_Names.TryGetValue(hash, out name);
			if (name != null && name.StartsWith(prefix, StringComparison.Ordinal)) name = name.Substring(prefix.Length);
			var s = new State();
			if (name != null) { s.shortHash = Hash(name); s.fullHash = Hash(prefix + name); }
			else s.shortHash = s.fullHash = hash;
			bool keepTime = float.IsNegativeInfinity(normalizedTime);
			if (normalizedFade <= 0f && keepTime && l.next == null && l.current.shortHash == s.shortHash) return;   // already playing
			s.time = keepTime ? 0f : normalizedTime;
			if (l.next != null) l.exiting.Add(l.next);
			if (normalizedFade > 0f) { l.next = s; l.fadeLeft = normalizedFade * NominalClipLength; }
			else { l.exiting.Add(l.current); l.current = s; l.next = null; }
		}

		AnimatorStateInfo Info(State s)
		{
			return s == null ? default(AnimatorStateInfo) : new AnimatorStateInfo
			{
				m_FullPath = s.fullHash, m_ShortName = s.shortHash, m_NormalizedTime = s.time, m_Length = NominalClipLength, m_Speed = 1f
			};
		}
		public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex) { return Info(GetLayer(layerIndex).current); }
		public AnimatorStateInfo GetNextAnimatorStateInfo(int layerIndex) { return Info(GetLayer(layerIndex).next); }

		public void Rebind()
		{
			m_Layers = null;
			if (m_Params != null) foreach (AnimatorControllerParameter p in m_Params) { p.m_Bool = false; p.m_Float = 0f; p.m_Int = 0; }
		}

		void IEngineTick.EngineTick(float deltaTime)
		{
			float dt = (updateMode == AnimatorUpdateMode.UnscaledTime ? Time.unscaledDeltaTime : deltaTime) * speed;
			List<Layer> layers = Layers();
			for (int i = 0; i < layers.Count; i++)
			{
				Layer l = layers[i];
				foreach (State s in l.exiting.ToArray()) if (s.entered) Notify(2, s, i);
				l.exiting.Clear();
				l.current.time += dt / NominalClipLength;
				if (l.next != null)
				{
					l.next.time += dt / NominalClipLength;
					l.fadeLeft -= dt;
					if (l.fadeLeft <= 0f) { State old = l.current; l.current = l.next; l.next = null; if (old.entered) Notify(2, old, i); }
				}
				foreach (State s in new[] { l.current, l.next })
				{
					if (s == null) continue;
					bool enter = !s.entered;
					s.entered = true;
					Notify(enter ? 0 : 1, s, i);
				}
				if (m_Layers != layers) return;   // rebound or given a new controller by a behaviour
			}
		}

		void Notify(int kind, State s, int layerIndex)
		{
			if (m_Behaviours == null || layerIndex != 0) return;   // behaviours are added on layer 0
			AnimatorStateInfo info = Info(s);
			foreach (StateMachineBehaviour b in m_Behaviours.ToArray())
			{
				if (!b) continue;
				if (kind == 0) b.OnStateEnter(this, info, layerIndex);
				else if (kind == 1) b.OnStateUpdate(this, info, layerIndex);
				else b.OnStateExit(this, info, layerIndex);
			}
		}

		public T GetBehaviour<T>() where T : StateMachineBehaviour
		{
			if (m_Behaviours == null) m_Behaviours = new List<StateMachineBehaviour>();
			foreach (StateMachineBehaviour b in m_Behaviours) if (b is T t && b) return t;
			// Unlike Unity, which returns null when the controller holds no behaviour of type T,
			// this stub makes one with its non-public constructor and keeps it for later calls.
			var created = (T)Activator.CreateInstance(typeof(T), true);
			created.name = typeof(T).Name;
			m_Behaviours.Add(created);
			return created;
		}

		// ---- parameters ----
		public AnimatorControllerParameter[] parameters
		{
			get
			{
				// Lists only the parameters the code has set, unlike Unity, which lists every
				// parameter of the controller with its default value.
				if (m_Params == null) return new AnimatorControllerParameter[0];
				return m_Params.ConvertAll(p => new AnimatorControllerParameter { name = p.name, type = p.type, m_Bool = p.m_Bool, m_Float = p.m_Float, m_Int = p.m_Int }).ToArray();
			}
		}

		AnimatorControllerParameter Param(string name, AnimatorControllerParameterType type, bool create)
		{
			if (name == null) return null;
			if (m_Params == null) m_Params = new List<AnimatorControllerParameter>();
			AnimatorControllerParameter p = m_Params.Find(x => x.name == name);
			if (p == null && create) m_Params.Add(p = new AnimatorControllerParameter { name = name, type = type });
			return p;
		}

		public void SetBool(string name, bool value) { var p = Param(name, AnimatorControllerParameterType.Bool, true); if (p != null) p.m_Bool = value; }
		public void SetTrigger(string name) { var p = Param(name, AnimatorControllerParameterType.Trigger, true); if (p != null) p.m_Bool = true; }
		public void ResetTrigger(string name) { var p = Param(name, AnimatorControllerParameterType.Trigger, true); if (p != null) p.m_Bool = false; }
		public void SetFloat(string name, float value) { var p = Param(name, AnimatorControllerParameterType.Float, true); if (p != null) p.m_Float = value; }
		public void SetInteger(string name, int value) { var p = Param(name, AnimatorControllerParameterType.Int, true); if (p != null) p.m_Int = value; }
		public bool GetBool(string name) { var p = Param(name, 0, false); return p != null && p.m_Bool; }
		public float GetFloat(string name) { var p = Param(name, 0, false); return p != null ? p.m_Float : 0f; }
		public int GetInteger(string name) { var p = Param(name, 0, false); return p != null ? p.m_Int : 0; }
	}
}
