/*
 * Serializable UnityEvent that passes a bool flag and a Vector2 to its listeners.
 */
using UnityEngine;

namespace Assets.Code.Prototype.Pointer
{
    [System.Serializable]
    public class TouchChangedUnityEvent : UnityEngine.Events.UnityEvent<bool, Vector2> { }
}
