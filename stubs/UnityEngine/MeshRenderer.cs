// Stand-in for UnityEngine's MeshRenderer (not the real engine): a Renderer whose bounds come from the MeshFilter beside it.
namespace UnityEngine
{
    public class MeshRenderer : Renderer
    {
        internal override Mesh LocalMesh()
        {
            MeshFilter filter = GetComponent<MeshFilter>();
            return filter != null ? filter.sharedMesh : null;
        }
    }
}
