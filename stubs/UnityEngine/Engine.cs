// Stand-in for Unity: the engine's player loop, driven by the host (Frame, input, object registry, Reset).
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;

namespace UnityEngine
{
    public static class Engine
    {
        public static float FixedStep = 1f / 30f;

        // Set by Application.Quit.
        public static bool QuitRequested;

        static string s_sourceRoot;
        static string s_dataPath;

        // The game's src/ folder: Resources.Load looks in every src/**/Resources folder.
        public static string SourceRoot
        {
            get {
                if (s_sourceRoot == null) {
                    s_sourceRoot = FindSourceRoot();
                }
                return s_sourceRoot;
            }
            set { s_sourceRoot = value; Resources.ClearFolders(); }
        }

        // Application.dataPath (default: <current dir>/Data).
        public static string DataPath
        {
            get {
                if (s_dataPath == null) {
                    s_dataPath = Path.Combine(Directory.GetCurrentDirectory(), "Data");
                }
                return s_dataPath;
            }
            set { s_dataPath = value; }
        }

        // Raised after a level's root object is made (and awake).
        public static event System.Action<string> LevelLoaded;

        internal static void RaiseLevelLoaded(string id)
        {
            System.Action<string> handler = LevelLoaded;
            if (handler != null) {
                handler(id);
            }
        }

        // ---- registry ----

        static readonly List<GameObject> s_objects = new List<GameObject>();
        static readonly List<MonoBehaviour> s_behaviours = new List<MonoBehaviour>();
        static readonly List<MonoBehaviour> s_coroutineOwners = new List<MonoBehaviour>();
        static readonly HashSet<MonoBehaviour> s_coroutineOwnerSet = new HashSet<MonoBehaviour>();
        static readonly List<MonoBehaviour> s_invokeOwners = new List<MonoBehaviour>();
        static readonly HashSet<MonoBehaviour> s_invokeOwnerSet = new HashSet<MonoBehaviour>();
        static readonly List<KeyValuePair<Object, float>> s_destroyQueue = new List<KeyValuePair<Object, float>>();

        [ThreadStatic] internal static GameObject s_constructingFor;

        // What OnGUI drew in the last frame's repaint (the host prints it).
        public static IList<GUI.Drawn> Gui
        {
            get { return GUI.drawn.AsReadOnly(); }
        }

        // Every live GameObject in the scene.
        public static IEnumerable<GameObject> Objects
        {
            get {
                List<GameObject> ret = new List<GameObject>();
                foreach (GameObject go in LiveObjects()) {
                    ret.Add(go);
                }
                return ret;
            }
        }

        // Live scene objects in creation order; tolerant of changes while iterating.
        internal static IEnumerable<GameObject> LiveObjects()
        {
            for (int i = 0; i < s_objects.Count; ++i) {
                GameObject go = s_objects[i];
                if (!go.m_destroyed) {
                    yield return go;
                }
            }
        }

        internal static void Register(GameObject go)
        {
            s_objects.Add(go);
        }

        internal static void AddCoroutineOwner(MonoBehaviour b)
        {
            if (s_coroutineOwnerSet.Add(b)) {
                s_coroutineOwners.Add(b);
            }
        }

        internal static void AddInvokeOwner(MonoBehaviour b)
        {
            if (s_invokeOwnerSet.Add(b)) {
                s_invokeOwners.Add(b);
            }
        }

        // ---- components and messages ----

        // AddComponent: required components first ([RequireComponent]), then the instance;
        // a script gets Awake/OnEnable at once when its object is active (awaken == true).
        internal static Component CreateComponent(GameObject go, Type type, bool awaken)
        {
            if (type == null || !typeof(Component).IsAssignableFrom(type)) {
                Debug.LogError("AddComponent asking for invalid type " + type);
                return null;
            }
            if (type == typeof(Transform)) {
                return go.m_transform;
            }
            if (type.IsAbstract || type.IsInterface || type.ContainsGenericParameters) {
                Debug.LogError("Cannot add component of abstract type " + type.Name + " to " + go.name);
                return null;
            }
            // one renderer and one mesh filter per object (Unity refuses a second one)
            foreach (Type single in new[] { typeof(Renderer), typeof(MeshFilter) }) {
                if (single.IsAssignableFrom(type)) {
                    Component existing = go.GetComponent(single);
                    if (existing != null) {
                        if (existing.GetType() == type) {
                            return existing;
                        }
                        Debug.LogError("Can't add component '" + type.Name + "' to " + go.name + " because it conflicts with the existing '" + existing.GetType().Name + "'");
                        return null;
                    }
                }
            }
            foreach (Type required in RequiredComponents(type)) {
                if (go.GetComponent(required) == null && !required.IsAbstract) {
                    CreateComponent(go, required, awaken);
                }
            }

            GameObject previous = s_constructingFor;
            s_constructingFor = go;
            Component c;
            try {
                c = (Component)Activator.CreateInstance(type, true);
            } catch (TargetInvocationException e) {
                Debug.LogException(e.InnerException ?? e);
                return null;
            } catch (Exception e) {
                Debug.LogException(e);
                return null;
            } finally {
                s_constructingFor = previous;
            }
            c.m_gameObject = go;
            go.m_components.Add(c);

            BoxCollider box = c as BoxCollider;
            if (box != null) {
                box.FitToMesh();
            }

            MonoBehaviour b = c as MonoBehaviour;
            if (b != null && !go.m_isAsset) {
                s_behaviours.Add(b);
                if (awaken) {
                    Refresh(b);
                }
            }
            return c;
        }

        // A script made outside AddComponent (Instantiate, level loading): known to the frame loop.
        internal static void AddScript(MonoBehaviour b)
        {
            if (!s_behaviours.Contains(b)) {
                s_behaviours.Add(b);
            }
        }

        static readonly Dictionary<Type, List<Type>> s_required = new Dictionary<Type, List<Type>>();

        static List<Type> RequiredComponents(Type type)
        {
            List<Type> ret;
            if (s_required.TryGetValue(type, out ret)) {
                return ret;
            }
            ret = new List<Type>();
            foreach (object attr in type.GetCustomAttributes(true)) {
                if (attr.GetType().Name != "RequireComponent") {
                    continue;
                }
                foreach (FieldInfo f in attr.GetType().GetFields(BindingFlags.Instance | BindingFlags.Public)) {
                    Type t = f.GetValue(attr) as Type;
                    if (t != null && !ret.Contains(t)) {
                        ret.Add(t);
                    }
                }
            }
            s_required[type] = ret;
            return ret;
        }

        // Brings a script's messages up to date with its state: Awake when its object is first active,
        // OnEnable/OnDisable as (enabled && active) changes; coroutines stop when the object goes inactive.
        internal static void Refresh(MonoBehaviour b)
        {
            if (!Object.IsAlive(b) || b.m_gameObject == null || !b.m_gameObject.inScene) {
                return;
            }
            bool live = b.m_gameObject.activeInHierarchy;
            if (live && !b.m_awakeCalled) {
                b.m_awakeCalled = true;
                Messages.Send(b, "Awake");
                if (!Object.IsAlive(b)) {
                    return;
                }
                live = b.m_gameObject.activeInHierarchy;
            }
            bool enabled = live && b.m_enabled;
            if (enabled && !b.m_onEnableSent) {
                b.m_onEnableSent = true;
                Messages.Send(b, "OnEnable");
            } else if (!enabled && b.m_onEnableSent) {
                b.m_onEnableSent = false;
                Messages.Send(b, "OnDisable");
            }
            if (!live && b.m_coroutines.Count > 0) {
                b.StopAllCoroutines();
            }
        }

        // After an object's active state or parent changed: every script below it.
        internal static void RefreshHierarchy(GameObject go)
        {
            if (!go.inScene) {
                return;
            }
            List<GameObject> all = new List<GameObject>();
            go.m_transform.CollectObjects(all, true);
            foreach (GameObject o in all) {
                foreach (Component c in o.m_components.ToArray()) {
                    MonoBehaviour b = c as MonoBehaviour;
                    if (b != null) {
                        Refresh(b);
                    }
                }
            }
        }

        static bool IsLive(MonoBehaviour b)
        {
            return Object.IsAlive(b) && b.m_awakeCalled && b.m_enabled && b.m_gameObject.activeInHierarchy;
        }

        // ---- destroying ----

        internal static void QueueDestroy(Object obj, float delay)
        {
            s_destroyQueue.Add(new KeyValuePair<Object, float>(obj, Time.time + Math.Max(0f, delay)));
        }

        static void ProcessDestroyQueue()
        {
            bool any = true;
            while (any) {
                any = false;
                for (int i = 0; i < s_destroyQueue.Count; ++i) {
                    KeyValuePair<Object, float> e = s_destroyQueue[i];
                    if (e.Value <= Time.time) {
                        s_destroyQueue.RemoveAt(i);
                        --i;
                        any = true;
                        if (Object.IsAlive(e.Key)) {
                            DestroyNow(e.Key);
                        }
                    }
                }
            }
        }

        internal static void DestroyNow(Object obj)
        {
            if (!Object.IsAlive(obj)) {
                return;
            }
            GameObject go = obj as GameObject;
            if (go != null) {
                DestroyGameObject(go);
                return;
            }
            Component c = obj as Component;
            if (c != null) {
                DestroyComponent(c);
                return;
            }
            obj.m_destroyed = true;
        }

        static void DestroyGameObject(GameObject go)
        {
            List<GameObject> all = new List<GameObject>();
            go.m_transform.CollectObjects(all, true);
            List<MonoBehaviour> scripts = new List<MonoBehaviour>();
            foreach (GameObject o in all) {
                foreach (Component c in o.m_components) {
                    MonoBehaviour b = c as MonoBehaviour;
                    if (Object.IsAlive(b)) {
                        scripts.Add(b);
                    }
                }
            }
            foreach (MonoBehaviour b in scripts) {
                if (b.m_onEnableSent && Object.IsAlive(b)) {
                    b.m_onEnableSent = false;
                    Messages.Send(b, "OnDisable");
                }
            }
            foreach (MonoBehaviour b in scripts) {
                if (b.m_awakeCalled && !b.m_onDestroySent && Object.IsAlive(b)) {
                    b.m_onDestroySent = true;
                    Messages.Send(b, "OnDestroy");
                }
            }
            Transform parent = go.m_transform.m_parent;
            if (parent != null) {
                parent.m_children.Remove(go.m_transform);
                go.m_transform.m_parent = null;
            }
            foreach (GameObject o in all) {
                o.m_destroyed = true;
                foreach (Component c in o.m_components) {
                    c.m_destroyed = true;
                    MonoBehaviour b = c as MonoBehaviour;
                    if (b != null) {
                        b.StopAllCoroutines();
                        b.m_invokes.Clear();
                    }
                }
            }
            s_objects.RemoveAll(o => o.m_destroyed);
            s_behaviours.RemoveAll(b => b.m_destroyed);
        }

        static void DestroyComponent(Component c)
        {
            if (c is Transform) {
                Debug.LogError("Can't destroy Transform component of '" + c.name + "'. If you want to destroy the game object, please call 'Destroy' on the game object instead.");
                return;
            }
            MonoBehaviour b = c as MonoBehaviour;
            if (b != null) {
                if (b.m_onEnableSent) {
                    b.m_onEnableSent = false;
                    Messages.Send(b, "OnDisable");
                }
                if (b.m_awakeCalled && !b.m_onDestroySent && Object.IsAlive(b)) {
                    b.m_onDestroySent = true;
                    Messages.Send(b, "OnDestroy");
                }
                b.StopAllCoroutines();
                b.m_invokes.Clear();
                s_behaviours.Remove(b);
            }
            c.m_destroyed = true;
            if (c.m_gameObject != null) {
                c.m_gameObject.m_components.Remove(c);
            }
        }

        // Level change: every root that is not kept by DontDestroyOnLoad (nor holds a kept object).
        internal static void UnloadScene()
        {
            List<GameObject> roots = new List<GameObject>();
            foreach (GameObject go in LiveObjects()) {
                // A root stays when it or any object under it is flagged, so a flagged child keeps
                // its whole root here; Unity's DontDestroyOnLoad takes effect only on root
                // objects.
                if (go.m_transform.m_parent == null && !IsKept(go.m_transform)) {
                    roots.Add(go);
                }
            }
            foreach (GameObject go in roots) {
                DestroyNow(go);
            }
        }

        static bool IsKept(Transform t)
        {
            if (t.m_gameObject.m_dontDestroyOnLoad) {
                return true;
            }
            foreach (Transform c in t.m_children) {
                if (IsKept(c)) {
                    return true;
                }
            }
            return false;
        }

        // ---- the frame ----

        public static void Frame(float dt)
        {
            // This frame loop sends no FixedUpdate message and runs no physics step, both of which
            // Unity's player loop runs alongside Update.
            Time.BeginFrame(dt);
            Input.BeginFrame();

            // Start, for scripts not started yet
            foreach (MonoBehaviour b in s_behaviours.ToArray()) {
                if (!b.m_started && IsLive(b)) {
                    b.m_started = true;
                    Messages.Send(b, "Start");
                }
            }

            SendToLive("Update", true);
            RunCoroutines(false);
            RunInvokes();
            SendToLive("LateUpdate", true);

            // rendering: OnWillRenderObject for objects with an enabled renderer, then OnRenderObject
            foreach (MonoBehaviour b in s_behaviours.ToArray()) {
                // This is sent once a frame whenever the object has an enabled renderer, with no
                // camera or visibility check, and OnRenderObject below is likewise sent once a
                // frame; Unity sends both for each camera that renders.
                if (IsLive(b) && Messages.Has(b, "OnWillRenderObject")) {
                    Renderer r = b.m_gameObject.GetComponent(typeof(Renderer)) as Renderer;
                    if (r != null && r.enabled) {
                        Messages.Send(b, "OnWillRenderObject");
                    }
                }
            }
            SendToLive("OnRenderObject", false);

            // OnGUI, once for each key event of this frame
            foreach (Event e in Input.TakeGuiEvents()) {
                Event.current = e;
                SendToLive("OnGUI", false);
            }
            // then the repaint, which draws
            GUI.drawn.Clear();
            // OnGUI gets one Repaint after the key events and no Layout event; Unity sends a
            // Layout event before each event it passes to OnGUI.
            Event.current = new Event { type = EventType.Repaint };
            SendToLive("OnGUI", false);
            Event.current = null;

            RunCoroutines(true);
            ProcessDestroyQueue();
            Input.EndFrame();
        }

        public static void Run(float seconds)
        {
            int frames = (int)Math.Ceiling(seconds / FixedStep - 1e-4);
            for (int i = 0; i < frames; ++i) {
                Frame(FixedStep);
            }
        }

        static void SendToLive(string message, bool startedOnly)
        {
            foreach (MonoBehaviour b in s_behaviours.ToArray()) {
                if (IsLive(b) && (!startedOnly || b.m_started)) {
                    Messages.Send(b, message);
                }
            }
        }

        static void RunCoroutines(bool endOfFrame)
        {
            foreach (MonoBehaviour b in s_coroutineOwners.ToArray()) {
                if (!Object.IsAlive(b) || !b.m_gameObject.activeInHierarchy) {
                    continue;
                }
                foreach (Coroutine co in b.m_coroutines.ToArray()) {
                    if (co.Ready(endOfFrame)) {
                        co.Step();
                    }
                    if (co.m_done) {
                        b.m_coroutines.Remove(co);
                    }
                }
            }
            for (int i = s_coroutineOwners.Count - 1; i >= 0; --i) {
                MonoBehaviour b = s_coroutineOwners[i];
                if (!Object.IsAlive(b) || b.m_coroutines.Count == 0) {
                    s_coroutineOwners.RemoveAt(i);
                    s_coroutineOwnerSet.Remove(b);
                }
            }
        }

        static void RunInvokes()
        {
            foreach (MonoBehaviour b in s_invokeOwners.ToArray()) {
                if (!Object.IsAlive(b)) {
                    continue;
                }
                foreach (MonoBehaviour.InvokeTimer t in b.m_invokes.ToArray()) {
                    if (t.time > Time.time || !b.m_invokes.Contains(t) || !Object.IsAlive(b)) {
                        continue;
                    }
                    if (t.repeatRate > 0f) {
                        t.time += t.repeatRate;
                        if (t.time <= Time.time) {
                            t.time = Time.time + t.repeatRate;
                        }
                    } else {
                        b.m_invokes.Remove(t);
                    }
                    MethodInfo m = Messages.Find(b.GetType(), t.method, 0);
                    if (m == null) {
                        Debug.LogError("Trying to Invoke method: " + b.GetType().Name + "." + t.method + " couldn't be called.");
                        continue;
                    }
                    Messages.Call(b, m, null);
                }
            }
            for (int i = s_invokeOwners.Count - 1; i >= 0; --i) {
                MonoBehaviour b = s_invokeOwners[i];
                if (!Object.IsAlive(b) || b.m_invokes.Count == 0) {
                    s_invokeOwners.RemoveAt(i);
                    s_invokeOwnerSet.Remove(b);
                }
            }
        }

        // Application.Quit, OnApplicationFocus: to every live script.
        internal static void Broadcast(string message, params object[] args)
        {
            foreach (MonoBehaviour b in s_behaviours.ToArray()) {
                if (Object.IsAlive(b) && b.m_awakeCalled && b.m_gameObject.activeInHierarchy) {
                    Messages.Send(b, message, args);
                }
            }
        }

        // ---- input from the host ----

        // The window lost or regained focus.
        public static void Focus(bool focus)
        {
            Broadcast("OnApplicationFocus", focus);
        }

        public static void MouseMove(Vector2 screenPixels)
        {
            Input.QueueMove(new Vector3(screenPixels.x, screenPixels.y, 0f));
        }

        public static void MouseButton(int button, bool down)
        {
            Input.QueueButton(button, down);
        }

        public static void Key(KeyCode key, char character, bool down)
        {
            Input.QueueKey(key, character, down);
        }

        // ---- reset between runs ----

        public static void Reset()
        {
            List<GameObject> roots = new List<GameObject>();
            foreach (GameObject go in LiveObjects()) {
                if (go.m_transform.m_parent == null) {
                    roots.Add(go);
                }
            }
            foreach (GameObject go in roots) {
                DestroyNow(go);
            }
            foreach (GameObject go in s_objects) {
                go.m_destroyed = true;
            }
            s_objects.Clear();
            s_behaviours.Clear();
            s_coroutineOwners.Clear();
            s_coroutineOwnerSet.Clear();
            s_invokeOwners.Clear();
            s_invokeOwnerSet.Clear();
            s_destroyQueue.Clear();
            QuitRequested = false;
            Event.current = null;
            GUI.drawn.Clear();
            Time.Reset();
            Input.Reset();
            Screen.Reset();
            Application.Reset();
            Resources.Reset();
        }

        // ---- where src/ is ----

        static string FindSourceRoot()
        {
            foreach (string start in new[] { Directory.GetCurrentDirectory(), AppContext.BaseDirectory }) {
                for (DirectoryInfo d = new DirectoryInfo(start); d != null; d = d.Parent) {
                    if (d.Name == "src") {
                        return d.FullName;
                    }
                    string src = Path.Combine(d.FullName, "src");
                    if (Directory.Exists(src)) {
                        return src;
                    }
                }
            }
            return Path.Combine(Directory.GetCurrentDirectory(), "src");
        }
    }
}
