// Stand-in for the Unity engine: MonoBehaviour, with coroutines and Invoke driven by the host's frame loop (Host.cs).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	public class MonoBehaviour : Behaviour
	{
		internal sealed class Routine
		{
			internal IEnumerator m_routine;
			internal string m_method;
			internal object m_wait;
			internal float m_resumeAt;
			internal Coroutine m_handle = new Coroutine();
		}

		internal sealed class Invocation
		{
			internal string m_method;
			internal float m_at, m_rate;
		}

		internal readonly List<Routine> m_routines = new List<Routine>();
		internal readonly List<Invocation> m_invokes = new List<Invocation>();
		internal bool m_started;

		public static void print(object message) { Debug.Log(message); }

		public Coroutine StartCoroutine(IEnumerator routine) { return Begin(routine, null); }
		public Coroutine StartCoroutine(string methodName) { return StartCoroutine(methodName, null); }
		public Coroutine StartCoroutine(string methodName, object value)
		{
			MethodInfo m = Host.FindMethod(GetType(), methodName, value != null);
			if (m == null) { Debug.LogError("Coroutine '" + methodName + "' couldn't be started!"); return null; }
			IEnumerator e = (IEnumerator)m.Invoke(this, m.GetParameters().Length == 1 ? new object[] { value } : null);
			return Begin(e, methodName);
		}

		internal Coroutine Begin(IEnumerator routine, string method)
		{
			Routine r = new Routine { m_routine = routine, m_method = method };
			if (m_gameObject == null || !m_gameObject.IsLive)
			{
				Debug.LogError("Coroutine couldn't be started because the game object '" + name + "' is inactive!");
				r.m_handle.m_done = true;
				return r.m_handle;
			}
			m_routines.Add(r);
			Step(r);
			return r.m_handle;
		}

		// Runs the routine to its next yield; false when it has ended.
		internal bool Step(Routine r)
		{
			bool more;
			try { more = r.m_routine.MoveNext(); }
			catch (Exception e) { Host.Report(e); more = false; }
			if (!more || m_destroyed)
			{
				r.m_handle.m_done = true;
				m_routines.Remove(r);
				return false;
			}
			r.m_wait = r.m_routine.Current;
			if (r.m_wait is WaitForSeconds) r.m_resumeAt = Time.s_time + ((WaitForSeconds)r.m_wait).m_seconds;
			return true;
		}

		// Resumes what is due in this phase: endOfFrame false for the Update phase, true for WaitForEndOfFrame.
		internal void Resume(bool endOfFrame)
		{
			foreach (Routine r in m_routines.ToArray())
			{
				if (!m_routines.Contains(r)) continue;
				object w = r.m_wait;
				bool due;
				if (endOfFrame) due = w is WaitForEndOfFrame;
				else if (w is WaitForEndOfFrame) due = false;
				else if (w is WaitForSeconds) due = Time.s_time >= r.m_resumeAt;
				else if (w is Coroutine) due = ((Coroutine)w).m_done;
				else if (w is AsyncOperation) due = ((AsyncOperation)w).m_isDone;
				else due = true;
				if (due) Step(r);
				if (m_destroyed || !m_gameObject.IsLive) return;
			}
		}

		public void StopCoroutine(string methodName)
		{
			foreach (Routine r in m_routines.ToArray())
				if (r.m_method == methodName) { r.m_handle.m_done = true; m_routines.Remove(r); }
		}

		public void StopAllCoroutines()
		{
			foreach (Routine r in m_routines) r.m_handle.m_done = true;
			m_routines.Clear();
		}

		internal void StopAll()
		{
			StopAllCoroutines();
			m_invokes.Clear();
		}

		public void Invoke(string methodName, float time) { InvokeRepeating(methodName, time, 0f); }
		public void InvokeRepeating(string methodName, float time, float repeatRate)
		{
			m_invokes.Add(new Invocation { m_method = methodName, m_at = Time.s_time + time, m_rate = repeatRate });
		}
		public void CancelInvoke() { m_invokes.Clear(); }
		public void CancelInvoke(string methodName) { m_invokes.RemoveAll(i => i.m_method == methodName); }
		public bool IsInvoking() { return m_invokes.Count > 0; }
		public bool IsInvoking(string methodName) { return m_invokes.Exists(i => i.m_method == methodName); }

		internal void RunInvokes()
		{
			foreach (Invocation i in m_invokes.ToArray())
			{
				if (Time.s_time < i.m_at || !m_invokes.Contains(i)) continue;
				if (i.m_rate > 0f) i.m_at += i.m_rate; else m_invokes.Remove(i);
				Host.Call(this, i.m_method);
				if (m_destroyed) return;
			}
		}
	}
}
