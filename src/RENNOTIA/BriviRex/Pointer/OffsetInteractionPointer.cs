/*
 * This pointer builds on InteractionPointer, adding an arm model and a ray tilted down from the
 * pointer's forward direction. Start places the pointer at the elbow chosen by Hand and parents it
 * to the matching shoulder. Each LateUpdate casts the tilted ray, updates the hovered object, its
 * hit point and the drawn line, and drags while the button is down. It then turns the shoulder
 * part of the way toward the pointer's rotation. The override replaces the base LateUpdate
 * entirely, so touch dragging and the base's current-interactable check do not run here.
 */
namespace RENNOTIA.BriviRex.Pointer
{
	using System;
	using UnityEngine;

	/// <summary>
	/// Headset interaction pointer.
	/// </summary>
	public class OffsetInteractionPointer : InteractionPointer
	{
		/// <summary>
		/// Right or Left handed
		/// </summary>
		[Tooltip("Right or Left handed")]
		public Handed Hand;
		public enum Handed { Right, Left, Unknown};

		public Transform RightElbow;
		public Transform LeftElbow;
		public Transform MiddleElbow;

		public Transform RightShoulder;
		public Transform LeftShoulder;
		public Transform MiddleShoulder;

		/// <summary>
		/// Pointer offset from the center of the screen
		/// </summary>
		public float PointerOffset = 12f;

		/// <summary>
		/// Angle in degrees between identity and this transform's world rotation, measured in the
		/// latest LateUpdate.
		/// </summary>
		private float currentAngle;

		/// <summary>
		/// Unity's Start.
		/// </summary>
		private void Start()
		{
			this.Pointer.sortingLayerName = "Pointer";
			// The elbow and shoulder for the selected Hand must be assigned, because Start reads
			// their positions directly.
			switch (Hand)
			{
				case Handed.Right:
					transform.position = RightElbow.position;
					transform.SetParent(RightShoulder);
					break;
				case Handed.Left:
					transform.position = LeftElbow.position;
					transform.SetParent(LeftShoulder);
					break;
				case Handed.Unknown:
					transform.position = MiddleElbow.position;
					transform.SetParent(MiddleShoulder);
					break;
			}
		}

		/// <summary>
		/// Unity's LateUpdate.
		/// </summary>
		protected override void LateUpdate()
		{

			// Calculate 12 degrees offset from center screen
			RaycastHit raycastHitResult;
			// Subtracting up × tan(offset) tilts the ray down by the offset angle. For 12 degrees,
			// tan is about 0.213, so the direction is forward − 0.213·up.
			Ray pointerRay = new Ray(transform.position, transform.forward - transform.up * Mathf.Tan(PointerOffset * Mathf.Deg2Rad));
			bool hasHit = Physics.Raycast(pointerRay, out raycastHitResult, MaxDistance, RaycastMask.value, QueryTriggerInteraction.Ignore);

			if (hasHit)
			{
				lastHit = raycastHitResult;

				GameObject hitGO = raycastHitResult.transform.gameObject;
				PointerInteractable pi = hitGO.GetComponent<PointerInteractable>();

				// Unlike the base class, this throws on a hit without PointerInteractable, so
				// every collider on RaycastMask layers needs one.
				if (pi == null)
				{
					Debug.LogError(hitGO.name + "." + raycastHitResult.collider.name + " Hit Pointer layer object that does not have a PointerInteractable component.", hitGO);
					throw new Exception("Hit Pointer layer object that does not have a PointerInteractable component.");
				}

				SetHoveredObject(pi);
				pi.SetHitPoint(lastHit.point, lastHit.normal);
				this.Pointer.SetPositions(new[] { this.Pointer.transform.position, lastHit.point });
			}
			else
			{
				SetHoveredObject(null);
				this.Pointer.SetPositions(new[] { this.Pointer.transform.position, pointerRay.GetPoint(MaxDistance) });
			}

			if (isButtonDown)
			{
				OnDrag();
			}

			// Lazy Pointer
			currentAngle = Quaternion.Angle(Quaternion.identity, transform.rotation);
			// Below 100 degrees, the shoulder turns halfway from identity toward the pointer's
			// rotation.
			if (currentAngle < 100f)
			{
				transform.parent.localRotation = Quaternion.Slerp(Quaternion.identity, transform.rotation, 0.5f);
			}
			else
			{
				// Past 100 degrees the slerp weight drops from 0.5 by (angle − 100) / 160. At 140
				// degrees it is 0.25, and at 180 degrees it is 0, which leaves the shoulder at
				// identity.
				transform.parent.localRotation = Quaternion.Slerp(Quaternion.identity, transform.rotation, 0.5f - ((currentAngle - 100f) / 80f / 2f));
			}

		}

	}
}
