using UnityEngine;
using RENNOTIA.Frostbound.Audio;

namespace RENNOTIA.BriviRex.Controllers
{
    /// <summary>
    /// The in-world book, hub of the game. Its children hold the build UI and the spine page
    /// colliders; callouts fly to it and show FXCalloutSparkles.
    /// </summary>
    public class BookController : MonoBehaviour
    {
        /// <summary>
        /// Each value indexes _audioAssets.
        /// </summary>
        public enum AudioType { CALLOUT_SPARKLES }

        [SerializeField] private Transform _fxCalloutSparkles;
        [SerializeField] private AudioAsset[] _audioAssets;

        public static BookController Instance { get; private set; }

        public Transform FXCalloutSparkles { get { return _fxCalloutSparkles; } }

        private void Awake()
        {
            Instance = this;
        }

        private void OnDestroy()
        {
            if (Instance == this)
            {
                Instance = null;
            }
        }

        public void PlayAudio(AudioType type)
        {
            int index = (int)type;
            if (_audioAssets == null || index >= _audioAssets.Length || _audioAssets[index] == null)
            {
                Debug.LogWarning("BookController has no audio for " + type);
                return;
            }
            TrivialAudioPool.PlayAudioAsset(_audioAssets[index], transform.position, transform, false);
        }
    }
}
