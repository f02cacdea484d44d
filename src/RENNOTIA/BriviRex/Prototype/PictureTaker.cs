/*
 * Captures an offscreen picture of the current sculpture into a material texture. TakePicture aims
 * a disabled camera at bounds from BuildingSceneManager, fits its field of view, and starts
 * EncodePicture. EncodePicture renders into a private RenderTexture, reads it into a Texture2D,
 * can draw a black border, and assigns the result to the material for GameManager's current
 * sculpture. _isTakingScreenshot blocks new captures until that coroutine ends. The
 * SetPictureTexture overloads load encoded image bytes into the materials.
 */
using System.Collections;
using UnityEngine;


namespace RENNOTIA.BriviRex.Prototype
{
	public class PictureTaker : MonoBehaviour
	{
		private bool _isTakingScreenshot;

		[SerializeField] private Camera _camera;
		[SerializeField] private Vector2 _resolution = new Vector2 (1024f, 768f);
		[SerializeField] private Material _pictureFrameMaterial;

		[Tooltip ("Indexed to SculptureType enum")]
		[SerializeField] private Material[] _sculpturePictureMaterials;

		[Tooltip ("Indexed to SculptureType enum")]
		[SerializeField] private UnityEngine.UI.Image[] _tangoSculpturePictureImages;

		[Tooltip ("Manually creates a black border - IMPACTS Rendering Speed")]
		[SerializeField] private bool _blackBorder;        

		private readonly int PIXEL_MARGIN_BORDER = 20;
        private readonly TextureFormat PICTURE_FORMAT = TextureFormat.RGB24;

        private Bounds _sculptureBounds = new Bounds();
        private RenderTexture _snapshotRT;

        #region Accessors

        public bool IsTakingScreenshot {
			get { return _isTakingScreenshot; }
		}

        #endregion

		private void Awake ()
		{
			_snapshotRT = new RenderTexture ((int)_resolution.x, (int)_resolution.y, 24);
			_camera.targetTexture = _snapshotRT;
			// The camera is disabled so it draws only when EncodePicture calls Render, not every
			// frame.
			_camera.enabled = false;
		}

		private void Start ()
		{
		}

		private void Update ()
		{
			// The Z key starts a capture, and TakePicture ignores it while one is running.
			if (Input.GetKeyDown (KeyCode.Z)) {
				TakePicture ();
			}
		}

		public void TakePicture ()
		{
			if (!_isTakingScreenshot) {
				//Calculate the bounds of the sculpture and position/adjust the camera FOV relative to those bounds  
				_sculptureBounds = BuildingSceneManager.Instance.GetCurrentSculptureBounds ();
				_camera.transform.LookAt (_sculptureBounds.center);

				// Half-angle is the arc tangent of extents over distance, doubled and turned
				// into degrees, giving a vertical FOV wide enough to frame the bounds' bounding
				// sphere.
				_camera.fieldOfView = Mathf.Atan (_sculptureBounds.extents.magnitude / (_sculptureBounds.center - _camera.transform.position).magnitude) * Mathf.Rad2Deg * 2f;
				// Example: an extents magnitude of 1 at distance 4 gives atan(0.25) ≈ 14.04°,
				// doubled to ≈ 28.07°, then ×0.85 ≈ 23.9°, so the sculpture fills more of the
				// frame.
				_camera.fieldOfView *= 0.85f;
				_isTakingScreenshot = true;
				StartCoroutine (EncodePicture ());
			}
		}

		public Texture2D GetPictureFrameTexture ()
		{
			return (Texture2D)_pictureFrameMaterial.GetTexture ("_MainTex");
		}

		public Texture2D GetSculptureTexture (BriviRex.Prototype.UI.SculptureType type)
		{
			// The enum value is cast straight to an array index, so the material order must match
			// SculptureType.
			return (Texture2D)_sculpturePictureMaterials [(int)type].GetTexture ("_MainTex");
		}

		public void SetPictureTexture (byte[] p_TextureData)
		{
			// Null or empty data leaves the material untouched. LoadImage resizes the texture to
			// the decoded image, so the starting size does not limit the result.
			Texture2D texture = new Texture2D ((int)_resolution.x, (int)_resolution.y, PICTURE_FORMAT, false);
			
			if (p_TextureData != null) {
				if (p_TextureData.Length > 0) {
					texture.LoadImage (p_TextureData);
					texture.Apply ();
					
					_pictureFrameMaterial.SetTexture ("_MainTex", texture);
				}
			}			
		}

		public void SetPictureTexture (byte[] textureData, RENNOTIA.BriviRex.Prototype.UI.SculptureType type)
		{
			Texture2D texture = new Texture2D ((int)_resolution.x, (int)_resolution.y, PICTURE_FORMAT, false);

			if (textureData != null) {
				if (textureData.Length > 0) {
					texture.LoadImage (textureData);
					texture.Apply ();

					_sculpturePictureMaterials [(int)type].SetTexture ("_MainTex", texture);
				}
			}
		}

		private IEnumerator EncodePicture ()
		{
			// Waits until the current frame's rendering is done before the offscreen render and
			// readback.
			yield return new WaitForEndOfFrame ();
			var previousActiveRT = RenderTexture.active;
			// ReadPixels reads from the active RenderTexture, so the snapshot target is made
			// active and the previous target is restored at the end.
			RenderTexture.active = _snapshotRT;

			_camera.Render ();

			Texture2D snapShot = new Texture2D ((int)_resolution.x, (int)_resolution.y, PICTURE_FORMAT, false);
			snapShot.ReadPixels (new Rect (0, 0, _camera.pixelWidth, _camera.pixelHeight), 0, 0);
			
			if (_blackBorder) {

				#region Produce Border Around Picture

				// Strips are 20 pixels thick. At 1024×768 the horizontal array holds 1024×20 =
				// 20480 colors and the vertical one 768×20 = 15360.
				Color[] blackColLongArray = new Color[snapShot.width * PIXEL_MARGIN_BORDER];
				for (int i = 0; i < blackColLongArray.Length; i++) {
					blackColLongArray [i] = Color.black;
				}

				Color[] blackColHeightArray = new Color[snapShot.height * PIXEL_MARGIN_BORDER];
				for (int i = 0; i < blackColHeightArray.Length; i++) {
					blackColHeightArray [i] = Color.black;
				}

                //Bottom buffer
                snapShot.SetPixels (0, 0, snapShot.width, PIXEL_MARGIN_BORDER, blackColLongArray);

                //Top buffer
                snapShot.SetPixels (0, snapShot.height - PIXEL_MARGIN_BORDER, snapShot.width, PIXEL_MARGIN_BORDER, blackColLongArray);
                                
                //Left buffer
                snapShot.SetPixels (0, 0, PIXEL_MARGIN_BORDER, snapShot.height, blackColHeightArray);

                //Right buffer
                snapShot.SetPixels (snapShot.width - PIXEL_MARGIN_BORDER, 0, PIXEL_MARGIN_BORDER, snapShot.height, blackColHeightArray);

                #endregion
            }

			snapShot.Apply ();

			// The snapshot goes to the current sculpture's material, not to the picture-frame
			// material.
			_sculpturePictureMaterials [(int)RENNOTIA.BriviRex.Controllers.GameManager.Instance.CurrentSculpture].SetTexture ("_MainTex", snapShot);

			yield return null;
			
			RenderTexture.active = previousActiveRT;
			_isTakingScreenshot = false;
		}

		void OnDrawGizmos ()
		{
			Gizmos.color = Color.red;
			Gizmos.DrawWireCube (_sculptureBounds.center, _sculptureBounds.size);
		}
	}
}
