/*
 * Renders the layers in cullingMask through a replacement shader into a smaller offscreen buffer,
 * then blits the camera image through a material that samples that buffer as its distortion
 * texture. OnEnable builds the replacement definition and the buffer camera once and binds the
 * buffer to the material. OnPreRender refreshes the buffer before each camera render, and
 * OnRenderImage pushes distortionAmount and blits.
 */
using UnityEngine;

using RENNOTIA.GFX.Cameras;
using RENNOTIA.GFX.Shaders;
using RENNOTIA.GFX.Utils;

namespace RENNOTIA.GFX.ImageEffects
{
	public class ScreenSpaceDistortion : ImageFXBase
	{
		[Header("Camera Properties")]
		[SerializeField]
		private LayerMask cullingMask;

		[Header("Shader Properties")]
		[SerializeField]
		private Shader replacementShader;
		private ReplacementShaderDefinition replacementDef;

		[Header("Buffer Properties")]
		[SerializeField]
		[Tooltip("The scale of the buffer compared to the Screen size.")]
		private float bufferSize = 0.8f;
		private OffscreenBufferCamera offscreenBuffer;

		[Header("Effect Properties")]
		public float distortionAmount = 1.0f;
		private int id_Amount;
		private int id_Texture;
		
		#region Unity Methods
		protected override void Awake()
		{
			base.Awake();

			id_Amount = ShaderLib.Variables.ID_sgDistortionAmount;
			id_Texture = ShaderLib.Variables.ID_sgDistortionTex;
		}
		protected override void OnEnable()
		{
			base.OnEnable();

			// Created only once and kept across disable and enable, as is the buffer camera below.
			if (replacementDef == null)
			{
				replacementDef = ReplacementShaderDefinition.Create(replacementShader, "Distortion");
			}

			// The size is fixed when the buffer is first created: camera pixel size times
			// bufferSize, truncated. At 0.8, 1920x1080 gives 1536x864. The reused buffer is not
			// resized when the resolution changes later.
			offscreenBuffer = offscreenBuffer ?? OffscreenBufferCamera.Create(
				(int)(sourceCamera.pixelWidth * bufferSize),
				(int)(sourceCamera.pixelHeight * bufferSize),
				DepthBufferSize.ZERO,
				RenderTextureFormat.ARGB32,
				RenderTextureReadWrite.Linear,
				false,
				FilterMode.Bilinear,
				DepthTextureMode.None
			);
			offscreenBuffer.cullingMask = cullingMask;
			offscreenBuffer.clearFlags = CameraClearFlags.SolidColor;
			offscreenBuffer.backgroundColor = new Color(0.5f, 0.5f, 1.0f, 0.0f);

			// The texture is bound again on every enable because the base class destroys the
			// material on disable and creates a new one on enable.
			material.SetTexture(id_Texture, offscreenBuffer.Buffer);

			// Clears to the same colour as the buffer camera's background, so the buffer holds a
			// defined image from the moment it is bound.
			offscreenBuffer.Buffer.ClearTarget(new ClearInstructions(true, true, new Color(0.5f, 0.5f, 1.0f, 0.0f), 1f));
		}
		protected override void OnDisable()
		{
			base.OnDisable();
		}
		private void OnPreRender()
		{
			offscreenBuffer.Render(sourceCamera, replacementDef);
		}
		protected override void OnRenderImage(RenderTexture src, RenderTexture dst)
		{
			// Set every frame so that changes to distortionAmount take effect without re-enabling.
			material.SetFloat(id_Amount, distortionAmount);

			Graphics.Blit(src, dst, material, pass);
		}
		private void Reset()
		{
			GetShaders();
		}
		private void OnValidate()
		{
			if (shader == null || replacementShader == null)
				GetShaders();
		}
		#endregion

		#region Helper Methods
		private void GetShaders()
		{
			shader = ShaderLib.ImageFX.DistortionFX;
			replacementShader = ShaderLib.Replacement.Distortion;
		}
		#endregion
	}
}
