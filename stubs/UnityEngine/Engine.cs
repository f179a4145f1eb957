// Stand-in for the Unity engine's frame loop and services (not Unity): the host calls
// Engine.Frame() once per frame of 1/60 s; input, GUI, time and stored preferences live here.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public static class Engine
    {
        internal static readonly List<GameObject> objects = new List<GameObject>();
        static readonly HashSet<MonoBehaviour> started = new HashSet<MonoBehaviour>();
        static readonly List<(MonoBehaviour owner, IEnumerator routine, float until)> coroutines = new List<(MonoBehaviour, IEnumerator, float)>();
        static HashSet<(Collider, Collider)> touching = new HashSet<(Collider, Collider)>();

        public static IEnumerable<GameObject> Objects => objects;

        // Empties the scene and sets time, input, GUI, sound and preferences back to a fresh start.
        public static void Reset()
        {
            objects.Clear();
            started.Clear();
            coroutines.Clear();
            touching.Clear();
            Time.time = 0;
            Time.timeScale = 1;
            AudioListener.pause = false;
            PlayerPrefs.values.Clear();
            Input.touches.Clear();
            Input.keys.Clear();
            Input.click = null;
            GUI.drawn.Clear();
        }

        public static void Frame()
        {
            // Every frame is a fixed step of 1/60 s times timeScale. Unity instead sets deltaTime
            // to the real time the last frame took. A timeScale of 0 stops time here, and with it
            // every coroutine wait.
            Time.deltaTime = Time.timeScale / 60f;
            Time.time += Time.deltaTime;
            List<MonoBehaviour> fresh = Live(true).Where(started.Add).ToList();
            foreach (MonoBehaviour b in fresh) Call(b, "Awake");
            foreach (MonoBehaviour b in fresh) if (Call(b, "Start") is IEnumerator routine) Step(b, routine);
            Overlaps();
            foreach (MonoBehaviour b in Live()) Call(b, "Update");
            var due = coroutines.Where(c => c.until <= Time.time).ToList();
            coroutines.RemoveAll(due.Contains);
            foreach (var c in due) if (c.owner.gameObject.live) Step(c.owner, c.routine);
            foreach (MonoBehaviour b in Live()) Call(b, "LateUpdate");
            foreach (MonoBehaviour b in Live()) if (b.camera != null) Call(b, "OnPreCull");
            GUI.drawn.Clear();
            foreach (MonoBehaviour b in Live()) Call(b, "OnGUI");
            objects.RemoveAll(o => o.destroyed);
            Input.keys.Clear();
            Input.click = null;
        }

        // A behaviour made during the frame waits for its Start in the next one.
        static List<MonoBehaviour> Live(bool fresh = false) =>
            objects.Where(o => o.live).SelectMany(o => o.components.OfType<MonoBehaviour>()).Where(b => fresh || started.Contains(b)).ToList();

        // The scripts' messages are found by name, as Unity finds them.
        static object Call(MonoBehaviour b, string message, params object[] args) =>
            b.gameObject.live ? b.GetType().GetMethod(message)?.Invoke(b, args) : null;

        static void Step(MonoBehaviour owner, IEnumerator routine)
        {
            if (routine.MoveNext()) coroutines.Add((owner, routine, Time.time + (routine.Current is WaitForSeconds w ? w.seconds : 0)));
        }

        static void Overlaps()
        {
            var colliders = objects.Where(o => o.live).SelectMany(o => o.components.OfType<Collider>()).ToList();
            var now = new HashSet<(Collider, Collider)>();
            for (int i = 0; i < colliders.Count; i++)
                for (int j = i + 1; j < colliders.Count; j++)
                {
                    Collider a = colliders[i], b = colliders[j];
                    if (!a.gameObject.live || !b.gameObject.live || Vector3.Distance(a.transform.position, b.transform.position) >= a.radius + b.radius) continue;
                    if (a.isTrigger || b.isTrigger)
                    {
                        now.Add((a, b));
                        if (!touching.Contains((a, b))) Send(a, b, "OnTriggerEnter", true);
                        Send(a, b, "OnTriggerStay", true);
                    }
                    else Send(a, b, "OnCollisionStay", false);
                }
            // Only enter and stay messages are sent, with no OnTriggerExit or OnCollisionEnter,
            // and neither side needs a Rigidbody. Unity sends exit and enter messages as well, and
            // needs a Rigidbody for any of them.
            touching = now;
        }

        // Tells each side of an overlapping pair of the other: its Collider, or for a collision a Collision.
        static void Send(Collider a, Collider b, string message, bool trigger)
        {
            foreach ((Collider self, Collider other) in new[] { (a, b), (b, a) })
                foreach (MonoBehaviour m in self.gameObject.components.OfType<MonoBehaviour>().ToList())
                    Call(m, message, trigger ? other : new Collision { transform = other.transform });
        }
    }

    public static class Time
    {
        public static float deltaTime { get; internal set; }
        public static float time { get; internal set; }
        public static float timeScale = 1;
    }

    public static class Screen
    {
        /// <summary>
        /// The screen is a fixed 1024 by 768, where Unity reports the real window size.
        /// </summary>
        public static int width => 1024;
        public static int height => 768;
    }

    public struct Touch
    {
        public Vector2 position;
        public int tapCount;
    }

    // The host sets keys and a GUI click (origin top left) for the next frame, and fingers held
    // at screen points (origin bottom left).
    public static class Input
    {
        public static readonly HashSet<string> keys = new HashSet<string>();
        public static Vector2? click;
        public static readonly List<Touch> touches = new List<Touch>();
        public static bool GetKeyDown(string name) => keys.Contains(name);
        public static int touchCount => touches.Count;
        public static Touch GetTouch(int index) => touches[index];
    }

    public class GUIStyle
    {
        public string name = "";
        public int fontSize;
    }

    // Records what it draws for the frame; a button answers that frame's click inside its rect.
    public static class GUI
    {
        public static readonly List<(string kind, Rect rect, string text, string style)> drawn = new List<(string, Rect, string, string)>();
        public static void Box(Rect rect, string text, GUIStyle style) => drawn.Add(("Box", rect, text, style.name));
        public static void Label(Rect rect, string text, GUIStyle style) => drawn.Add(("Label", rect, text, style.name));
        public static bool Button(Rect rect, string text, GUIStyle style)
        {
            drawn.Add(("Button", rect, text, style.name));
            return Input.click is Vector2 p && rect.Contains(p);
        }
    }

    public static class PlayerPrefs
    {
        internal static readonly Dictionary<string, int> values = new Dictionary<string, int>();
        public static bool HasKey(string key) => values.ContainsKey(key);
        public static int GetInt(string key) => values.GetValueOrDefault(key);
        public static void SetInt(string key, int value) => values[key] = value;
        /// <summary>
        /// Save stores nothing: values live only in memory and are cleared by Engine.Reset, whereas
        /// Unity writes them to storage.
        /// </summary>
        public static void Save() { }
    }

    public static class Debug
    {
        public static void Log(object message) => Console.WriteLine(message);
    }

    public static class Application
    {
        public static int targetFrameRate;
    }

    public class WaitForSeconds
    {
        public readonly float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }

    public class AddComponentMenu : Attribute
    {
        public AddComponentMenu(string menuName) { }
    }
}
