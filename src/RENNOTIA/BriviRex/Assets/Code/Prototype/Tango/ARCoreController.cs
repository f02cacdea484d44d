// Plain stand-in (not the game's ARCore session controller): the AR session and plane detection are the
// engine stand-in's GoogleARCore part; this only marks the scene's controller and logs its start.
using UnityEngine;

namespace RENNOTIA.BriviRex.Assets.Code.Prototype.Tango
{
    public class ARCoreController : MonoBehaviour
    {
        private void Start()
        {
            Debug.Log("ARCoreController: AR session started (stand-in)");
        }
    }
}
