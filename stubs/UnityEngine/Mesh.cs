// Stand-in for UnityEngine's Mesh (not the real engine): only its local-space bounds are kept.
namespace UnityEngine
{
    public sealed class Mesh : Object
    {
        public Bounds bounds { get; set; }
    }
}
