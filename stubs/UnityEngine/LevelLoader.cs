// Stand-in for Unity: scene loading (Application.LoadLevel*). A level is a root object named after the level id,
// holding the game's script for that level, whose still-empty serialized fields are filled as a scene file would have.
using System;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    internal static class LevelLoader
    {
        const BindingFlags Declared = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
        const int MaxDepth = 3;

        static readonly string[] s_suffixes = { "_ssd_webp", "_shd_webp" };

        // Placeholder children are laid out on a grid over the 1920x1080 screen (see GridPlace).
        sealed class Context
        {
            public int index;
            public Component rootScript;
            public readonly List<MonoBehaviour> toAwake = new List<MonoBehaviour>();
        }

        internal static string LevelId(string name)
        {
            foreach (string s in s_suffixes) {
                if (name.EndsWith(s, StringComparison.Ordinal)) {
                    return name.Substring(0, name.Length - s.Length);
                }
            }
            return name;
        }

        // Returns the level id. Synchronous: the objects exist (and are awake) when it returns.
        internal static string Load(string name, bool additive)
        {
            string id = LevelId(name ?? "");
            if (!additive) {
                Engine.UnloadScene();
                Time.LevelWasLoaded();
            }

            GameObject root = new GameObject(id);
            LevelTable.Entry entry;
            Type type = FindClass(id, out entry);
            if (type == null) {
                Debug.LogWarning("Level '" + id + "': no game class for it (Scene_" + id + " or the level table); the level is empty.");
            } else {
                Context ctx = new Context();
                Component script = Engine.CreateComponent(root, type, false);
                if (script != null) {
                    ctx.rootScript = script;
                    if (entry != null && entry.className == type.Name) {
                        foreach (KeyValuePair<string, object> f in entry.fields) {
                            LevelTable.Holding holding = f.Value as LevelTable.Holding;
                            if (holding != null) {
                                SetField(script, f.Key, MakeHeldObject(f.Key, holding.className, root, ctx));
                            } else {
                                SetField(script, f.Key, f.Value);
                            }
                        }
                        foreach (KeyValuePair<string, string> o in entry.objects) {
                            MakeHeldObject(o.Key, o.Value, root, ctx);
                        }
                    }
                    Fill(script, root, 0, ctx);
                }
                // placeholders first (deepest first), then the level's own script
                foreach (MonoBehaviour b in ctx.toAwake) {
                    Engine.Refresh(b);
                }
                Engine.RefreshHierarchy(root);
            }
            Engine.RaiseLevelLoaded(id);
            return id;
        }

        static void SetField(object target, string name, object value)
        {
            for (Type t = target.GetType(); t != null; t = t.BaseType) {
                FieldInfo f = t.GetField(name, Declared);
                if (f != null) {
                    f.SetValue(target, value);
                    return;
                }
            }
            Debug.LogWarning("Level table: " + target.GetType().Name + " has no field " + name);
        }

        // A placeholder child of the root, named name, holding that game class (its component, or null): the object
        // of a field the level table names, or an object that no field refers to.
        static object MakeHeldObject(string name, string className, GameObject root, Context ctx)
        {
            Type type = FindScript(className, false);
            object value = type != null ? MakeValue(type, name, root, 0, ctx) : null;
            if (value == null) {
                Debug.LogWarning("Level table: cannot make the object " + name + " (" + className + ")");
            }
            return value;
        }

        // ---- filling serialized fields ----

        static void Fill(object target, GameObject holder, int depth, Context ctx)
        {
            Assembly engine = typeof(Object).Assembly;
            for (Type t = target.GetType(); t != null && t != typeof(object) && t.Assembly != engine; t = t.BaseType) {
                foreach (FieldInfo f in t.GetFields(Declared)) {
                    if (!Cloner.IsSerialized(f) || f.FieldType.IsValueType) {
                        continue;
                    }
                    object current;
                    try {
                        current = f.GetValue(target);
                    } catch (Exception) {
                        continue;
                    }
                    if (current != null) {
                        continue;
                    }
                    object value = MakeValue(f.FieldType, f.Name, holder, depth, ctx);
                    if (value != null) {
                        f.SetValue(target, value);
                    }
                }
            }
        }

        static object MakeValue(Type type, string fieldName, GameObject holder, int depth, Context ctx)
        {
            if (type == typeof(string)) {
                return "";
            }
            if (type.IsArray) {
                return Array.CreateInstance(type.GetElementType(), 0);
            }
            if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>)) {
                return Activator.CreateInstance(type);
            }
            if (type == typeof(GameObject)) {
                return depth < MaxDepth ? MakeChild(fieldName, holder, ctx) : null;
            }
            if (typeof(Component).IsAssignableFrom(type)) {
                // a field for a screen refers to the level's own screen (a scene file holds one screen: its root)
                if (IsScreenType(type)) {
                    return ctx.rootScript != null && type.IsInstanceOfType(ctx.rootScript) ? ctx.rootScript : null;
                }
                if (type.IsAbstract || type.ContainsGenericParameters || depth >= MaxDepth) {
                    return null;
                }
                GameObject child = MakeChild(fieldName, holder, ctx);
                if (type == typeof(Transform)) {
                    return child.transform;
                }
                if (type.IsAssignableFrom(typeof(BoxCollider))) {
                    return child.GetComponent<BoxCollider>();
                }
                Component c = Engine.CreateComponent(child, type, false);
                if (c == null) {
                    return null;
                }
                Fill(c, child, depth + 1, ctx);
                foreach (Component other in child.m_components) {
                    MonoBehaviour b = other as MonoBehaviour;
                    if (b != null && !ctx.toAwake.Contains(b)) {
                        ctx.toAwake.Add(b);
                    }
                }
                return c;
            }
            if (typeof(Object).IsAssignableFrom(type)) {
                if (type == typeof(Object) || type.IsAbstract) {
                    return null;
                }
                return Resources.Placeholder(type, fieldName);
            }
            // a [Serializable] class: a new one, filled the same way
            if (type.IsClass && !type.IsAbstract && depth < MaxDepth) {
                ConstructorInfo ctor = type.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null);
                if (ctor == null) {
                    return null;
                }
                object obj;
                try {
                    obj = ctor.Invoke(null);
                } catch (Exception) {
                    return null;
                }
                Fill(obj, holder, depth + 1, ctx);
                return obj;
            }
            return null;
        }

        static bool IsScreenType(Type type)
        {
            for (Type t = type; t != null; t = t.BaseType) {
                if (t.Name == LevelTable.ScreenClass && t.Namespace == null) {
                    return true;
                }
            }
            return false;
        }

        // The grid: 15 x 10 places over the screen, each held by the placeholder put there (levels loaded together,
        // such as the in-game panels and a location, share it; a place is free again when its placeholder is gone).
        const int GridColumns = 15;
        const int GridRows = 10;
        static readonly GameObject[] s_gridPlaces = new GameObject[GridColumns * GridRows];

        // The first free place on the grid; when every place is taken, the next place for this level (they overlap).
        static int GridPlace(GameObject child, Context ctx)
        {
            int place = -1;
            for (int i = 0; i < s_gridPlaces.Length; ++i) {
                if (!Object.IsAlive(s_gridPlaces[i])) {
                    place = i;
                    break;
                }
            }
            if (place < 0) {
                place = ctx.index % s_gridPlaces.Length;
            }
            ctx.index++;
            s_gridPlaces[place] = child;
            return place;
        }

        // A child named after the field, with a 100x100 box collider, at a free place on the grid.
        static GameObject MakeChild(string name, GameObject holder, Context ctx)
        {
            GameObject child = new GameObject(name);
            child.transform.SetParent(holder.transform, false);
            int i = GridPlace(child, ctx);
            child.transform.position = new Vector3(80f + 120f * (i % GridColumns), 1000f - 110f * (i / GridColumns), 0f);
            BoxCollider box = child.AddComponent<BoxCollider>();
            box.size = new Vector3(100f, 100f, 1f);
            box.center = Vector3.zero;
            return child;
        }

        // ---- finding the level's class ----

        static Dictionary<string, List<Type>> s_scripts;
        static int s_assemblyCount;

        static Type FindClass(string id, out LevelTable.Entry entry)
        {
            Type t = null;
            if (LevelTable.Levels.TryGetValue(id, out entry)) {
                t = FindScript(entry.className, false);
                if (t != null) {
                    return t;
                }
            }
            t = FindScript("Scene_" + id, false) ?? FindScript("scene_" + id, false) ?? FindScript("Scene_" + id, true);
            if (t == null && entry != null) {
                Debug.LogWarning("Level '" + id + "': the class " + entry.className + " is not there.");
            }
            return t;
        }

        static Type FindScript(string name, bool ignoreCase)
        {
            for (int attempt = 0; attempt < 2; ++attempt) {
                if (s_scripts == null || AppDomain.CurrentDomain.GetAssemblies().Length != s_assemblyCount) {
                    BuildIndex();
                }
                List<Type> candidates;
                if (s_scripts.TryGetValue(name, out candidates)) {
                    // an exact-case, top-level class first
                    Type best = null;
                    int bestRank = -1;
                    foreach (Type c in candidates) {
                        bool exact = c.Name == name;
                        if (!ignoreCase && !exact) {
                            continue;
                        }
                        int rank = (exact ? 2 : 0) + (c.IsNested ? 0 : 1);
                        if (rank > bestRank) {
                            best = c;
                            bestRank = rank;
                        }
                    }
                    if (best != null) {
                        return best;
                    }
                }
                if (attempt == 0 && !GameAssemblyLoaded()) {
                    try {
                        Assembly.Load(new AssemblyName("Assembly-CSharp"));
                    } catch (Exception) {
                        return null;
                    }
                    continue;
                }
                return null;
            }
            return null;
        }

        static bool GameAssemblyLoaded()
        {
            foreach (Assembly a in AppDomain.CurrentDomain.GetAssemblies()) {
                if (a.GetName().Name == "Assembly-CSharp") {
                    return true;
                }
            }
            return false;
        }

        static void BuildIndex()
        {
            s_scripts = new Dictionary<string, List<Type>>(StringComparer.OrdinalIgnoreCase);
            Assembly[] assemblies = AppDomain.CurrentDomain.GetAssemblies();
            s_assemblyCount = assemblies.Length;
            Assembly engine = typeof(Object).Assembly;
            foreach (Assembly a in assemblies) {
                if (a == engine || a.IsDynamic || !References(a, engine)) {
                    continue;
                }
                Type[] types;
                try {
                    types = a.GetTypes();
                } catch (ReflectionTypeLoadException e) {
                    types = e.Types;
                }
                foreach (Type t in types) {
                    if (t == null || t.IsAbstract || t.ContainsGenericParameters || !typeof(MonoBehaviour).IsAssignableFrom(t)) {
                        continue;
                    }
                    List<Type> list;
                    if (!s_scripts.TryGetValue(t.Name, out list)) {
                        list = new List<Type>();
                        s_scripts[t.Name] = list;
                    }
                    list.Add(t);
                }
            }
        }

        static bool References(Assembly a, Assembly engine)
        {
            string engineName = engine.GetName().Name;
            foreach (AssemblyName n in a.GetReferencedAssemblies()) {
                if (n.Name == engineName) {
                    return true;
                }
            }
            return false;
        }
    }
}
