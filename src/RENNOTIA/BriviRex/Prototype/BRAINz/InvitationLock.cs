// Plain stand-in (not the game's own code): an AI character's lock on invitations. Preloader only removes it from its display copy.
using UnityEngine;

namespace RENNOTIA.BriviRex.Prototype.BRAINz
{
    public class InvitationLock : MonoBehaviour
    {
    }
}
