// Stand-in for UnityEngine's Collider, BoxCollider, SphereCollider, Rigidbody and Collision (not the real engine):
// shapes with world bounds for Physics.Raycast; collision messages are delivered by the host (EngineHost.SendMessage).
using System;

namespace UnityEngine
{
    public class Collider : Component
    {
        public bool enabled { get; set; } = true;

        public bool isTrigger { get; set; }

        // The Rigidbody on this object or the nearest parent that has one.
        public Rigidbody attachedRigidbody
        {
            get
            {
                for (Transform t = transform; t != null; t = t.parent)
                {
                    Rigidbody body = t.gameObject.GetComponent<Rigidbody>();
                    if (body != null)
                    {
                        return body;
                    }
                }
                return null;
            }
        }

        // The world-space axis-aligned box around the shape.
        public virtual Bounds bounds
        {
            get { return new Bounds(transform.position, Vector3.zero); }
        }

        internal static Bounds WorldBox(Transform t, Vector3 center, Vector3 size)
        {
            Vector3 half = size * 0.5f;
            Vector3 min = new Vector3(float.MaxValue, float.MaxValue, float.MaxValue);
            Vector3 max = -min;
            for (int i = 0; i < 8; i++)
            {
                Vector3 corner = center + new Vector3((i & 1) == 0 ? -half.x : half.x, (i & 2) == 0 ? -half.y : half.y, (i & 4) == 0 ? -half.z : half.z);
                Vector3 p = t.TransformPoint(corner);
                min = new Vector3(Math.Min(min.x, p.x), Math.Min(min.y, p.y), Math.Min(min.z, p.z));
                max = new Vector3(Math.Max(max.x, p.x), Math.Max(max.y, p.y), Math.Max(max.z, p.z));
            }
            return new Bounds((min + max) * 0.5f, max - min);
        }
    }

    public class BoxCollider : Collider
    {
        public Vector3 center { get; set; }

        public Vector3 size { get; set; } = Vector3.one;

        public override Bounds bounds
        {
            get { return WorldBox(transform, center, size); }
        }
    }

    public class SphereCollider : Collider
    {
        public Vector3 center { get; set; }

        public float radius { get; set; } = 0.5f;

        public override Bounds bounds
        {
            get
            {
                Vector3 s = transform.lossyScale;
                float r = radius * Math.Max(Math.Abs(s.x), Math.Max(Math.Abs(s.y), Math.Abs(s.z)));
                return new Bounds(transform.TransformPoint(center), new Vector3(r, r, r) * 2f);
            }
        }
    }

    /// <summary>
    /// Rigidbody has no members here, unlike Unity's, which carries mass, velocity, forces and
    /// constraints, so nothing in this stub moves objects by physics.
    /// </summary>
    public class Rigidbody : Component
    {
    }

    // What OnCollisionEnter receives: the other collider and its body.
    public class Collision
    {
        private readonly Collider _collider;

        public Collision(Collider other)
        {
            _collider = other;
        }

        /// <summary>
        /// Only rigidbody is offered here, while Unity's Collision also gives collider, gameObject,
        /// transform, contacts and relativeVelocity.
        /// </summary>
        public Rigidbody rigidbody
        {
            get { return _collider == null ? null : _collider.attachedRigidbody; }
        }
    }
}
