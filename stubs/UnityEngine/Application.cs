// Stand-ins for Unity's Application, Screen and SystemInfo as a device without Unity would
// answer: platform Android, a data folder that the host sets, Quit ends the host's loop, OpenURL
// logs the address.
using System;

namespace UnityEngine
{
    /// <summary>
    /// Unlike Unity, where Screen.width and height are read-only, this stub lets code set them
    /// directly, starting at 720 by 1280.
    /// </summary>
    public static class Application
    {
        public static RuntimePlatform platform { get { return RuntimePlatform.Android; } }

        public static string persistentDataPath { get { return EngineHost.DataPath; } }

        public static string dataPath { get { return EngineHost.ResourcesPath; } }

        public static bool isEditor { get { return false; } }

        public static SystemLanguage systemLanguage { get; set; } = SystemLanguage.English;

        public static NetworkReachability internetReachability { get; set; } = NetworkReachability.ReachableViaLocalAreaNetwork;

        public static void Quit()
        {
            Debug.Log("Application.Quit");
            EngineHost.QuitRequested = true;
        }

        public static void OpenURL(string url) { Debug.Log("OpenURL " + url); }
    }

    public static class Screen
    {
        public static int width { get; set; } = 720;

        public static int height { get; set; } = 1280;

        /// <summary>
        /// Always 320 here, whatever the host's display, while Unity reports the screen's own dpi.
        /// </summary>
        public static float dpi { get { return 320f; } }

        public static int sleepTimeout { get; set; } = SleepTimeout.SystemSetting;

        public static bool fullScreen { get; set; } = true;

        public static void SetResolution(int width, int height, bool fullscreen)
        {
            Screen.width = width;
            Screen.height = height;
            fullScreen = fullscreen;
        }
    }

    public static class SleepTimeout
    {
        public const int NeverSleep = -1;
        public const int SystemSetting = -2;
    }

    public static class SystemInfo
    {
        public static string operatingSystem { get; set; } = "Android OS 6.0.1 / API-23";

        public static string deviceUniqueIdentifier { get; set; } = Environment.MachineName.ToLowerInvariant() + "-device";

        public static string deviceModel { get { return "Stand-in device"; } }
    }

    public enum RuntimePlatform
    {
        OSXEditor = 0,
        OSXPlayer = 1,
        WindowsPlayer = 2,
        WindowsEditor = 7,
        IPhonePlayer = 8,
        Android = 11
    }

    public enum NetworkReachability
    {
        NotReachable,
        ReachableViaCarrierDataNetwork,
        ReachableViaLocalAreaNetwork
    }

    public enum SystemLanguage
    {
        Chinese = 6,
        ChineseSimplified = 40,
        ChineseTraditional = 41,
        English = 10,
        German = 15,
        Russian = 30,
        Unknown = 42
    }
}
