// Stand-in for the Unity engine's application, settings, resources, JSON, screen, cursor and system
// information services, written for this project from how its scripts call them; not Unity's code.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Newtonsoft.Json.Serialization;

namespace UnityEngine
{
    /// <summary>
    /// Settings, resources, JSON, screen, cursor and system information are kept in memory or in
    /// files beside the program instead of touching a real device. PlayerPrefs go to a JSON file
    /// under persistentDataPath, TextAssets come from a Resources folder on disk, and screen and
    /// cursor calls only store what they are given.
    /// </summary>
    public static class Application
    {
        static string dataPath;

        /// <summary>Host-settable; used for the default persistentDataPath.</summary>
        public static string productName { get; set; } = "Program";
        public static string companyName { get; set; } = "DefaultCompany";
        public static string version { get; set; } = "0.1";
        public static string unityVersion => "0.0 (stand-in engine)";

        /// <summary>~/.config/unity3d/&lt;companyName&gt;/&lt;productName&gt; unless the host sets another folder.
        /// Setting it makes PlayerPrefs read their file from the new folder.</summary>
        public static string persistentDataPath
        {
            get
            {
                string path = dataPath ?? Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData, Environment.SpecialFolderOption.DoNotVerify),
                                                       "unity3d", companyName, productName);
                return path;
            }
            // Unity's persistentDataPath is read-only. Here, setting it switches the folder and
            // makes PlayerPrefs drop their loaded values, so unsaved changes are lost.
            set
            {
                dataPath = value;
                PlayerPrefs.Forget();
            }
        }

        /// <summary>Saves PlayerPrefs and asks the host loop to end.</summary>
        public static void Quit()
        {
            PlayerPrefs.Save();
            Engine.QuitRequested = true;
        }

        /// <summary>There is no browser: the address is logged.</summary>
        public static void OpenURL(string url) => Debug.Log("OpenURL: " + url);
    }

    /// <summary>Key/value settings kept in PlayerPrefs.json in Application.persistentDataPath: read on first
    /// use, written on Save() and on Application.Quit().</summary>
    public static class PlayerPrefs
    {
        const string FileName = "PlayerPrefs.json";
        static Dictionary<string, object> values;

        static string FilePath => Path.Combine(Application.persistentDataPath, FileName);

        static Dictionary<string, object> Values
        {
            get
            {
                if (values != null) return values;
                values = new Dictionary<string, object>();
                if (File.Exists(FilePath))
                {
                    try
                    {
                        foreach (var p in JObject.Parse(File.ReadAllText(FilePath)).Properties())
                            switch (p.Value.Type)
                            {
                                case JTokenType.Integer: values[p.Name] = p.Value.Value<int>(); break;
                                case JTokenType.Float: values[p.Name] = p.Value.Value<float>(); break;
                                case JTokenType.String: values[p.Name] = p.Value.Value<string>(); break;
                            }
                    }
                    catch (JsonException e) { Debug.LogWarning("PlayerPrefs: unreadable " + FilePath + ": " + e.Message); }
                }
                return values;
            }
        }

        /// <summary>Drops the in-memory copy without saving; the next use reads the file again (a restart, for tests).</summary>
        public static void Forget() => values = null;

        public static bool HasKey(string key) => Values.ContainsKey(key);
        public static void DeleteKey(string key) => Values.Remove(key);
        public static void DeleteAll() => Values.Clear();

        public static int GetInt(string key, int defaultValue = 0) => Values.TryGetValue(key, out object v) && v is int i ? i : defaultValue;
        public static float GetFloat(string key, float defaultValue = 0f) => Values.TryGetValue(key, out object v) && v is float f ? f : defaultValue;
        public static string GetString(string key, string defaultValue = "") => Values.TryGetValue(key, out object v) && v is string s ? s : defaultValue;
        public static void SetInt(string key, int value) => Values[key] = value;
        public static void SetFloat(string key, float value) => Values[key] = value;
        public static void SetString(string key, string value) => Values[key] = value ?? "";

        public static void Save()
        {
            if (values == null) return;
            Directory.CreateDirectory(Application.persistentDataPath);
            var json = new JObject();
            foreach (var pair in values) json[pair.Key] = JToken.FromObject(pair.Value);
            File.WriteAllText(FilePath, json.ToString(Formatting.Indented));
        }
    }

    public class TextAsset : Object
    {
        public string text { get; }
        public TextAsset(string text) => this.text = text;
    }

    public static class Resources
    {
        /// <summary>A TextAsset is read from Resources/&lt;path&gt;.json or .txt next to the program; anything else is
        /// the prefab or asset the host registered under the path (a prefab's component when T is a component).</summary>
        public static T Load<T>(string path) where T : Object
        {
            if (typeof(T) == typeof(TextAsset))
            {
                foreach (string ext in new[] { ".json", ".txt" })
                {
                    // Text assets are read from files under the program's folder on every call,
                    // whereas Unity loads them from assets built into the player.
                    string file = Path.Combine(AppContext.BaseDirectory, "Resources", path + ext);
                    if (File.Exists(file)) return (T)(Object)new TextAsset(File.ReadAllText(file)) { name = Path.GetFileName(path) };
                }
                return null;
            }
            switch (Engine.LoadAsset(path))
            {
                case T asset: return asset;
                case GameObject go when typeof(Component).IsAssignableFrom(typeof(T)): return go.GetComponent<T>();
                case Component c when typeof(T) == typeof(GameObject): return (T)(Object)c.gameObject;
                default: return null;
            }
        }
    }

    /// <summary>JSON of public and [SerializeField] fields (never properties), through Newtonsoft.Json.</summary>
    public static class JsonUtility
    {
        static readonly JsonSerializerSettings settings = new JsonSerializerSettings
        {
            ContractResolver = new FieldsResolver(),
            ObjectCreationHandling = ObjectCreationHandling.Replace,
            Culture = System.Globalization.CultureInfo.InvariantCulture,
        };

        public static string ToJson(object obj) => ToJson(obj, false);
        public static string ToJson(object obj, bool prettyPrint)
        {
            if (obj == null) return "";
            var writer = new StringWriter();
            using (var json = new JsonTextWriter(writer) { Formatting = prettyPrint ? Formatting.Indented : Formatting.None, Indentation = 4 })
                JsonSerializer.Create(settings).Serialize(json, obj);
            return writer.ToString();
        }

        public static T FromJson<T>(string json) => string.IsNullOrEmpty(json) ? default : JsonConvert.DeserializeObject<T>(json, settings);

        class FieldsResolver : DefaultContractResolver
        {
            protected override IList<JsonProperty> CreateProperties(Type type, MemberSerialization memberSerialization)
            {
                var list = new List<JsonProperty>();
                var chain = new List<Type>();
                for (Type t = type; t != null && t != typeof(object) && t != typeof(Object); t = t.BaseType) chain.Insert(0, t);
                foreach (Type t in chain)
                    foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    {
                        if (!(f.IsPublic || f.IsDefined(typeof(SerializeField))) || f.IsDefined(typeof(NonSerializedAttribute)) || f.IsInitOnly) continue;
                        if (!Serializable(f.FieldType)) continue;
                        JsonProperty p = CreateProperty(f, memberSerialization);
                        p.Readable = p.Writable = true;
                        p.Ignored = false;
                        p.ValueProvider = new EmptyForNull(p.ValueProvider, f.FieldType);
                        list.Add(p);
                    }
                return list;
            }

            /// <summary>Like Unity, a null string, array or list is written empty, not null.</summary>
            class EmptyForNull : IValueProvider
            {
                readonly IValueProvider inner; readonly Type type;
                public EmptyForNull(IValueProvider inner, Type type) { this.inner = inner; this.type = type; }
                public void SetValue(object target, object value) => inner.SetValue(target, value);
                public object GetValue(object target)
                {
                    object value = inner.GetValue(target);
                    if (value != null) return value;
                    if (type == typeof(string)) return "";
                    if (type.IsArray) return Array.CreateInstance(type.GetElementType(), 0);
                    if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>)) return Activator.CreateInstance(type);
                    return null;
                }
            }

            static bool Serializable(Type t)
            {
                if (t.IsPrimitive || t.IsEnum || t == typeof(string)) return true;
                // Fields whose type is a UnityEngine.Object or a delegate are skipped in this
                // stub, whereas Unity's JsonUtility writes object references as instance IDs.
                if (typeof(Object).IsAssignableFrom(t) || typeof(Delegate).IsAssignableFrom(t)) return false;
                if (t.IsArray) return t.GetArrayRank() == 1 && Serializable(t.GetElementType());
                if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) return Serializable(t.GetGenericArguments()[0]);
                if (t.Namespace == "UnityEngine" && t.IsValueType) return true;
                return t.IsDefined(typeof(SerializableAttribute), false) && !typeof(System.Collections.IDictionary).IsAssignableFrom(t);
            }
        }
    }

    public enum FullScreenMode { ExclusiveFullScreen, FullScreenWindow, MaximizedWindow, Windowed }

    public struct Resolution
    {
        public int width, height, refreshRate;
        public override string ToString() => $"{width} x {height} @ {refreshRate}Hz";
    }

    public static class Screen
    {
        public static int width { get; private set; } = 1920;
        public static int height { get; private set; } = 1080;
        public static FullScreenMode fullScreenMode { get; set; } = FullScreenMode.FullScreenWindow;

        /// <summary>The sizes the (imagined) monitor offers, each at two refresh rates.</summary>
        public static Resolution[] resolutions =>
            new[] { (1280, 720), (1600, 900), (1920, 1080) }
                .SelectMany(s => new[] { 60, 144 }.Select(hz => new Resolution { width = s.Item1, height = s.Item2, refreshRate = hz }))
                .ToArray();

        public static void SetResolution(int width, int height, FullScreenMode fullscreenMode)
        {
            // The new size can be read back at once, whereas Unity applies a resolution change
            // only when the current frame ends.
            Screen.width = width; Screen.height = height; fullScreenMode = fullscreenMode;
        }
    }

    public class Display
    {
        public static Display main { get; } = new Display();
        /// <summary>
        /// This stub gives a fixed 1920 by 1080 whatever the monitor, whereas Unity reports the
        /// display's native resolution.
        /// </summary>
        public int systemWidth => 1920;
        public int systemHeight => 1080;
    }

    public enum CursorLockMode { None, Locked, Confined }

    public static class Cursor
    {
        /// <summary>
        /// Setting lockState or visible only stores the value and nothing happens to a pointer,
        /// unlike Unity, which locks or hides the system cursor.
        /// </summary>
        public static CursorLockMode lockState { get; set; }
        public static bool visible { get; set; } = true;
    }

    public static class SystemInfo
    {
        public static string deviceModel => Environment.MachineName;
        public static string operatingSystem => Environment.OSVersion.ToString();
        public static string graphicsDeviceName => "none (stand-in renderer)";
    }
}
