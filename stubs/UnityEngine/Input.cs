// Stand-in for Unity's Input: the pointer (mouse button 0) as the host sets it with SetMouse.
namespace UnityEngine
{
    public static class Input
    {
        static Vector3 position;
        static bool held, pendingDown, pendingUp, down, up;

        public static Vector3 mousePosition { get { return position; } }

        public static bool GetMouseButtonDown(int button) { return button == 0 && down; }
        public static bool GetMouseButtonUp(int button) { return button == 0 && up; }

        /// <summary>Stand-in only: moves the pointer; a change of held makes GetMouseButtonDown/Up(0) true during the next frame.</summary>
        public static void SetMouse(Vector3 screenPosition, bool held)
        {
            position = screenPosition;
            if (held == Input.held) return;
            Input.held = held;
            if (held) pendingDown = true; else pendingUp = true;
        }

        internal static void BeginFrame()
        {
            down = pendingDown;
            up = pendingUp;
            pendingDown = pendingUp = false;
        }

        internal static void EndFrame() { down = up = false; }

        internal static void Reset()
        {
            position = Vector3.zero;
            held = pendingDown = pendingUp = down = up = false;
        }
    }
}
