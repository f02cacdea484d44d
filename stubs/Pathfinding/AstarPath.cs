// Stand-in for the pathfinding package's AstarPath and Seeker (global namespace; not the real package): no graphs are built; scans are counted and the graph bounds of each scan recorded.
using System.Collections.Generic;
using Pathfinding;
using UnityEngine;

public class AstarPath : MonoBehaviour
{
    // The scene's pathfinding object (set when it wakes).
    public static AstarPath active;

    public AstarData astarData = new AstarData();

    // How many scans ran, and the recast graph's forced bounds at the last one.
    public int scanCount;
    public Bounds lastScanBounds;

    private void Awake()
    {
        active = this;
    }

    private void OnDestroy()
    {
        if (active == this)
            active = null;
    }

    public void Scan()
    {
        RecastGraph graph = astarData.recastGraph;
        lastScanBounds = new Bounds(graph.forcedBoundsCenter, graph.forcedBoundsSize);
        scanCount++;
    }

    // The scan spread over several steps (e.g. one per frame in a coroutine): yields the progress
    // (0..1) and finishes with the scan itself.
    public IEnumerable<float> ScanAsync()
    {
        for (int step = 0; step < 4; step++)
            yield return step / 4f;
        Scan();
        yield return 1f;
    }
}

public class Seeker : MonoBehaviour
{
}
