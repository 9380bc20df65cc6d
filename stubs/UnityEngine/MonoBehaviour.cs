// Stand-in for Unity: MonoBehaviour, the base of game scripts (coroutines, Invoke; messages are sent by Engine).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    public class MonoBehaviour : Behaviour
    {
        // message state, driven by Engine
        internal bool m_awakeCalled;
        internal bool m_onEnableSent;
        internal bool m_started;
        internal bool m_onDestroySent;

        internal readonly List<Coroutine> m_coroutines = new List<Coroutine>();
        internal readonly List<InvokeTimer> m_invokes = new List<InvokeTimer>();

        internal sealed class InvokeTimer
        {
            public string method;
            public float time;
            public float repeatRate;   // <= 0: once
        }

        public static void print(object message) { Debug.Log(message); }

        // ---- coroutines ----

        public Coroutine StartCoroutine(IEnumerator routine)
        {
            return StartCoroutineNamed(routine, null);
        }

        public Coroutine StartCoroutine(string methodName)
        {
            return StartCoroutine(methodName, null);
        }

        public Coroutine StartCoroutine(string methodName, object value)
        {
            MethodInfo m = Messages.FindByName(GetType(), methodName, value == null ? 0 : 1);
            if (m == null) {
                Debug.LogError("Coroutine '" + methodName + "' couldn't be started!");
                return null;
            }
            IEnumerator routine = m.Invoke(this, value == null ? null : new object[] { value }) as IEnumerator;
            if (routine == null) {
                Debug.LogError("Coroutine '" + methodName + "' couldn't be started: it does not return an IEnumerator!");
                return null;
            }
            return StartCoroutineNamed(routine, methodName);
        }

        Coroutine StartCoroutineNamed(IEnumerator routine, string methodName)
        {
            // A null routine gives null in this stub, unlike Unity, which throws a
            // NullReferenceException for it.
            if (routine == null) {
                return null;
            }
            if (!m_gameObject.activeInHierarchy) {
                Debug.LogError("Coroutine couldn't be started because the the game object '" + name + "' is inactive!");
                return null;
            }
            Coroutine co = new Coroutine(this, routine, methodName);
            m_coroutines.Add(co);
            co.Step();
            co.m_lastStepFrame = Time.frameCount;
            if (co.m_done) {
                m_coroutines.Remove(co);
            } else {
                Engine.AddCoroutineOwner(this);
            }
            return co;
        }

        public void StopCoroutine(string methodName)
        {
            foreach (Coroutine co in m_coroutines.ToArray()) {
                if (co.m_methodName == methodName) {
                    co.m_done = true;
                    m_coroutines.Remove(co);
                }
            }
        }

        public void StopCoroutine(IEnumerator routine)
        {
            foreach (Coroutine co in m_coroutines.ToArray()) {
                if (ReferenceEquals(co.m_routine, routine)) {
                    co.m_done = true;
                    m_coroutines.Remove(co);
                }
            }
        }

        public void StopCoroutine(Coroutine routine)
        {
            if (routine != null && m_coroutines.Remove(routine)) {
                routine.m_done = true;
            }
        }

        public void StopAllCoroutines()
        {
            foreach (Coroutine co in m_coroutines) {
                co.m_done = true;
            }
            m_coroutines.Clear();
        }

        // ---- Invoke ----

        public void Invoke(string methodName, float time)
        {
            m_invokes.Add(new InvokeTimer { method = methodName, time = Time.time + time, repeatRate = 0f });
            Engine.AddInvokeOwner(this);
        }

        public void InvokeRepeating(string methodName, float time, float repeatRate)
        {
            m_invokes.Add(new InvokeTimer { method = methodName, time = Time.time + time, repeatRate = repeatRate });
            Engine.AddInvokeOwner(this);
        }

        public void CancelInvoke()
        {
            m_invokes.Clear();
        }

        public void CancelInvoke(string methodName)
        {
            m_invokes.RemoveAll(i => i.method == methodName);
        }

        public bool IsInvoking()
        {
            return m_invokes.Count > 0;
        }

        public bool IsInvoking(string methodName)
        {
            return m_invokes.Exists(i => i.method == methodName);
        }
    }
}
