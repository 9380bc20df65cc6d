// Stand-in for Unity: Object.Instantiate (a copy of an object hierarchy, its components and their serialized fields).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
    internal static class Cloner
    {
        const BindingFlags Declared = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;

        internal static Object Instantiate(Object original, Vector3? position, Quaternion? rotation)
        {
            if (!Object.IsAlive(original)) {
                throw new ArgumentException("The Object you want to instantiate is null.");
            }
            GameObject go = original as GameObject;
            Component comp = original as Component;
            if (go == null && comp != null) {
                go = comp.gameObject;
            }
            if (go == null) {
                return CloneAsset(original);
            }

            Dictionary<Object, Object> map = new Dictionary<Object, Object>(ReferenceEqualityComparer.Instance);
            List<GameObject> newObjects = new List<GameObject>();
            GameObject copy = CopyObjects(go, null, map, newObjects);
            copy.name = go.name + "(Clone)";
            Transform src = go.transform;
            copy.m_transform.localPosition = position ?? src.position;
            copy.m_transform.localRotation = rotation ?? src.rotation;
            copy.m_transform.localScale = src.lossyScale;

            // new component instances, then their fields (references inside the copy point to the copies)
            List<KeyValuePair<Component, Component>> pairs = new List<KeyValuePair<Component, Component>>();
            foreach (KeyValuePair<Object, Object> kv in new List<KeyValuePair<Object, Object>>(map)) {
                GameObject from = kv.Key as GameObject;
                if (from == null) {
                    continue;
                }
                GameObject to = (GameObject)kv.Value;
                foreach (Component c in from.m_components) {
                    if (!Object.IsAlive(c) || c is Transform) {
                        continue;
                    }
                    Component nc = NewComponent(to, c.GetType());
                    if (nc != null) {
                        map[c] = nc;
                        pairs.Add(new KeyValuePair<Component, Component>(c, nc));
                    }
                }
            }
            foreach (KeyValuePair<Component, Component> p in pairs) {
                CopyFields(p.Key, p.Value, map);
            }

            // into the scene: Awake/OnEnable for the active ones, in hierarchy order
            foreach (GameObject o in newObjects) {
                o.m_isAsset = false;
                Engine.Register(o);
            }
            foreach (GameObject o in newObjects) {
                foreach (Component c in o.m_components.ToArray()) {
                    MonoBehaviour b = c as MonoBehaviour;
                    if (b != null) {
                        Engine.AddScript(b);
                    }
                }
            }
            Engine.RefreshHierarchy(copy);

            if (comp != null) {
                Object mapped;
                return map.TryGetValue(comp, out mapped) ? mapped : null;
            }
            return copy;
        }

        // The GameObjects (outside the scene until all is copied) with their transforms.
        static GameObject CopyObjects(GameObject from, Transform parent, Dictionary<Object, Object> map, List<GameObject> all)
        {
            GameObject to = GameObject.CreateAsset(from.name);
            to.layer = from.layer;
            to.tag = from.tag;
            to.m_activeSelf = from.m_activeSelf;
            map[from] = to;
            map[from.m_transform] = to.m_transform;
            all.Add(to);
            if (parent != null) {
                to.m_transform.m_parent = parent;
                parent.m_children.Add(to.m_transform);
            }
            to.m_transform.localPosition = from.m_transform.localPosition;
            to.m_transform.localRotation = from.m_transform.localRotation;
            to.m_transform.localScale = from.m_transform.localScale;
            foreach (Transform child in from.m_transform.m_children) {
                CopyObjects(child.m_gameObject, to.m_transform, map, all);
            }
            return to;
        }

        static Component NewComponent(GameObject go, Type type)
        {
            GameObject previous = Engine.s_constructingFor;
            Engine.s_constructingFor = go;
            try {
                Component c = (Component)Activator.CreateInstance(type, true);
                c.m_gameObject = go;
                go.m_components.Add(c);
                return c;
            } catch (Exception e) {
                Debug.LogException(e is TargetInvocationException && e.InnerException != null ? e.InnerException : e);
                return null;
            } finally {
                Engine.s_constructingFor = previous;
            }
        }

        // Engine components (this assembly) copy all their state; game scripts copy what Unity serializes.
        static void CopyFields(Component from, Component to, Dictionary<Object, Object> map)
        {
            Behaviour fb = from as Behaviour;
            if (fb != null) {
                ((Behaviour)to).m_enabled = fb.m_enabled;
            }
            for (Type t = from.GetType(); t != null && t != typeof(MonoBehaviour) && t != typeof(Behaviour)
                               && t != typeof(Component); t = t.BaseType) {
                bool engineType = t.Assembly == typeof(Object).Assembly;
                foreach (FieldInfo f in t.GetFields(Declared)) {
                    if (f.IsLiteral || f.IsStatic) {
                        continue;
                    }
                    if (engineType) {
                        f.SetValue(to, Remap(f.GetValue(from), map));
                    } else if (IsSerialized(f)) {
                        f.SetValue(to, CopyValue(f.GetValue(from), f.FieldType, map, 0));
                    }
                }
            }
        }

        internal static bool IsSerialized(FieldInfo f)
        {
            if (f.IsStatic || f.IsInitOnly || f.IsLiteral || f.IsDefined(typeof(NonSerializedAttribute), false)) {
                return false;
            }
            if (!f.IsPublic && f.GetCustomAttribute<SerializeField>() == null) {
                return false;
            }
            return IsSerializableType(f.FieldType);
        }

        static bool IsSerializableType(Type t)
        {
            if (t.IsPrimitive || t.IsEnum || t == typeof(string) || typeof(Object).IsAssignableFrom(t)) {
                return true;
            }
            // Any one-dimensional array whose element type passes counts as serialized, so an
            // array of arrays such as int[][] does too, and the List check below passes a List of
            // Lists the same way. Unity serializes neither nested arrays nor nested lists, so its
            // Instantiate leaves such fields out of the copy, while this stub copies them.
            if (t.IsArray) {
                return t.GetArrayRank() == 1 && IsSerializableType(t.GetElementType());
            }
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) {
                return IsSerializableType(t.GetGenericArguments()[0]);
            }
            if (t.Assembly == typeof(Object).Assembly) {
                return t.IsValueType;
            }
            // the game's own [Serializable] structs and classes (not the runtime's)
            if (t.Assembly == typeof(object).Assembly || (t.Namespace ?? "").StartsWith("System")) {
                return false;
            }
            if (t.IsValueType) {
                return t.IsDefined(typeof(SerializableAttribute), false);
            }
            return t.IsClass && !t.IsAbstract && t.IsDefined(typeof(SerializableAttribute), false) && !typeof(Delegate).IsAssignableFrom(t)
                && !t.IsGenericType;
        }

        static object Remap(object value, Dictionary<Object, Object> map)
        {
            Object o = value as Object;
            Object mapped;
            if (o != null && map.TryGetValue(o, out mapped)) {
                return mapped;
            }
            return value;
        }

        // A serialized value as Unity copies it: engine objects by reference (remapped into the copy),
        // arrays, lists and [Serializable] classes as new copies.
        static object CopyValue(object value, Type type, Dictionary<Object, Object> map, int depth)
        {
            if (value == null) {
                return null;
            }
            if (value is Object) {
                return Remap(value, map);
            }
            Type vt = value.GetType();
            if (vt.IsPrimitive || vt.IsEnum || value is string) {
                return value;
            }
            // Past seven levels of nesting the value becomes null in the copy. Each array element,
            // list element or [Serializable] class field adds one level. Unity's serializer stops
            // at a depth limit of 10 instead.
            if (depth > 7) {
                return null;
            }
            Array arr = value as Array;
            if (arr != null) {
                Type et = vt.GetElementType();
                Array copy = Array.CreateInstance(et, arr.Length);
                for (int i = 0; i < arr.Length; ++i) {
                    copy.SetValue(CopyValue(arr.GetValue(i), et, map, depth + 1), i);
                }
                return copy;
            }
            if (vt.IsGenericType && vt.GetGenericTypeDefinition() == typeof(List<>)) {
                Type et = vt.GetGenericArguments()[0];
                IList copy = (IList)Activator.CreateInstance(vt);
                foreach (object e in (IList)value) {
                    copy.Add(CopyValue(e, et, map, depth + 1));
                }
                return copy;
            }
            if (vt.IsValueType) {
                return value;
            }
            // a [Serializable] class: a new one with its serialized fields
            object obj = null;
            ConstructorInfo ctor = vt.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null);
            if (ctor != null) {
                try {
                    obj = ctor.Invoke(null);
                } catch (Exception) {
                    obj = null;
                }
            }
            if (obj == null) {
                obj = RuntimeHelpers.GetUninitializedObject(vt);
            }
            for (Type t = vt; t != null && t != typeof(object) && t != typeof(ValueType); t = t.BaseType) {
                foreach (FieldInfo f in t.GetFields(Declared)) {
                    if (IsSerialized(f)) {
                        f.SetValue(obj, CopyValue(f.GetValue(value), f.FieldType, map, depth + 1));
                    }
                }
            }
            return obj;
        }

        // An asset (texture, material ...): a copy of all its state.
        static Object CloneAsset(Object original)
        {
            // MemberwiseClone is shallow, so the copy shares every reference-type field (arrays,
            // lists, other objects) with the original. Unity's Instantiate of an asset such as a
            // ScriptableObject gives the copy its own serialized arrays, lists and [Serializable]
            // class instances.
            Object copy = (Object)MemberwiseCloneOf(original);
            copy.m_destroyed = false;
            typeof(Object).GetField("m_instanceID", Declared).SetValue(copy, NextID());
            copy.name = original.name + "(Clone)";
            return copy;
        }

        static readonly MethodInfo s_memberwiseClone = typeof(object).GetMethod("MemberwiseClone", BindingFlags.Instance | BindingFlags.NonPublic);

        static object MemberwiseCloneOf(object o) { return s_memberwiseClone.Invoke(o, null); }

        static int NextID() { return new Object().GetInstanceID(); }
    }
}
