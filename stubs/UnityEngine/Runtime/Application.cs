// Stand-in for UnityEngine.Application (Unity can't be had here): the program's folders, the OS language and network,
// and Quit, which ends the frame loop.
using System;
using System.Globalization;
using System.IO;
using System.Net.NetworkInformation;

namespace UnityEngine
{
    public enum SystemLanguage { French, German, Italian, Japanese, Spanish, Unknown }

    public enum NetworkReachability { NotReachable, ReachableViaLocalAreaNetwork }

    public static class Application
    {
        public static bool isPlaying { get { return true; } }
        public static int targetFrameRate { get; set; } = -1;

        public static string dataPath { get { return AppContext.BaseDirectory.TrimEnd('/', '\\'); } }
        public static string streamingAssetsPath { get { return Path.Combine(dataPath, "StreamingAssets"); } }

        // GAME_DATA_DIR points the save folder elsewhere (tests use a temp folder).
        public static string persistentDataPath
        {
            get
            {
                string dir = Environment.GetEnvironmentVariable("GAME_DATA_DIR");
                if (string.IsNullOrEmpty(dir)) dir = Path.Combine(dataPath, "PersistentData");
                Directory.CreateDirectory(dir);
                return dir;
            }
        }

        public static SystemLanguage systemLanguage
        {
            get
            {
                var culture = CultureInfo.CurrentUICulture;
                while (!culture.Parent.Equals(CultureInfo.InvariantCulture)) culture = culture.Parent;
                SystemLanguage lang;
                return Enum.TryParse(culture.EnglishName, out lang) ? lang : SystemLanguage.Unknown;
            }
        }

        public static NetworkReachability internetReachability
        {
            get { return NetworkInterface.GetIsNetworkAvailable() ? NetworkReachability.ReachableViaLocalAreaNetwork : NetworkReachability.NotReachable; }
        }

        public static void Quit() { EngineLoop.RequestQuit(); }

        // No scene files are built: loading a level completes at once with nothing loaded.
        public static AsyncOperation LoadLevelAsync(string levelName) { return new AsyncOperation { isDone = true }; }
        public static AsyncOperation LoadLevelAdditiveAsync(string levelName) { return new AsyncOperation { isDone = true }; }
    }
}
