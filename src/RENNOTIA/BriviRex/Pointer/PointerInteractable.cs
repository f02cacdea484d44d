namespace RENNOTIA.BriviRex.Pointer
{
    using global::Assets.Code.Prototype.Pointer;
    using RENNOTIA.Core;
    using RENNOTIA.BriviRex.Prototype.Pointer;
    using UnityEngine;
    using UnityEngine.Events;

    /// <summary>
    /// Unity events that pass the Pointer's reference.
    /// </summary>
    [System.Serializable]
    public class PointerInteractableUnityEvent : UnityEvent<PointerInteractable> { }

    /// <summary>
    /// Represents any object that can be interacted with.
    /// </summary>
    public class PointerInteractable : MonoBehaviour
    {
        /// <summary>
        /// Unity Event invoked when the hover state changes.
        /// </summary>
        public UnityBoolEvent HoverChanged;

        /// <summary>
        /// Unity Event invoked when the object is clicked down / up.
        /// </summary>
        public UnityBoolEvent ClickChanged;

        UnityEvent _primaryButtonPressed;
        UnityEvent _paintBrickEvent;
        public TouchChangedUnityEvent TouchChanged;
        public PointerInteractableUnityEvent FullClick;

        /// <summary>
        /// Is the object currently being hovered over.
        /// </summary>
        public bool IsHovered;

        /// <summary>
        /// Where was the last hit on the pointer ray cast region.
        /// </summary>
        private Vector3 _pointerHitPosition;

        protected bool _isClicked;

        private HoverCursor[] Cursors = new HoverCursor[0];

        private void OnEnable()
        {
            // Cursors are gathered on enable, including inactive ones, since SetHover turns them
            // on and off.
            Cursors = GetComponentsInChildren<HoverCursor>(true);

            if (_primaryButtonPressed == null)
            {
                _primaryButtonPressed = new UnityEvent();
                _primaryButtonPressed.AddListener(OnPrimaryButtonPressed);
            }

            if (_paintBrickEvent == null)
            {
                _paintBrickEvent = new UnityEvent();
                _paintBrickEvent.AddListener(OnPaintButtonPressed);
            }

            // Registered on each enable and unregistered on each disable, so this object only gets
            // button events while active.
            Assets.Code.Prototype.Tango.UI.UIConfig.Instance.ActionButtonPressedEvent.RegisterEvent(_primaryButtonPressed);
            Assets.Code.Prototype.Tango.UI.UIConfig.Instance.PaintBrickPressedEvent.RegisterEvent(_paintBrickEvent);
        }

        /// <summary>
        /// Get the point of contact on the interactable object.
        /// </summary>
        /// <returns></returns>
        public Vector3 GetLastHitPosition()
        {
            return _pointerHitPosition;
        }
        private void OnDisable()
        {
            Assets.Code.Prototype.Tango.UI.UIConfig.Instance.ActionButtonPressedEvent.UnregisterEvent(_primaryButtonPressed);
            Assets.Code.Prototype.Tango.UI.UIConfig.Instance.PaintBrickPressedEvent.UnregisterEvent(_paintBrickEvent);

            // Disabling while hovered or pressed sends the release events, so listeners are not
            // left in a hovered or pressed state.
            if (IsHovered) SetHover(false);
            if (_isClicked) SetClickInternal(false, false);
        }

        /// <summary>
        /// Set the position on the object that was hit.
        /// </summary>
        /// <param name="point"></param>
        /// <param name="normal"></param>
        public void SetHitPoint(Vector3 point, Vector3 normal)
        {
            _pointerHitPosition = point;
            for (int i = 0; i < Cursors.Length; i++)
            {
                Cursors[i].transform.position = _pointerHitPosition;
                // Each cursor's up axis is set to the surface normal, so cursors lie flat on the
                // hit face.
                Cursors[i].transform.up = normal;
            }
        }

        /// <summary>
        /// Called when the object is being dragged.
        /// </summary>
        /// <param name="pointer"></param>
        /// <param name="lastHit"></param>
        public virtual void OnInteractDelta(InteractionPointer pointer, RaycastHit lastHit)
        {
        }

        public virtual void OnInteractDelta(InputController pointer, RaycastHit lastHit)
        {
        }

        /// <summary>
        /// Called when the pointer's hover state changes.
        /// </summary>
        /// <param name="hover"></param>
        public virtual void SetHover(bool hover)
        {
            // Cursors and HoverChanged only change on a real state change, so repeated calls are
            // harmless.
            if (IsHovered != hover)
            {
                for (int i = 0; i < Cursors.Length; i++)
                {
                    Cursors[i].gameObject.SetActive(hover);
                }
                IsHovered = hover;
                if (HoverChanged != null) HoverChanged.Invoke(hover);
            }
        }

        /// <summary>
        /// Called to set the down or up click state.
        /// </summary>
        /// <param name="down"></param>
        /// <param name="same"></param>
        /// <param name="pointer"></param>
        public void SetClick(bool down, bool same, InteractionPointer pointer)
        {
            SetClickInternal(down, same);
        }

        public void SetClick(bool down, bool same, InputController controller)
        {
            SetClickInternal(down, same);
        }

        /// <summary>
        /// ClickChanged fires on every call, even a repeated one; FullClick fires only on a
        /// down-to-up change with same set.
        /// </summary>
        protected virtual void SetClickInternal(bool down, bool same)
        {
            if (ClickChanged != null) ClickChanged.Invoke(down);
            // FullClick needs a recorded down first; an up without one, such as after a disable,
            // never makes a full click.
            if (_isClicked && !down && same && FullClick != null)
            {
                FullClick.Invoke(this);
            }
            _isClicked = down;
        }

        public void SetTouch(bool down, InputController inputController)
        {
            if (TouchChanged != null)
                TouchChanged.Invoke(down, inputController.TouchVec);
        }

        public virtual void OnTouchUpdate(Vector2 touchVec, Vector2 touchVecDelta, InputController inputController)
        {
        }

        protected virtual void OnPrimaryButtonPressed()
        {
        }

        protected virtual void OnPaintButtonPressed()
        {
        }

        public virtual void Drop()
        {
        }
    }
}
