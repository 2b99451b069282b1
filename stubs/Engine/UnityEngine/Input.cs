// Stand-in for UnityEngine.Input: key and mouse presses made by EngineLoop.PressKey/PressMouse, one frame long.
using System.Collections.Generic;

namespace UnityEngine
{
    public enum KeyCode
    {
        None = 0,
        Escape = 27,
    }

    public static class Input
    {
        internal static HashSet<KeyCode> pendingKeys = new HashSet<KeyCode>();
        static HashSet<KeyCode> keysDown = new HashSet<KeyCode>();
        internal static bool pendingMouse;
        static bool mouseDown;

        public static Vector3 mousePosition { get; internal set; }

        public static bool GetKeyDown(KeyCode key) => keysDown.Contains(key);

        /// <summary>
        /// Only button 0 can ever read true in this stub; Unity also reports the right and middle
        /// buttons.
        /// </summary>
        public static bool GetMouseButtonDown(int button) => button == 0 && mouseDown;

        internal static void BeginFrame()
        {
            keysDown = pendingKeys;
            pendingKeys = new HashSet<KeyCode>();
            mouseDown = pendingMouse;
            pendingMouse = false;
        }

        internal static void EndFrame()
        {
            keysDown.Clear();
            mouseDown = false;
        }

        internal static void Clear()
        {
            pendingKeys.Clear();
            keysDown.Clear();
            pendingMouse = mouseDown = false;
            mousePosition = Vector3.zero;
        }
    }
}
