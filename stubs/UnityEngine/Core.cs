/*
 * Stand-in for the Unity engine (UnityEngine), which is not rebuilt here: time on a simulated clock
 * (1/60 s a frame, scaled by Time.timeScale), logging to standard output, Application (Android, the
 * game's target; dataPath is the program's folder, standing in for the package), input fed by the
 * host, PlayerPrefs kept in a file, Resources that hand out blank placeholders, WWW for local files,
 * and the value types. Only the members the game's scripts call.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;

namespace UnityEngine
{
    public enum LogType
    {
        Error,
        Assert,
        Warning,
        Log,
        Exception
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

    public enum KeyCode
    {
        None = 0,
        Escape = 27
    }

    public static class Time
    {
        internal const double FrameLength = 1.0 / 60.0;
        internal static double timeD;
        internal static double realD;

        public static float timeScale { get; set; } = 1f;
        public static float deltaTime { get; private set; }
        public static int frameCount { get; private set; }

        public static float time
        {
            get { return (float)timeD; }
        }

        public static float realtimeSinceStartup
        {
            get { return (float)realD; }
        }

        internal static void Advance()
        {
            frameCount++;
            deltaTime = (float)(FrameLength * timeScale);
            timeD += FrameLength * timeScale;
            // realtimeSinceStartup moves one 1/60 s step per frame whatever timeScale is, so at
            // timeScale 0.5 ten frames add 1/6 s to it but 1/12 s to time; Unity reads the wall
            // clock instead.
            realD += FrameLength;
        }

        internal static void Reset()
        {
            timeD = realD = 0;
            frameCount = 0;
            deltaTime = 0f;
            timeScale = 1f;
        }
    }

    public static class Debug
    {
        static void Write(string text, string stackTrace, LogType type)
        {
            Console.WriteLine(text);
            Application.Report(text, stackTrace, type);
        }

        public static void Log(object message)
        {
            Write(message + string.Empty, string.Empty, LogType.Log);
        }

        public static void LogWarning(object message)
        {
            // The "Warning: " prefix, like the "Error: " one below, also reaches
            // logMessageReceived handlers, where Unity hands them the bare message.
            Write("Warning: " + message, string.Empty, LogType.Warning);
        }

        public static void LogError(object message)
        {
            Write("Error: " + message, string.Empty, LogType.Error);
        }

        public static void LogException(Exception exception)
        {
            Console.WriteLine("Exception: " + exception);
            Application.Report(exception.GetType().Name + ": " + exception.Message, exception.StackTrace, LogType.Exception);
        }
    }

    public class Application
    {
        public delegate void LogCallback(string condition, string stackTrace, LogType type);

        public static event LogCallback logMessageReceived;

        /// <summary>
        /// Stored only: Time.Advance steps a fixed 1/60 s whatever this holds, where Unity paces
        /// frames by it.
        /// </summary>
        public static int targetFrameRate { get; set; } = -1;

        public static RuntimePlatform platform
        {
            get { return RuntimePlatform.Android; }
        }

        public static string dataPath
        {
            get { return AppContext.BaseDirectory.TrimEnd('/', '\\'); }
        }

        public static string streamingAssetsPath
        {
            get { return "jar:file://" + dataPath + "!/assets"; }
        }

        public static string persistentDataPath
        {
            get { return Path.Combine(dataPath, "persistent"); }
        }

        public static void Quit()
        {
            PlayerLoop.QuitRequested = true;
        }

        internal static void Report(string condition, string stackTrace, LogType type)
        {
            logMessageReceived?.Invoke(condition, stackTrace, type);
        }
    }

    public struct Resolution
    {
        public int width;
        public int height;
        public int refreshRate;

        public override string ToString()
        {
            return width + " x " + height + " @ " + refreshRate + "Hz";
        }
    }

    public static class Screen
    {
        public static Resolution currentResolution
        {
            // A fixed portrait 1080 x 1920 at 60 Hz, not the device's screen.
            get { return new Resolution { width = 1080, height = 1920, refreshRate = 60 }; }
        }
    }

    /// <summary>Fed by the host: a key or the mouse button is down for one frame.</summary>
    public static class Input
    {
        static readonly HashSet<KeyCode> keysDown = new HashSet<KeyCode>();
        static readonly HashSet<int> buttonsDown = new HashSet<int>();

        public static bool GetKeyDown(KeyCode key)
        {
            return keysDown.Contains(key);
        }

        public static bool GetMouseButtonDown(int button)
        {
            return buttonsDown.Contains(button);
        }

        public static void PressKey(KeyCode key)
        {
            keysDown.Add(key);
        }

        public static void PressMouseButton(int button)
        {
            buttonsDown.Add(button);
        }

        internal static void EndFrame()
        {
            keysDown.Clear();
            buttonsDown.Clear();
        }
    }

    /// <summary>Kept in a file under Application.persistentDataPath, written on Save and when the run ends.</summary>
    public static class PlayerPrefs
    {
        static Dictionary<string, object> values;

        static string FilePath
        {
            get { return Path.Combine(Application.persistentDataPath, "PlayerPrefs.txt"); }
        }

        static Dictionary<string, object> Values
        {
            get
            {
                if (values == null)
                {
                    values = new Dictionary<string, object>();
                    if (File.Exists(FilePath))
                    {
                        foreach (string line in File.ReadAllLines(FilePath))
                        {
                            string[] parts = line.Split('\t');
                            if (parts.Length != 3)
                                continue;
                            string text = Uri.UnescapeDataString(parts[2]);
                            object value = parts[0] == "int" ? int.Parse(text, CultureInfo.InvariantCulture)
                                : parts[0] == "float" ? float.Parse(text, CultureInfo.InvariantCulture) : (object)text;
                            values[Uri.UnescapeDataString(parts[1])] = value;
                        }
                    }
                }
                return values;
            }
        }

        public static bool HasKey(string key)
        {
            return Values.ContainsKey(key);
        }

        static T Get<T>(string key, T defaultValue)
        {
            return Values.TryGetValue(key, out object value) && value is T typed ? typed : defaultValue;
        }

        public static int GetInt(string key, int defaultValue = 0)
        {
            return Get(key, defaultValue);
        }

        public static float GetFloat(string key, float defaultValue = 0f)
        {
            return Get(key, defaultValue);
        }

        public static string GetString(string key, string defaultValue = "")
        {
            return Get(key, defaultValue);
        }

        public static void SetInt(string key, int value)
        {
            Values[key] = value;
        }

        public static void SetFloat(string key, float value)
        {
            Values[key] = value;
        }

        public static void SetString(string key, string value)
        {
            Values[key] = value;
        }

        public static void Save()
        {
            Directory.CreateDirectory(Application.persistentDataPath);
            // Writes one tab-separated line per key: type, escaped key and escaped value, with R
            // keeping floats exact. For example, SetFloat("vol", 0.5f) becomes float, vol, 0.5,
            // which the reader above parses back to a float. Unity on Android keeps these in the
            // platform's preferences store.
            File.WriteAllLines(FilePath, Values.Select(pair =>
                (pair.Value is int ? "int" : pair.Value is float ? "float" : "string") + "\t"
                + Uri.EscapeDataString(pair.Key) + "\t"
                + Uri.EscapeDataString(string.Format(CultureInfo.InvariantCulture, "{0:R}", pair.Value))));
        }

        public static void DeleteAll()
        {
            values = new Dictionary<string, object>();
            if (File.Exists(FilePath))
                File.Delete(FilePath);
        }
    }

    /// <summary>The scenes, prefabs and art are not written: every asset is a blank placeholder.</summary>
    public static class Resources
    {
        internal static readonly Dictionary<string, Object> cache = new Dictionary<string, Object>();

        /// <summary>The same blank T for the same path, named after its last part. A placeholder
        /// prefab is not in the scene; its copies are.</summary>
        public static T Load<T>(string path) where T : Object
        {
            string key = typeof(T).Name + ":" + path;
            // Any path yields an object and never null, and Load<Sprite>("ui/icon") twice gives
            // the same Sprite named icon, where Unity returns null when no asset exists.
            if (!cache.TryGetValue(key, out Object asset))
            {
                string name = path.TrimEnd('/').Split('/').Last();
                asset = typeof(T) == typeof(GameObject) ? new GameObject(name, true, false) : CreateAsset(typeof(T), name);
                cache[key] = asset;
            }
            return (T)asset;
        }

        /// <summary>One blank T per placeholder file shipped under the game's Resources/folder.</summary>
        public static T[] LoadAll<T>(string path) where T : Object
        {
            string folder = path.TrimEnd('/');
            string directory = Path.Combine(Application.dataPath, "Resources", folder);
            if (!Directory.Exists(directory))
                return new T[0];
            // Every file becomes a T whatever its kind, so a.png beside a.txt gives the one cached
            // object a twice, where Unity returns only assets of type T.
            return Directory.GetFiles(directory)
                .Select(Path.GetFileNameWithoutExtension)
                .OrderBy(n => n, StringComparer.Ordinal)
                .Select(n => Load<T>(folder + "/" + n))
                .ToArray();
        }

        internal static Object CreateAsset(Type type, string name)
        {
            var asset = (Object)Activator.CreateInstance(type, true);
            asset.name = name;
            return asset;
        }
    }

    /// <summary>Reads local files only: file URLs, and jar:file://A!/B as the file A/B.</summary>
    public class WWW : IDisposable
    {
        readonly string url;

        public WWW(string url)
        {
            this.url = url;
            string path = url.StartsWith("jar:file://") ? url.Substring(11).Replace("!/", "/")
                : url.StartsWith("file://") ? url.Substring(7) : null;
            if (path != null && File.Exists(path))
                text = File.ReadAllText(path);
        }

        public bool isDone
        {
            get { return true; }
        }

        public string text { get; } = string.Empty;

        public Texture2D texture
        {
            // A new 0 x 0 texture on each read, named after the URL, where Unity decodes the
            // downloaded image.
            get { return new Texture2D(0, 0) { name = url }; }
        }

        public void Dispose()
        {
        }
    }

    public static class Random
    {
        static readonly System.Random random = new System.Random();

        public static int Range(int min, int max)
        {
            return max <= min ? min : random.Next(min, max);
        }

        public static float Range(float min, float max)
        {
            // max itself is never returned, since NextDouble stays below 1, where Unity's float
            // Range includes max.
            return min + (float)random.NextDouble() * (max - min);
        }
    }

    public static class Mathf
    {
        public static float Lerp(float a, float b, float t)
        {
            return a + (b - a) * Math.Clamp(t, 0f, 1f);
        }

        public static float Min(float a, float b)
        {
            return Math.Min(a, b);
        }

        public static float Abs(float f)
        {
            return Math.Abs(f);
        }

        public static int FloorToInt(float f)
        {
            return (int)Math.Floor(f);
        }
    }

    public struct Vector2
    {
        public float x;
        public float y;

        public Vector2(float x, float y)
        {
            this.x = x;
            this.y = y;
        }

        public override string ToString()
        {
            return string.Format(CultureInfo.InvariantCulture, "({0:F1}, {1:F1})", x, y);
        }
    }

    public struct Vector3
    {
        public float x;
        public float y;
        public float z;

        public Vector3(float x, float y, float z)
        {
            this.x = x;
            this.y = y;
            this.z = z;
        }

        public static Vector3 zero
        {
            get { return new Vector3(0f, 0f, 0f); }
        }

        public static Vector3 one
        {
            get { return new Vector3(1f, 1f, 1f); }
        }

        public static Vector3 operator +(Vector3 a, Vector3 b)
        {
            return new Vector3(a.x + b.x, a.y + b.y, a.z + b.z);
        }

        public static Vector3 operator -(Vector3 a, Vector3 b)
        {
            return new Vector3(a.x - b.x, a.y - b.y, a.z - b.z);
        }

        public override string ToString()
        {
            return string.Format(CultureInfo.InvariantCulture, "({0:F1}, {1:F1}, {2:F1})", x, y, z);
        }
    }

    public struct Quaternion
    {
        public float x;
        public float y;
        public float z;
        public float w;

        public Quaternion(float x, float y, float z, float w)
        {
            this.x = x;
            this.y = y;
            this.z = z;
            this.w = w;
        }

        public static Quaternion identity
        {
            get { return new Quaternion(0f, 0f, 0f, 1f); }
        }

        /// <summary>Rotation about z, then x, then y, by the given degrees.</summary>
        public static Quaternion Euler(float x, float y, float z)
        {
            double rx = x * Math.PI / 360, ry = y * Math.PI / 360, rz = z * Math.PI / 360;
            double cx = Math.Cos(rx), sx = Math.Sin(rx), cy = Math.Cos(ry), sy = Math.Sin(ry), cz = Math.Cos(rz), sz = Math.Sin(rz);
            return new Quaternion(
                (float)(sx * cy * cz + cx * sy * sz),
                (float)(cx * sy * cz - sx * cy * sz),
                (float)(cx * cy * sz - sx * sy * cz),
                (float)(cx * cy * cz + sx * sy * sz));
        }
    }

    public struct Color
    {
        public float r;
        public float g;
        public float b;
        public float a;

        public Color(float r, float g, float b, float a = 1f)
        {
            this.r = r;
            this.g = g;
            this.b = b;
            this.a = a;
        }

        public static Color white
        {
            get { return new Color(1f, 1f, 1f); }
        }

        public static Color black
        {
            get { return new Color(0f, 0f, 0f); }
        }

        public static Color red
        {
            get { return new Color(1f, 0f, 0f); }
        }

        public static Color clear
        {
            get { return new Color(0f, 0f, 0f, 0f); }
        }

        public override string ToString()
        {
            return string.Format(CultureInfo.InvariantCulture, "RGBA({0:F3}, {1:F3}, {2:F3}, {3:F3})", r, g, b, a);
        }
    }

    public struct Rect
    {
        public float x;
        public float y;
        public float width;
        public float height;

        public Rect(float x, float y, float width, float height)
        {
            this.x = x;
            this.y = y;
            this.width = width;
            this.height = height;
        }
    }

    public class PropertyAttribute : Attribute
    {
    }

    [AttributeUsage(AttributeTargets.Field)]
    public class HeaderAttribute : PropertyAttribute
    {
        /// <summary>
        /// The header text is dropped, where Unity keeps it in the attribute's header field.
        /// </summary>
        public HeaderAttribute(string header)
        {
        }
    }

    [AttributeUsage(AttributeTargets.Field)]
    public class TooltipAttribute : PropertyAttribute
    {
        public TooltipAttribute(string tooltip)
        {
        }
    }

    [AttributeUsage(AttributeTargets.Field)]
    public class HideInInspector : Attribute
    {
    }

    [AttributeUsage(AttributeTargets.Field)]
    public class SerializeField : Attribute
    {
    }
}
