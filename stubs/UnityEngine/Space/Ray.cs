// Stand-in for UnityEngine's Ray, RaycastHit and Plane (Unity engine): a half-line, what a ray cast hit, and an infinite plane.
using System;

namespace UnityEngine
{
    public partial struct Ray
    {
        internal Vector3 origin;
        internal Vector3 direction;

        internal Ray(Vector3 origin, Vector3 direction)
        {
            this.origin = origin;
            this.direction = direction.normalized;
        }

        internal Vector3 GetPoint(float distance)
        {
            return origin + direction * distance;
        }
    }

    public partial struct RaycastHit
    {
        public Collider collider;
        public Vector3 point;
    }

    public partial struct Plane
    {
        internal Vector3 normal;
        internal float distance;

        public Plane(Vector3 inNormal, float d)
        {
            normal = inNormal.normalized;
            distance = d;
        }

        internal Plane(Vector3 inNormal, Vector3 inPoint)
        {
            normal = inNormal.normalized;
            distance = -Vector3.Dot(normal, inPoint);
        }

        // Distance along the ray to the plane; false when parallel or behind the origin.
        internal bool Raycast(Ray ray, out float enter)
        {
            float vdot = Vector3.Dot(ray.direction, normal);
            float ndot = -Vector3.Dot(ray.origin, normal) - distance;
            if (Math.Abs(vdot) < 1E-06f)
            {
                enter = 0f;
                return false;
            }
            enter = ndot / vdot;
            return enter > 0f;
        }
    }
}
