using UnityEngine;

namespace RENNOTIA.BriviRex.Prototype.Bricks
{
	/// <summary>
	/// What an InteractiveBrick is doing now (held, ...); stored in its _state.
	/// </summary>
	public abstract class BrickState
	{
		public InteractiveBrick Brick { get; private set; }

		protected BrickState(InteractiveBrick brick)
		{
			Brick = brick;
		}
	}

	/// <summary>
	/// The brick is held by the player; it can be turned about the up axis a step at a time.
	/// </summary>
	public class HeldBrickState : BrickState
	{
		public const float ROTATION_STEP = 90f;

		public HeldBrickState(InteractiveBrick brick) : base(brick)
		{
		}

		/// <summary>
		/// Turns the brick a step clockwise seen from above.
		/// </summary>
		public void RotateRight()
		{
			Rotate(ROTATION_STEP);
		}

		public void RotateLeft()
		{
			Rotate(-ROTATION_STEP);
		}

		private void Rotate(float degrees)
		{
			Transform t = Brick.transform;
			t.rotation = Quaternion.AngleAxis(degrees, Vector3.up) * t.rotation;
		}
	}
}
