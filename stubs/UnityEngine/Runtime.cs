// Stand-ins for the rest of the UnityEngine runtime the scripts call: Time, Debug, Screen,
// PlayerPrefs (in memory), Resources (config text from the output's Resources folder, blank
// placeholder art and sounds, prefabs the host registers), audio, particles, physics body,
// CanvasGroup, and the Android bridge (a device stand-in: empty objects and defaults).
using System;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine
{
    public static class Time
    {
        /// <summary>
        /// Always one sixtieth of a second here, whereas Unity reports the real time the last frame
        /// took.
        /// </summary>
        public static float deltaTime => StubEngine.FrameTime;
        public static float time { get; internal set; }
        public static int frameCount { get; internal set; }
    }

    public static class Debug
    {
        public static void Log(object message) => Console.WriteLine(message);
        public static void LogError(object message) => Console.WriteLine(message);
        public static void LogException(Exception e) => Console.WriteLine(e.GetType().Name + ": " + e.Message + "\n" + e.StackTrace);
    }

    public enum ScreenOrientation { Unknown, Portrait, PortraitUpsideDown, LandscapeLeft, LandscapeRight, AutoRotation }

    public static class Screen
    {
        public static ScreenOrientation orientation { get; set; } = ScreenOrientation.Portrait;
    }

    public static class PlayerPrefs
    {
        /// <summary>
        /// Values live only in this dictionary and are lost when the process ends, unlike Unity,
        /// which saves them to the device.
        /// </summary>
        static readonly Dictionary<string, object> values = new Dictionary<string, object>();

        public static int GetInt(string key, int defaultValue = 0) => values.TryGetValue(key, out object v) && v is int i ? i : defaultValue;
        public static void SetInt(string key, int value) => values[key] = value;
        public static string GetString(string key, string defaultValue = "") => values.TryGetValue(key, out object v) && v is string s ? s : defaultValue;
        public static void SetString(string key, string value) => values[key] = value;
        public static void DeleteAll() => values.Clear();
    }

    public static class Resources
    {
        static readonly Dictionary<string, Object> loaded = new Dictionary<string, Object>();
        static readonly Dictionary<string, GameObject> prefabs = new Dictionary<string, GameObject>();

        /// <summary>The host registers its prefabs here (not a Unity API).</summary>
        public static void Register(string path, GameObject prefab) => prefabs[path] = prefab;

        internal static void Clear()
        {
            loaded.Clear();
            prefabs.Clear();
        }

        public static Object Load(string path) => Load(path, typeof(Object));

        public static Object Load(string path, Type systemTypeInstance)
        {
            if (prefabs.TryGetValue(path, out GameObject prefab) && systemTypeInstance.IsAssignableFrom(typeof(GameObject)))
                return prefab;
            if (systemTypeInstance == typeof(GameObject)) return null;
            string key = systemTypeInstance.Name + ":" + path;
            if (loaded.TryGetValue(key, out Object o)) return o;
            // Any path gives a blank placeholder here, cached per type and path, whereas Unity
            // returns null when no such asset exists.
            if (systemTypeInstance == typeof(Sprite)) o = new Sprite { name = path };
            else if (systemTypeInstance == typeof(AudioClip)) o = new AudioClip { name = path };
            else if (systemTypeInstance == typeof(TextAsset) || systemTypeInstance == typeof(Object)) o = LoadText(path);
            return loaded[key] = o;
        }

        static TextAsset LoadText(string path)
        {
            string basePath = Path.Combine(AppContext.BaseDirectory, "Resources", path);
            foreach (string ext in new[] { ".json", ".txt", ".bytes", "" })
                if (File.Exists(basePath + ext))
                    return new TextAsset(File.ReadAllText(basePath + ext)) { name = Path.GetFileName(path) };
            return null;
        }
    }

    public class TextAsset : Object
    {
        public TextAsset(string text) => this.text = text;
        public string text { get; }
    }

    /// <summary>Placeholder art: a blank picture named after its load path.</summary>
    public class Sprite : Object { }

    /// <summary>Placeholder sound named after its load path; every clip lasts one second.</summary>
    public class AudioClip : Object
    {
        /// <summary>
        /// Fixed at one second for every clip, unlike Unity, where it is the length of the loaded
        /// audio.
        /// </summary>
        public float length => 1f;
    }

    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public bool loop;
        public bool mute;
        float startTime = -1f;

        public bool isPlaying => startTime >= 0f && clip != null && (loop || Time.time - startTime < clip.length);
        public void Play() => startTime = Time.time;

    }

    public class AudioListener : Behaviour
    {
    }

    public class ParticleSystem : Component
    {
        public bool isPlaying { get; private set; }
        /// <summary>
        /// Once played it reports playing forever here, whereas Unity's turns false when a
        /// non-looping system finishes.
        /// </summary>
        public void Play() => isPlaying = true;
    }

    public class Rigidbody : Component { }

    public class CanvasGroup : Behaviour
    {
        public float alpha = 1f;
    }

    /// <summary>Device stand-in for the Android bridge: every call answers an empty object or a default.</summary>
    public class AndroidJavaObject
    {
        public AndroidJavaObject(string className, params object[] args) { }
        protected AndroidJavaObject() { }

        public void Call(string methodName, params object[] args) { }
        /// <summary>
        /// No Java call is made here: strings come back empty, bridge objects come back as new
        /// empty ones, and other types get their default.
        /// </summary>
        public T Call<T>(string methodName, params object[] args) => Empty<T>();
        public T GetStatic<T>(string fieldName) => Empty<T>();

        static T Empty<T>()
        {
            if (typeof(T) == typeof(string)) return (T)(object)"";
            if (typeof(AndroidJavaObject).IsAssignableFrom(typeof(T))) return (T)(object)new AndroidJavaObject();
            return default;
        }
    }

    public class AndroidJavaClass : AndroidJavaObject
    {
        public AndroidJavaClass(string className) { }
    }
}

namespace UnityEngine.SceneManagement
{
    public static class SceneManager
    {
    }
}

namespace UnityEngine.Events
{
    public delegate void UnityAction<T0>(T0 arg0);

    public class UnityEvent<T0>
    {
        readonly List<UnityAction<T0>> listeners = new List<UnityAction<T0>>();

        public void AddListener(UnityAction<T0> call) => listeners.Add(call);

        public void Invoke(T0 arg0)
        {
            foreach (UnityAction<T0> listener in listeners.ToArray()) listener(arg0);
        }
    }
}
