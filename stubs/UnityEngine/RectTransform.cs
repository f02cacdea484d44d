// Stand-in for UnityEngine's RectTransform (not the real engine): a Transform with a size (sizeDelta) giving its rect.
using System;

namespace UnityEngine
{
    public sealed class RectTransform : Transform
    {
        [NonSerialized] private Vector2 _sizeDelta = new Vector2(100f, 100f);

        internal RectTransform()
        {
        }

        public Vector2 sizeDelta
        {
            get { return _sizeDelta; }
            set { _sizeDelta = value; }
        }

        // The rectangle in local space, centred on the pivot (the middle).
        public Rect rect
        {
            get { return new Rect(-0.5f * _sizeDelta.x, -0.5f * _sizeDelta.y, _sizeDelta.x, _sizeDelta.y); }
        }

        internal void CopyFrom(RectTransform other)
        {
            _sizeDelta = other._sizeDelta;
        }
    }
}
