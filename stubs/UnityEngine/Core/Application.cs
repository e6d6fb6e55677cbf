// Stand-in for the Unity engine (UnityEngine.Application and its enums): the player's settings on an Android device.
using System;
using System.IO;

namespace UnityEngine
{
    /// <summary>The platform the player runs on.</summary>
    public enum RuntimePlatform
    {
        OSXEditor = 0,
        OSXPlayer = 1,
        IPhonePlayer = 8,
        Android = 11,
    }

    /// <summary>How the device reaches the network.</summary>
    public enum NetworkReachability
    {
        NotReachable,
        ReachableViaCarrierDataNetwork,
        ReachableViaLocalAreaNetwork
    }

    /// <summary>The device's language.</summary>
    public enum SystemLanguage
    {
        Afrikaans, Chinese, English, French, German, Japanese, Korean, Portuguese, Russian, Spanish, Thai, Turkish,
        ChineseSimplified, ChineseTraditional
    }

    /// <summary>The running player.</summary>
    public static class Application
    {
        private static string persistentPath;

        /// <summary>A log message was written (message, stack trace, type).</summary>
        public delegate void LogCallback(string condition, string stackTrace, LogType type);

        public static event LogCallback logMessageReceived;

        public static event Action quitting;

        /// <summary>Folder for saved data: $UNITY_PERSISTENT_DATA_PATH, else a folder in the temp dir.</summary>
        public static string persistentDataPath
        {
            get
            {
                string env = Environment.GetEnvironmentVariable("UNITY_PERSISTENT_DATA_PATH");
                string path = !string.IsNullOrEmpty(env) ? env : persistentPath ?? Path.Combine(Path.GetTempPath(), "unity-player-data");
                Directory.CreateDirectory(path);
                return path;
            }
        }

        public static RuntimePlatform platform { get; set; } = RuntimePlatform.Android;

        /// <summary>The build's version (a setting of the stand-in).</summary>
        public static string version { get; set; } = "1.0";

        public static string identifier { get; set; } = "com.company.game";

        public static int targetFrameRate { get; set; } = -1;

        public static SystemLanguage systemLanguage { get; set; } = SystemLanguage.English;

        public static NetworkReachability internetReachability { get; set; } = NetworkReachability.ReachableViaLocalAreaNetwork;

        public static StackTraceLogType stackTraceLogType { get; set; } = StackTraceLogType.ScriptOnly;

        public static void OpenURL(string url)
        {
            Debug.Log("Application.OpenURL: " + url);
        }

        /// <summary>Ends the frame loop.</summary>
        public static void Quit()
        {
            quitting?.Invoke();
            FrameLoop.Quit();
        }

        internal static void RaiseLog(string message, string stackTrace, LogType type)
        {
            logMessageReceived?.Invoke(message, stackTrace, type);
        }
    }
}
