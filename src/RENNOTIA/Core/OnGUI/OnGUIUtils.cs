/*
 * Lazily builds two GUIStyle objects and returns the same instance on every later read. Callers
 * therefore share one style object, and a change made to it through one caller shows in all the
 * others.
 */
using UnityEngine;

namespace RENNOTIA.Core.OnGUI
{
    /// <summary>
    /// Shared IMGUI styles for the graph editor's node views, made once on first use.
    /// </summary>
    public static class OnGUIUtils
    {
        private static GUIStyle _centeredBlackTextStyle;
        private static GUIStyle _leftAlignedWrappedLabel;

        public static GUIStyle CenteredBlackTextStyle
        {
            get
            {
                // The style is made on the first read only; later reads find the field set and
                // return it as is.
                if (_centeredBlackTextStyle == null)
                {
                    _centeredBlackTextStyle = new GUIStyle();
                    _centeredBlackTextStyle.alignment = TextAnchor.MiddleCenter;
                    _centeredBlackTextStyle.normal.textColor = Color.black;
                }
                return _centeredBlackTextStyle;
            }
        }

        public static GUIStyle LeftAlignedWrappedLabel
        {
            get
            {
                if (_leftAlignedWrappedLabel == null)
                {
                    _leftAlignedWrappedLabel = new GUIStyle();
                    _leftAlignedWrappedLabel.alignment = TextAnchor.MiddleLeft;
                    // Word wrap lets long row text break across lines within the node's width.
                    _leftAlignedWrappedLabel.wordWrap = true;
                }
                return _leftAlignedWrappedLabel;
            }
        }
    }
}
