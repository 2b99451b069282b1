// Stand-in for UnityEngine.Application and Debug: data folders from GAME_DATA_DIR, platform, quit, logging to stderr.
using System;
using System.IO;

namespace UnityEngine
{
    public enum RuntimePlatform
    {
        OSXEditor = 0,
        OSXPlayer = 1,
        WindowsPlayer = 2,
        WindowsEditor = 7,
        IPhonePlayer = 8,
        Android = 11,
        LinuxPlayer = 13,
    }

    public static class Application
    {
        // Full path of GAME_DATA_DIR (default "PlayerData" under the working folder), read on each call.
        public static string persistentDataPath
        {
            get
            {
                string dir = Environment.GetEnvironmentVariable("GAME_DATA_DIR");
                string path = Path.GetFullPath(string.IsNullOrEmpty(dir) ? "PlayerData" : dir);
                Directory.CreateDirectory(path);
                return path;
            }
        }

        public static string streamingAssetsPath =>
            Path.Combine(Path.GetDirectoryName(persistentDataPath.TrimEnd(Path.DirectorySeparatorChar)), "StreamingAssets");

        /// <summary>
        /// Fixed at Android, unlike Unity, which reports the platform it runs on.
        /// </summary>
        public static RuntimePlatform platform => RuntimePlatform.Android;

        public static bool isPlaying => true;

        public static int targetFrameRate { get; set; } = -1;

        public static void Quit() => EngineLoop.Quit();

        /// <summary>
        /// Opens nothing, unlike Unity; the URL is only kept for reading back.
        /// </summary>
        public static void OpenURL(string url) => EngineLoop.LastOpenedUrl = url;
    }

    public static class Debug
    {
        public static void Log(object message) => Console.Error.WriteLine(message);

        public static void LogWarning(object message) => Console.Error.WriteLine("Warning: " + message);

        public static void LogError(object message) => Console.Error.WriteLine("Error: " + message);

        public static void LogException(Exception exception) => Console.Error.WriteLine("Exception: " + exception);
    }
}
