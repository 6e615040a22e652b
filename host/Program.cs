// The start: plays the engine's part (the player loop at a fixed step, input) and takes typed commands, one a line.
// It prints what a player would see and hear.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using TouchScript.Gestures;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public static class Program
{
    public static int Main(string[] args)
    {
        new GameHost(Console.Out).Run(Console.In, args.Length > 0 ? args[0] : Scenes.Boot);
        return 0;
    }
}

public class GameHost
{
    public const float Step = 1f / 30f;
    readonly TextWriter output;
    string lastState, lastItems = "", lastPages = "", lastCursor;

    public GameHost(TextWriter output, string saveFolder = null, string assets = null)
    {
        this.output = output;
        EngineHost.Reset();
        GameCore.instance = null;
        VariableManager.killRecord();
        GameStateManager.CurrentState = GameStateManager.GameState.LevelChanging;
        TouchController.OnInteractable = TouchController.DisInteractable = null;
        Application.dataPath = assets ?? FindAssets();
        Application.persistentDataPath = saveFolder ?? Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "game-save");
        EngineHost.Log = Print;
        EngineHost.SceneBuilder = SceneBuilder.Build;
        UnityEngine.SceneManagement.SceneManager.sceneLoaded += (scene, mode) => Print("scene loaded: " + scene.name);
        AudioSource.Started += (source, clip) => Print("sound: " + (clip == null ? source.name : clip.name));
        Text.TextChanged += t => Shown(t.gameObject, t.text);
        TextMesh.TextChanged += t => Shown(t.gameObject, t.text);
    }

    static string FindAssets()
    {
        for (DirectoryInfo d = new DirectoryInfo(AppContext.BaseDirectory); d != null; d = d.Parent)
            if (Directory.Exists(Path.Combine(d.FullName, "Assets", "8_Translations"))) return Path.Combine(d.FullName, "Assets");
        return Path.Combine(Directory.GetCurrentDirectory(), "Assets");
    }

    void Print(string line) { output.WriteLine(line); }
    void Shown(GameObject go, string text) { if (!string.IsNullOrWhiteSpace(text) && go.activeInHierarchy) Print("text: " + text.Replace("\n", " ")); }

    public void Run(TextReader input, string scene)
    {
        Load(scene);
        string line;
        while (!EngineHost.QuitRequested && (line = input.ReadLine()) != null)
            if (!Command(line.Trim())) break;
        if (EngineHost.QuitRequested) Print("quit");
    }

    public void Load(string scene)
    {
        UnityEngine.SceneManagement.SceneManager.LoadScene(scene);
        Frame();
    }

    public void Frame()
    {
        EngineHost.Tick(Step);
        Report();
    }

    public void Wait(float seconds)
    {
        for (float t = 0; t < seconds - 1e-4f && !EngineHost.QuitRequested; t += Step) Frame();
    }

    // Prints what changed that a player would notice: the game state, the items held, the pages collected.
    void Report()
    {
        string state = GameStateManager.CurrentState.ToString();
        if (state != lastState) Print("game state: " + (lastState = state));
        GameCore core = GameCore.instance;
        if (core == null) return;
        string items = string.Join(", ", core.itemManager.myItems.Where(i => i != null).Select(i => i.name));
        if (items != lastItems) Print("items: " + (lastItems = items));
        string pages = string.Join(", ", core.noteBookManager.labels.SelectMany(l => l.pages).Where(p => p != null).Select(p => p.name));
        if (pages != lastPages) Print("pages: " + (lastPages = pages));
        string cursor = core.cursorManager.currentState.type.ToString();
        if (cursor != lastCursor) Print("cursor: " + (lastCursor = cursor));
    }

    public bool Command(string line)
    {
        string[] w = line.Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
        if (w.Length == 0 || w[0].StartsWith("#")) return true;
        switch (w[0])
        {
            case "wait": Wait(float.Parse(w[1], System.Globalization.CultureInfo.InvariantCulture)); break;
            case "click": Click(Find(w[1])); break;
            case "drag": Drag(Find(w[1]), Find(w[2])); break;
            case "key": Button(Key(w[1]), true); Frame(); Button(Key(w[1]), false, true); Frame(); break;
            case "hold": Button(Key(w[1]), true); Frame(); break;
            case "release": Button(Key(w[1]), false); Frame(); break;
            case "mouse": Input.mousePosition = new Vector3(float.Parse(w[1], System.Globalization.CultureInfo.InvariantCulture), float.Parse(w[2], System.Globalization.CultureInfo.InvariantCulture)); Frame(); break;
            case "state": State(); break;
            case "load": Load(w[1]); break;
            case "quit": EngineHost.QuitRequested = true; return false;
            default: Print("unknown command: " + line); break;
        }
        return true;
    }

    static KeyCode Key(string name)
    {
        if (name == "mouse" || name == "mouse0") return KeyCode.Mouse0;
        if (name == "mouse1") return KeyCode.Mouse1;
        return (KeyCode)Enum.Parse(typeof(KeyCode), name, true);
    }

    // A key or button held or let go; the left button presses or releases (and taps, for a click) the screen's
    // gestures where the mouse is.
    static void Button(KeyCode key, bool down, bool tap = false)
    {
        Input.SetKey(key, down);
        if (key != KeyCode.Mouse0) return;
        if (down) foreach (PressGesture g in Gestures<PressGesture>(null)) g.Fire(Input.mousePosition);
        else foreach (ReleaseGesture g in Gestures<ReleaseGesture>(null)) g.Fire(Input.mousePosition);
        if (tap) foreach (TapGesture g in Gestures<TapGesture>(null)) g.Fire(Input.mousePosition);
    }

    GameObject Find(string name)
    {
        GameObject go = EngineHost.AllGameObjects().Where(g => g.name == name).OrderBy(g => g.activeInHierarchy ? 0 : 1).FirstOrDefault();
        if (go == null) Print("no object named " + name);
        return go;
    }

    Vector3 ScreenPoint(GameObject go)
    {
        // The camera that draws the object's layer on top (the main camera among equals).
        Camera cam = Camera.allCameras.Where(c => (c.cullingMask & (1 << go.layer)) != 0)
            .OrderByDescending(c => c.depth).ThenBy(c => c == Camera.main ? 0 : 1).FirstOrDefault();
        return cam == null || go.transform is RectTransform ? new Vector3(Screen.width / 2f, Screen.height / 2f) : cam.WorldToScreenPoint(go.transform.position);
    }

    // Mouse to the object's screen point, press, release: UI handlers get pointer events, the gestures fire.
    public void Click(GameObject go)
    {
        if (go == null) return;
        Vector3 point = ScreenPoint(go);
        Input.mousePosition = point;
        PointerEventData e = new PointerEventData(EventSystem.current) { position = point };
        ExecuteEvents.Execute(go, e, ExecuteEvents.pointerEnterHandler);
        Frame();
        Input.SetMouseButton(0, true);
        ExecuteEvents.Execute(go, e, ExecuteEvents.pointerDownHandler);
        foreach (PressGesture g in Gestures<PressGesture>(go)) g.Fire(point);
        Frame();
        Input.SetMouseButton(0, false);
        ExecuteEvents.Execute(go, e, ExecuteEvents.pointerUpHandler);
        ExecuteEvents.Execute(go, e, ExecuteEvents.pointerClickHandler);
        foreach (ReleaseGesture g in Gestures<ReleaseGesture>(go)) g.Fire(point);
        foreach (TapGesture g in Gestures<TapGesture>(go)) g.Fire(point);
        Frame();
    }

    public void Drag(GameObject from, GameObject to)
    {
        if (from == null || to == null) return;
        Vector3 a = ScreenPoint(from), b = ScreenPoint(to);
        Input.mousePosition = a;
        PointerEventData e = new PointerEventData(EventSystem.current) { position = a };
        Input.SetMouseButton(0, true);
        ExecuteEvents.Execute(from, e, ExecuteEvents.pointerDownHandler);
        ExecuteEvents.Execute(from, e, ExecuteEvents.beginDragHandler);
        Frame();
        for (int i = 1; i <= 10; i++)
        {
            e.position = Input.mousePosition = Vector3.Lerp(a, b, i / 10f);
            ExecuteEvents.Execute(from, e, ExecuteEvents.dragHandler);
            Frame();
        }
        Input.SetMouseButton(0, false);
        ExecuteEvents.Execute(from, e, ExecuteEvents.endDragHandler);
        ExecuteEvents.Execute(from, e, ExecuteEvents.pointerUpHandler);
        Frame();
    }

    // Gestures on the clicked object, and screen-wide ones (on objects with no collider of their own).
    static IEnumerable<T> Gestures<T>(GameObject target) where T : Gesture
    {
        return UnityEngine.Object.FindObjectsOfType<T>().Where(g => g.enabled && (g.gameObject == target || g.GetComponent<Collider2D>() == null));
    }

    void State()
    {
        Print("scene: " + Application.loadedLevelName);
        Print("game state: " + GameStateManager.CurrentState);
        GameCore core = GameCore.instance;
        if (core != null)
        {
            Print("items: " + string.Join(", ", core.itemManager.myItems.Where(i => i != null).Select(i => i.name)));
            Print("pages: " + string.Join(", ", core.noteBookManager.labels.SelectMany(l => l.pages).Where(p => p != null).Select(p => p.name)));
            MainCharacterController player = core.mainCharacterController;
            if (player != null) Print("player: " + player.transform.position + ", HP " + Mathf.Round(player.HP) + ", breath " + Mathf.Round(player.BreathValue) + (player.holdBreath ? " (held)" : ""));
        }
        if (Camera.main != null) Print("camera: " + Camera.main.transform.position);
        Print("save: " + (VariableManager.JsonRecord.Count > 0 ? VariableManager.JsonRecord.ToString() : "none"));
    }
}
