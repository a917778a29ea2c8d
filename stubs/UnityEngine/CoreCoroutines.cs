// Stand-in for the Unity engine's coroutine scheduler and yield instructions.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public class YieldInstruction { }

	public sealed class Coroutine : YieldInstruction
	{
		internal MonoBehaviour m_Owner;
		internal IEnumerator m_Root;
		internal readonly Stack<IEnumerator> m_Stack = new Stack<IEnumerator>();
		internal object m_Wait;
		internal int m_WaitFrame, m_WaitStamp;
		internal float m_WaitUntil;
		internal bool m_Done;
		internal Coroutine() { }
	}

	public sealed class WaitForSeconds : YieldInstruction
	{
		internal readonly float m_Seconds;
		public WaitForSeconds(float seconds) { m_Seconds = seconds; }
	}
	public sealed class WaitForEndOfFrame : YieldInstruction { }

	// the engine runs these as nested enumerators: MoveNext answers keepWaiting
	public abstract class CustomYieldInstruction : IEnumerator
	{
		public abstract bool keepWaiting { get; }
		public object Current { get { return null; } }
		public bool MoveNext() { return keepWaiting; }
		public void Reset() { }
	}
	public sealed class WaitUntil : CustomYieldInstruction
	{
		readonly Func<bool> m_Predicate;
		public WaitUntil(Func<bool> predicate) { m_Predicate = predicate; }
		public override bool keepWaiting { get { return !m_Predicate(); } }
	}
	public sealed class WaitWhile : CustomYieldInstruction
	{
		readonly Func<bool> m_Predicate;
		public WaitWhile(Func<bool> predicate) { m_Predicate = predicate; }
		public override bool keepWaiting { get { return m_Predicate(); } }
	}

	public class AsyncOperation : YieldInstruction
	{
		internal bool m_IsDone;
		internal float m_Progress;
		public bool isDone { get { return m_IsDone; } }
		public float progress { get { return m_Progress; } }
	}

	internal static class CoreCoroutines
	{
		internal enum Phase { Update, EndOfFrame }
		static readonly List<Coroutine> s_Running = new List<Coroutine>();
		static int s_Stamp;

		internal static Coroutine Start(MonoBehaviour owner, IEnumerator routine)
		{
			var c = new Coroutine { m_Owner = owner, m_Root = routine };
			c.m_Stack.Push(routine);
			s_Running.Add(c);
			Step(c);
			return c;
		}

		internal static void Stop(MonoBehaviour owner, Func<Coroutine, bool> which)
		{
			foreach (Coroutine c in s_Running.Where(c => c.m_Owner == (object)owner && which(c)).ToList()) Finish(c);
		}
		internal static void Clear() { s_Running.Clear(); }
		static void Finish(Coroutine c) { c.m_Done = true; s_Running.Remove(c); }

		// runs the coroutine up to its next yield; nested enumerators run at once, inside their parent
		static void Step(Coroutine c)
		{
			while (!c.m_Done)
			{
				if (c.m_Stack.Count == 0)
				{
					Finish(c);
					foreach (Coroutine waiter in s_Running.Where(w => w.m_Wait == c).ToList()) Step(waiter);   // the parent goes on at once
					return;
				}
				IEnumerator top = c.m_Stack.Peek();
				bool more;
				try { more = top.MoveNext(); }
				catch (Exception e) { Engine.LogException(e); Finish(c); return; }
				if (c.m_Done) return;
				if (!more) { c.m_Stack.Pop(); continue; }
				object y = top.Current;
				if (y is IEnumerator nested) { c.m_Stack.Push(nested); continue; }
				if (y is Coroutine other && other.m_Done) continue;   // one that has already ended: go on at once
				c.m_Wait = y;
				c.m_WaitFrame = Time.frameCount;
				c.m_WaitStamp = s_Stamp;
				if (y is WaitForSeconds w) c.m_WaitUntil = Time.time + w.m_Seconds;
				return;
			}
		}

		internal static void Resume(Phase phase)
		{
			s_Stamp++;
			foreach (Coroutine c in s_Running.ToArray())
			{
				if (c.m_Done) continue;
				if (c.m_Owner.m_Destroyed) { Finish(c); continue; }
				if (Ready(c, phase)) Step(c);
			}
		}

		static bool Ready(Coroutine c, Phase phase)
		{
			object w = c.m_Wait;
			if (w is WaitForEndOfFrame) return phase == Phase.EndOfFrame && c.m_WaitStamp < s_Stamp;
			if (phase != Phase.Update) return false;
			if (w is Coroutine other) return other.m_Done;
			if (w is AsyncOperation op) return op.isDone;
			if (w is WaitForSeconds) return c.m_WaitFrame < Time.frameCount && Time.time >= c.m_WaitUntil - Engine.TimeEpsilon;
			return c.m_WaitFrame < Time.frameCount;   // null and anything else: the next frame
		}
	}
}
