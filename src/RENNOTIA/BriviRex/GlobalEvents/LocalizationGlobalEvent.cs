/*
 * Ties the generic global event to LocalizationData payloads and to a serializable UnityEvent type
 * that carries them.
 */
using UnityEngine.Events;

namespace RENNOTIA.BriviRex.GlobalEvents
{
    public class LocalizationGlobalEvent : GenericGlobalEvent<LocalizationDataUnityEvent, LocalizationData> { }

    [System.Serializable]
    public class LocalizationDataUnityEvent : UnityEvent<LocalizationData> { }
}
