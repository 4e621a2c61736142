// Stand-in for the Unity engine: Input. No keys are pressed, no touches, the mouse rests at zero.
namespace UnityEngine
{
    public static class Input
    {
        public static int touchCount { get { return 0; } }
        public static Vector3 mousePosition { get { return Vector3.zero; } }

        public static Touch GetTouch(int index) { return new Touch(); }
        public static float GetAxis(string axisName) { return 0f; }
        public static bool GetKey(KeyCode key) { return false; }
    }
}
