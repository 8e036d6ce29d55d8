// Stand-in for UnityEngine's Physics, Collider and BoxCollider (Unity engine): ray casts against box colliders through their transforms.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public static partial class Physics
    {
        // The nearest enabled collider on an active object that the ray enters within maxDistance.
        public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance)
        {
            hitInfo = new RaycastHit();
            float best = float.PositiveInfinity;
            Collider.all.RemoveAll(c => c.destroyed);
            foreach (Collider c in Collider.all)
            {
                // No layer is filtered here, unlike Unity, whose overload without a layer mask
                // skips objects on the Ignore Raycast layer.
                if (c.Live() && c.Intersect(ray, out float t) && t <= maxDistance && t < best)
                {
                    best = t;
                    hitInfo.collider = c;
                    hitInfo.point = ray.GetPoint(t);
                }
            }
            return hitInfo.collider is not null;
        }
    }

    public partial class Collider : Component
    {
        internal static readonly List<Collider> all = new List<Collider>();

        // Kept in serialised fields (as Unity's m_Enabled, m_Center, ...) so Instantiate copies them.
        [SerializeField] bool m_Enabled = true;

        public bool enabled { get { return m_Enabled; } set { m_Enabled = value; } }

        static Collider()
        {
            Engine.Resetting += () => all.Clear();
        }

        internal Collider()
        {
            all.Add(this);
        }

        internal bool Live()
        {
            return enabled && !destroyed && go != null && go.activeInHierarchy;
        }

        // Distance along the ray to where it enters this collider.
        internal virtual bool Intersect(Ray ray, out float distance)
        {
            // A collider that is not a BoxCollider is never hit in this stub, unlike Unity, where
            // every collider shape takes ray casts.
            distance = 0f;
            return false;
        }

        public bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance)
        {
            hitInfo = new RaycastHit();
            if (!Live() || !Intersect(ray, out float t) || t > maxDistance)
            {
                return false;
            }
            hitInfo.collider = this;
            hitInfo.point = ray.GetPoint(t);
            return true;
        }
    }

    public partial class BoxCollider : Collider
    {
        // In the collider's local space.
        [SerializeField] Vector3 m_Center;
        [SerializeField] Vector3 m_Size = Vector3.one;
        [SerializeField] bool m_IsTrigger;

        public Vector3 center { get { return m_Center; } set { m_Center = value; } }
        public Vector3 size { get { return m_Size; } set { m_Size = value; } }
        public bool isTrigger { get { return m_IsTrigger; } set { m_IsTrigger = value; } }

        internal BoxCollider()
        {
        }

        // Slab test in local space; the ray's parameter stays the world distance because the map is linear.
        internal override bool Intersect(Ray ray, out float distance)
        {
            distance = 0f;
            Matrix4x4 inv = transform.WorldToLocal();
            Vector3 o = inv.MultiplyPoint(ray.origin), d = inv.MultiplyVector(ray.direction);
            Vector3 c = center, h = size / 2f;
            float tMin = float.NegativeInfinity, tMax = float.PositiveInfinity;
            for (int i = 0; i < 3; i++)
            {
                float oi = i == 0 ? o.x : i == 1 ? o.y : o.z, di = i == 0 ? d.x : i == 1 ? d.y : d.z;
                float ci = i == 0 ? c.x : i == 1 ? c.y : c.z, hi = Math.Abs(i == 0 ? h.x : i == 1 ? h.y : h.z);
                float lo = ci - hi, hi2 = ci + hi;
                if (Math.Abs(di) < 1E-09f)
                {
                    if (oi < lo || oi > hi2)
                    {
                        return false;
                    }
                    continue;
                }
                float t1 = (lo - oi) / di, t2 = (hi2 - oi) / di;
                if (t1 > t2)
                {
                    (t1, t2) = (t2, t1);
                }
                tMin = Math.Max(tMin, t1);
                tMax = Math.Min(tMax, t2);
                if (tMin > tMax)
                {
                    return false;
                }
            }
            if (tMin < 0f)
            {
                return false;
            }
            distance = tMin;
            return true;
        }
    }
}
