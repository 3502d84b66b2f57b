// Stand-in for Unity's coroutine types: Coroutine and the yield instructions.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	public class YieldInstruction { }

	public sealed class WaitForSeconds : YieldInstruction
	{
		internal readonly float m_Seconds;
		public WaitForSeconds(float seconds) { m_Seconds = seconds; }
	}
	public sealed class WaitForEndOfFrame : YieldInstruction { }
	public sealed class WaitForFixedUpdate : YieldInstruction { }

	/// <summary>A running coroutine: a stack of enumerators (nested ones run inside it) and what it waits for.</summary>
	public sealed class Coroutine : YieldInstruction
	{
		internal MonoBehaviour m_owner;
		internal IEnumerator m_root;
		internal string m_methodName;
		internal readonly Stack<IEnumerator> m_stack = new Stack<IEnumerator>();
		internal object m_wait;
		internal float m_waitUntil;
		internal int m_waitFrame;
		internal bool m_done;

		internal Coroutine(MonoBehaviour owner, IEnumerator routine) { m_owner = owner; m_root = routine; m_stack.Push(routine); }

		/// <summary>Runs the coroutine until its next yield (or its end).</summary>
		internal void Step()
		{
			while (!m_done)
			{
				IEnumerator top = m_stack.Peek();
				bool moved;
				try { moved = top.MoveNext(); }
				catch (Exception e) { Debug.LogException(e); m_done = true; break; }
				if (m_done) break;
				if (!moved)
				{
					m_stack.Pop();
					if (m_stack.Count == 0) m_done = true;
					continue;
				}
				object y = top.Current;
				if (y is IEnumerator nested) { m_stack.Push(nested); continue; }
				m_wait = y;
				m_waitFrame = Time.frameCount;
				if (y is WaitForSeconds ws) m_waitUntil = Time.time + ws.m_Seconds;
				return;
			}
		}

		/// <summary>Whether the wait is over in the per-frame pass (after Update).</summary>
		internal bool Ready()
		{
			object w = m_wait;
			if (w is WaitForEndOfFrame || w is WaitForFixedUpdate) return false;
			if (m_waitFrame >= Time.frameCount) return false;
			if (w is WaitForSeconds) return Time.time >= m_waitUntil;
			if (w is Coroutine c) return c.m_done;
			if (w is WWW www) return www.isDone;
			return true;
		}
	}
}
