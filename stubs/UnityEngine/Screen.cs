// Stand-in for the Unity engine: Screen, a 1280x720 landscape screen.
namespace UnityEngine
{
    public static class Screen
    {
        public static int width { get; private set; } = 1280;
        public static int height { get; private set; } = 720;
        public static ScreenOrientation orientation { get; set; } = ScreenOrientation.LandscapeLeft;

        public static Resolution currentResolution
        {
            get
            {
                Resolution r = new Resolution();
                r.width = width;
                r.height = height;
                return r;
            }
        }

        public static void SetResolution(int width, int height, bool fullscreen)
        {
            // The fullscreen argument is ignored and the new size applies at once, while Unity
            // switches resolution when the current frame ends.
            Screen.width = width;
            Screen.height = height;
        }
    }
}
