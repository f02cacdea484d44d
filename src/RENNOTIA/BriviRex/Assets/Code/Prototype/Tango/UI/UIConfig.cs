/*
 * Holds one shared asset that references the UI's global events and a hotbar entity, and hands it
 * out through a static accessor that loads it from Resources on first use. Callers read the events
 * through read-only properties, while the hotbar entity can also be replaced at runtime. Once a
 * load succeeds, the asset is cached in a static field and reused.
 */
using UnityEngine;
using RENNOTIA.BriviRex.GlobalEvents;
using RENNOTIA.Entities;

namespace RENNOTIA.BriviRex.Assets.Code.Prototype.Tango.UI
{
    [CreateAssetMenu(menuName = "UI/UIConfig (you only need one of these, in Resources)", fileName = "UIConfig.asset")]
    public class UIConfig : ScriptableObject
    {
        /// <summary>
        /// Stays null until Instance finds the asset, so every access before that retries the
        /// Resources load.
        /// </summary>
        private static UIConfig _instance = null;

        [SerializeField]
        private GlobalEvent actionButtonPressedEvent;

        [SerializeField]
        private GlobalEvent _interactablePickedUpEvent;

        [SerializeField]
        private GlobalEvent _interactableDroppedEvent;

        [SerializeField]
        private GlobalEvent _customizePopupOpenedEvent;

        [SerializeField]
        private GlobalEvent _customizePopupClosedEvent;

        [SerializeField]
        private GlobalEvent _paintBrickPressedEvent;

        [SerializeField]
        private Entity _hotbarEntity = null;

        [SerializeField]
        private GlobalEvent _controllerModePaintEvent;

        [SerializeField]
        private GlobalEvent _controllerModeLaserEvent;

        [SerializeField]
        private GlobalEvent _playspaceChangedEvent;

        [SerializeField]
        private GlobalEvent _brickRotationAllowedEvent;

        [SerializeField]
        private GlobalEvent _brickRotationNotAllowedEvent;

        /// <summary>
        /// Loads the asset from the Resources path "UIConfig". If it is missing, every access logs
        /// an error and returns null, so callers get null rather than an exception.
        /// </summary>
        public static UIConfig Instance
        {
            get
            {
                if (_instance == null)
                    _instance = Resources.Load<UIConfig>("UIConfig");

                if (_instance == null)
                    Debug.LogError("Please create UIConfig.asset at Resources/UIConfig.asset");

                return _instance;
            }
        }

        public GlobalEvent ActionButtonPressedEvent
        {
            get { return actionButtonPressedEvent; }
        }

        public GlobalEvent PaintBrickPressedEvent
        {
            get { return _paintBrickPressedEvent; }
        }

        /// <summary>
        /// This is the only writable property. Any caller can replace the entity that everyone else
        /// reads through the shared instance.
        /// </summary>
        public Entity HotbarEntity
        {
            get { return _hotbarEntity; }
            set { _hotbarEntity = value; }
        }

        public GlobalEvent InteractablePickedUpEvent
        {
            get { return _interactablePickedUpEvent; }
        }

        public GlobalEvent InteractableDroppedEvent
        {
            get { return _interactableDroppedEvent; }
        }

        public GlobalEvent CustomizePopupOpenedEvent
        {
            get { return _customizePopupOpenedEvent; }
        }

        public GlobalEvent CustomizePopupClosedEvent
        {
            get { return _customizePopupClosedEvent; }
        }

        public GlobalEvent ControllerModePaintEvent
        {
            get { return _controllerModePaintEvent; }
        }

        public GlobalEvent ControllerModeLaserEvent
        {
            get { return _controllerModeLaserEvent; }
        }

        public GlobalEvent PlayspaceChangedEvent
        {
            get { return _playspaceChangedEvent; }
        }

        public GlobalEvent BrickRotationAllowedEvent
        {
            get { return _brickRotationAllowedEvent; }
        }

        public GlobalEvent BrickRotationNotAllowedEvent
        {
            get { return _brickRotationNotAllowedEvent; }
        }
    }
}
