/*
 * Copies the game manager's version strings into two text meshes each time this object is enabled.
 */
using UnityEngine;

using RENNOTIA.BriviRex.Controllers;

namespace RENNOTIA.BriviRex.UI
{
	public class VersionUI : MonoBehaviour
	{
		[SerializeField] TextMesh _txtVersion = null;
		[SerializeField] TextMesh _txtVersionCode = null;

		void OnEnable()
		{
			_txtVersion.text = GameManager.Instance.VersionText;
			_txtVersionCode.text = GameManager.Instance.VersionCodeText;
		}
	}
}
