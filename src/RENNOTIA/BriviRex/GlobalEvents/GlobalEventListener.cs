/*
 * Switches a list of listener components on and off together with this component, and only in play
 * mode. GlobalEventListenerAttribute tags a listener class with the event type it serves.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;

namespace RENNOTIA.BriviRex.GlobalEvents
{
	[ExecuteInEditMode]
	public class GlobalEventListener : MonoBehaviour
	{
		public List<GenericGlobalEventListener> SubordinateListeners = new List<GenericGlobalEventListener>();

		private void OnEnable()
		{
			// ExecuteInEditMode makes these callbacks run in the editor as well; the isPlaying
			// check stops edit mode from toggling the listeners.
			if (Application.isPlaying)
			{
				for(int i = 0; i < SubordinateListeners.Count; i++)
				{
					SubordinateListeners[i].enabled = true;
				}
			}
		}

		private void OnDisable()
		{
			if (Application.isPlaying)
			{
				for (int i = 0; i < SubordinateListeners.Count; i++)
				{
					SubordinateListeners[i].enabled = false;
				}
			}
		}
	}

	public class GlobalEventListenerAttribute : System.Attribute
	{
		public System.Type EventType;

		public GlobalEventListenerAttribute(System.Type eventType)
		{
			EventType = eventType;
		}
    }
}
