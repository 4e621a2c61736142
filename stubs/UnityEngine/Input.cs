// Stand-in for the Unity engine: Input. No keys are pressed and the mouse rests at zero; the touches are
// those that the start (or a test) puts down, none until it does.
namespace UnityEngine
{
    public static class Input
    {
        public static Touch[] touches = new Touch[0];

        public static int touchCount { get { return touches.Length; } }
        public static Vector3 mousePosition { get { return Vector3.zero; } }

        public static Touch GetTouch(int index) { return touches[index]; }
        public static float GetAxis(string axisName) { return 0f; }
        public static bool GetKey(KeyCode key) { return false; }
    }
}
