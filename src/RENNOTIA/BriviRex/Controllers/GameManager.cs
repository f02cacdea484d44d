using System.Collections;
using UnityEngine;
using RENNOTIA.Frostbound.Core;
using RENNOTIA.BriviRex.Prototype.UI;

namespace RENNOTIA.BriviRex.Controllers
{
    /// <summary>
    /// Top-level game controller: the mode state machine, the play-mode root that is moved onto the
    /// AR play area, pathfinding rescans, build vantage points and the version texts.
    /// </summary>
    public class GameManager : MonoBehaviour
    {
        public enum GameMode { PLAY_MODE, CUSTOMIZER_MODE, CUSTOMIZER_MODE_HEAD }

        /// <summary>
        /// Holds the current mode.
        /// </summary>
        public class GameModeStateMachine
        {
            public GameMode State { get; private set; }

            public GameModeStateMachine(GameMode initial)
            {
                State = initial;
            }

            public void ChangeState(GameMode state)
            {
                State = state;
            }
        }

        [SerializeField] private GameMode _startMode = GameMode.PLAY_MODE;
        [SerializeField] private GameObject _relocatablePlayModeHierarchy;
        [SerializeField] private Transform[] _buildVantagePoints;
        [SerializeField] private VersionInfo _versionInfo;

        private Coroutine _rescan;
        private bool _rescanAgain;

        public static GameManager Instance { get; private set; }

        public GameModeStateMachine FSM { get; private set; }

        public GameObject RelocatablePlayModeHierarchy { get { return _relocatablePlayModeHierarchy; } }

        /// <summary>
        /// The sculpture being built; it picks the material a picture of it goes to.
        /// </summary>
        public SculptureType CurrentSculpture { get; set; }

        public string VersionText
        {
            get { return _versionInfo != null ? _versionInfo.VersionText : string.Empty; }
        }

        public string VersionCodeText
        {
            get { return _versionInfo != null ? _versionInfo.VersionCodeText : string.Empty; }
        }

        private void Awake()
        {
            Instance = this;
            FSM = new GameModeStateMachine(_startMode);
            if (_versionInfo == null)
            {
                _versionInfo = GetComponent<VersionInfo>();
            }
        }

        private void OnDestroy()
        {
            if (Instance == this)
            {
                Instance = null;
            }
        }

        /// <summary>
        /// Scans the pathfinding graphs one step per frame. A request during a scan scans once more
        /// after it, so the last bounds set are the ones scanned.
        /// </summary>
        public void RescanAstarAsync()
        {
            if (AstarPath.active == null)
            {
                Debug.LogError("GameManager: no AstarPath to rescan");
                return;
            }
            if (_rescan != null)
            {
                _rescanAgain = true;
                return;
            }
            _rescan = StartCoroutine(Rescan());
        }

        private IEnumerator Rescan()
        {
            do
            {
                _rescanAgain = false;
                if (AstarPath.active == null)
                {
                    break;
                }
                foreach (float progress in AstarPath.active.ScanAsync())
                {
                    yield return null;
                }
            }
            while (_rescanAgain);
            _rescan = null;
        }

        public void SwitchBuildModeVantagePoint(int index)
        {
            if (_buildVantagePoints == null || index < 0 || index >= _buildVantagePoints.Length)
            {
                Debug.LogError("GameManager: no build vantage point " + index);
                return;
            }
            Transform point = _buildVantagePoints[index];
            Camera.main.transform.position = point.position;
            Camera.main.transform.rotation = point.rotation;
        }
    }
}
