using System.Collections;
using UnityEngine;

namespace RENNOTIA.BriviRex.Assets.Code.Prototype.Tango.UI
{
    /// <summary>
    /// Base of the slide-in bars and popups: Enter(true) slides the bar to the place it has in the
    /// scene, Enter(false) slides it away by _hiddenOffset. Bars start hidden. The GameObject stays
    /// active, so coroutines of subclasses keep running while it is hidden.
    /// </summary>
    public class SubBarUI : MonoBehaviour
    {
        [SerializeField] private Vector3 _hiddenOffset = new Vector3(0, -400, 0);
        [SerializeField] private float _slideDuration = 0.2f;

        private Vector3 _shownPosition;
        private Coroutine _slide;

        public bool IsShown { get; private set; }

        protected virtual void Awake()
        {
            _shownPosition = transform.localPosition;
            transform.localPosition = _shownPosition + _hiddenOffset;
        }

        public virtual void Enter(bool In)
        {
            IsShown = In;
            Vector3 target = In ? _shownPosition : _shownPosition + _hiddenOffset;
            if (_slide != null)
            {
                StopCoroutine(_slide);
                _slide = null;
            }
            if (isActiveAndEnabled && _slideDuration > 0)
            {
                _slide = StartCoroutine(Slide(target));
            }
            else
            {
                transform.localPosition = target;
            }
        }

        private IEnumerator Slide(Vector3 target)
        {
            Vector3 start = transform.localPosition;
            float time = 0;
            while (time < _slideDuration)
            {
                time += Time.deltaTime;
                transform.localPosition = Vector3.Lerp(start, target, time / _slideDuration);
                yield return null;
            }
            transform.localPosition = target;
            _slide = null;
        }
    }
}
