using UnityEngine;

namespace RENNOTIA.Daydream
{
	/// <summary>
	/// The player rig. It outlives scene loads, because Preloader still uses it after the main
	/// scene is in; a later copy warns and removes itself.
	/// </summary>
	public class DaydreamPlayer : MonoBehaviour
	{
		public static DaydreamPlayer Instance { get; private set; }

		/// <summary>
		/// Set while the main scene loads (Preloader), so the load is not started twice.
		/// </summary>
		public bool Loading { get; set; }

		private void Awake()
		{
			if (Instance != null && Instance != this)
			{
				Debug.LogWarning("DaydreamPlayer Instance already exists.");
				Destroy(this);
				return;
			}
			Instance = this;
			if (transform.parent == null)
			{
				DontDestroyOnLoad(gameObject);
			}
		}

		private void OnDestroy()
		{
			if (Instance == this)
			{
				Instance = null;
			}
		}
	}
}
