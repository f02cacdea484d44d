using UnityEngine;
using RENNOTIA.BriviRex.Assets.Code.Prototype.Tango.UI;

namespace UI.Tango
{
    /// <summary>
    /// The AR hot bar: at most one section is open. Pressing a section's button opens it, or
    /// closes it when it is already open.
    /// </summary>
    public class TangoHotBarUI : MonoBehaviour
    {
        public enum HotBarMode { None, Challenges }

        [SerializeField] private SubBarUI _challengesBar;

        public HotBarMode HotbarMode { get; private set; }

        public void OnChallengesPressed()
        {
            bool open = HotbarMode != HotBarMode.Challenges;
            HotbarMode = open ? HotBarMode.Challenges : HotBarMode.None;
            if (_challengesBar != null)
            {
                _challengesBar.Enter(open);
            }
        }
    }
}
