using System;
using UnityEngine.Events;

namespace RENNOTIA.Core
{
    /// <summary>
    /// Inspector-wired event with a bool argument.
    /// </summary>
    [Serializable]
    public class UnityBoolEvent : UnityEvent<bool>
    {
    }
}
