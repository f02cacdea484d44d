using RENNOTIA.BriviRex.Controllers;
using UnityEngine;

namespace RENNOTIA.BriviRex
{
    /// <summary>
    /// One language's localized content, picked by LocalizationController through its LanguageID.
    /// </summary>
    [CreateAssetMenu(menuName = "Data/Localization Data", fileName = "NewLocalizationData.asset")]
    public class LocalizationData : ScriptableObject
    {
        [SerializeField] private LocalizationController.LanguageID _languageID = new LocalizationController.LanguageID();

        public LocalizationController.LanguageID LanguageID => _languageID;
    }
}
