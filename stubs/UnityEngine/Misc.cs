// Stand-in for the Unity engine: clock, input, screen, camera, logging, PlayerPrefs, Resources, scenes,
// application/device info, the Android bridge, and components kept as plain state (sprites, audio, animation).
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace UnityEngine
{
    public static class Time
    {
        public static float time { get; private set; }
        public static float deltaTime { get; private set; }
        public static float timeScale { get; set; } = 1f;
        public static float fixedDeltaTime { get; set; } = 0.02f;
        public static int frameCount { get; private set; }

        internal static void Advance(float dt)
        {
            frameCount++;
            deltaTime = dt * timeScale;
            time += deltaTime;
        }

        internal static void Reset()
        {
            time = deltaTime = 0;
            timeScale = 1f;
            frameCount = 0;
        }
    }

    public enum KeyCode
    {
        Return = 13,
        Escape = 27
    }

    public static class Input
    {
        private static readonly HashSet<KeyCode> pending = new HashSet<KeyCode>();
        private static readonly HashSet<KeyCode> down = new HashSet<KeyCode>();

        public static Vector3 mousePosition { get; set; }
        public static bool GetKeyDown(KeyCode key) => down.Contains(key);
        internal static void Press(KeyCode key) => pending.Add(key);

        internal static void BeginFrame()
        {
            down.UnionWith(pending);
            pending.Clear();
        }

        internal static void EndFrame() => down.Clear();

        internal static void Reset()
        {
            pending.Clear();
            down.Clear();
            mousePosition = Vector3.zero;
        }
    }

    public static class Screen
    {
        public static int width { get; set; } = 1280;
        public static int height { get; set; } = 720;
    }

    public sealed class Camera : Behaviour
    {
        [field: SerializeField]
        public float orthographicSize { get; set; } = 5f;
        public float aspect => (float)Screen.width / Screen.height;

        /// <summary>
        /// Unity's Camera.main gives null when no camera is tagged MainCamera. This stub instead
        /// makes a new GameObject with that tag, adds a Camera to it and returns it.
        /// </summary>
        public static Camera main
        {
            get
            {
                Camera cam = Object.FindObjectsOfType<Camera>().FirstOrDefault(c => c.CompareTag("MainCamera"));
                if (cam == null)
                {
                    GameObject go = new GameObject("Main Camera") { tag = "MainCamera" };
                    cam = go.AddComponent<Camera>();
                }
                return cam;
            }
        }

        /// <summary>
        /// This stub ignores the camera's rotation and returns p.z itself as the world z. Unity
        /// puts the point p.z units in front of the camera.
        /// </summary>
        public Vector3 ScreenToWorldPoint(Vector3 p)
        {
            Vector3 c = transform.position;
            return new Vector3(c.x + (p.x / Screen.width - 0.5f) * 2 * orthographicSize * aspect, c.y + (p.y / Screen.height - 0.5f) * 2 * orthographicSize, p.z);
        }
    }

    public static class Debug
    {
        // Not Unity API: the last 500 lines written, for tests.
        public static readonly List<string> logged = new List<string>();

        public static void Log(object message) => Write(message == null ? "Null" : message.ToString());
        public static void LogWarning(object message) => Write("Warning: " + message);
        public static void LogError(object message) => Write("Error: " + message);
        public static void LogException(Exception exception) => Write("Exception: " + exception);

        private static void Write(string line)
        {
            lock (logged)
            {
                Console.Out.WriteLine(line);
                logged.Add(line);
                if (logged.Count > 500)
                {
                    logged.RemoveAt(0);
                }
            }
        }
    }

    public static class PlayerPrefs
    {
        private static Dictionary<string, string> values;

        private static string FilePath => Path.Combine(Application.persistentDataPath, "prefs.txt");

        private static Dictionary<string, string> Values
        {
            get
            {
                if (values == null)
                {
                    values = File.Exists(FilePath)
                        ? File.ReadAllLines(FilePath).Select(l => l.Split('=')).ToDictionary(a => Uri.UnescapeDataString(a[0]), a => Uri.UnescapeDataString(a[1]))
                        : new Dictionary<string, string>();
                }
                return values;
            }
        }

        public static bool HasKey(string key) => Values.ContainsKey(key);
        public static int GetInt(string key, int defaultValue = 0) => Values.TryGetValue(key, out string v) && v[0] == 'i' ? int.Parse(v.Substring(1)) : defaultValue;
        public static void SetInt(string key, int value) => Set(key, "i" + value);

        private static void Set(string key, string value)
        {
            Values[key] = value;
            // Each Set writes the whole file at once in this stub. Unity keeps changes in memory
            // until Save or quitting.
            Save();
        }

        public static void Save()
        {
            File.WriteAllLines(FilePath, Values.Select(p => Uri.EscapeDataString(p.Key) + "=" + Uri.EscapeDataString(p.Value)));
        }
    }

    public static class Resources
    {
        private static readonly Dictionary<string, Object> assets = new Dictionary<string, Object>();

        // Not Unity API: the host registers the assets the editor would have put in a Resources folder.
        public static void Register(string path, Object asset) => assets[path] = asset;

        /// <summary>
        /// Besides registered assets, this stub finds only PNG files under a Resources folder
        /// beside the program, and it always makes them Sprites. Unity loads any asset type from
        /// the project's Resources folders.
        /// </summary>
        public static Object Load(string path, Type type)
        {
            if (!assets.TryGetValue(path, out Object o))
            {
                string file = Path.Combine(AppContext.BaseDirectory, "Resources", path + ".png");
                if (!File.Exists(file))
                {
                    return null;
                }
                Texture2D tex = new Texture2D(2, 2);
                tex.LoadImage(File.ReadAllBytes(file));
                o = assets[path] = Sprite.Create(tex, new Rect(0, 0, tex.width, tex.height), new Vector2(0.5f, 0.5f));
                o.name = tex.name = Path.GetFileName(path);
            }
            return type.IsInstanceOfType(o) ? o : null;
        }

        public static Object[] LoadAll(string path, Type type)
        {
            string dir = Path.Combine(AppContext.BaseDirectory, "Resources", path);
            IEnumerable<string> files = Directory.Exists(dir) ? Directory.GetFiles(dir, "*.png").Select(f => path + "/" + Path.GetFileNameWithoutExtension(f)) : new string[0];
            return files.Concat(assets.Keys.Where(k => k.StartsWith(path + "/"))).Distinct().OrderBy(k => k, StringComparer.Ordinal)
                .Select(k => Load(k, type)).Where(o => o != null).ToArray();
        }
    }

    public static class Application
    {
        private static string dataPath;

        // Not Unity API: the last URL passed to OpenURL, for tests.
        public static string lastOpenedURL;

        public static string persistentDataPath
        {
            get
            {
                if (dataPath == null)
                {
                    dataPath = Environment.GetEnvironmentVariable("UNITY_PERSISTENT_DATA_PATH")
                        ?? Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.UserProfile), ".local", "share", "FishGame");
                    Directory.CreateDirectory(dataPath);
                }
                return dataPath;
            }
        }

        public static string identifier => Environment.GetEnvironmentVariable("UNITY_APPLICATION_IDENTIFIER") ?? "com.example.fishgame";

        /// <summary>
        /// This stub only logs and records the URL. Unity opens it in the browser or the app that
        /// handles it.
        /// </summary>
        public static void OpenURL(string url)
        {
            Debug.Log("OpenURL " + url);
            lastOpenedURL = url;
        }
    }

    public static class SystemInfo
    {
        public static string deviceUniqueIdentifier
        {
            get
            {
                string file = Path.Combine(Application.persistentDataPath, "device-id.txt");
                if (!File.Exists(file))
                {
                    File.WriteAllText(file, Guid.NewGuid().ToString("N"));
                }
                return File.ReadAllText(file).Trim();
            }
        }
    }

    // The Android bridge: no device here, so every call is logged and recorded.
    public class AndroidJavaObject : IDisposable
    {
        // Not Unity API: every call made, for tests.
        public static readonly List<string> calls = new List<string>();
        private readonly string className;

        public AndroidJavaObject(string className, params object[] args)
        {
            this.className = className;
            if (!(this is AndroidJavaClass))
            {
                Record("new " + className, args);
            }
        }

        private AndroidJavaObject(string className, bool quiet)
        {
            this.className = className;
        }

        public void Call(string methodName, params object[] args) => Record(className + "." + methodName, args);

        public T Call<T>(string methodName, params object[] args)
        {
            Record(className + "." + methodName, args);
            return Result<T>(className);
        }

        public T CallStatic<T>(string methodName, params object[] args)
        {
            Record(className + "." + methodName, args);
            return Result<T>(className + "." + methodName + "()");
        }

        public T GetStatic<T>(string fieldName)
        {
            Record(className + "." + fieldName, null);
            return typeof(T) == typeof(string) ? (T)(object)fieldName : Result<T>(className + "." + fieldName);
        }

        private static T Result<T>(string name) => typeof(T) == typeof(AndroidJavaObject) ? (T)(object)new AndroidJavaObject(name, true) : default;

        private static void Record(string call, object[] args)
        {
            if (args != null)
            {
                call += "(" + string.Join(", ", args.Select(a => a is string s ? "\"" + s + "\"" : a + "")) + ")";
            }
            calls.Add(call);
            Debug.Log("[device] " + call);
        }

        public override string ToString() => className;

        public void Dispose()
        {
        }
    }

    public class AndroidJavaClass : AndroidJavaObject
    {
        public AndroidJavaClass(string className) : base(className)
        {
        }
    }

    public class Sprite : Object
    {
        /// <summary>
        /// This stub ignores rect, pivot and pixelsPerUnit and keeps no texture, unlike Unity's
        /// sprite.
        /// </summary>
        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot, float pixelsPerUnit = 100f)
        {
            return new Sprite { name = texture.name };
        }
    }

    public sealed class SpriteRenderer : Behaviour
    {
        [field: SerializeField]
        public Sprite sprite { get; set; }
        [field: SerializeField]
        public Color color { get; set; } = Color.white;
    }

    public sealed class Animator : Behaviour
    {
        // Not Unity API: the last trigger set.
        public string lastTrigger { get; private set; }
        public void SetTrigger(string name) => lastTrigger = name;
    }

    public sealed class Animation : Behaviour
    {
        // Not Unity API: the last clip played.
        public string lastPlayed { get; private set; }

        /// <summary>
        /// This stub always returns true. Unity returns false when there is no clip by that name.
        /// </summary>
        public bool Play(string animation)
        {
            lastPlayed = animation;
            return true;
        }
    }

    public sealed class AudioClip : Object
    {
        public int samples { get; private set; }
        public int frequency { get; private set; }
        public float length => (float)samples / frequency;

        public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool stream)
        {
            return new AudioClip { name = name, samples = lengthSamples, frequency = frequency };
        }
    }

    public sealed class AudioSource : Behaviour
    {
        private bool playing;
        private float end;

        [field: SerializeField]
        public AudioClip clip { get; set; }
        [field: SerializeField]
        public float volume { get; set; } = 1f;
        [field: SerializeField]
        public bool loop { get; set; }
        public bool isPlaying => playing && (loop || Time.time < end);

        public void Play()
        {
            playing = clip != null;
            end = Time.time + (clip != null ? clip.length : 0);
        }

        public void Stop() => playing = false;

        public static void PlayClipAtPoint(AudioClip clip, Vector3 position, float volume = 1f)
        {
            GameObject go = new GameObject("One shot audio");
            go.transform.position = position;
            AudioSource source = go.AddComponent<AudioSource>();
            source.clip = clip;
            source.volume = volume;
            source.Play();
            Object.Destroy(go, clip.length);
        }
    }

    public sealed class ParticleSystem : Component
    {
        public int particleCount { get; private set; }
        public float startRotation { get; set; }
        /// <summary>
        /// This stub only adds to the count. In Unity emitted particles die off, but this count
        /// never goes down.
        /// </summary>
        public void Emit(int count) => particleCount += count;
    }
}

namespace UnityEngine.SceneManagement
{
    public static class SceneManager
    {
        public static void LoadScene(string sceneName) => Engine.RequestScene(sceneName, null);

        public static AsyncOperation LoadSceneAsync(string sceneName)
        {
            AsyncOperation op = new AsyncOperation();
            Engine.RequestScene(sceneName, op);
            return op;
        }
    }
}
