/*
 * Animates a UI element in and out by driving one value through up to three optional effects. The
 * value is 0 for fully in and 1 for fully out. The effects are an offset along moveDirection, a
 * scale of the original size and a CanvasGroup fade, each shaped by its own AnimationCurve. Snaps
 * set the value at once, while transitions run a coroutine that moves it over animationDuration
 * seconds and then call the caller's callback.
 */
using System.Collections;
using UnityEngine;

namespace RENNOTIA.UserInterface
{
    public class CurveScaleAnimation : ManagedTransition
    {
        public Transform moveTransform;
        public Transform scaleTransform;
        /// <summary>
        /// Lets Cache record the rest position and scale only on the first SetInterp; offsets and
        /// scales are then applied relative to that pose.
        /// </summary>
        private bool _isCached = false;

        public AnimationCurve moveCurve;

        public AnimationCurve scaleCurve;

        public CanvasGroup fadeGroup;
        public AnimationCurve fadeCurve;

        private Coroutine _animRoutine = null;

        Vector3 _originalPosition = Vector3.zero;
        Vector3 _originalScale = Vector3.one;

        public float animationDuration = 1.0f;
        public Vector3 moveDirection = Vector3.up;
        public float moveStrength = 1.0f;

        private void Cache()
        {
            if (!_isCached) {
                _isCached = true;
                if (moveTransform != null) {
                    _originalPosition = moveTransform.localPosition;
                }
                if (scaleTransform != null) {
                    _originalScale = scaleTransform.localScale;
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
        public override void TransitionIn(System.Action<ManagedTransition> onComplete = null)
        {
            if (_animRoutine != null) {
                StopCoroutine(_animRoutine);
                _animRoutine = null;
            }

            // snap out before transitioning in
            SnapOut();

            // The SnapOut above makes every TransitionIn start from the fully-out pose, so an
            // interrupted transition out jumps back to out before animating in.
            _state = ManagedTransitionState.TransitioningIn;
            // When animationDuration is 0 or less, the coroutine finishes before its first yield,
            // so onComplete runs inside this StartCoroutine call.
            _animRoutine = StartCoroutine(ExecuteTransition(true, onComplete));
        }

        /// <summary>
        /// Initiate the transition sequence transitioning us out of view.
        /// </summary>
        public override void TransitionOut(System.Action<ManagedTransition> onComplete = null)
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
            // Example: with a duration of 1 going in, after 0.25 s of frames the value is Lerp(1,
            // 0, 0.25) = 0.75. The loop ends on the first frame past the duration, and the
            // SetInterp after it lands exactly on the end value.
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
            // The scale curve is read at 1 - interp, so it is sampled at 1 when in and at 0 when
            // out; the move and fade curves are read at interp.
            Cache();

            if (moveTransform != null) {
                float moveInterp = UtilsMath.EvaluateCurve(interp, moveCurve);
                Vector3 totalMovement = moveDirection.normalized * moveStrength * moveInterp;
                moveTransform.localPosition = _originalPosition + totalMovement;
            }

            if (scaleTransform != null) {
                float scaleInterp = UtilsMath.EvaluateCurve(1.0f - interp, scaleCurve);
                scaleTransform.localScale = _originalScale * scaleInterp;
            }

            if (fadeGroup != null) {
                float fadeInterp = UtilsMath.EvaluateCurve(interp, fadeCurve);
                // A fade curve value of 0 gives alpha 1 and a value of 1 gives alpha 0. The group
                // accepts input only at full alpha, so it stays non-interactable for the whole
                // fade.
                float alpha = Mathf.Lerp(1.0f, 0.0f, fadeInterp);
                fadeGroup.alpha = alpha;
                fadeGroup.interactable = alpha >= 1.0f;
            }
        }
    }
}
