/*
 * The component drives the controller feedback display: an animator for touch and click states, a
 * sprite for the app button, and an optional frames-per-second readout. TouchDown, TouchUp,
 * ClickDown and ClickUp set animator triggers. ClickDown also plays a sound and calls VisualZap
 * when InputController is in LASER mode. After ClickUp, the next TouchUp is retried 0.1 s later,
 * and a touch still held is replayed as touch-down after 0.2 s. Both delays run as coroutines on
 * InputController.Instance.
 */
using System.Collections;
using RENNOTIA.Frostbound.Audio;
using RENNOTIA.BriviRex.Prototype.Pointer;
using UnityEngine;

namespace RENNOTIA.BriviRex.Pointer
{
    public class PointerFeedback : MonoBehaviour
    {
        public Transform TouchPos;
        private float theta;
        private float magnitude;
        public SpriteRenderer TouchSprite;
        public Animator TouchAnimator;
        public SpriteRenderer AppSprite;
        public Sprite AppOn, AppOff;
        private float _fps = 60f;
        [SerializeField]
        private bool _showFPS = false;
        public TextMesh FPS;
        /// <summary>
        /// The readout is recomputed about twice a second.
        /// </summary>
        private float _updateRate = 2;  // 2 updates per sec.
        private int _frameCount = 0;
        private float _dt = 0;

        [SerializeField]
        private AudioClip _sfxLaserGun;
        private AudioPlayer _audioPlayer;

        private void Start()
        {
            _audioPlayer = GetComponent<AudioPlayer>();
            // FPS must be assigned even when the readout is off, since Start reads its GameObject.
            FPS.gameObject.SetActive(_showFPS);
        }

  

        private void Update()
        {
        }

        void LateUpdate()
        {
            if(_showFPS)
            {
                _frameCount++;
                _dt += Time.deltaTime;
                // Averages over each window longer than 1/_updateRate seconds; for example, 31
                // frames in 0.52 s gives about 59.6, shown as 59.
                if (_dt > 1.0f / _updateRate)
                {
                    _fps = (float)_frameCount / _dt;
                    _frameCount = 0;
                    _dt = 0;
                }
                FPS.text = ((int)_fps).ToString();
            }
        }

        public void TouchDown()
        {
            // Triggers are set only after the Animator is initialized, but touch is recorded
            // either way.
            if (TouchAnimator.isInitialized)
            {
                TouchAnimator.SetTrigger("touchDown");
            }
            touch = true;
        }

        public void TouchUp()
        {
            if (!clickup_check)
            {
                if (TouchAnimator.isInitialized)
                {
                    TouchAnimator.SetTrigger("touchUp");
                }
            }
            else
            {
                clickup_check = false;
                // After 0.1 s TouchUp runs again with the flag cleared and sets the touchUp
                // trigger. Meanwhile touch is already false, which cancels any pending touch-down
                // replay.
                InputController.Instance.StartCoroutine(TouchUpAfterClicked());
            }
            touch = false;
        }

        public void ClickDown()
        {
            if (TouchAnimator.isInitialized)
            {
                // Clears pending touch triggers so they do not fire after the click transition.
                TouchAnimator.ResetTrigger("touchDown");
                TouchAnimator.ResetTrigger("touchUp");
                TouchAnimator.SetTrigger("clickDown");
            }
            if (InputController.Instance.CurrentControllerMode == InputController.ControllerMode.LASER)
            {
                _audioPlayer.PlayAudioClip(_sfxLaserGun);
                InputController.Instance.VisualZap();
            }
        }

        public void ClickUp()
        {
            clickup_check = true;
            if (TouchAnimator.isInitialized)
            {
                TouchAnimator.ResetTrigger("touchDown");
                TouchAnimator.ResetTrigger("touchUp");
                TouchAnimator.SetTrigger("clickUp");
            }
            if(touch)
            {
                // If the touchpad is still touched, touchDown is set again 0.2 s later, unless
                // TouchUp clears touch first.
                InputController.Instance.StartCoroutine(TouchDownAfterClicked());
            }
        }

        public void AppButtonDown()
        {
            AppSprite.sprite = AppOn;
        }

        public void AppButtonUp()
        {
            AppSprite.sprite = AppOff;
        }

        private IEnumerator TouchDownAfterClicked()
        {
            yield return new WaitForSeconds(0.2f);
            if (touch)
            {
                TouchDown();
            }
        }

        private IEnumerator TouchUpAfterClicked()
        {
            yield return new WaitForSeconds(0.1f);
            TouchUp();
        }

        /// <summary>
        /// clickup_check marks a click release not yet followed by TouchUp; touch is true between
        /// TouchDown and TouchUp.
        /// </summary>
        private bool clickup_check, touch;
    }
}
