/*
 * Base image effect that creates a Material from the serialized shader while enabled, destroys it
 * on disable, and blits each camera frame through the chosen pass. Awake first checks render
 * texture support, the attached camera and the shader.
 */
using UnityEngine;

namespace RENNOTIA.GFX
{
	/// <summary>
	/// A base class for attaching to Image Effect Camera objects.
	/// </summary>
	public class ImageFXBase : MonoBehaviour
	{
		[Header("Shader Properties")]
		[Tooltip("The Shader this Image Effect will use for the Blit.")]
		[SerializeField]
		protected Shader shader = null;
		[SerializeField]
		[Tooltip("The Pass the Shader will use.")]
		protected int pass = 0;

		protected Camera sourceCamera = null;
		protected Material material = null;

		#region Unity Messages
		protected virtual void Awake()
		{
			Assert.SupportsRenderTextures(this, Assert.Pragma.Exception);
			Assert.AttachedCamera(this, out sourceCamera, Assert.Pragma.Error);
			Assert.NotNull(this, shader, nameof(shader), Assert.Pragma.Error);
		}
		protected virtual void OnEnable()
		{
			// A destroyed Material compares equal to null in Unity, so enabling again after
			// OnDisable creates a fresh one.
			if (material == null)
				material = new Material(shader);
		}
		protected virtual void OnDisable()
		{
			if (material != null)
				Destroy(material);
		}
		protected virtual void OnRenderImage(RenderTexture src, RenderTexture dst)
		{
			Graphics.Blit(src, dst, material, pass);
		}
		#endregion
	}
}
