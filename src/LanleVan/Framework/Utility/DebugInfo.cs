using System.Collections.Generic;
using UnityEngine;

namespace LanleVan.Framework.Utility
{

    /// <summary>
    /// A Singleton-based class for display debug info.
    /// </summary>
    public class DebugInfo : MonoBehaviour
    {
        /// <summary>
        /// Filled on first access to Instance. Unity's overloaded == treats a destroyed component
        /// as null, so a destroyed overlay is replaced by a new, empty one.
        /// </summary>
        private static DebugInfo _instance;

        private float _lastUpdateTime = 0.0f;

        /// <summary>
        /// The time, in seconds, between debug info updates.
        /// </summary>
        public float updateInterval = 0.2f;

        /// <summary>
        /// The singleton instance of <code>DebugInfo</code>. If one doesn't exist
        /// at the time this is invoked, it will be created automatically.
        /// </summary>
        public static DebugInfo Instance
        {
            get
            {
                if (_instance == null)
                {
                    _instance = new GameObject("_debugInfo")
                        .AddComponent<DebugInfo>();
                    // Keeps the overlay and its groups alive across scene loads. Without this, the
                    // next access after a load would create a fresh overlay with no groups.
                    DontDestroyOnLoad(_instance.gameObject);
                }
                return _instance;
            }
        }

        /// <summary>
        /// The collection of debug info groups.
        /// </summary>
        public readonly SortedDictionary<string, DebugInfoGroup> namesToGroups
            = new SortedDictionary<string, DebugInfoGroup>();

        /// <summary>
        /// Get a <code>DebugInfoGroup</code> by name.
        /// <para />
        /// If a group with the specified name does not exist, it is created
        /// and initialized to be disabled.
        /// </summary>
        /// <param name="name">The name of the group to get.</param>
        public DebugInfoGroup GetGroup(string name)
        {
            return GetGroup(name, false);
        }

        /// <summary>
        /// Get a <code>DebugInfoGroup</code> by name.
        /// <para />
        /// If a group with the specified name does not exist, it is created
        /// and initialized to be visible depending upon the value of the
        /// second parameter.
        /// </summary>
        /// <param name="name">The name of the group to get.</param>
        /// <param name="initiallyEnabled">If the group does not exist, sets
        ///                                the initial state of the new group
        ///                                to visible or not.</param>
        public DebugInfoGroup GetGroup(string name, bool initiallyEnabled)
        {
            // Only a missing name creates a group. For an existing group, initiallyEnabled is
            // ignored. A null name throws, because SortedDictionary rejects null keys.
            if (!namesToGroups.ContainsKey(name))
            {
                namesToGroups.Add(name, new DebugInfoGroup(name, initiallyEnabled));
            }
            return namesToGroups[name];
        }

        private GUIStyle _style = new GUIStyle();

        private void Awake()
        {
            _style.padding = new RectOffset(4, 4, 4, 4);
            _style.normal.textColor = Color.white;

            // A 2x2 half-transparent grey texture serves as the label background. Apply uploads
            // the pixels set in the loop.
            _style.normal.background = new Texture2D(2, 2, TextureFormat.RGBA32, false);
            for (int y = 0; y < 2; y++)
            {
                for (int x = 0; x < 2; x++)
                {
                    _style.normal.background.SetPixel(x, y, new Color(0.3f, 0.3f, 0.3f, 0.5f));
                }
            }
            _style.normal.background.Apply();
        }

        /// <summary>
        /// Snapshot taken at each refresh tick. OnGUI can run several times per frame, and this way
        /// it only draws and never rebuilds text.
        /// </summary>
        private List<DebugInfoGroup> enabledGroups = new List<DebugInfoGroup>();

        private void Update()
        {
            // Time.time is scaled time, so refreshes stop while timeScale is 0. Example: if the
            // last refresh was at 1.0 and the interval is 0.2, the next one happens on the first
            // frame after 1.2.
            if (Time.time > (_lastUpdateTime + updateInterval))
            {
                enabledGroups.Clear();
                foreach (var group in namesToGroups.Values)
                {
                    if (group.enabled)
                    {
                        group.Refresh();
                        enabledGroups.Add(group);
                    }
                }

                _lastUpdateTime = Time.time;
            }
        }


        private void OnGUI()
        {
            if(enabledGroups.Count > 0)
            {
                GUILayout.BeginHorizontal();
                foreach (var group in enabledGroups)
                {
                    GUILayout.Label(group.GUIContent, _style);
                }
                GUILayout.EndHorizontal();
            }
        }
    }
}
