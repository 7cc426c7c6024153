// Stand-in for the Unity engine: the frame loop, scenes, time, input, the platform and saved
// settings. Own code, not Unity's. The host (example/) registers the scene builders, feeds input
// and calls Engine.Step once a frame.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.InteropServices;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    /// <summary>
    /// The host's side of the stand-in: one frame is one physics step of 0.02 s.
    /// </summary>
    public static class Engine
    {
        internal sealed class SceneData
        {
            public string name;
            public bool loaded;
        }

        internal static readonly List<GameObject> objects = new List<GameObject>();
        internal static readonly List<Behaviour> behaviours = new List<Behaviour>();
        internal static readonly List<Collider2D> colliders = new List<Collider2D>();
        internal static readonly List<Coroutine> routines = new List<Coroutine>();
        internal static readonly List<SceneData> scenes = new List<SceneData>();
        static readonly List<(Object obj, double due)> doomed = new List<(Object, double)>();
        static readonly List<(string name, bool load)> pendingScenes = new List<(string, bool)>();
        static readonly Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo>();
        static SceneData building;

        internal static long frame;
        internal static double now;

        /// <summary>
        /// A builder per scene name: it makes the scene's objects, which get Awake when it returns.
        /// </summary>
        public static readonly Dictionary<string, Action> Builders = new Dictionary<string, Action>();
        public static event Action<string, bool> SceneChanged;
        public static event Action<TextMesh> TextChanged;
        public static bool QuitRequested { get; internal set; }
        /// <summary>
        /// Exceptions thrown by scripts; like Unity, the frame goes on after one.
        /// </summary>
        public static readonly List<Exception> Errors = new List<Exception>();

        internal static SceneData NewObjectScene => building ?? scenes.FirstOrDefault();

        public static void Reset()
        {
            objects.Clear(); behaviours.Clear(); colliders.Clear(); routines.Clear(); scenes.Clear();
            doomed.Clear(); pendingScenes.Clear(); Builders.Clear(); Errors.Clear();
            SceneChanged = null; TextChanged = null;
            building = null; frame = 0; now = 0; QuitRequested = false;
            Input.Reset();
            Physics2D.overlaps.Clear();
            PlayerPrefs.Reload();
            Application.platform = Application.SystemPlatform;
        }

        /// <summary>
        /// Triggers, fixed-step coroutines, input, Start, Update, other coroutines, async scene
        /// loads and unloads, then due destroys.
        /// </summary>
        public static void Step()
        {
            frame++;
            now = frame * 0.02;
            Physics2D.Triggers();
            RunRoutines(true);
            Input.NextFrame();
            bool more = true;
            while (more)
            {
                more = false;
                foreach (Behaviour b in behaviours.ToList())
                {
                    if (b.awoken && !b.started && b.running) { b.started = more = true; b.Start(); }
                }
            }
            foreach (Behaviour b in behaviours.ToList())
            {
                if (b.started && b.running) { b.Update(); }
            }
            RunRoutines(false);
            foreach (var (name, load) in pendingScenes.ToList())
            {
                pendingScenes.RemoveAt(0);
                if (load) { Load(name); } else { Unload(name); }
            }
            foreach (var entry in doomed.Where(d => d.due <= now + 1e-6).ToList())
            {
                doomed.Remove(entry);
                DestroyNow(entry.obj);
            }
        }

        internal static void Queue(string name, bool load) => pendingScenes.Add((name, load));

        internal static void Load(string name)
        {
            var scene = new SceneData { name = name };
            scenes.Add(scene);
            building = scene;
            try { Builders[name](); }
            finally { building = null; }
            scene.loaded = true;
            foreach (GameObject g in objects.Where(g => g.scene == scene && g.transform.parentT is null).ToList())
            {
                AwakeTree(g);
            }
            SceneChanged?.Invoke(name, true);
        }

        internal static void Unload(string name)
        {
            SceneData scene = scenes.FirstOrDefault(s => s.name == name);
            if (scene == null) { return; }
            foreach (GameObject g in objects.Where(g => g.scene == scene && g.transform.parentT is null).ToList())
            {
                DestroyNow(g);
            }
            scenes.Remove(scene);
            SceneChanged?.Invoke(name, false);
        }

        internal static void Changed(TextMesh text) => TextChanged?.Invoke(text);

        /// <summary>
        /// Awake for the scripts of a live, active object and its children that have not had it.
        /// </summary>
        internal static void AwakeTree(GameObject g)
        {
            if (!g.live || !g.activeInHierarchy) { return; }
            foreach (Behaviour b in g.components.OfType<Behaviour>().ToList())
            {
                if (!b.awoken && !b.destroyed) { b.awoken = true; b.Awake(); }
            }
            foreach (Transform child in g.transform.children.ToList()) { AwakeTree(child.gameObject); }
        }

        internal static void StopCoroutines(GameObject g)
        {
            foreach (Coroutine c in routines.Where(c => c.owner.transform == g.transform || IsBelow(c.owner.transform, g.transform)))
            {
                c.stopped = true;
            }
        }

        static bool IsBelow(Transform t, Transform ancestor)
        {
            for (Transform p = t.parentT; !(p is null); p = p.parentT)
            {
                if (p == ancestor) { return true; }
            }
            return false;
        }

        internal static void Destroy(Object obj, double delay) => doomed.Add((obj, now + delay));

        static void DestroyNow(Object obj)
        {
            if (obj.destroyed) { return; }
            if (obj is GameObject g)
            {
                foreach (Transform child in g.transform.children.ToList()) { DestroyNow(child.gameObject); }
                g.destroyed = true;
                foreach (Component c in g.components) { Forget(c); }
                g.transform.parentT?.children.Remove(g.transform);
                objects.Remove(g);
            }
            else if (obj is Component c)
            {
                c.gameObject.components.Remove(c);
                Forget(c);
            }
            else { obj.destroyed = true; }
        }

        static void Forget(Component c)
        {
            c.destroyed = true;
            if (c is Behaviour b) { behaviours.Remove(b); }
            if (c is Collider2D col) { colliders.Remove(col); }
            foreach (Coroutine r in routines.Where(r => r.owner == (object)c)) { r.stopped = true; }
        }

        internal static Coroutine StartRoutine(MonoBehaviour owner, IEnumerator routine, string name)
        {
            var c = new Coroutine { owner = owner, routine = routine, name = name };
            routines.Add(c);
            Advance(c);
            return c;
        }

        static void Advance(Coroutine c)
        {
            bool more;
            try { more = c.routine.MoveNext(); }
            catch (Exception e) { Report(e); more = false; }
            if (!more) { c.stopped = true; return; }
            object wait = c.routine.Current;
            c.readyFrame = frame + 1;
            c.fixedStep = wait is WaitForFixedUpdate;
            c.readyTime = wait is WaitForSeconds w ? now + w.seconds : 0;
        }

        static void RunRoutines(bool fixedStep)
        {
            foreach (Coroutine c in routines.ToList())
            {
                if (!c.stopped && c.fixedStep == fixedStep && c.readyFrame <= frame && c.readyTime <= now + 1e-6)
                {
                    Advance(c);
                }
            }
            routines.RemoveAll(c => c.stopped);
        }

        internal static MethodInfo Method(Type type, string name)
        {
            if (methods.TryGetValue((type, name), out MethodInfo found)) { return found; }
            const BindingFlags flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
            for (Type t = type; t.Assembly != typeof(Engine).Assembly && found == null; t = t.BaseType)
            {
                found = t.GetMethods(flags).FirstOrDefault(m => m.Name == name && m.GetParameters().Length <= 1);
            }
            return methods[(type, name)] = found;
        }

        internal static object Invoke(object target, MethodInfo m, object value)
        {
            ParameterInfo[] parameters = m.GetParameters();
            object[] args = null;
            if (parameters.Length == 1)
            {
                Type type = parameters[0].ParameterType;
                args = new[] { value is IConvertible && !type.IsInstanceOfType(value) ? Convert.ChangeType(value, type) : value };
            }
            try { return m.Invoke(target, args); }
            catch (TargetInvocationException e) { Report(e.InnerException); return null; }
        }

        static void Report(Exception e)
        {
            Errors.Add(e);
            Console.Error.WriteLine("error: " + e);
        }

        internal static IEnumerable<FieldInfo> Fields(Type type)
        {
            const BindingFlags flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
            for (Type t = type; t != null && t != typeof(Component); t = t.BaseType)
            {
                foreach (FieldInfo f in t.GetFields(flags)) { yield return f; }
            }
        }
    }

    public static class Time
    {
        public static float time => (float)Engine.now;
        /// <summary>
        /// deltaTime is a fixed 0.02 in this stub, matching the 0.02 s that each Engine.Step adds
        /// to time; in Unity it is the measured length of the last frame, and only fixedDeltaTime
        /// defaults to 0.02.
        /// </summary>
        public static float deltaTime => 0.02f;
        public static float fixedDeltaTime => 0.02f;
    }

    public enum KeyCode
    {
        None, A, B, C, D, E, F, G, H, I, J, K, L, M, N, O, P, Q, R, S, T, U, V, W, X, Y, Z,
        Space, Escape, Return, UpArrow, DownArrow, LeftArrow, RightArrow, Mouse0, Mouse1, Mouse2,
        Joystick1Button0, Joystick1Button1, Joystick1Button2, Joystick1Button3, Joystick1Button4,
        Joystick1Button5, Joystick1Button6, Joystick1Button7, Joystick1Button8, Joystick1Button9,
        Joystick1Button10, Joystick1Button11, Joystick1Button12, Joystick1Button13, Joystick1Button14,
        Joystick1Button15, Joystick1Button16, Joystick1Button17, Joystick1Button18, Joystick1Button19
    }

    /// <summary>
    /// Fed by the host: keys, mouse buttons and pad buttons are KeyCodes, pad axes are named values.
    /// </summary>
    public static class Input
    {
        static readonly HashSet<KeyCode> held = new HashSet<KeyCode>();
        static HashSet<KeyCode> last = new HashSet<KeyCode>(), down = new HashSet<KeyCode>();
        static readonly Dictionary<string, float> axes = new Dictionary<string, float>();
        static bool padSeen;

        public static Vector3 mousePosition { get; set; }

        public static void SetKey(KeyCode key, bool held)
        {
            if (held) { Input.held.Add(key); } else { Input.held.Remove(key); }
            padSeen |= held && key >= KeyCode.Joystick1Button0;
        }

        public static void SetAxis(string axis, float value)
        {
            axes[axis] = value;
            padSeen = true;
        }

        internal static void NextFrame()
        {
            down = new HashSet<KeyCode>(held.Except(last));
            last = new HashSet<KeyCode>(held);
        }

        internal static void Reset()
        {
            held.Clear(); last.Clear(); down.Clear(); axes.Clear();
            padSeen = false;
            mousePosition = Vector3.zero;
        }

        public static bool GetKey(KeyCode key) => held.Contains(key);
        /// <summary>
        /// Names such as "joystick 1 button 5".
        /// </summary>
        public static bool GetKey(string name) => held.Contains(Enum.Parse<KeyCode>(name.Replace(" ", ""), true));
        public static bool GetKeyDown(KeyCode key) => down.Contains(key);
        public static bool GetMouseButton(int button) => held.Contains(KeyCode.Mouse0 + button);
        public static bool GetMouseButtonDown(int button) => down.Contains(KeyCode.Mouse0 + button);
        public static bool anyKey => held.Count > 0;
        public static bool anyKeyDown => down.Count > 0;
        /// <summary>
        /// An axis the host never set gives 0 in this stub, unlike Unity, which throws for an axis
        /// that is not set up.
        /// </summary>
        public static float GetAxis(string axis) => axes.TryGetValue(axis, out float v) ? v : 0;
        /// <summary>
        /// GetAxisRaw returns exactly what GetAxis does here, the host's value with no smoothing;
        /// in Unity, GetAxis smooths keyboard-driven axes and only GetAxisRaw gives the unsmoothed
        /// value.
        /// </summary>
        public static float GetAxisRaw(string axis) => GetAxis(axis);
        /// <summary>
        /// Unity lists each connected controller by its device name; this stub gives one fixed name
        /// once the host has fed any pad button or axis, and keeps giving it until Input.Reset.
        /// </summary>
        public static string[] GetJoystickNames() => padSeen ? new[] { "Gamepad" } : new string[0];
    }

    public enum RuntimePlatform { WindowsEditor, WindowsPlayer, LinuxEditor, LinuxPlayer, OSXEditor, OSXPlayer }

    public static class Application
    {
        internal static RuntimePlatform SystemPlatform =>
            RuntimeInformation.IsOSPlatform(OSPlatform.Windows) ? RuntimePlatform.WindowsPlayer :
            RuntimeInformation.IsOSPlatform(OSPlatform.OSX) ? RuntimePlatform.OSXPlayer : RuntimePlatform.LinuxPlayer;

        /// <summary>
        /// The platform can be set here, and it is only ever a Player value unless the host sets
        /// another; in Unity, Application.platform is read-only and reports the Editor values
        /// inside the editor.
        /// </summary>
        public static RuntimePlatform platform { get; set; } = SystemPlatform;

        public static void Quit() => Engine.QuitRequested = true;
    }

    public static class Cursor
    {
        public static bool visible { get; set; } = true;
    }

    /// <summary>
    /// Saved integers in a plain key=value file; the host may point path elsewhere.
    /// </summary>
    public static class PlayerPrefs
    {
        public static string path = Path.Combine(Path.GetTempPath(), "arena-shooter-prefs.txt");
        static Dictionary<string, int> values;

        static Dictionary<string, int> Values => values ??= File.Exists(path)
            ? File.ReadAllLines(path).Select(l => l.Split('=')).ToDictionary(p => p[0], p => int.Parse(p[1]))
            : new Dictionary<string, int>();

        internal static void Reload() => values = null;

        public static int GetInt(string key) => Values.TryGetValue(key, out int v) ? v : 0;
        public static bool HasKey(string key) => Values.ContainsKey(key);

        /// <summary>
        /// SetInt writes the whole file at once in this stub; Unity keeps the value in memory until
        /// PlayerPrefs.Save or quit.
        /// </summary>
        public static void SetInt(string key, int value)
        {
            Values[key] = value;
            Save();
        }

        public static void Save() => File.WriteAllLines(path, Values.Select(p => p.Key + "=" + p.Value));
    }
}

namespace UnityEngine.SceneManagement
{
    public enum LoadSceneMode { Single, Additive }

    public struct Scene
    {
        internal Engine.SceneData data;

        public string name => data?.name;
        public bool isLoaded => data != null && data.loaded;

        public GameObject[] GetRootGameObjects()
        {
            Engine.SceneData scene = data;
            return Engine.objects.Where(g => scene != null && g.scene == scene && g.transform.parentT is null).ToArray();
        }
    }

    /// <summary>
    /// Scenes come from the host's Engine.Builders; the async calls finish at the end of the frame.
    /// </summary>
    public static class SceneManager
    {
        public static Scene GetSceneByName(string name) => new Scene { data = Engine.scenes.FirstOrDefault(s => s.name == name) };

        /// <summary>
        /// LoadScene unloads the old scenes and builds the new one before returning in this stub,
        /// so its objects exist and have had Awake at once; Unity finishes LoadScene in the next
        /// frame.
        /// </summary>
        public static void LoadScene(string name, LoadSceneMode mode = LoadSceneMode.Single)
        {
            if (mode == LoadSceneMode.Single)
            {
                foreach (var scene in Engine.scenes.ToList()) { Engine.Unload(scene.name); }
            }
            Engine.Load(name);
        }

        /// <summary>
        /// The async calls return nothing here, while Unity's return an AsyncOperation; in this
        /// stub the queued loads and unloads run together at the end of Engine.Step.
        /// </summary>
        public static void LoadSceneAsync(string name, LoadSceneMode mode = LoadSceneMode.Single)
        {
            if (mode == LoadSceneMode.Single)
            {
                foreach (var scene in Engine.scenes) { Engine.Queue(scene.name, false); }
            }
            Engine.Queue(name, true);
        }

        public static void UnloadSceneAsync(string name) => Engine.Queue(name, false);
    }
}
