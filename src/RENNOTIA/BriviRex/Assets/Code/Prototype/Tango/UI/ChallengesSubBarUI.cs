/*
 * Pages a horizontal row of Hint objects inside the challenges sub-bar and keeps the prev and next
 * buttons enabled only where a further page exists. Input handlers never move the canvas directly:
 * each stores one coroutine in _nextCanvasMotion, Update starts it once _canvasMotion is null, and
 * each coroutine clears _canvasMotion when it finishes, as OnDisable does. Moves therefore run one
 * at a time, and a newer request replaces one not yet started. ChapterAndIndexUnlock and
 * ResetChallengeHints change hint unlock and claim flags and mark each touched hint for an
 * animator refresh.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.Serialization;
using RENNOTIA.Core;
using RENNOTIA.BriviRex.Core;
using RENNOTIA.BriviRex.GlobalEvents;
using UI.Tango;

namespace RENNOTIA.BriviRex.Assets.Code.Prototype.Tango.UI
{
    public class ChallengesSubBarUI : SubBarUI
    {
        public Hint[] HintObjects
        {
            get
            {
                return _hintObjects;
            }
        }

        [SerializeField] private AnimationCurve _movementCurve;
        [SerializeField] private AnimationCurve _bounceCurve;

        [SerializeField] private float _moveDuration;

        [SerializeField] private GameObject _hintCanvas;
        [SerializeField] private Hint[] _hintObjects;
        public GlobalEvent _updateRewardUI;
        [SerializeField] private TangoButton _nextButton;
        [SerializeField] private TangoButton _prevButton;
        private IEnumerator _nextCanvasMotion;

        private Coroutine _canvasMotion;
        /// <summary>
        /// Page currently shown, starting at 0; it changes when a queued MoveCanvasToIndex begins
        /// running, not when it is queued, so presses made before then all step from the same page.
        /// </summary>
        private int _hintIndex;
        private float _elementWidth;

        protected override void Awake()
        {
            base.Awake();
            // The page width is the x gap between the first two hints, so at least two hints are
            // needed and they are taken as evenly spaced; hints at x 0 and 400 give a width of
            // 400.
            _elementWidth = _hintObjects[1].transform.localPosition.x -  _hintObjects[0].transform.localPosition.x;            
        }

        // Coroutine runner
        private void Update()
        {
            if (_nextCanvasMotion != null && _canvasMotion == null)
            {
                _canvasMotion = StartCoroutine(_nextCanvasMotion);
                _nextCanvasMotion = null;
            }
        }

        // Disabling the object stops a running motion, so it no longer blocks the next one.
        private void OnDisable()
        {
            _canvasMotion = null;
        }

        // Move canvas forward
        public void HintLeftPressed()
        {
            // At the first page the canvas only bounces with sign 1 and prev is disabled;
            // otherwise stepping back re-enables next.
            if (_hintIndex - 1 < 0)
            {
                _nextCanvasMotion = BounceCanvasOnEdge(1);
                _prevButton.interactable = false;
            }
            else
            {
                // do this shit
                _nextCanvasMotion = MoveCanvasToIndex(_hintIndex - 1);
                if (!_nextButton.interactable)
                {
                    _nextButton.interactable = true;
                }
            }
        }

        // Move canvas backward
        public void HintRightPressed()
        {
            // Past the last page the canvas bounces with sign -1 and next is disabled; otherwise
            // stepping forward re-enables prev.
            if (_hintIndex + 1 >= _hintObjects.Length)
            {
                _nextCanvasMotion = BounceCanvasOnEdge(-1);
                _nextButton.interactable = false;
            }
            else
            {
                // do this shit
                _nextCanvasMotion = MoveCanvasToIndex(_hintIndex + 1);
                if (!_prevButton.interactable)
                {
                    _prevButton.interactable = true;
                }
            }
        }

        public void GoToIndex(int index)
        {
            var hotbar = Services.Locate<ITangoUIManager>().HotBar;
            // The hotbar is switched to Challenges first, so jumping to a hint from elsewhere also
            // brings up this bar.
            if (hotbar.HotbarMode != TangoHotBarUI.HotBarMode.Challenges)
                hotbar.OnChallengesPressed();

            // do dat shit
             _nextCanvasMotion = MoveCanvasToIndex(index);
            // Button states follow the target index at once, before the queued move has run.
            _prevButton.interactable = index > 0;
            _nextButton.interactable = index + 1 < _hintObjects.Length;
        }

        /// <summary>
        /// This function finds the Hint object with the specified chapter and index,
        /// will optionally move the canvas to that page, and can unlock and/or claim the
        /// Hint object we found
        /// </summary>
        /// <param name="chapter"></param>
        /// <param name="index"></param>
        /// <param name="goThere"></param>
        /// <param name="unlockIt"></param>
        /// <param name="claimIt"></param>
        public void ChapterAndIndexUnlock(int chapter, int index, bool goThere = true, bool unlockIt = true, bool claimIt = false)
        {
            // Only the first hint matching both chapter and page index is changed; the method
            // returns after it and logs an error if none matches.
            for (int i = 0; i < HintObjects.Length; i++)
            {
                if (HintObjects[i].Chapter == chapter && HintObjects[i].PageIndex == index)
                {
                    if (goThere)
                    {
                        GoToIndex(i);
                    }

                    if (unlockIt)
                    {
                        HintObjects[i].Unlocked = true;
                    }

                    if (claimIt)
                    {
                        HintObjects[i].BricksClaimed = true;
                    }

                    // Enforce the update on the hint even if it was not shown
                    HintObjects[i].NeedAnimatorStateUpdate = true;
                    return;
                }
            }

            Debug.LogError(string.Format("No hint found for chapter {0}, index {1}", chapter, index));
        }

        /// <summary>
        /// This function locks all the hints for the player.  It should only be used in emergency situations.
        /// </summary>
        public void ResetChallengeHints()
        {
            foreach (var hint in HintObjects)
            {
                hint.Unlocked = false;
                hint.BricksClaimed = false;
                hint.NeedAnimatorStateUpdate = true;
            }
            // The reward UI event is raised once, after every hint has been reset.
            _updateRewardUI.Raise();
        }

        /// <summary>
        /// This attempts to move the canvas to the specified index if
        /// that index is valid
        /// </summary>
        /// <param name="index"></param>
        /// <returns></returns>
        private IEnumerator MoveCanvasToIndex(int index)
        {
            // diff is old index minus new, and the canvas moves by diff widths, opposite to the
            // paging direction: with width 400, going from page 2 to 3 gives diff -1 and ends 400
            // units further left.
            int diff = _hintIndex - index;
            _hintIndex = index;

            Vector3 startPos = _hintCanvas.transform.localPosition;
            Vector3 endPos = startPos;
            Vector3 lerpPos = startPos;
            endPos.x += _elementWidth * diff;

            float time = 0;
            while (time < _moveDuration)
            {
                time += Time.deltaTime;
                // LerpUnclamped lets the curve overshoot past the end position, and the last
                // frame's time can exceed the duration, so the loop is followed by an exact snap
                // to endPos.
                lerpPos.x = Mathf.LerpUnclamped(startPos.x, endPos.x, _movementCurve.Evaluate(time / _moveDuration));
                _hintCanvas.transform.localPosition = lerpPos;
                yield return null;
            }
            _hintCanvas.transform.localPosition = endPos;
            // Clearing this marks the canvas idle so Update can start the next queued motion.
            _canvasMotion = null;
        }

        // Edge case where trying to move off of the edge of the canvas
        private IEnumerator BounceCanvasOnEdge(int sign)
        {
            Vector3 startPos = _hintCanvas.transform.localPosition;
            Vector3 endPos = startPos;
            Vector3 lerpPos = startPos;
            // The bounce aims one page width toward the missing neighbor and follows _bounceCurve,
            // then snaps back to startPos, so _hintIndex and the final position are unchanged.
            endPos.x += _elementWidth * sign;

            float time = 0;
            while (time < _moveDuration)
            {
                time += Time.deltaTime;
                lerpPos.x = Mathf.LerpUnclamped(startPos.x, endPos.x, _bounceCurve.Evaluate(time / _moveDuration));
                _hintCanvas.transform.localPosition = lerpPos;
                yield return null;
            }
            _hintCanvas.transform.localPosition = startPos;
            _canvasMotion = null;
        }

        public override void Enter(bool In)
        {
            base.Enter(In);

            // On entry the buttons are set from _hintIndex: at the first page prev is disabled and
            // next left as it was, at the last page next is disabled, and between them both are
            // enabled; on exit both are re-enabled.
            if (In)
            {
                if (_hintIndex - 1 < 0)
                {
                    _prevButton.interactable = false;
                }
                else if (_hintIndex + 1 >= _hintObjects.Length)
                {
                    _nextButton.interactable = false;
                }
                else
                {
                    if (!_nextButton.interactable)
                    {
                        _nextButton.interactable = true;
                    }
                    if (!_prevButton.interactable)
                    {
                        _prevButton.interactable = true;
                    }
                }
            }
            else
            {
                _nextButton.interactable = true;
                _prevButton.interactable = true;
            }
        }
    }
}
