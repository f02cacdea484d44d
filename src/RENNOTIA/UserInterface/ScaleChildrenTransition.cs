/*
 * Animates a group of transforms and an optional CanvasGroup in and out with one value, 0 for
 * fully in and 1 for fully out, shaped by a scale curve and a fade curve. It follows the same snap
 * and coroutine pattern as CurveScaleAnimation. It differs in scaling every listed transform from
 * its own cached size and in using the fade curve's output directly as alpha.
 */
using System.Collections;
using UnityEngine;

namespace RENNOTIA.UserInterface
{
    public class ScaleChildrenTransition : ManagedTransition
    {
        public Transform[] scaleTransform;
        private bool _isCached = false;

        public AnimationCurve scaleCurve;

        public CanvasGroup fadeGroup;
        public AnimationCurve fadeCurve;

        private Coroutine _animRoutine = null;

        /// <summary>
        /// Filled once by Cache, with one entry per element of scaleTransform at that time. The
        /// scaleTransform array must keep its length afterwards, since SetInterp indexes both
        /// arrays together.
        /// </summary>
        Vector3[] _originalScale;

        public float animationDuration = 1.0f;

        private void Cache()
        {
            if (!_isCached) {
                _isCached = true;
     
                if (scaleTransform != null) {
                    _originalScale = new Vector3[scaleTransform.Length];
                    for (int i = 0; i < scaleTransform.Length; i++) {
                        _originalScale[i] = scaleTransform[i].localScale;
                    }
                }
            }
        }

        [ContextMenu("Snap In")]
        public override void SnapIn(System.Action<ManagedTransition> onComplete = null)
        {
            // A snap ends a running animation, so it neither animates over the pose nor completes later.
            if (_animRoutine != null) {
                StopCoroutine(_animRoutine);
                _animRoutine = null;
            }
            SetInterp(0.0f);
            _state = ManagedTransitionState.In;
            onComplete?.Invoke(this);
        }

        [ContextMenu("Snap Out")]
        public override void SnapOut(System.Action<ManagedTransition> onComplete = null)
        {
            // A snap ends a running animation, so it neither animates over the pose nor completes later.
            if (_animRoutine != null) {
                StopCoroutine(_animRoutine);
                _animRoutine = null;
            }
            SetInterp(1.0f);
            _state = ManagedTransitionState.Out;
            onComplete?.Invoke(this);
        }

        /// <summary>
        /// Initiate the transition sequence transitioning us into view.
        /// </summary>
        public override void TransitionIn(System.Action<ManagedTransition> onComplete)
        {
            if (_animRoutine != null) {
                StopCoroutine(_animRoutine);
                _animRoutine = null;
            }

            // snap out before transitioning in
            SnapOut();

            // After the SnapOut above, the animation always begins from the fully-out pose.
            _state = ManagedTransitionState.TransitioningIn;
            _animRoutine = StartCoroutine(ExecuteTransition(true, onComplete));
        }

        /// <summary>
        /// Initiate the transition sequence transitioning us out of view.
        /// </summary>
        public override void TransitionOut(System.Action<ManagedTransition> onComplete)
        {
            if (_animRoutine != null) {
                StopCoroutine(_animRoutine);
                _animRoutine = null;
            }

            // snap in before transitioning out
            SnapIn();

            _state = ManagedTransitionState.TransitioningOut;
            _animRoutine = StartCoroutine(ExecuteTransition(false, onComplete));
        }

        private IEnumerator ExecuteTransition(bool transitionIn, System.Action<ManagedTransition> onComplete)
        {
            float fromInterp = 1.0f;
            float toInterp = 0.0f;

            if (!transitionIn) {
                float swap = fromInterp;
                fromInterp = toInterp;
                toInterp = swap;
            }

            float animT = 0;
            // Timing works as in CurveScaleAnimation. With a duration of 0.5 going out, 0.25 s in
            // gives Lerp(0, 1, 0.5) = 0.5. A non-positive duration skips the loop and completes
            // inside StartCoroutine.
            while (animT < animationDuration) {
                float animInterp = Mathf.Clamp01(animT / animationDuration);
                float interp = Mathf.Lerp(fromInterp, toInterp, animInterp);
                SetInterp(interp);

                yield return null;
                animT += Time.deltaTime;
            }

            SetInterp(toInterp);
            _state = transitionIn ? ManagedTransitionState.In : ManagedTransitionState.Out;
            if (onComplete != null) {
                onComplete(this);
            }
        }

        private void SetInterp(float interp)
        {
            Cache();

            if (scaleTransform != null) {
                // Both curves are read at 1 - interp, so each is sampled at 1 when fully in and at
                // 0 when fully out. Every transform gets the same factor applied to its own cached
                // scale.
                float scaleInterp = UtilsMath.EvaluateCurve(1.0f - interp, scaleCurve);
                for (int i = 0; i < scaleTransform.Length; i++) {
                    scaleTransform[i].localScale = _originalScale[i] * scaleInterp;
                }
            }

            if (fadeGroup != null) {
                float fadeInterp = UtilsMath.EvaluateCurve(1.0f - interp, fadeCurve);
                // The curve value is the alpha itself. Example: a curve running from 0 to 1 gives
                // alpha 1 when in and 0 when out, and input is enabled only at alpha 1 or above.
                fadeGroup.alpha = fadeInterp;
                fadeGroup.interactable = fadeInterp >= 1.0f;
            }
        }
    }
}
