/*
 * Passes a build-mode vantage point index straight to the game manager, for UI callbacks.
 */
using UnityEngine;
using RENNOTIA.BriviRex.Controllers;

namespace RENNOTIA.BriviRex.Prototype.UI
{
    public class VantageSwitcher : MonoBehaviour
    {

        public void SwitchToBuildVantagePoint(int index)
        {
            GameManager.Instance.SwitchBuildModeVantagePoint(index);
        }
    }
}
