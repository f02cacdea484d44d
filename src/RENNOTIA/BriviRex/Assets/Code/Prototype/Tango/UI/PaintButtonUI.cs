using UnityEngine;

namespace RENNOTIA.BriviRex.Assets.Code.Prototype.Tango.UI
{
    /// <summary>
    /// The on-screen paint button. PaintButtonState
    /// shows the look of that state (Looks holds one object per PaintButtonMode value, in order)
    /// and hides the others.
    /// </summary>
    public class PaintButtonUI : MonoBehaviour
    {
        public enum PaintButtonMode
        {
            PaintIdle,
            PaintHover,
            PaintOn
        }

        public static PaintButtonUI Instance { get; private set; }

        public GameObject[] Looks = new GameObject[0];

        private PaintButtonMode _state = PaintButtonMode.PaintIdle;

        public PaintButtonMode PaintButtonState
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
