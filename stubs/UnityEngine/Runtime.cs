/*
 * Stand-in for the engine's runtime services: Time, Input, Screen, Application, PlayerPrefs (kept in
 * a file under persistentDataPath), Resources (text files beside the running assembly), Debug, scene
 * loading, the yield instructions, WWW (a real HTTP GET), SystemInfo and the Android bridge (plain
 * state only).
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Net.Http;
using System.Text.Json;
using System.Threading.Tasks;

namespace UnityEngine
{
    public static class Time
    {
        public static float timeScale = 1f;
        public static float deltaTime { get; private set; }
        public static float time { get; private set; }
        public static float realtimeSinceStartup { get; private set; }

        internal static void Advance(float unscaled)
        {
            realtimeSinceStartup += unscaled;
            deltaTime = unscaled * timeScale;
            time += deltaTime;
        }

        internal static void Reset()
        {
            timeScale = 1f;
            deltaTime = time = realtimeSinceStartup = 0;
        }
    }

    public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }

    public struct Touch
    {
        public int fingerId { get; set; }
        public Vector2 position { get; set; }
        public Vector2 deltaPosition { get; set; }
        public TouchPhase phase { get; set; }
    }

    public enum KeyCode { None = 0, Escape = 27 }

    /// <summary>Reads what the host fed through Player for this frame.</summary>
    public static class Input
    {
        internal static Vector3 pointer;
        internal static bool pressed;
        internal static float wheel;
        internal static Touch[] fed = new Touch[0];
        internal static readonly HashSet<KeyCode> keys = new HashSet<KeyCode>();
        static bool wasPressed, isPressed;
        static float frameWheel;
        static Touch[] frameTouches = new Touch[0];
        static readonly HashSet<KeyCode> frameKeys = new HashSet<KeyCode>();

        internal static void BeginFrame()
        {
            wasPressed = isPressed;
            isPressed = pressed;
            frameWheel = wheel;
            frameTouches = fed;
            frameKeys.Clear();
            frameKeys.UnionWith(keys);
            wheel = 0;
            keys.Clear();
        }

        internal static void Reset()
        {
            pointer = Vector3.zero;
            pressed = wasPressed = isPressed = false;
            wheel = frameWheel = 0;
            fed = frameTouches = new Touch[0];
            keys.Clear();
            frameKeys.Clear();
        }

        public static Vector3 mousePosition { get { return pointer; } }
        public static bool GetMouseButton(int button) { return button == 0 && isPressed; }
        public static bool GetMouseButtonDown(int button) { return button == 0 && isPressed && !wasPressed; }
        public static bool GetMouseButtonUp(int button) { return button == 0 && !isPressed && wasPressed; }
        public static int touchCount { get { return frameTouches.Length; } }
        public static Touch[] touches { get { return (Touch[])frameTouches.Clone(); } }
        public static Touch GetTouch(int index) { return frameTouches[index]; }
        public static bool GetKeyDown(KeyCode key) { return frameKeys.Contains(key); }

        public static float GetAxis(string axisName)
        {
            if (axisName == "Mouse ScrollWheel")
                return frameWheel;
            throw new ArgumentException("Input Axis " + axisName + " is not setup.");
        }
    }

    public static class Screen
    {
        public static int width { get; private set; }
        public static int height { get; private set; }

        static Screen()
        {
            width = 1920;
            height = 1080;
        }

        public static void SetResolution(int width, int height, bool fullscreen)
        {
            Screen.width = width;
            Screen.height = height;
        }
    }

    public enum SystemLanguage { English = 10, German = 15, Russian = 30, Unknown = 42 }

    public enum RuntimePlatform { LinuxPlayer = 13, Android = 11 }

    public enum LogType { Error, Assert, Warning, Log, Exception }

    public static class Application
    {
        public delegate void LogCallback(string condition, string stackTrace, LogType type);

        public static event LogCallback logMessageReceived;

        /// <summary>The desktop one unless the host sets it.</summary>
        public static RuntimePlatform platform = RuntimePlatform.LinuxPlayer;

        /// <summary>The last address OpenURL was given, kept for the host to read.</summary>
        public static string openedURL;

        /// <summary>Set by Quit, for the host to read.</summary>
        public static bool quitRequested;

        public static string loadedLevelName { get { return Engine.sceneName; } }

        public static void LoadLevel(string name) { SceneManagement.SceneManager.LoadScene(name); }

        public static void OpenURL(string url) { openedURL = url; }

        public static void Quit() { quitRequested = true; }

        public static SystemLanguage systemLanguage
        {
            get
            {
                switch (CultureInfo.CurrentUICulture.TwoLetterISOLanguageName)
                {
                    case "en": return SystemLanguage.English;
                    case "de": return SystemLanguage.German;
                    case "ru": return SystemLanguage.Russian;
                    default: return SystemLanguage.Unknown;
                }
            }
        }

        /// <summary>UNITY_PERSISTENT_DATA_PATH when set, else a folder under the user's data.</summary>
        public static string persistentDataPath
        {
            get
            {
                string path = Environment.GetEnvironmentVariable("UNITY_PERSISTENT_DATA_PATH");
                if (string.IsNullOrEmpty(path))
                    path = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "unity3d", "Game");
                Directory.CreateDirectory(path);
                return path;
            }
        }

        internal static void Reset()
        {
            logMessageReceived = null;
            platform = RuntimePlatform.LinuxPlayer;
            openedURL = null;
            quitRequested = false;
            AndroidJavaObject.made.Clear();
        }

        internal static void Log(string message, string stackTrace, LogType type)
        {
            if (type == LogType.Error || type == LogType.Exception)
                Console.Error.WriteLine(message);
            if (logMessageReceived != null)
                logMessageReceived(message, stackTrace, type);
        }
    }

    public static class Debug
    {
        public static void Log(object message) { Application.Log(message + "", "", LogType.Log); }
        public static void LogWarning(object message) { Application.Log(message + "", "", LogType.Warning); }
        public static void LogError(object message) { Application.Log(message + "", "", LogType.Error); }
        public static void LogException(Exception e) { Application.Log(e.GetType().Name + ": " + e.Message, e.StackTrace, LogType.Exception); }
    }

    /// <summary>Kept in PlayerPrefs.json under persistentDataPath, written by Save, read on first use.</summary>
    public static class PlayerPrefs
    {
        static Dictionary<string, JsonElement> values;

        static string File { get { return Path.Combine(Application.persistentDataPath, "PlayerPrefs.json"); } }

        static Dictionary<string, JsonElement> Values
        {
            get
            {
                if (values == null)
                    values = System.IO.File.Exists(File)
                        ? JsonSerializer.Deserialize<Dictionary<string, JsonElement>>(System.IO.File.ReadAllText(File))
                        : new Dictionary<string, JsonElement>();
                return values;
            }
        }

        internal static void Forget() { values = null; }

        static void Set(string key, object value) { Values[key] = JsonSerializer.SerializeToElement(value); }

        public static void SetInt(string key, int value) { Set(key, value); }
        public static void SetFloat(string key, float value) { Set(key, value); }
        public static void SetString(string key, string value) { Set(key, value); }
        public static bool HasKey(string key) { return Values.ContainsKey(key); }

        public static int GetInt(string key, int defaultValue)
        {
            JsonElement e;
            int v;
            return Values.TryGetValue(key, out e) && e.ValueKind == JsonValueKind.Number && e.TryGetInt32(out v) ? v : defaultValue;
        }

        public static float GetFloat(string key, float defaultValue)
        {
            JsonElement e;
            return Values.TryGetValue(key, out e) && e.ValueKind == JsonValueKind.Number ? e.GetSingle() : defaultValue;
        }

        public static string GetString(string key)
        {
            JsonElement e;
            return Values.TryGetValue(key, out e) && e.ValueKind == JsonValueKind.String ? e.GetString() : "";
        }

        public static void Save()
        {
            System.IO.File.WriteAllText(File, JsonSerializer.Serialize(Values));
        }
    }

    public class TextAsset : Object
    {
        public string text { get; internal set; }
    }

    public static class Resources
    {
        /// <summary>Reads Resources/path.txt beside the running assembly; null when there is none.</summary>
        public static Object Load(string path, Type systemTypeInstance)
        {
            string file = Path.Combine(AppContext.BaseDirectory, "Resources", path + ".txt");
            if (!File.Exists(file))
                return null;
            return new TextAsset { name = Path.GetFileName(path), text = File.ReadAllText(file) };
        }
    }

    public class YieldInstruction { }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal float seconds;

        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }

    public class AsyncOperation : YieldInstruction
    {
        public bool isDone { get; private set; }
        public float progress { get; private set; }

        internal void Finish()
        {
            progress = 1f;
            isDone = true;
        }
    }

    public static class SystemInfo
    {
        public static bool supportsImageEffects { get { return true; } }
    }

    /// <summary>A real HTTP GET with a short timeout; a coroutine waits on it until isDone.</summary>
    public sealed class WWW : IDisposable
    {
        static readonly HttpClient client = new HttpClient { Timeout = TimeSpan.FromSeconds(5) };
        readonly Task<string> request;

        public WWW(string url)
        {
            request = client.GetStringAsync(url);
        }

        public bool isDone { get { return request.IsCompleted; } }

        public string error
        {
            get
            {
                if (!request.IsCompleted)
                    return null;
                return request.IsFaulted ? request.Exception.GetBaseException().Message : request.IsCanceled ? "timeout" : null;
            }
        }

        public string text { get { return request.IsCompletedSuccessfully ? request.Result : ""; } }

        /// <summary>The shared client holds no per-request resources.</summary>
        public void Dispose() { }
    }

    /// <summary>The Android bridge holds plain state: calls return objects or defaults.</summary>
    public class AndroidJavaObject
    {
        public readonly string className;

        /// <summary>The calls made on this object, in order, for the host to read.</summary>
        public readonly List<string> calls = new List<string>();

        /// <summary>Every bridge object made since the app started, in order, for the host to read.</summary>
        public static readonly List<AndroidJavaObject> made = new List<AndroidJavaObject>();

        public AndroidJavaObject(string className, params object[] args) { this.className = className; made.Add(this); }

        protected T Answer<T>(string methodName, object[] args)
        {
            calls.Add(methodName);
            if (typeof(T) == typeof(AndroidJavaObject))
                return (T)(object)new AndroidJavaObject(className + "." + methodName);
            return default(T);
        }

        public T Call<T>(string methodName, params object[] args) { return Answer<T>(methodName, args); }
        public void Call(string methodName, params object[] args) { calls.Add(methodName); }
        public T CallStatic<T>(string methodName, params object[] args) { return Answer<T>(methodName, args); }
        public T GetStatic<T>(string fieldName) { return Answer<T>(fieldName, null); }
    }

    public class AndroidJavaClass : AndroidJavaObject
    {
        public AndroidJavaClass(string className) : base(className) { }
    }
}

namespace UnityEngine.SceneManagement
{
    public static class SceneManager
    {
        /// <summary>The current scene goes and the registered builder runs at the end of the frame.</summary>
        public static void LoadScene(string sceneName)
        {
            Engine.RequestScene(sceneName, null);
        }

        /// <summary>Done at the end of this frame; the scene switches at the end of the next.</summary>
        public static AsyncOperation LoadSceneAsync(string sceneName)
        {
            var op = new AsyncOperation();
            Engine.RequestScene(sceneName, op);
            return op;
        }
    }
}

namespace UnityEngine.SocialPlatforms
{
    /// <summary>The namespace SocialButtons names; nothing in it is called.</summary>
    public interface ISocialPlatform { }
}
