// A stand-in for the Unity engine: the application, time, the log, saved preferences and resources.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net.NetworkInformation;

namespace UnityEngine
{
    /// <summary>
    /// Unity's enum also has ReachableViaCarrierDataNetwork, which this stub lacks.
    /// </summary>
    public enum NetworkReachability
    {
        NotReachable,
        ReachableViaLocalAreaNetwork
    }

    public static class Application
    {
        /// Reachable while the machine has a network interface up besides the loopback.
        public static NetworkReachability internetReachability
        {
            get
            {
                bool up = NetworkInterface.GetAllNetworkInterfaces().Any(n => n.OperationalStatus == OperationalStatus.Up && n.NetworkInterfaceType != NetworkInterfaceType.Loopback);
                return up ? NetworkReachability.ReachableViaLocalAreaNetwork : NetworkReachability.NotReachable;
            }
        }

        /// The host's call (stand-in only): runs one frame of the given length.
        public static void RunFrame(float deltaTime)
        {
            Engine.RunFrame(deltaTime);
        }

        /// Ends the game: every object is destroyed, so OnDestroy runs; what was not saved is gone.
        public static void Quit()
        {
            foreach (GameObject root in Engine.objects.Where(o => o.transform.parent == null).ToList())
            {
                Engine.DestroyNow(root);
            }
            Engine.pendingDestroy.Clear();
            Engine.invokes.Clear();
            // Values not yet saved are dropped here, whereas Unity writes PlayerPrefs to disk when
            // the application quits.
            PlayerPrefs.values = null;
        }
    }

    public static class Time
    {
        internal static double now;

        public static float time
        {
            get { return (float)now; }
        }

        public static float deltaTime { get; internal set; }
    }

    public static class Debug
    {
        public static void Log(object message, Object context = null)
        {
            Console.Error.WriteLine(message);
        }

        public static void LogWarning(object message, Object context = null)
        {
            Log("Warning: " + message);
        }

        public static void LogError(object message, Object context = null)
        {
            Log("Error: " + message);
        }

        public static void LogFormat(string format, params object[] args)
        {
            Log(string.Format(format, args));
        }

        public static void LogErrorFormat(string format, params object[] args)
        {
            LogError(string.Format(format, args));
        }

        /// Lines are drawn in the editor's scene view only: there is none here.
        public static void DrawLine(Vector3 start, Vector3 end, Color color, float duration)
        {
        }
    }

    /// Int and string keys in a plain file beside the program; Save writes it.
    public static class PlayerPrefs
    {
        internal static Dictionary<string, string> values;

        private static string FilePath
        {
            get { return Path.Combine(AppContext.BaseDirectory, "PlayerPrefs.txt"); }
        }

        private static Dictionary<string, string> Values
        {
            get
            {
                if (values == null)
                {
                    values = new Dictionary<string, string>();
                    if (File.Exists(FilePath))
                    {
                        foreach (string line in File.ReadAllLines(FilePath).Where(l => l.Contains('=')))
                        {
                            values[line.Substring(0, line.IndexOf('='))] = line.Substring(line.IndexOf('=') + 1);
                        }
                    }
                }
                return values;
            }
        }

        public static int GetInt(string key, int defaultValue = 0)
        {
            return Values.TryGetValue(key, out string v) && int.TryParse(v, out int i) ? i : defaultValue;
        }

        public static string GetString(string key, string defaultValue = "")
        {
            return Values.TryGetValue(key, out string v) ? v : defaultValue;
        }

        public static void SetInt(string key, int value)
        {
            Values[key] = value.ToString();
        }

        public static void SetString(string key, string value)
        {
            Values[key] = value;
        }

        public static void Save()
        {
            File.WriteAllLines(FilePath, Values.Select(p => p.Key + "=" + p.Value));
        }
    }

    public static class Resources
    {
        private static readonly Dictionary<string, Object[]> loaded = new Dictionary<string, Object[]>();

        /// The image files in Resources/path beside the program, a Sprite each named after its file.
        public static T[] LoadAll<T>(string path) where T : Object
        {
            path = path.Replace('\\', '/');
            if (!loaded.ContainsKey(path))
            {
                string dir = Path.Combine(AppContext.BaseDirectory, "Resources", path);
                string[] files = Directory.Exists(dir) ? Directory.GetFiles(dir, "*.png").OrderBy(f => f, StringComparer.Ordinal).ToArray() : new string[0];
                loaded[path] = files.Select(f => new Sprite { name = Path.GetFileNameWithoutExtension(f) }).ToArray();
            }
            // Only Sprites are ever created, so asking for any other type gives an empty array,
            // unlike Unity, which loads every asset type.
            return loaded[path].OfType<T>().ToArray();
        }
    }

    /// <summary>
    /// Unity's Ping takes an address and reports isDone and time; this stub has no members.
    /// </summary>
    public sealed class Ping
    {
    }

    [AttributeUsage(AttributeTargets.Field)]
    public sealed class SerializeField : Attribute
    {
    }

    [AttributeUsage(AttributeTargets.Field)]
    public sealed class HeaderAttribute : Attribute
    {
        public readonly string header;

        public HeaderAttribute(string header)
        {
            this.header = header;
        }
    }

    [AttributeUsage(AttributeTargets.Field, AllowMultiple = true)]
    public sealed class ContextMenuItemAttribute : Attribute
    {
        public readonly string name, function;

        public ContextMenuItemAttribute(string name, string function)
        {
            this.name = name;
            this.function = function;
        }
    }

    /// <summary>
    /// Unity's RequireComponent also has constructors taking two or three types; this stub takes
    /// one.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public sealed class RequireComponent : Attribute
    {
        public readonly Type type;

        public RequireComponent(Type type)
        {
            this.type = type;
        }
    }
}
