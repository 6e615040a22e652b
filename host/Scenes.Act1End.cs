// The scene files' part for act 1's second half (A1_S8 to A1_S19), the demo's end (A2_S0) and the title's
// newspaper; see Scenes.cs.
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.Events;

public static partial class Scenes
{
    // The act's items and pages, in the core's register beside the others (GambleLogic's teeth are the dice).
    static readonly string[] Act1EndItems = { "Dice1", "Dice2", "Dice3", "HallWayKey", "Pine", "EmptyBowl", "Necklace" };
    static readonly string[] Act1EndPages = { "DiceRecord", "A1_S12_Note", "DeskNote", "PaperNote" };

    // A plain act 1 scene: the school scene's parts, its sound logic, the companion's portrait (its camera draws
    // only the portrait's own layer, not the item bar's).
    static void Act1Scene<TAudio>(SceneBuilder b, string scene, float from, float to) where TAudio : AudioLogic
    {
        PlayScene(b, scene, from, to);
        b.Add<TAudio>("AudioLogic");
        b.Add<Camera>(b.Get<LiHeuiController>().name, c => c.cullingMask = 0);
    }

    // A door that teleports to a scene, the player placed at x facing right (its middle above the item bar's edge).
    static TeleportScript Leave(SceneBuilder b, string name, float x, string level, float playerX)
    {
        Door(b, name, x, Interactable.InteractType.ToObjectPosition).transform.position = new Vector3(x, -1f, 0f);
        return b.Add<TeleportScript>(name, t =>
        {
            t.levelName = level;
            t.type = TeleportScript.PositionType.PositionX;
            t.positionX = playerX;
            t.faceState = MainCharacterController.MoveState.FaceRight;
            b.None(t, "beforeBubbleDialogue");
        });
    }

    // Portrait lines, each line's start event calling what the clip data names.
    static LiHeuiDialogueList Talk(SceneBuilder b, string name, params UnityAction[] onStart)
    {
        return b.Add<LiHeuiDialogueList>(name, l => l.Dialogues = Enumerable.Range(0, System.Math.Max(1, onStart.Length)).Select(i =>
        {
            UnityEvent start = new UnityEvent();
            if (i < onStart.Length && onStart[i] != null) start.AddListener(onStart[i]);
            return new LiHeuiController.LiHeuiDialogueNode
            {
                commandType = LiHeuiController.LiHeuiDialogueNode.LiHeuiType.RaySay, content = name + "." + i,
                advanced = new LiHeuiController.LiHeuAdvanced { Events = new LiHeuiController.LiHeuiSpecialEvent { OnStart = start, OnFinish = new UnityEvent() } },
            };
        }).ToList());
    }

    // A1_S8, the washroom: the dice spot and the sink that gives the hallway key.
    static void A1_S8(SceneBuilder b)
    {
        Act1Scene<AudioLogic_A1_S8>(b, "A1_S8", -8f, 8f);
        A1_S8_Savable savable = b.Add<A1_S8_Savable>("A1_S8_Savable", s =>
        {
            s.A1_S13_diceCount = Global<SavableFloat>("A1_S13_diceCount");
            s.A1_S8_KeyGot = Global<SavableBoolean>("A1_S8_KeyGot");
        });
        Dice<A1_S8_DiceLogic>(b, -4f);
        AudioLogic_A1_S8 audio = b.Get<AudioLogic_A1_S8>();
        Interactable sink = Clickable(b, "Sink", 2f, Interactable.InteractType.ToObjectPosition, Interactable.HintType.ColorChange, MainCharacterController.MoveState.FaceIn);
        A1_S8_SinkLogic logic = b.Add<A1_S8_SinkLogic>("Sink", l =>
        {
            l.sinkInteractable = sink;
            l.savable = savable;
            l.A1_S5_HallWayKey = Item("HallWayKey");
            l.beforeKeyDialogue = Lines(b, "Sink.beforeKeyDialogue");
            l.afterGetKeyDialogue = Lines(b, "Sink.afterGetKeyDialogue");
            l.fangFaces = new List<GameObject> { b.Obj("FangFace") };
            l.scared = b.Obj("Scared");
            l.scared.SetActive(false);
            l.crackTime = 1f;
            l.glassShader = b.Add<CameraFilterPack_TV_BrokenGlass>("Main Camera");
            l.lightAnimator = b.Add<Animator>("Light");
            l.audiologic = audio;
        });
        logic.liheuiDialogue = Talk(b, "Sink.liheuiDialogue", audio.startBuzzSound, logic.SwitchFangFace, logic.CrackMirror, logic.GotKeyChangeSavable);
        Leave(b, "ToHallway", 7f, "A1_S9", -7f);
        Leave(b, "ToA1_S7", -7.5f, "A1_S7", 5f);
    }

    // A dice spot of A1_S8, A1_S11 or A1_S13 at x: its lines, the three dice.
    static void Dice<T>(SceneBuilder b, float x) where T : Component
    {
        Interactable spot = Clickable(b, "DiceSpot", x, Interactable.InteractType.ToObjectPosition, Interactable.HintType.ColorChange, MainCharacterController.MoveState.FaceIn);
        T logic = b.Add<T>(spot.name);
        typeof(T).GetField("interactable").SetValue(logic, spot);
        foreach (string n in new[] { "1", "2", "3" }) typeof(T).GetField("item_Dice" + n).SetValue(logic, Item("Dice" + n));
        foreach (System.Reflection.FieldInfo f in typeof(T).GetFields().Where(f => f.FieldType == typeof(BubbleDialogueList)))
            f.SetValue(logic, Lines(b, "DiceSpot." + f.Name));
    }

    // A1_S9, the hallway: the right door the hallway key opens, the back door, the ghost placed after A1_S11.
    static void A1_S9(SceneBuilder b)
    {
        Act1Scene<AudioLogic_A1_S9>(b, "A1_S9", -8f, 8f);
        A1_S9_savable savable = b.Add<A1_S9_savable>("A1_S9_savable", s =>
        {
            s.A1_S11_keyGot = Global<SavableBoolean>("A1_S10_keyGot");
            s.A1_S11_haveCameHere = Global<SavableBoolean>("A1_S11_haveCameHere");
        });
        Interactable right = Door(b, "RightDoor", 5f, Interactable.InteractType.ToObjectPosition);
        b.Add<A1_S9_RightDoorLogic>("RightDoor", l =>
        {
            l.rightLockedDoorInteractable = right;
            l.lockedDoorOb = right.gameObject;
            l.unlockedDoorOb = Leave(b, "RightDoorOpen", 5f, "A1_S12", -7f).gameObject;
            l.unlockItem = Item("HallWayKey");
            l.unlockDoorMessage = Lines(b, "RightDoor.unlockDoorMessage");
        });
        Leave(b, "ToA1_S8", -7.5f, "A1_S8", 6.5f);
        Interactable back = Door(b, "BackDoor", -3f, Interactable.InteractType.ToObjectPosition);
        // The back door's teleport, on an object of its own that no click reaches (its Start hooks its own Interactable).
        b.Add<Interactable>("BackDoorTeleport").GetComponent<Collider2D>().enabled = false;
        b.Add<A1_S9_BackDoorLogic>("BackDoor", l =>
        {
            l.lockedInteractable = back;
            l.dialogue = Lines(b, "BackDoor.dialogue");
            l.teleport = b.Add<TeleportScript>("BackDoorTeleport", t => { t.levelName = "A1_S11"; t.type = TeleportScript.PositionType.PositionX; t.positionX = -2f; b.None(t, "beforeBubbleDialogue"); });
        });
        b.Add<A1_S9_GhostLogic>("GhostLogic", l =>
        {
            l.ghostModuleOb = b.Obj("GhostModule");
            l.ghostOb = b.Obj("Ghost", l.ghostModuleOb.transform, 0f, 0f);
            l.ghostModuleOb.SetActive(false);
        });
    }

    // A1_S10, the health centre: its back door (opened from A1_S11); its key flag is the one Scene14's viewer sets.
    static void A1_S10(SceneBuilder b)
    {
        Act1Scene<AudioLogic_A1_S10>(b, "A1_S10", -6f, 6f);
        A1_S10_Savable savable = b.Add<A1_S10_Savable>("A1_S10_Savable", s =>
        {
            s.backDoorUnlocked = Global<SavableBoolean>("A1_S10_backDoorUnlocked");
            s.keyGot = Global<SavableBoolean>("A1_S10_keyGot");
        });
        b.Add<A1_S10_backDoorLogic>("BackDoorLogic", l =>
        {
            l.backDoorLocked = b.Obj("BackDoorLocked");
            l.backDoorUnlocked = Leave(b, "BackDoorOpen", 5f, "A1_S11", 6f).gameObject;
        });
    }

    // A1_S11, the workshop: the visit flag, a dice spot, the pine on the workbench, the health centre's back door.
    static void A1_S11(SceneBuilder b)
    {
        Act1Scene<AudioLogic_A1_S11>(b, "A1_S11", -8f, 8f);
        b.Add<A1_S11_savable>("A1_S11_savable", s =>
        {
            s.A1_S10_backDoorUnlocked = Global<SavableBoolean>("A1_S10_backDoorUnlocked");
            s.A1_S11_haveCameHere = Global<SavableBoolean>("A1_S11_haveCameHere");
            s.A1_S13_diceCount = Global<SavableFloat>("A1_S13_diceCount");
        });
        b.Add<A1_S11_start_logic>("StartLogic");
        Dice<A1_S11_dice_logic>(b, -4f);
        Interactable bench = Clickable(b, "Workbench", 0f, Interactable.InteractType.ToObjectPosition, Interactable.HintType.ColorChange, MainCharacterController.MoveState.FaceIn);
        b.Add<a1_s11_workbenchLogic>("Workbench", l =>
        {
            l.interactable = bench;
            l.item = Item("Pine");
            l.beforeGetItem = Lines(b, "Workbench.beforeGetItem");
            l.noItemDialogue = Lines(b, "Workbench.noItemDialogue");
        });
        TeleportScript health = Leave(b, "HealthCenterDoor", 3f, "A1_S10", 4f);
        health.teleportAudio = b.Add<InteractAudio>("HealthCenterDoor");
        b.Add<A1_S11_toHealthCenterLogic>("HealthCenterDoor", l =>
        {
            l.interactable = health.GetComponent<Interactable>();
            l.teleportScript = health;
            l.audioScript = health.teleportAudio;
            l.openDoorDialogue = Lines(b, "HealthCenterDoor.openDoorDialogue");
        });
        Leave(b, "ToHallway", -7.5f, "A1_S9", -2f);
    }

    // A1_S12: the note left once the bowl is got.
    static void A1_S12(SceneBuilder b)
    {
        Act1Scene<AudioLogic_A1_S12>(b, "A1_S12", -8f, 8f);
        b.Add<A1_S12_savable>("A1_S12_savable", s => s.A1_S13_bowlGot = Global<SavableBoolean>("A1_S13_bowlGot"));
        Interactable note = Clickable(b, "Note", 0f, Interactable.InteractType.ToObjectPosition, Interactable.HintType.ColorChange, MainCharacterController.MoveState.FaceIn);
        b.Add<SimpleNoteGrabber>("Note", g => { g.interactable = note; g.note = Page("A1_S12_Note"); g.NoteOb = note.gameObject; });
        b.Add<A1_S12_note_logic>("NoteLogic", l => { l.noteOb = note.gameObject; l.noteGrabber = b.Get<SimpleNoteGrabber>(); });
        Leave(b, "ToGamble", 7f, "A1_S13", -7f);
        Leave(b, "ToHallway", -7.5f, "A1_S9", 4.5f);
    }

    // A1_S13: the last dice spot and the gamble bowl with its close-up.
    static void A1_S13(SceneBuilder b)
    {
        Act1Scene<AudioLogic_A1_S13>(b, "A1_S13", -8f, 8f);
        A1_S13_savable savable = b.Add<A1_S13_savable>("A1_S13_savable", s =>
        {
            s.A1_S13_diceCount = Global<SavableFloat>("A1_S13_diceCount");
            s.bowlGot = Global<SavableBoolean>("A1_S13_bowlGot");
        });
        Dice<A1_S13_Dice_Logic>(b, -4f);
        Interactable far = Clickable(b, "FarBowl", 3f, Interactable.InteractType.ToObjectPosition, Interactable.HintType.ColorChange, MainCharacterController.MoveState.FaceIn);
        far.transform.position = new Vector3(3f, -1f, 0f);
        PuzzleInterface puzzle = CloseUp(b, "GambleCloseUp", 100f);
        PuzzleInteractable bowl = Part(b, puzzle, "Bowl", 0f, 0f);
        bowl.GetComponent<BoxCollider2D>().size = new Vector2(2f, 2f);
        b.Add<A1_S13_GambleLogic>("GambleLogic", l =>
        {
            l.gamblePuzzle = puzzle;
            l.teeth1 = Item("Dice1");
            l.teeth2 = Item("Dice2");
            l.teeth3 = Item("Dice3");
            l.emptyBowl = Item("EmptyBowl");
            l.farBowlInteractable = far;
            l.farBowlOb = far.gameObject;
            l.bowlInteractable = bowl;
            l.notEnoughDiceDialogue = Talk(b, "GambleLogic.notEnoughDiceDialogue");
            l.afterThrowDiceDialogue = Talk(b, "GambleLogic.afterThrowDiceDialogue");
            l.afterThrowDiceDialogue2 = Talk(b, "GambleLogic.afterThrowDiceDialogue2");
            l.throwDiceDialogue = b.Add<BubbleDialogueList>("GambleLogic.throwDiceDialogue", q => q.nodes = new List<BubbleDialogueList.Node>
            {
                new BubbleDialogueList.Node { content = "GambleLogic.throwDiceDialogue", advance = new BubbleDialogueList.Advanced { ShowYesNoOption = true } },
            });
            l.diceRecord = Page("DiceRecord");
            l.savable = savable;
            foreach (string n in new[] { "1", "2", "3" }) typeof(A1_S13_GambleLogic).GetField("teethNear" + n).SetValue(l, b.Obj("TeethNear" + n, bowl.transform));
        });
        Leave(b, "ToBars", 7.5f, "A1_S14", -7f);
        Leave(b, "ToA1_S12", -7.5f, "A1_S12", 6.5f);
    }

    // A2_S0, the demo's end: the outro, the demo marked done, the logo, then the title.
    static void A2_S0(SceneBuilder b)
    {
        GameScene(b, -4f, 4f);
        b.Add<A2_S0_IntroLogic>("IntroLogic", l =>
        {
            l.animator = b.Add<Animator>("RaySleep", a => a.enabled = false);
            l.logo = b.Obj("Logo");
            l.logoSprite = b.Add<SpriteRenderer>("Logo", r => r.color = new Color(1f, 1f, 1f, 0f));
            l.blackSprite = b.Add<SpriteRenderer>("Black", r => r.color = new Color(0f, 0f, 0f, 0f));
            l.outro1 = Asset<AudioClip>("outro1");
            l.outro2 = Asset<AudioClip>("outro2");
            l.DemoDone = Global<SavableBoolean>("DemoDone");
        });
    }

    // The title's newspaper (MainMenu): the paper before the title camera with the picture, the article and its
    // title; the hint (on the title whatever the paper); the page it opens (the ID page) before the UI camera; a 3D
    // collider on each. The articles hold the name (ＸＸＸ) and the hobby (＊＊＊＊); the last is for a hobby with 遊戲.
    static partial void Act1EndPieces(SceneBuilder b, string scene)
    {
        if (scene != "MainMenu") return;
        GameObject paper = b.Obj("newsPaper", null, -5f, -2.5f);
        b.Add<Collider>(paper.name, c => c.size = new Vector3(3f, 2f, 1f));
        NEWSHint hint = b.Get<NEWSHint>();
        hint.sr = b.Add<SpriteRenderer>(hint.name);
        GameObject page = b.Obj("IDPage");
        page.layer = LayerMask.NameToLayer("UI");
        b.Add<Collider>(page.name, c => c.size = new Vector3(6f, 4f, 1f));
        CustomizedIDPage id = b.Get<CustomizedIDPage>();
        id.mr = b.Add<MeshRenderer>(page.name);
        id.NameText = TextLine(b, "IDPage.Name", page.transform, 1f);
        b.Add<DemoNEWSManager>("DemoNEWS", d =>
        {
            d.newsPaper = paper;
            d.quad = b.Obj("NEWSPicture", paper.transform, -0.8f, 0f).AddComponent<MeshRenderer>();
            d.sr = b.Obj("NEWSTitle", paper.transform, 0f, 0.8f).AddComponent<SpriteRenderer>();
            d.liheuiText = TextLine(b, "NEWSText", paper.transform, -0.3f);
            d.hint = hint;
            d.notePage = b.Add<NotePageInterface>(page.name);
            d.myCamera = b.Add<Camera>("Main Camera");
            d.uiCamera = UICamera(b);
            d.mask = LayerMask.GetMask("Default");
            d.uiMask = LayerMask.GetMask("UI");
            d.NEWSEntries = Enumerable.Range(0, 4).Select(i => new DemoNEWSManager.NEWSEntry
            {
                title = Asset<Sprite>("NEWSTitle" + i), Data = "NEWSEntries." + i + "\nＸＸＸ\n＊＊＊＊",
            }).ToList();
        });
        page.SetActive(false);
    }

    static partial void PrepareAct1End(SceneBuilder b, Component c)
    {
        ItemManager items = c as ItemManager;
        if (items != null) items.allItems.AddRange(Act1EndItems.Select(Item).Where(i => !items.allItems.Contains(i)).ToList());
        NotebookManager notebook = c as NotebookManager;
        if (notebook != null) notebook.allPages.AddRange(Act1EndPages.Select(Page).Where(p => !notebook.allPages.Contains(p)).ToList());
    }
}
