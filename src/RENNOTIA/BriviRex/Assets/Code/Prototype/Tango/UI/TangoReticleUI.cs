using UnityEngine;

namespace RENNOTIA.BriviRex.Assets.Code.Prototype.Tango.UI
{
    /// <summary>
    /// The screen-centre reticle of the AR UI. ReticleState
    /// shows the look of that state (StateLooks: one object per ReticleMode value, in order)
    /// and hides the others.
    /// </summary>
    public class TangoReticleUI : StateLooks<TangoReticleUI.ReticleMode>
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

        public ReticleMode ReticleState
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
