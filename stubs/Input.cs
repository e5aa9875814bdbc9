// Stand-in for the Unity engine: time, keys and mouse buttons as the host holds them, written for this project; not Unity's code.
using System.Collections.Generic;

namespace UnityEngine
{
    public enum KeyCode
    {
        None,
        Space,
        A,
        D,
        F,
        O,
        S,
        W,
        LeftShift,
        Mouse0,
        Mouse1
    }

    /// <summary>Each frame lasts a fixed 0.02 s, in Update and FixedUpdate alike.</summary>
    public static class Time
    {
        public static float deltaTime
        {
            get { return fixedDeltaTime; }
        }

        public static float fixedDeltaTime
        {
            get { return 0.02f; }
        }

        public static float time { get; internal set; }
    }

    /// <summary>What the host holds in this frame, compared with the frame before.</summary>
    public static class Input
    {
        internal static HashSet<KeyCode> Held = new HashSet<KeyCode>();
        private static HashSet<KeyCode> s_heldBefore = new HashSet<KeyCode>();

        public static bool GetKey(KeyCode key)
        {
            return Held.Contains(key);
        }

        public static bool GetKeyDown(KeyCode key)
        {
            return Held.Contains(key) && !s_heldBefore.Contains(key);
        }

        public static bool GetMouseButtonDown(int button)
        {
            return GetKeyDown(KeyCode.Mouse0 + button);
        }

        public static bool GetMouseButtonUp(int button)
        {
            return !Held.Contains(KeyCode.Mouse0 + button) && s_heldBefore.Contains(KeyCode.Mouse0 + button);
        }

        internal static void EndFrame()
        {
            s_heldBefore = new HashSet<KeyCode>(Held);
        }

        internal static void Clear()
        {
            Held = new HashSet<KeyCode>();
            s_heldBefore = new HashSet<KeyCode>();
        }
    }
}
