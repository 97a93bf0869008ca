// Stand-in for Unity's Input (UnityEngine): Input, KeyCode, Touch, TouchPhase.
// The host sets the state; the engine calls EndFrame after each frame to clear one-frame states.
using System.Collections.Generic;

namespace UnityEngine
{
    public enum KeyCode
    {
        None = 0,
        Escape = 27,
        G = 103,
        JoystickButton0 = 330,
        JoystickButton16 = 346
    }

    public enum TouchPhase
    {
        Began,
        Moved,
        Stationary,
        Ended,
        Canceled
    }

    public struct Touch
    {
        public int fingerId { get; set; }
        public Vector2 position { get; set; }
        public TouchPhase phase { get; set; }
    }

    public static class Input
    {
        private static readonly HashSet<KeyCode> keysDown = new HashSet<KeyCode>();
        private static readonly Dictionary<string, float> axes = new Dictionary<string, float>();
        private static readonly bool[] buttons = new bool[3];
        private static readonly bool[] buttonsDown = new bool[3];
        private static readonly bool[] buttonsUp = new bool[3];
        private static readonly List<Touch> touchList = new List<Touch>();

        public static Vector3 mousePosition { get; private set; }

        public static bool GetKeyDown(KeyCode key) => keysDown.Contains(key);

        // Both return the value the host set (no smoothing for GetAxis).
        public static float GetAxis(string axisName) => GetAxisRaw(axisName);

        public static float GetAxisRaw(string axisName)
        {
            float v;
            return axes.TryGetValue(axisName, out v) ? v : 0f;
        }

        public static bool GetMouseButton(int button) => buttons[button];
        public static bool GetMouseButtonDown(int button) => buttonsDown[button];
        public static bool GetMouseButtonUp(int button) => buttonsUp[button];

        public static int touchCount => touchList.Count;

        public static Touch GetTouch(int index) => touchList[index];

        // ---- Host API ----

        // The key reads as pressed down during the next frame only.
        public static void PressKey(KeyCode key)
        {
            keysDown.Add(key);
        }

        // Held until changed (e.g. "Horizontal", "Vertical"; -1..1).
        public static void SetAxis(string axisName, float value)
        {
            axes[axisName] = value;
        }

        public static void SetMouse(Vector3 position)
        {
            mousePosition = position;
        }

        // Pressing or releasing gives GetMouseButtonDown / Up for the next frame; the button stays held until released.
        public static void SetMouseButton(int button, bool down)
        {
            if (down && !buttons[button])
            {
                buttonsDown[button] = true;
            }
            else if (!down && buttons[button])
            {
                buttonsUp[button] = true;
            }
            buttons[button] = down;
        }

        // Began and Moved read for the next frame, then the touch reads Stationary until set again;
        // Ended and Canceled read for the next frame, then the touch is gone.
        public static void SetTouch(int fingerId, Vector2 position, TouchPhase phase)
        {
            Touch touch = new Touch { fingerId = fingerId, position = position, phase = phase };
            int i = touchList.FindIndex(t => t.fingerId == fingerId);
            if (i >= 0)
            {
                touchList[i] = touch;
            }
            else
            {
                touchList.Add(touch);
            }
        }

        // Removes the touch at once (no Ended phase).
        public static void ClearTouch(int fingerId)
        {
            touchList.RemoveAll(t => t.fingerId == fingerId);
        }

        // Called by the engine after each frame.
        internal static void EndFrame()
        {
            keysDown.Clear();
            for (int i = 0; i < buttons.Length; i++)
            {
                buttonsDown[i] = false;
                buttonsUp[i] = false;
            }
            touchList.RemoveAll(t => t.phase == TouchPhase.Ended || t.phase == TouchPhase.Canceled);
            for (int i = 0; i < touchList.Count; i++)
            {
                Touch t = touchList[i];
                t.phase = TouchPhase.Stationary;
                touchList[i] = t;
            }
        }

        public static void Reset()
        {
            keysDown.Clear();
            axes.Clear();
            for (int i = 0; i < buttons.Length; i++)
            {
                buttons[i] = false;
                buttonsDown[i] = false;
                buttonsUp[i] = false;
            }
            touchList.Clear();
            mousePosition = Vector3.zero;
        }
    }
}
