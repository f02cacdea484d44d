// Stand-in for UnityEngine's Input, KeyCode, Touch and TouchPhase (not the real engine): the state the host presses through EngineHost.
using System.Collections.Generic;

namespace UnityEngine
{
    /// <summary>
    /// Only two keys are defined here, while Unity's KeyCode covers the whole keyboard and the
    /// mouse and joystick buttons.
    /// </summary>
    public enum KeyCode
    {
        C = 99,
        Z = 122
    }

    public enum TouchPhase
    {
        Began = 0,
        Moved = 1,
        Stationary = 2,
        Ended = 3,
        Canceled = 4
    }

    public struct Touch
    {
        public Vector2 position { get; set; }
        public TouchPhase phase { get; set; }
    }

    public sealed class Input
    {
        private static readonly HashSet<KeyCode> s_held = new HashSet<KeyCode>();
        private static readonly HashSet<KeyCode> s_down = new HashSet<KeyCode>();
        private static readonly HashSet<int> s_mouseHeld = new HashSet<int>();
        private static readonly HashSet<int> s_mouseDown = new HashSet<int>();
        private static readonly List<Touch> s_touches = new List<Touch>();

        /// <summary>
        /// True only from the host's SetKey press to the next EndFrame. No keyboard is read, while
        /// Unity takes this state from the device.
        /// </summary>
        public static bool GetKeyDown(KeyCode key)
        {
            return s_down.Contains(key);
        }

        public static bool GetMouseButtonDown(int button)
        {
            return s_mouseDown.Contains(button);
        }

        public static int touchCount
        {
            get { return s_touches.Count; }
        }

        public static Touch GetTouch(int index)
        {
            return s_touches[index];
        }

        internal static void SetKey(KeyCode key, bool down)
        {
            if (down)
            {
                if (s_held.Add(key))
                {
                    s_down.Add(key);
                }
            }
            else
            {
                s_held.Remove(key);
            }
        }

        internal static void SetMouseButton(int button, bool down)
        {
            if (down)
            {
                if (s_mouseHeld.Add(button))
                {
                    s_mouseDown.Add(button);
                }
            }
            else
            {
                s_mouseHeld.Remove(button);
            }
        }

        internal static void SetTouches(Touch[] touches)
        {
            s_touches.Clear();
            s_touches.AddRange(touches);
        }

        // After a frame: "down this frame" flags clear, Began touches become Stationary, Ended/Canceled ones go.
        internal static void EndFrame()
        {
            s_down.Clear();
            s_mouseDown.Clear();
            for (int i = s_touches.Count - 1; i >= 0; i--)
            {
                Touch t = s_touches[i];
                if (t.phase == TouchPhase.Ended || t.phase == TouchPhase.Canceled)
                {
                    s_touches.RemoveAt(i);
                }
                else if (t.phase == TouchPhase.Began || t.phase == TouchPhase.Moved)
                {
                    t.phase = TouchPhase.Stationary;
                    s_touches[i] = t;
                }
            }
        }

        internal static void Reset()
        {
            s_held.Clear();
            s_down.Clear();
            s_mouseHeld.Clear();
            s_mouseDown.Clear();
            s_touches.Clear();
        }
    }
}
