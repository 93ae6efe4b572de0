// Stand-in for UnityEngine.Input: the mouse the host sets with Engine.SetMouse (button 0);
// there are no touches.
namespace UnityEngine
{
    public struct Touch
    {
        public Vector2 position { get; set; }
    }

    public static class Input
    {
        internal static bool mouseHeld;
        static bool heldLastFrame;
        static bool upThisFrame;

        public static Vector3 mousePosition { get; internal set; }

        public static int touchCount
        {
            get { return 0; }
        }

        public static Touch GetTouch(int index)
        {
            throw new System.ArgumentException("Index out of bounds.");
        }

        public static bool GetMouseButton(int button)
        {
            return button == 0 && mouseHeld;
        }

        public static bool GetMouseButtonUp(int button)
        {
            return button == 0 && upThisFrame;
        }

        // Press and release of the frame come from the change since the last frame.
        internal static void BeginFrame()
        {
            upThisFrame = !mouseHeld && heldLastFrame;
            heldLastFrame = mouseHeld;
        }

        internal static void Reset()
        {
            mouseHeld = false;
            heldLastFrame = false;
            upThisFrame = false;
            mousePosition = Vector3.zero;
        }
    }
}
