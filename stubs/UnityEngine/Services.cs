// Stand-in for Unity's UnityEngine services: Input, Camera, Screen, Display, Application, Debug, PlayerPrefs, Resources, TextAsset, WWW and SceneManagement.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Text.Json;
using System.Text.Json.Serialization;

namespace UnityEngine
{
    /// <summary>
    /// Imitates Unity's input, camera, screen, application, logging, PlayerPrefs, Resources, WWW
    /// and scene services on top of a shared Engine class. Input is fed through setters such as
    /// SetKey and SetMouseButton, and down and up checks compare the stored frame with
    /// Engine.frame. PlayerPrefs keeps a JSON file in Engine.DataPath, and Resources reads files
    /// and JSON prefabs from Engine.ResourcesPath.
    /// </summary>
    public enum KeyCode
    {
        None = 0, Backspace = 8, Tab = 9, Return = 13, Escape = 27, Space = 32,
        Alpha0 = 48, Alpha1, Alpha2, Alpha3, Alpha4, Alpha5, Alpha6, Alpha7, Alpha8, Alpha9,
        A = 97, B, C, D, E, F, G, H, I, J, K, L, M, N, O, P, Q, R, S, T, U, V, W, X, Y, Z,
        Delete = 127, UpArrow = 273, DownArrow, RightArrow, LeftArrow,
        F1 = 282, F2, F3, F4, F5, F6, F7, F8, F9, F10, F11, F12,
        RightShift = 303, LeftShift, RightControl, LeftControl, RightAlt, LeftAlt,
        Mouse0 = 323, Mouse1, Mouse2
    }

    public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }

    public struct Touch
    {
        public int fingerId;
        public Vector2 position, deltaPosition;
        public TouchPhase phase;
        public int tapCount;
    }

    public static class Input
    {
        static Vector3 mouse;
        static readonly bool[] held = new bool[3];
        static readonly int[] downAt = { -1, -1, -1 }, upAt = { -1, -1, -1 };
        static readonly HashSet<KeyCode> keys = new HashSet<KeyCode>();
        static readonly Dictionary<KeyCode, int> keyDownAt = new Dictionary<KeyCode, int>(), keyUpAt = new Dictionary<KeyCode, int>();
        static readonly List<Touch> touchList = new List<Touch>();

        public static Vector3 mousePosition => mouse;
        public static void SetMousePosition(Vector3 p) => mouse = p;
        public static void SetMouseButton(int button, bool down)
        {
            held[button] = down;
            if (down) downAt[button] = Engine.frame; else upAt[button] = Engine.frame;
        }
        public static bool GetMouseButton(int button) => held[button];
        public static bool GetMouseButtonDown(int button) => downAt[button] == Engine.frame;
        public static bool GetMouseButtonUp(int button) => upAt[button] == Engine.frame;

        public static void SetKey(KeyCode key, bool down)
        {
            if (down) { keys.Add(key); keyDownAt[key] = Engine.frame; }
            else { keys.Remove(key); keyUpAt[key] = Engine.frame; }
        }
        public static bool GetKey(KeyCode key) => keys.Contains(key);
        public static bool GetKeyDown(KeyCode key) => keyDownAt.TryGetValue(key, out var f) && f == Engine.frame;
        public static bool GetKeyUp(KeyCode key) => keyUpAt.TryGetValue(key, out var f) && f == Engine.frame;
        public static bool anyKey => keys.Count > 0 || held.Any(h => h);

        public static int touchCount => touchList.Count;
        public static Touch GetTouch(int index) => touchList[index];
        public static Touch[] touches => touchList.ToArray();
        public static void AddTouch(Touch t) => touchList.Add(t);
        public static void ClearTouches() => touchList.Clear();

        internal static void Reset()
        {
            mouse = Vector3.zero;
            for (int i = 0; i < 3; i++) { held[i] = false; downAt[i] = upAt[i] = -1; }
            keys.Clear(); keyDownAt.Clear(); keyUpAt.Clear(); touchList.Clear();
        }
    }

    public class Camera : Behaviour
    {
        public float orthographicSize = 5f;
        public bool orthographic = true;
        public Color backgroundColor = Color.black;
        public float depth;

        public static Camera main
        {
            get
            {
                foreach (var cam in Engine.cameras)
                    if (cam.enabled && cam.go.CompareTag("MainCamera") && Engine.InScene(cam)) return cam;
                return null;
            }
        }
        /// <summary>
        /// This stub returns the point unchanged in both directions, whereas Unity projects it
        /// through the camera's view and projection.
        /// </summary>
        public Vector3 ScreenToWorldPoint(Vector3 p) => new Vector3(p.x, p.y, p.z);
        public Vector3 WorldToScreenPoint(Vector3 p) => new Vector3(p.x, p.y, p.z);
    }

    public static class Screen
    {
        /// <summary>
        /// Width and height can be set here and start at 1920 by 1080, whereas Unity's Screen.width
        /// and Screen.height are read-only and report the real window.
        /// </summary>
        public static int width { get; set; } = 1920;
        public static int height { get; set; } = 1080;
    }

    public class Display
    {
        public static Display main { get; } = new Display();
        public static Display[] displays => new[] { main };
        public int systemWidth => Screen.width;
        public int systemHeight => Screen.height;
        public int renderingWidth => Screen.width;
        public int renderingHeight => Screen.height;
    }

    public enum LogType { Error, Assert, Warning, Log, Exception }

    public enum RuntimePlatform { OSXEditor = 0, OSXPlayer = 1, WindowsPlayer = 2, WindowsEditor = 7, IPhonePlayer = 8, Android = 11, LinuxPlayer = 13 }

    public enum SystemLanguage
    {
        Afrikaans, Arabic, Basque, Belarusian, Bulgarian, Catalan, Chinese, Czech, Danish, Dutch, English, Estonian, Faroese,
        Finnish, French, German, Greek, Hebrew, Hungarian = 18, Icelandic, Indonesian, Italian, Japanese, Korean, Latvian,
        Lithuanian, Norwegian, Polish, Portuguese, Romanian, Russian, SerboCroatian, Slovak, Slovenian, Spanish, Swedish,
        Thai, Turkish, Ukrainian, Vietnamese, ChineseSimplified, ChineseTraditional, Unknown
    }

    public static class Application
    {
        public delegate void LogCallback(string condition, string stackTrace, LogType type);
        public static event LogCallback logMessageReceived;
        public static int targetFrameRate { get; set; } = -1;
        /// <summary>
        /// isPlaying, platform and systemLanguage are fixed here, whereas Unity reports the real
        /// play state, platform and system language.
        /// </summary>
        public static bool isPlaying => true;
        public static RuntimePlatform platform => RuntimePlatform.LinuxPlayer;
        public static SystemLanguage systemLanguage => SystemLanguage.ChineseSimplified;
        /// <summary>
        /// This getter creates the folder on each read, and dataPath below gives the same folder,
        /// whereas Unity's dataPath and persistentDataPath are different locations.
        /// </summary>
        public static string persistentDataPath { get { Directory.CreateDirectory(Engine.DataPath); return Engine.DataPath; } }
        public static string dataPath => persistentDataPath;
        public static void Quit() => Engine.QuitApplication();

        static bool raising;
        internal static void Raise(string message, string stack, LogType type)
        {
            if (raising || logMessageReceived == null) return;
            raising = true;
            try { logMessageReceived(message, stack, type); }
            catch (Exception e) { Console.WriteLine("Exception in log handler: " + e.Message); }
            finally { raising = false; }
        }
    }

    public static class Debug
    {
        public static void Log(object message) => Write(message, LogType.Log);
        public static void LogWarning(object message) => Write(message, LogType.Warning);
        public static void LogError(object message) => Write(message, LogType.Error);
        public static void LogFormat(string format, params object[] args) => Log(string.Format(format, args));
        public static void LogErrorFormat(string format, params object[] args) => LogError(string.Format(format, args));
        public static void LogException(Exception e)
        {
            string message = e.GetType().Name + ": " + e.Message, stack = e.StackTrace ?? "";
            Console.WriteLine("Exception: " + message);
            var line = stack.Split('\n').FirstOrDefault(l => l.Trim().Length > 0);
            if (line != null) Console.WriteLine("  " + line.Trim());
            Application.Raise(message, stack, LogType.Exception);
        }

        static void Write(object message, LogType type)
        {
            string text = message?.ToString() ?? "Null";
            Console.WriteLine(type == LogType.Log ? text : type + ": " + text);
            Application.Raise(text, "", type);
        }
    }

    public static class PlayerPrefs
    {
        class Store
        {
            public Dictionary<string, int> ints = new Dictionary<string, int>();
            public Dictionary<string, float> floats = new Dictionary<string, float>();
            public Dictionary<string, string> strings = new Dictionary<string, string>();
        }
        static Store store;
        static string loadedFrom;
        static readonly JsonSerializerOptions opts = new JsonSerializerOptions { IncludeFields = true, NumberHandling = JsonNumberHandling.AllowNamedFloatingPointLiterals };
        static string FilePath => Path.Combine(Engine.DataPath, "PlayerPrefs.json");

        static Store S
        {
            get
            {
                if (store == null || loadedFrom != FilePath)
                {
                    loadedFrom = FilePath;
                    store = File.Exists(loadedFrom) ? JsonSerializer.Deserialize<Store>(File.ReadAllText(loadedFrom), opts) ?? new Store() : new Store();
                }
                return store;
            }
        }
        internal static void Reload() => store = null;

        /// <summary>
        /// Each set or delete writes the whole file at once through Save, whereas Unity writes
        /// PlayerPrefs to disk only on Save or when the application quits.
        /// </summary>
        static void Put(string key, Action<Store> set)
        {
            var s = S;
            s.ints.Remove(key); s.floats.Remove(key); s.strings.Remove(key);
            set(s);
            Save();
        }
        public static void SetInt(string key, int value) => Put(key, s => s.ints[key] = value);
        public static void SetFloat(string key, float value) => Put(key, s => s.floats[key] = value);
        public static void SetString(string key, string value) => Put(key, s => s.strings[key] = value ?? "");
        public static int GetInt(string key, int defaultValue = 0) => S.ints.TryGetValue(key, out var v) ? v : defaultValue;
        public static float GetFloat(string key, float defaultValue = 0f) => S.floats.TryGetValue(key, out var v) ? v : defaultValue;
        public static string GetString(string key, string defaultValue = "") => S.strings.TryGetValue(key, out var v) ? v : defaultValue;
        public static bool HasKey(string key) => S.ints.ContainsKey(key) || S.floats.ContainsKey(key) || S.strings.ContainsKey(key);
        public static void DeleteKey(string key) => Put(key, s => { });
        public static void DeleteAll() { store = new Store(); loadedFrom = FilePath; Save(); }
        public static void Save()
        {
            var s = S;
            Directory.CreateDirectory(Engine.DataPath);
            File.WriteAllText(FilePath, JsonSerializer.Serialize(s, opts));
        }
    }

    public class TextAsset : Object
    {
        public byte[] bytes { get; }
        public string text => new UTF8Encoding(false).GetString(bytes).TrimStart('\uFEFF');
        public TextAsset() : this("") { }
        public TextAsset(string text) { bytes = Encoding.UTF8.GetBytes(text ?? ""); }
        internal TextAsset(byte[] data) { bytes = data; }
        public override string ToString() => text;
    }

    public static class Resources
    {
        static readonly Dictionary<string, Object> cache = new Dictionary<string, Object>();
        static Dictionary<string, Type> componentTypes;
        static readonly JsonSerializerOptions opts = new JsonSerializerOptions
        {
            IncludeFields = true, PropertyNameCaseInsensitive = true,
            NumberHandling = JsonNumberHandling.AllowReadingFromString, Converters = { new JsonStringEnumConverter(), new ColorConverter() }
        };

        internal static void ClearCache() => cache.Clear();

        public static T Load<T>(string path) where T : Object => Load(path, typeof(T)) as T;
        public static Object Load(string path) => Load(path, typeof(Object));
        public static Object Load(string path, Type type)
        {
            var full = Path.Combine(Engine.ResourcesPath, path);
            var dir = Path.GetDirectoryName(full);
            var name = Path.GetFileName(full);
            if (!Directory.Exists(dir)) return null;
            foreach (var f in Directory.GetFiles(dir, name + ".*").Where(f => Path.GetFileNameWithoutExtension(f) == name && !f.EndsWith(".meta")).OrderBy(f => f, StringComparer.Ordinal))
            {
                var a = Asset(f, type);
                if (type.IsInstanceOfType(a)) return a;
            }
            return null;
        }

        public static Object[] LoadAll(string path) => LoadAll(path, typeof(Object));
        public static T[] LoadAll<T>(string path) where T : Object => LoadAll(path, typeof(T)).Cast<T>().ToArray();
        public static Object[] LoadAll(string path, Type type)
        {
            var dir = Path.Combine(Engine.ResourcesPath, path);
            if (!Directory.Exists(dir)) return new Object[0];
            return Directory.GetFiles(dir).Where(f => !f.EndsWith(".meta")).OrderBy(f => Path.GetFileName(f), StringComparer.Ordinal)
                .Select(f => Asset(f, type)).Where(type.IsInstanceOfType).ToArray();
        }

        static Object Asset(string file, Type wanted)
        {
            bool prefab = file.EndsWith(".json", StringComparison.OrdinalIgnoreCase) && !typeof(TextAsset).IsAssignableFrom(wanted) && IsPrefab(file);
            var key = (prefab ? "P:" : "T:") + Path.GetFullPath(file);
            if (cache.TryGetValue(key, out var a)) return a;
            a = prefab ? LoadPrefab(file) : new TextAsset(File.ReadAllBytes(file)) { name = Path.GetFileNameWithoutExtension(file) };
            return cache[key] = a;
        }

        static bool IsPrefab(string file)
        {
            try
            {
                using var doc = JsonDocument.Parse(File.ReadAllText(file));
                return doc.RootElement.ValueKind == JsonValueKind.Object && (doc.RootElement.TryGetProperty("components", out _) || doc.RootElement.TryGetProperty("children", out _));
            }
            catch (JsonException) { return false; }
        }

        static GameObject LoadPrefab(string file)
        {
            using var doc = JsonDocument.Parse(File.ReadAllText(file));
            return Build(doc.RootElement, null, Path.GetFileNameWithoutExtension(file), file);
        }

        static GameObject Build(JsonElement e, GameObject parent, string defaultName, string file)
        {
            string name = e.TryGetProperty("name", out var n) ? n.GetString() : defaultName;
            var g = parent == null ? Engine.NewAsset(name) : Serialization.Child(parent, name, false);
            if (e.TryGetProperty("tag", out var tag)) g.tag = tag.GetString();
            if (e.TryGetProperty("layer", out var layer)) g.layer = layer.GetInt32();
            if (e.TryGetProperty("active", out var active)) g.activeFlag = active.GetBoolean();
            if (e.TryGetProperty("components", out var comps))
                foreach (var cp in comps.EnumerateObject())
                {
                    var type = ComponentType(cp.Name);
                    if (type == null) { Debug.LogWarning(file + ": unknown component " + cp.Name); continue; }
                    var c = g.AddComponent(type);
                    foreach (var fp in cp.Value.EnumerateObject()) SetMember(c, fp.Name, fp.Value, file);
                    Serialization.ApplyDefaults(c);
                }
            if (e.TryGetProperty("children", out var kids))
                foreach (var k in kids.EnumerateArray()) Build(k, g, "child", file);
            return g;
        }

        static void SetMember(object target, string name, JsonElement v, string file)
        {
            const BindingFlags all = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.IgnoreCase;
            for (var t = target.GetType(); t != null; t = t.BaseType)
            {
                var f = t.GetField(name, all | BindingFlags.DeclaredOnly);
                var p = f == null ? t.GetProperty(name, all | BindingFlags.DeclaredOnly) : null;
                if (f == null && (p == null || !p.CanWrite)) continue;
                var type = f?.FieldType ?? p.PropertyType;
                // A field that holds an engine object is skipped with a warning, so prefab JSON
                // cannot link objects as Unity prefabs do.
                if (typeof(Object).IsAssignableFrom(type)) { Debug.LogWarning(file + ": object reference " + name + " is not read from JSON"); return; }
                var value = JsonSerializer.Deserialize(v.GetRawText(), type, opts);
                if (f != null) f.SetValue(target, value); else p.SetValue(target, value);
                return;
            }
            Debug.LogWarning(file + ": no field " + name + " on " + target.GetType().Name);
        }

        static Type ComponentType(string name)
        {
            if (componentTypes == null)
            {
                componentTypes = new Dictionary<string, Type>();
                foreach (var t in Engine.Assemblies().SelectMany(Engine.Types).Where(t => typeof(Component).IsAssignableFrom(t) && !t.IsAbstract))
                {
                    componentTypes.TryAdd(t.FullName, t);
                    if (t.Namespace == null) componentTypes[t.Name] = t; else componentTypes.TryAdd(t.Name, t);
                }
            }
            return componentTypes.TryGetValue(name, out var r) ? r : null;
        }
    }

    // Colors in prefab JSON: {"r","g","b"} with "a" optional (1 when left out).
    class ColorConverter : JsonConverter<Color>
    {
        public override Color Read(ref Utf8JsonReader reader, Type typeToConvert, JsonSerializerOptions options)
        {
            using var doc = JsonDocument.ParseValue(ref reader);
            float F(string k, float d) => doc.RootElement.TryGetProperty(k, out var v) ? v.GetSingle() : d;
            return new Color(F("r", 0), F("g", 0), F("b", 0), F("a", 1));
        }
        public override void Write(Utf8JsonWriter writer, Color value, JsonSerializerOptions options)
        {
            writer.WriteStartObject();
            writer.WriteNumber("r", value.r); writer.WriteNumber("g", value.g); writer.WriteNumber("b", value.b); writer.WriteNumber("a", value.a);
            writer.WriteEndObject();
        }
    }

    public class WWW : IDisposable
    {
        public string url { get; }
        public byte[] bytes { get; }
        public string error { get; }
        public bool isDone => true;
        public float progress => 1f;
        public string text => Encoding.UTF8.GetString(bytes);

        /// <summary>
        /// Only local paths are read, synchronously in the constructor, with isDone always true and
        /// progress always 1, whereas Unity's WWW downloads from the given URL over time.
        /// </summary>
        public WWW(string url)
        {
            this.url = url;
            var path = url;
            foreach (var prefix in new[] { "jar:file://", "file://" })
                if (path.StartsWith(prefix)) { path = path.Substring(prefix.Length); break; }
            path = path.Replace("!/assets", "");
            try { bytes = File.ReadAllBytes(path); }
            catch (Exception e) { error = "Couldn't open file " + path + ": " + e.Message; bytes = new byte[0]; }
        }
        public void Dispose() { }
    }
}

namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        public string name { get; internal set; }
        public int buildIndex { get; internal set; }
        /// <summary>
        /// isLoaded is always true here, whereas Unity reports whether the scene has finished
        /// loading.
        /// </summary>
        public bool isLoaded => true;
        public bool IsValid() => name != null;
    }

    public enum LoadSceneMode { Single, Additive }

    public static class SceneManager
    {
        public static int sceneCountInBuildSettings => Engine.BuildScenes.Count;
        public static Scene GetActiveScene() => new Scene { name = Engine.activeScene, buildIndex = Engine.BuildScenes.IndexOf(Engine.activeScene) };
        public static void LoadScene(string sceneName) => Engine.pendingScene = sceneName;
        public static void LoadScene(int sceneBuildIndex) => Engine.pendingScene = Engine.BuildScenes[sceneBuildIndex];
        public static AsyncOperation LoadSceneAsync(string sceneName)
        {
            var op = new AsyncOperation { scene = sceneName };
            Engine.pendingOp = op;
            return op;
        }
        public static AsyncOperation LoadSceneAsync(int sceneBuildIndex) => LoadSceneAsync(Engine.BuildScenes[sceneBuildIndex]);
    }
}
