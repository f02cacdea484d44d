using UnityEngine;

namespace RENNOTIA.BriviRex.Assets.Code.Prototype.Tango
{
    /// <summary>
    /// The tracked AR pose drives the unscaled camera; the main camera follows it with its position
    /// multiplied by the world scale, and the unscaled camera's field of view follows the main camera.
    /// </summary>
    public class TangoPoseScaler : MonoBehaviour
    {
        [SerializeField] private Camera _unscaledCamera;
        [SerializeField] private float _worldScale = 1;

        public static TangoPoseScaler Instance { get; private set; }

        /// <summary>
        /// 1 while no scaler exists.
        /// </summary>
        public static float WorldScale
        {
            get { return Instance != null ? Instance._worldScale : 1; }
        }

        public Camera UnscaledCamera { get { return _unscaledCamera; } }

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

        private void LateUpdate()
        {
            Camera main = Camera.main;
            if (_unscaledCamera == null || main == null || main == _unscaledCamera)
            {
                return;
            }
            main.transform.position = _unscaledCamera.transform.position * _worldScale;
            main.transform.rotation = _unscaledCamera.transform.rotation;
            _unscaledCamera.fieldOfView = main.fieldOfView;
        }
    }
}
