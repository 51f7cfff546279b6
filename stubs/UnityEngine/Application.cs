// Stand-in for UnityEngine.Application and Debug: the host sets the platform, editor flag, data path and
// launch URL, and activates deep links;
// OpenURL and Quit are recorded and printed instead of leaving the program.
using System;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine
{
    public enum RuntimePlatform { OSXPlayer, WindowsPlayer, IPhonePlayer, Android, LinuxPlayer }

    public static class Application
    {
        public static bool isEditor { get; set; }
        public static RuntimePlatform platform { get; set; } = RuntimePlatform.LinuxPlayer;
        public static bool isMobilePlatform => platform == RuntimePlatform.Android || platform == RuntimePlatform.IPhonePlayer;

        /// <summary>The URL the app was opened with; the host sets it.</summary>
        public static string absoluteURL { get; set; } = "";

        public static event Action<string> deepLinkActivated;

        /// <summary>The host's deep link: the app is opened again with this URL.</summary>
        public static void ActivateDeepLink(string url)
        {
            absoluteURL = url;
            deepLinkActivated?.Invoke(url);
        }

        public static string persistentDataPath { get; set; } =
            Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "Program");

        /// <summary>Every URL opened, in order (the host's record).</summary>
        public static readonly List<string> OpenedURLs = new List<string>();

        /// <summary>How many times the program asked to quit (the host's record).</summary>
        public static int QuitRequests { get; set; }

        public static void Quit()
        {
            QuitRequests++;
            Debug.Log("Application.Quit");
        }

        public static void OpenURL(string url)
        {
            OpenedURLs.Add(url);
            Debug.Log("Application.OpenURL " + url);
        }
    }

    public static class Debug
    {
        public static void Log(object message) => Console.WriteLine(message);
        public static void LogWarning(object message) => Console.WriteLine("Warning: " + message);
        public static void LogException(Exception exception) => Console.Error.WriteLine("Exception: " + exception);
    }
}
