// Stand-in for the Unity engine's player loop, levels, time, input, screen, randomness, PlayerPrefs and Debug's log:
// Unity is not rebuilt; the start registers one builder per level (scenes are not written) and runs the frames.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Reflection;

namespace UnityEngine
{
    public static class Host
    {
        internal class Invocation { public MonoBehaviour owner; public string method; public double next; public float rate; }
        internal class Routine { public MonoBehaviour owner; public IEnumerator body; public object wait; public int frame; public double until; }

        public static readonly List<Action> Levels = new List<Action>();
        public static readonly List<string> Log = new List<string>();
        public static List<GameObject> objects = new List<GameObject>();
        public static bool QuitCalled;
        internal static int pendingLevel = -1;
        internal static List<Invocation> invokes = new List<Invocation>();
        internal static List<KeyValuePair<double, Object>> destroys = new List<KeyValuePair<double, Object>>();
        internal static List<Routine> routines = new List<Routine>();
        static HashSet<(Collider2D, Collider2D)> touching = new HashSet<(Collider2D, Collider2D)>();
        static bool building;
        static double fixedTime;

        // Awakes each behaviour of the object and its children that is now active in the hierarchy, once.
        internal static void Awaken(GameObject go)
        {
            if (building || !go.activeInHierarchy) return;
            foreach (Component c in go.components.ToArray())
                if (c is MonoBehaviour && !((MonoBehaviour)c).awoken)
                {
                    ((MonoBehaviour)c).awoken = true;
                    Call((MonoBehaviour)c, "Awake");
                }
            foreach (Transform child in go.transform) Awaken(child.gameObject);
        }

        internal static object Call(MonoBehaviour target, string method, params object[] args)
        {
            MethodInfo m = target.GetType().GetMethod(method, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
            return m == null ? null : m.Invoke(target, args);
        }

        // Sends the message to every enabled behaviour on every object active in the hierarchy, in the order built.
        static void Send(string method)
        {
            foreach (GameObject go in objects.ToArray())
                foreach (Component c in go.components.ToArray())
                {
                    var b = c as MonoBehaviour;
                    if (b == null || !b.enabled || !go.activeInHierarchy) continue;
                    if (method == "Start") { if (b.started) continue; b.started = true; }
                    else if (!b.started) continue;
                    Call(b, method);
                }
        }

        // One frame; true when a level was loaded at its end.
        public static bool Frame()
        {
            Time.frame++;
            // Each frame advances the clock by exactly 1/60 s times timeScale, unlike Unity, where
            // the step follows real elapsed time.
            Time.now += 1.0 / 60 * Time.timeScale;
            Send("Start");
            while (fixedTime + 0.02 <= Time.now + 1e-9)
            {
                fixedTime += 0.02;
                Time.deltaTime = 0.02f;
                Send("FixedUpdate");
                Triggers();
            }
            Time.deltaTime = (float)(1.0 / 60 * Time.timeScale);
            Send("Update");
            foreach (Invocation i in invokes.ToArray())
                for (; i.next <= Time.now + 1e-9 && invokes.Contains(i); i.next += i.rate)
                    if (i.owner) Call(i.owner, i.method); else invokes.Remove(i);
            Resume(false);
            Send("LateUpdate");
            Resume(true);
            foreach (var d in destroys.ToArray())
                if (d.Key <= Time.now + 1e-9)
                {
                    destroys.Remove(d);
                    Remove((GameObject)d.Value);
                }
            Input.pressed.Clear();
            Input.mouseDown = false;
            return LoadPending();
        }

        static void Remove(GameObject go)
        {
            go.destroyed = true;
            objects.Remove(go);
            foreach (Component c in go.components) c.destroyed = true;
            foreach (Transform child in go.transform) Remove(child.gameObject);
        }

        // Loading destroys the old level's objects, then builds the new one; its active objects are awoken in the order built.
        public static bool LoadPending()
        {
            if (pendingLevel < 0) return false;
            foreach (GameObject go in objects) go.destroyed = true;
            objects = new List<GameObject>();
            invokes.Clear();
            destroys.Clear();
            routines.Clear();
            touching.Clear();
            Application.loadedLevel = pendingLevel;
            pendingLevel = -1;
            building = true;
            try { Levels[Application.loadedLevel](); } finally { building = false; }
            foreach (GameObject go in objects.ToArray()) Awaken(go);
            return true;
        }

        internal static void StartCoroutine(MonoBehaviour owner, IEnumerator body)
        {
            var r = new Routine { owner = owner, body = body };
            routines.Add(r);
            Step(r);
        }

        static void Step(Routine r)
        {
            if (!r.owner || !r.owner.gameObject.activeInHierarchy || !r.body.MoveNext())
            {
                routines.Remove(r);
                return;
            }
            r.wait = r.body.Current;
            r.frame = Time.frame;
            if (r.wait is WaitForSeconds) r.until = Time.now + ((WaitForSeconds)r.wait).seconds;
        }

        static void Resume(bool endOfFrame)
        {
            foreach (Routine r in routines.ToArray())
            {
                if (endOfFrame != r.wait is WaitForEndOfFrame) continue;
                if (r.wait is WaitForSeconds ? r.until <= Time.now + 1e-9 : (endOfFrame || r.frame < Time.frame))
                    Step(r);
            }
        }

        // OnTriggerEnter2D goes to both objects on the first physics step that their boxes overlap.
        static void Triggers()
        {
            var boxes = Physics2D.ActiveBoxes();
            var now = new HashSet<(Collider2D, Collider2D)>();
            for (int i = 0; i < boxes.Count; i++)
                for (int j = i + 1; j < boxes.Count; j++)
                {
                    BoxCollider2D a = boxes[i], b = boxes[j];
                    if (!a.Overlaps(b)) continue;
                    now.Add((a, b));
                    if (touching.Contains((a, b))) continue;
                    // Only OnTriggerEnter2D is sent here, unlike Unity, which also sends
                    // OnTriggerStay2D and OnTriggerExit2D.
                    foreach (var pair in new[] { (a, b), (b, a) })
                        foreach (Component c in pair.Item1.gameObject.components.ToArray())
                            if (c is MonoBehaviour) Call((MonoBehaviour)c, "OnTriggerEnter2D", pair.Item2);
                }
            touching = now;
        }
    }

    public static class Application
    {
        public static int loadedLevel = -1;

        public static void LoadLevel(int index) { Host.pendingLevel = index; }

        /// <summary>
        /// Saves prefs and only raises the flag that Program's loop checks; the process is not
        /// ended here as Unity's player would be.
        /// </summary>
        public static void Quit()
        {
            PlayerPrefs.Save();
            Host.QuitCalled = true;
        }
    }

    public static class Time
    {
        internal static double now;
        internal static int frame;
        public static float deltaTime;
        public static float timeScale = 1f;

        public static float time { get { return (float)now; } }
    }

    /// <summary>
    /// Only five keys exist here, unlike Unity's KeyCode, which covers the whole keyboard and the
    /// mouse and joystick buttons.
    /// </summary>
    public enum KeyCode { Escape, UpArrow, DownArrow, LeftArrow, RightArrow }

    public struct Touch
    {
        public Vector2 position;
    }

    public static class Input
    {
        public static HashSet<KeyCode> held = new HashSet<KeyCode>();
        public static HashSet<KeyCode> pressed = new HashSet<KeyCode>();
        public static bool mouseDown;
        public static Touch[] touches = new Touch[0];
        public static Vector3 acceleration;

        public static int touchCount { get { return touches.Length; } }
        public static bool GetKey(KeyCode key) { return held.Contains(key) || pressed.Contains(key); }
        public static bool GetKeyDown(KeyCode key) { return pressed.Contains(key); }
        /// <summary>
        /// Buttons other than 0 always give false here, unlike Unity, which reports the right and
        /// middle buttons too.
        /// </summary>
        public static bool GetMouseButtonDown(int button) { return button == 0 && mouseDown; }
    }

    public static class Screen
    {
        /// <summary>
        /// A fixed size that --width can change, not the real window size as in Unity.
        /// </summary>
        public static int width = 1280;
        public static int height = 720;
    }

    public static class Random
    {
        static System.Random generator = new System.Random();

        public static int seed { set { generator = new System.Random(value); } }

        /// <summary>
        /// NextDouble stays under 1, so max is never returned, unlike Unity, whose float Range can
        /// return max.
        /// </summary>
        public static float Range(float min, float max) { return min + (float)generator.NextDouble() * (max - min); }

        public static int Range(int min, int max) { return max <= min ? min : generator.Next(min, max); }
    }

    public static class PlayerPrefs
    {
        static Dictionary<string, int> values;

        static Dictionary<string, int> Values
        {
            get
            {
                if (values != null) return values;
                values = new Dictionary<string, int>();
                string file = Environment.GetEnvironmentVariable("PLAYERPREFS_FILE");
                if (!string.IsNullOrEmpty(file) && File.Exists(file))
                    foreach (string line in File.ReadAllLines(file))
                        values[line.Substring(0, line.LastIndexOf('='))] = int.Parse(line.Substring(line.LastIndexOf('=') + 1));
                return values;
            }
        }

        public static int GetInt(string key, int defaultValue) { int v; return Values.TryGetValue(key, out v) ? v : defaultValue; }

        public static void SetInt(string key, int value) { Values[key] = value; }

        public static void DeleteAll() { values = new Dictionary<string, int>(); }

        public static void Save()
        {
            string file = Environment.GetEnvironmentVariable("PLAYERPREFS_FILE");
            if (!string.IsNullOrEmpty(file))
                File.WriteAllLines(file, new List<string>(System.Linq.Enumerable.Select(Values, kv => kv.Key + "=" + kv.Value)));
        }
    }

    public static class Debug
    {
        public static void LogError(object message) { Host.Log.Add("error: " + message); }

        /// <summary>
        /// Draws nothing here, whereas Unity draws the ray in the editor's Scene view.
        /// </summary>
        public static void DrawRay(Vector3 start, Vector3 dir, Color color) { }
    }
}
