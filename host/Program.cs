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
    string lastState, lastItems = "", lastPages = "", lastCursor, lastBar = "bar: hidden", lastBook = "notebook: closed";
    OptionHoverEffect lastHover;

    public GameHost(TextWriter output, string saveFolder = null, string assets = null)
    {
        this.output = output;
        EngineHost.Reset();
        GameCore.instance = null;
        VariableManager.killRecord();
        GameStateManager.CurrentState = GameStateManager.GameState.LevelChanging;
        TouchController.OnInteractable = TouchController.DisInteractable = null;
        // The monsters' freeze and the grandma's murmur list are static: a run starts unfrozen, with no death before.
        LittleCanMonsterController.cancelForceIdle();
        GG_01_grandmaLogic.dialogueIndex = 1;
        // The engine's random draws start anew, as in a new process.
        UnityEngine.Random.InitState(0);
        // The signed card's picture is kept in memory only: a run starts with none.
        SignCardManager.thePictureTexture2D = null;
        Application.dataPath = assets ?? FindAssets();
        // The language is read anew from this run's config.
        typeof(TranslationManager).GetField("_instance", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Static).SetValue(null, null);
        Application.persistentDataPath = saveFolder ?? Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "game-save");
        EngineHost.Log = Print;
        EngineHost.SceneBuilder = SceneBuilder.Build;
        UnityEngine.SceneManagement.SceneManager.sceneLoaded += (scene, mode) => Print("scene loaded: " + scene.name);
        AudioSource.Started += (source, clip) => Print("sound: " + (clip == null ? source.name : clip.name));
        UnityEngine.Audio.AudioMixerSnapshot.Transitioned += snap => Print("snapshot: " + snap.name);
        Text.TextChanged += t => Shown(t, t.text);
        TextMesh.TextChanged += t => Shown(t, t.text);
        EngineHost.ActiveToggled = (go, shown) => { if (!shown) unseen.AddRange(go.GetComponentsInChildren<TextMesh>(true).Concat<Component>(go.GetComponentsInChildren<Text>(true)).Except(unseen)); };
    }

    static string FindAssets()
    {
        for (DirectoryInfo d = new DirectoryInfo(AppContext.BaseDirectory); d != null; d = d.Parent)
            if (Directory.Exists(Path.Combine(d.FullName, "Assets", "8_Translations"))) return Path.Combine(d.FullName, "Assets");
        return Path.Combine(Directory.GetCurrentDirectory(), "Assets");
    }

    void Print(string line) { output.WriteLine(line); }
    // A text prints when set on a shown object, or at the frame's end when its object is shown (again) after it was set.
    readonly List<Component> unseen = new List<Component>();
    static string TextOf(Component c) { return c is Text ? ((Text)c).text : ((TextMesh)c).text; }
    // A shown text is held to the frame's end, and while a tween types a text, until none does (a line typed out
    // prints once); a text that does not go on from the held one lets that print first. A text cleared while a tween
    // types (a tween types on over a clear) stays held.
    readonly Dictionary<Component, string> held = new Dictionary<Component, string>();
    static bool Typing() { return DG.Tweening.DOTween.PlayingTweens().Any(t => t is DG.Tweening.Core.TweenerCore<string, string, DG.Tweening.Plugins.Options.StringOptions>); }
    void Shown(Component c, string text)
    {
        unseen.Remove(c);
        if (c is TextMesh) faded.Remove((TextMesh)c);
        text = Reading(text);
        string before;
        if (string.IsNullOrWhiteSpace(text) && held.ContainsKey(c) && Typing()) return;
        if (held.TryGetValue(c, out before) && !text.StartsWith(before)) { held.Remove(c); Print("text: " + before); }
        if (string.IsNullOrWhiteSpace(text)) { held.Remove(c); return; }
        if (c.gameObject.activeInHierarchy) held[c] = text;
        else unseen.Add(c);
    }

    void PrintHeld()
    {
        if (Typing()) return;
        // A text mesh at alpha 0 prints when it fades in (Refaded).
        foreach (var h in held)
            if (h.Key is TextMesh && ((TextMesh)h.Key).color.a <= 0.001f) faded.Add((TextMesh)h.Key);
            else Print("text: " + h.Value);
        printed.UnionWith(held.Keys.OfType<TextMesh>());
        held.Clear();
    }

    // A printed text faded out and in again unchanged (a bubble shown again) prints again.
    readonly HashSet<TextMesh> printed = new HashSet<TextMesh>(), faded = new HashSet<TextMesh>();
    void Refaded()
    {
        printed.RemoveWhere(t => t == null);
        foreach (TextMesh t in printed)
        {
            if (t.color.a <= 0.001f) faded.Add(t);
            else if (faded.Remove(t) && t.gameObject.activeInHierarchy && !string.IsNullOrWhiteSpace(t.text)) Print("text: " + Reading(t.text));
        }
    }

    // A text as it reads: a vertical layout's grid (a line per column, its cells from the last row to the first, a
    // space or a space and a full-width one after each) read row by row; lines joined by spaces.
    static string Reading(string text)
    {
        string[] lines = text.TrimEnd('\n').Split('\n');
        if (!text.Contains('\u3000') || lines.Length < 2 || lines.Any(l => l.Length != lines[0].Length)) return text.Replace("\n", " ");
        int cell = lines.All(l => Enumerable.Range(0, l.Length / 2).All(i => l[2 * i + 1] == ' ')) ? 2 : 3, rows = lines[0].Length / cell;
        return string.Join(" ", Enumerable.Range(0, rows).Select(r => new string(lines.Select(l => l[(rows - 1 - r) * cell]).ToArray()).Trim('\u3000', ' ')).Where(r => r.Length > 0));
    }

    public void Run(TextReader input, string scene)
    {
        Load(scene);
        string line;
        while (!EngineHost.QuitRequested && (line = input.ReadLine()) != null)
            if (!Command(line.Trim())) break;
        if (EngineHost.QuitRequested) Print("quit");
    }

    // A scene entered by name, as the game's scene changes enter one: from LevelChanging.
    public void Load(string scene)
    {
        GameStateManager.CurrentState = GameStateManager.GameState.LevelChanging;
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
        unseen.RemoveAll(c => c == null);
        foreach (Component c in unseen.Where(c => c.gameObject.activeInHierarchy).ToList()) Shown(c, TextOf(c));
        PrintHeld();
        Refaded();
        string state = GameStateManager.CurrentState.ToString();
        if (state != lastState) Print("game state: " + (lastState = state));
        GameCore core = GameCore.instance;
        if (core == null) return;
        string items = string.Join(", ", core.itemManager.myItems.Where(i => i != null).Select(i => i.name));
        if (items != lastItems) Print("items: " + (lastItems = items));
        string pages = Pages(core);
        if (pages != lastPages) Print("pages: " + (lastPages = pages));
        // The item bar shown (its slots' items in order) or hidden.
        ItemManager bar = core.itemManager;
        string slots = bar.Showed ? "bar: " + string.Join(", ", bar.nodes.Where(n => n.Sprite.enabled && n.itemInterface != null).Select(n => n.itemInterface.name)) : "bar: hidden";
        if (slots != lastBar) Print(lastBar = slots);
        // The notebook open on a tab and page, or closed.
        NotebookManager book = core.noteBookManager;
        string open = book.Show && book.currentPageIndex < book.pages.Count ? "notebook: " + book.currentMode + ", " + book.pages[book.currentPageIndex].name : "notebook: closed";
        if (open != lastBook) Print(lastBook = open);
        string cursor = core.cursorManager.currentState.type.ToString();
        if (cursor != lastCursor) Print("cursor: " + (lastCursor = cursor));
        OptionHoverEffect hover = core.BubbleOptionManager.Option;
        if (hover != lastHover && (lastHover = hover) != null) Print("hover: " + hover.name);
    }

    // The pages collected (the setting tab's own pages left out).
    static string Pages(GameCore core)
    {
        return string.Join(", ", core.noteBookManager.labels.Where(l => l.mode != NotebookManager.NotebookMode.setting).SelectMany(l => l.pages).Where(p => p != null).Select(p => p.name));
    }

    public bool Command(string line)
    {
        string[] w = line.Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
        if (w.Length == 0 || w[0].StartsWith("#")) return true;
        switch (w[0])
        {
            case "wait": Wait(float.Parse(w[1], System.Globalization.CultureInfo.InvariantCulture)); break;
            case "click": Click(Slot(w[1])); break;
            case "drag": Drag(Slot(w[1]), Target(w[2])); break;
            case "key": Button(Key(w[1]), true); Frame(); Button(Key(w[1]), false, true); Frame(); break;
            case "hold": Button(Key(w[1]), true); Frame(); break;
            case "release": Button(Key(w[1]), false); Frame(); break;
            case "mouse": Input.mousePosition = new Vector3(float.Parse(w[1], System.Globalization.CultureInfo.InvariantCulture), float.Parse(w[2], System.Globalization.CultureInfo.InvariantCulture)); Frame(); break;
            case "state": State(); break;
            case "show": Show(w[1]); break;
            case "type": Type(w[1], string.Join(" ", w.Skip(2))); break;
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

    // The camera that draws the object's layer on top (the main camera among equals).
    static Camera CameraOf(GameObject go)
    {
        return Camera.allCameras.Where(c => (c.cullingMask & (1 << go.layer)) != 0)
            .OrderByDescending(c => c.depth).ThenBy(c => c == Camera.main ? 0 : 1).FirstOrDefault();
    }

    Vector3 ScreenPoint(GameObject go)
    {
        Camera cam = CameraOf(go);
        return cam == null || go.transform is RectTransform ? new Vector3(Screen.width / 2f, Screen.height / 2f) : cam.WorldToScreenPoint(go.transform.position);
    }

    // A held item's slot in the bar, else the object of that name.
    GameObject Slot(string name)
    {
        ItemUINode node = UnityEngine.Object.FindObjectsOfType<ItemUINode>().FirstOrDefault(n => n.itemInterface != null && n.itemInterface.name == name && n.Sprite.enabled);
        return node != null ? node.gameObject : Find(name);
    }

    // An object's screen point, or a number: that x on the ground (the player's height).
    Vector3? Target(string name)
    {
        float x;
        if (float.TryParse(name, System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out x) && Camera.main != null)
        {
            MainCharacterController player = GameCore.instance == null ? null : GameCore.instance.mainCharacterController;
            return Camera.main.WorldToScreenPoint(new Vector3(x, player == null ? 0 : player.transform.position.y, 0));
        }
        GameObject go = Find(name);
        return go == null ? (Vector3?)null : ScreenPoint(go);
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

    // Mouse to the object, press, ten moves to the target, release: UI handlers get drag events; an object with a
    // PanGesture (an item's slot: the mouse rests on it first, so the bar shows) pans with the UI camera's world points.
    public void Drag(GameObject from, Vector3? to)
    {
        if (from == null || to == null) return;
        Vector3 a = ScreenPoint(from), b = to.Value;
        Input.mousePosition = a;
        PanGesture pan = from.GetComponent<PanGesture>();
        if (pan != null) Wait(0.5f);
        if (pan != null && !Gestures<PanGesture>(from).Contains(pan)) pan = null;
        Camera cam = CameraOf(from);
        float depth = cam == null ? 0 : cam.WorldToScreenPoint(from.transform.position).z;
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
            // The pan moves after the frame, so its handler sees what the frame found under the mouse.
            if (pan != null) pan.Pan(e.position, cam.ScreenToWorldPoint(new Vector3(e.position.x, e.position.y, depth)));
        }
        Input.SetMouseButton(0, false);
        ExecuteEvents.Execute(from, e, ExecuteEvents.endDragHandler);
        ExecuteEvents.Execute(from, e, ExecuteEvents.pointerUpHandler);
        if (pan != null) pan.EndPan(b);
        Frame();
    }

    // Gestures on the clicked object alone while its collider is on; else the screen-wide ones (on objects with no
    // collider of their own).
    static IEnumerable<T> Gestures<T>(GameObject target) where T : Gesture
    {
        Collider2D hit = target == null ? null : target.GetComponent<Collider2D>();
        bool own = hit != null && hit.enabled && target.GetComponent<Gesture>() != null;
        return UnityEngine.Object.FindObjectsOfType<T>().Where(g => g.enabled && (own ? g.gameObject == target : g.GetComponent<Collider2D>() == null));
    }

    // Types a text into the named input field.
    void Type(string name, string text)
    {
        GameObject go = Find(name);
        InputField field = go == null ? null : go.GetComponent<InputField>();
        if (field != null) field.text = text;
        else if (go != null) Print("no field named " + name);
        Frame();
    }

    // Whether a named object is shown, and its animator's state.
    void Show(string name)
    {
        GameObject go = Find(name);
        if (go == null) return;
        Animator animator = go.GetComponent<Animator>();
        Print("shown: " + name + " " + (go.activeInHierarchy ? "yes" : "no") + (animator == null ? "" : ", " + animator.currentStateName));
    }

    void State()
    {
        Print("scene: " + Application.loadedLevelName);
        Print("game state: " + GameStateManager.CurrentState);
        GameCore core = GameCore.instance;
        if (core != null)
        {
            Print("items: " + string.Join(", ", core.itemManager.myItems.Where(i => i != null).Select(i => i.name)));
            Print("pages: " + Pages(core));
            MainCharacterController player = core.mainCharacterController;
            if (player != null) Print("player: " + player.transform.position + ", HP " + Mathf.Round(player.HP) + ", breath " + Mathf.Round(player.BreathValue) + (player.holdBreath ? " (held)" : ""));
        }
        if (Camera.main != null) Print("camera: " + Camera.main.transform.position);
        RayController ray = core == null ? null : core.rayControl;
        if (ray != null) Print("ray: " + ray.transform.position + ", " + ray.rayState + (ray.FollowRun ? " (running)" : ""));
        GameAudio audio = core == null ? null : core.GameAudio;
        if (audio != null)
        {
            // The music, ambience and BGM playing, with their volumes, and the SFX bus.
            foreach (var s in new[] { ("music", audio.PresistAmbMusic), ("ambience", audio.PresistAmbEnvir), ("bgm", audio.PresistBGM) })
                Print(s.Item1 + ": " + (s.Item2.isPlaying ? s.Item2.clip.name + " " + s.Item2.volume.ToString("0.##", System.Globalization.CultureInfo.InvariantCulture) : "none"));
            float sfx = 0;
            if (audio.mainMixer != null) audio.mainMixer.GetFloat("MainSFXVol", out sfx);
            Print("sfx bus: " + Mathf.Round(sfx) + " dB");
        }
        Print("save: " + (VariableManager.JsonRecord.Count > 0 ? VariableManager.JsonRecord.ToString() : "none"));
    }
}
