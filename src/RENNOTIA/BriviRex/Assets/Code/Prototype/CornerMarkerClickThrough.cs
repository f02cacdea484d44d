/*
 * Forwards full clicks from the PointerInteractable on the same object to the play-area UI,
 * subscribing while enabled and unsubscribing while disabled.
 */
using UnityEngine;
using RENNOTIA.BriviRex.Pointer;

namespace RENNOTIA.BriviRex.Assets.Code.Prototype
{
	/// <summary>
	/// Corner marker of the play area: holds its placed-effects and hover/invalid looks, and passes
	/// a full click on its PointerInteractable through to TangoPlayspaceUI.CornerClick.
	/// </summary>
	public class CornerMarkerClickThrough : MonoBehaviour
	{
		[SerializeField] private GameObject _effects;
		[SerializeField] private GameObject _hoverIndicator;
		[SerializeField] private GameObject _invalidIndicator;

		private PointerInteractable _interactable;

		public GameObject Effects { get { return _effects; } }
		public GameObject HoverIndicator { get { return _hoverIndicator; } }
		public GameObject InvalidIndicator { get { return _invalidIndicator; } }

		private void OnEnable()
		{
			_interactable = GetComponent<PointerInteractable>();
			if (_interactable != null)
			{
				// An interactable without an event gets a new one, so AddListener has something to
				// add to.
				if (_interactable.FullClick == null)
				{
					_interactable.FullClick = new PointerInteractableUnityEvent();
				}
				// Each enable adds one listener and each disable removes it, so toggling the
				// object never stacks duplicate calls.
				_interactable.FullClick.AddListener(OnFullClick);
			}
		}

		private void OnDisable()
		{
			if (_interactable != null && _interactable.FullClick != null)
			{
				_interactable.FullClick.RemoveListener(OnFullClick);
			}
		}

		private void OnFullClick(PointerInteractable interactable)
		{
			Click();
		}

		/// <summary>
		/// Public so a click can be sent without the pointer; it does nothing while no
		/// TangoPlayspaceUI instance exists.
		/// </summary>
		public void Click()
		{
			if (TangoPlayspaceUI.Instance != null)
			{
				TangoPlayspaceUI.Instance.CornerClick(gameObject);
			}
		}
	}
}
