/*
 * Shakes a transform by jumping its local position and yaw to random offsets a set number of times
 * over shakeDuration, then restoring the pose it had when the shake began. Shake restores any
 * shake in progress before starting a new coroutine, so the captured original is never an
 * already-shaken pose. maskCurve, sampled over normalized time, scales only the position offset.
 */
using UnityEngine;

using System.Collections;

namespace RENNOTIA.BriviRex.VFX
{

    // a simple shake animator for shaking poster boards.
    public class TransformShake : MonoBehaviour
    {
        public Transform shakeHandle;       // transform we will shake

        public float shakeDuration = 1.0f;  // duration of animation
        public float numShakes = 10.0f;     // number of shakes per shake over the entire time
        public float shakeStrength = 1.0f;  // strength of shake
        public float shakeRotateStrength = 1.0f;    // strength of rotation of shake

        private Coroutine _shakeRoutine;

        // interpolator used
        public AnimationCurve maskCurve;

        // transform copies, to reset state
        private Vector3 _originalLocalPosition = Vector3.zero;
        private Quaternion _originalLocalRotation = Quaternion.identity;

        public void Shake()
        {
            Shake(shakeHandle);
        }

        public void Shake(Transform rootTransform)
        {
            // Runs before shakeHandle is reassigned so the previous target gets its pose back.
            FinishShake();
            shakeHandle = rootTransform;

            if (shakeHandle != null)
                _shakeRoutine = StartCoroutine(ExecuteShake());
        }

        private IEnumerator ExecuteShake()
        {
            _originalLocalPosition = shakeHandle.localPosition;
            _originalLocalRotation = shakeHandle.localRotation;

            var shakeSegment = 1.0f / numShakes;
            // Starting at -1 makes the first frame shake: the while loop passes the negative bound
            // and 0, leaving the index at 1.
            var shakeIndex = -1;

            for (float shakeT = 0; shakeT < shakeDuration; shakeT += Time.deltaTime)
            {
                float _interp = Mathf.Clamp01(shakeT / shakeDuration);

                var doShake = false;

                // Steps past every boundary reached, so a long frame skipping several still gives
                // one shake; 10 shakes over 1 s land near 0, 0.1, 0.2 s and so on.
                while (_interp >= (shakeSegment * shakeIndex))
                {
                    doShake = true;
                    ++shakeIndex;
                }

                if (doShake)
                {
                    float masking = 1.0f;
                    if (maskCurve != null && maskCurve.length > 0)
                        masking = maskCurve.Evaluate(_interp);

                    Vector3 posVector = new Vector3(RandomStrength(shakeStrength), RandomStrength(shakeStrength), RandomStrength(shakeStrength));
                    // The offset holds until the next boundary rather than changing every frame.
                    shakeHandle.localPosition = _originalLocalPosition + (posVector * masking);

                    Quaternion rotQuat = Quaternion.Euler(Vector3.up * RandomStrength(shakeRotateStrength));
                    shakeHandle.localRotation = _originalLocalRotation * rotQuat;
                }

                yield return null;
            }

            FinishShake();
        }

        /// <summary>
        /// A magnitude in [0, max] with a random sign, giving -max..max.
        /// </summary>
        float RandomStrength(float max)
        {
            float val = Random.value * max;
            if (Random.value < 0.5f)
                val *= -1.0f;

            return val;
        }

        private void FinishShake()
        {
            // Does nothing unless a shake is running, so the stored pose is written back only
            // after ExecuteShake captured it.
            if (_shakeRoutine != null)
            {
                StopCoroutine(_shakeRoutine);
                _shakeRoutine = null;
                if (shakeHandle != null)
                {
                    shakeHandle.localPosition = _originalLocalPosition;
                    shakeHandle.localRotation = _originalLocalRotation;
                }
            }
        }

    }

}
