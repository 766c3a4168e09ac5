// Stand-in for Unity's engine: time, the log, the application and the device it runs on, saved
// preferences and render settings.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Runtime.InteropServices;
using System.Text.Json;

namespace UnityEngine
{
    public static class Time
    {
        static float _timeScale = 1;
        static float _fixedDeltaTime = 0.02f;

        public static float time { get; internal set; }
        public static float deltaTime { get; internal set; }
        public static float unscaledDeltaTime { get; internal set; }

        public static float timeScale
        {
            get { return _timeScale; }
            set { _timeScale = value; }
        }

        public static float fixedDeltaTime
        {
            get { return _fixedDeltaTime; }
            set { _fixedDeltaTime = value; }
        }
    }

    public static class Debug
    {
        public static void Log(object message)
        {
            Console.WriteLine(message);
        }
    }

    public enum SystemLanguage
    {
        English,
        French,
        German,
        Italian,
        Russian,
        Spanish,
        Unknown
    }

    public static class Application
    {
        public static SystemLanguage systemLanguage
        {
            get
            {
                // Unlike Unity, which asks the device, this uses the .NET UI culture: fr-CA's
                // parent is named French and parses to French, while the invariant culture or any
                // unlisted language gives Unknown.
                SystemLanguage language;
                var culture = CultureInfo.CurrentUICulture;
                return Enum.TryParse(culture.IsNeutralCulture ? culture.EnglishName : culture.Parent.EnglishName, out language) ? language : SystemLanguage.Unknown;
            }
        }

        public static void OpenURL(string url)
        {
            Console.WriteLine("Opening {0}", url);
        }

        public static void Quit()
        {
            Console.WriteLine("Application quit");
            // Unity closes the player here; this stub only prints and sets Player.Quitting.
            Player.Quitting = true;
        }
    }

    public static class SystemInfo
    {
        public static string operatingSystem { get { return RuntimeInformation.OSDescription; } }
        public static string processorType { get { return RuntimeInformation.ProcessArchitecture.ToString(); } }
        public static int processorCount { get { return Environment.ProcessorCount; } }
        /// <summary>
        /// Memory the .NET garbage collector may use, in MB (8 GiB gives 8192), not the RAM that
        /// Unity reports.
        /// </summary>
        public static int systemMemorySize { get { return (int)(GC.GetGCMemoryInfo().TotalAvailableMemoryBytes / (1024 * 1024)); } }
        public static string graphicsDeviceName { get { return "none"; } }
        public static int graphicsMemorySize { get { return 0; } }
    }

    /// <summary>
    /// Strings kept in memory; Save writes them to the file that the host names, and naming the
    /// file reads back what was saved there.
    /// </summary>
    public static class PlayerPrefs
    {
        static Dictionary<string, string> _values = new Dictionary<string, string>();
        static string _fileName;

        public static string FileName
        {
            get { return _fileName; }
            set
            {
                _fileName = value;
                _values = File.Exists(value) ? JsonSerializer.Deserialize<Dictionary<string, string>>(File.ReadAllText(value)) : new Dictionary<string, string>();
            }
        }

        public static bool HasKey(string key)
        {
            return _values.ContainsKey(key);
        }

        public static string GetString(string key)
        {
            string value;
            return _values.TryGetValue(key, out value) ? value : string.Empty;
        }

        public static void SetString(string key, string value)
        {
            _values[key] = value;
        }

        public static void Save()
        {
            if (_fileName != null)
                File.WriteAllText(_fileName, JsonSerializer.Serialize(_values));
        }
    }

    public static class RenderSettings
    {
        public static Color ambientLight = new Color(0.2f, 0.2f, 0.2f, 1);
    }

    /// <summary>
    /// Only named by the scripts, never called.
    /// </summary>
    public static class Random
    {
    }
}
