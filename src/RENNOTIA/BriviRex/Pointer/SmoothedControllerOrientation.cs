namespace RENNOTIA.BriviRex.Pointer
{
	using UnityEngine;
	using RENNOTIA.Daydream;

	/// <summary>
	/// Overrides the SetRotation method in ControllerOrientation just incase slow orientations are desirable.
	/// </summary>
	public class SmoothedControllerOrientation : RENNOTIA.Daydream.ControllerOrientation
	{
		// Slow rotation reduction 0.0f - 1.0f
		public float AngleTolerance = 0.01f; 
		private Quaternion smoothedRotation = Quaternion.identity;

		/// <summary>
		/// Empty override, so this component applies no rotation at all and AngleTolerance is never
		/// read.
		/// </summary>
		protected override void SetRotation()
		{
		}
	}
}
