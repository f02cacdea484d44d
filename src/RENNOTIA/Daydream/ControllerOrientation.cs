using UnityEngine;

namespace RENNOTIA.Daydream {
	/// <summary>
	/// Represent the (3-DOF) orientation of the remote control for Google Daydream.
	/// 
	/// Update this transform to reflect the device's orientation while the app is executing.
	/// </summary>
	public class ControllerOrientation : MonoBehaviour {
		[Tooltip("Does the mapping happen in LateUpdate or in Update?")]
		public bool UseLateUpdate;
		[Tooltip("Should local rotation of this object be set to the Daydream controller orientation or the world rotation of this object be set to the Daydream controller orientation?")]
		public bool SetLocalRotation = false;

		/// <summary>
		/// Does nothing here; a subclass overrides it and honours SetLocalRotation.
		/// </summary>
		protected virtual void SetRotation() {
		}

		void Update() {
			// Exactly one of Update or LateUpdate calls SetRotation each frame; LateUpdate runs
			// after every Update, so its rotation wins that frame.
			if (!UseLateUpdate) {
				SetRotation();
			}
		}

		void LateUpdate() {
			if (UseLateUpdate) {
				SetRotation();
			}
		}
	}
}
