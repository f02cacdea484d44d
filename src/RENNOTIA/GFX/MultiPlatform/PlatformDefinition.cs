/*
 * Holds quality values that Apply writes into Unity's global shader LOD limit and QualitySettings,
 * affecting every camera.
 */
using UnityEngine;

namespace RENNOTIA.GFX.MultiPlatform
{
	public class PlatformDefinition : ScriptableObject
	{
		public int maxShaderLOD = 300;
		public int maxFXLOD;
		public float lodBias = 1.0f;
		public int antiAliasing;
		/// <summary>
		/// Unity drops this many mip levels, so a value of 1 uses half-resolution textures.
		/// </summary>
		public int masterTextureLimit;

		

		public void Apply()
		{
			Shader.globalMaximumLOD = maxShaderLOD;
			QualitySettings.masterTextureLimit = masterTextureLimit;
			QualitySettings.lodBias = lodBias;
			QualitySettings.antiAliasing = antiAliasing;

		}
	}

}
