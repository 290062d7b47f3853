// Stand-in for Unity's engine: UnityEngine.MonoBehaviour (coroutines, Invoke) and the yield instructions.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	public class MonoBehaviour : Behaviour
	{
		[NonSerialized] internal bool m_awoken;
		[NonSerialized] internal bool m_started;
		[NonSerialized] internal List<Coroutine> m_coroutines = new List<Coroutine>();
		[NonSerialized] internal List<EngineLoop.Invocation> m_invokes = new List<EngineLoop.Invocation>();

		/// <summary>
		/// There is no check here on whether the object is active: the routine is started and run
		/// to its first yield at once. Unity refuses to start a coroutine on an inactive GameObject
		/// and logs an error.
		/// </summary>
		public Coroutine StartCoroutine(IEnumerator routine)
		{
			Coroutine co = new Coroutine(this, routine);
			m_coroutines.Add(co);
			co.MoveNext();
			return co;
		}

		public Coroutine StartCoroutine(string methodName)
		{
			System.Reflection.MethodInfo m = EngineLoop.FindMethod(GetType(), methodName);
			if (m == null)
				return null;
			return StartCoroutine((IEnumerator)m.Invoke(this, null));
		}

		public void StopCoroutine(IEnumerator routine)
		{
			foreach (Coroutine co in m_coroutines)
				if (co.m_routine == routine)
					co.m_done = true;
		}

		public void StopCoroutine(Coroutine routine)
		{
			if (routine != null)
				routine.m_done = true;
		}

		public void StopAllCoroutines()
		{
			foreach (Coroutine co in m_coroutines)
				co.m_done = true;
			m_coroutines.Clear();
		}

		public void Invoke(string methodName, float time)
		{
			m_invokes.Add(new EngineLoop.Invocation(methodName, Time.time + time, -1f));
		}

		public static void print(object message)
		{
			Debug.Log(message);
		}
	}

	public class YieldInstruction
	{
	}

	public sealed class WaitForSeconds : YieldInstruction
	{
		internal float m_seconds;

		public WaitForSeconds(float seconds)
		{
			m_seconds = seconds;
		}
	}

	public sealed class WaitForEndOfFrame : YieldInstruction
	{
	}

	public sealed class WaitForFixedUpdate : YieldInstruction
	{
	}

	// A running coroutine: a stack of enumerators (a yielded IEnumerator runs nested), resumed by the frame loop.
	public sealed class Coroutine : YieldInstruction
	{
		internal MonoBehaviour m_owner;
		internal IEnumerator m_routine;
		internal Stack<IEnumerator> m_stack = new Stack<IEnumerator>();
		internal bool m_done;
		internal object m_wait;
		internal float m_resumeTime;
		internal int m_frame;

		internal Coroutine(MonoBehaviour owner, IEnumerator routine)
		{
			m_owner = owner;
			m_routine = routine;
			if (routine != null)
				m_stack.Push(routine);
			else
				m_done = true;
		}

		// Is the current wait satisfied at this point of the frame?
		internal bool Ready(bool endOfFrame)
		{
			object w = m_wait;
			if (w == null)
				return !endOfFrame && m_frame != Time.frameCount;
			if (w is WaitForEndOfFrame)
				return endOfFrame;
			if (endOfFrame || m_frame == Time.frameCount)
				return false;
			if (w is WaitForSeconds)
				return Time.time >= m_resumeTime;
			if (w is Coroutine)
				return ((Coroutine)w).m_done;
			if (w is WWW)
				return ((WWW)w).isDone;
			if (w is AsyncOperation)
				return ((AsyncOperation)w).isDone;
			return true;
		}

		// Runs the routine to its next yield.
		internal void MoveNext()
		{
			while (!m_done && m_stack.Count > 0)
			{
				IEnumerator top = m_stack.Peek();
				if (!top.MoveNext())
				{
					m_stack.Pop();
					continue;
				}
				object y = top.Current;
				if (y is IEnumerator)
				{
					m_stack.Push((IEnumerator)y);
					continue;
				}
				m_wait = y;
				m_frame = Time.frameCount;
				if (y is WaitForSeconds)
					m_resumeTime = Time.time + ((WaitForSeconds)y).m_seconds;
				return;
			}
			m_done = true;
		}
	}
}
