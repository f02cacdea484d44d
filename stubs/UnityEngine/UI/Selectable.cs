// Stand-in for UnityEngine.UI's Selectable and Button (not the real engine): an interactable flag, and a click event the host can fire with Press().
using UnityEngine.Events;

namespace UnityEngine.UI
{
    public class Selectable : MonoBehaviour
    {
        public bool interactable { get; set; } = true;

        // Whether the user can use it now: interactable, enabled and active.
        public bool IsInteractable() => interactable && isActiveAndEnabled;
    }

    public class Button : Selectable
    {
        public UnityEvent onClick { get; set; } = new UnityEvent();

        // A user click: raises onClick only while the button can be used, as the UI does.
        public void Press()
        {
            if (IsInteractable())
                onClick.Invoke();
        }
    }
}
