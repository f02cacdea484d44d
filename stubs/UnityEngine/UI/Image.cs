// Stand-in for UnityEngine.UI's Image (not the real engine): a UI component; nothing is drawn.
namespace UnityEngine.UI
{
    public class Image : MonoBehaviour
    {
    }
}
