/*
 * Serializable UnityEvent with a single DynamicValue argument, so Unity can serialize and show it.
 */
using UnityEngine.Events;

namespace RENNOTIA.Dynamics
{
    [System.Serializable]
    public class DynamicValueUnityEvent : UnityEvent<DynamicValue>
    { }
}
