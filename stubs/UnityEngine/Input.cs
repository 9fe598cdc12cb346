// Stand-in for Unity's Input: the mouse (one touch) and key state that the host sets between
// frames.
namespace UnityEngine
{
    public static class Input
    {
        private static bool _down;
        private static bool _up;
        private static bool _held;
        private static KeyCode? _keyDown;

        public static Vector3 mousePosition { get; private set; }

        public static bool GetMouseButtonDown(int button) { return button == 0 && _down; }

        public static bool GetMouseButtonUp(int button) { return button == 0 && _up; }

        public static bool GetMouseButton(int button) { return button == 0 && _held; }

        public static bool GetKeyDown(KeyCode key) { return _keyDown == key; }

        /// <summary>
        /// The host presses a key (Escape is the device's back button) for the next frame.
        /// </summary>
        public static void PressKey(KeyCode key) { _keyDown = key; }

        /// <summary>
        /// The host presses or moves the mouse at a screen position for the next frame.
        /// </summary>
        public static void Press(float x, float y)
        {
            mousePosition = new Vector3(x, y, 0);
            _down = !_held;
            _held = true;
        }

        /// <summary>
        /// The host lets the mouse go at a screen position for the next frame.
        /// </summary>
        public static void Release(float x, float y)
        {
            mousePosition = new Vector3(x, y, 0);
            _up = _held;
            _held = false;
        }

        internal static void EndFrame()
        {
            _down = false;
            _up = false;
            _keyDown = null;
        }
    }

    public enum KeyCode
    {
        Escape = 27
    }
}
