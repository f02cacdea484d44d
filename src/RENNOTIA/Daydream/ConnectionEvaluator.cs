/*
 * Holds the Inspector settings for reporting controller connection status: a start-up grace
 * period, success and failure UnityEvents, and a pair of bool events that carry opposite values
 * for the same change.
 */
using UnityEngine;
using UnityEngine.Events;

namespace RENNOTIA.Daydream {
	/// <summary>
	/// Displays a warning when there are issues with controller connections.
	/// </summary>
	public class ConnectionEvaluator : MonoBehaviour {
		/// <summary>
		/// The delay is in seconds and defaults to 3.
		/// </summary>
		[Tooltip("Amount of time to wait after start-up before displaying warnings about the controller connection, allowing time for the connection attempts to complete.")]
		public float InitialTimeout = 3f;
		/// <summary>
		/// Both private flags start false.
		/// </summary>
		private bool timeoutComplete = false;
		private bool connected = false;
		[Tooltip("UnityEvent to trigger when the controller connects.")]
		public UnityEvent OnConnectSuccess;
		[Tooltip("UnityEvent to trigger when the controller disconnects or fails to connect at start-up.")]
		public UnityEvent OnConnectFailed;
		[Tooltip("UnityEvent to trigger when the controller connections status changes. This is called with 'true' when a connection is created and 'false' when a connection is lost or can not be made.")]
		public Core.UnityBoolEvent OnConnectionChanged;
		/// <summary>
		/// Because this event carries the negated value, a listener that turns on with true is
		/// active while the controller is disconnected.
		/// </summary>
		[Tooltip("UnityEvent to trigger when the controller connections status changes. This is called with 'false' when a connection is created and 'true' when a connection is lost or can not be made.")]
		public Core.UnityBoolEvent OnConnectionChangedInverse;

		// Update is called once per frame
		void Update() {
		}
	}
}
