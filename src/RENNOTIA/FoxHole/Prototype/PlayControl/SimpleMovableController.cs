/*
 * Ties this object's position to a holder transform. ClickChanged from the PointerInteractable
 * drives it: a press takes the input pointer as holder and records the current offset. LateUpdate
 * then places the object at holder position plus offset each frame, until a release,
 * DetachIfAttached or disabling clears the holder.
 */
using UnityEngine;
using RENNOTIA.Core;
using RENNOTIA.BriviRex.Pointer;
using RENNOTIA.BriviRex.Prototype.Pointer;

namespace RENNOTIA.FoxHole.Prototype.PlayControl
{
    /// <summary>
    /// Lets the pointer pick up and drag this object: pressing its PointerInteractable attaches it
    /// to the input pointer, keeping the offset it had; releasing or DetachIfAttached drops it.
    /// </summary>
    public class SimpleMovableController : MonoBehaviour
    {
        private Transform _holder;
        private Vector3 _offset;
        private PointerInteractable _interactable;

        private void OnEnable()
        {
            _interactable = GetComponent<PointerInteractable>();
            if (_interactable != null)
            {
                // The event field may be unset on the component, so one is made before
                // subscribing.
                if (_interactable.ClickChanged == null)
                {
                    _interactable.ClickChanged = new UnityBoolEvent();
                }
                _interactable.ClickChanged.AddListener(OnClickChanged);
            }
        }

        private void OnDisable()
        {
            if (_interactable != null && _interactable.ClickChanged != null)
            {
                _interactable.ClickChanged.RemoveListener(OnClickChanged);
            }
            // Clearing the holder here keeps a re-enabled object from snapping back to a pointer
            // it was following.
            DetachIfAttached();
        }

        private void OnClickChanged(bool down)
        {
            if (down && InputController.Instance != null && InputController.Instance.Pointer != null)
            {
                Attach(InputController.Instance.Pointer.transform);
            }
            else if (!down)
            {
                DetachIfAttached();
            }
        }

        public void Attach(Transform holder)
        {
            _holder = holder;
            // Example: an object at (2,0,0) with the pointer at (1,0,0) gives an offset of
            // (1,0,0), so the object stays one unit to the pointer's right as it moves.
            _offset = transform.position - holder.position;
        }

        public void DetachIfAttached()
        {
            _holder = null;
        }

        private void LateUpdate()
        {
            if (_holder != null)
            {
                transform.position = _holder.position + _offset;
            }
        }
    }
}
