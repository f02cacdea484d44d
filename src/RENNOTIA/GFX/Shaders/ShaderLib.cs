/*
 * Groups shader property ids and shader lookups by use; the ids are computed once when Variables
 * is first touched, while each shader property calls Shader.Find again on every read.
 */
using UnityEngine;

namespace RENNOTIA.GFX.Shaders
{
	/// <summary>
	/// Central lookup of the project's shaders and shader property ids.
	/// </summary>
	public static class ShaderLib
	{
		public static class Variables
		{
			public static int ID_sgDistortionAmount { get; } = Shader.PropertyToID("_sgDistortionAmount");
			public static int ID_sgDistortionTex { get; } = Shader.PropertyToID("_sgDistortionTex");
		}

		public static class ImageFX
		{
			public static Shader DistortionFX { get { return Shader.Find("Hidden/RENNOTIA/ImageFX/Distortion"); } }
		}

		public static class Replacement
		{
			public static Shader Distortion { get { return Shader.Find("Hidden/RENNOTIA/Replacement/Distortion"); } }
		}
	}
}
