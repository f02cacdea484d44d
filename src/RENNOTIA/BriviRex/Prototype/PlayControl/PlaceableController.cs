// Plain stand-in (not the game's own code): lets a character be placed in the play area. Preloader
// only removes it from its display copy.
using UnityEngine;

namespace RENNOTIA.BriviRex.Prototype.PlayControl
{
    public class PlaceableController : MonoBehaviour
    {
    }
}
