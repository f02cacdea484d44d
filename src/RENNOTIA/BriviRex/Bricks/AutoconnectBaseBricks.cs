/*
 * Connects the base brick to nearby connection fields whenever it is enabled and clears all its
 * connections when it is disabled.
 */
using LEGO;
using UnityEngine;

namespace RENNOTIA.BriviRex.Bricks
{
	/// <summary>
	/// Automatically connects baseplates to neighbouring tiles
	/// </summary>
	[RequireComponent(typeof(BaseBrick))]
	public class AutoconnectBaseBricks : MonoBehaviour
	{
		private BaseBrick baseBrick;

		private void OnEnable()
		{
			baseBrick = GetComponent<BaseBrick>();
			baseBrick.ConnectToNearbyConnectionFields();
		}

		private void OnDisable()
		{
			baseBrick.ClearAllConnections();
		}
	}
}
