/*
 * A ScriptableObject asset, created from the Data/GameUnlockData menu, that stores four
 * ChapterPage values and one float radius set in the Inspector and exposes each through a
 * read-only property.
 */
using UnityEngine;

using RENNOTIA.BriviRex.Controllers;

[System.Serializable]
[CreateAssetMenu(menuName = "Data/GameUnlockData", fileName = "NewGameUnlockData.asset")]
public class GameUnlockData : ScriptableObject {

	#region Variables

	[SerializeField] private ChapterPage _unlockCustomizerPedestal;
	[SerializeField] private ChapterPage _unlockConstructBuild;
	[SerializeField] private ChapterPage _unlockProfessionSlot;
	[SerializeField] private ChapterPage _unlockCustomCharacters;
	/// <summary>
	/// Defaults to 7.5 for newly created assets; a value saved in the asset overrides it.
	/// </summary>
	[SerializeField] private float _unlockDestroyRadius = 7.5f;

	#endregion

	#region Accessors

	public float UnlockDestroyRadius { get { return _unlockDestroyRadius; } }

	public ChapterPage UnlockCustomizerPedestal { get { return _unlockCustomizerPedestal; } }

	public ChapterPage UnlockConstructBuild { get { return _unlockConstructBuild; } }

	public ChapterPage UnlockProfessionSlot { get { return _unlockProfessionSlot; } }

	public ChapterPage UnlockCustomCharacters { get { return _unlockCustomCharacters; } }

	#endregion
}
