using System;

namespace RENNOTIA.BriviRex.Pointer
{
    using UnityEngine;
    using RENNOTIA.BriviRex.Assets.Code.Prototype.Tango;

    /// <summary>
    /// Interaction pointer.
    /// </summary>
    public class InteractionPointer : MonoBehaviour
    {
        /// <summary>
        /// The layers to cast against to check for interactable objects.
        /// </summary>
        [Tooltip("The layers to cast against to check for interactable objects.")]
        public LayerMask RaycastMask;

        /// <summary>
        /// Renderer to draw the Line from the origin to the hit point.
        /// </summary>
        [Tooltip("Renderer to draw the Line from the origin to the hit point.")]
        public LineRenderer Pointer;

        /// <summary>
        /// Max distance to raycast to check for interactable objects.
        /// </summary>
        [Tooltip("Max distance to raycast to check for interactable objects.")]
        public float MaxDistance = 500f;

        /// <summary>
        /// Degrees needed to rotate the controller with the button down in order to trigger a drag operation.
        /// Does not effect touchpad.
        /// </summary>
        [Tooltip("Degrees needed to rotate the controller with the button down in order to trigger a drag operation.")]
        public float PointerSelectionThreshold = 3f;

        /// <summary>
        /// How fast a down and up must occur to register as a click.
        /// </summary>
        [Tooltip("How fast a down and up must occur to register as a click.")]
        public float ClickDuration = 0.25f;

        /// <summary>
        /// Should dragging be called when input is touched.
        /// </summary>
        [Tooltip("Should dragging be called when input is touched.")]
        public bool DragOnTouch;

        /// <summary>
        /// Is the touchpad being touched.
        /// </summary>
        [NonSerialized]
        public bool TouchActive;

        /// <summary>
        /// Forward vector of the pointer.
        /// </summary>
        [NonSerialized]
        public Vector3 PointerDirection;

        /// <summary>
        /// The object being hovered over.
        /// </summary>
        private PointerInteractable hoveredObject;

        /// <summary>
        /// The object being clicked down on.
        /// </summary>
        private PointerInteractable clickDownObject;

        /// <summary>
        /// When touched down, what was the start position.
        /// </summary>
        private Quaternion touchDownStartRotation;

        /// <summary>
        /// Last RaycastHit.
        /// </summary>
        protected RaycastHit lastHit;

        /// <summary>
        /// Is the button down.
        /// </summary>
        protected bool isButtonDown;

        /// <summary>
        /// Is a drag operation taking place.
        /// </summary>
        private bool isDragging;

        /// <summary>
        /// Unity's Start.
        /// </summary>
        private void Start()
        {
            // The line renderer draws on the "Pointer" sorting layer, so that layer must exist in
            // the project's sorting layers.
            this.Pointer.sortingLayerName = "Pointer";
        }

        /// <summary>
        /// Called by the controller when click status changes.
        /// </summary>
        /// <param name="click"></param>
        public void SetClick(bool click)
        {
            // True starts a press and false ends it, so callers must send each change once, in
            // down then up order.
            if (click)
            {
                OnClickDown();
            }
            else
            {
                OnClickUp();
            }
        }

        /// <summary>
        /// Set the currently hovered over item.
        /// If the argument is different, it will trigger the hover state on/off methods.
        /// </summary>
        /// <param name="pi"></param>
        protected void SetHoveredObject(PointerInteractable pi)
        {
            // Setting the same object again is a no-op, so SetHover is only called on a real
            // change.
            if (hoveredObject == pi) return;
            // The old object is un-hovered before the new one is hovered, so at most one object
            // shows hover cursors at a time.
            if (hoveredObject != null)
            {
                hoveredObject.SetHover(false);
            }
            hoveredObject = pi;
            if (hoveredObject != null)
            {
                hoveredObject.SetHover(true);
            }
        }

        /// <summary>
        /// Unity's LateUpdate.
        /// </summary>
        protected virtual void LateUpdate()
        {
            // Default format for Daydream pointers is ray coming out of transform.forward
            PointerDirection = transform.forward;

            RaycastHit raycastHitResult;
            Ray pointerRay = new Ray(transform.position, PointerDirection);
            // Trigger colliders are ignored, so only solid colliders on RaycastMask can be
            // hovered.
            bool hasHit = Physics.Raycast(pointerRay, out raycastHitResult, MaxDistance, RaycastMask.value, QueryTriggerInteraction.Ignore);

            if (hasHit)
            {
                lastHit = raycastHitResult;
                // The line starts at the renderer's own transform, not the ray origin, so the two
                // may differ when the renderer sits on a child.
                this.Pointer.SetPositions(new[] { this.Pointer.transform.position, lastHit.point });
                GameObject hitGO = raycastHitResult.transform.gameObject;
                PointerInteractable pi = hitGO.GetComponent<PointerInteractable>();

                if (pi == null)
                {
                    // A hit without PointerInteractable ends the hover and returns early, so the
                    // cursor and this frame's drag update are skipped.
                    SetHoveredObject(null);
                    Debug.LogWarning(hitGO.name + "." + raycastHitResult.collider.name + " Hit Pointer layer object that does not have a PointerInteractable component.", hitGO);
                    return;
                }

                // While TangoInputListener holds an interactable, that same object is neither
                // re-hovered nor moved by this pointer; any other object still is.
                if(TangoInputListener.Instance.CurrentInteractable == null)
                {
                    SetHoveredObject(pi);
                    pi.SetHitPoint(lastHit.point, lastHit.normal);
                }
                else if (TangoInputListener.Instance.CurrentInteractable != pi)
                {
                    SetHoveredObject(pi);
                    pi.SetHitPoint(lastHit.point, lastHit.normal);

                }
            }
            else
            {
                SetHoveredObject(null);
                // On a miss the line is drawn to full MaxDistance, and lastHit keeps the previous
                // hit for drag callbacks.
                this.Pointer.SetPositions(new[] { this.Pointer.transform.position, pointerRay.GetPoint(MaxDistance) });
            }

            // Touch drags only when DragOnTouch is set; otherwise only a held button drives
            // OnDrag.
            if (TouchActive && DragOnTouch)
            {
                OnDrag();
            }
            else if (isButtonDown)
            {
                OnDrag();
            }
        }

        /// <summary>
        /// Called when the object is clicked down.
        /// </summary>
        private void OnClickDown()
        {
            isButtonDown = true;
            // Stored for OnClickUp, which compares it against ClickDuration to decide whether this
            // was a click.
            clickDownTime = Time.time;
            // Drag begins once the controller turns more than PointerSelectionThreshold degrees
            // away from this rotation.
            touchDownStartRotation = transform.rotation;

            RaycastHit raycastHitResult;
            Ray pointerRay = new Ray(transform.position, transform.forward);
            bool hasHit = Physics.Raycast(pointerRay, out raycastHitResult, MaxDistance, RaycastMask.value, QueryTriggerInteraction.Ignore);

            if (hasHit)
            {
                lastHit = raycastHitResult;
                GameObject hitGO = raycastHitResult.transform.gameObject;
                PointerInteractable pi = hitGO.GetComponent<PointerInteractable>();

                if (pi == null)
                {
                    Debug.LogError("Hit Pointer layer object that does not have a PointerInteractable component.", hitGO);
                    // Unlike LateUpdate, which only warns, a press on such an object throws.
                    throw new Exception("Hit Pointer layer object that does not have a PointerInteractable component.");
                }
                // On a miss clickDownObject is not set here, but OnClickUp always clears it, so it
                // never carries over from an earlier press.
                clickDownObject = pi;
            }

            if (hoveredObject != null)
            {
                // The press goes to the hovered object, which may differ from clickDownObject if
                // hover changed after the last raycast.
                hoveredObject.SetClick(true, false, this);
            }
        }

        /// <summary>
        /// Handles a drag operation.
        /// </summary>
        protected void OnDrag()
        {
            if (!isDragging)
            {
                if (isButtonDown || (TouchActive && DragOnTouch))
                {
                    // Once this passes, isDragging stays true until OnClickUp, even if the
                    // controller turns back.
                    if (Quaternion.Angle(transform.rotation, touchDownStartRotation) > PointerSelectionThreshold)
                    {
                        isDragging = true;
                    }
                }
            }

            if (isDragging)
            {
                if (clickDownObject != null)
                {
                    // The pressed object gets the drag deltas; the hovered one only when none is pressed.
                    clickDownObject.OnInteractDelta(this, lastHit);
                }
                else if (hoveredObject != null)
                {
                    hoveredObject.OnInteractDelta(this, lastHit);
                }
            }
        }

        /// <summary>
        /// Called when the object is clicked up.
        /// </summary>
        private void OnClickUp()
        {
            isButtonDown = false;
            isDragging = false;

            if (hoveredObject != null)
            {
                // Only release over the pressed object can be a full click, and only within
                // ClickDuration; for example, down at 3.00 s and up at 3.20 s counts when
                // ClickDuration is 0.25.
                if (hoveredObject.Equals(clickDownObject))
                {
                    hoveredObject.SetClick(false, (Time.time - clickDownTime <= ClickDuration), this);
                }
                else if (clickDownObject != null)
                {
                    // Releasing over a different object sends the up only to the pressed object,
                    // never a click, and the hovered object gets nothing.
                    clickDownObject.SetClick(false, false, this);
                }
            }
            else if (clickDownObject != null)
            {
                clickDownObject.SetClick(false, false, this);
            }
            clickDownObject = null;
        }

        private float clickDownTime;
    }
}
