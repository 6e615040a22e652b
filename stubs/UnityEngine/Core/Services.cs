// Stand-in for the engine's (UnityEngine) services: Time, Input (set by the host), Debug, Application, Resources,
// LayerMask, scene loading (UnityEngine.SceneManagement), UnityEvent (UnityEngine.Events) and the inspector attributes.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace UnityEngine
{
    public static partial class Time
    {
        public static float time { get; private set; }
        public static float deltaTime { get; private set; }
        public static float unscaledTime { get; private set; }
        public static float unscaledDeltaTime { get; private set; }
        public static float fixedDeltaTime { get; set; } = 0.02f;
        public static float timeScale { get; set; } = 1f;
        public static int frameCount { get; private set; }
        /// <summary>
        /// Follows only the time the host feeds to Advance, not the real clock as in Unity.
        /// </summary>
        public static float realtimeSinceStartup { get { return unscaledTime; } }
        internal static float levelLoadTime;
        public static float timeSinceLevelLoad { get { return time - levelLoadTime; } }

        internal static void Advance(float dt)
        {
            unscaledDeltaTime = dt;
            unscaledTime += dt;
            deltaTime = dt * timeScale;
            time += deltaTime;
            frameCount++;
        }
    }

    public enum KeyCode
    {
        None = 0, Backspace = 8, Tab = 9, Return = 13, Escape = 27, Space = 32,
        Alpha0 = 48, Alpha1, Alpha2, Alpha3, Alpha4, Alpha5, Alpha6, Alpha7, Alpha8, Alpha9,
        A = 97, B, C, D, E, F, G, H, I, J, K, L, M, N, O, P, Q, R, S, T, U, V, W, X, Y, Z,
        UpArrow = 273, DownArrow, RightArrow, LeftArrow,
        RightShift = 303, LeftShift, RightControl, LeftControl, RightAlt, LeftAlt,
        Mouse0 = 323, Mouse1, Mouse2
    }

    // The host presses and releases keys and buttons and moves the mouse; "down" and "up" last one frame.
    public static partial class Input
    {
        static readonly HashSet<KeyCode> held = new HashSet<KeyCode>(), before = new HashSet<KeyCode>(), now = new HashSet<KeyCode>();
        static Vector3 lastMouse;
        public static Vector3 mousePosition { get; set; }
        static Vector3 mouseDelta;

        public static void SetKey(KeyCode key, bool down) { if (down) held.Add(key); else held.Remove(key); }
        public static void SetMouseButton(int button, bool down) { SetKey(KeyCode.Mouse0 + button, down); }

        internal static void BeginFrame()
        {
            before.Clear();
            before.UnionWith(now);
            now.Clear();
            now.UnionWith(held);
            mouseDelta = mousePosition - lastMouse;
            lastMouse = mousePosition;
        }

        public static bool GetKey(KeyCode key) { return now.Contains(key); }
        public static bool GetKeyDown(KeyCode key) { return now.Contains(key) && !before.Contains(key); }
        public static bool GetKeyUp(KeyCode key) { return !now.Contains(key) && before.Contains(key); }
        public static bool GetKey(string key) { return GetKey(Parse(key)); }
        public static bool GetKeyDown(string key) { return GetKeyDown(Parse(key)); }
        /// <summary>
        /// An unknown key name maps to KeyCode.None, so the query gives false; Unity throws an
        /// ArgumentException for an unknown key name.
        /// </summary>
        static KeyCode Parse(string key) { KeyCode k; return Enum.TryParse(key.Replace(" ", ""), true, out k) ? k : KeyCode.None; }
        public static bool GetMouseButton(int b) { return GetKey(KeyCode.Mouse0 + b); }
        public static bool GetMouseButtonDown(int b) { return GetKeyDown(KeyCode.Mouse0 + b); }
        public static bool GetMouseButtonUp(int b) { return GetKeyUp(KeyCode.Mouse0 + b); }
        public static bool anyKey { get { return now.Count > 0; } }
        public static bool anyKeyDown { get { return now.Any(k => !before.Contains(k)); } }

        public static float GetAxis(string axis)
        {
            switch (axis)
            {
                case "Horizontal": return (GetKey(KeyCode.D) || GetKey(KeyCode.RightArrow) ? 1 : 0) - (GetKey(KeyCode.A) || GetKey(KeyCode.LeftArrow) ? 1 : 0);
                case "Vertical": return (GetKey(KeyCode.W) || GetKey(KeyCode.UpArrow) ? 1 : 0) - (GetKey(KeyCode.S) || GetKey(KeyCode.DownArrow) ? 1 : 0);
                case "Mouse X": return mouseDelta.x * 0.1f;
                case "Mouse Y": return mouseDelta.y * 0.1f;
                // Axis names other than these four give 0; Unity throws an ArgumentException for
                // an axis not set up in the input manager.
                default: return 0;
            }
        }
        /// <summary>
        /// GetAxis already gives the raw -1, 0 or 1 for the keyboard axes with no smoothing, so
        /// both calls return the same value; in Unity only GetAxisRaw skips the smoothing.
        /// </summary>
        public static float GetAxisRaw(string axis) { return GetAxis(axis); }
    }

    public static partial class Debug
    {
        public static void Log(object message) { EngineHost.Log("Debug.Log: " + message); }
        public static void Log(object message, Object context) { Log(message); }
        public static void LogWarning(object message) { EngineHost.Log("Debug.LogWarning: " + message); }
        public static void LogWarning(object message, Object context) { LogWarning(message); }
        public static void LogError(object message) { EngineHost.Log("Debug.LogError: " + message); }
        public static void LogError(object message, Object context) { LogError(message); }
        public static void LogException(Exception e)
        {
            string at = e.StackTrace == null ? "" : (e.StackTrace.Split('\n').FirstOrDefault(l => l.Contains(" in /")) ?? e.StackTrace.Split('\n')[0]).Trim();
            EngineHost.Log("Debug.LogException: " + e.GetType().Name + ": " + e.Message + " " + at);
        }
        public static void DrawLine(Vector3 a, Vector3 b, Color c = default(Color)) { }
        public static void DrawRay(Vector3 a, Vector3 d, Color c = default(Color)) { }
    }

    public enum RuntimePlatform { WindowsPlayer, OSXPlayer, LinuxPlayer, WindowsEditor, OSXEditor, LinuxEditor }

    public static partial class Application
    {
        static string persistent;
        // The editor keeps data under Assets/; the host points this at the project's Assets folder.
        public static string dataPath { get; set; } = Path.Combine(Directory.GetCurrentDirectory(), "Assets");
        public static string persistentDataPath
        {
            get
            {
                // Unless the host sets it, this is always a folder under the system temp path, not
                // Unity's usual per-platform location.
                if (persistent == null) persistent = Path.Combine(Path.GetTempPath(), "game-persistent");
                Directory.CreateDirectory(persistent);
                return persistent;
            }
            set { persistent = value; }
        }
        public static bool isPlaying { get { return true; } }
        public static bool isEditor { get { return false; } }
        /// <summary>
        /// Fixed to LinuxPlayer, whatever system the code runs on.
        /// </summary>
        public static RuntimePlatform platform { get { return RuntimePlatform.LinuxPlayer; } }
        public static string loadedLevelName { get { return SceneManagement.SceneManager.GetActiveScene().name; } }
        public static int loadedLevel { get { return SceneManagement.SceneManager.GetActiveScene().buildIndex; } }
        public static void LoadLevel(string name) { SceneManagement.SceneManager.LoadScene(name); }
        public static void Quit() { EngineHost.QuitRequested = true; }
    }

    public static partial class Resources
    {
        static readonly Dictionary<string, Object> registered = new Dictionary<string, Object>();
        public static void Register(string path, Object asset) { registered[path] = asset; }
        /// <summary>
        /// Only assets given to Register are found; nothing is read from Resources folders, so any
        /// other path gives null.
        /// </summary>
        public static Object Load(string path) { Object o; return registered.TryGetValue(path, out o) ? o : null; }
        public static T Load<T>(string path) where T : Object { return Load(path) as T; }
        public static Object Load(string path, Type type) { Object o = Load(path); return type.IsInstanceOfType(o) ? o : null; }
    }

    [Serializable]
    public partial struct LayerMask
    {
        static readonly List<string> names = new List<string> { "Default", "TransparentFX", "Ignore Raycast", "", "Water", "UI" };
        public int value;
        public static implicit operator int(LayerMask m) { return m.value; }
        public static implicit operator LayerMask(int v) { return new LayerMask { value = v }; }
        public static int NameToLayer(string name)
        {
            if (string.IsNullOrEmpty(name)) return -1;
            // An unknown name is appended as a new layer and gets an index, which also feeds
            // GetMask; Unity returns -1 for a layer name that is not defined.
            if (!names.Contains(name)) names.Add(name);
            return names.IndexOf(name);
        }
        public static string LayerToName(int layer) { return layer >= 0 && layer < names.Count ? names[layer] : ""; }
        public static int GetMask(params string[] layers) { return layers.Aggregate(0, (m, n) => m | 1 << NameToLayer(n)); }
    }

    [AttributeUsage(AttributeTargets.Field)] public partial class SerializeField : Attribute { }
    [AttributeUsage(AttributeTargets.Field)] public partial class HideInInspector : Attribute { }
    public partial class HeaderAttribute : Attribute { public readonly string header; public HeaderAttribute(string header) { this.header = header; } }
    public partial class RangeAttribute : Attribute { public readonly float min, max; public RangeAttribute(float min, float max) { this.min = min; this.max = max; } }
    public partial class TooltipAttribute : Attribute { public TooltipAttribute(string tooltip) { } }
    public partial class SpaceAttribute : Attribute { public SpaceAttribute() { } public SpaceAttribute(float height) { } }
    public partial class TextAreaAttribute : Attribute { public TextAreaAttribute() { } public TextAreaAttribute(int minLines, int maxLines) { } }
    public partial class MultilineAttribute : Attribute { public MultilineAttribute() { } public MultilineAttribute(int lines) { } }
    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public partial class RequireComponent : Attribute
    {
        public readonly Type[] types;
        public RequireComponent(Type type) { types = new[] { type }; }
        public RequireComponent(Type a, Type b) { types = new[] { a, b }; }
    }
    public partial class AddComponentMenu : Attribute { public AddComponentMenu(string menuName) { } }
    public partial class ExecuteInEditMode : Attribute { }
    public partial class DisallowMultipleComponent : Attribute { }
    public partial class ContextMenu : Attribute { public ContextMenu(string name) { } }
}

namespace UnityEngine.SceneManagement
{
    public enum LoadSceneMode { Single, Additive }

    public partial struct Scene
    {
        public string name { get; internal set; }
        public int buildIndex { get; internal set; }
        public bool isLoaded { get { return name != null; } }
    }

    public static partial class SceneManager
    {
        static Scene active = new Scene { name = "", buildIndex = -1 };
        static readonly List<string> built = new List<string>();
        public static event Events.UnityAction<Scene, LoadSceneMode> sceneLoaded;

        public static Scene GetActiveScene() { return active; }
        // Loads at the end of the frame, as the engine does.
        public static void LoadScene(string name) { EngineHost.PendingScene = name; }
        internal static void SetActive(string name)
        {
            // buildIndex is the order in which scene names were first made active, not a position
            // in the build settings.
            if (!built.Contains(name)) built.Add(name);
            active = new Scene { name = name, buildIndex = built.IndexOf(name) };
        }
        internal static void RaiseLoaded() { if (sceneLoaded != null) sceneLoaded(active, LoadSceneMode.Single); }
    }
}

namespace UnityEngine.Events
{
    public delegate void UnityAction();
    public delegate void UnityAction<T0>(T0 arg0);
    public delegate void UnityAction<T0, T1>(T0 arg0, T1 arg1);
    public delegate void UnityAction<T0, T1, T2>(T0 arg0, T1 arg1, T2 arg2);

    [Serializable]
    public abstract partial class UnityEventBase
    {
        protected readonly List<Delegate> listeners = new List<Delegate>();
        public void RemoveAllListeners() { listeners.Clear(); }
        /// <summary>
        /// Always 0, since the stub holds no listeners set in the inspector.
        /// </summary>
        public int GetPersistentEventCount() { return 0; }
    }

    [Serializable]
    public partial class UnityEvent : UnityEventBase
    {
        public void AddListener(UnityAction call) { listeners.Add(call); }
        public void RemoveListener(UnityAction call) { listeners.Remove(call); }
        public void Invoke() { foreach (UnityAction d in listeners.Cast<UnityAction>().ToList()) d(); }
    }

    [Serializable]
    public partial class UnityEvent<T0> : UnityEventBase
    {
        public void AddListener(UnityAction<T0> call) { listeners.Add(call); }
        public void RemoveListener(UnityAction<T0> call) { listeners.Remove(call); }
        public void Invoke(T0 arg0) { foreach (UnityAction<T0> d in listeners.Cast<UnityAction<T0>>().ToList()) d(arg0); }
    }

    [Serializable]
    public partial class UnityEvent<T0, T1> : UnityEventBase
    {
        public void AddListener(UnityAction<T0, T1> call) { listeners.Add(call); }
        public void RemoveListener(UnityAction<T0, T1> call) { listeners.Remove(call); }
        public void Invoke(T0 arg0, T1 arg1) { foreach (UnityAction<T0, T1> d in listeners.Cast<UnityAction<T0, T1>>().ToList()) d(arg0, arg1); }
    }
}
