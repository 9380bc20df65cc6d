// Stand-in for Unity: how Unity finds and calls a script's message methods (Awake, Update, ...) by reflection.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    internal static class Messages
    {
        const BindingFlags Declared = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;

        static readonly Dictionary<(Type, string, int), MethodInfo> s_cache = new Dictionary<(Type, string, int), MethodInfo>();

        // The most-derived declaration named `name` with `argCount` parameters (any access level),
        // looking from the script's own class up to, not including, MonoBehaviour.
        internal static MethodInfo Find(Type type, string name, int argCount)
        {
            var key = (type, name, argCount);
            MethodInfo found;
            if (s_cache.TryGetValue(key, out found)) {
                return found;
            }
            found = null;
            for (Type t = type; t != null && t != typeof(MonoBehaviour) && t != typeof(Behaviour)
                               && t != typeof(Component) && t != typeof(Object); t = t.BaseType) {
                foreach (MethodInfo m in t.GetMethods(Declared)) {
                    if (m.Name == name && !m.IsGenericMethodDefinition && m.GetParameters().Length == argCount) {
                        found = m;
                        break;
                    }
                }
                if (found != null) {
                    break;
                }
            }
            s_cache[key] = found;
            return found;
        }

        // For SendMessage, Invoke and StartCoroutine(string): a method with argCount parameters,
        // or with none when the caller passes no value.
        internal static MethodInfo FindByName(Type type, string name, int argCount)
        {
            MethodInfo m = Find(type, name, argCount);
            if (m == null && argCount == 1) {
                m = Find(type, name, 0);
            }
            return m;
        }

        internal static bool Has(MonoBehaviour b, string name)
        {
            return Find(b.GetType(), name, 0) != null;
        }

        // Calls a message; an exception is logged (as Unity does) and does not stop the caller.
        // A message that returns an IEnumerator (e.g. IEnumerator Start) runs as a coroutine.
        internal static bool Send(MonoBehaviour b, string name, params object[] args)
        {
            int argCount = args == null ? 0 : args.Length;
            MethodInfo m = Find(b.GetType(), name, argCount);
            if (m == null) {
                return false;
            }
            Call(b, m, argCount == 0 ? null : args);
            return true;
        }

        internal static object Call(MonoBehaviour b, MethodInfo m, object[] args)
        {
            object ret = null;
            try {
                ret = m.Invoke(b, args);
            } catch (TargetInvocationException e) {
                Debug.LogException(e.InnerException ?? e, b);
                return null;
            } catch (Exception e) {
                Debug.LogException(e, b);
                return null;
            }
            IEnumerator routine = ret as IEnumerator;
            if (routine != null && m.ReturnType != typeof(void) && Object.IsAlive(b)) {
                b.StartCoroutine(routine);
            }
            return ret;
        }

        // SendMessage: every script on the object that has the method receives it.
        internal static bool SendToObject(GameObject go, string name, object value)
        {
            bool received = false;
            foreach (Component c in go.m_components.ToArray()) {
                MonoBehaviour b = c as MonoBehaviour;
                if (!Object.IsAlive(b)) {
                    continue;
                }
                MethodInfo m = FindByName(b.GetType(), name, value == null ? 0 : 1);
                if (m == null) {
                    // a one-parameter method also receives a message sent without a value
                    m = Find(b.GetType(), name, 1);
                    if (m == null) {
                        continue;
                    }
                }
                received = true;
                object[] args = m.GetParameters().Length == 0 ? null : new object[] { value };
                Call(b, m, args);
            }
            return received;
        }
    }
}
