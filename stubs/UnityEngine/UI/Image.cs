// Stand-in for UnityEngine.UI's Image (not the real engine): keeps the sprite, colour and fill; nothing is drawn.
namespace UnityEngine.UI
{
    public class Image : MonoBehaviour
    {
        public Sprite sprite { get; set; }
        public Color color { get; set; } = new Color(1f, 1f, 1f, 1f);
        public float fillAmount { get; set; } = 1f;
    }
}
