using UnityEngine;
using RENNOTIA.Entities;

namespace RENNOTIA.BriviRex.UI
{
	/// <summary>
	/// Build-mode panel on the book; its buttons are found by Tag through its LazyEntityReference.
	/// </summary>
	[RequireComponent(typeof(LazyEntityReference))]
	public class BuildUI : MonoBehaviour
	{
	}
}
