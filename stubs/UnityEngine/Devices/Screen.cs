// Stand-in for the Unity engine (UnityEngine.Screen): the screen size, 1920x1080 unless the host sets another.
namespace UnityEngine
{
    public static class Screen
    {
        public static int width { get; private set; } = 1920;
        public static int height { get; private set; } = 1080;

        public static void SetResolution(int width, int height, bool fullscreen)
        {
            Screen.width = width;
            Screen.height = height;
        }

        internal static void ResetState() => SetResolution(1920, 1080, false);
    }
}
