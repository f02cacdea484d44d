using System.Collections.Generic;
using System.Collections.Specialized;
using UnityEngine;

namespace LanleVan.Framework.Utility
{
    /// <summary>
    /// A class that represents a collection of name:value pairs and any
    /// corresponding data (such as a precomputed display string).
    /// </summary>
    public class DebugInfoGroup
    {
        /// <summary>
        /// Whether or not this group will be displayed when <code>DebugInfo</code>
        /// renders.
        /// @see DebugInfo.OnGUI
        /// </summary>
        public bool enabled;

        /// <summary>
        /// The display name of this group.
        /// </summary>
        public string GroupName { get; private set; }

        /// <summary>
        /// The collection of debug name:value pairs.
        /// </summary>
        public OrderedDictionary NamesToValues { get; private set; }

        /// <summary>
        /// The pre-computed display string for this group.
        /// </summary>
        public GUIContent GUIContent { get; private set; }

        /// <summary>
        /// Constructs a new <code>DebugInfoGroup</code>.
        /// </summary>
        /// <param name="name">The display name of this group.</param>
        /// <param name="initallyEnabled">Whether or not this group is initially
        ///                               enabled for display.</param>
        public DebugInfoGroup(string name, bool initallyEnabled)
        {
            this.enabled = initallyEnabled;
            GroupName = name;
            // OrderedDictionary keeps insertion order, so lines appear in the order their keys
            // were first added. Values can be any object and are formatted with ToString.
            NamesToValues = new OrderedDictionary();
            GUIContent = new GUIContent();
        }

        /// <summary>
        /// Builds a pre-computed <code>string</code> for display.
        /// <para />
        /// Any modifications made to <code>NamesToValues</code> will
        /// be reflected in the resulting <code>GUIContent.text</code>
        /// after calling this method.
        /// </summary>
        public void Refresh()
        {
            List<string> debugColumns = new List<string>();
            // Example: group "Physics" holding speed = 3.5 produces "<Physics>\nspeed: 3.5".
            debugColumns.Add(string.Format("<{0}>", GroupName));
            foreach (var key in NamesToValues.Keys)
            {
                debugColumns.Add(string.Format("{0}: {1}", key, NamesToValues[key]));
            }
            // The same GUIContent instance is reused across refreshes, and only its text changes.
            GUIContent.text = string.Join("\n", debugColumns.ToArray());
        }

        /// <summary>
        /// Toggles the enabled state of this debug group.
        /// </summary>
        public void ToggleEnabled()
        {
            // The change shows only after the next refresh tick. A disabled group's text is not
            // refreshed.
            enabled = !enabled;
        }
    }
}
