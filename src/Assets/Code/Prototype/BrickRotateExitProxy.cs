/*
 * Unity component holding an Inspector-assigned BrickRotateTrigger reference and receiving
 * trigger-exit callbacks.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

namespace Assets.Code.Prototype
{
	public class BrickRotateExitProxy : MonoBehaviour
	{
		public BrickRotateTrigger trig;

		private void OnTriggerExit(Collider c)
		{
		}
	}
}
