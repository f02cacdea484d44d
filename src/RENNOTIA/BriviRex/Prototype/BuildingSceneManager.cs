// Plain stand-in (not the game's brick-building system): each call is recorded in Calls and logged;
// GetCurrentSculptureBounds returns the bounds of the renderers under the current sculpture root.
using System.Collections.Generic;
using UnityEngine;

namespace RENNOTIA.BriviRex.Prototype
{
    public class BuildingSceneManager : MonoBehaviour
    {
        [SerializeField] private Transform _currentSculptureRoot;

        /// <summary>
        /// Set by the latest Awake, so the last instance to wake wins.
        /// </summary>
        public static BuildingSceneManager Instance { get; private set; }

        public readonly List<string> Calls = new List<string>();

        private void Awake()
        {
            Instance = this;
        }

        private void OnDestroy()
        {
            // Only clears the static when it still points here, so destroying an older instance
            // leaves a newer one registered.
            if (Instance == this)
            {
                Instance = null;
            }
        }

        /// <summary>
        /// Every public method below passes through here, so Calls holds them in the order they
        /// were made, alongside the console log.
        /// </summary>
        private void Record(string call)
        {
            Calls.Add(call);
            Debug.Log("BuildingSceneManager: " + call);
        }

        public void OnConfirmBuildSave() { Record("OnConfirmBuildSave"); }

        public void BuildReset() { Record("BuildReset"); }

        public void ClearAndReset() { Record("ClearAndReset"); }

        public void RespawnCurrentMinibuild() { Record("RespawnCurrentMinibuild"); }

        /// <summary>
        /// Only the text length is recorded, not its contents.
        /// </summary>
        public void LoadDefaultHeadFXML(string lxfml) { Record("LoadDefaultHeadFXML(" + lxfml.Length + " chars)"); }

        public void OnPaintButtonDown(bool isDown) { Record("OnPaintButtonDown(" + isDown + ")"); }

        public Bounds GetCurrentSculptureBounds()
        {
            Record("GetCurrentSculptureBounds");
            // Falls back to this object's own transform when no sculpture root is assigned.
            Transform root = _currentSculptureRoot != null ? _currentSculptureRoot : transform;
            // With no renderers under the root, the result is a zero-size box at the root's
            // position.
            Bounds bounds = new Bounds(root.position, Vector3.zero);
            bool first = true;
            // Includes a renderer on the root itself; inactive objects are skipped, as
            // GetComponentsInChildren leaves them out by default.
            foreach (Renderer r in root.GetComponentsInChildren<Renderer>())
            {
                // The first renderer seeds the box rather than growing the zero box, which would
                // drag the root position in; e.g. root at x 0 and one renderer spanning x 5..7
                // gives 5..7, not 0..7.
                if (first)
                {
                    bounds = r.bounds;
                    first = false;
                }
                else
                {
                    bounds.Encapsulate(r.bounds);
                }
            }
            return bounds;
        }
    }
}
