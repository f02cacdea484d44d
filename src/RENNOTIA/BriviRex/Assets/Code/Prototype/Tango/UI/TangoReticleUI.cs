using UnityEngine;

namespace RENNOTIA.BriviRex.Assets.Code.Prototype.Tango.UI
{
    /// <summary>
    /// The screen-centre reticle of the AR UI. ReticleState
    /// shows the look of that state (Looks holds one object per ReticleMode value, in order)
    /// and hides the others.
    /// </summary>
    public class TangoReticleUI : MonoBehaviour
    {
        public enum ReticleMode
        {
            HandIdle,
            HandHover,
            HandFocus,
            PaintIdle,
            PaintHover,
            PaintOn
        }

        public static TangoReticleUI Instance { get; private set; }

        public GameObject[] Looks = new GameObject[0];

        private ReticleMode _state = ReticleMode.HandIdle;

        public ReticleMode ReticleState
        {
            get { return _state; }
            set
            {
                _state = value;
                ShowLook();
            }
        }

        private void Awake()
        {
            Instance = this;
            ShowLook();
        }

        private void OnDestroy()
        {
            if (Instance == this)
            {
                Instance = null;
            }
        }

        private void ShowLook()
        {
            for (int i = 0; i < Looks.Length; i++)
            {
                if (Looks[i] != null)
                {
                    Looks[i].SetActive(i == (int)_state);
                }
            }
        }
    }
}
