// Plain stand-in (not the game's own code): the brain of an AI character. It runs no AI; it only
// holds the behaviour graph it is running now, which whoever drives it sets.
using UnityEngine;

namespace RENNOTIA.BriviRex.Prototype.BRAINz
{
    public class Agent : MonoBehaviour
    {
        public BRAINzVignetteRuntimeGraph CurrentActionGraphRuntime { get; set; }
    }
}
