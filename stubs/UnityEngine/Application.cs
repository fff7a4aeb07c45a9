// Stand-in for UnityEngine.Application (Unity engine): paths (persistentDataPath from GAME_DATA_PATH, else a folder
// under the user's home), the log event, OpenURL recorded, Quit flagged.
using System;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine
{
    public enum SystemLanguage
    {
        Afrikaans = 0,
        Arabic = 1,
        Basque = 2,
        Belarusian = 3,
        Bulgarian = 4,
        Catalan = 5,
        Chinese = 6,
        Czech = 7,
        Danish = 8,
        Dutch = 9,
        English = 10,
        Estonian = 11,
        Faroese = 12,
        Finnish = 13,
        French = 14,
        German = 15,
        Greek = 16,
        Hebrew = 17,
        Hungarian = 18,
        Icelandic = 19,
        Indonesian = 20,
        Italian = 21,
        Japanese = 22,
        Korean = 23,
        Latvian = 24,
        Lithuanian = 25,
        Norwegian = 26,
        Polish = 27,
        Portuguese = 28,
        Romanian = 29,
        Russian = 30,
        SerboCroatian = 31,
        Slovak = 32,
        Slovenian = 33,
        Spanish = 34,
        Swedish = 35,
        Thai = 36,
        Turkish = 37,
        Ukrainian = 38,
        Vietnamese = 39,
        ChineseSimplified = 40,
        ChineseTraditional = 41,
        Hindi = 42,
        Unknown = 43
    }

    /// <summary>
    /// Unity also names BelowNormal (1) and High (4); only Low and Normal exist here.
    /// </summary>
    public enum ThreadPriority
    {
        Low = 0,
        Normal = 2
    }

    public static class Application
    {
        public delegate void LogCallback(string condition, string stackTrace, LogType type);

        private static string s_persistentDataPath;
        private static readonly List<string> s_openedUrls = new List<string>();

        public static event LogCallback logMessageReceived;

        public static event LogCallback logMessageReceivedThreaded;

        public static event Action quitting;

        /// <summary>
        /// Fixed values: in Unity isPlaying is false outside play mode and isEditor is true in the
        /// editor.
        /// </summary>
        public static bool isPlaying => true;

        public static bool isEditor => false;

        /// <summary>
        /// Settable here with a fixed default; Unity's version and systemLanguage are read-only.
        /// </summary>
        public static string version { get; set; } = "1.0.0";

        public static SystemLanguage systemLanguage { get; set; } = SystemLanguage.English;

        public static int targetFrameRate { get; set; } = -1;

        public static ThreadPriority backgroundLoadingPriority { get; set; } = ThreadPriority.Normal;

        /// <summary>True once Quit has been called; the start ends its loop on it.</summary>
        public static bool IsQuitting { get; private set; }

        /// <summary>Every URL passed to OpenURL, in order (nothing is opened).</summary>
        public static IReadOnlyList<string> OpenedUrls => s_openedUrls;

        public static string persistentDataPath
        {
            get
            {
                if (s_persistentDataPath == null)
                {
                    string path = Environment.GetEnvironmentVariable("GAME_DATA_PATH");
                    if (string.IsNullOrEmpty(path))
                    {
                        string home = Environment.GetFolderPath(Environment.SpecialFolder.UserProfile);
                        if (string.IsNullOrEmpty(home)) home = Path.GetTempPath();
                        path = Path.Combine(home, ".shelter-game");
                    }
                    Directory.CreateDirectory(path);
                    s_persistentDataPath = path;
                }
                return s_persistentDataPath;
            }
        }

        public static string dataPath => Path.Combine(AppContext.BaseDirectory, "Data");

        /// <summary>Points persistentDataPath elsewhere (tests); null goes back to the default.</summary>
        public static void SetPersistentDataPath(string path)
        {
            // The former folder keeps what was set in it.
            PlayerPrefs.Unload();
            s_persistentDataPath = null;
            if (path != null)
            {
                Directory.CreateDirectory(path);
                s_persistentDataPath = path;
            }
        }

        public static void OpenURL(string url)
        {
            s_openedUrls.Add(url);
        }

        public static void Quit() => Quit(0);

        public static void Quit(int exitCode)
        {
            // Unity ends the process; here exitCode is ignored and Quit only sets IsQuitting,
            // raises quitting and saves PlayerPrefs once, so the code keeps running.
            if (IsQuitting) return;
            IsQuitting = true;
            try
            {
                quitting?.Invoke();
            }
            catch (Exception e)
            {
                Debug.LogException(e);
            }
            PlayerPrefs.Save();
        }

        /// <summary>Forgets a former Quit: a new start of the game (tests boot again in one process).</summary>
        public static void ResetQuit()
        {
            IsQuitting = false;
        }

        internal static void RaiseLogMessage(string condition, string stackTrace, LogType type)
        {
            try
            {
                logMessageReceived?.Invoke(condition, stackTrace, type);
                logMessageReceivedThreaded?.Invoke(condition, stackTrace, type);
            }
            catch (Exception e)
            {
                Console.Error.WriteLine("Exception in a log handler: " + e);
            }
        }
    }
}
