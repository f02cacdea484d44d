// Stand-in for the ARCore SDK's trackables (not the real SDK): Trackable, TrackedPlane (a rectangle the host places), Anchor, TrackingState.
using UnityEngine;

namespace GoogleARCore
{
    public enum TrackingState
    {
        Tracking = 0,
        Paused = 1
    }

    public abstract class Trackable
    {
        public virtual TrackingState TrackingState { get; set; } = TrackingState.Tracking;

        // A new GameObject with an Anchor at the pose.
        public virtual Anchor CreateAnchor(Pose pose)
        {
            var go = new GameObject("Anchor");
            go.transform.position = pose.position;
            go.transform.rotation = pose.rotation;
            Anchor anchor = go.AddComponent<Anchor>();
            anchor.Trackable = this;
            return anchor;
        }
    }

    // A detected plane: a rectangle ExtentX by ExtentZ centred on CenterPose, its normal the pose's up.
    // The host makes planes and lists them in Session.HostPlanes.
    public class TrackedPlane : Trackable
    {
        public Pose CenterPose { get; set; }
        public float ExtentX { get; set; }
        public float ExtentZ { get; set; }

        public TrackedPlane(Pose centerPose, float extentX, float extentZ)
        {
            CenterPose = centerPose;
            ExtentX = extentX;
            ExtentZ = extentZ;
        }

        // The point's offset from the centre in the plane's own axes.
        internal Vector3 ToLocal(Vector3 worldPoint)
        {
            return Quaternion.Inverse(CenterPose.rotation) * (worldPoint - CenterPose.position);
        }
    }

    public class Anchor : MonoBehaviour
    {
        // The trackable it was made on.
        public Trackable Trackable { get; internal set; }
    }
}
