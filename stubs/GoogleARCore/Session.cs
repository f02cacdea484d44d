// Stand-in for the ARCore SDK's Session, Frame and hit types (not the real SDK): the planes are the ones the host lists in Session.HostPlanes; Frame.Raycast intersects the main camera's ray with them.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace GoogleARCore
{
    public enum TrackableQueryFilter
    {
        All = 0
    }

    [Flags]
    public enum TrackableHitFlags
    {
        None = 0,
        PlaneWithinPolygon = 1,
        PlaneWithinBounds = 2,
        PlaneWithinInfinity = 4
    }

    public struct TrackableHit
    {
        internal TrackableHit(Pose pose, float distance, TrackableHitFlags flags, Trackable trackable)
        {
            Pose = pose;
            Distance = distance;
            Flags = flags;
            Trackable = trackable;
        }

        public Pose Pose { get; }
        public float Distance { get; }
        public TrackableHitFlags Flags { get; }
        public Trackable Trackable { get; }
    }

    public static class Session
    {
        // The planes the device "detected": set by the host (cleared by EngineHost.Reset).
        public static readonly List<TrackedPlane> HostPlanes = new List<TrackedPlane>();

        public static void GetTrackables<T>(List<T> trackables, TrackableQueryFilter filter = TrackableQueryFilter.All) where T : Trackable
        {
            trackables.Clear();
            foreach (TrackedPlane plane in HostPlanes)
            {
                if (plane is T t)
                    trackables.Add(t);
            }
        }
    }

    public static class Frame
    {
        // Casts the main camera's ray through screen point (x, y) at the tracking planes and returns the
        // nearest hit the filter allows. The polygon of a stand-in plane is its bounding rectangle, so
        // PlaneWithinPolygon and PlaneWithinBounds accept the same points.
        public static bool Raycast(float x, float y, TrackableHitFlags filter, out TrackableHit hitResult)
        {
            hitResult = default(TrackableHit);
            Camera camera = Camera.main;
            if (camera == null)
                return false;
            Ray ray = camera.ScreenPointToRay(new Vector3(x, y, 0f));
            bool found = false;
            foreach (TrackedPlane plane in Session.HostPlanes)
            {
                if (plane.TrackingState != TrackingState.Tracking)
                    continue;
                var surface = new Plane(plane.CenterPose.rotation * Vector3.up, plane.CenterPose.position);
                if (!surface.Raycast(ray, out float distance) || found && distance >= hitResult.Distance)
                    continue;
                Vector3 point = ray.GetPoint(distance);
                Vector3 local = plane.ToLocal(point);
                bool inside = Math.Abs(local.x) <= plane.ExtentX / 2f && Math.Abs(local.z) <= plane.ExtentZ / 2f;
                TrackableHitFlags flags = inside ? filter & (TrackableHitFlags.PlaneWithinPolygon | TrackableHitFlags.PlaneWithinBounds) : TrackableHitFlags.None;
                flags |= filter & TrackableHitFlags.PlaneWithinInfinity;
                if (flags == TrackableHitFlags.None)
                    continue;
                hitResult = new TrackableHit(new Pose(point, plane.CenterPose.rotation), distance, flags, plane);
                found = true;
            }
            return found;
        }
    }
}
