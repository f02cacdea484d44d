/*
 * While enabled, registers Response on the assigned localization event and gets the stored payload
 * at once if the event is sticky and already raised; unregisters when disabled. GlobalEvent must
 * be assigned before enabling.
 */
using RENNOTIA.BriviRex.GlobalEvents;
using UnityEngine;
using UnityEngine.Events;

namespace RENNOTIA.BriviRex.Prototype.Bricks
{
    [AddComponentMenu("")]
    [GlobalEventListenerAttribute(typeof(LocalizationGlobalEvent))]
    public class LocalizationGlobalEventListener : GenericGlobalEventListener
	{
		public LocalizationGlobalEvent GlobalEvent;
		public LocalizationDataUnityEvent Response;

		private void OnEnable()
		{
			GlobalEvent.RegisterEvent(Response, true);
		}

		private void OnDisable()
		{
            GlobalEvent.UnregisterEvent(Response);
		}
	}
}
