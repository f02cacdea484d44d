using RENNOTIA.BriviRex.Assets.Code.Prototype.Tango.UI;
using RENNOTIA.BriviRex.GlobalEvents;
using RENNOTIA.BriviRex.Pointer;
using System.Collections;
using UnityEngine;

namespace RENNOTIA.BriviRex.Prototype.Pointer
{
    /// <summary>
    /// Central input router. The pointer object's forward ray hovers PointerInteractables; touch
    /// and click input (fed by TangoInputListener) go to the selected object, else the hovered
    /// one, as InteractionPointer does for its own pointer. It also holds the controller mode, the
    /// chosen paint colour and the zap visual. Input is ignored until SetActive(true).
    /// </summary>
    public class InputController : MonoBehaviour
    {
        public enum ControllerMode
        {
            LASER,
            PAINT
        }

        public static InputController Instance { get; private set; }

        [SerializeField]
        private GameObject _pointer;
        [SerializeField]
        private bool _active;

        public LayerMask RaycastMask = new LayerMask { value = -1 };
        public float MaxDistance = 500f;
        public float ClickDuration = 0.25f;
        /// <summary>
        /// Degrees the pointer must turn with the click held before the press becomes a drag.
        /// </summary>
        public float DragThreshold = 3f;
        /// <summary>
        /// Shown at the pointer for ZapDuration seconds by VisualZap.
        /// </summary>
        public GameObject ZapVisual;
        public float ZapDuration = 0.2f;

        private ControllerMode _mode = ControllerMode.LASER;
        private PointerInteractable _hovered;
        private PointerInteractable _pressed;
        private PointerInteractable _selected;
        private bool _selectedRaised;
        private RaycastHit _lastHit;
        private bool _clickDown;
        private bool _touchDown;
        private bool _dragging;
        private float _clickDownTime;
        private Quaternion _clickDownRotation;
        private Vector2 _touchVec;
        private Coroutine _zap;

        /// <summary>
        /// The object whose forward ray points; this object when none is set.
        /// </summary>
        public GameObject Pointer
        {
            get { return _pointer != null ? _pointer : gameObject; }
        }

        public bool IsActive
        {
            get { return _active; }
        }

        public ControllerMode CurrentControllerMode
        {
            get { return _mode; }
        }

        /// <summary>
        /// The paint colour chosen in the palette; -1 when none is.
        /// </summary>
        public int SelectedPaintColorID { get; set; } = -1;

        /// <summary>
        /// The last touch position, 0..1 across the screen.
        /// </summary>
        public Vector2 TouchVec
        {
            get { return _touchVec; }
        }

        public PointerInteractable PressedObject
        {
            get { return _pressed; }
        }

        private PointerInteractable Target
        {
            get { return _selected != null ? _selected : _hovered; }
        }

        private void Awake()
        {
            Instance = this;
            // It outlives scene loads, as Preloader turns it on after the main scene is in.
            if (transform.parent == null)
            {
                DontDestroyOnLoad(gameObject);
            }
        }

        private void OnDestroy()
        {
            if (Instance == this)
            {
                Instance = null;
            }
        }

        /// <summary>
        /// Turns input handling on or off; turning it off releases any press and the hover.
        /// </summary>
        public void SetActive(bool active)
        {
            if (!active)
            {
                SetClick(false);
                SetTouch(false, _touchVec);
                SetHovered(null);
            }
            _active = active;
        }

        public void SetControllerMode(ControllerMode mode)
        {
            if (_mode == mode)
            {
                return;
            }
            _mode = mode;
            Raise(c => mode == ControllerMode.PAINT ? c.ControllerModePaintEvent : c.ControllerModeLaserEvent);
        }

        /// <summary>
        /// Holds an object: it takes the input in place of the hovered one and follows the pointer
        /// (OnInteractDelta every frame) until cleared. raiseEvents raises UIConfig's picked-up
        /// event now and its dropped event on clearing.
        /// </summary>
        public void SetSelectedObject(PointerInteractable interactable, bool raiseEvents)
        {
            if (_selected == interactable)
            {
                return;
            }
            ClearSelectedObject();
            _selected = interactable;
            _selectedRaised = raiseEvents && interactable != null;
            if (_selectedRaised)
            {
                Raise(c => c.InteractablePickedUpEvent);
            }
        }

        /// <summary>
        /// Drops the held object, if any.
        /// </summary>
        public void ClearSelectedObject()
        {
            PointerInteractable dropped = _selected;
            _selected = null;
            if (dropped != null)
            {
                dropped.Drop();
                if (_selectedRaised)
                {
                    Raise(c => c.InteractableDroppedEvent);
                }
            }
            _selectedRaised = false;
        }

        /// <summary>
        /// The click button went down or up. An up over the pressed object within ClickDuration of
        /// the down is a full click.
        /// </summary>
        public void SetClick(bool down)
        {
            if (!_active || down == _clickDown)
            {
                return;
            }
            _clickDown = down;
            _dragging = false;
            if (down)
            {
                _clickDownTime = Time.time;
                _clickDownRotation = Pointer.transform.rotation;
                _pressed = Target;
                if (_pressed != null)
                {
                    _pressed.SetClick(true, false, this);
                }
            }
            else
            {
                if (_pressed != null)
                {
                    bool full = _pressed == Target && Time.time - _clickDownTime <= ClickDuration;
                    _pressed.SetClick(false, full, this);
                }
                _pressed = null;
            }
        }

        /// <summary>
        /// A finger is on (down) or off the touch surface at touchVec (0..1 across it).
        /// </summary>
        public void SetTouch(bool down, Vector2 touchVec)
        {
            if (!_active)
            {
                return;
            }
            Vector2 delta = new Vector2(touchVec.x - _touchVec.x, touchVec.y - _touchVec.y);
            _touchVec = touchVec;
            PointerInteractable target = Target;
            if (down != _touchDown)
            {
                _touchDown = down;
                if (target != null)
                {
                    target.SetTouch(down, this);
                }
            }
            else if (down && target != null)
            {
                target.OnTouchUpdate(touchVec, delta, this);
            }
        }

        /// <summary>
        /// Flashes the zap visual at the pointer; a new zap restarts the time.
        /// </summary>
        public void VisualZap()
        {
            if (ZapVisual == null)
            {
                return;
            }
            ZapVisual.transform.position = Pointer.transform.position;
            ZapVisual.transform.rotation = Pointer.transform.rotation;
            ZapVisual.SetActive(false);
            ZapVisual.SetActive(true);
            if (_zap != null)
            {
                StopCoroutine(_zap);
            }
            _zap = StartCoroutine(HideZap());
        }

        private IEnumerator HideZap()
        {
            yield return new WaitForSeconds(ZapDuration);
            ZapVisual.SetActive(false);
            _zap = null;
        }

        private void Update()
        {
            if (!_active)
            {
                return;
            }

            Transform pointer = Pointer.transform;
            RaycastHit hit;
            PointerInteractable hitInteractable = null;
            if (Physics.Raycast(new Ray(pointer.position, pointer.forward), out hit, MaxDistance, RaycastMask.value, QueryTriggerInteraction.Ignore))
            {
                _lastHit = hit;
                hitInteractable = hit.transform.GetComponent<PointerInteractable>();
                if (hitInteractable != null)
                {
                    hitInteractable.SetHitPoint(hit.point, hit.normal);
                }
            }
            SetHovered(hitInteractable);

            if (_clickDown && !_dragging && Quaternion.Angle(pointer.rotation, _clickDownRotation) > DragThreshold)
            {
                _dragging = true;
            }
            if (_dragging && _pressed != null)
            {
                _pressed.OnInteractDelta(this, _lastHit);
            }
            if (_selected != null && !(_dragging && _selected == _pressed))
            {
                _selected.OnInteractDelta(this, _lastHit);
            }
        }

        private void SetHovered(PointerInteractable interactable)
        {
            if (_hovered == interactable)
            {
                return;
            }
            if (_hovered != null)
            {
                _hovered.SetHover(false);
            }
            _hovered = interactable;
            if (_hovered != null)
            {
                _hovered.SetHover(true);
            }
        }

        private static void Raise(System.Func<UIConfig, GlobalEvent> pick)
        {
            UIConfig config = UIConfig.Instance;
            GlobalEvent globalEvent = config != null ? pick(config) : null;
            if (globalEvent != null)
            {
                globalEvent.Raise();
            }
        }
    }
}
