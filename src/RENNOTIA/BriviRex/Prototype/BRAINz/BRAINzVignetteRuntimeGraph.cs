// Plain stand-in (not the real BRAINz AI): an agent's action graph is a VignetteRuntimeGraph
// with a Priority; a negative Priority marks a graph that yields to the agent's next one.
using RENNOTIA.Vignettitor.VignetteData;

namespace RENNOTIA.BriviRex.Prototype.BRAINz
{
    public class BRAINzVignetteRuntimeGraph : VignetteRuntimeGraph
    {
        public BRAINzVignetteRuntimeGraph(VignetteNode entry, int priority) : base(entry)
        {
            Priority = priority;
        }

        public int Priority { get; private set; }
    }
}
