// Stand-in for the Unity engine: coroutines and what they can wait on.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public class YieldInstruction
    {
    }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal float m_Seconds;

        public WaitForSeconds(float seconds)
        {
            m_Seconds = seconds;
        }
    }

    public class AsyncOperation : YieldInstruction
    {
        internal string m_SceneName;
        internal bool m_Additive;

        public bool isDone { get; internal set; }
    }

    public class AssetBundleRequest : AsyncOperation
    {
        public Object asset { get; internal set; }
    }

    /// <summary>
    /// A running routine. It runs to its first yield when started; then null or any other value
    /// waits a frame, WaitForSeconds that much time, a Coroutine its end, an AsyncOperation
    /// isDone, and a nested IEnumerator is run inside.
    /// </summary>
    public sealed class Coroutine : YieldInstruction
    {
        internal readonly MonoBehaviour m_Owner;
        internal readonly IEnumerator m_Routine;
        readonly Stack<IEnumerator> m_Stack = new Stack<IEnumerator>();
        object m_Wait;
        double m_ResumeAt;
        int m_LastFrame;
        internal bool m_Finished;

        internal Coroutine(MonoBehaviour owner, IEnumerator routine)
        {
            m_Owner = owner;
            m_Routine = routine;
            m_Stack.Push(routine);
        }

        internal void Tick()
        {
            if (m_Finished)
            {
                return;
            }
            if (m_Owner == null || !m_Owner.gameObject.activeInHierarchy)
            {
                m_Finished = true;
                return;
            }
            if (m_LastFrame == EngineHost.s_Frame || !Ready())
            {
                return;
            }
            Step();
        }

        bool Ready()
        {
            if (m_Wait is WaitForSeconds)
            {
                return Time.s_Time + 1e-5 >= m_ResumeAt;
            }
            if (m_Wait is Coroutine)
            {
                Coroutine co = (Coroutine)m_Wait;
                return co.m_Finished;
            }
            if (m_Wait is AsyncOperation)
            {
                return ((AsyncOperation)m_Wait).isDone;
            }
            return true;
        }

        internal void Step()
        {
            m_LastFrame = EngineHost.s_Frame;
            while (!m_Finished)
            {
                IEnumerator top = m_Stack.Peek();
                bool moved;
                try
                {
                    moved = top.MoveNext();
                }
                catch (Exception e)
                {
                    Debug.LogError(e);
                    m_Finished = true;
                    return;
                }
                if (!moved)
                {
                    m_Stack.Pop();
                    if (m_Stack.Count == 0)
                    {
                        m_Finished = true;
                        return;
                    }
                    continue;
                }
                object current = top.Current;
                if (current is IEnumerator)
                {
                    m_Stack.Push((IEnumerator)current);
                    continue;
                }
                m_Wait = current;
                if (current is WaitForSeconds)
                {
                    m_ResumeAt = Time.s_Time + ((WaitForSeconds)current).m_Seconds;
                }
                return;
            }
        }
    }
}
