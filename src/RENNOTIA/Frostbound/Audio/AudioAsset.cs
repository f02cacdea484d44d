// Plain stand-in (not the game's own code): an audio asset description; sound is a device here,
// so only its name is shown when it would play.
using UnityEngine;

namespace RENNOTIA.Frostbound.Audio
{
    public class AudioAsset : ScriptableObject
    {
    }
}
