using UnityEngine;
using UnityEngine.Events;

namespace RENNOTIA.BriviRex.UI
{
	/// <summary>
	/// Radio button: the buttons under the same parent form a group, and selecting one deselects
	/// the others.
	/// </summary>
	public class BrivirexRadioButton : MonoBehaviour
	{
		[SerializeField] private bool _selected;

		public UnityEvent Selected;

		public bool IsSelected()
		{
			return _selected;
		}

		/// <summary>
		/// Selects this button; notify raises Selected.
		/// </summary>
		public void ForceSelect(bool notify)
		{
			if (transform.parent != null)
			{
				foreach (BrivirexRadioButton other in transform.parent.GetComponentsInChildren<BrivirexRadioButton>(true))
				{
					if (other.transform.parent == transform.parent)
					{
						other._selected = false;
					}
				}
			}
			_selected = true;
			if (notify && Selected != null)
			{
				Selected.Invoke();
			}
		}
	}
}
