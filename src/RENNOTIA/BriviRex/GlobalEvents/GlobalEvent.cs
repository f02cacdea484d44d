using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;

namespace RENNOTIA.BriviRex.GlobalEvents
{
	[CreateAssetMenu]
	public class GlobalEvent : ScriptableObject
	{
		[Tooltip("Should this event stick around to be triggered for objects that register for after it is raised but before sticky events are cleared?")]
		public bool Sticky;
		[HideInInspector, Tooltip("Developer notes for an event, not used in game.")]
		public string Notes;

		[System.NonSerialized]
		protected bool stuck;
		[System.NonSerialized]
		protected Object stickyData;
		[System.NonSerialized]
		protected readonly List<UnityEvent> events = new List<UnityEvent>();

		[System.Serializable]
		public class EventResponse
		{
            public GlobalEvent GlobalEvent;
			public UnityEvent Response;
		}

		/// <summary>
		/// Registers an event to be completed when this evet is raised. This will only listen for a single event that shares the same parameters as the event itself.
		/// </summary>
		/// <param name="response">{Type} event, what to do if the event is raised. Must match the type of this Global Event.</param>
		/// <param name="triggerStickyEvents"></param>
		public virtual void RegisterEvent(UnityEvent response, bool triggerStickyEvents = false)
		{
			if (response == null)
			{
				Debug.LogWarning("Trying to register a null response for " + name);
				return;
			}
			// There is no duplicate check, so registering twice makes the response fire twice for
			// each Raise. With triggerStickyEvents, a stuck event fires the response at once.
			events.Add(response);
			if (triggerStickyEvents && stuck)
				response.Invoke();
		}

		public void UnregisterEvent(UnityEvent response)
		{
			if (events.Contains(response))
			{
				events.Remove(response);
			}
		}

		/// <summary>
		/// Raises the GlobalEvent, if it is tagged as sticky this event will remain raised, at which time any future events that are registered will complete and fire the things registered.
		/// </summary>
		public virtual void Raise()
		{
			// Listeners run newest first. The backward loop lets a listener remove itself while
			// the event is being raised.
			for (var i = events.Count - 1; i >= 0; i--)
			{
				if (events[i] != null)
					events[i].Invoke();
			}
			// The stuck flag is set only after the listeners have run; RegisterEvent reads it.
			if (Sticky)
				stuck = true;
		}

        public void ClearStickyEvents()
        {
            stuck = false;
            stickyData = null;
        }
    }
}
