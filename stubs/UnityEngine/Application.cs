// Stand-in for UnityEngine.Application, Screen and their enums.
using System;
using System.IO;

namespace UnityEngine
{
    public enum NetworkReachability
    {
        NotReachable,
        ReachableViaCarrierDataNetwork,
        ReachableViaLocalAreaNetwork
    }

    public enum SystemLanguage
    {
        Afrikaans, Arabic, Basque, Belarusian, Bulgarian, Catalan, Chinese, Czech, Danish, Dutch, English, Estonian,
        Faroese, Finnish, French, German, Greek, Hebrew, Hungarian, Icelandic, Indonesian, Italian, Japanese, Korean,
        Latvian, Lithuanian, Norwegian, Polish, Portuguese, Romanian, Russian, SerboCroatian, Slovak, Slovenian, Spanish,
        Swedish, Thai, Turkish, Ukrainian, Vietnamese, ChineseSimplified, ChineseTraditional, Unknown
    }

    public enum ScreenOrientation
    {
        Portrait = 1,
        PortraitUpsideDown = 2,
        LandscapeLeft = 3,
        LandscapeRight = 4,
        AutoRotation = 5
    }

    public static class Application
    {
        /// <summary>Set by the host.</summary>
        public static NetworkReachability internetReachability { get; set; } = NetworkReachability.ReachableViaLocalAreaNetwork;

        public static string version { get; set; } = "1.0.0";
        public static string identifier { get; set; } = "com.example.game";
        /// <summary>
        /// Always true in this stub, while Unity gives false in the Editor outside Play mode.
        /// </summary>
        public static bool isPlaying => true;
        public static SystemLanguage systemLanguage { get; set; } = SystemLanguage.English;

        /// <summary>UNITY_PERSISTENT_DATA_PATH, else a folder under the user's temp folder.</summary>
        public static string persistentDataPath
        {
            get
            {
                var path = Environment.GetEnvironmentVariable("UNITY_PERSISTENT_DATA_PATH");
                if (string.IsNullOrEmpty(path)) path = Path.Combine(Path.GetTempPath(), "unity-persistent");
                Directory.CreateDirectory(path);
                return path;
            }
        }

        public static bool QuitRequested { get; private set; }
        public static event Action quitting;

        public static void Quit()
        {
            QuitRequested = true;
            quitting?.Invoke();
        }

        /// <summary>
        /// Unlike Unity, which opens the URL in the browser or the app that handles it, this stub
        /// ignores the URL and does nothing.
        /// </summary>
        public static void OpenURL(string url) { }
    }

    public static class Screen
    {
        public static int width { get; set; } = 1920;
        public static int height { get; set; } = 1080;
        public static ScreenOrientation orientation { get; set; } = ScreenOrientation.LandscapeLeft;
        /// <summary>
        /// The whole screen in this stub, while Unity reports the device's safe area, which can be
        /// smaller, for example on screens with a notch.
        /// </summary>
        public static Rect safeArea => new Rect(0, 0, width, height);
    }
}
