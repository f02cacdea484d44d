// Stand-in for UnityEngine's TrailRenderer (not the real engine): a Renderer that draws nothing.
namespace UnityEngine
{
    public sealed class TrailRenderer : Renderer
    {
    }
}
