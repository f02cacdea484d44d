// Stand-in for UnityEngine's Screen (not the real engine): the screen size, 1920 x 1080 unless the host sets another.
namespace UnityEngine
{
    public sealed class Screen
    {
        public static int width { get; private set; } = 1920;
        public static int height { get; private set; } = 1080;

        public static void SetResolution(int width, int height, bool fullscreen)
        {
            Screen.width = width;
            Screen.height = height;
        }
    }
}
