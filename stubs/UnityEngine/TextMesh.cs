// Stand-in for UnityEngine's TextMesh (not the real engine): keeps the text it would show.
namespace UnityEngine
{
    public sealed class TextMesh : Component
    {
        public string text { get; set; } = "";
    }
}
