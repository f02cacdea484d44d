/*
 * Lets the user lay out a rectangular play area on an AR-detected plane, then moves, turns and
 * scales the shared play-mode hierarchy to fit it. Update reads one tap per frame; while the
 * preview runs, _UpdatePreviewMarkers either raycasts into the ARCore frame (PreviewInitial) to
 * put the centre and two diagonal corners, or raycasts a stored horizontal plane (ReplaceCorner)
 * to drag one corner while the opposite one stays put. UpdatePlayspaceDimensions then derives the
 * other two corners, enforces the minimum size and applies position, rotation and scale. A tap
 * goes through PlacePlayArea to FinalizePlayArea, which rescans pathfinding, lays out edge icons
 * and raises PlayAreaChangedGlobalEvent; CornerClick reopens editing from Finalized.
 */
using UnityEngine;
using RENNOTIA.FoxHole.Prototype.PlayControl;
using RENNOTIA.Core;
using System.Linq;
using System;
using System.Collections;
using System.Collections.Generic;
using RENNOTIA.BriviRex.Assets.Code.Prototype.Tango.UI;
using UnityEngine.UI;
using RENNOTIA.Breathe.UI;
using RENNOTIA.Entities;
using RENNOTIA.BriviRex.GlobalEvents;
using RENNOTIA.BriviRex.Prototype;
using RENNOTIA.BriviRex.Prototype.Pointer;
using RENNOTIA.BriviRex.Controllers;
using UnityEngine.Serialization;
using RENNOTIA.BriviRex.Assets.Code.Prototype.Tango;
using GoogleARCore;

namespace RENNOTIA.BriviRex.Assets.Code.Prototype
{
	/// <summary>
	/// Start stores the component in the static Instance, which other code uses to reach it.
	/// </summary>
	public class TangoPlayspaceUI : MonoBehaviour
	{
		[SerializeField]
		private GameObject book;

		public GlobalEvent PlayAreaChangedGlobalEvent;

		/// <summary>
		/// Null until Start runs.
		/// </summary>
		public static TangoPlayspaceUI Instance = null;

		private float FOV;

		/// <summary>
		/// Four corner markers named A to D by creation order; slots 0 and 1 hold the diagonal pair
		/// the user places, and slots 2 and 3 are derived from them. CornerClick reorders the list,
		/// so a slot does not always match its name suffix.
		/// </summary>
		private List<GameObject> previewMarkers;
		/// <summary>
		/// Shown only while the area is undersized in ReplaceCorner, sliding toward the direction
		/// the corner has to move.
		/// </summary>
		private GameObject errorMarker;

		/// <summary>
		/// Last AR hit position, lifted 0.025 above the plane.
		/// </summary>
		private Vector3 planeHit = Vector3.zero;

		/// <summary>
		/// Gates marker updates and tap placement in Update; StartPlayspaceSetup sets it and
		/// DepthPreviewOff clears it.
		/// </summary>
		private bool runPreview;
		/// <summary>
		/// Anchor on the hit plane, replaced on every successful preview hit.
		/// </summary>
		Anchor anchorPoint;


		[UnityEngine.Serialization.FormerlySerializedAs("bigText")]
		[SerializeField]
		private UnityEngine.GUIStyle bigButton;

		[SerializeField]
		public UnityEngine.GUIStyle bigLabel;

		public static UnityEngine.Camera UnscaledCamera;


		[SerializeField]
		private GlobalEvent UITurnOn;

		[SerializeField]
		private List<Entity> _hideWhenShowingPlayspaceUI;

		[HideInInspector]
		public MeshFilter tablePlayspaceMesh;

		private GameObject tablePlayspaceVisibleBorder;

		private Vector3 playspaceMeshSize;

		private Vector3 playspaceMeshCenter;

		[HideInInspector]
		public BoxCollider tablePlayspaceMeshCollider;		
		
		[SerializeField]
		private Entity tablePlayspaceEntity;

		[SerializeField]
		private Entity tableVisibleBorderEntity;

		[SerializeField]
		private Entity bookHandleColliderEntity;

		[SerializeField]
		private Entity customizerBuildAreaPivotEntity;

		[SerializeField]
		private Entity brickSpawnerEntity;

		GameObject brickSpawner;

		GameObject customizerBuildAreaPivot;

		BoxCollider bookHandleCollider;

		float colliderScale;

		[SerializeField]
		private GameObject playspaceCornerMarkerPrefab;

		/// <summary>
		/// Half the minimum extent on each axis: the area must be at least twice this along X and
		/// Z, and the first corner offset in PreviewInitial uses it unchanged.
		/// </summary>
		[SerializeField]
		private Vector3 MinPlayspaceXZ;

		List<GameObject> edgeInteractionPoints;

		[SerializeField]
		private GameObject EdgeInteractionPointPrefab;

		/// <summary>
		/// World centre of the area; the relocatable hierarchy is placed here.
		/// </summary>
		private Vector3 center;

		private Vector3 unadjustedCenter;

		private bool ReorientInStageTwo;

		/// <summary>
		/// Yaw of the camera's flattened forward at the last preview hit, without the user's
		/// rotation adjustment.
		/// </summary>
		private Quaternion orientation;

		/// <summary>
		/// orientation turned by rotationAdjustment about up; its right and forward are the area's
		/// axes.
		/// </summary>
		private Quaternion finalOrientation;

		/// <summary>
		/// Degrees added by AdjustRotationIfActive; wrapped into -45..45 while in ReplaceCorner.
		/// </summary>
		private float rotationAdjustment;

		/// <summary>
		/// Parent of the table mesh; its local scale sizes the area.
		/// </summary>
		private Transform relocatableRoot;

		/// <summary>
		/// When the screen-centre ray passes through any of these, the preview markers are hidden.
		/// </summary>
		[SerializeField]
		private List<Collider> BookColliders;

		/// <summary>
		/// Horizontal plane through the last AR hit; ReplaceCorner raycasts against this instead of
		/// ARCore.
		/// </summary>
		private Plane plane = default(Plane);


		public bool UnderSize {
			get {
				return underSize;
			}
		}

		/// <summary>
		/// Every assignment, even of the same value, resets underSize, switches the handle collider
		/// and border, and clears the input selection. Start must have found bookHandleCollider and
		/// the border before the first assignment, or the setter dereferences null.
		/// </summary>
		public State state
		{
			get
			{
				return _state;
			}
			set
			{
				_state = value;

				underSize = false;


				// Entering PreviewInitial turns off the corner effects that FinalizePlayArea
				// turned on.
				if (state == State.PreviewInitial && previewMarkers != null && previewMarkers.Count > 0) {
					foreach (var item in previewMarkers) {
						item.GetComponent<CornerMarkerClickThrough> ().Effects.SetActive (false);
					}
				}
					

				// The book handle is usable only when no layout is being edited, and the border
				// mesh is drawn only while editing.
				if (state == State.Idle || state == State.Finalized) {
					bookHandleCollider.enabled = true;
					tablePlayspaceVisibleBorder.GetComponent<MeshRenderer> ().enabled = false;
				} else {
					bookHandleCollider.enabled = false;
					tablePlayspaceVisibleBorder.GetComponent<MeshRenderer> ().enabled = true;
				}
					
				if (state == State.Idle)
				{
					tablePlayspaceVisibleBorder.SetActive (false);
				}
				else
				{
					// Adding 0 changes nothing except that in ReplaceCorner it wraps
					// rotationAdjustment into -45..45; it also sets the reticle to HandFocus.
					AdjustRotationIfActive(0);
					tablePlayspaceVisibleBorder.SetActive(true);

					bookHandleCollider.GetComponent<SimpleMovableController>().DetachIfAttached();
				}

				// InputController may not exist yet when Start sets Idle, so the failure is only
				// logged.
				try
				{
					InputController.Instance.ClearSelectedObject();
				}
				catch (Exception ex)
				{
					Debug.LogWarning("TangoPlayspaceUI starting up before GameManager? Probably not a big deal." + ex);
				}
			}
		}

		private State _state;

		public Vector3 Center {
			get {
				return center;
			}
			set {
				center = value;
			}
		}

		public bool EatOneTouchEvent {
			get {
				return eatOneTouchEvent;
			}
			set {
				eatOneTouchEvent = value;
			}
		}

		bool eatOneTouchEvent = false;

		public enum State
		{
			Idle,
			PreviewInitial,
			Finalized,
			ReplaceCorner
		}

		Vector3 replaceStartLocation;
		Vector3 replaceStartCenter;
		bool eatOneButtonEvent;
		bool underSize;


		/// <summary>
		/// Resolves scene objects through IEntityTracker before setting Idle, because the state
		/// setter uses bookHandleCollider and the border. Then builds four corner markers and the
		/// error marker as inactive children of this object.
		/// </summary>
		void Start()
		{
			Instance = this;

			var tracker = Services.Locate<IEntityTracker> ();


			if (tablePlayspaceMesh == null) 
			{
				tablePlayspaceMesh = tracker.Find(tablePlayspaceEntity).GetComponent<MeshFilter>();
			}

			if (tablePlayspaceVisibleBorder == null)
			{
				tablePlayspaceVisibleBorder = tracker.Find(tableVisibleBorderEntity).gameObject;
			}

			_arController = FindObjectOfType<ARCoreController>();
            _helloAR = FindObjectOfType<GoogleARCore.HelloAR.HelloARController>();
            bookHandleCollider = tracker.Find(bookHandleColliderEntity).GetComponent<BoxCollider>();
			customizerBuildAreaPivot = tracker.Find(customizerBuildAreaPivotEntity).gameObject;
			brickSpawner = tracker.Find(brickSpawnerEntity).gameObject;


			state = State.Idle;

			previewMarkers = new List<GameObject>();
			edgeInteractionPoints = new List<GameObject>();
			if (book == null)
			{
				book = BookController.Instance.gameObject;
			}

			ConfirmUnscaledCameraRef();

			relocatableRoot = tablePlayspaceMesh.transform.parent;
			tablePlayspaceMeshCollider = tablePlayspaceMesh.GetComponent<BoxCollider>();

			previewMarkers.Add(Instantiate(playspaceCornerMarkerPrefab));
			previewMarkers.Add(Instantiate(playspaceCornerMarkerPrefab));
			previewMarkers.Add(Instantiate(playspaceCornerMarkerPrefab));
			previewMarkers.Add(Instantiate(playspaceCornerMarkerPrefab));
			for (int ii = 0; ii < 4; ii++)
			{
				GameObject mark = previewMarkers[ii];
				mark.transform.SetParent(this.transform, false);
				mark.SetActive(false);
				// Suffixes each instance name with A, B, C or D by creation index.
				mark.name = string.Format("{0} :{1}", mark.name, "ABCD"[ii]);
			}

			errorMarker = Instantiate(playspaceCornerMarkerPrefab);
			errorMarker.transform.SetParent(this.transform, false);
			errorMarker.SetActive(false);
			// The error marker always shows its invalid indicator.
			SetMarkerState(errorMarker,true);

			Bounds meshBounds = tablePlayspaceMesh.mesh.bounds;
			playspaceMeshSize = meshBounds.size;
			// Mesh bounds centre measured from the first marker's position at this point.
			playspaceMeshCenter = meshBounds.center - previewMarkers[0].transform.position;

			colliderScale = 70;
			// The x size of the first BoxCollider under the mesh's parent is the unit for scaling:
			// the area scale is divided by it and its y part equals it, so y scale is always 1.
			// With 70, a 140 by 70 area scales to (2, 1, 1).
			colliderScale = tablePlayspaceMesh.transform.parent.GetComponentInChildren<BoxCollider>().size.x;

			Debug.Log(string.Format("size: {0}, center: {1}", playspaceMeshSize, playspaceMeshCenter));

			// When the inspector list is empty, the colliders are found by name under the book's
			// front and back spines.
			if (BookColliders == null || BookColliders.Count() < 1)
			{
				// This is pretty unreliable. Set it every session in the unity UI.
				Debug.LogError("Book colliders no longer linked for playspace visibility test. They will be slowly and tediously and unreliably located for you now. Good luck.");
				BookColliders = new List<Collider>();
				BookColliders.Add(BookController.Instance.gameObject.FindDescendant("FrontSpine").FindDescendant("pageCollider").GetComponent<Collider>());
				BookColliders.Add(BookController.Instance.gameObject.FindDescendant("BackSpine").FindDescendant("pageCollider").GetComponent<Collider>());
			}

		}
		/// <summary>
		/// Shows either the hover or the invalid indicator, never both.
		/// </summary>
		private void SetMarkerState(GameObject marker, bool reportUnderSize)
		{
			CornerMarkerClickThrough icon = marker.GetComponent<CornerMarkerClickThrough>();
			icon.HoverIndicator.SetActive(!reportUnderSize);
			icon.InvalidIndicator.SetActive(reportUnderSize);
		}
		/// <summary>
		/// Logs the tracked plane count, waits two seconds and starts itself again, repeating until
		/// stopped.
		/// </summary>
		private IEnumerator LessSpamyLogs()
		{
			Session.GetTrackables<TrackedPlane>(_newPlanes, TrackableQueryFilter.All);
			Debug.Log("Total Plane Count = " + _newPlanes.Count);
			yield return new WaitForSeconds(2f);
			StartCoroutine(LessSpamyLogs());

		}

		private void Update()
		{
			// A press is a touch that began this frame or a left mouse press.
			bool buttonPress = (Input.touchCount > 0 && Input.GetTouch(0).phase == UnityEngine.TouchPhase.Began) || Input.GetMouseButtonDown(0);

			// When ARCore pauses and then resumes tracking the chosen plane, the hierarchy is
			// re-applied, with the root back at the centre of the area as the preview leaves it.
			if (_targetPlane != null)
			{
				// A pause is remembered, so the hierarchy is re-applied once, on the first
				// tracking frame after it.
				if (_targetPlane.TrackingState == TrackingState.Paused)
				{
					_planeTrackingIsPaused = true;
				}
				if (_targetPlane.TrackingState == TrackingState.Tracking && _planeTrackingIsPaused)
				{
                    GameManager.Instance.RelocatablePlayModeHierarchy.transform.position = center;
                    GameManager.Instance.RelocatablePlayModeHierarchy.transform.rotation = finalOrientation;
					customizerBuildAreaPivot.transform.rotation = orientation;
					brickSpawner.transform.rotation = finalOrientation;
									    relocatableRoot.localPosition = Vector3.zero;
										// Same scale formula as UpdatePlayspaceDimensions, using
										// the last signedSize.
										relocatableRoot.localScale = new Vector3(Mathf.Abs(signedSize.x), colliderScale, Mathf.Abs(signedSize.z)) / colliderScale;
					_planeTrackingIsPaused = false;
				}

			}


			// EatOneTouchEvent blocks both marker updates and placement until the next press
			// clears it.
			if (runPreview && !EatOneTouchEvent)
			{
				_UpdatePreviewMarkers();

				if (state == State.PreviewInitial || state == State.ReplaceCorner)
				{
					if (TangoReticleUI.Instance.ReticleState != TangoReticleUI.ReticleMode.HandFocus)
					{
						TangoReticleUI.Instance.ReticleState = TangoReticleUI.ReticleMode.HandFocus;
					}
				}

				if (buttonPress)
				{
					PlacePlayArea();
				}
			}
			// Any press clears the flag after the check above, so exactly that press is swallowed.
			if (buttonPress)
			{
				
				EatOneTouchEvent = false;
			}

}

		/// <summary>
		/// Moves the markers toward the screen-centre point each frame, by AR hit in PreviewInitial
		/// and by stored-plane hit in ReplaceCorner.
		/// </summary>
		private void _UpdatePreviewMarkers()
		{
			ConfirmUnscaledCameraRef();

			float scale = TangoPoseScaler.WorldScale;
			Ray ray = Camera.main.ViewportPointToRay(new Vector3(0.5f, 0.5f, 1));
			// Looking at the book hides all markers and skips the rest of the update.
			if (BookColliders != null && BookColliders.Count() > 0 && BookColliders.Any(col => col.bounds.IntersectRay(ray)))
			{
				MarkersOff();
				return;
				
			}

			if (state == State.Finalized)
			{
				foreach (var marker in previewMarkers)
				{
					marker.SetActive(true);
				}
			}

			if (state == State.PreviewInitial)
			{
                if (_helloAR.PlanesHidden)
                {
                    _helloAR.ToggleARSearchingIcons(true);
                }
                TrackableHit hit;
                TrackableHitFlags raycastFilter = TrackableHitFlags.PlaneWithinPolygon | TrackableHitFlags.PlaneWithinBounds;

                // Raycast from screen centre against plane polygons and bounds; on a miss this
                // frame's layout stays as it was.
                if (Frame.Raycast(Screen.width / 2, Screen.height / 2, raycastFilter, out hit))
                {
                    Vector3 offset = new Vector3(0, .025f, 0);
                    planeHit = hit.Pose.position + offset;
                    _targetPlane = (TrackedPlane)hit.Trackable;
                    // Only the newest anchor is kept; destroying the old one detaches it.
                    if (anchorPoint != null) Destroy(anchorPoint.gameObject);
                    anchorPoint = hit.Trackable.CreateAnchor(new Pose(hit.Pose.position, Quaternion.identity));
                }
                else
                {
                    return;
                }
                // The centre follows the hit, and corners 0 and 1 sit mirrored through it at
                // MinPlayspaceXZ along the area axes: with x 20 and z 30, corner 1 is 20 right and
                // 30 forward of the centre and corner 0 the reverse.
                unadjustedCenter = center = planeHit;
				previewMarkers[0].SetActive(true);
				plane = new Plane(Vector3.up, planeHit);

				// Flattening the camera forward keeps the area turning only about the vertical
				// axis.
				Vector3 forward = Camera.main.transform.forward;
				forward.y = 0;
				forward.Normalize();
				orientation = Quaternion.LookRotation(forward, Vector3.up);

				previewMarkers[1].SetActive(true);
				finalOrientation = orientation * Quaternion.AngleAxis(rotationAdjustment, Vector3.up);
				Vector3 primaryOffset = finalOrientation * Vector3.right * MinPlayspaceXZ.x + finalOrientation * Vector3.forward * MinPlayspaceXZ.z;
				PlacePrimaryCornersRelativeToCenter(primaryOffset);

				// Corner 0 becomes the selected input object.
				InputController.Instance.SetSelectedObject(previewMarkers[0].GetComponent<Pointer.PointerInteractable>(), false);
				UpdatePlayspaceDimensions();
			}
			else if (state == State.ReplaceCorner)
			{
				// planeRaycastResult is also read by UpdatePlayspaceDimensions to place the error
				// marker.
				var validPoint = GetPointOnPlane(out planeRaycastResult);

				if (validPoint)
				{
					if (state == State.ReplaceCorner)
					{
						unadjustedCenter = center;
						// The corner diagonal to the clicked one stays fixed and slot 1 follows
						// the cursor, so the centre moves half the drag. Clicked corner at
						// (10,0,10) with centre at origin and a hit at (12,0,14) gives centre
						// (1,0,2), slot 1 at (12,0,14) and slot 0 at (-10,0,-10).
						center = replaceStartCenter + (planeRaycastResult - replaceStartLocation)/ 2;						
					}
					finalOrientation = orientation * Quaternion.AngleAxis(rotationAdjustment, Vector3.up);
					Vector3 offset = planeRaycastResult - center;
					PlacePrimaryCornersRelativeToCenter(offset);
						UpdatePlayspaceDimensions();
				}
			}
		}

		/// <summary>
		/// Height of the anchor above the plane's centre pose, also stored in _planeYOffset.
		/// </summary>
		float GetPlaneOffset(TrackedPlane plane, Anchor anchor)
		{
            _planeYOffset = anchor.transform.position.y - plane.CenterPose.position.y;
            return _planeYOffset;
		}

		/// <summary>
		/// newResult is always written from the distance Plane.Raycast reports, even on a miss, so
		/// callers check the return value first.
		/// </summary>
		private bool GetPointOnPlane(out Vector3 newResult)
		{
			float dist = 0;
			Ray ray = Camera.main.ViewportPointToRay(new Vector3(0.5f, 0.5f, 1));
			bool retVal = plane.Raycast(ray, out dist);
			newResult = ray.GetPoint(dist);
			return retVal;
		}

		/// <summary>
		/// Places corners 0 and 1 as a diagonal pair mirrored through center.
		/// </summary>
		void PlacePrimaryCornersRelativeToCenter(Vector3 offset)
		{
			previewMarkers[0].transform.position = center - offset;
			previewMarkers[1].transform.position = center + offset;
		}
		/// <summary>
		/// Caches the unscaled camera from the scaler; returns false while the scaler has no
		/// instance.
		/// </summary>
		bool ConfirmUnscaledCameraRef()
		{
			if (UnscaledCamera == null)
			{
				if (TangoPoseScaler.Instance == null)
				{
					return false;
				}
				UnscaledCamera = TangoPoseScaler.Instance.UnscaledCamera;
			}
			return true;
		}

		void MarkersOff()
		{
			foreach (var marker in previewMarkers)
			{
				marker.SetActive(false);
			}
		}

		void ConfigureFOV()
		{
			ConfirmUnscaledCameraRef();
			Camera.main.fieldOfView = FOV;
			if (TangoPoseScaler.Instance != null && TangoPoseScaler.Instance.UnscaledCamera != null)
			{
				TangoPoseScaler.Instance.UnscaledCamera.fieldOfView = FOV;
			}
		}

		/// <summary>
		/// Enters PreviewInitial and dismisses the entities in _hideWhenShowingPlayspaceUI. With
		/// fromClick, the next PlacePlayArea call is ignored.
		/// </summary>
		public void StartPlayspaceSetup(bool fromClick = false)
		{
			runPreview = true;
			state = State.PreviewInitial;

			Debug.Log("Entered Preview Initial State");
			if (UITurnOn)
			{
				UITurnOn.Raise();
			}
			SetOtherUI(false);

			if (fromClick)
			{
				eatOneButtonEvent = true;
			}

		}

		/// <summary>
		/// Does nothing while the area is undersized.
		/// </summary>
		public void DepthPreviewOff()
		{
			if (UnderSize)
			{
				return;
			}
			runPreview = false;
			MarkersOff();
			SetOtherUI(true);
		}

		void SetOtherUI(bool on)
		{
			var canvas = Services.Locate<ICanvasManager>();

			foreach (var a in _hideWhenShowingPlayspaceUI)
			{
				if (on)
				{
					canvas.ShowOnTop(a);
					continue;
				}
				canvas.Dismiss(a);
			}
		}


		/// <summary>
		/// Waits two frames, then finalizes.
		/// </summary>
		IEnumerator SetFinalizedInABit()
		{
			yield return null;
			yield return null;
			FinalizePlayArea();
		}

		/// <summary>
		/// In PreviewInitial a tap finalizes two frames later; in ReplaceCorner it finalizes at
		/// once, but only at or above the minimum size. Other states ignore the tap.
		/// </summary>
		public void PlacePlayArea()
		{
			if (eatOneButtonEvent)
			{
				eatOneButtonEvent = false;
				return;
			}
			if (previewMarkers[0].activeSelf && state == State.PreviewInitial)
			{
				StartCoroutine(SetFinalizedInABit());
			}
			else if (previewMarkers[1].activeSelf && state == State.ReplaceCorner && !UnderSize)
			{
				state = State.Finalized;
				Debug.Log("Entered finalized state");
				FinalizePlayArea();
			}
		}
		/// <summary>
		/// Derives the signed size from the diagonal of corners 0 and 1, projected onto the area
		/// axes.
		/// </summary>
		void UpdatePlayspaceDimensions()
		{
		    signedSize = Vector3.zero;
			var baseTransform = previewMarkers[0].transform;
			Vector3 right = finalOrientation * Vector3.right;
			Vector3 forward = finalOrientation * Vector3.forward;
		    OffsetMaths(ref signedSize, right, forward);

			 underSize = false;
			Vector3 correctionVector = Vector3.zero;
			// An axis under twice the minimum is clamped with its sign kept: x of -12 with
			// MinPlayspaceXZ.x 20 becomes -40, and the error direction gains -right. Mathf.Sign(0)
			// is 1, so a zero extent grows along +right.
			if (Mathf.Abs(signedSize.x) < MinPlayspaceXZ.x * 2)
			{
				var sign = Mathf.Sign(signedSize.x);
				correctionVector +=  right * sign;
				signedSize.x = MinPlayspaceXZ.x * sign *2;
				underSize = true;
			}

			if (Mathf.Abs(signedSize.z) < MinPlayspaceXZ.z *2)
			{
				var sign = Mathf.Sign(signedSize.z);
				correctionVector += forward * sign;
				signedSize.z = MinPlayspaceXZ.z * sign *2;
				underSize = true;

			}

			// Corners are re-placed around center at the clamped size, and the size is recomputed
			// from them.
			if (underSize)
			{
				PlacePrimaryCornersRelativeToCenter(right * signedSize.x / 2 + forward * signedSize.z / 2);
				OffsetMaths(ref signedSize, right, forward);
			}

			// Corners 2 and 3 complete the rectangle from corner 0 along right and forward.
			previewMarkers[2].transform.position = baseTransform.position + right * signedSize.x;
			previewMarkers[3].transform.position = baseTransform.position + forward * signedSize.z;

			// The error marker takes the rotation of whichever corner lies nearest the ray hit.
			Vector3 best = baseTransform.position;
			errorMarker.transform.rotation = baseTransform.rotation;
			for (int ii = 1; ii < 4; ii++) {
				if (Vector3.SqrMagnitude (planeRaycastResult - best) > Vector3.SqrMagnitude(planeRaycastResult - previewMarkers[ii].transform.position)) {
					best = previewMarkers [ii].transform.position;
					errorMarker.transform.rotation = previewMarkers [ii].transform.rotation;
				}
			}
			// Loops once per second from the hit out to ten times the correction vector.
			Vector3 farPoint = planeRaycastResult + correctionVector * 10;
			errorMarker.transform.position = Vector3.Lerp (planeRaycastResult, farPoint, Time.time % 1);




			bool showingErrorMarker = underSize && state == State.ReplaceCorner;

			tablePlayspaceVisibleBorder.GetComponent<MeshRenderer> ().material.color = showingErrorMarker ? Color.red : Color.white;

			foreach (var marker in previewMarkers)
			{
				marker.SetActive(true);
			}
			errorMarker.SetActive(showingErrorMarker);
			// The shared hierarchy follows the layout on every update.
			GameManager.Instance.RelocatablePlayModeHierarchy.transform.position = center;
			GameManager.Instance.RelocatablePlayModeHierarchy.transform.rotation = finalOrientation;
			// Unlike the other objects, the customizer pivot gets the orientation without the
			// rotation adjustment.
			customizerBuildAreaPivot.transform.rotation = orientation;
			brickSpawner.transform.rotation = finalOrientation;
			relocatableRoot.localPosition = Vector3.zero;

			relocatableRoot.localScale = new Vector3(Mathf.Abs(signedSize.x), colliderScale, Mathf.Abs(signedSize.z)) / colliderScale;

			// Corners 0 and 2 get the quarter-turn facing center; their diagonal partners take the
			// turn two steps (180°) on, facing in from the other side.
			int lowIndex = 0;
			FindOrientationForCorner(0, ref lowIndex);
			previewMarkers[1].transform.rotation = rots[(lowIndex + 2) % 4] * finalOrientation;
			FindOrientationForCorner(2, ref lowIndex);
			previewMarkers[3].transform.rotation = rots[(lowIndex + 2) % 4] * finalOrientation;
		}

		/// <summary>
		/// Writes the diagonal from corner 0 to 1, projected on right and forward, into x and z; y
		/// is left unchanged.
		/// </summary>
		Vector3 OffsetMaths(ref Vector3 signedSize, Vector3 right, Vector3 forward)
		{
			var diagonal = previewMarkers[1].transform.position - previewMarkers[0].transform.position;
			signedSize.x = Vector3.Dot(diagonal, right);
			signedSize.z = Vector3.Dot(diagonal, forward);
			return diagonal;
		}

		/// <summary>
		/// Tries the four quarter-turns of finalOrientation and keeps the one whose
		/// forward-plus-right step from the corner lands nearest center. It applies that turn and
		/// reports its index.
		/// </summary>
		void FindOrientationForCorner(int index, ref int lowIndex)
		{
			var leastDistance = float.PositiveInfinity;
			Quaternion leastRot = Quaternion.identity;
			lowIndex = -1;
			var xform = previewMarkers[index].transform;
			for (int jj = 0; jj < 4; jj++)
			{
				var quat = rots[jj] * finalOrientation;
				var dist = (center - (xform.position + quat * Vector3.forward + quat * Vector3.right)).sqrMagnitude;
				if (dist < leastDistance)
				{
					lowIndex = jj;
					leastDistance = dist;
					leastRot = quat;
				}
			}
			xform.rotation = leastRot;
		}

		/// <summary>
		/// Sets the pathfinding bounds to the mesh renderer bounds times 1.5 plus 10 per axis, so
		/// 40x1x60 gives 70x11.5x100, then starts an async rescan.
		/// </summary>
		void FinalizePlayArea()
		{
			state = State.Finalized;

			_helloAR.ToggleARSearchingIcons(false);

			InputController.Instance.ClearSelectedObject();

			tablePlayspaceMesh.gameObject.SetActive(true);
			var bounds  = tablePlayspaceMesh.GetComponent<Renderer>().bounds;
			AstarPath.active.astarData.recastGraph.forcedBoundsCenter = center;
			AstarPath.active.astarData.recastGraph.forcedBoundsSize = (bounds.size) * 1.5f + Vector3.one * 10;
			Debug.Log("Scanning now...");
			GameManager.Instance.RescanAstarAsync();

			// Edge icons are pooled: all are hidden, then reused in order, with a new one made
			// only when the pool runs out.
			foreach (var icon in edgeInteractionPoints)
			{
				icon.SetActive(false);
			}
			int iconIndex = 0;
			// ii ^ 1 pairs corner 0 with 1 and 2 with 3. Icons go every 12.5 units along each
			// corner's right axis while more than 12.5 remains, so a 40-unit edge gets three.
			for (int ii = 0; ii < 4; ii++)
			{
				var mark1 = previewMarkers[ii];
				var mark2 = previewMarkers[ii ^ 1];

				mark1.GetComponent<CornerMarkerClickThrough>().Effects.SetActive(true);

				float dist = Vector3.Dot(mark2.transform.position - mark1.transform.position, mark1.transform.right);
				var from = mark1.transform.position;
				while (dist > 12.5f)
				{
					if (iconIndex >= edgeInteractionPoints.Count())
					{
						edgeInteractionPoints.Add(Instantiate(EdgeInteractionPointPrefab));
					}
					var icon = edgeInteractionPoints[iconIndex];
					iconIndex++;

					icon.SetActive(true);
					icon.transform.position = from;
					icon.transform.rotation = mark1.transform.rotation * Quaternion.AngleAxis(180, Vector3.up);
					from += mark1.transform.right * 12.5f;
					dist -= 12.5f;
				}
			}

			PlayAreaChangedGlobalEvent.Raise();
		}	

		/// <summary>
		/// Rotation changes only during preview or corner replacement, but the reticle is set to
		/// HandFocus in every state.
		/// </summary>
		public void AdjustRotationIfActive(float deg)
		{
				
			if (state == State.PreviewInitial || state == State.ReplaceCorner)
			{
				rotationAdjustment += deg;
				if (state == State.ReplaceCorner)
				{
					// Wraps into -45..45: 100 becomes 10, and 80 becomes -10.
					rotationAdjustment = rotationAdjustment % 90;
					if (rotationAdjustment > 45)
					{
						rotationAdjustment -= 90;
					}
					else if (rotationAdjustment < -45)
					{
						rotationAdjustment += 90;
					}
				}

				InputController.Instance.ClearSelectedObject();
				}
			TangoReticleUI.Instance.ReticleState = TangoReticleUI.ReticleMode.HandFocus;
		}

		/// <summary>
		/// Acts only from Finalized. Setting both eat flags stops the click from also placing the
		/// area or moving markers.
		/// </summary>
		public void CornerClick(GameObject from)
		{
			if (state != State.Finalized)
			{
				return;
			}
			state = State.ReplaceCorner;
			eatOneButtonEvent = true;
			EatOneTouchEvent = true;
			var idx = previewMarkers.IndexOf(from);

			Debug.Log(string.Format("idx == {0}:{1}", idx, from.name));

			//flip to A/B
			if (idx > 1)
			{
				// Swapping whole pairs brings the clicked corner into slot 0 or 1 while each
				// diagonal pair stays together.
				var mark1 = previewMarkers[2];
				var mark2 = previewMarkers[3];
				previewMarkers[2] = previewMarkers[0];
				previewMarkers[3] = previewMarkers[1];
				previewMarkers[0] = mark1;
				previewMarkers[1] = mark2; 
				idx = idx &= 1;
			}

			// The clicked corner then goes to slot 0, whose position is taken as the drag start.
			if (idx == 1)
			{
				var mark = previewMarkers[1];
				previewMarkers[1] = previewMarkers[0];
				previewMarkers[0] = mark;
			}

			InputController.Instance.SetSelectedObject(previewMarkers[0].GetComponent<Pointer.PointerInteractable>(), false);
			// ReplaceCorner measures drags from this corner position and this centre.
			replaceStartLocation = previewMarkers[0].transform.position;
			replaceStartCenter = center;
		}
		/// <summary>
		/// Latest centre-ray hit on the stored plane.
		/// </summary>
		Vector3 planeRaycastResult = Vector3.zero;
		/// <summary>
		/// Area extent along right (x) and forward (z); the sign shows which side of corner 0
		/// corner 1 lies on.
		/// </summary>
		Vector3 signedSize;

		Transform fakeAnchor;
		private ARCoreController _arController;
		private TrackedPlane _targetPlane;
        private bool _planeTrackingIsPaused;
        private float _planeYOffset;
        private GoogleARCore.HelloAR.HelloARController _helloAR;

        /// <summary>
        /// The four quarter-turns about up used to pick corner marker rotations.
        /// </summary>
        Quaternion[] rots = new Quaternion[4]{
			Quaternion.identity,
			Quaternion.Euler(0,90,0),
			Quaternion.Euler(0,180,0),
			Quaternion.Euler(0,270,0)
		};

		/// <summary>
		/// Reused buffer for GetTrackables.
		/// </summary>
		private List<TrackedPlane> _newPlanes = new List<TrackedPlane>();



	} 

}
