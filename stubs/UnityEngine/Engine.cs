// Stand-in for the Unity engine (a host program, not rebuilt): plain values, logging, input,
// time, player prefs, WWW and the host's entry that runs one frame. Nothing is drawn.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Reflection;
using System.Threading.Tasks;

namespace UnityEngine
{
    public struct Vector2
    {
        public float x, y;
        public Vector2(float x, float y) { this.x = x; this.y = y; }
    }

    public struct Vector3
    {
        public float x, y, z;
        public Vector3(float x, float y, float z) { this.x = x; this.y = y; this.z = z; }
        public static Vector3 zero { get { return new Vector3(0, 0, 0); } }
        public static Vector3 one { get { return new Vector3(1, 1, 1); } }
    }

    public struct Rect
    {
        public float x, y, width, height;
        public Rect(float x, float y, float width, float height) { this.x = x; this.y = y; this.width = width; this.height = height; }
    }

    public static class Mathf
    {
        public static float Max(float a, float b) { return Math.Max(a, b); }
    }

    public static class Debug
    {
        public static void Log(object message) { EngineHost.print(message + ""); }
        public static void LogWarning(object message) { EngineHost.print("Warning: " + message); }
    }

    public static class Application
    {
        public static void Quit() { EngineHost.print("[Application.Quit]"); }
        public static void OpenURL(string url) { EngineHost.print("[Application.OpenURL] " + url); }
    }

    public enum KeyCode { Escape = 27 }

    public static class Input
    {
        /// <summary>True in the frame the key went down.</summary>
        public static bool GetKeyDown(KeyCode key) { return EngineHost.keysHeld.Contains(key) && !EngineHost.keysBefore.Contains(key); }
    }

    public static class Time
    {
        public static float timeScale = 1f;
        public static float deltaTime;
    }

    public static class Resources
    {
        public static void UnloadUnusedAssets() { }
    }

    public static class AudioListener
    {
        public static float volume = 1f;
    }

    public sealed class GUILayoutOption { }

    public static class GUILayout
    {
        public static Vector2 BeginScrollView(Vector2 scrollPosition, params GUILayoutOption[] options) { return scrollPosition; }
        public static GUILayoutOption Width(float width) { return new GUILayoutOption(); }
        public static GUILayoutOption Height(float height) { return new GUILayoutOption(); }
        public static void Label(string text) { }
        public static void EndArea() { }
    }

    public static class GUI
    {
        public static void DragWindow(Rect position) { }
    }

    /// <summary>A real HTTP GET; a coroutine that yields it waits until it is done.</summary>
    public class WWW
    {
        private static readonly HttpClient client = new HttpClient { Timeout = TimeSpan.FromSeconds(10) };
        private volatile bool done;

        public WWW(string url)
        {
            Task.Run(async () =>
            {
                try
                {
                    HttpResponseMessage r = await client.GetAsync(url);
                    text = await r.Content.ReadAsStringAsync();
                    if (!r.IsSuccessStatusCode) error = (int)r.StatusCode + " " + r.ReasonPhrase;
                }
                catch (Exception e) { error = e.Message; }
                done = true;
            });
        }

        public bool isDone { get { return done; } }
        public string text { get; private set; } = "";
        public string error { get; private set; }
    }

    /// <summary>Kept in a small file in the working folder, so a second start sees them.</summary>
    public static class PlayerPrefs
    {
        private const string FILE = "PlayerPrefs.txt";
        private static Dictionary<string, string> prefs;

        private static Dictionary<string, string> all()
        {
            if (prefs == null)
                prefs = File.Exists(FILE)
                    ? File.ReadAllLines(FILE).Select(l => l.Split('\t')).ToDictionary(p => p[0], p => p[1])
                    : new Dictionary<string, string>();
            return prefs;
        }

        private static void save() { File.WriteAllLines(FILE, all().Select(p => p.Key + "\t" + p.Value)); }

        public static string GetString(string key, string defaultValue) { return all().TryGetValue(key, out string v) ? v : defaultValue; }
        public static int GetInt(string key, int defaultValue) { return all().TryGetValue(key, out string v) ? int.Parse(v) : defaultValue; }
        public static void SetString(string key, string value) { all()[key] = value; save(); }
        public static void SetInt(string key, int value) { SetString(key, value.ToString()); }
        public static void DeleteKey(string key) { all().Remove(key); save(); }
        public static void DeleteAll() { all().Clear(); save(); }
    }

    /// <summary>The host's part: runs frames, builds scenes, holds keys, and keeps what was
    /// printed so that a player or a test can read it.</summary>
    public static class EngineHost
    {
        private static readonly List<GameObject> objects = new List<GameObject>();
        private static readonly Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo>();
        public static readonly HashSet<KeyCode> keysHeld = new HashSet<KeyCode>();
        /// <summary>The keys held at the end of the last frame.</summary>
        internal static readonly HashSet<KeyCode> keysBefore = new HashSet<KeyCode>();
        public static readonly List<string> output = new List<string>();
        /// <summary>Builds the named scene's objects; false when there is no such scene.</summary>
        public static Func<string, bool> buildScene;
        public static int frameCount;
        public static float time;

        internal static void add(GameObject go) { lock (objects) objects.Add(go); }
        internal static void remove(GameObject go) { lock (objects) objects.Remove(go); }
        public static GameObject[] liveObjects() { lock (objects) return objects.ToArray(); }

        public static void print(string line)
        {
            lock (output) output.Add(line);
            Console.WriteLine(line);
        }

        /// <summary>Takes an object and its children out of the running scene, to serve as a prefab.</summary>
        public static GameObject prefab(GameObject go)
        {
            remove(go);
            foreach (Transform child in go.transform.children) prefab(child.gameObject);
            return go;
        }

        /// <summary>Calls a script's Unity message (Start, Update, OnDestroy), private ones too.</summary>
        internal static void call(Component target, string message)
        {
            MethodInfo m;
            lock (methods)
            {
                if (!methods.TryGetValue((target.GetType(), message), out m))
                {
                    for (Type t = target.GetType(); m == null && t != null; t = t.BaseType)
                        m = t.GetMethod(message, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly, null, Type.EmptyTypes, null);
                    methods[(target.GetType(), message)] = m;
                }
            }
            try { m?.Invoke(target, null); }
            catch (TargetInvocationException e) { print("Exception in " + target.GetType().Name + "." + message + ": " + e.InnerException); }
        }

        /// <summary>One frame of dt seconds: Start before a script's first Update, Update on
        /// enabled scripts of active objects, then coroutines stepped on scaled time.</summary>
        public static void Frame(float dt)
        {
            frameCount++;
            Time.deltaTime = dt * Time.timeScale;
            time += Time.deltaTime;
            MonoBehaviour[] scripts = liveObjects().SelectMany(go => go.components.OfType<MonoBehaviour>()).ToArray();
            foreach (MonoBehaviour s in scripts)
            {
                if (s && s.enabled && !s.started && s.gameObject.activeInHierarchy)
                {
                    s.started = true;
                    call(s, "Start");
                }
            }
            foreach (MonoBehaviour s in scripts)
                if (s && s.enabled && s.started && s.gameObject.activeInHierarchy) call(s, "Update");
            foreach (MonoBehaviour s in scripts)
            {
                if (!s || !s.gameObject.activeInHierarchy) continue;
                foreach (Coroutine c in s.coroutines.ToArray())
                {
                    try { c.step(); }
                    catch (Exception e) { print("Exception in a coroutine of " + s.GetType().Name + ": " + e); c.done = true; }
                }
                s.coroutines.RemoveAll(c => c.done);
            }
            keysBefore.Clear();
            keysBefore.UnionWith(keysHeld);
        }

        /// <summary>Destroys every object, kept ones too, and forgets keys, output and prefs.</summary>
        public static void Reset()
        {
            foreach (GameObject go in liveObjects()) if (go && go.transform.parent == null) Object.Destroy(go);
            keysHeld.Clear();
            keysBefore.Clear();
            lock (output) output.Clear();
            Time.timeScale = 1f;
            PlayerPrefs.DeleteAll();
        }
    }
}
