// Stand-in for Unity: coroutines and the things a coroutine can yield (WaitForSeconds, WaitForEndOfFrame, AsyncOperation).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    public class YieldInstruction
    {
    }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float m_Seconds;
        public WaitForSeconds(float seconds) { m_Seconds = seconds; }
    }

    public sealed class WaitForEndOfFrame : YieldInstruction
    {
    }

    public class AsyncOperation : YieldInstruction
    {
        /// <summary>
        /// These start as finished (isDone true, progress 1); in Unity they report a load's
        /// progress while it runs.
        /// </summary>
        internal bool m_isDone = true;
        internal float m_progress = 1f;

        public bool isDone { get { return m_isDone; } }
        public float progress { get { return m_progress; } }
        public int priority { get; set; }
        public bool allowSceneActivation { get; set; } = true;
    }

    // A running coroutine; also the handle StartCoroutine returns.
    public sealed class Coroutine : YieldInstruction
    {
        internal readonly MonoBehaviour m_owner;
        internal readonly IEnumerator m_routine;
        internal readonly string m_methodName;
        internal readonly Stack<IEnumerator> m_stack = new Stack<IEnumerator>();
        internal bool m_done;

        // What the coroutine waits for.
        internal float m_resumeTime;            // WaitForSeconds: Time.time to reach
        internal bool m_waitEndOfFrame;         // WaitForEndOfFrame
        internal Coroutine m_waitCoroutine;     // another coroutine to finish
        internal object m_waitDone;             // AsyncOperation / WWW: something with isDone
        internal int m_lastStepFrame;

        internal Coroutine(MonoBehaviour owner, IEnumerator routine, string methodName)
        {
            m_owner = owner;
            m_routine = routine;
            m_methodName = methodName;
            m_stack.Push(routine);
        }

        // Is it time to resume? (endOfFrame: the end-of-frame pass is asking)
        internal bool Ready(bool endOfFrame)
        {
            if (m_done) {
                return false;
            }
            if (m_waitEndOfFrame) {
                return endOfFrame;
            }
            if (endOfFrame) {
                return false;
            }
            if (m_lastStepFrame >= Time.frameCount) {
                return false;
            }
            if (m_waitCoroutine != null) {
                return m_waitCoroutine.m_done;
            }
            if (m_waitDone != null) {
                return IsDone(m_waitDone);
            }
            return Time.time >= m_resumeTime;
        }

        static bool IsDone(object o)
        {
            AsyncOperation op = o as AsyncOperation;
            if (op != null) {
                return op.isDone;
            }
            PropertyInfo p = o.GetType().GetProperty("isDone", BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
            if (p != null && p.PropertyType == typeof(bool)) {
                return (bool)p.GetValue(o, null);
            }
            FieldInfo f = o.GetType().GetField("isDone", BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
            if (f != null && f.FieldType == typeof(bool)) {
                return (bool)f.GetValue(o);
            }
            return true;
        }

        // Runs the coroutine up to its next yield. Exceptions end it and are logged.
        internal void Step()
        {
            m_waitEndOfFrame = false;
            m_waitCoroutine = null;
            m_waitDone = null;
            m_resumeTime = 0f;
            m_lastStepFrame = Time.frameCount;

            while (true) {
                if (m_stack.Count == 0) {
                    m_done = true;
                    return;
                }
                IEnumerator top = m_stack.Peek();
                bool more;
                try {
                    more = top.MoveNext();
                } catch (Exception e) {
                    m_done = true;
                    Debug.LogException(e, m_owner);
                    return;
                }
                if (!more) {
                    m_stack.Pop();
                    if (m_stack.Count == 0) {
                        m_done = true;
                        return;
                    }
                    continue;
                }
                object y = top.Current;
                if (y == null) {
                    return;
                }
                WaitForSeconds ws = y as WaitForSeconds;
                if (ws != null) {
                    m_resumeTime = Time.time + ws.m_Seconds;
                    return;
                }
                if (y is WaitForEndOfFrame) {
                    m_waitEndOfFrame = true;
                    return;
                }
                Coroutine co = y as Coroutine;
                if (co != null) {
                    if (!co.m_done) {
                        m_waitCoroutine = co;
                    }
                    return;
                }
                IEnumerator nested = y as IEnumerator;
                if (nested != null) {
                    // a nested routine runs at once up to its first yield, as StartCoroutine does
                    m_stack.Push(nested);
                    continue;
                }
                if (y is AsyncOperation || HasIsDone(y)) {
                    m_waitDone = y;
                    return;
                }
                // anything else: wait one frame
                return;
            }
        }

        static bool HasIsDone(object o)
        {
            return o.GetType().GetProperty("isDone", BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic) != null
                || o.GetType().GetField("isDone", BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic) != null;
        }
    }
}
