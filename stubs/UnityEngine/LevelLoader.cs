// Stand-in for Unity: scene loading (Application.LoadLevel*). A level is a root object named after the level id,
// holding the game's script for that level, whose still-empty serialized fields are filled as a scene file would have.
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Text.RegularExpressions;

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
            public readonly HashSet<LevelTable.ElementCount> counted = new HashSet<LevelTable.ElementCount>();
            // a prefab's parts: outside the scene, at the prefab's place
            public bool prefab;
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
                    Build(script, entry, type, root, ctx);
                }
                if (entry != null && entry.scriptAwakesFirst && script is MonoBehaviour) {
                    Engine.Refresh((MonoBehaviour)script);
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

        // The level's script filled as the scene file held it (the level table's values and objects, placeholders).
        static void Build(Component script, LevelTable.Entry entry, Type type, GameObject root, Context ctx)
        {
            if (entry != null && entry.className == type.Name) {
                foreach (KeyValuePair<string, object> f in entry.fields) {
                    LevelTable.Holding holding = f.Value as LevelTable.Holding;
                    LevelTable.ElementCount counted = f.Value as LevelTable.ElementCount;
                    LevelTable.Carrying carrying = f.Value as LevelTable.Carrying;
                    if (holding != null) {
                        SetField(script, f.Key, MakeHeldObject(f.Key, holding.className, root, ctx));
                    } else if (counted != null) {
                        SetElements(script, counted, root, ctx);
                    } else if (carrying != null) {
                        SetField(script, f.Key, MakeCarrying(script, f.Key, carrying.classNames, root, ctx));
                    } else if (f.Key.IndexOf('.') < 0 && !(f.Value is LevelTable.Position) && !(f.Value is LevelTable.Sizing) && !(f.Value is LevelTable.Parented) && !(f.Value is LevelTable.Naming)) {
                        SetField(script, f.Key, f.Value);
                    }
                }
                foreach (KeyValuePair<string, string> o in entry.objects) {
                    MakeHeldObject(o.Key, o.Value, root, ctx);
                }
            }
            Fill(script, root, 0, ctx);
            SetHeldValues(script, entry, type, ctx);
        }

        // A prefab that the level table gives (LevelTable.Prefabs): its root holds the prefab's script, filled as a
        // level's, all outside the scene (Instantiate copies it in); its parts stand at its own place, off the grid.
        internal static GameObject MakePrefab(string name, LevelTable.Entry entry)
        {
            bool asset = GameObject.s_createAsAsset;
            GameObject.s_createAsAsset = true;
            try {
                GameObject root = new GameObject(name);
                Type type = FindScript(entry.className, false);
                Component script = type != null ? Engine.CreateComponent(root, type, false) : null;
                if (script != null) {
                    Build(script, entry, type, root, new Context { rootScript = script, prefab = true });
                }
                return root;
            } finally {
                GameObject.s_createAsAsset = asset;
            }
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

        // Sets the field counted.field of the level's script, or of a placeholder ("m_fields.0.m_cells": its elements are
        // children of that placeholder; one that the table did not make is there once the level is filled), to its
        // elements (MakeElements).
        static void SetElements(Component script, LevelTable.ElementCount counted, GameObject root, Context ctx)
        {
            int dot = counted.field.LastIndexOf('.');
            object owner = dot < 0 ? script : GetPath(script, counted.field.Substring(0, dot));
            string name = counted.field.Substring(dot + 1);
            if (owner != null) {
                ctx.counted.Add(counted);
                SetField(owner, name, MakeElements(owner, name, counted, dot < 0 ? root : ((Component)owner).gameObject, ctx));
            }
        }

        // The array or list of the field name of target, holding counted.counts[0] elements (rows of
        // counts[1], ...): for Unity objects, placeholder children named <field>_0, <field>_1 ... (or as counted.names
        // says), carrying counted.components and holding counted.children; other elements new (value types default).
        static object MakeElements(object target, string name, LevelTable.ElementCount counted, GameObject root, Context ctx)
        {
            for (Type t = target.GetType(); t != null; t = t.BaseType) {
                FieldInfo f = t.GetField(name, Declared);
                if (f != null) {
                    return MakeCounted(f.FieldType, name, counted, 0, root, ctx);
                }
            }
            Debug.LogWarning("Level table: " + target.GetType().Name + " has no field " + name);
            return null;
        }

        static object MakeCounted(Type type, string name, LevelTable.ElementCount counted, int level, GameObject root, Context ctx)
        {
            bool isList = type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>);
            Type element = type.IsArray ? type.GetElementType() : isList ? type.GetGenericArguments()[0] : null;
            if (element == null || level >= counted.counts.Length) {
                return MakeValue(type, name, root, 0, ctx);
            }
            bool last = level == counted.counts.Length - 1;
            System.Collections.IList items = type.IsArray
                ? (System.Collections.IList)Array.CreateInstance(element, counted.counts[level])
                : (System.Collections.IList)Activator.CreateInstance(type);
            for (int i = 0; i < counted.counts[level]; ++i) {
                string elementName = last && counted.names != null && i < counted.names.Length && counted.names[i] != null ? counted.names[i] : name + "_" + i;
                object value = null;
                if (!(last && counted.none)) {
                    Type made = last && counted.of != null ? FindScript(counted.of, false) ?? element : element;
                    value = MakeCounted(made, elementName, counted, level + 1, root, ctx);
                }
                if (value == null && element.IsValueType) {
                    value = Activator.CreateInstance(element);
                }
                Component c = value as Component;
                if (last && c != null) {
                    AddHeld(c.gameObject, counted, ctx);
                }
                if (type.IsArray) {
                    items[i] = value;
                } else {
                    items.Add(value);
                }
            }
            return items;
        }

        // The other components and the child objects that an element's object held (ElementCount.With / Child).
        static void AddHeld(GameObject go, LevelTable.ElementCount counted, Context ctx)
        {
            foreach (string className in counted.components) {
                Type type = FindScript(className, false);
                Component extra = type != null ? Engine.CreateComponent(go, type, false) : null;
                if (extra == null) {
                    Debug.LogWarning("Level table: cannot add " + className + " to " + go.name);
                    continue;
                }
                if (counted.first.Contains(className)) {
                    go.m_components.Remove(extra);
                    go.m_components.Insert(1, extra);
                }
                Fill(extra, go, 1, ctx);
                MonoBehaviour b = extra as MonoBehaviour;
                if (b != null && !ctx.toAwake.Contains(b)) {
                    ctx.toAwake.Add(b);
                }
            }
            foreach (KeyValuePair<string, string> child in counted.children) {
                Type type = FindScript(child.Value, false);
                if (type == null || MakeValue(type, child.Key, go, 1, ctx) == null) {
                    Debug.LogWarning("Level table: cannot make the object " + child.Key + " (" + child.Value + ") in " + go.name);
                }
            }
        }

        // Once every placeholder is made: the values the table gives inside them (ElementCount.Each, and fields
        // named with a path, "m_viewer.m_imageCount").
        static void SetHeldValues(Component script, LevelTable.Entry entry, Type type, Context ctx)
        {
            if (entry == null || entry.className != type.Name) {
                return;
            }
            foreach (KeyValuePair<string, object> f in entry.fields) {
                // the elements of a field of a placeholder that the table did not make ("m_field.m_operrands")
                LevelTable.ElementCount counted = f.Value as LevelTable.ElementCount;
                if (counted != null && !ctx.counted.Contains(counted)) {
                    SetElements(script, counted, null, ctx);
                }
            }
            foreach (KeyValuePair<string, object> f in entry.fields) {
                LevelTable.ElementCount counted = f.Value as LevelTable.ElementCount;
                if (counted != null) {
                    System.Collections.IList items = GetPath(script, counted.field) as System.Collections.IList;
                    // the elements' objects were children of another object of the level (they stay where they are)
                    Transform parent = counted.parent != null ? TransformOf(GetPath(script, counted.parent)) : null;
                    for (int i = 0; parent != null && items != null && i < items.Count; ++i) {
                        Transform child = TransformOf(items[i]);
                        if (child != null) {
                            child.SetParent(parent, true);
                        }
                    }
                    foreach (KeyValuePair<string, object[]> v in counted.values) {
                        for (int i = 0; items != null && i < items.Count && i < v.Value.Length; ++i) {
                            SetPath(script, items[i], v.Key, v.Value[i]);
                        }
                    }
                } else if (f.Value is LevelTable.Position) {
                    // where the scene put the field's object (what is not given stays as its place on the grid put it)
                    Component c = GetPath(script, f.Key) as Component;
                    if (c != null) {
                        Vector3 at = ((LevelTable.Position)f.Value).position;
                        Vector3 p = c.transform.position;
                        c.transform.position = new Vector3(float.IsNaN(at.x) ? p.x : at.x, float.IsNaN(at.y) ? p.y : at.y, float.IsNaN(at.z) ? p.z : at.z);
                    }
                } else if (f.Value is LevelTable.Sizing) {
                    // the size the scene gave the field's zone
                    Component c = GetPath(script, f.Key) as Component;
                    BoxCollider box = c != null ? c.GetComponent<BoxCollider>() : null;
                    if (box != null) {
                        Vector2 size = ((LevelTable.Sizing)f.Value).size;
                        box.size = new Vector3(size.x, size.y, box.size.z);
                    }
                } else if (f.Value is LevelTable.Parented) {
                    // the field's object was a child of another object of the level, at a place of its own there
                    LevelTable.Parented under = (LevelTable.Parented)f.Value;
                    Transform child = TransformOf(GetPath(script, f.Key));
                    Transform parent = TransformOf(GetPath(script, under.parent));
                    if (child != null && parent != null) {
                        child.SetParent(parent, false);
                        child.localPosition = under.localPosition;
                    }
                } else if (f.Value is LevelTable.Naming) {
                    // the name the scene gave the field's object
                    Component c = GetPath(script, f.Key) as Component;
                    if (c != null) {
                        c.gameObject.name = ((LevelTable.Naming)f.Value).name;
                    }
                } else if (f.Key.IndexOf('.') >= 0) {
                    int dot = f.Key.LastIndexOf('.');
                    SetPath(script, GetPath(script, f.Key.Substring(0, dot)), f.Key.Substring(dot + 1), f.Value);
                }
            }
        }

        static Transform TransformOf(object o)
        {
            Component c = o as Component;
            GameObject go = o as GameObject;
            return c != null ? c.transform : go != null ? go.transform : null;
        }

        // Follows a path of field names from target; a name that is no field of a component is the class of
        // another component on its object, or the name of a child object.
        static object GetPath(object target, string path)
        {
            foreach (string name in path.Split('.')) {
                if (target == null) {
                    return null;
                }
                FieldInfo f = FindField(target.GetType(), name);
                int index;
                if (f != null) {
                    target = f.GetValue(target);
                } else if (target is System.Collections.IList && int.TryParse(name, out index)) {
                    // an element of an array or list field ("m_portals.0")
                    System.Collections.IList list = (System.Collections.IList)target;
                    target = index < list.Count ? list[index] : null;
                } else {
                    Component c = target as Component;
                    Component other = null;
                    if (c != null) {
                        foreach (Component k in c.gameObject.m_components) {
                            if (k.GetType().Name == name) {
                                other = k;
                            }
                        }
                        // else an object of the level that no field refers to (LevelTable.Entry.objects), by its name: its script
                        Transform child = other == null ? c.transform.Find(name) : null;
                        other = child != null ? child.GetComponent<MonoBehaviour>() : other;
                    }
                    target = other;
                }
            }
            return target;
        }

        static FieldInfo FindField(Type type, string name)
        {
            for (Type t = type; t != null; t = t.BaseType) {
                FieldInfo f = t.GetField(name, Declared);
                if (f != null) {
                    return f;
                }
            }
            return null;
        }

        static void SetPath(Component script, object target, string path, object value)
        {
            int dot = path.LastIndexOf('.');
            if (dot >= 0) {
                target = GetPath(target, path.Substring(0, dot));
                path = path.Substring(dot + 1);
            }
            FieldInfo f = target != null ? FindField(target.GetType(), path) : null;
            if (f == null) {
                Debug.LogWarning("Level table: " + script.GetType().Name + ": no field " + path + " in " + (target != null ? target.GetType().Name : "null"));
                return;
            }
            value = Linked(script, value, f.FieldType);
            LevelTable.ElementRef r = value as LevelTable.ElementRef;
            if (r != null) {
                System.Collections.IList items = GetPath(script, r.field) as System.Collections.IList;
                value = items != null && r.index < items.Count ? items[r.index] : null;
                Component c = value as Component;
                if (c != null && !f.FieldType.IsInstanceOfType(c)) {
                    value = c.GetComponent(f.FieldType);
                }
            } else if (f.FieldType.IsEnum && value != null) {
                value = value is string ? Enum.Parse(f.FieldType, (string)value) : Enum.ToObject(f.FieldType, value);
            } else if (value is string[] && f.FieldType.IsGenericType && f.FieldType.GetGenericArguments()[0].IsEnum) {
                // a list of enum values, by name
                System.Collections.IList list = (System.Collections.IList)Activator.CreateInstance(f.FieldType);
                foreach (string name in (string[])value) {
                    list.Add(Enum.Parse(f.FieldType.GetGenericArguments()[0], name));
                }
                value = list;
            } else if (value is string[] && f.FieldType.IsArray && f.FieldType.GetElementType().IsEnum) {
                // an array of enum values, by name
                string[] names = (string[])value;
                Array array = Array.CreateInstance(f.FieldType.GetElementType(), names.Length);
                for (int i = 0; i < names.Length; ++i) {
                    array.SetValue(Enum.Parse(f.FieldType.GetElementType(), names[i]), i);
                }
                value = array;
            } else if (value != null && f.FieldType.IsPrimitive && value.GetType() != f.FieldType) {
                value = Convert.ChangeType(value, f.FieldType);
            }
            // the placeholder that filled the field before (an object of its own, named after it) was not in the scene
            Component old = f.GetValue(target) as Component;
            Component holder = target as Component;
            if (old != null && old != value && holder != null && old.gameObject.name == f.Name && old.transform.parent == holder.transform) {
                Object.DestroyImmediate(old.gameObject);
            }
            f.SetValue(target, value);
        }

        // A Link value: the objects of other fields of the level's script (paths), the component of the field's type
        // on each; an array (or a list) of them for an array (or list) field. Any other value as it is.
        static object Linked(Component script, object value, Type fieldType)
        {
            LevelTable.Link link = value as LevelTable.Link;
            if (link == null) {
                return value;
            }
            bool isList = fieldType.IsGenericType && fieldType.GetGenericTypeDefinition() == typeof(List<>);
            Type type = fieldType.IsArray ? fieldType.GetElementType() : isList ? fieldType.GetGenericArguments()[0] : fieldType;
            Array objects = Array.CreateInstance(type, link.paths.Length);
            for (int i = 0; i < link.paths.Length; ++i) {
                object o = GetPath(script, link.paths[i]);
                Component c = o as Component;
                if (c != null && !type.IsInstanceOfType(c)) {
                    o = c.GetComponent(type);
                }
                objects.SetValue(o, i);
            }
            if (isList) {
                System.Collections.IList list = (System.Collections.IList)Activator.CreateInstance(fieldType);
                foreach (object o in objects) {
                    list.Add(o);
                }
                return list;
            }
            return fieldType.IsArray ? objects : objects.Length > 0 ? objects.GetValue(0) : null;
        }

        // The placeholder of the field name of target, with the components of the other classes its object carried
        // added before any of them is filled (so that a field naming the object itself finds them).
        static object MakeCarrying(object target, string name, string[] classNames, GameObject root, Context ctx)
        {
            FieldInfo f = null;
            for (Type t = target.GetType(); t != null && f == null; t = t.BaseType) {
                f = t.GetField(name, Declared);
            }
            if (f == null || !typeof(Component).IsAssignableFrom(f.FieldType) || f.FieldType.IsAbstract) {
                Debug.LogWarning("Level table: " + target.GetType().Name + " has no component field " + name);
                return null;
            }
            GameObject child = MakeChild(name, root, ctx);
            Component c = Engine.CreateComponent(child, f.FieldType, false);
            foreach (string className in classNames) {
                Type type = FindScript(className, false);
                if (type == null || Engine.CreateComponent(child, type, false) == null) {
                    Debug.LogWarning("Level table: cannot add " + className + " to " + name);
                }
            }
            foreach (Component other in child.m_components.ToArray()) {
                Fill(other, child, 1, ctx);
            }
            foreach (Component other in child.m_components) {
                MonoBehaviour b = other as MonoBehaviour;
                if (b != null && !ctx.toAwake.Contains(b)) {
                    ctx.toAwake.Add(b);
                }
            }
            return c;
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
                        FillElements(current as Array, f.Name, holder, depth, ctx);
                        continue;
                    }
                    if (object.ReferenceEquals(target, ctx.rootScript) && LevelTable.LeftEmpty(t.Name, f.Name, target.GetType().Name)) {
                        continue;
                    }
                    object value = IsSiblingLink(f) ? null : SelfValue(target, f, depth, ctx) ?? MakeValue(f.FieldType, f.Name, holder, depth, ctx);
                    if (value != null) {
                        f.SetValue(target, value);
                    }
                }
            }
        }

        // An array of Unity objects that the code sizes (new Sprite[2]): in Unity the scene's data replaces the
        // initializer, so the array comes with its elements. Each element still null gets a placeholder, named as
        // MakeElements names them (<field>_0, <field>_1 ...).
        static void FillElements(Array array, string name, GameObject holder, int depth, Context ctx)
        {
            if (array == null || array.Rank != 1 || !typeof(Object).IsAssignableFrom(array.GetType().GetElementType())) {
                return;
            }
            for (int i = 0; i < array.Length; ++i) {
                if (array.GetValue(i) == null) {
                    object value = MakeValue(array.GetType().GetElementType(), name + "_" + i, holder, depth, ctx);
                    if (value != null) {
                        array.SetValue(value, i);
                    }
                }
            }
        }

        // A field of a component's own class (m_prev of a SequencePasswordElement) links it to another object of its
        // kind in the level: no new object is made for it (the level table gives the link).
        static bool IsSiblingLink(FieldInfo f)
        {
            return f.FieldType == f.DeclaringType && typeof(Component).IsAssignableFrom(f.FieldType);
        }

        // A field named for the object itself (m_selfElement, m_layerSelf, m_buttonSelf, m_selfSprite: "self" as a word
        // of the name, not m_zoneApplyChiselFirst): the code means a component of that type on the same object (some of
        // them look it up there with GetComponent when the field is empty): the one the object holds, else one added
        // to it (at any depth: no new object).
        static object SelfValue(object target, FieldInfo f, int depth, Context ctx)
        {
            Component self = target as Component;
            Type type = f.FieldType;
            if (self == null || !Regex.IsMatch(f.Name, "(^|_)self|Self") || !typeof(Component).IsAssignableFrom(type)) {
                return null;
            }
            Component c = self.GetComponent(type);
            if (c == null && !type.IsAbstract) {
                c = Engine.CreateComponent(self.gameObject, type, false);
                if (c != null) {
                    Fill(c, self.gameObject, depth + 1, ctx);
                }
            }
            return c;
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

        // The grid: 15 x 9 places over the screen above the in-game panel's bottom strip (its fades, inventory and
        // back strip cover y < 200), each held by the placeholder put there (levels loaded together, such as the
        // in-game panels and a location, share it; a place is free again when its placeholder is gone). Once they are all
        // held (the in-game panels, a location and the mini-game opened over it), 14 x 9 more, narrow, in the gaps
        // between its columns.
        const int GridColumns = 15;
        const int GridRows = 9;
        static readonly GameObject[] s_gridPlaces = new GameObject[(2 * GridColumns - 1) * GridRows];

        static bool InGap(int place)
        {
            return place >= GridColumns * GridRows;
        }

        static Vector3 GridPosition(int place)
        {
            if (InGap(place)) {
                place -= GridColumns * GridRows;
                return new Vector3(140f + 120f * (place % (GridColumns - 1)), 1000f - 100f * (place / (GridColumns - 1)), 0f);
            }
            return new Vector3(80f + 120f * (place % GridColumns), 1000f - 100f * (place / GridColumns), 0f);
        }

        // The first free place on the grid; for an object inside another placeholder, first one in that one's column (the
        // code moves such parts along their holder: a slider's knob to its value). When every place is taken, the next
        // place for this level that none of its own objects holds (levels loaded together overlap).
        static int GridPlace(GameObject child, GameObject holder, Context ctx)
        {
            int place = -1;
            int held = Array.IndexOf(s_gridPlaces, holder);
            float column = held >= 0 ? GridPosition(held).x : float.NaN;
            for (int i = 0; held >= 0 && place < 0 && i < s_gridPlaces.Length; ++i) {
                if (!Object.IsAlive(s_gridPlaces[i]) && GridPosition(i).x == column) {
                    place = i;
                }
            }
            for (int i = 0; place < 0 && i < s_gridPlaces.Length; ++i) {
                if (!Object.IsAlive(s_gridPlaces[i])) {
                    place = i;
                }
            }
            for (int k = 0; place < 0 && k < s_gridPlaces.Length; ++k) {
                int i = (ctx.index + k) % s_gridPlaces.Length;
                if (s_gridPlaces[i].transform.root != child.transform.root) {
                    place = i;
                }
            }
            if (place < 0) {
                place = ctx.index % s_gridPlaces.Length;
            }
            ctx.index++;
            s_gridPlaces[place] = child;
            return place;
        }

        // A child named after the field, with a 100x100 box collider (20x100 in a gap), at a free place on the grid (a
        // prefab's part: at the prefab's place).
        static GameObject MakeChild(string name, GameObject holder, Context ctx)
        {
            GameObject child = new GameObject(name);
            child.transform.SetParent(holder.transform, false);
            bool narrow = false;
            if (!ctx.prefab) {
                int i = GridPlace(child, holder, ctx);
                child.transform.position = GridPosition(i);
                narrow = InGap(i);
            }
            BoxCollider box = child.AddComponent<BoxCollider>();
            box.size = new Vector3(narrow ? 20f : 100f, 100f, 1f);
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
