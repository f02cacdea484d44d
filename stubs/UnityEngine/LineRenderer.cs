// Stand-in for UnityEngine's LineRenderer (not the real engine): keeps the line's points; nothing is drawn.
namespace UnityEngine
{
    public sealed class LineRenderer : Renderer
    {
        private Vector3[] _positions = new Vector3[0];

        // Takes as many points as the array holds, as SetPositions callers in the game expect.
        public void SetPositions(Vector3[] positions)
        {
            _positions = (Vector3[])positions.Clone();
        }

        public Vector3 GetPosition(int index) => _positions[index];
    }
}
