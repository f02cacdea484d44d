// Stand-in for UnityEngine's Plane (not the real engine): infinite plane (unit normal, distance from origin) with ray casting.
namespace UnityEngine
{
    public struct Plane
    {
        private Vector3 _normal;
        private float _distance;

        public Plane(Vector3 inNormal, Vector3 inPoint)
        {
            _normal = Vector3.Normalize(inNormal);
            _distance = -Vector3.Dot(_normal, inPoint);
        }

        // enter is the distance along the ray to the plane; false when parallel or when the plane is behind the ray
        // (then enter is the negative distance, or 0 when parallel).
        public bool Raycast(Ray ray, out float enter)
        {
            float vdot = Vector3.Dot(ray.direction, _normal);
            float ndot = -Vector3.Dot(ray.origin, _normal) - _distance;
            if (Mathf.Approximately(vdot, 0f))
            {
                enter = 0f;
                return false;
            }
            enter = ndot / vdot;
            return enter > 0f;
        }

        public override string ToString() { return "(normal:" + _normal + ", distance:" + _distance.ToString("F1", System.Globalization.CultureInfo.InvariantCulture) + ")"; }
    }
}
