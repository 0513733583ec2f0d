// Stand-in for UnityEngine.Screen, QualitySettings, SystemInfo and Profiler (Unity can't be had here): nothing is
// shown, so these only keep what is set; the screen is 1920x1080 and compute shaders are not supported.
namespace UnityEngine
{
    public static class Screen
    {
        public static int width { get; private set; } = 1920;
        public static int height { get; private set; } = 1080;
        public static bool fullScreen { get; set; } = true;

        public static void SetResolution(int width, int height, bool fullscreen)
        {
            Screen.width = width;
            Screen.height = height;
            fullScreen = fullscreen;
        }
    }

    public static class QualitySettings
    {
        public static int vSyncCount { get; set; } = 1;
    }

    public static class SystemInfo
    {
        public static bool supportsComputeShaders { get { return false; } }
    }

    public static class Profiler
    {
        public static bool enabled { get; set; }
    }
}
