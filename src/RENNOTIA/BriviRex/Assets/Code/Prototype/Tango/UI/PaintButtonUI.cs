using UnityEngine;

namespace RENNOTIA.BriviRex.Assets.Code.Prototype.Tango.UI
{
    /// <summary>
    /// The on-screen paint button. PaintButtonState
    /// shows the look of that state (StateLooks: one object per PaintButtonMode value, in order)
    /// and hides the others.
    /// </summary>
    public class PaintButtonUI : StateLooks<PaintButtonUI.PaintButtonMode>
    {
        public enum PaintButtonMode
        {
            PaintIdle,
            PaintHover,
            PaintOn
        }

        public static PaintButtonUI Instance { get; private set; }

        public PaintButtonMode PaintButtonState
        {
            get { return State; }
            set { State = value; }
        }

        protected override void Awake()
        {
            Instance = this;
            base.Awake();
        }

        private void OnDestroy()
        {
            if (Instance == this)
            {
                Instance = null;
            }
        }
    }
}
