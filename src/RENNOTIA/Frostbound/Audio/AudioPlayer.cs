// Plain stand-in (not the game's own code): plays clips on its object; sound is a device here, so
// it logs what would play.
using UnityEngine;

namespace RENNOTIA.Frostbound.Audio
{
    public class AudioPlayer : MonoBehaviour
    {
        public void PlayAudioClip(AudioClip clip)
        {
            Debug.Log("AudioPlayer " + name + " plays " + (clip != null ? clip.name : "nothing (no clip)"));
        }
    }
}
