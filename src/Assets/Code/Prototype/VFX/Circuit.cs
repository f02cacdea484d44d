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
                // Steps by the frame's time, so the effect lasts EffectTime seconds.
                _trackedTime += Time.deltaTime;
                yield return null;
            }

            Destroy(gameObject);
        }

        // Frees the material instance made in Start, which is not freed with the object.
        private void OnDestroy()
        {
            if (_material != null)
                Destroy(_material);
        }
    }
}
