// Stand-in for the game's copy of the ARCore HelloAR example controller (not the real SDK): whether the plane visuals are hidden and the "searching" icons shown.
using UnityEngine;

namespace GoogleARCore.HelloAR
{
    public class HelloARController : MonoBehaviour
    {
        // Set by the host (or by ToggleARSearchingIcons).
        public bool PlanesHidden { get; set; }

        public bool SearchingIconsShown { get; private set; }

        // Showing the searching icons brings the plane visuals back; hiding them hides the planes.
        public void ToggleARSearchingIcons(bool show)
        {
            SearchingIconsShown = show;
            PlanesHidden = !show;
        }
    }
}
