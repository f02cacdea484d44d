/*
 * Turns the first finger on the touch screen into touch and click calls on InputController. Each
 * frame it compares the current touch with the previous frame's to find the press, hold and
 * release edges.
 */
using RENNOTIA.BriviRex.Pointer;
using RENNOTIA.BriviRex.Prototype.Pointer;
using UnityEngine;

namespace RENNOTIA.BriviRex.Assets.Code.Prototype.Tango
{
    /// <summary>
    /// Touch-screen input: a finger on the screen is a touch and a click of InputController, so it
    /// presses what the pointer is on; that object is CurrentInteractable until the finger lifts.
    /// </summary>
    public class TangoInputListener : MonoBehaviour
    {
        public static TangoInputListener Instance { get; private set; }

        public PointerInteractable CurrentInteractable { get; private set; }

        /// <summary>
        /// Whether a finger was down at the previous Update; compared with the current touch to
        /// find edges.
        /// </summary>
        private bool _touching;

        private void Awake()
        {
            Instance = this;
        }

        private void OnDestroy()
        {
            if (Instance == this)
            {
                Instance = null;
            }
        }

        private void Update()
        {
            InputController input = InputController.Instance;
            bool touching = Input.touchCount > 0;
            // While input is missing or inactive the state resets, so the first touch after
            // reactivation counts as a fresh press.
            if (input == null || !input.IsActive)
            {
                _touching = false;
                CurrentInteractable = null;
                return;
            }

            // With no finger down, InputController's last TouchVec is kept and used for the
            // release call.
            Vector2 touchVec = input.TouchVec;
            if (touching)
            {
                Vector2 position = Input.GetTouch(0).position;
                // Pixels become 0 to 1 screen fractions; Mathf.Max avoids dividing by zero. For
                // example, (540, 960) on a 1080 by 1920 screen gives (0.5, 0.5).
                touchVec = new Vector2(position.x / Mathf.Max(1, Screen.width), position.y / Mathf.Max(1, Screen.height));
            }

            if (touching && !_touching)
            {
                // On the press edge, touch is set before the click, then PressedObject is read as
                // the interactable held until release.
                input.SetTouch(true, touchVec);
                input.SetClick(true);
                CurrentInteractable = input.PressedObject;
            }
            else if (touching)
            {
                input.SetTouch(true, touchVec);
            }
            else if (_touching)
            {
                // On release, the click is cleared before the touch.
                input.SetClick(false);
                input.SetTouch(false, touchVec);
                CurrentInteractable = null;
            }
            _touching = touching;
        }
    }
}
