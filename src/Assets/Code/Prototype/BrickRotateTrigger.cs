/*
 * When a brick collider enters this trigger and no other brick collider is already inside, the
 * brick is rotated one step if it is being held, a whoosh may play, and an animator trigger fires.
 * The collider list is filled on entry, emptied on exit and cleared on disable.
 */
using RENNOTIA.Frostbound.Audio;
using RENNOTIA.BriviRex;
using RENNOTIA.BriviRex.Prototype.Bricks;
using System.Collections.Generic;
using UnityEngine;

namespace Assets.Code.Prototype
{
	public class BrickRotateTrigger : MonoBehaviour
	{
		public Animator animator;
		public AudioAsset whoosh;
		public bool shouldRotateClockwise = true;

		public string trigger = "Rotate";

		/// <summary>
		/// Rotation only fires while this list is empty, so a brick with several colliders still
		/// rotates just once per entry.
		/// </summary>
		List<Collider> _detectedBrickColliders = new List<Collider>();

		void OnTriggerEnter(Collider collider)
		{
			if (collider.attachedRigidbody != null)
			{
				var brick = collider.attachedRigidbody.GetComponent<InteractiveBrick>();

				if (brick != null)
				{
					// Colliders destroyed inside send no exit, so they are dropped here.
					_detectedBrickColliders.RemoveAll(c => c == null);
					if (_detectedBrickColliders.Count == 0)
					{
						var state = brick._state;

						if (state != null && state is HeldBrickState)
						{ 
							if (shouldRotateClockwise)
							{
								(state as HeldBrickState).RotateRight();
							}
							else 
							{
								(state as HeldBrickState).RotateLeft();
							}

							if (whoosh != null)
							{
								TrivialAudioPool.PlayAudioAsset(whoosh, transform.position, null, false);
							}

							animator.SetTrigger(trigger);
						}
					}					

					// The entering collider is added only after the empty check, so it cannot
					// block its own rotation.
					if (!_detectedBrickColliders.Contains(collider))
					{
						_detectedBrickColliders.Add(collider);
					}
				}
			}
		}

		void OnDisable()
		{
			// Clearing the list lets the next entry rotate again after the trigger is re-enabled.
			_detectedBrickColliders.Clear();
			animator.ResetTrigger(trigger);
		}

		void OnTriggerExit(Collider collider)
		{
			if (collider.attachedRigidbody != null)
			{
				var brick = collider.attachedRigidbody.GetComponent<InteractiveBrick>();

				if (brick != null)
				{
					if (_detectedBrickColliders.Contains(collider))
					{
						_detectedBrickColliders.Remove(collider);
					}

					if (_detectedBrickColliders.Count == 0)
					{
					}
				}
			}
		}
	}
}
