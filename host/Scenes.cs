// The scene files' part: for each scene the code loads, the game's scripts it holds and the inspector values
// the code needs. SceneBuilder fills in the rest.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

public static partial class Scenes
{
    public const string Boot = "Logo";

    public static readonly Dictionary<string, Action<SceneBuilder>> All = new Dictionary<string, Action<SceneBuilder>>
    {
        { Boot, Logo },
        { "MainMenu", MainMenu },
        { "Scene1_WeiClassroom", Scene1 },
    };

    static Camera MainCamera(SceneBuilder b)
    {
        Camera cam = b.Add<Camera>("Main Camera", c => { c.orthographic = true; c.orthographicSize = 5; });
        cam.tag = "MainCamera";
        cam.transform.position = new Vector3(0, 0, -10);
        return cam;
    }

    static void Logo(SceneBuilder b)
    {
        MainCamera(b);
        b.Add<LogoWarningLogic>("LogoWarning", l =>
        {
            l.NextScene = "MainMenu";
            l.LogoMovie = Asset<MovieTexture>("LogoMovie");
            l.LogoMovie.duration = 6f;
        });
    }

    static void MainMenu(SceneBuilder b)
    {
        MainCamera(b);
        b.Add<CanvasGroup>("TitleCanvas");
        b.Add<TitleCanvasFade>("TitleCanvas");
        MainUILogic ui = b.Add<MainUILogic>("MainUI", m => m.GameEnterScene = "Scene1_WeiClassroom");
        ui.VerticalNode = b.Obj("VerticalNode", b.Obj("TitleCanvas").transform);
        ui.HorizontalNode = b.Obj("HorizontalNode", b.Obj("TitleCanvas").transform);
        ui.StartButton = MenuButton(b, "StartButton", ui.VerticalNode, ui.OnGameStartClick);
        ui.StartButton2 = MenuButton(b, "StartButton2", ui.VerticalNode, ui.OnGameStartClick);
        ui.ContinueButton = MenuButton(b, "ContinueButton", ui.VerticalNode, ui.OnGameResumeClicked);
        ui.QuitButton = MenuButton(b, "QuitButton", ui.VerticalNode, ui.OnGameQuitClick);
        b.Add<MenuButtons>("HorizontalNode", m =>
        {
            m.Start = MenuButton(b, "Start", ui.HorizontalNode, ui.OnGameStartClick);
            m.Continue = MenuButton(b, "Continue", ui.HorizontalNode, ui.OnGameResumeClicked);
            m.Option = MenuButton(b, "Option", ui.HorizontalNode, ui.OnGameOptionClick);
            m.Quit = MenuButton(b, "Quit", ui.HorizontalNode, ui.OnGameQuitClick);
        });
        MenuButton(b, "Exit", ui.HorizontalNode, ui.OnGameExitClick);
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

    static void Scene1(SceneBuilder b)
    {
    }

    // What a scene file gives every instance of a script: the parts it keeps beside it, its data lists.
    public static void Prepare(SceneBuilder b, Component c)
    {
        if (c is NotePageInterface && c.GetComponent<SpriteRenderer>() == null) c.gameObject.AddComponent<SpriteRenderer>();
        CursorManager cursor = c as CursorManager;
        if (cursor != null && cursor.cursorStates == null)
            cursor.cursorStates = Enum.GetValues(typeof(CursorManager.CursorType)).Cast<CursorManager.CursorType>().Distinct()
                .Select(t => new CursorManager.CursorState { type = t, textures = new List<Sprite> { Asset<Sprite>(t + "Cursor") } }).ToList();
        if (cursor != null && cursor.currentState == null) cursor.currentState = cursor.cursorStates[0];
    }

    static T Asset<T>(string name) where T : UnityEngine.Object
    {
        T asset = (T)Activator.CreateInstance(typeof(T), true);
        asset.name = name;
        return asset;
    }
}
