namespace RENNOTIA.BriviRex.Pointer
{
    using RENNOTIA.BriviRex.GlobalEvents;
    using UnityEngine;

    [AddComponentMenu("")]
    [GlobalEventListener(typeof(PointerInteractableGlobalEvent))]
    public class InteractionPointerGlobalEventListener : GenericGlobalEventListener
    {
        /// <summary>
        /// The event type to use.
        /// </summary>
        public PointerInteractableGlobalEvent GlobalEvent;

        /// <summary>
        /// The response to execute when triggered from some external call.
        /// </summary>
        public PointerInteractableUnityEvent Response;

        private void OnEnable()
        {
            // The true flag is passed through to GenericGlobalEvent.RegisterEvent, which decides
            // what it means.
            GlobalEvent.RegisterEvent(Response, true);
        }

        private void OnDisable()
        {
            GlobalEvent.UnregisterEvent(Response);
        }
    }
}
