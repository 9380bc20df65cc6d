// Stand-in for Unity: UnityEngine.Object, the base of every engine object (name, identity, Destroy, Instantiate, Find).
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Object
    {
        static int s_nextInstanceID = 1;

        readonly int m_instanceID;
        string m_name;
        internal bool m_destroyed;

        public Object()
        {
            // Ids here count up from 1 in order of creation, whereas Unity gives objects created
            // at runtime negative ids.
            m_instanceID = s_nextInstanceID++;
        }

        // Component.name is the GameObject's name (Unity), so the accessors can be redirected.
        public string name
        {
            get { return GetObjectName(); }
            set { SetObjectName(value); }
        }

        internal virtual string GetObjectName() { return m_name; }
        internal virtual void SetObjectName(string value) { m_name = value; }

        public int GetInstanceID() { return m_instanceID; }

        public override string ToString()
        {
            return (name ?? "") + " (" + GetType().FullName + ")";
        }

        public override bool Equals(object other)
        {
            if (other != null && !(other is Object)) {
                return false;
            }
            return CompareBaseObjects(this, (Object)other);
        }

        public override int GetHashCode() { return m_instanceID; }

        // A destroyed object equals null, as in Unity.
        internal static bool IsAlive(Object o)
        {
            return !ReferenceEquals(o, null) && !o.m_destroyed;
        }

        // As Unity: a null reference equals a destroyed object; two references compare by identity.
        static bool CompareBaseObjects(Object a, Object b)
        {
            bool aNull = ReferenceEquals(a, null);
            bool bNull = ReferenceEquals(b, null);
            if (aNull && bNull) {
                return true;
            }
            if (bNull) {
                return a.m_destroyed;
            }
            if (aNull) {
                return b.m_destroyed;
            }
            return a.m_instanceID == b.m_instanceID;
        }

        public static bool operator ==(Object x, Object y) { return CompareBaseObjects(x, y); }
        public static bool operator !=(Object x, Object y) { return !CompareBaseObjects(x, y); }
        public static implicit operator bool(Object exists) { return IsAlive(exists); }

        // ---- Destroy ----

        public static void Destroy(Object obj)
        {
            Destroy(obj, 0f);
        }

        public static void Destroy(Object obj, float t)
        {
            if (!IsAlive(obj)) {
                return;
            }
            Engine.QueueDestroy(obj, t);
        }

        public static void DestroyImmediate(Object obj)
        {
            DestroyImmediate(obj, false);
        }

        public static void DestroyImmediate(Object obj, bool allowDestroyingAssets)
        {
            if (!IsAlive(obj)) {
                return;
            }
            // The allowDestroyingAssets flag is ignored here, so assets are destroyed like any
            // other object; Unity refuses to destroy an asset unless the flag is true.
            Engine.DestroyNow(obj);
        }

        public static void DestroyObject(Object obj)
        {
            Destroy(obj, 0f);
        }

        public static void DestroyObject(Object obj, float t)
        {
            Destroy(obj, t);
        }

        /// <summary>
        /// Here the flag goes on whatever GameObject is passed or owns the given component; Unity
        /// applies it only to root GameObjects and warns for one that has a parent.
        /// </summary>
        public static void DontDestroyOnLoad(Object target)
        {
            GameObject go = target as GameObject;
            if (ReferenceEquals(go, null)) {
                Component c = target as Component;
                if (!ReferenceEquals(c, null)) {
                    go = c.gameObject;
                }
            }
            if (!ReferenceEquals(go, null)) {
                go.m_dontDestroyOnLoad = true;
            }
        }

        // ---- Instantiate ----

        public static Object Instantiate(Object original)
        {
            return Cloner.Instantiate(original, null, null);
        }

        public static Object Instantiate(Object original, Vector3 position, Quaternion rotation)
        {
            return Cloner.Instantiate(original, position, rotation);
        }

        public static T Instantiate<T>(T original) where T : Object
        {
            return (T)Cloner.Instantiate(original, null, null);
        }

        // ---- Find ----

        public static Object FindObjectOfType(Type type)
        {
            foreach (Object o in FindObjectsOfType(type)) {
                return o;
            }
            return null;
        }

        public static T FindObjectOfType<T>() where T : Object
        {
            return (T)FindObjectOfType(typeof(T));
        }

        public static Object[] FindObjectsOfType(Type type)
        {
            List<Object> found = new List<Object>();
            foreach (GameObject go in Engine.LiveObjects()) {
                if (!go.activeInHierarchy) {
                    continue;
                }
                if (type.IsInstanceOfType(go)) {
                    found.Add(go);
                }
                foreach (Component c in go.m_components) {
                    if (IsAlive(c) && type.IsInstanceOfType(c)) {
                        found.Add(c);
                    }
                }
            }
            return found.ToArray();
        }

        public static T[] FindObjectsOfType<T>() where T : Object
        {
            Object[] all = FindObjectsOfType(typeof(T));
            T[] ret = new T[all.Length];
            for (int i = 0; i < all.Length; ++i) {
                ret[i] = (T)all[i];
            }
            return ret;
        }
    }
}
