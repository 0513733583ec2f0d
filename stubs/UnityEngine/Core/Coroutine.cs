// Stand-in for UnityEngine.Coroutine (Unity can't be had here): a running routine of a MonoBehaviour, resumed by the
// frame loop when what it yielded is over; a yielded IEnumerator runs inline as a sub-routine.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public sealed class Coroutine : YieldInstruction
    {
        internal static readonly List<Coroutine> s_Running = new List<Coroutine>();

        readonly Stack<IEnumerator> m_Stack = new Stack<IEnumerator>();
        readonly MonoBehaviour m_Owner;
        object m_Wait;
        int m_WaitFrame;
        float m_WaitUntil;
        internal bool m_Done;

        internal Coroutine(MonoBehaviour owner, IEnumerator routine)
        {
            m_Owner = owner;
            m_Stack.Push(routine);
            s_Running.Add(this);
            Step();
        }

        void Step()
        {
            while (!m_Done)
            {
                var top = m_Stack.Peek();
                bool more;
                try { more = top.MoveNext(); }
                catch (Exception e) { Debug.LogException(e); Stop(); return; }
                if (!more)
                {
                    m_Stack.Pop();
                    if (m_Stack.Count == 0) Finish();
                    continue;
                }
                var nested = top.Current as IEnumerator;
                if (nested != null) { m_Stack.Push(nested); continue; }
                m_Wait = top.Current;
                m_WaitFrame = Time.frameCount;
                var seconds = m_Wait as WaitForSeconds;
                if (seconds != null) m_WaitUntil = Time.time + seconds.m_Seconds;
                return;
            }
        }

        // A routine that waits for this one goes on in the same frame, as in Unity.
        void Finish()
        {
            Stop();
            foreach (var c in s_Running.ToArray()) if (c.m_Wait == this && !c.m_Done) c.Step();
        }

        internal void Stop()
        {
            m_Done = true;
            s_Running.Remove(this);
        }

        bool IsReady(bool endOfFrame)
        {
            if (m_Wait is WaitForEndOfFrame) return endOfFrame;
            if (endOfFrame || Time.frameCount == m_WaitFrame) return false;
            if (m_Wait is WaitForSeconds) return Time.time >= m_WaitUntil;
            var other = m_Wait as Coroutine;
            if (other != null) return other.m_Done;
            var operation = m_Wait as AsyncOperation;
            return operation == null || operation.isDone;
        }

        // Called by the frame loop after Update (endOfFrame false) and after the frame's drawing (true).
        internal static void ResumeAll(bool endOfFrame)
        {
            foreach (var c in s_Running.ToArray())
                if (!c.m_Done && c.IsReady(endOfFrame)) c.Step();
        }

        internal static void StopAll(MonoBehaviour owner)
        {
            foreach (var c in s_Running.ToArray()) if (c.m_Owner == owner) c.Stop();
        }
    }
}
