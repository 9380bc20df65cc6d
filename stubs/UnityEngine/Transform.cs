// Stand-in for Unity: Transform, the position/rotation/scale hierarchy of GameObjects.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Transform : Component, IEnumerable
    {
        internal Transform m_parent;
        internal readonly List<Transform> m_children = new List<Transform>();

        Vector3 m_localPosition = Vector3.zero;
        Quaternion m_localRotation = Quaternion.identity;
        Vector3 m_localScale = Vector3.one;

        // The euler angles last set, returned while the rotation is unchanged (avoids drift).
        Vector3 m_eulerHint;
        Quaternion m_eulerHintRotation;
        bool m_hasEulerHint;

        internal Transform() { }

        // ---- local values ----

        public Vector3 localPosition
        {
            get { return m_localPosition; }
            set { m_localPosition = value; }
        }

        public Quaternion localRotation
        {
            get { return m_localRotation; }
            set { m_localRotation = Quaternion.Normalize(value); m_hasEulerHint = false; }
        }

        public Vector3 localScale
        {
            get { return m_localScale; }
            set { m_localScale = value; }
        }

        public Vector3 localEulerAngles
        {
            get {
                if (m_hasEulerHint && SameRotation(m_eulerHintRotation, m_localRotation)) {
                    return m_eulerHint;
                }
                return m_localRotation.eulerAngles;
            }
            set {
                m_localRotation = Quaternion.Euler(value);
                m_eulerHint = value;
                m_eulerHintRotation = m_localRotation;
                m_hasEulerHint = true;
            }
        }

        static bool SameRotation(Quaternion a, Quaternion b)
        {
            return a.x == b.x && a.y == b.y && a.z == b.z && a.w == b.w;
        }

        // ---- world values ----

        public Vector3 position
        {
            get { return m_parent == null ? m_localPosition : m_parent.TransformPoint(m_localPosition); }
            set { m_localPosition = m_parent == null ? value : m_parent.InverseTransformPoint(value); }
        }

        public Quaternion rotation
        {
            get { return m_parent == null ? m_localRotation : m_parent.rotation * m_localRotation; }
            set { localRotation = m_parent == null ? value : Quaternion.Inverse(m_parent.rotation) * value; }
        }

        public Vector3 eulerAngles
        {
            get { return m_parent == null ? localEulerAngles : rotation.eulerAngles; }
            set {
                if (m_parent == null) {
                    localEulerAngles = value;
                } else {
                    rotation = Quaternion.Euler(value);
                }
            }
        }

        public Vector3 lossyScale
        {
            get {
                if (m_parent == null) {
                    return m_localScale;
                }
                // This multiplies the scales axis by axis and ignores every rotation on the way
                // up. Unity takes the scale from the rotated world matrix, so the two differ once
                // a rotated parent has unequal scale axes.
                Vector3 p = m_parent.lossyScale;
                return new Vector3(p.x * m_localScale.x, p.y * m_localScale.y, p.z * m_localScale.z);
            }
        }

        public Vector3 right { get { return rotation * Vector3.right; } }
        public Vector3 up { get { return rotation * Vector3.up; } }
        public Vector3 forward { get { return rotation * Vector3.forward; } }

        public Matrix4x4 localToWorldMatrix
        {
            get {
                Matrix4x4 local = Matrix4x4.TRS(m_localPosition, m_localRotation, m_localScale);
                return m_parent == null ? local : m_parent.localToWorldMatrix * local;
            }
        }

        public Matrix4x4 worldToLocalMatrix { get { return localToWorldMatrix.inverse; } }

        public Vector3 TransformPoint(Vector3 p)
        {
            Vector3 scaled = new Vector3(p.x * m_localScale.x, p.y * m_localScale.y, p.z * m_localScale.z);
            Vector3 inParent = m_localPosition + m_localRotation * scaled;
            return m_parent == null ? inParent : m_parent.TransformPoint(inParent);
        }

        public Vector3 TransformPoint(float x, float y, float z) { return TransformPoint(new Vector3(x, y, z)); }

        public Vector3 InverseTransformPoint(Vector3 p)
        {
            Vector3 inParent = m_parent == null ? p : m_parent.InverseTransformPoint(p);
            Vector3 v = Quaternion.Inverse(m_localRotation) * (inParent - m_localPosition);
            return new Vector3(Div(v.x, m_localScale.x), Div(v.y, m_localScale.y), Div(v.z, m_localScale.z));
        }

        public Vector3 InverseTransformPoint(float x, float y, float z) { return InverseTransformPoint(new Vector3(x, y, z)); }

        public Vector3 TransformDirection(Vector3 d) { return rotation * d; }
        public Vector3 TransformDirection(float x, float y, float z) { return TransformDirection(new Vector3(x, y, z)); }
        public Vector3 InverseTransformDirection(Vector3 d) { return Quaternion.Inverse(rotation) * d; }

        static float Div(float a, float b) { return b == 0f ? 0f : a / b; }

        public void Translate(Vector3 translation)
        {
            position = position + TransformDirection(translation);
        }

        public void Translate(float x, float y, float z) { Translate(new Vector3(x, y, z)); }

        public void Rotate(Vector3 eulerAngles)
        {
            localRotation = m_localRotation * Quaternion.Euler(eulerAngles);
        }

        public void Rotate(float xAngle, float yAngle, float zAngle) { Rotate(new Vector3(xAngle, yAngle, zAngle)); }

        // ---- hierarchy ----

        public Transform parent
        {
            get { return m_parent; }
            set { SetParent(value, true); }
        }

        public void SetParent(Transform parent) { SetParent(parent, true); }

        public void SetParent(Transform newParent, bool worldPositionStays)
        {
            if (ReferenceEquals(newParent, m_parent)) {
                return;
            }
            for (Transform t = newParent; t != null; t = t.m_parent) {
                if (ReferenceEquals(t, this)) {
                    Debug.LogError("Cannot make a transform a child of itself or of its own children: " + name);
                    return;
                }
            }
            bool wasActive = m_gameObject != null && m_gameObject.activeInHierarchy;
            Vector3 worldPos = position;
            Quaternion worldRot = rotation;
            Vector3 worldScale = lossyScale;

            if (m_parent != null) {
                m_parent.m_children.Remove(this);
            }
            m_parent = newParent;
            if (newParent != null) {
                newParent.m_children.Add(this);
            }

            if (worldPositionStays) {
                position = worldPos;
                rotation = worldRot;
                if (newParent != null) {
                    Vector3 ps = newParent.lossyScale;
                    m_localScale = new Vector3(ps.x == 0f ? m_localScale.x : worldScale.x / ps.x,
                                               ps.y == 0f ? m_localScale.y : worldScale.y / ps.y,
                                               ps.z == 0f ? m_localScale.z : worldScale.z / ps.z);
                } else {
                    m_localScale = worldScale;
                }
            }
            if (m_gameObject != null && m_gameObject.activeInHierarchy != wasActive) {
                Engine.RefreshHierarchy(m_gameObject);
            }
        }

        public Transform root
        {
            get {
                Transform t = this;
                while (t.m_parent != null) {
                    t = t.m_parent;
                }
                return t;
            }
        }

        public int childCount { get { return m_children.Count; } }

        /// <summary>
        /// An index out of range throws the List's ArgumentOutOfRangeException in this stub, where
        /// Unity throws a UnityException for a child out of bounds.
        /// </summary>
        public Transform GetChild(int index) { return m_children[index]; }

        public bool IsChildOf(Transform parent)
        {
            for (Transform t = this; t != null; t = t.m_parent) {
                if (ReferenceEquals(t, parent)) {
                    return true;
                }
            }
            return false;
        }

        public void DetachChildren()
        {
            foreach (Transform c in m_children.ToArray()) {
                c.parent = null;
            }
        }

        // Path of child names separated by '/'; inactive children are found too (as in Unity).
        public Transform Find(string name)
        {
            if (name == null) {
                return null;
            }
            Transform cur = this;
            foreach (string part in name.Split('/')) {
                if (part.Length == 0) {
                    continue;
                }
                Transform next = null;
                foreach (Transform c in cur.m_children) {
                    if (c.name == part) {
                        next = c;
                        break;
                    }
                }
                if (next == null) {
                    return null;
                }
                cur = next;
            }
            return cur;
        }

        public Transform FindChild(string name) { return Find(name); }

        public IEnumerator GetEnumerator()
        {
            for (int i = 0; i < m_children.Count; ++i) {
                yield return m_children[i];
            }
        }

        // ---- helpers for GameObject ----

        internal Component FindInChildren(Type type)
        {
            if (!m_gameObject.activeInHierarchy) {
                return null;
            }
            Component c = m_gameObject.GetComponent(type);
            if (c != null) {
                return c;
            }
            foreach (Transform child in m_children) {
                c = child.FindInChildren(type);
                if (c != null) {
                    return c;
                }
            }
            return null;
        }

        internal void CollectInChildren(Type type, bool includeInactive, List<Component> result)
        {
            if (!includeInactive && !m_gameObject.activeInHierarchy) {
                return;
            }
            result.AddRange(m_gameObject.GetComponents(type));
            foreach (Transform child in m_children) {
                child.CollectInChildren(type, includeInactive, result);
            }
        }

        // This object and all below it, depth first.
        internal void CollectObjects(List<GameObject> result, bool includeInactive)
        {
            if (!includeInactive && !m_gameObject.activeInHierarchy) {
                return;
            }
            result.Add(m_gameObject);
            foreach (Transform child in m_children) {
                child.CollectObjects(result, includeInactive);
            }
        }
    }
}
