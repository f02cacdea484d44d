// Plain stand-in (not the game's own code): fire-and-forget positional playback; sound is a device
// here, so it logs what would play.
using UnityEngine;

namespace RENNOTIA.Frostbound.Audio
{
    public static class TrivialAudioPool
    {
        public static void PlayAudioAsset(AudioAsset asset, Vector3 position, Transform parent, bool loop)
        {
            Debug.Log("TrivialAudioPool plays " + (asset != null ? asset.name : "nothing (no asset)") + " at " + position
                + (parent != null ? " following " + parent.name : "") + (loop ? ", looping" : ""));
        }
    }
}
