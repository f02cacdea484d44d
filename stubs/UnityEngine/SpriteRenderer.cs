// Stand-in for UnityEngine's SpriteRenderer (not the real engine): keeps the sprite it shows.
namespace UnityEngine
{
    public sealed class SpriteRenderer : Renderer
    {
        public Sprite sprite { get; set; }
    }
}
