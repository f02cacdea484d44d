using System.Collections;
using UnityEngine;

namespace Assets.Code.Prototype.Tango.UI
{
    /// <summary>
    /// This class is responsible for rendering and controlling the input for
    /// the build carousel UI
    /// </summary>
    public class BuildCarouselUIBase<T> : RENNOTIA.BriviRex.Assets.Code.Prototype.Tango.UI.SubBarUI where T : MonoBehaviour
    {
        [SerializeField] private AnimationCurve _movementCurve;
        [SerializeField] private AnimationCurve _scaleCurve;

        [SerializeField] private float _moveDuration;
        [SerializeField] private float _scaleAmount;

        [SerializeField] private T[] _objects;

        [SerializeField] private T[] _leftObjects;
        [SerializeField] private T[] _rightObjects;
        [SerializeField] private Canvas _canvas;
        [SerializeField] private Canvas _dummyCanvas;
        [SerializeField] private int _currentIndex = 5;
        private Coroutine _currMoveCoroutine;
        private IEnumerator _nextMoveCoroutine;

        public T CurrentSelected
        {
            get { return (_currentIndex >= 0 && _currentIndex < _objects.Length) ? _objects[_currentIndex] : null; }
        }

        /// <summary>
        /// Runs at most one move at a time; a press during a move only replaces the queued move, so
        /// the latest press wins and earlier ones are dropped.
        /// </summary>
        private void Update ()
        {
            if (_currMoveCoroutine == null && _nextMoveCoroutine != null)
            {
                _currMoveCoroutine = StartCoroutine(_nextMoveCoroutine);
                _nextMoveCoroutine = null;
            }
        }

        // Disabling the object stops a running move, so it no longer blocks the next one.
        private void OnDisable()
        {
            _currMoveCoroutine = null;
        }

        // Move canvas to next
        public virtual void OnLeftPressed()
        {
            // Stepping past the last item would leave the main set, so the canvas is snapped one
            // set-width first and the index shifted to match.
            if (_currentIndex == _objects.Length - 1)
            {
                _nextMoveCoroutine = DoSnapAndMove(_currentIndex + 1, 1);
            }
            else
            {
                _nextMoveCoroutine = DoMove(_currentIndex + 1);
            }
        }

        // Move canvas to previous
        public virtual void OnRightPressed()
        {
            if (_currentIndex == 0)
            {
                _nextMoveCoroutine = DoSnapAndMove(_currentIndex - 1, -1);
            }
            else
            {
                _nextMoveCoroutine = DoMove(_currentIndex - 1);
            }
        }

        /// <summary>
        /// Targets below zero or at or past _objects.Length wrap through the left or right copies;
        /// with 8 objects, a target of 9 ends at index 1.
        /// </summary>
        public void MoveToIndex(int target)
        {
            if (target < 0)
            {
                _nextMoveCoroutine = DoSnapAndMove(target, -1);
            }
            else if (target >= _objects.Length)
            {
                _nextMoveCoroutine = DoSnapAndMove(target, 1);
            }
            else
            {
                _nextMoveCoroutine = DoMove(target);
            }
        }

        // returns the object corresponding to a wrapping index from a set of
        // 3; main, left, and right.
        // main spans from 0 to _objects.Length - 1
        // left spans from -_objects.Length to -1
        // right spans from _objects.Length upwards
        private T ConstructImage(int wrappingIndex)
        {

            // Left and right copies must hold at least _objects.Length items each, or an index
            // from -Length to 2*Length-1 reads past their ends.
            if (wrappingIndex < 0)
            {
                return _leftObjects[wrappingIndex + _objects.Length];
            }
            if (wrappingIndex >= _objects.Length)
            {
                return _rightObjects[wrappingIndex - _objects.Length];
            }
            return _objects[wrappingIndex];
        }

        // Move canvas to this target index
        private IEnumerator DoMove(int target)
        {
            // Kept unwrapped so the item being left is looked up in the copy that is on screen,
            // not in the main set.
            int wrappingIndex = _currentIndex;
            // set new _currentIndex
            _currentIndex = target % _objects.Length;
            // C# % keeps the sign of the dividend, so -1 % 8 gives -1; adding the length brings it
            // into 0 to Length-1.
            if (_currentIndex < 0)
            {
                _currentIndex += _objects.Length;
            }

            // do the translation thang
            Vector3 startPos = _canvas.transform.position;
            Vector3 endPos = startPos;
            Vector3 lerpPos = startPos;
            // The canvas moves by the gap between the old and new item, so the new item ends where
            // the old one stood.
            endPos.x += ConstructImage(wrappingIndex).transform.position.x - ConstructImage(_currentIndex).transform.position.x;

            float time = 0;
            while (time < _moveDuration)
            {
                time += Time.deltaTime;
                // LerpUnclamped lets a curve overshoot past 1 for a bounce; the last frame can
                // also exceed 1 before the final snap.
                lerpPos.x = Mathf.LerpUnclamped(startPos.x, endPos.x, _movementCurve.Evaluate(time / _moveDuration));
                _canvas.transform.position = lerpPos;
                ConstructImage(_currentIndex).transform.localScale = Vector3.one + (Vector3.one * _scaleCurve.Evaluate(time / _moveDuration)) * _scaleAmount;
                ConstructImage(wrappingIndex).transform.localScale = Vector3.one + (Vector3.one * (1 - _scaleCurve.Evaluate(time / _moveDuration))) * _scaleAmount;
                yield return null;
            }
            // Snap to exact end values, because the loop's final time step rarely lands on
            // _moveDuration.
            _canvas.transform.position = endPos;
            ConstructImage(wrappingIndex).transform.localScale = Vector3.one;
            ConstructImage(_currentIndex).transform.localScale = Vector3.one + Vector3.one * _scaleAmount;
            // Clearing this lets Update start the next queued move; OnDisable clears it for a move
            // stopped early.
            _currMoveCoroutine = null;
        }

        // called on left/right input from user inputs when near the end of _objects
        // allows for wrapping, which normally breaks logic for _movement
        private IEnumerator DoSnapAndMove(int target, int sign)
        {
            // The dummy canvas width is taken as the width of one full set, so shifting by it
            // swaps in an identical copy with no visible jump.
            float width = (_dummyCanvas.transform as RectTransform).rect.width;
            Vector3 v = _canvas.transform.localPosition;
            v.x += width * sign;
            _canvas.transform.localPosition = v;
            ConstructImage(_currentIndex).transform.localScale = Vector3.one;
            // Shifts the index into the left or right copy's range to match the snapped canvas;
            // with 8 objects and sign 1, index 7 becomes -1.
            _currentIndex -= _objects.Length * sign;
            yield return StartCoroutine(DoMove(target));
        }
    }
}
