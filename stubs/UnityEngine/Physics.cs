// Stand-in for UnityEngine's Physics, Ray, RaycastHit, LayerMask and QueryTriggerInteraction (not the real engine):
// raycasts against the world bounds of enabled colliders on active objects; no simulation.
using System;

namespace UnityEngine
{
    public enum QueryTriggerInteraction
    {
        UseGlobal = 0,
        Ignore = 1
    }

    public struct LayerMask
    {
        private int _mask;

        public int value
        {
            get { return _mask; }
            set { _mask = value; }
        }

        public static implicit operator int(LayerMask mask)
        {
            return mask._mask;
        }
    }

    public struct Ray
    {
        private Vector3 _origin;
        private Vector3 _direction;

        public Ray(Vector3 origin, Vector3 direction)
        {
            _origin = origin;
            _direction = direction.normalized;
        }

        public Vector3 origin
        {
            get { return _origin; }
            set { _origin = value; }
        }

        public Vector3 direction
        {
            get { return _direction; }
            set { _direction = value.normalized; }
        }

        public Vector3 GetPoint(float distance)
        {
            return _origin + _direction * distance;
        }

        public override string ToString()
        {
            return "Origin: " + _origin + ", Dir: " + _direction;
        }
    }

    public struct RaycastHit
    {
        internal Collider _collider;

        public Vector3 point { get; set; }
        public Vector3 normal { get; set; }

        public Collider collider
        {
            get { return _collider; }
        }

        public Transform transform
        {
            get
            {
                if (_collider == null)
                {
                    return null;
                }
                Rigidbody body = _collider.attachedRigidbody;
                return body != null ? body.transform : _collider.transform;
            }
        }
    }

    public class Physics
    {
        public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance, int layerMask)
        {
            return Raycast(new Ray(origin, direction), out hitInfo, maxDistance, layerMask, QueryTriggerInteraction.UseGlobal);
        }

        // The nearest hit along the ray among enabled colliders on active objects whose layer is in the mask; triggers
        // count unless Ignore is asked. A ray starting inside a collider does not hit that collider.
        public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance, int layerMask, QueryTriggerInteraction queryTriggerInteraction)
        {
            hitInfo = default(RaycastHit);
            float best = maxDistance;
            bool found = false;
            foreach (GameObject go in EngineHost.AllGameObjects())
            {
                if ((layerMask & (1 << go.layer)) == 0 || !go.activeInHierarchy)
                {
                    continue;
                }
                foreach (Collider c in go.GetComponents<Collider>())
                {
                    if (!c.enabled || c.isTrigger && queryTriggerInteraction == QueryTriggerInteraction.Ignore)
                    {
                        continue;
                    }
                    if (IntersectBox(ray, c.bounds, out float distance, out Vector3 normal) && distance <= best)
                    {
                        best = distance;
                        found = true;
                        hitInfo = new RaycastHit { _collider = c, point = ray.GetPoint(distance), normal = normal };
                    }
                }
            }
            return found;
        }

        // Slab test of a ray against an axis-aligned box; the normal is that of the face the ray enters through.
        private static bool IntersectBox(Ray ray, Bounds box, out float distance, out Vector3 normal)
        {
            distance = 0f;
            normal = Vector3.zero;
            Vector3 min = box.center - box.extents;
            Vector3 max = box.center + box.extents;
            float enter = float.NegativeInfinity;
            float exit = float.PositiveInfinity;
            int enterAxis = -1;
            for (int axis = 0; axis < 3; axis++)
            {
                float o = ray.origin[axis];
                float d = ray.direction[axis];
                if (Math.Abs(d) < 1e-9f)
                {
                    if (o < min[axis] || o > max[axis])
                    {
                        return false;
                    }
                    continue;
                }
                float t1 = (min[axis] - o) / d;
                float t2 = (max[axis] - o) / d;
                if (t1 > t2)
                {
                    float swap = t1;
                    t1 = t2;
                    t2 = swap;
                }
                if (t1 > enter)
                {
                    enter = t1;
                    enterAxis = axis;
                }
                exit = Math.Min(exit, t2);
            }
            if (enterAxis < 0 || enter > exit || enter < 0f)
            {
                return false;
            }
            distance = enter;
            Vector3 n = Vector3.zero;
            n[enterAxis] = ray.direction[enterAxis] > 0f ? -1f : 1f;
            normal = n;
            return true;
        }
    }
}
