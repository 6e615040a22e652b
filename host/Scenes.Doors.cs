// The scene files' part for doors, area switches, save points, flags and trigger zones; see Scenes.cs.
using System.Collections.Generic;
using Com.LuisPedroFonseca.ProCamera2D;
using SWS;
using UnityEngine;

public static partial class Scenes
{
    // Doors between neighbouring scenes (AudioLogic_S12..S14 name where one arrives from), placing the player
    // by path progress, by X or by X and Y.
    static partial void DoorPieces(SceneBuilder b, string scene)
    {
        // Each case builds only the pieces for the scene it names; any other scene name gets
        // nothing from this method.
        switch (scene)
        {
            case "Scene12_ClassroomBuildingConnect":
                // Door returns the clickable it built, and its name puts the teleport on that same
                // object; Percentage with playerPos 5 places Scene13's player by path progress,
                // facing right.
                b.Add<TeleportScript>(Door(b, "ToClassroomBuildingB", 7.5f, Interactable.InteractType.ToObjectPosition).name, t =>
                {
                    t.levelName = "Scene13_ClassroomBuildingB";
                    t.type = TeleportScript.PositionType.Percentage;
                    t.playerPos = 5;
                    t.faceState = MainCharacterController.MoveState.FaceRight;
                    b.None(t, "beforeBubbleDialogue");
                });
                Stairwell(b);
                break;
            case "Scene13_ClassroomBuildingB":
                SavePoint(b, -2f);
                // The way back is a DoorLogic set to click-and-interact rather than a
                // TeleportScript; its playerPos 90 mirrors the 5 used on the way in, and the
                // player faces left on arrival.
                b.Add<DoorLogic>(Door(b, "ToClassroomBuildingConnect", -11.5f, Interactable.InteractType.ClickAndInteract).name, d =>
                {
                    d.levelName = "Scene12_ClassroomBuildingConnect";
                    d.playerPos = 90;
                    d.faceDirectionAfter = MainCharacterController.MoveState.FaceLeft;
                    b.None(d, "audioLogic");
                });
                // Kept in a local because GhostLights hands this teleport to the lamp logic, which
                // also gets a locked door object at the same x, 11.
                TeleportScript healthDoor = b.Add<TeleportScript>(Door(b, "HealthCenterTeleport", 11f, Interactable.InteractType.ToObjectPosition).name, t =>
                {
                    t.levelName = "Scene14_HealthCenter";
                    t.type = TeleportScript.PositionType.PositionXY;
                    t.positionXY = new Vector2(-4.5f, -2f);
                    t.faceState = MainCharacterController.MoveState.FaceRight;
                    // Ray is placed too (setRayPos), by X only, at -5.5, one unit left of the
                    // player's -4.5, both facing right.
                    t.setRayPos = true;
                    t.rayType = TeleportScript.PositionType.PositionX;
                    t.rayPositionX = -5.5f;
                    t.rayfaceState = MainCharacterController.MoveState.FaceRight;
                    b.None(t, "beforeBubbleDialogue");
                });
                GhostLights(b, healthDoor);
                break;
            case "Scene14_HealthCenter":
                // Arrival x 10 in Scene13 is one unit short of the health centre door at 11 there,
                // facing left, away from it; triggerPosition is an empty object two units further
                // left, at -7.5 on the walk height -2.
                b.Add<TeleportKeepWalkingScript>(Door(b, "ToClassroomBuildingB", -5.5f, Interactable.InteractType.ClickAndInteract).name, t =>
                {
                    t.levelName = "Scene13_ClassroomBuildingB";
                    t.type = TeleportScript.PositionType.PositionX;
                    t.positionX = 10f;
                    t.faceState = MainCharacterController.MoveState.FaceLeft;
                    t.triggerPosition = b.Obj("ToClassroomBuildingB.Exit", null, -7.5f, -2f).transform;
                });
                break;
        }
    }

    // The stairwell, an area of the corridor with its own path, player and camera: stairs lead up to it behind a
    // fade and back down at once.
    static void Stairwell(SceneBuilder b)
    {
        // StairsDown hands control back to the objects named "Player" and "Main Camera", so the
        // corridor is the area holding the scene's own player and camera.
        GameObject hall = b.Obj("Corridor"), stairwell = b.Obj("Stairwell");
        // The stairwell's own path runs from x 30 to 40 at the walk height -2, its two waypoints
        // made children of the path object.
        PathManager path = b.Add<PathManager>("Stairwell.Path", p => p.waypoints = new[]
        {
            b.Obj("Stairwell.Path.Start", p.transform, 30f, -2f).transform, b.Obj("Stairwell.Path.End", p.transform, 40f, -2f).transform,
        });
        MainCharacterController player = Player(b, "Stairwell.Player", path);
        Camera cam = b.Add<Camera>("Stairwell.Camera", c => { c.orthographic = true; c.orthographicSize = 5; c.tag = "MainCamera"; });
        // x 35 is the path's middle; orthographic size 5 makes the view 10 units high.
        cam.transform.position = new Vector3(35f, 0f, -10f);
        // The stairwell player is the one camera target added here.
        b.Add<ProCamera2D>(cam.name, c => c.CameraTargets.Add(new CameraTarget { TargetTransform = player.transform }));
        MainCameraScript view = b.Add<MainCameraScript>(cam.name, m => m.camera = cam);
        // Reparenting with worldPositionStays true keeps the positions set above, while
        // stairwell.SetActive now switches path, player and camera together.
        foreach (Component c in new Component[] { path, player, cam }) c.transform.SetParent(stairwell.transform, true);
        // Going up fades to the stairwell's player at progress 10; the way down, at 30.5 just
        // right of the path's start at 30, switches at once to the corridor's player at progress
        // 62.5.
        Switch(b, "StairsUp", hall, 2f, stairwell, player, view, 10f, InSceneSwitch.SwitchType.Fade);
        Switch(b, "StairsDown", stairwell, 30.5f, hall, b.Add<MainCharacterController>("Player"), b.Add<MainCameraScript>("Main Camera"), 62.5f,
            InSceneSwitch.SwitchType.Direct);
        // Deactivated last, after everything under it is set up, so the stairwell's player and
        // camera start hidden beside the corridor's.
        stairwell.SetActive(false);
    }

    // A way from one area to another: the other area's player placed by progress, its camera made the main one.
    static void Switch(SceneBuilder b, string name, GameObject from, float x, GameObject to, MainCharacterController player, MainCameraScript view, float progress, InSceneSwitch.SwitchType type)
    {
        // After setup the switch's clickable is moved under its source area, keeping world
        // position, so it is active only while that area is; StairsDown starts hidden with the
        // stairwell.
        b.Add<InSceneSwitch>(Door(b, name, x, Interactable.InteractType.ToObjectPosition).name, s =>
        {
            s.switchType = type;
            s.oldNode = from;
            s.newNode = to;
            s.TargetCharacterController = player;
            s.TargetCameraController = view;
            s.CharacterPosition = progress;
            // Each switch built here faces the arriving player right, whichever way the trip goes.
            s.characterDirection = MainCharacterController.MoveState.FaceRight;
        }).transform.SetParent(from.transform, true);
    }

    // Scene 13's lamps: once the bandage is got in the health centre, a trigger zone shows up in the corridor; entering
    // it puts the lamps out one by one, locks the health centre door and sets the ghost hand on the player.
    static void GhostLights(SceneBuilder b, TeleportScript healthDoor)
    {
        // Trigger returns the zone's component; its parent is the hidden area object, which the
        // lamp logic gets in its ...OB fields.
        PlayerTouchTrigger ghost = Trigger(b, "GhostTrigger", 6f), grandMom = Trigger(b, "GrandMomTrigger", 0f);
        Interactable lightSwitch = Door(b, "LightSwitch", -9f, Interactable.InteractType.ToObjectPosition);
        Interactable spyNote = Door(b, "SpyNote", 2f, Interactable.InteractType.ToObjectPosition);
        // Set at x 11, where the health centre teleport stands; it starts hidden, and the lamp
        // logic holds both door objects.
        GameObject locked = b.Obj("HealthCenterDoorLocked", null, 11f, -2f);
        Scene13_GhostHandLogic hand = b.Add<Scene13_GhostHandLogic>("GhostHand", h =>
        {
            h.ghostTrigger = ghost;
            h.lightSwitchInteractable = lightSwitch;
        });
        b.Add<Scene13_GhostLogoic>("GhostLights", g =>
        {
            g.ghostTriggerOB = ghost.transform.parent.gameObject;
            g.ghostTrigger = ghost;
            g.grandMomTriggerOB = grandMom.transform.parent.gameObject;
            g.grandmMomTrigger = grandMom;
            // Fifteen lamps, Lamp0 to Lamp14, get animators; only the first nine also get an
            // AudioSource, each with its own LampShut clip and playOnAwake off, so it sounds only
            // when played.
            for (int i = 0; i < 15; i++) g.LampAnimatorList.Add(b.Add<Animator>("Lamp" + i));
            for (int i = 0; i < 9; i++) g.LampSoundList.Add(b.Add<AudioSource>("Lamp" + i, a => { a.playOnAwake = false; a.clip = Asset<AudioClip>("LampShut" + i); }));
            g.switchInteractable = lightSwitch;
            // Two children of the light switch, Before and After, each an Observable on the same
            // switch clickable.
            g.switchObservableBefore = b.Add<Observable>(b.Obj("LightSwitch.Before", lightSwitch.transform).name, o => o.interactable = lightSwitch);
            g.switchObservableAfter = b.Add<Observable>(b.Obj("LightSwitch.After", lightSwitch.transform).name, o => o.interactable = lightSwitch);
            g.HealthCenterTeleport = healthDoor;
            g.healthDoorOb = healthDoor.gameObject;
            g.healthDoorLockedOb = locked;
            g.spyNote = spyNote.gameObject;
            g.noteScript = b.Add<SimpleNoteGrabber_Floor>(spyNote.name, n => n.interactable = spyNote);
            g.ghostHandLogic = hand;
            g.playerBubble = b.Add<BubbleDialogueController>("Player");
            g.PlayerWhatHappennedText = "The lights... what happened?";
        });
        // Both start hidden, after the lamp logic has been given them.
        locked.SetActive(false);
        spyNote.gameObject.SetActive(false);
    }

    // A zone on the walk path that the player sets off by walking in, inside an area shown by the scene's logic.
    static PlayerTouchTrigger Trigger(SceneBuilder b, string name, float x)
    {
        // The area is deactivated before the component is added, so the trigger's Awake waits
        // until the scene's logic activates the area.
        GameObject area = b.Obj(name + "Area");
        GameObject zone = b.Obj(name, area.transform, x, -2f);
        // Ignore Raycast is the zones' layer: it is outside Physics2D's default raycast layers,
        // and PrepareHazards turns off its collisions with the Interactable layer.
        zone.layer = LayerMask.NameToLayer("Ignore Raycast");
        zone.AddComponent<BoxCollider2D>().isTrigger = true;
        area.SetActive(false);
        return zone.AddComponent<PlayerTouchTrigger>();
    }

    // A save point: clicked, it asks whether to save.
    static void SavePoint(SceneBuilder b, float x)
    {
        // One node with the Yes/No options shown; SavePointLogic gets this list as its dialogue.
        BubbleDialogueList question = b.Add<BubbleDialogueList>("SavePoint.Question", q => q.nodes = new List<BubbleDialogueList.Node>
        {
            new BubbleDialogueList.Node { content = "Save the game?", advance = new BubbleDialogueList.Advanced { ShowYesNoOption = true } },
        });
        Interactable point = Door(b, "SavePoint", x, Interactable.InteractType.ToObjectPosition);
        // Faces in, as the clickables in the act 1 scenes do.
        point.facing = MainCharacterController.MoveState.FaceIn;
        b.Add<SavePointLogic>(point.name, s => { s.interact = point; s.dialogue = question; });
    }

    // The flags scenes 13 and 14 share (one id each). The core's register of the game's items and pages (what a save
    // names) and its item bar's slots (slot 0 the notebook's, and one for each item held at once in act 1); its often
    // used sounds (item found, page, save, the player's breath, heartbeat, hits, deaths). The yes/no bubbles: a bubble
    // over each character, the core's pool of bubble interfaces with their Yes and No options, seen by the core's UI
    // camera on the UI layer.
    static partial void PrepareDoors(SceneBuilder b, Component c)
    {
        // Runs on each component the builder prepares; most blocks check the field they set first,
        // so another pass over the same component leaves them alone. Players and Ray alike get a
        // bubble controller if they lack one.
        if ((c is MainCharacterController || c is RayController) && c.GetComponent<BubbleDialogueController>() == null)
            c.gameObject.AddComponent<BubbleDialogueController>();
        Scene13_Savable s13 = c as Scene13_Savable;
        // A null BandageGot marks an unset savable; both scenes get the same ids, e.g.
        // S14_CurtainOpen for Scene13's S14_CurtainOpen and for Scene14's CurtainOpen.
        if (s13 != null && s13.BandageGot == null)
        {
            s13.BandageGot = Global<SavableBoolean>("BandageGot");
            s13.S14_CurtainOpen = Global<SavableBoolean>("S14_CurtainOpen");
            s13.S14_IsLightOn = Global<SavableBoolean>("S14_IsLightOn");
            s13.S13_KilledByGhost = Global<SavableBoolean>("S13_KilledByGhost");
            s13.S13_LampClosed = Global<SavableBoolean>("S13_LampClosed");
        }
        Scene14_Savable s14 = c as Scene14_Savable;
        if (s14 != null && s14.BandageGot == null)
        {
            s14.BandageGot = Global<SavableBoolean>("BandageGot");
            s14.CurtainOpen = Global<SavableBoolean>("S14_CurtainOpen");
            s14.IsLightOn = Global<SavableBoolean>("S14_IsLightOn");
            s14.S13_KilledByGhost = Global<SavableBoolean>("S13_KilledByGhost");
            s14.S13_LampClosed = Global<SavableBoolean>("S13_LampClosed");
        }
        GameAudio audio = c as GameAudio;
        if (audio != null && audio.GetComponent<AudioClipManager>() == null)
        {
            // Sixteen clips in this order, e.g. 0 itemDiscovery, 2 save, 8 hit, 15 buzz; the guard
            // is the manager, which is added last, so a GameAudio is filled only once.
            AudioClipLists sfx = audio.gameObject.AddComponent<AudioClipLists>();
            foreach (string clip in new[] { "itemDiscovery", "flipPage", "save", "gasp1", "gasp2", "gasp3", "breathing", "heartbeat", "hit", "sfx9", "sfx10", "death1", "death2", "death3", "putBowl", "buzz" })
                sfx.curClips.Add(Asset<AudioClip>(clip));
            audio.gameObject.AddComponent<AudioClipManager>().OftenUsedSFX = sfx;
        }
        ItemManager items = c as ItemManager;
        if (items != null && items.nodes == null)
        {
            items.nodes = new List<ItemUINode>();
            // Eight slots in a row at y -4, x = -7 + 2i: slot 0 at -7, slot 7 at 7; each gets a
            // sprite, a collider and TouchScript tap and pan gestures.
            for (int i = 0; i < 8; i++)
            {
                GameObject slot = b.Obj("ItemSlot" + i, items.transform, -7f + 2f * i, -4f);
                items.nodes.Add(b.Add<ItemUINode>(slot.name, n =>
                {
                    n.manager = items;
                    n.Sprite = slot.AddComponent<SpriteRenderer>();
                    n.collider = slot.AddComponent<BoxCollider2D>();
                    n.tap = slot.AddComponent<TouchScript.Gestures.TapGesture>();
                    n.pan = slot.AddComponent<TouchScript.Gestures.PanGesture>();
                }));
            }
        }
        NotebookManager notebook = c as NotebookManager;
        // A null allPages starts with only the SpyNote page; PrepareAct1End appends to this list
        // with AddRange, skipping pages already in it.
        if (notebook != null && notebook.allPages == null) notebook.allPages = new List<NotePageInterface> { b.Add<NotePageInterface>("SpyNote") };
        GameCoreInstance core = c as GameCoreInstance;
        // Not guarded like the blocks around it: every pass sets UIcamera from UICamera again.
        if (core != null) core.UIcamera = UICamera(b);
        BubbleOptionManager options = c as BubbleOptionManager;
        if (options != null)
        {
            options.uiCamera = UICamera(b);
            // The mask names the UI layer, the layer Option puts each Yes and No object on.
            options.mask = LayerMask.GetMask("UI");
        }
        DialoguerManager dialogue = c as DialoguerManager;
        // Three bubble interfaces, Bubble0 to Bubble2, form the pool.
        if (dialogue != null && dialogue.allDialogueInterface == null)
            dialogue.allDialogueInterface = new List<TextDialogueInterface>
            {
                b.Add<TextDialogueInterface>("Bubble0"), b.Add<TextDialogueInterface>("Bubble1"), b.Add<TextDialogueInterface>("Bubble2"),
            };
        TextDialogueInterface bubble = c as TextDialogueInterface;
        // A null YesOption marks a bubble not yet set up; Yes sits 0.3 left of its centre and No
        // 0.3 right, both 0.8 below.
        if (bubble != null && bubble.YesOption == null)
        {
            bubble.uiCamera = UICamera(b);
            bubble.spriteType = new List<Sprite> { Asset<Sprite>("bubble1"), Asset<Sprite>("bubble2"), Asset<Sprite>("bubble3") };
            bubble.YesOption = Option(b, bubble, "Yes", true, -0.3f);
            bubble.NoOption = Option(b, bubble, "No", false, 0.3f);
        }
    }

    static Camera UICamera(SceneBuilder b)
    {
        return b.Add<Camera>("UICamera", cam =>
        {
            // Depth 1 draws it after cameras of lower depth, such as one at the default 0; its
            // culling mask keeps it to the UI layer.
            cam.depth = 1;
            cam.cullingMask = LayerMask.GetMask("UI");
            cam.transform.localPosition = new Vector3(0, 0, -10);
        });
    }

    static SpriteRenderer Option(SceneBuilder b, TextDialogueInterface bubble, string name, bool value, float x)
    {
        GameObject go = b.Obj(bubble.name + "." + name, bubble.transform, x, -0.8f);
        // The builder gets the longer name bubble.name + ".Yes", then the object is renamed to
        // plain Yes or No.
        go.name = name;
        go.layer = LayerMask.NameToLayer("UI");
        go.AddComponent<BoxCollider2D>().size = new Vector2(0.5f, 0.4f);
        // optionValue is true for Yes and false for No.
        go.AddComponent<OptionHoverEffect>().optionValue = value;
        // Hidden on creation; the SpriteRenderer returned becomes the bubble's YesOption or
        // NoOption.
        go.SetActive(false);
        return go.AddComponent<SpriteRenderer>();
    }

    // A clickable object on the walk path (a door, a switch, a save point).
    static Interactable Door(SceneBuilder b, string name, float x, Interactable.InteractType type)
    {
        // Each clickable sits at the walk height -2 with a 1 by 3 collider, and the Interactable
        // goes on that same object; callers add their logic by its name.
        b.Obj(name, null, x, -2f);
        b.Add<BoxCollider2D>(name, c => c.size = new Vector2(1f, 3f));
        return b.Add<Interactable>(name, i => i.interactType = type);
    }
}
