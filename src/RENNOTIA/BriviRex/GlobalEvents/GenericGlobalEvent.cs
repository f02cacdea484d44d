using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;

namespace RENNOTIA.BriviRex.GlobalEvents
{
    /// <summary>
    /// A global event that also carries a payload of type K to typed listeners of type T. Calling
    /// Raise(K) fires the untyped listeners from the base class first.
    /// </summary>
    public abstract class GenericGlobalEvent<T, K> : GlobalEvent where T : UnityEvent<K>
    {
        [System.NonSerialized]
        protected readonly List<T> genericEvents = new List<T>();

        /// <summary>
        /// Registers an event to be completed when this evet is raised. This will only listen for a single event that shares the same parameters as the event itself.
        /// </summary>
        /// <param name="response">{Type} event, what to do if the event is raised. Must match the type of this Global Event.</param>
        /// <param name="triggerStickyEvents"></param>
        public void RegisterEvent(T response, bool triggerStickyEvents = false)
        {
            // The same response can be added more than once, and it is then invoked once for each
            // time it was added. With triggerStickyEvents, a stuck event passes it the stored payload.
            genericEvents.Add(response);
            if (triggerStickyEvents && stuck)
                response.Invoke((K)(object)stickyData);
        }

        public void UnregisterEvent(T response, bool triggerStickyEvents = false)
        {
            if (genericEvents.Contains(response))
            {
                genericEvents.Remove(response);
            }
        }

        /// <summary>
        /// Raises the GlobalEvent, if it is tagged as sticky this event will remain raised, at which time any future events that are registered will complete and fire the things registered.
        /// </summary>
        /// <param name="data">{Type} the parameter to pass on.</param>
        public void Raise(K data)
        {
            if (Sticky)
                stickyData = data as Object;
            base.Raise();
            // The loop runs backwards so that a listener can unregister itself during Invoke
            // without an index being skipped.
            for (var i = genericEvents.Count - 1; i >= 0; i--)
            {
                genericEvents[i].Invoke(data);
            }
        }
    }

    public abstract class GenericGlobalEventListener : MonoBehaviour
    {

    }
}
