// Plain stand-in (not the game's own code): path following of an AI character. Preloader only removes it from its display copy.
using UnityEngine;

namespace RENNOTIA.BriviRex.Prototype.BRAINz
{
    public class AIPathEx : MonoBehaviour
    {
    }
}
