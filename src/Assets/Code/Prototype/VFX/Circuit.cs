using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace Assets.Code.Prototype.VFX
{
    /// <summary>
    /// Plays the _Progress curve once over EffectTime, then destroys itself.
    /// </summary>
    public class Circuit : MonoBehaviour
    {
        public AnimationCurve EffectCurve;
        public float EffectTime = 0.5f;

        private float _trackedTime;
        private Material _material;

        private void Start()
        {
            // Accessing .material makes an instance per renderer, so shared materials are left
            // untouched.
            _material = GetComponentInChildren<Renderer>().material;
            StartCoroutine(ProgressCoroutine());
        }

        private IEnumerator ProgressCoroutine()
        {
            while (_trackedTime < EffectTime)
            {
                _material.SetFloat("_Progress",EffectCurve.Evaluate(_trackedTime / EffectTime));
                // The step is fixedDeltaTime, but it runs once per rendered frame, so real time
                // follows the frame rate. Example: 0.5 / 0.02 = 25 frames.
                _trackedTime += Time.fixedDeltaTime;
                yield return null;
            }

            Destroy(gameObject);
        }
    }
}
