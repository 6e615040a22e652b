// The scene files' part: for each scene the code loads, the game's scripts it holds and the inspector values
// the code needs. SceneBuilder fills in the rest.
using System;
using System.Collections.Generic;
using System.Linq;
using Com.LuisPedroFonseca.ProCamera2D;
using SWS;
using UnityEngine;
using UnityEngine.UI;

public static partial class Scenes
{
    /// <summary>
    /// Boot is both a public name and Logo's key in All.
    /// </summary>
    public const string Boot = "Logo";

    /// <summary>
    /// Keys are scene names. Most school scenes share PlayScene and differ only in their path ends,
    /// so Scene7_BigHall walks from -10 to 10. The two Scene18 entries share one builder, passing 6
    /// and -6. A repeated key would make this initializer throw when the class is first used.
    /// </summary>
    public static readonly Dictionary<string, Action<SceneBuilder>> All = new Dictionary<string, Action<SceneBuilder>>
    {
        { Boot, Logo },
        { "MainMenu", MainMenu },
        { "Scene0_Classroom", b => PlayScene(b, "Scene0_Classroom", -6f, 6f) },
        { "Scene1_WeiClassroom", Scene1 },
        { "Scene2_SchoolGate", b => PlayScene(b, "Scene2_SchoolGate", -8f, 8f) },
        { "Scene3_Corridor", b => PlayScene(b, "Scene3_Corridor", -8f, 8f) },
        { "Scene4_BuildingToolRoom", b => PlayScene(b, "Scene4_BuildingToolRoom", -6f, 6f) },
        { "Scene5_HallGate", b => PlayScene(b, "Scene5_HallGate", -8f, 8f) },
        { "Scene7_BigHall", b => PlayScene(b, "Scene7_BigHall", -10f, 10f) },
        { "Scene9_BigHallOutside", b => PlayScene(b, "Scene9_BigHallOutside", -8f, 8f) },
        { "Scene10_BigHallStorage", b => PlayScene(b, "Scene10_BigHallStorage", -6f, 6f) },
        { "Scene11_River", Scene11 },
        { "A0_S9_bridge", Bridge },
        { "Scene12_ClassroomBuildingConnect", b => PlayScene(b, "Scene12_ClassroomBuildingConnect", -8f, 8f) },
        { "Scene13_ClassroomBuildingB", b => PlayScene(b, "Scene13_ClassroomBuildingB", -12f, 12f) },
        { "Scene14_HealthCenter", b => PlayScene(b, "Scene14_HealthCenter", -6f, 6f) },
        { "Scene17_ClassroomBuildingA_2F_night", Scene17 },
        { "Scene15_Logo", Scene15 },
        { "Scene16_Storage", Scene16 },
        { "Scene18_WeiClassroom_FongHurtA", b => Scene18(b, "Scene18_WeiClassroom_FongHurtA", 6f) },
        { "Scene18_WeiClassroom_FongHurtB", b => Scene18(b, "Scene18_WeiClassroom_FongHurtB", -6f) },
        { "Scene19_WeiClassroom_Flooded", Scene19 },
        { DeathWorld, DeathWorldScene },
        { "A1_S3", b => PlayScene(b, "A1_S3", -14f, 14f) },
        { "GG_S0", GGS0 },
        { "A1_S1", A1_S1 },
        { "A1_S0", b => SoundOnly<AudioLogic_A1_S0>(b, "A1_S0") }, { "A1_S2", A1_S2 }, { "A1_S4", A1_S4 }, { "A1_S5", A1_S5 },
        { "A1_S6", b => { SoundOnly<AudioLogic_A1_S6>(b, "A1_S6"); Act1Door(b, "ToA1_S7", 5.5f, "A1_S7", -5f); Act1Door(b, "ToA1_S5", -5.5f, "A1_S5", 5f); } },
        { "A1_S7", b => { SoundOnly<AudioLogic_A1_S7>(b, "A1_S7"); Act1Door(b, "ToA1_S8", 5.5f, "A1_S8", -7f); Act1Door(b, "ToA1_S6", -5.5f, "A1_S6", 5f); } },
        { "A1_S8", A1_S8 }, { "A1_S9", A1_S9 }, { "A1_S10", A1_S10 }, { "A1_S11", A1_S11 }, { "A1_S12", A1_S12 }, { "A1_S13", A1_S13 },
        { "A1_S14", A1_S14 }, { "A1_S15", A1_S15 }, { "A1_S16", A1_S16 },
        { "A1_S17", A1_S17 }, { "A1_S18", A1_S18 }, { "A1_S19", A1_S19 },
        { "A2_S0", A2_S0 },
    };

    // A scene of the school buildings: the game scene's parts, then each area's pieces of it.
    static void PlayScene(SceneBuilder b, string scene, float pathFrom, float pathTo)
    {
        // GameScene comes first because the area pieces look up its Path, Player and Main Camera.
        GameScene(b, pathFrom, pathTo);
        WalkPieces(b, scene);
        DoorPieces(b, scene);
        HazardPieces(b, scene);
    }

    // Each area's part of the catalogue is in its own file (Scenes.Walk.cs, Scenes.Doors.cs, Scenes.Hazards.cs).
    static partial void WalkPieces(SceneBuilder b, string scene);
    static partial void DoorPieces(SceneBuilder b, string scene);
    static partial void HazardPieces(SceneBuilder b, string scene);
    // The parts of every area of play (talk, items, sound, cutscenes) that a scene of the catalogue holds, added to
    // it by name after its own content; each area's file switches on the scene's name.
    public static void Pieces(SceneBuilder b, string scene)
    {
        TalkPieces(b, scene);
        ItemPieces(b, scene);
        SoundPieces(b, scene);
        CutscenePieces(b, scene);
        PrologueEarlyPieces(b, scene);
        PrologueLatePieces(b, scene);
        Act1Pieces(b, scene);
        Act1EndPieces(b, scene);
    }

    // The story's scenes, a file each part: Scenes.PrologueEarly.cs, Scenes.PrologueLate.cs, Scenes.Act1.cs, Scenes.Act1End.cs,
    // Scenes.Act1Desk.cs (A1_S14 to A1_S16), Scenes.Act1Chase.cs (A1_S17 to A1_S19).
    static partial void PrologueEarlyPieces(SceneBuilder b, string scene);
    static partial void PrologueLatePieces(SceneBuilder b, string scene);
    static partial void Act1Pieces(SceneBuilder b, string scene);
    static partial void Act1EndPieces(SceneBuilder b, string scene);
    static partial void PreparePrologueEarly(SceneBuilder b, Component c);
    static partial void PreparePrologueLate(SceneBuilder b, Component c);
    static partial void PrepareAct1(SceneBuilder b, Component c);
    static partial void PrepareAct1End(SceneBuilder b, Component c);

    static partial void TalkPieces(SceneBuilder b, string scene);
    static partial void ItemPieces(SceneBuilder b, string scene);
    static partial void SoundPieces(SceneBuilder b, string scene);
    static partial void CutscenePieces(SceneBuilder b, string scene);
    static partial void PrepareTalk(SceneBuilder b, Component c);
    static partial void PrepareItems(SceneBuilder b, Component c);
    static partial void PrepareSound(SceneBuilder b, Component c);
    static partial void PrepareCutscenes(SceneBuilder b, Component c);
    static partial void PrepareWalk(SceneBuilder b, Component c);
    static partial void PrepareDoors(SceneBuilder b, Component c);
    static partial void PrepareHazards(SceneBuilder b, Component c);

    static Camera MainCamera(SceneBuilder b)
    {
        // Orthographic size 5 is half the view's height, so ten units show vertically. The camera
        // sits at z -10 and carries the MainCamera tag.
        Camera cam = b.Add<Camera>("Main Camera", c => { c.orthographic = true; c.orthographicSize = 5; });
        cam.tag = "MainCamera";
        cam.transform.position = new Vector3(0, 0, -10);
        return cam;
    }

    static void Logo(SceneBuilder b)
    {
        // The logo scene holds only a camera and the warning logic, which is told to move on to
        // MainMenu.
        MainCamera(b);
        b.Add<LogoWarningLogic>("LogoWarning", l =>
        {
            l.NextScene = "MainMenu";
            // Asset gives a fresh, unloaded object on each call, so the duration of 6 is set on
            // this one movie only.
            l.LogoMovie = Asset<MovieTexture>("LogoMovie");
            l.LogoMovie.duration = 6f;
        });
    }

    static void MainMenu(SceneBuilder b)
    {
        MainCamera(b);
        b.Add<CanvasGroup>("TitleCanvas");
        b.Add<TitleCanvasFade>("TitleCanvas");
        // The start buttons enter Scene0_Classroom, the first school scene in All.
        MainUILogic ui = b.Add<MainUILogic>("MainUI", m => m.GameEnterScene = "Scene0_Classroom");
        ui.VerticalNode = b.Obj("VerticalNode", b.Obj("TitleCanvas").transform);
        ui.HorizontalNode = b.Obj("HorizontalNode", b.Obj("TitleCanvas").transform);
        // Both start buttons take the same handler, bound to this ui instance through the method
        // group.
        ui.StartButton = MenuButton(b, "StartButton", ui.VerticalNode, ui.OnGameStartClick);
        ui.StartButton2 = MenuButton(b, "StartButton2", ui.VerticalNode, ui.OnGameStartClick);
        ui.ContinueButton = MenuButton(b, "ContinueButton", ui.VerticalNode, ui.OnGameResumeClicked);
        ui.QuitButton = MenuButton(b, "QuitButton", ui.VerticalNode, ui.OnGameQuitClick);
        // The horizontal row's four buttons are kept by MenuButtons. Exit below is made but kept
        // by no field.
        b.Add<MenuButtons>("HorizontalNode", m =>
        {
            m.Start = MenuButton(b, "Start", ui.HorizontalNode, ui.OnGameStartClick);
            m.Continue = MenuButton(b, "Continue", ui.HorizontalNode, ui.OnGameResumeClicked);
            m.Option = MenuButton(b, "Option", ui.HorizontalNode, ui.OnGameOptionClick);
            m.Quit = MenuButton(b, "Quit", ui.HorizontalNode, ui.OnGameQuitClick);
        });
        MenuButton(b, "Exit", ui.HorizontalNode, ui.OnGameExitClick);
        // The title starts from the default game state, whatever the game left it in.
        b.Add<GameStateManager>("GameStateManager");
        // Global builds a new object on each call, so DemoNEWS's NameText and the ID page's
        // PlayerName are separate objects sharing the id PlayerName.
        b.Add<NEWSHint>("NEWSHint", h => h.ClickNEWS = Global<SavableBoolean>("ClickNEWS"));
        b.Add<DemoNEWSManager>("DemoNEWS", d =>
        {
            d.DemoDone = Global<SavableBoolean>("DemoDone");
            d.GetStudentID = Global<SavableBoolean>("GetStudentID");
            d.NameText = Global<SavableString>("PlayerName");
            d.HabbitText = Global<SavableString>("PlayerHobby");
        });
        b.Add<CustomizedIDPage>("IDPage", p => p.PlayerName = Global<SavableString>("PlayerName"));
    }

    static Button MenuButton(SceneBuilder b, string name, GameObject parent, UnityEngine.Events.UnityAction click)
    {
        // The button is made as a child of parent with an Image and a hover script beside it, and
        // click is its only listener.
        Button button = b.Obj(name, parent.transform).AddComponent<Button>();
        button.gameObject.AddComponent<Image>();
        button.gameObject.AddComponent<OnUIHover>();
        button.onClick.AddListener(click);
        return button;
    }

    // A flag kept across scenes: the same id wherever the scene files name it.
    static T Global<T>(string id) where T : Savable, new()
    {
        return new T { id = id, IsGlobal = true };
    }

    // Scene 1, Wei's classroom: the wake-up intro, then an autosave.
    static void Scene1(SceneBuilder b)
    {
        // Scene1 is not a PlayScene: it gets the game scene's parts on a path from -6 to 6 but no
        // area pieces.
        GameScene(b, -6f, 6f);
        b.Add<Scene1_IntroLogic>("Scene1Intro", s =>
        {
            s.player = b.Obj("Player");
            s.mainCamera = b.Obj("Main Camera");
            s.fakeWei = b.Obj("FakeWei");
            s.fakeWei.AddComponent<Animator>();
        });
        b.Add<WellFired.USSequencer>("WakeUpSequence", s => s.Duration = 8f);
    }

    // What every game scene holds: the persistent core, a walk path, the player, the camera and the companion.
    static void GameScene(SceneBuilder b, float pathFrom, float pathTo, float floor = -2f)
    {
        // The core's GameCoreInstance comes from a prefab named GameCoreInstance whose content
        // Core builds.
        GameCore core = b.Add<GameCore>("GameCore", g => g.GameCoreInstance = SceneBuilder.Prefab("GameCoreInstance", Core).GetComponent<GameCoreInstance>());
        // Its scene instances are left unassigned: each registers itself when it starts.
        foreach (string field in new[] { "mainCharacterController", "mainCameraControl", "rayControl", "LiHueiController" }) b.None(core, field);
        // The path has exactly two waypoints, at (pathFrom, floor) and (pathTo, floor), with floor
        // -2 unless given. PathEnds reads their x back for the camera.
        PathManager path = b.Add<PathManager>("Path", p => p.waypoints = new[]
        {
            b.Obj("Path.Start", p.transform, pathFrom, floor).transform, b.Obj("Path.End", p.transform, pathTo, floor).transform,
        });
        // Player and Ray each get their own splineMove on this same path.
        Player(b, "Player", path);
        b.Add<RayController>("Ray", r => r.splinePathMove = Walker(r.gameObject, path));
        Camera cam = MainCamera(b);
        // The camera follows the Player object made just above, so Player must be built before
        // this line.
        b.Add<ProCamera2D>("Main Camera", c => c.CameraTargets.Add(new CameraTarget { TargetTransform = b.Obj("Player").transform }));
        b.Add<MainCameraScript>("Main Camera", m => m.camera = cam);
    }

    // The player's character on a walk path (a scene's areas may each hold one).
    static MainCharacterController Player(SceneBuilder b, string name, PathManager path)
    {
        return b.Add<MainCharacterController>(name, p =>
        {
            p.splinePathMove = Walker(p.gameObject, path);
            p.gameObject.AddComponent<ColliderList>();
            p.gameObject.AddComponent<BoxCollider2D>().isTrigger = true;
            // The block list lives on its own child object. Prepare gives every ColliderList
            // without one a trigger BoxCollider2D, which the player's own list gets here by hand.
            p.BlockcolliderList = b.Add<ColliderList>(name + ".Block");
            // SetParent with false keeps the child's local position and rotation rather than its
            // world ones.
            p.BlockcolliderList.transform.SetParent(p.transform, false);
            p.talkedHeadController = b.Add<TalkedHead>(name + ".Head", h => h.isMainCharacter = true);
            p.talkedHeadController.transform.SetParent(p.transform, false);
            p.CurrentProgress = 50;
            p.WalkSpeed = 50;
            p.RunSpeed = 100;
        });
    }

    // A walker's path tween lasts 100, as the characters' progress expects.
    static splineMove Walker(GameObject go, PathManager path)
    {
        splineMove move = go.AddComponent<splineMove>();
        move.pathContainer = path;
        // With TimeValue.time, speed is read as a duration, not a rate; that is how 100 becomes
        // the tween's length.
        move.timeValue = TimeValue.time;
        move.speed = 100;
        return move;
    }

    // The GameCoreInstance prefab: every manager of the core.
    static void Core(SceneBuilder b)
    {
        // GameCoreInstance is added on the prefab's root object, found by its name.
        b.Add<GameCoreInstance>(b.Root.name);
    }

    // What a scene file gives every instance of a script: the parts it keeps beside it, its data lists.
    public static void Prepare(SceneBuilder b, Component c)
    {
        // The area steps run in this order for every component, then the shared fixes below.
        PrepareWalk(b, c);
        PrepareDoors(b, c);
        PrepareHazards(b, c);
        PrepareTalk(b, c);
        PrepareItems(b, c);
        PrepareSound(b, c);
        PrepareCutscenes(b, c);
        PreparePrologueEarly(b, c);
        PreparePrologueLate(b, c);
        PrepareAct1(b, c);
        PrepareAct1End(b, c);
        // Each fix adds a missing companion only when the object lacks it, so preparing a
        // component twice adds nothing new.
        if (c is NotePageInterface && c.GetComponent<SpriteRenderer>() == null) c.gameObject.AddComponent<SpriteRenderer>();
        if (c is LiHeuiController && c.GetComponent<Camera>() == null) c.gameObject.AddComponent<Camera>();
        if (c is ColliderList && c.GetComponent<BoxCollider2D>() == null) c.gameObject.AddComponent<BoxCollider2D>().isTrigger = true;
        NotebookManager notebook = c as NotebookManager;
        // Labels are filled only when empty: one per mode (note, clue and setting), each pointing
        // back at this notebook.
        if (notebook != null && notebook.labels.Count == 0)
            foreach (NotebookManager.NotebookMode mode in new[] { NotebookManager.NotebookMode.note, NotebookManager.NotebookMode.clue, NotebookManager.NotebookMode.setting })
                notebook.labels.Add(new NotebookManager.LabelStruct { mode = mode, notebookManager = notebook });
        CursorManager cursor = c as CursorManager;
        // There is one state per distinct CursorType value, since Distinct drops enum names that
        // share a value. Each state holds one sprite named after the type plus Cursor, built by
        // Asset.
        if (cursor != null && cursor.cursorStates == null)
            cursor.cursorStates = Enum.GetValues(typeof(CursorManager.CursorType)).Cast<CursorManager.CursorType>().Distinct()
                .Select(t => new CursorManager.CursorState { type = t, textures = new List<Sprite> { Asset<Sprite>(t + "Cursor") } }).ToList();
        // The first state becomes current. If CursorType had no values, or cursorStates was
        // already an empty list, index 0 would throw.
        if (cursor != null && cursor.currentState == null) cursor.currentState = cursor.cursorStates[0];
    }

    static T Asset<T>(string name) where T : UnityEngine.Object
    {
        // CreateInstance with true also reaches a non-public parameterless constructor. Nothing is
        // loaded, so the asset is an empty object carrying only its name.
        T asset = (T)Activator.CreateInstance(typeof(T), true);
        asset.name = name;
        return asset;
    }
}
