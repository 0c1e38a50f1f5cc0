// Stand-in for UnityEngine.Application: a player (not the editor) that is playing, on Android.
// Quit only records the request (quitRequested, QuitRequested); the player ends the process.
using System;
using System.IO;

namespace UnityEngine
{
    public enum RuntimePlatform
    {
        OSXEditor = 0, OSXPlayer = 1, WindowsPlayer = 2, OSXWebPlayer = 3, OSXDashboardPlayer = 4, WindowsWebPlayer = 5,
        WindowsEditor = 7, IPhonePlayer = 8, XBOX360 = 10, PS3 = 9, Android = 11, NaCl = 12, LinuxPlayer = 13,
        FlashPlayer = 15, LinuxEditor = 16, WebGLPlayer = 17, MetroPlayerX86 = 18, WSAPlayerX86 = 18, MetroPlayerX64 = 19,
        WSAPlayerX64 = 19, MetroPlayerARM = 20, WSAPlayerARM = 20, WP8Player = 21, BlackBerryPlayer = 22, TizenPlayer = 23,
        PSP2 = 24, PS4 = 25, PSM = 26, XboxOne = 27, SamsungTVPlayer = 28, WiiU = 30, tvOS = 31, Switch = 32
    }

    public enum NetworkReachability { NotReachable = 0, ReachableViaCarrierDataNetwork = 1, ReachableViaLocalAreaNetwork = 2 }

    public enum SystemLanguage
    {
        Afrikaans = 0, Arabic = 1, Basque = 2, Belarusian = 3, Bulgarian = 4, Catalan = 5, Chinese = 6, Czech = 7, Danish = 8,
        Dutch = 9, English = 10, Estonian = 11, Faroese = 12, Finnish = 13, French = 14, German = 15, Greek = 16, Hebrew = 17,
        Icelandic = 19, Indonesian = 20, Italian = 21, Japanese = 22, Korean = 23, Latvian = 24, Lithuanian = 25, Norwegian = 26,
        Polish = 27, Portuguese = 28, Romanian = 29, Russian = 30, SerboCroatian = 31, Slovak = 32, Slovenian = 33, Spanish = 34,
        Swedish = 35, Thai = 36, Turkish = 37, Ukrainian = 38, Vietnamese = 39, ChineseSimplified = 40, ChineseTraditional = 41,
        Unknown = 42, Hungarian = 18
    }

    public enum LogType { Error = 0, Assert = 1, Warning = 2, Log = 3, Exception = 4 }

    public static class Application
    {
        static string persistentPath;

        /// <summary>
        /// These three values are fixed here. In Unity, isEditor and isPlaying follow whether the
        /// code runs in the editor and in play mode, and isFocused follows the window's focus.
        /// </summary>
        public static bool isEditor { get { return false; } }
        public static bool isPlaying { get { return true; } }
        public static bool isMobilePlatform { get { return platform == RuntimePlatform.Android || platform == RuntimePlatform.IPhonePlayer; } }
        public static bool isFocused { get { return true; } }
        /// <summary>
        /// Settable here and Android unless set, whereas Unity's platform is read-only and names
        /// the platform actually running.
        /// </summary>
        public static RuntimePlatform platform { get; set; } = RuntimePlatform.Android;

        /// <summary>Where PlayerPrefs and saved files live; PERSISTENT_DATA_PATH overrides it.</summary>
        public static string persistentDataPath
        {
            get
            {
                if (persistentPath == null)
                {
                    // Unity's persistentDataPath is read-only and chosen by the player for its
                    // platform. This one takes a setter's value, else PERSISTENT_DATA_PATH, else a
                    // folder under local application data.
                    persistentPath = Environment.GetEnvironmentVariable("PERSISTENT_DATA_PATH");
                    if (string.IsNullOrEmpty(persistentPath))
                        persistentPath = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "CyriVio");
                }
                return persistentPath;
            }
            set { persistentPath = value; }
        }

        public static string dataPath { get { return AppContext.BaseDirectory; } }
        public static string streamingAssetsPath { get { return Path.Combine(AppContext.BaseDirectory, "StreamingAssets"); } }
        public static string temporaryCachePath { get { return Path.Combine(Path.GetTempPath(), "CyriVio"); } }

        public static string version { get; set; } = "1.0";
        public static string unityVersion { get { return "5.6.0f3"; } }
        public static string identifier { get; set; } = "com.cyrivio.drift";
        public static string bundleIdentifier { get { return identifier; } set { identifier = value; } }
        public static string productName { get; set; } = "CyriVio";
        public static string companyName { get; set; } = "CyriVio";
        /// <summary>
        /// Settable here and reachable by LAN unless set, whereas Unity's internetReachability is
        /// read-only and reports the device's network.
        /// </summary>
        public static NetworkReachability internetReachability { get; set; } = NetworkReachability.ReachableViaLocalAreaNetwork;
        public static SystemLanguage systemLanguage { get; set; } = SystemLanguage.English;
        public static int targetFrameRate { get; set; } = -1;
        public static bool runInBackground { get; set; }

        // Quit
        /// <summary>Set by Quit; the player reads it and ends the process.</summary>
        public static bool quitRequested;
        /// <summary>Raised by Quit, after OnApplicationQuit ran on the live scripts.</summary>
        public static event Action QuitRequested;

        public static void Quit() { Quit(0); }
        public static void Quit(int exitCode)
        {
            if (quitRequested) return;
            quitRequested = true;
            foreach (var mb in PlayerLoop.behaviours.ToArray())
                if (!mb.destroyed) Lifecycle.Call(mb, "OnApplicationQuit");
            PlayerPrefs.Save();
            PlayerLoop.SafeInvoke(QuitRequested);
        }

        /// <summary>The last URL given to OpenURL (nothing is opened).</summary>
        public static string lastOpenedUrl;
        public static void OpenURL(string url)
        {
            lastOpenedUrl = url;
            Debug.Log("Application.OpenURL: " + url);
        }

        public delegate void LogCallback(string condition, string stackTrace, LogType type);
        /// <summary>Raised for every Debug log line.</summary>
        public static event LogCallback logMessageReceived;
        internal static void RaiseLog(string condition, string stackTrace, LogType type)
        {
            logMessageReceived?.Invoke(condition, stackTrace, type);
        }

        // Scenes, the old way (see SceneManager)
        public static void LoadLevel(string name) { SceneManagement.SceneManager.LoadScene(name); }
        public static void LoadLevel(int index) { SceneManagement.SceneManager.LoadScene(index); }
        public static AsyncOperation LoadLevelAsync(string levelName) { return SceneManagement.SceneManager.LoadSceneAsync(levelName); }
        public static AsyncOperation LoadLevelAsync(int index) { return SceneManagement.SceneManager.LoadSceneAsync(index); }
        public static string loadedLevelName { get { return SceneManagement.SceneManager.GetActiveScene().name; } }
        public static int loadedLevel { get { return SceneManagement.SceneManager.GetActiveScene().buildIndex; } }
        public static int levelCount { get { return SceneManagement.SceneManager.sceneCountInBuildSettings; } }
        public static bool isLoadingLevel { get { return SceneManagement.SceneManager.IsLoading; } }

        internal static void ResetState()
        {
            quitRequested = false;
            lastOpenedUrl = null;
        }
    }
}
