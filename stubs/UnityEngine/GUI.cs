// Stand-in for UnityEngine's immediate-mode GUI (not the real engine): GUI, GUILayout, GUILayoutOption, GUIContent, GUIStyle, GUIStyleState, TextAnchor. Styles keep their values; nothing is drawn.
namespace UnityEngine
{
    public class GUI
    {
        /// <summary>
        /// Draws nothing, while Unity renders the text in the rect.
        /// </summary>
        public static void Label(Rect position, string text, GUIStyle style) { }
    }

    public class GUILayout
    {
        /// <summary>
        /// Opens no group, while in Unity the controls up to EndHorizontal sit in a row.
        /// </summary>
        public static void BeginHorizontal(params GUILayoutOption[] options) { }
        public static void EndHorizontal() { }
        public static void Label(string text, GUIStyle style, params GUILayoutOption[] options) { }
        public static void Label(GUIContent content, GUIStyle style, params GUILayoutOption[] options) { }
    }

    public sealed class GUILayoutOption
    {
    }

    public class GUIContent
    {
        public string text { get; set; } = "";

        public GUIContent()
        {
        }

        public GUIContent(string text)
        {
            this.text = text;
        }
    }

    public enum TextAnchor
    {
        MiddleLeft = 3, MiddleCenter = 4
    }

    public sealed class GUIStyle
    {
        public GUIStyleState normal { get; set; } = new GUIStyleState();
        public RectOffset padding { get; set; } = new RectOffset();
        public TextAnchor alignment { get; set; }
        public bool wordWrap { get; set; }
    }

    public sealed class GUIStyleState
    {
        public Texture2D background { get; set; }
        public Color textColor { get; set; } = new Color(0f, 0f, 0f, 1f);
    }
}
