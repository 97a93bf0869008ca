// Stand-in for Unity's Screen (UnityEngine): the screen size in pixels, 1920x1080 unless the host sets it.
namespace UnityEngine
{
    public static class Screen
    {
        public const int DefaultWidth = 1920;
        public const int DefaultHeight = 1080;

        public static int width { get; private set; } = DefaultWidth;
        public static int height { get; private set; } = DefaultHeight;

        // Takes effect at once (Unity applies it at the end of the frame).
        public static void SetResolution(int width, int height, bool fullscreen)
        {
            Screen.width = width;
            Screen.height = height;
        }

        // Host API: same as SetResolution.
        public static void SetSize(int width, int height)
        {
            Screen.width = width;
            Screen.height = height;
        }

        public static void Reset()
        {
            width = DefaultWidth;
            height = DefaultHeight;
        }
    }
}
