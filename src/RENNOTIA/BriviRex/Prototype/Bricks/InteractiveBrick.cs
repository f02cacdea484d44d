using UnityEngine;

namespace RENNOTIA.BriviRex.Prototype.Bricks
{
	/// <summary>
	/// A brick the player can pick up; _state is what it is doing now.
	/// </summary>
	public class InteractiveBrick : MonoBehaviour
	{
		public BrickState _state;

		/// <summary>
		/// Made at the brick's place when it self-destructs with effect.
		/// </summary>
		public GameObject DestroyEffect;

		/// <summary>
		/// Removes the brick (at the end of the frame); withEffect also spawns DestroyEffect.
		/// </summary>
		public void SelfDestruct(bool withEffect)
		{
			_state = null;
			if (withEffect && DestroyEffect != null)
			{
				Instantiate(DestroyEffect, transform.position, transform.rotation);
			}
			Destroy(gameObject);
		}
	}
}
