// Plain stand-in (not the game's own code): an AI character's beckoning to brick bundles. Preloader only removes it from its display copy.
using UnityEngine;

namespace RENNOTIA.BriviRex.Prototype.BRAINz
{
    public class BundleBeckoner : MonoBehaviour
    {
    }
}
