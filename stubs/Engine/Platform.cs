// Stand-in for UnityEngine (core): the static services Application, Debug (with ILogger),
// PlayerPrefs, Input, KeyCode, Screen, SleepTimeout and RuntimePlatform, for a headless desktop
// player.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;

namespace UnityEngine
{
    public enum RuntimePlatform
    {
        IPhonePlayer = 8,
        Android = 11,
        LinuxPlayer = 13,
    }

    public static class Application
    {
        private static string dataPath = Path.Combine(Path.GetTempPath(), "engine-standin-data");

        /// <summary>The data folder; the player (or a test) sets it. Created when set.</summary>
        public static string persistentDataPath
        {
            get => dataPath;
            set
            {
                Directory.CreateDirectory(value);
                dataPath = value;
            }
        }

        /// <summary>A desktop platform, so the project's BaseNativeCall is used.</summary>
        public static RuntimePlatform platform => RuntimePlatform.LinuxPlayer;

        public static bool runInBackground { get; set; }

        /// <summary>
        /// Fixed at "1.0" here; Unity returns the version string set in the project's player
        /// settings.
        /// </summary>
        public static string version => "1.0";

        /// <summary>Sets EngineLoop.QuitRequested; the player loop stops on it.</summary>
        public static void Quit()
        {
            EngineLoop.QuitRequested = true;
        }
    }

    public interface ILogger
    {
        bool logEnabled { get; set; }
    }

    internal enum LogKind
    {
        Log,
        Error,
        Exception,
    }

    public static class Debug
    {
        private sealed class ConsoleLogger : ILogger
        {
            public bool logEnabled { get; set; } = true;
        }

        private static readonly ConsoleLogger logger = new ConsoleLogger();

        public static ILogger unityLogger => logger;

        public static void Log(object message)
        {
            Write(LogKind.Log, message);
        }

        public static void LogError(object message)
        {
            Write(LogKind.Error, message);
        }

        /// <summary>Writes to the console if unityLogger.logEnabled (exceptions caught by the engine
        /// are always written, so a faulty component is seen); errors and exceptions to stderr.</summary>
        internal static void Write(LogKind kind, object message)
        {
            if (!logger.logEnabled && kind != LogKind.Exception)
                return;
            string text = message == null ? "Null" : message.ToString();
            switch (kind)
            {
                case LogKind.Log:
                    Console.Out.WriteLine(text);
                    break;
                case LogKind.Error:
                    Console.Error.WriteLine("Error: " + text);
                    break;
                default:
                    Console.Error.WriteLine("Exception: " + text);
                    break;
            }
        }
    }

    /// <summary>Key-value store kept in a file under Application.persistentDataPath, written
    /// through on each change and re-read when the folder changes.</summary>
    public static class PlayerPrefs
    {
        private const string FileName = "PlayerPrefs.txt";
        private static readonly object gate = new object();
        private static Dictionary<string, (char type, string value)> values;
        private static string loadedFrom;

        public static void SetString(string key, string value)
        {
            Set(key, 's', value ?? "");
        }

        public static string GetString(string key, string defaultValue = "")
        {
            return TryGet(key, 's', out string v) ? v : defaultValue;
        }

        public static void SetInt(string key, int value)
        {
            Set(key, 'i', value.ToString(CultureInfo.InvariantCulture));
        }

        public static int GetInt(string key, int defaultValue = 0)
        {
            return TryGet(key, 'i', out string v) ? int.Parse(v, CultureInfo.InvariantCulture) : defaultValue;
        }

        public static bool HasKey(string key)
        {
            lock (gate)
                return Store().ContainsKey(key);
        }

        public static void DeleteKey(string key)
        {
            lock (gate)
            {
                if (Store().Remove(key))
                    Write();
            }
        }

        private static void Set(string key, char type, string value)
        {
            lock (gate)
            {
                Store()[key] = (type, value);
                // Each change is written to the file at once, whereas Unity keeps changes in
                // memory and writes them on quit or on PlayerPrefs.Save.
                Write();
            }
        }

        private static bool TryGet(string key, char type, out string value)
        {
            lock (gate)
            {
                value = null;
                if (!Store().TryGetValue(key, out (char type, string value) entry) || entry.type != type)
                    return false;
                value = entry.value;
                return true;
            }
        }

        private static Dictionary<string, (char, string)> Store()
        {
            string folder = Application.persistentDataPath;
            if (values != null && loadedFrom == folder)
                return values;
            values = new Dictionary<string, (char, string)>();
            loadedFrom = folder;
            string path = Path.Combine(folder, FileName);
            if (File.Exists(path))
            {
                foreach (string line in File.ReadAllLines(path))
                {
                    string[] parts = line.Split('\t');
                    if (parts.Length == 3 && parts[0].Length == 1)
                        values[Uri.UnescapeDataString(parts[1])] = (parts[0][0], Uri.UnescapeDataString(parts[2]));
                }
            }
            return values;
        }

        private static void Write()
        {
            List<string> lines = new List<string>();
            foreach (KeyValuePair<string, (char type, string value)> e in values)
                lines.Add(e.Value.type + "\t" + Uri.EscapeDataString(e.Key) + "\t" + Uri.EscapeDataString(e.Value.value));
            Directory.CreateDirectory(loadedFrom);
            File.WriteAllLines(Path.Combine(loadedFrom, FileName), lines);
        }
    }

    public enum KeyCode
    {
        Escape = 27,
    }

    public static class Input
    {
        /// <summary>The pointer position; tests place the pointer by setting it.</summary>
        public static Vector3 mousePosition { get; set; }

        public static bool multiTouchEnabled { get; set; } = true;

        /// <summary>The key that EngineLoop.PressKey releases, and the frame it is reported in.</summary>
        internal static KeyCode? releasedKey;
        internal static int releasedFrame;

        public static bool GetKeyUp(KeyCode key)
        {
            return releasedKey == key && releasedFrame == Time.frameIndex;
        }
    }

    public static class Screen
    {
        public static int sleepTimeout { get; set; } = SleepTimeout.SystemSetting;
    }

    public sealed class SleepTimeout
    {
        public const int NeverSleep = -1;
        /// <summary>
        /// Internal here, while Unity's SleepTimeout.SystemSetting is public with this same value,
        /// -2.
        /// </summary>
        internal const int SystemSetting = -2;
    }
}
