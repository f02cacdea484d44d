// Stand-in for UnityEngine's Pose (not the real engine): a position and a rotation (the AR plane and hit pose).
using System;

namespace UnityEngine
{
    [Serializable]
    public struct Pose
    {
        public Vector3 position;
        public Quaternion rotation;

        public Pose(Vector3 position, Quaternion rotation)
        {
            this.position = position;
            this.rotation = rotation;
        }

        public override string ToString() { return "(" + position + ", " + rotation + ")"; }
    }
}
