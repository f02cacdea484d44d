// Stand-in for UnityEngine.UI's Selectable and Button (not the real engine): an interactable flag.
namespace UnityEngine.UI
{
    public class Selectable : MonoBehaviour
    {
        public bool interactable { get; set; } = true;
    }

    public class Button : Selectable
    {
    }
}
