using UnityEngine;

namespace RENNOTIA.GFX.Utils
{
	/// <summary>
	/// What a render-target clear does, in GL.Clear's order.
	/// </summary>
	public struct ClearInstructions
	{
		public bool clearDepth;
		public bool clearColor;
		public Color backgroundColor;
		public float depth;

		public ClearInstructions(bool clearDepth, bool clearColor, Color backgroundColor, float depth)
		{
			this.clearDepth = clearDepth;
			this.clearColor = clearColor;
			this.backgroundColor = backgroundColor;
			this.depth = depth;
		}
	}

	public static class RenderTextureExtensions
	{
		/// <summary>
		/// Clears the texture once, outside any camera, and restores the active target.
		/// </summary>
		public static void ClearTarget(this RenderTexture target, ClearInstructions instructions)
		{
			RenderTexture previous = RenderTexture.active;
			RenderTexture.active = target;
			GL.Clear(instructions.clearDepth, instructions.clearColor, instructions.backgroundColor, instructions.depth);
			RenderTexture.active = previous;
		}
	}
}
