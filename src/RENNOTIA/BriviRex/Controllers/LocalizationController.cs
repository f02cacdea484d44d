using System.Linq;
using UnityEngine;

namespace RENNOTIA.BriviRex.Controllers {
	public class LocalizationController : MonoBehaviour {		

		#region Public Enums

		public static LocalizationController Instance { get; private set; }

		[System.Serializable]
		public class LanguageID {
			[SerializeField] private LanguageCode _languageCode;
			[SerializeField] private LocaleCode _localeCode;
			public LanguageID() { _languageCode = LanguageCode.en; _localeCode = LocaleCode.US; }
			public LanguageCode LanguageCode { get { return _languageCode; } set { _languageCode = value; } }
			public LocaleCode LocaleCode { get { return _localeCode; } set { _localeCode = value; } }
		}

		public enum LanguageCode {
			NONE,
			en,
			es,
			fr,
			de,
			hi,
			it,
			ja,
			ko,
			zh,
			ru
		}

		public enum LocaleCode {
			NONE,
			US,
			GB,
			ES,
			LatAm,
			FR,
			CA,
			DE,
			IN,
			IT,
			JP,
			KR,
			CN,
			RU
		}

		#endregion

		#region Variables

		[SerializeField] private LanguageID _languageOverride = new LanguageID();
		[SerializeField] LocalizationData[] _localizationData;
		[SerializeField] private RENNOTIA.BriviRex.GlobalEvents.LocalizationGlobalEvent _localizationEventRaiser;
		System.Collections.Generic.List<string> _languageCodes;
		System.Collections.Generic.List<string> _localeCodes;

		private LanguageID _currentLangID;
		private LocalizationData _currentLanguageData;

		#endregion

		#region Accessors

		public LanguageID CurrentLangID { get { return _currentLangID; } }
		public LocalizationData CurrentLanguageData { get { return _currentLanguageData; } }

		#endregion

		#region Unity Methods
		private void Awake () {
			if (Instance == null) {
				Instance = this;
				Initialize ();
				DontDestroyOnLoad(gameObject);
			} else {
				Debug.LogWarning ("LocalizationController Instance already exists.");
				Destroy (gameObject);
			}
		}		

		#endregion

		#region Private Methods

		private void Initialize () {			
			
			_languageCodes = new System.Collections.Generic.List<string>( 
				System.Enum.GetNames( typeof(LanguageCode) ).Select( y => y.ToUpper() )
			);
			_localeCodes = new System.Collections.Generic.List<string>( 
				System.Enum.GetNames( typeof(LocaleCode) ).Select( y => y.ToUpper() )
			);

			_currentLangID = GetCurrentLanguageID ();
			_currentLanguageData = GetLanguageData (_currentLangID);
		}

		private void OnApplicationPause (bool p_Paused) {
			if (!p_Paused) {
				var newLangID = GetCurrentLanguageID ();
				if (_currentLangID.LanguageCode != newLangID.LanguageCode || _currentLangID.LocaleCode != newLangID.LocaleCode) {
					_currentLangID = newLangID;
					_currentLanguageData = GetLanguageData (_currentLangID);
					if (_localizationEventRaiser != null) {
						_localizationEventRaiser.Raise (_currentLanguageData);
					}
				}
			}
		}		

		public LocalizationData GetLanguageData (LanguageID p_LangID) {
			LocalizationData output = _localizationData[0];
			for (int i = 0; i < _localizationData.Length; i++) {
				if (p_LangID.LanguageCode == _localizationData [i].LanguageID.LanguageCode) {
					output = _localizationData [i];
					if (p_LangID.LocaleCode == _localizationData [i].LanguageID.LocaleCode) {
						break;
					}
				}
			}

			return output;
		}

		private LanguageID GetCurrentLanguageID () {
			var output = new LanguageID ();
			#if UNITY_EDITOR
				 output = _languageOverride;
			#else
			#if UNITY_ANDROID
			using (var AJClass = new AndroidJavaClass("java.util.Locale")){
				if (AJClass != null) {
					using (var AJOB = AJClass.CallStatic<AndroidJavaObject>("getDefault")) {
						if (AJOB != null) {
							var language = AJOB.Call<string>("getLanguage").ToUpper();
							var country = AJOB.Call<string>("getCountry").ToUpper();
							Debug.Log("RETRIEVED FROM SYSTEM LANG [" + language + "] LOCALE [" + country + "]");

							if (!_languageCodes.Contains(language)) {
								output.LanguageCode = LanguageCode.NONE;
							} else {
								output.LanguageCode = (LanguageCode)_languageCodes.IndexOf(language);
							}

							if (!_localeCodes.Contains(country)) {
								output.LocaleCode = LocaleCode.NONE;
							} else {
								output.LocaleCode = (LocaleCode)_localeCodes.IndexOf(country);
							}
							Debug.Log("STORED ENUM LANG [" + output.LanguageCode + "] LOCALE [" + output.LocaleCode + "]");
						} else {
							Debug.Log ("LOCALE NOT FOUND");
						}
					}
				}
			}
			#endif
			#endif

			return output;
		}
		
		#endregion

	}
}
