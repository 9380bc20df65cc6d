// Stand-in for Unity: GameObject (name, active state, layer, tag, components, Find, SendMessage).
using System;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    public enum SendMessageOptions
    {
        RequireReceiver = 0,
        DontRequireReceiver = 1
    }

    public sealed class GameObject : Object
    {
        internal readonly List<Component> m_components = new List<Component>();
        internal Transform m_transform;
        internal bool m_activeSelf = true;
        internal bool m_dontDestroyOnLoad;
        // A template that is not in the scene (a prefab loaded by Resources): no messages, not found.
        internal bool m_isAsset;

        /// <summary>
        /// This is a plain field with no range check, so any int is kept, while Unity rejects a
        /// layer outside 0 to 31 and reports an error.
        /// </summary>
        public int layer;
        /// <summary>
        /// This public field takes any string, while Unity refuses to set a tag that is not defined
        /// in the project's tags.
        /// </summary>
        public string tag = "Untagged";

        [ThreadStatic] internal static bool s_createAsAsset;

        public GameObject() : this("New Game Object") { }

        public GameObject(string name)
        {
            this.name = name;
            m_isAsset = s_createAsAsset;
            m_transform = new Transform();
            m_transform.m_gameObject = this;
            m_components.Add(m_transform);
            if (!m_isAsset) {
                Engine.Register(this);
            }
        }

        public GameObject(string name, params Type[] components) : this(name)
        {
            foreach (Type t in components) {
                AddComponent(t);
            }
        }

        internal static GameObject CreateAsset(string name)
        {
            bool asset = s_createAsAsset;
            s_createAsAsset = true;
            try {
                return new GameObject(name);
            } finally {
                s_createAsAsset = asset;
            }
        }

        public Transform transform { get { return m_transform; } }
        public GameObject gameObject { get { return this; } }

        // ---- active state ----

        public bool activeSelf { get { return m_activeSelf; } }

        public bool activeInHierarchy
        {
            get {
                if (m_destroyed || !m_activeSelf) {
                    return false;
                }
                Transform p = m_transform.m_parent;
                return p == null || p.m_gameObject.activeInHierarchy;
            }
        }

        // Unity 4: the old `active` property.
        public bool active
        {
            get { return activeInHierarchy; }
            set { SetActive(value); }
        }

        public void SetActive(bool value)
        {
            if (m_activeSelf == value) {
                return;
            }
            bool wasActive = activeInHierarchy;
            m_activeSelf = value;
            if (activeInHierarchy != wasActive) {
                Engine.RefreshHierarchy(this);
            }
        }

        /// <summary>
        /// This is only a string comparison, so an undefined tag gives false here, while Unity
        /// reports an error when asked to compare against a tag that is not defined.
        /// </summary>
        public bool CompareTag(string tag) { return this.tag == tag; }

        internal bool inScene { get { return !m_isAsset && !m_destroyed; } }

        // ---- components ----

        public T AddComponent<T>() where T : Component
        {
            return (T)AddComponent(typeof(T));
        }

        public Component AddComponent(Type componentType)
        {
            return Engine.CreateComponent(this, componentType, true);
        }

        public Component GetComponent(Type type)
        {
            foreach (Component c in m_components) {
                if (IsAlive(c) && type.IsInstanceOfType(c)) {
                    return c;
                }
            }
            return null;
        }

        public T GetComponent<T>()
        {
            Component c = GetComponent(typeof(T));
            return c == null ? default(T) : (T)(object)c;
        }

        public Component GetComponent(string type)
        {
            foreach (Component c in m_components) {
                if (IsAlive(c)) {
                    for (Type t = c.GetType(); t != null; t = t.BaseType) {
                        if (t.Name == type) {
                            return c;
                        }
                    }
                }
            }
            return null;
        }

        public Component[] GetComponents(Type type)
        {
            List<Component> ret = new List<Component>();
            foreach (Component c in m_components) {
                if (IsAlive(c) && type.IsInstanceOfType(c)) {
                    ret.Add(c);
                }
            }
            return ret.ToArray();
        }

        public T[] GetComponents<T>()
        {
            return Convert<T>(GetComponents(typeof(T)));
        }

        public Component GetComponentInChildren(Type type)
        {
            return m_transform.FindInChildren(type);
        }

        public T GetComponentInChildren<T>()
        {
            Component c = GetComponentInChildren(typeof(T));
            return c == null ? default(T) : (T)(object)c;
        }

        public Component[] GetComponentsInChildren(Type type)
        {
            return GetComponentsInChildren(type, false);
        }

        public Component[] GetComponentsInChildren(Type type, bool includeInactive)
        {
            List<Component> ret = new List<Component>();
            m_transform.CollectInChildren(type, includeInactive, ret);
            return ret.ToArray();
        }

        public T[] GetComponentsInChildren<T>()
        {
            return GetComponentsInChildren<T>(false);
        }

        public T[] GetComponentsInChildren<T>(bool includeInactive)
        {
            return Convert<T>(GetComponentsInChildren(typeof(T), includeInactive));
        }

        public Component GetComponentInParent(Type type)
        {
            for (Transform t = m_transform; t != null; t = t.m_parent) {
                if (t.m_gameObject.activeInHierarchy) {
                    Component c = t.m_gameObject.GetComponent(type);
                    if (c != null) {
                        return c;
                    }
                }
            }
            return null;
        }

        public T GetComponentInParent<T>()
        {
            Component c = GetComponentInParent(typeof(T));
            return c == null ? default(T) : (T)(object)c;
        }

        internal static T[] Convert<T>(Component[] comps)
        {
            T[] ret = new T[comps.Length];
            for (int i = 0; i < comps.Length; ++i) {
                ret[i] = (T)(object)comps[i];
            }
            return ret;
        }

        // Unity 4 shortcuts.
        public Renderer renderer { get { return GetComponent<Renderer>(); } }
        public Collider collider { get { return GetComponent<Collider>(); } }
        public Camera camera { get { return GetComponent<Camera>(); } }
        public Light light { get { return GetComponent<Light>(); } }
        public AudioSource audio { get { return GetComponent<AudioSource>(); } }
        public GUIText guiText { get { return GetComponent<GUIText>(); } }

        // ---- messages ----

        public void SendMessage(string methodName) { SendMessage(methodName, null, SendMessageOptions.RequireReceiver); }
        public void SendMessage(string methodName, object value) { SendMessage(methodName, value, SendMessageOptions.RequireReceiver); }
        public void SendMessage(string methodName, SendMessageOptions options) { SendMessage(methodName, null, options); }

        public void SendMessage(string methodName, object value, SendMessageOptions options)
        {
            bool received = Messages.SendToObject(this, methodName, value);
            if (!received && options == SendMessageOptions.RequireReceiver) {
                Debug.LogError("SendMessage " + methodName + " has no receiver!");
            }
        }

        public void BroadcastMessage(string methodName) { BroadcastMessage(methodName, null, SendMessageOptions.RequireReceiver); }
        public void BroadcastMessage(string methodName, object parameter) { BroadcastMessage(methodName, parameter, SendMessageOptions.RequireReceiver); }
        public void BroadcastMessage(string methodName, SendMessageOptions options) { BroadcastMessage(methodName, null, options); }

        public void BroadcastMessage(string methodName, object parameter, SendMessageOptions options)
        {
            bool received = false;
            List<GameObject> all = new List<GameObject>();
            m_transform.CollectObjects(all, false);
            foreach (GameObject go in all) {
                received |= Messages.SendToObject(go, methodName, parameter);
            }
            if (!received && options == SendMessageOptions.RequireReceiver) {
                Debug.LogError("BroadcastMessage " + methodName + " has no receiver!");
            }
        }

        // ---- find ----

        // By name or by path ("a/b/c"; a leading '/' means a root object). Active objects only.
        public static GameObject Find(string name)
        {
            if (name == null) {
                return null;
            }
            if (name.IndexOf('/') < 0) {
                foreach (GameObject go in Engine.LiveObjects()) {
                    if (go.name == name && go.activeInHierarchy) {
                        return go;
                    }
                }
                return null;
            }
            bool rootOnly = name.StartsWith("/");
            string path = rootOnly ? name.Substring(1) : name;
            int slash = path.IndexOf('/');
            string first = slash < 0 ? path : path.Substring(0, slash);
            string rest = slash < 0 ? null : path.Substring(slash + 1);
            foreach (GameObject go in Engine.LiveObjects()) {
                if (go.name != first || (rootOnly && go.m_transform.m_parent != null)) {
                    continue;
                }
                Transform t = string.IsNullOrEmpty(rest) ? go.m_transform : go.m_transform.Find(rest);
                if (t != null && t.m_gameObject.activeInHierarchy) {
                    return t.m_gameObject;
                }
            }
            return null;
        }
    }
}
