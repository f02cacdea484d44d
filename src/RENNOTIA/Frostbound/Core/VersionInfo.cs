/*
 * Holds two version strings set in the inspector.
 */
using UnityEngine;

namespace RENNOTIA.Frostbound.Core
{
    public class VersionInfo : MonoBehaviour
    {
        public string VersionText;
        public string VersionCodeText;
    }
}
