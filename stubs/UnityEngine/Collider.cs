// Stand-in for Unity: colliders as boxes for hit tests (BoxCollider; MeshCollider uses its mesh's box).
using System;

namespace UnityEngine
{
    public class Collider : Component
    {
        bool m_enabled = true;

        public bool enabled
        {
            get { return m_enabled; }
            set { m_enabled = value; }
        }

        public bool isTrigger { get; set; }

        // The box in the object's local space.
        internal virtual void GetLocalBox(out Vector3 center, out Vector3 size)
        {
            center = Vector3.zero;
            size = Vector3.zero;
        }

        // The world-space box around the collider.
        public Bounds bounds
        {
            get {
                Vector3 center, size;
                GetLocalBox(out center, out size);
                Transform t = transform;
                Vector3 h = size * 0.5f;
                Vector3 min = Vector3.zero, max = Vector3.zero;
                bool first = true;
                for (int i = 0; i < 8; ++i) {
                    Vector3 corner = new Vector3(center.x + ((i & 1) == 0 ? -h.x : h.x),
                                                 center.y + ((i & 2) == 0 ? -h.y : h.y),
                                                 center.z + ((i & 4) == 0 ? -h.z : h.z));
                    Vector3 w = t.TransformPoint(corner);
                    if (first) {
                        min = max = w;
                        first = false;
                    } else {
                        min = Vector3.Min(min, w);
                        max = Vector3.Max(max, w);
                    }
                }
                Bounds b = new Bounds();
                b.SetMinMax(min, max);
                return b;
            }
        }

        // The ray against the box, in the object's local space (so rotation and scale count); edges hit.
        public bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance)
        {
            hitInfo = new RaycastHit();
            if (!enabled || m_gameObject == null || !m_gameObject.activeInHierarchy) {
                return false;
            }
            Vector3 center, size;
            GetLocalBox(out center, out size);
            Transform t = transform;
            Vector3 o = t.InverseTransformPoint(ray.origin);
            Vector3 far = t.InverseTransformPoint(ray.origin + ray.direction);
            Vector3 d = far - o;   // local direction per world unit of distance
            Vector3 min = center - size * 0.5f;
            Vector3 max = center + size * 0.5f;

            float tMin = float.NegativeInfinity, tMax = float.PositiveInfinity;
            int axisHit = -1;
            for (int a = 0; a < 3; ++a) {
                float oa = o[a], da = d[a], lo = min[a], hi = max[a];
                if (Math.Abs(da) < 1e-12f) {
                    // a box with no extent across the ray (size zero) is never hit
                    if (hi <= lo || oa < lo - 1e-4f || oa > hi + 1e-4f) {
                        return false;
                    }
                    continue;
                }
                float t1 = (lo - oa) / da, t2 = (hi - oa) / da;
                if (t1 > t2) {
                    float tmp = t1; t1 = t2; t2 = tmp;
                }
                if (t1 > tMin) {
                    tMin = t1;
                    axisHit = a;
                }
                if (t2 < tMax) {
                    tMax = t2;
                }
                if (tMin > tMax + 1e-4f) {
                    return false;
                }
            }
            if (tMax < 0f) {
                return false;
            }
            float dist = tMin < 0f ? 0f : tMin;
            if (dist > maxDistance) {
                return false;
            }
            hitInfo.m_Distance = dist;
            hitInfo.m_Point = ray.GetPoint(dist);
            Vector3 n = Vector3.zero;
            if (axisHit >= 0) {
                n[axisHit] = d[axisHit] > 0 ? -1f : 1f;
            }
            hitInfo.m_Normal = t.TransformDirection(n);
            hitInfo.m_Collider = this;
            return true;
        }
    }

    public class BoxCollider : Collider
    {
        public Vector3 center { get; set; } = Vector3.zero;
        public Vector3 size { get; set; } = Vector3.one;

        internal override void GetLocalBox(out Vector3 c, out Vector3 s)
        {
            c = center;
            s = size;
        }

        // Unity fits a new box collider to the object's mesh, when it has one.
        internal void FitToMesh()
        {
            MeshFilter mf = m_gameObject.GetComponent<MeshFilter>();
            Mesh mesh = mf == null ? null : mf.sharedMesh;
            if (mesh != null && mesh.bounds.size != Vector3.zero) {
                center = mesh.bounds.center;
                size = mesh.bounds.size;
            }
        }
    }

    public class MeshCollider : Collider
    {
        public Mesh sharedMesh { get; set; }
        public bool convex { get; set; }

        // The box around its mesh (or the MeshFilter's), else around the renderer.
        internal override void GetLocalBox(out Vector3 c, out Vector3 s)
        {
            // This stub hit-tests a mesh collider only against the box around the mesh, and convex
            // is never read. Unity tests the mesh's triangles (or its convex hull), so here points
            // inside the box but off the mesh still hit.
            Mesh mesh = sharedMesh;
            if (mesh == null) {
                MeshFilter mf = m_gameObject.GetComponent<MeshFilter>();
                mesh = mf == null ? null : mf.sharedMesh;
            }
            if (mesh != null) {
                c = mesh.bounds.center;
                s = mesh.bounds.size;
                return;
            }
            // With no mesh, this stub falls back to the renderer's box, scaled back into local
            // space. Unity's mesh collider without a mesh hits nothing.
            Renderer r = m_gameObject.GetComponent<Renderer>();
            if (r != null) {
                Bounds b = r.bounds;
                Vector3 ls = transform.lossyScale;
                c = transform.InverseTransformPoint(b.center);
                s = new Vector3(ls.x == 0f ? 0f : b.size.x / Math.Abs(ls.x),
                                ls.y == 0f ? 0f : b.size.y / Math.Abs(ls.y),
                                ls.z == 0f ? 0f : b.size.z / Math.Abs(ls.z));
                return;
            }
            c = Vector3.zero;
            s = Vector3.zero;
        }
    }
}
