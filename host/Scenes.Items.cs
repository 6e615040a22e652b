// The scene files' part for items, the notebook, close-ups and the ID card; see Scenes.cs.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public static partial class Scenes
{
    // The game's items and pages are assets: the core's register and the scenes that give or take them name the same ones.
    static readonly string[] ItemNames = { "Key", "Notebook", "Bandage", "IronBar", "Rice", "Grass", "Pill" };
    static readonly string[] PageNames = { "SpyNote", "BoxPage", "IDPage", "Settings" };

    static ItemInterface Item(string name)
    {
        return SceneBuilder.Prefab(name, b => b.Add<ItemInterface>(name, i =>
        {
            i.DisplayName = name;
            i.Description = name + ".Description";
            // Rice and grass are put down on the ground: a copy of their prefab is made where they are dropped.
            if (name == "Rice") i.dragToScene = SceneBuilder.Prefab("RiceOnScene", p => p.Add<FootTailRiceOnScene>("RiceOnScene", r => r.dragType = DragToSceneInterface.DragType.lily)).GetComponent<DragToSceneInterface>();
            else if (name == "Grass") i.dragToScene = SceneBuilder.Prefab("GrassOnScene", p => p.Add<AiGrass>("GrassOnScene", g => g.dragType = DragToSceneInterface.DragType.lily)).GetComponent<DragToSceneInterface>();
            else b.None(i, "dragToScene");
        })).GetComponent<ItemInterface>();
    }

    // A notebook page: the spy note is a clue, "Settings" the setting tab's page, the ID page shows the signed name.
    static NotePageInterface Page(string name)
    {
        return SceneBuilder.Prefab(name, b => b.Add<NotePageInterface>(name, p =>
        {
            p.DisplayName = name;
            p.NotebookType = name == "SpyNote" ? NotebookManager.NotebookMode.clue : name == "Settings" ? NotebookManager.NotebookMode.setting : NotebookManager.NotebookMode.Default;
            if (name == "IDPage")
                b.Add<CustomizedIDPage>(name, c =>
                {
                    c.mr = c.gameObject.AddComponent<MeshRenderer>();
                    c.NameText = TextLine(b, "IDPage.Name", c.transform, 0f);
                    c.PlayerName = Global<SavableString>("PlayerName");
                });
        })).GetComponent<NotePageInterface>();
    }

    // Scene 14: the viewer close-up where the key lies, the cabinet the key unlocks (its bandage), the box it opens (a
    // page), shown once the key is taken.
    static partial void ItemPieces(SceneBuilder b, string scene)
    {
        switch (scene)
        {
            case "Scene14_HealthCenter":
                Scene14_CabinetLogic cabinet = b.Get<Scene14_CabinetLogic>();
                cabinet.unlockItem = Item("Key");
                cabinet.bandageItem = Item("Bandage");
                Interactable box = Clickable(b, "Box", -1f, Interactable.InteractType.ToObjectPosition, Interactable.HintType.ColorChange, MainCharacterController.MoveState.FaceIn);
                box.gameObject.SetActive(false);
                Viewer(b, box.gameObject);
                b.Add<Scene14_BoxLogic>("BoxLogic", l =>
                {
                    l.boxInteractable = box;
                    l.mysteryBox = box.gameObject;
                    l.boxRenderer = box.GetComponent<SpriteRenderer>() ?? box.gameObject.AddComponent<SpriteRenderer>();
                    l.keyItem = Item("Key");
                    l.notepage = Page("BoxPage");
                    l.boxDialougeList = Lines(b, "Box.boxDialougeList");
                    l.boxOpenedList = Lines(b, "Box.boxOpenedList");
                    l.afterOpenList = Lines(b, "Box.afterOpenList");
                });
                break;
            case "Scene12_ClassroomBuildingConnect":
                IDCard(b);
                break;
            case "A1_S3":
                GroundItem(b, "Rice", -9f);
                GroundItem(b, "Grass", -8f);
                break;
        }
    }

    // The viewer: a close-up at x 100 with the light switch, the key behind its cover, the view the cover hides, a pill
    // and a lens.
    static void Viewer(SceneBuilder b, GameObject box)
    {
        Interactable viewer = Clickable(b, "Viewer", 1f, Interactable.InteractType.ToObjectPosition, Interactable.HintType.ColorChange, MainCharacterController.MoveState.FaceIn);
        PuzzleInterface puzzle = CloseUp(b, "VisionPuzzle", 100f);
        b.Get<LiHeuiController>();
        b.Add<Scene14_VisionLogic>("VisionLogic", v =>
        {
            v.visionInteractable = viewer;
            v.visionPuzzle = puzzle;
            v.farVisionCollider = viewer.GetComponent<BoxCollider2D>();
            v.visionFarSpriteRenderer = viewer.GetComponent<SpriteRenderer>();
            v.switchInteractable = Part(b, puzzle, "VisionSwitch", -2f, 0f);
            v.switchCollider = v.switchInteractable.GetComponent<BoxCollider2D>();
            v.keyInteractable = Part(b, puzzle, "VisionKey", 0f, -0.8f);
            v.keyCollider = v.keyInteractable.GetComponent<BoxCollider2D>();
            v.keyObject = v.keyInteractable.gameObject;
            v.nearKey = v.keyObject.AddComponent<SpriteRenderer>();
            v.visionCoverInteractable = Part(b, puzzle, "VisionCover", 0f, 0.8f);
            v.coverCollider = v.visionCoverInteractable.GetComponent<BoxCollider2D>();
            v.visionCover = v.visionCoverInteractable.gameObject;
            v.visionCollider = Part(b, puzzle, "VisionView", 2f, 0f).GetComponent<BoxCollider2D>();
            v.keyItem = Item("Key");
            v.mysteryBoxOb = box;
            b.None(v, "curtainLogic");
        });
        // Below them, a pill to take and a lens looked at.
        PuzzleInteractable pill = Part(b, puzzle, "VisionPill", -2f, -2f);
        b.Add<PuzzleItemGrabberScript>(pill.name, g =>
        {
            g.puzzleInteractable = pill;
            g.item = Item("Pill");
            g.spriteRenderer = pill.gameObject.AddComponent<SpriteRenderer>();
            b.None(g, "beforeGrabDialogue");
            b.None(g, "afterGrabDialogue");
        });
        PuzzleInteractable lens = Part(b, puzzle, "VisionLens", 2f, -2f);
        b.Add<PuzzleObservable>(lens.name, o =>
        {
            o.interactable = lens;
            o.firstTimeCheckDatas = Talk(b, "VisionLens.firstTimeCheckDatas");
            o.secondTimeCheckDatas = Talk(b, "VisionLens.secondTimeCheckDatas");
        });
    }

    // The student ID card (shown in Chinese to a player not named yet): its sign canvas with a name and a hobby field,
    // confirm and cancel.
    static void IDCard(SceneBuilder b)
    {
        Interactable card = Clickable(b, "IDCard", 1f, Interactable.InteractType.ToObjectPosition, Interactable.HintType.ColorChange, MainCharacterController.MoveState.FaceIn);
        GameObject canvas = b.Obj("SignCanvas");
        SignCardManager manager = b.Add<SignCardManager>("SignCardManager", m =>
        {
            m.signCanvas = canvas;
            m.nameText = Field(b, canvas, "NameField");
            m.habbitText = Field(b, canvas, "HobbyField");
        });
        b.Obj("SignConfirm", canvas.transform).AddComponent<UnityEngine.UI.Button>().onClick.AddListener(() => manager.CloseSignCanvas(true));
        b.Obj("SignCancel", canvas.transform).AddComponent<UnityEngine.UI.Button>().onClick.AddListener(() => manager.CloseSignCanvas(false));
        canvas.SetActive(false);
        b.Add<SignCardInteractable>(card.name, s =>
        {
            s.myInteractable = card;
            s.StartBubble = Lines(b, "IDCard.StartBubble");
            s.CancelBubble = Lines(b, "IDCard.CancelBubble");
            s.OKBubble = Lines(b, "IDCard.OKBubble");
            s.GetPersonalID = Global<SavableBoolean>("GetStudentID");
            s.Name = Global<SavableString>("PlayerName");
            s.Habbit = Global<SavableString>("PlayerHobby");
            s.signCardManager = manager;
            s.notepage = Page("IDPage");
        });
    }

    // A field typed into; its text component is what the code reads.
    static UnityEngine.UI.Text Field(SceneBuilder b, GameObject canvas, string name)
    {
        UnityEngine.UI.InputField field = b.Obj(name, canvas.transform).AddComponent<UnityEngine.UI.InputField>();
        field.textComponent = b.Obj(name + ".Text", field.transform).AddComponent<UnityEngine.UI.Text>();
        return field.textComponent;
    }

    // An item lying on the ground, taken by a click.
    static void GroundItem(SceneBuilder b, string item, float x)
    {
        Interactable i = Clickable(b, item + "Pickup", x, Interactable.InteractType.ToObjectPosition, Interactable.HintType.ColorChange, MainCharacterController.MoveState.FaceIn);
        b.Add<SimpleItemGrabberScript>(i.name, g =>
        {
            g.interactable = i;
            g.item = Item(item);
        });
    }

    // A close-up, off at x, shown by the puzzle manager, seen by its own camera on the puzzle layer.
    static PuzzleInterface CloseUp(SceneBuilder b, string name, float x)
    {
        GameObject go = b.Obj(name, null, x, 0f);
        PuzzleInterface puzzle = go.AddComponent<PuzzleInterface>();
        puzzle.puzzleCamera = b.Obj(name + ".Camera", go.transform, 0f, 0f).AddComponent<Camera>();
        puzzle.puzzleCamera.transform.localPosition = new Vector3(0f, 0f, -10f);
        puzzle.puzzleCamera.orthographic = true;
        puzzle.puzzleCamera.orthographicSize = 5f;
        puzzle.puzzleCamera.depth = 2;
        puzzle.puzzleCamera.cullingMask = LayerMask.GetMask("Puzzle");
        go.SetActive(false);
        return puzzle;
    }

    // A part of a close-up: clicked, pressed, dragged on, given items.
    static PuzzleInteractable Part(SceneBuilder b, PuzzleInterface puzzle, string name, float x, float y)
    {
        GameObject go = b.Obj(name, puzzle.transform, x, y);
        go.layer = LayerMask.NameToLayer("Puzzle");
        go.AddComponent<BoxCollider2D>().size = new Vector2(1f, 1f);
        return go.AddComponent<PuzzleInteractable>();
    }

    // The core's item bar: slots on the UI layer at the bottom of the UI camera (drops on a monster refused), shown below 0.15 of its height and
    // hidden above 0.2; the popup and the description (one each layout), a text line each.
    static partial void PrepareItems(SceneBuilder b, Component c)
    {
        ItemManager items = c as ItemManager;
        if (items != null)
        {
            items.allItems = ItemNames.Select(Item).ToList();
            items.notebook = Item("Notebook");
            items.uicamera = UICamera(b);
            items.uiMask = LayerMask.GetMask("UI");
            items.downPadding = 0.15f;
            items.ShowTime = 0.3f;
            items.DefaultID = "ItemManager.DefaultID";
            // The companion's line for an item of no use in a close-up.
            items.NoUseLiheuiDialogueList = Talk(b, "ItemManager.NoUseLiheuiDialogueList");
            foreach (ItemUINode node in items.nodes)
            {
                node.gameObject.layer = LayerMask.NameToLayer("UI");
                node.collider.size = Vector2.one;
                node.MonsterMask = LayerMask.GetMask("Monster");
            }
            items.itemNotification = Notification(b, "ItemNotification");
            items.itemNotificationForHorizontalLanguage = Notification(b, "ItemNotificationH");
            items.itemDescription = Description(b, "ItemDescription");
            items.itemDescriptionForHorizontalLanguage = Description(b, "ItemDescriptionH");
        }
        PuzzleManager puzzles = c as PuzzleManager;
        if (puzzles != null)
        {
            puzzles.mask = LayerMask.GetMask("Puzzle");
            puzzles.LeavePadding = 0.1f;
        }
        // Nothing in a scene file names an object's puzzle: a drop on it is checked by none.
        if (c is Interactable) b.None(c, "puzzle");
        // A grabber hides its own object once taken; its flag has no id in a scene file, so its Start names it by the
        // grabber's name (the builder's type.field id would give two grabbers of a scene one flag).
        if (c is SimpleItemGrabberScript || c is SimpleNoteGrabber || c is PuzzleItemGrabberScript || c is PuzzleNoteGrabberScript)
        {
            b.None(c, "ItemOb");
            b.None(c, "NoteOb");
            System.Reflection.FieldInfo taken = c.GetType().GetField("TakenBoolean");
            if (taken.GetValue(c) == null) taken.SetValue(c, new SavableBoolean { id = c.name + "_Taken" });
        }
        NotebookManager notebook = c as NotebookManager;
        if (notebook != null) Notebook(b, notebook);
    }

    // The notebook before the UI camera: a tab per mode (own text, background, collider; the setting tab holds a page), the
    // page areas (left: next, right: previous) and the exit areas at the sides, apart, on a layer of
    // their own that the UI camera sees (the bar and the bubbles' options look for theirs on the UI layer).
    static void Notebook(SceneBuilder b, NotebookManager notebook)
    {
        notebook.allPages = PageNames.Select(Page).ToList();
        notebook.UICamera = UICamera(b);
        notebook.layerMask = LayerMask.GetMask("Notebook");
        notebook.UICamera.cullingMask |= notebook.layerMask;
        b.None(notebook, "currentPagePrefab");
        string[] tabs = { "Note", "Clue", "Setting" };
        for (int i = 0; i < tabs.Length; i++)
        {
            GameObject tab = Area(b, notebook, "NotebookTab" + tabs[i], -2f + 2f * i, 4f, 1.5f, 0.8f);
            notebook.labels.Add(new NotebookManager.LabelStruct
            {
                mode = (NotebookManager.NotebookMode)Enum.Parse(typeof(NotebookManager.NotebookMode), tabs[i], true),
                notebookManager = notebook,
                text = tab.GetComponent<TextMesh>() ?? tab.AddComponent<TextMesh>(),
                background = tab.AddComponent<SpriteRenderer>(),
                collider = tab.GetComponent<BoxCollider2D>(),
            });
        }
        notebook.labels[2].pages.Add(Page("Settings"));
        notebook.leftPageArea = Area(b, notebook, "NotebookLeftPage", -3f, 0f, 4f, 5f).GetComponent<Collider2D>();
        notebook.rightPageArea = Area(b, notebook, "NotebookRightPage", 3f, 0f, 4f, 5f).GetComponent<Collider2D>();
        notebook.exitArea1 = Area(b, notebook, "NotebookExitLeft", -7f, 0f, 2f, 6f).GetComponent<Collider2D>();
        notebook.exitArea2 = Area(b, notebook, "NotebookExitRight", 7f, 0f, 2f, 6f).GetComponent<Collider2D>();
    }

    static GameObject Area(SceneBuilder b, NotebookManager notebook, string name, float x, float y, float w, float h)
    {
        GameObject go = b.Obj(name);
        go.transform.SetParent(notebook.UICamera.transform, false);
        go.transform.localPosition = new Vector3(x, y, 10f);
        go.layer = LayerMask.NameToLayer("Notebook");
        go.AddComponent<BoxCollider2D>().size = new Vector2(w, h);
        return go;
    }

    static ItemNotification Notification(SceneBuilder b, string name)
    {
        GameObject background = b.Obj(name, null, 0f, 1f);
        return b.Add<ItemNotification>(name, n =>
        {
            n.background = background.AddComponent<SpriteRenderer>();
            n.PreText = TextLine(b, name + ".PreText", background.transform, 1f);
            n.ItemText = TextLine(b, name + ".ItemText", background.transform, 0.5f);
            n.item = b.Obj(name + ".Item", background.transform).AddComponent<SpriteRenderer>();
            n.fadeTime = 0.5f;
            n.showTime = 1f;
            n.picSize = 2f;
        });
    }

    static ItemDescription Description(SceneBuilder b, string name)
    {
        Transform panel = b.Obj(name).transform;
        return b.Add<ItemDescription>(name, d =>
        {
            d.Background = b.Obj(name + ".Background", panel).AddComponent<SpriteRenderer>();
            d.ItemPic = b.Obj(name + ".Pic", panel).AddComponent<SpriteRenderer>();
            d.TitleText = TextLine(b, name + ".Title", panel, 1f);
            d.ContentText = TextLine(b, name + ".Content", panel, 0f);
            d.picSize = 2f;
        });
    }

    static LiHeuiTextController TextLine(SceneBuilder b, string name, Transform parent, float y)
    {
        GameObject go = b.Obj(name, parent, 0f, y);
        LiHeuiTextController text = go.AddComponent<LiHeuiTextController>();
        text.textMesh = go.AddComponent<TextMesh>();
        return text;
    }
}
