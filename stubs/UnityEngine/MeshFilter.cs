// Stand-in for UnityEngine's MeshFilter (not the real engine): holds the mesh of its GameObject.
namespace UnityEngine
{
    public sealed class MeshFilter : Component
    {
        private Mesh _mesh;
        private bool _instanced;

        public Mesh sharedMesh
        {
            get { return _mesh; }
            set { _mesh = value; _instanced = false; }
        }

        // Like the engine: the first read copies the shared mesh into this filter's own instance.
        public Mesh mesh
        {
            get
            {
                if (_mesh != null && !_instanced)
                {
                    _mesh = new Mesh { name = _mesh.name + " Instance", bounds = _mesh.bounds };
                    _instanced = true;
                }
                return _mesh;
            }
            set { _mesh = value; _instanced = true; }
        }
    }
}
