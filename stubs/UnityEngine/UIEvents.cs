// Stand-in for the Unity engine's UnityEngine.Events: UnityAction delegates and UnityEvent with a real listener list.
using System;
using System.Collections.Generic;

namespace UnityEngine.Events
{
	public delegate void UnityAction();
	public delegate void UnityAction<T0>(T0 arg0);
	public delegate void UnityAction<T0, T1>(T0 arg0, T1 arg1);

	[Serializable]
	public abstract class UnityEventBase
	{
		readonly List<Delegate> m_Calls = new List<Delegate>();

		internal void Add(Delegate call) { if (call != null) m_Calls.Add(call); }
		public void RemoveAllListeners() { m_Calls.Clear(); }

		// listeners added or removed while the event runs take effect from the next Invoke
		internal void Call(Action<Delegate> invoke) { foreach (Delegate d in m_Calls.ToArray()) invoke(d); }
	}

	[Serializable]
	public class UnityEvent : UnityEventBase
	{
		public void AddListener(UnityAction call) { Add(call); }
		public void Invoke() { Call(d => ((UnityAction)d)()); }
	}

	[Serializable]
	public class UnityEvent<T0> : UnityEventBase
	{
		public void AddListener(UnityAction<T0> call) { Add(call); }
		public void Invoke(T0 arg0) { Call(d => ((UnityAction<T0>)d)(arg0)); }
	}

	// the game adds no listeners to it in code (the inspector's are not read here)
	[Serializable]
	public class UnityEvent<T0, T1> : UnityEventBase
	{
		public void Invoke(T0 arg0, T1 arg1) { Call(d => ((UnityAction<T0, T1>)d)(arg0, arg1)); }
	}
}
