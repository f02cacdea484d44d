using UnityEngine;

namespace RENNOTIA.GFX.Cameras
{
	/// <summary>
	/// A disabled camera of its own that renders, on demand, into its own RenderTexture (Buffer).
	/// </summary>
	public class OffscreenBufferCamera
	{
		private readonly Camera camera;

		public RenderTexture Buffer { get; private set; }

		// Kept here as well, because Render copies the source camera over these.
		private int keptCullingMask = -1;
		private CameraClearFlags keptClearFlags = CameraClearFlags.SolidColor;
		private Color keptBackgroundColor = Color.black;
		private readonly DepthTextureMode depthTextureMode;

		public int cullingMask { set { keptCullingMask = camera.cullingMask = value; } }
		public CameraClearFlags clearFlags { set { keptClearFlags = camera.clearFlags = value; } }
		public Color backgroundColor { set { keptBackgroundColor = camera.backgroundColor = value; } }

		private OffscreenBufferCamera(Camera camera, RenderTexture buffer, DepthTextureMode depthTextureMode)
		{
			this.camera = camera;
			Buffer = buffer;
			this.depthTextureMode = depthTextureMode;
			Restore();
		}

		public static OffscreenBufferCamera Create(int width, int height, DepthBufferSize depth, RenderTextureFormat format, RenderTextureReadWrite readWrite, bool useMipMap, FilterMode filterMode, DepthTextureMode depthTextureMode)
		{
			RenderTexture buffer = new RenderTexture(width, height, (int)depth, format, readWrite);
			buffer.useMipMap = useMipMap;
			buffer.filterMode = filterMode;

			Camera camera = new GameObject("OffscreenBufferCamera").AddComponent<Camera>();
			// Never renders on its own, only through Render.
			camera.enabled = false;
			return new OffscreenBufferCamera(camera, buffer, depthTextureMode);
		}

		/// <summary>
		/// Renders what sourceCamera sees, with the replacement shader, into Buffer.
		/// </summary>
		public void Render(Camera sourceCamera, ReplacementShaderDefinition replacement)
		{
			camera.CopyFrom(sourceCamera);
			Restore();
			replacement.Render(camera);
		}

		private void Restore()
		{
			camera.cullingMask = keptCullingMask;
			camera.clearFlags = keptClearFlags;
			camera.backgroundColor = keptBackgroundColor;
			camera.depthTextureMode = depthTextureMode;
			camera.targetTexture = Buffer;
		}
	}
}
