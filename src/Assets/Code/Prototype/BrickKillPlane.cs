using UnityEngine;
using RENNOTIA.BriviRex.Prototype.Bricks;

namespace Assets.Code.Prototype
{
	/// <summary>
	/// Destroy bricks that fall on this plane
	/// </summary>
	public class BrickKillPlane : MonoBehaviour
	{
		void OnCollisionEnter(Collision collision)
		{
			if (collision.rigidbody != null)
			{
				// Bricks are looked up on the rigidbody, so a hit on any child collider of a brick
				// still counts.
				var brick = collision.rigidbody.GetComponent<InteractiveBrick>();
				if (brick != null)
				{
					brick.SelfDestruct(true);
				}
			}
		}
	}
}
