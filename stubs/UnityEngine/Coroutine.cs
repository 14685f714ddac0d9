// Stands in for the Unity engine: coroutines and yield instructions.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	public class YieldInstruction { }

	public sealed class WaitForSeconds : YieldInstruction
	{
		internal float m_Seconds;
		public WaitForSeconds(float seconds) { m_Seconds = seconds; }
	}
	public sealed class WaitForEndOfFrame : YieldInstruction { }
	public sealed class WaitForFixedUpdate : YieldInstruction { }

	public abstract class CustomYieldInstruction : IEnumerator
	{
		public abstract bool keepWaiting { get; }
		public object Current { get { return null; } }
		public bool MoveNext() { return keepWaiting; }
		public virtual void Reset() { }
	}

	public sealed class Coroutine : YieldInstruction
	{
		internal MonoBehaviour m_owner;
		internal IEnumerator m_routine;
		internal string m_methodName;
		internal bool m_done;
		internal object m_wait;           // what the routine waits on
		internal float m_resumeAt;
		internal int m_lastFrame = -1;
		internal Coroutine() { }
	}

	internal static class Coroutines
	{
		static readonly List<Coroutine> s_list = new List<Coroutine>();

		internal static Coroutine Start(MonoBehaviour owner, IEnumerator routine, string methodName)
		{
			if (routine == null) return null;
			if (owner == null || owner.m_destroyed || owner.m_gameObject == null || !owner.m_gameObject.activeInHierarchy)
			{
				Debug.LogError("Coroutine couldn't be started because the the game object '" + (owner == (object)null ? "" : owner.name) + "' is inactive!");
				return null;
			}
			Coroutine c = new Coroutine { m_owner = owner, m_routine = routine, m_methodName = methodName };
			s_list.Add(c);
			Step(c);
			return c;
		}

		// Advances the routine once and records what it waits on.
		static void Step(Coroutine c)
		{
			c.m_lastFrame = Time.frameCount;
			bool more;
			try { more = c.m_routine.MoveNext(); }
			catch (Exception e) { Debug.LogException(e); more = false; }
			if (!more || c.m_done) { Finish(c); return; }
			object w = c.m_routine.Current;
			c.m_wait = w;
			if (w is WaitForSeconds) c.m_resumeAt = Time.time + ((WaitForSeconds)w).m_Seconds;
			else if (w is IEnumerator && !(w is CustomYieldInstruction))
			{
				c.m_wait = Start(c.m_owner, (IEnumerator)w, null);
			}
		}

		static void Finish(Coroutine c)
		{
			c.m_done = true;
			s_list.Remove(c);
		}

		static bool Ready(Coroutine c, bool endOfFrame)
		{
			object w = c.m_wait;
			if (w is WaitForEndOfFrame) return endOfFrame;
			if (endOfFrame) return false;
			if (c.m_lastFrame == Time.frameCount) return false;
			if (w == null) return true;
			if (w is WaitForSeconds) return Time.time >= c.m_resumeAt;
			if (w is Coroutine) return ((Coroutine)w).m_done;
			if (w is WWW) return ((WWW)w).isDone;
			if (w is AsyncOperation) return ((AsyncOperation)w).isDone;
			if (w is CustomYieldInstruction) return !((CustomYieldInstruction)w).keepWaiting;
			// WaitForFixedUpdate falls through to here, so it resumes on the next frame's update
			// pass; Unity resumes it after the next FixedUpdate, and this player loop has no step
			// for that.
			return true;
		}

		internal static void Run(bool endOfFrame)
		{
			foreach (Coroutine c in s_list.ToArray())
			{
				if (c.m_done) continue;
				MonoBehaviour o = c.m_owner;
				if (o.m_destroyed || o.m_gameObject == null || !o.m_gameObject.activeInHierarchy) { Finish(c); continue; }
				if (Ready(c, endOfFrame)) Step(c);
			}
		}

		internal static void Stop(MonoBehaviour owner, Coroutine c)
		{
			if (c != null && c.m_owner == (object)owner) Finish(c);
		}
		internal static void Stop(MonoBehaviour owner, IEnumerator routine)
		{
			foreach (Coroutine c in s_list.ToArray()) { if (c.m_owner == (object)owner && c.m_routine == routine) Finish(c); }
		}
		internal static void Stop(MonoBehaviour owner, string methodName)
		{
			foreach (Coroutine c in s_list.ToArray()) { if (c.m_owner == (object)owner && c.m_methodName == methodName) Finish(c); }
		}
		internal static void Clear() { s_list.Clear(); }
		internal static void StopAll(MonoBehaviour owner)
		{
			foreach (Coroutine c in s_list.ToArray()) { if (c.m_owner == (object)owner) Finish(c); }
		}
	}
}
