// Stand-in for the Unity engine's player loop. Engine is the stand-in's own class: Step runs one frame,
// in Unity's order, for the objects of the loaded scene; messages are found by name, as Unity does.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    /// <summary>
    /// Step advances time, then delivers Start, catch-up FixedUpdates, Update, due coroutines and
    /// repeats, and OnGUI. Only at its end does it clear key presses, destroy queued objects and
    /// carry out a pending scene load. An exception in a message is logged, and the frame goes on.
    /// </summary>
    public static class Engine
    {
        internal static List<GameObject> objects = new List<GameObject>();
        internal static List<GameObject> doomed = new List<GameObject>();
        internal static List<(MonoBehaviour owner, IEnumerator routine, float at)> routines = new();
        internal static List<(MonoBehaviour owner, string method, float at, float rate)> repeats = new();
        internal static string scene, pendingScene;
        internal static bool building;
        static int frame, fixedSteps;
        static readonly Dictionary<(Type, string), MethodInfo> methods = new();

        public static void Step()
        {
            // Time advances by exactly deltaTime each frame, so frame 60 has time 1; Unity
            // measures each real frame's length instead.
            Time.time = ++frame * Time.deltaTime;
            Each("Start", true);
            while ((fixedSteps + 1) * Time.fixedDeltaTime <= Time.time + 1e-4f)
            {
                fixedSteps++;
                Each("FixedUpdate");
            }
            Each("Update");
            foreach (var r in routines.ToList())
            {
                if (!r.owner || !r.owner.gameObject.activeInHierarchy) routines.Remove(r);
                else if (Time.time >= r.at - 1e-4f)
                {
                    routines.Remove(r);
                    Run(r.owner, r.routine);
                }
            }
            for (int i = 0; i < repeats.Count; i++)
            {
                var r = repeats[i];
                if (!r.owner) repeats.RemoveAt(i--);
                else if (Time.time >= r.at - 1e-4f)
                {
                    repeats[i] = (r.owner, r.method, r.at + r.rate, r.rate);
                    Call(r.owner, r.method);
                }
            }
            GUI.drawn.Clear();
            Each("OnGUI");
            Input.EndFrame();
            foreach (GameObject g in doomed.ToList()) Kill(g);
            doomed.Clear();
            if (pendingScene != null) Load();
        }

        // Behaviours that are enabled on active objects when the phase begins; Start only for those that haven't had it.
        static void Each(string message, bool starting = false)
        {
            var list = objects.Where(g => g.activeInHierarchy).SelectMany(g => g.components.OfType<Behaviour>())
                .Where(b => b.enabled && b.started != starting).ToList();
            foreach (Behaviour b in list)
                if (b.enabled && b.gameObject.activeInHierarchy)
                {
                    b.started = true;
                    Call(b, message);
                }
        }

        internal static void Call(Behaviour b, string message)
        {
            var key = (b.GetType(), message);
            if (!methods.TryGetValue(key, out MethodInfo m))
                methods[key] = m = b.GetType().GetMethod(message, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null);
            try { m?.Invoke(b, null); }
            catch (TargetInvocationException e) { Report(e.InnerException); }
        }

        static void Report(Exception e) => Debug.LogError(e.GetType().Name + ": " + e.Message + " " + e.StackTrace?.Split('\n')[0].Trim());

        // A coroutine runs to its next yield; null waits a frame, WaitForSeconds game time.
        internal static void Run(MonoBehaviour owner, IEnumerator routine)
        {
            try
            {
                // Any yielded value other than WaitForSeconds, a nested coroutine included, waits
                // one frame here; Unity would wait for that coroutine to finish.
                if (routine.MoveNext())
                    routines.Add((owner, routine, Time.time + (routine.Current is WaitForSeconds w ? w.seconds : Time.deltaTime / 2)));
            }
            catch (Exception e) { Report(e); }
        }

        internal static IEnumerable<GameObject> Tree(GameObject g) =>
            g.transform.Cast<Transform>().SelectMany(t => Tree(t.gameObject)).Prepend(g);

        internal static void Wake(GameObject g)
        {
            foreach (Behaviour b in Tree(g).Where(x => x.activeInHierarchy).SelectMany(x => x.components.OfType<Behaviour>()).ToList())
                if (b.gameObject.activeInHierarchy) Wake(b);
        }

        internal static void Wake(Behaviour b)
        {
            if (!b.awoken)
            {
                b.awoken = true;
                Call(b, "Awake");
            }
            if (b.enabled && !b.enabledCalled) Enable(b);
        }

        internal static void Sleep(GameObject g)
        {
            foreach (Behaviour b in Tree(g).SelectMany(x => x.components.OfType<Behaviour>()).ToList()) Disable(b);
        }

        internal static void Enable(Behaviour b)
        {
            b.enabledCalled = true;
            Call(b, "OnEnable");
        }

        // OnDisable comes only where OnEnable came.
        internal static void Disable(Behaviour b)
        {
            if (!b.enabledCalled) return;
            b.enabledCalled = false;
            Call(b, "OnDisable");
        }

        static void Kill(GameObject g)
        {
            if (g.destroyed) return;
            var tree = Tree(g).ToList();
            foreach (Behaviour b in tree.SelectMany(x => x.components.OfType<Behaviour>()).ToList())
            {
                Disable(b);
                if (b.awoken) Call(b, "OnDestroy");
            }
            if (g.transform.parent != null) g.transform.SetParent(null);
            foreach (GameObject x in tree)
            {
                x.destroyed = true;
                objects.Remove(x);
            }
        }

        // The loaded scene's objects go, the builder that the host registered builds the next one, then it wakes.
        static void Load()
        {
            foreach (GameObject g in objects.Where(g => g.transform.parent == null).ToList()) Kill(g);
            scene = pendingScene;
            pendingScene = null;
            building = true;
            SceneManagement.SceneManager.builders[scene]();
            // As in Mirror, a scene object with a NetworkIdentity waits inactive until the server spawns it.
            foreach (GameObject g in objects.Where(g => g.GetComponent<Mirror.NetworkIdentity>() != null)) g.active = false;
            building = false;
            foreach (GameObject g in objects.Where(g => g.transform.parent == null).ToList()) Wake(g);
        }
    }

    public static class Time
    {
        public static float time, deltaTime = 1f / 60, fixedDeltaTime = 0.02f;
    }

    public class WaitForSeconds
    {
        internal float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }

    /// <summary>
    /// Only these five keys exist, unlike Unity's full KeyCode set, so a key command naming any
    /// other key fails to parse.
    /// </summary>
    public enum KeyCode { Tab, R, Alpha1, Alpha2, Mouse0 }

    public static class Input
    {
        static readonly Dictionary<string, float> axes = new Dictionary<string, float>();
        static readonly HashSet<KeyCode> pressed = new HashSet<KeyCode>();

        public static float GetAxis(string axisName) => axes.TryGetValue(axisName, out float v) ? v : 0;
        public static bool GetKeyDown(KeyCode key) => pressed.Contains(key);

        // Stand-in only: the host holds an axis until told otherwise, and presses a key for one frame.
        public static void Hold(string axisName, float value) => axes[axisName] = value;
        public static void Press(KeyCode key) => pressed.Add(key);
        internal static void EndFrame() => pressed.Clear();
    }

    public enum CursorLockMode { None, Locked }

    public static class Cursor
    {
        public static CursorLockMode lockState;
        public static bool visible = true;
    }

    public static class Debug
    {
        public static void Log(object message) => Console.WriteLine("Log: " + message);
        public static void LogWarning(object message) => Console.WriteLine("Warning: " + message);
        public static void LogError(object message) => Console.WriteLine("Error: " + message);
    }

    public static class Application
    {
        // Stand-in only: set by Quit; the host's run ends on it.
        public static bool quitRequested;
        public static void Quit() => quitRequested = true;
    }

    // From a fixed seed, so that the same commands give the same run.
    public static class Random
    {
        static readonly System.Random random = new System.Random(1);
        public static int Range(int minInclusive, int maxExclusive) => maxExclusive > minInclusive ? random.Next(minInclusive, maxExclusive) : minInclusive;
        public static float Range(float minInclusive, float maxInclusive) => minInclusive + (maxInclusive - minInclusive) * random.Next(0x1000001) / 0x1000000;
    }

    public static class GUI
    {
        public static Color color = Color.white;
        // Stand-in only: what the last OnGUI drew, for the host to show.
        public static List<(Color color, Rect position)> drawn = new();
        public static void DrawTexture(Rect position, Texture2D image) => drawn.Add((color, position));
    }

    public struct Rect
    {
        public float x, y, width, height;
        public Rect(float x, float y, float width, float height) { this.x = x; this.y = y; this.width = width; this.height = height; }
        public override string ToString() => $"(x:{x:F2}, y:{y:F2}, width:{width:F2}, height:{height:F2})";
    }

    public static class Screen
    {
        /// <summary>
        /// A fixed size, unlike Unity, which reports the real window or screen.
        /// </summary>
        public static int width = 1920, height = 1080;
    }

    public class Texture2D : Object { public static Texture2D whiteTexture = new Texture2D { name = "white" }; }
    public class Sprite : Object { }

    public class Camera : Behaviour
    {
        public float fieldOfView = 60;
        public static Camera main => Object.FindObjectsOfType<Camera>().FirstOrDefault(c => c.enabled && c.CompareTag("MainCamera"));
    }

    [Flags]
    public enum RigidbodyConstraints { FreezePosition = 14, FreezeAll = 126 }

    /// <summary>
    /// This Rigidbody only holds its constraints; unlike Unity's physics, nothing here moves the
    /// object.
    /// </summary>
    public class Rigidbody : Component { public RigidbodyConstraints constraints; }

    // Reads the layer names from the project's ProjectSettings/TagManager.asset.
    public struct LayerMask
    {
        static List<string> layers;

        public static int NameToLayer(string layerName) => Layers().IndexOf(layerName);
        public static string LayerToName(int layer) => layer >= 0 && layer < Layers().Count ? Layers()[layer] : "";

        static List<string> Layers()
        {
            if (layers != null) return layers;
            var dir = new System.IO.DirectoryInfo(AppContext.BaseDirectory);
            while (!System.IO.File.Exists(System.IO.Path.Combine(dir.FullName, "ProjectSettings", "TagManager.asset"))) dir = dir.Parent;
            return layers = System.IO.File.ReadAllLines(System.IO.Path.Combine(dir.FullName, "ProjectSettings", "TagManager.asset"))
                .SkipWhile(l => l.Trim() != "layers:").Skip(1).TakeWhile(l => l.StartsWith("  -")).Select(l => l.Substring(3).Trim()).ToList();
        }
    }
}

namespace UnityEngine.SceneManagement
{
    public static class SceneManager
    {
        // Stand-in only: the host registers a builder for each scene by its name.
        public static Dictionary<string, Action> builders = new Dictionary<string, Action>();

        public static void LoadScene(string sceneName)
        {
            if (builders.ContainsKey(sceneName)) Engine.pendingScene = sceneName;
            else Debug.LogError("Scene '" + sceneName + "' couldn't be loaded because it has not been added to the build settings.");
        }
    }
}
