// Stand-in for Unity's value types, services and built-in components (math, time, random,
// resources, saved prefs, animation, 2D physics parts, camera, audio, UI and events): only the
// members that src/, example/ and tests/ call.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace UnityEngine
{
    public struct Vector2
    {
        public float x;
        public float y;

        public Vector2(float x, float y) { this.x = x; this.y = y; }

        public static Vector2 zero { get { return new Vector2(0f, 0f); } }
        public float magnitude { get { return (float)Math.Sqrt(x * x + y * y); } }
        public Vector2 normalized { get { return magnitude > 1e-5f ? this / magnitude : zero; } }

        public static float Dot(Vector2 a, Vector2 b) { return a.x * b.x + a.y * b.y; }
        public static float Distance(Vector2 a, Vector2 b) { return (a - b).magnitude; }

        public static Vector2 operator +(Vector2 a, Vector2 b) { return new Vector2(a.x + b.x, a.y + b.y); }
        public static Vector2 operator -(Vector2 a, Vector2 b) { return new Vector2(a.x - b.x, a.y - b.y); }
        public static Vector2 operator *(Vector2 a, float d) { return new Vector2(a.x * d, a.y * d); }
        public static Vector2 operator /(Vector2 a, float d) { return new Vector2(a.x / d, a.y / d); }
        public static implicit operator Vector3(Vector2 v) { return new Vector3(v.x, v.y, 0f); }
        public static implicit operator Vector2(Vector3 v) { return new Vector2(v.x, v.y); }
    }

    public struct Vector3
    {
        public float x;
        public float y;
        public float z;

        public Vector3(float x, float y, float z) { this.x = x; this.y = y; this.z = z; }

        public static Vector3 operator +(Vector3 a, Vector3 b) { return new Vector3(a.x + b.x, a.y + b.y, a.z + b.z); }
        public static Vector3 operator -(Vector3 a, Vector3 b) { return new Vector3(a.x - b.x, a.y - b.y, a.z - b.z); }
    }

    /// <summary>Kept as Euler angles; the default value is the identity.</summary>
    public struct Quaternion
    {
        public Vector3 eulerAngles;

        public static Quaternion identity { get { return new Quaternion(); } }
        public static Quaternion Euler(Vector3 euler) { return new Quaternion { eulerAngles = euler }; }
        public static Quaternion Euler(float x, float y, float z) { return Euler(new Vector3(x, y, z)); }
    }

    public static class Mathf
    {
        public static float Abs(float f) { return Math.Abs(f); }
        public static float Clamp01(float value) { return Math.Clamp(value, 0f, 1f); }
        public static float Lerp(float a, float b, float t) { return a + (b - a) * Clamp01(t); }
    }

    public static class Random
    {
        private static System.Random _random = new System.Random();

        public static void InitState(int seed) { _random = new System.Random(seed); }

        /// <summary>The upper bound is excluded.</summary>
        public static int Range(int minInclusive, int maxExclusive)
        {
            return maxExclusive > minInclusive ? _random.Next(minInclusive, maxExclusive) : minInclusive;
        }

        /// <summary>Both ends are included.</summary>
        public static float Range(float minInclusive, float maxInclusive)
        {
            return minInclusive + (maxInclusive - minInclusive) * (_random.Next(0x1000001) / (float)0x1000000);
        }
    }

    public static class Time
    {
        public static float timeScale = 1f;
        public static float deltaTime { get; internal set; }
        public static float time { get; internal set; }
    }

    public static class Debug
    {
        public static void Log(object message) { Console.WriteLine(message); }
    }

    public static class Screen
    {
        /// <summary>
        /// A fixed 1920 by 1080 in this stub, unlike Unity, where this reports the current screen
        /// or window size.
        /// </summary>
        public static int width { get { return 1920; } }
        public static int height { get { return 1080; } }
    }

    public static class Application
    {
        /// <summary>Prints the address: no browser is opened.</summary>
        public static void OpenURL(string url) { Console.WriteLine("open URL: " + url); }
    }

    /// <summary>Gives what the host registered at a path; art that isn't there is a blank placeholder.</summary>
    public static class Resources
    {
        internal static readonly Dictionary<string, List<Object>> _assets = new Dictionary<string, List<Object>>();

        public static void Register(string path, Object asset)
        {
            if (!_assets.ContainsKey(path))
            {
                _assets[path] = new List<Object>();
            }
            _assets[path].Add(asset);
        }

        public static T[] LoadAll<T>(string path) where T : Object
        {
            return _assets.GetValueOrDefault(path, new List<Object>())
                .Select(a => a as T ?? (a as GameObject)?.GetComponent<T>()).Where(a => a != null).ToArray();
        }

        public static T Load<T>(string path) where T : Object
        {
            T asset = LoadAll<T>(path).FirstOrDefault();
            if (asset != null)
            {
                return asset;
            }
            // Unity returns null when nothing is at the path. This stub instead creates a
            // placeholder and registers it, so later loads of the path return the same object.
            string name = path.Split('/').Last();
            Object placeholder = typeof(T) == typeof(GameObject) ? Engine.Prefab(name)
                : typeof(Component).IsAssignableFrom(typeof(T)) ? Engine.Prefab(name).AddComponent(typeof(T))
                : (Object)Activator.CreateInstance(typeof(T), true);
            placeholder.name = name;
            Register(path, (placeholder as Component)?.gameObject ?? placeholder);
            return (T)placeholder;
        }
    }

    /// <summary>Kept in the file that PlayerPrefs.FilePath names (setting PLAYERPREFS_FILE).</summary>
    public static class PlayerPrefs
    {
        private static string _filePath;
        private static Dictionary<string, int> _values;

        public static string FilePath
        {
            get
            {
                return _filePath ??= Environment.GetEnvironmentVariable("PLAYERPREFS_FILE")
                    ?? Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "NinjaRunner", "PlayerPrefs.txt");
            }
            set
            {
                _filePath = value;
                _values = null;
            }
        }

        private static Dictionary<string, int> Values
        {
            get
            {
                return _values ??= File.Exists(FilePath)
                    ? File.ReadAllLines(FilePath).Select(l => l.Split('=')).ToDictionary(p => p[0], p => int.Parse(p[1]))
                    : new Dictionary<string, int>();
            }
        }

        public static int GetInt(string key, int defaultValue = 0) { return Values.GetValueOrDefault(key, defaultValue); }
        public static void SetInt(string key, int value) { Values[key] = value; }

        public static void Save()
        {
            Directory.CreateDirectory(Path.GetDirectoryName(Path.GetFullPath(FilePath)));
            File.WriteAllLines(FilePath, Values.Select(p => p.Key + "=" + p.Value));
        }
    }

    public struct AnimatorClipInfo
    {
    }

    /// <summary>Plays nothing: it keeps the last trigger set.</summary>
    public class Animator : Behaviour
    {
        public string LastTrigger { get; private set; }

        public void SetTrigger(string name) { LastTrigger = name; }
        /// <summary>
        /// Always empty here, unlike Unity, which lists the clips playing on the layer.
        /// </summary>
        public AnimatorClipInfo[] GetCurrentAnimatorClipInfo(int layerIndex) { return new AnimatorClipInfo[0]; }
    }

    public class Rigidbody2D : Component
    {
        public Vector2 velocity;
    }

    public class Collider2D : Behaviour
    {
    }

    public class CircleCollider2D : Collider2D
    {
        public float radius = 0.5f;
    }

    public class ParticleSystem : Component
    {
    }

    public class Camera : Behaviour
    {
    }

    public class AudioClip : Object
    {
    }

    /// <summary>Prints the name of each clip it plays, after the name of its object.</summary>
    public class AudioSource : Behaviour
    {
        public AudioClip clip;

        public void Play() { PlayOneShot(clip); }
        public void PlayOneShot(AudioClip clip) { Console.WriteLine(gameObject.name + ": " + clip.name); }
    }
}

namespace UnityEngine.Events
{
    public delegate void UnityAction();

    public class UnityEvent
    {
        private readonly List<UnityAction> _listeners = new List<UnityAction>();

        public void AddListener(UnityAction call) { _listeners.Add(call); }

        public void Invoke()
        {
            foreach (var listener in _listeners.ToList())
            {
                listener();
            }
        }
    }
}

namespace UnityEngine.UI
{
    public class Button : Behaviour
    {
        public Events.UnityEvent onClick = new Events.UnityEvent();
    }

    public class Image : Behaviour
    {
        private float _fillAmount = 1f;

        public float fillAmount { get { return _fillAmount; } set { _fillAmount = Mathf.Clamp01(value); } }
    }
}
