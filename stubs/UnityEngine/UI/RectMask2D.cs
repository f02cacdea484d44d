// Stand-in for UnityEngine.UI's RectMask2D (not the real engine): a UI mask component that only keeps its enabled state.
namespace UnityEngine.UI
{
    public class RectMask2D : MonoBehaviour
    {
    }
}
