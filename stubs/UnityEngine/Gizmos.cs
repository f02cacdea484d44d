// Stand-in for UnityEngine's Gizmos (not the real engine): keeps the colour; the shapes are not drawn (there is no scene view).
namespace UnityEngine
{
    public sealed class Gizmos
    {
        public static Color color { get; set; } = new Color(1f, 1f, 1f, 1f);

        public static void DrawCube(Vector3 center, Vector3 size) { }
        public static void DrawWireCube(Vector3 center, Vector3 size) { }
        public static void DrawSphere(Vector3 center, float radius) { }
        public static void DrawLine(Vector3 from, Vector3 to) { }
    }
}
