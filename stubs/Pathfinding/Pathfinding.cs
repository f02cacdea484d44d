// Stand-in for the pathfinding package's Pathfinding namespace (not the real package): AstarData, RecastGraph and the path modifier / RVO components, which only hold their settings.
using System;
using UnityEngine;

namespace Pathfinding
{
    [Serializable]
    public class AstarData
    {
        public RecastGraph recastGraph = new RecastGraph();
    }

    [Serializable]
    public class RecastGraph
    {
        public Vector3 forcedBoundsCenter;
        public Vector3 forcedBoundsSize = new Vector3(100f, 40f, 100f);
    }

    public class RaycastModifier : MonoBehaviour
    {
    }

    public class SimpleSmoothModifier : MonoBehaviour
    {
    }
}

namespace Pathfinding.RVO
{
    public class RVOController : MonoBehaviour
    {
    }
}
