// The scene files' part for the later prologue scenes (river and bridge, corridor blackout, health centre, night,
// flood and logo) and the small pieces of act 1 that their scripts tie; see Scenes.cs.
using System.Collections.Generic;
using System.Linq;
using WellFired;
using UnityEngine;

public static partial class Scenes
{
    // Scene 11, by the river: the opening sequence (from 2 s), Ray's lines, the closing sequence, a fade to the bridge.
    static void Scene11(SceneBuilder b)
    {
        GameScene(b, -10f, 10f);
        b.Get<LiHeuiController>();
        b.Add<AudioLogic_S11>("AudioLogic_S11", a => a.riverFlow = b.Add<AudioSource>("RiverFlow", s => { s.playOnAwake = false; s.clip = Asset<AudioClip>("RiverFlow"); }));
        b.Add<Scene11_StartLogic>("StartLogic", s =>
        {
            s.sequence = Sequence(b, "OpeningSequence", 5f);
            s.afterSequenceLiHeui = Remark(b, "StartLogic.afterSequenceLiHeui");
            s.endSequence = Sequence(b, "EndSequence", 3f);
            s.nextScene = "A0_S9_bridge";
        });
    }

    // The bridge: an opening (control back after it), a zone where running turns to walking, the collapse when both
    // reach their marks, then Fong hurt in a zone beyond, whose sequence changes the scene before it ends.
    static void Bridge(SceneBuilder b)
    {
        GameScene(b, -10f, 16f);
        b.Get<LiHeuiController>();
        b.Get<MainCharacterController>().run = true;
        b.Add<AudioLogic_S18>("AudioLogic_S18", a => a.savable = b.Add<Scene18_Savable>("AudioLogic_S18", s => s.NightArrive = Global<SavableBoolean>("NightArrive")));
        b.Add<Scene11_TestLogic>("TestLogic", t =>
        {
            t.sequence = Sequence(b, "BridgeOpening", 2f);
            t.FirstLiHeui = Remark(b, "TestLogic.FirstLiHeui");
        });
        b.Add<Scene11ChangeToWalkScript>("ChangeToWalk", w => w.trigger = Zone<PlayerTouchTrigger>(b, "WalkZone", 5.5f, 1f));
        GameObject hurt = b.Obj("FongHurtLogic");
        b.Add<BridgeBreakLogic>("BridgeBreak", l =>
        {
            l.trigger = Zone<PlayerTouchTrigger>(b, "BridgeZone", 8f, 1f);
            l.fongReadyPos = b.Obj("FongReadyPos", null, 10f, -2f).transform;
            l.weiReadyPos = b.Obj("WeiReadyPos", null, 9f, -2f).transform;
            l.bridgeBreakSequence = Sequence(b, "BridgeBreakSequence", 3f);
            l.liHeuiDialogue = Remark(b, "BridgeBreak.liHeuiDialogue");
            l.fongAnimator = b.Add<Animator>(b.Obj("Fong", null, 10f, -2f).name, a => a.enabled = false);
            l.fongHurtLogic = hurt;
        });
        b.Add<Scene11_FongHurt>(hurt.name, f =>
        {
            f.trigger = Zone<PlayerTouchTrigger>(b, "FongHurtZone", 13f, 1f);
            f.trigger.transform.SetParent(hurt.transform, true);
            f.sequence = Sequence(b, "FongHurtSequence", 3f);
            f.hurtDialogueList = Remark(b, "FongHurt.hurtDialogueList");
            Event<USSendMessageChangeSceneEvent>(b, f.sequence, "FongHurtSequence.ChangeScene", 2.5f, e =>
            {
                e.levelName = "Scene18_WeiClassroom_FongHurtA";
                e.type = TeleportScript.PositionType.PositionX;
                e.positionX = -3f;
                e.faceState = MainCharacterController.MoveState.FaceRight;
                e.fadeInTime = 1f;
            });
        });
        hurt.SetActive(false);
    }

    // The pieces of scenes made elsewhere that these scripts tie.
    static partial void PrologueLatePieces(SceneBuilder b, string scene)
    {
        switch (scene)
        {
            case "Scene13_ClassroomBuildingB":
                GhostChase(b);
                break;
            case "Scene12_ClassroomBuildingConnect":
                b.Add<BunnyLogic>("BunnyLogic", l => l.bunny = b.Obj("Bunny", null, 4f, -2f));
                b.Obj("Bunny").SetActive(false);
                break;
            case "Scene14_HealthCenter":
                HealthCentre(b);
                break;
            case "A1_S1":
                Cameo(b);
                break;
            case "A1_S17":
                // Glass on the instructor's way (a 3D trigger), shown when the instructor's own 3D collider enters it.
                GameObject instructor = b.Obj("instructor", b.Obj("Ghost").transform);
                instructor.AddComponent<Collider>().size = new Vector3(1f, 3f, 1f);
                GameObject glass = b.Obj("BrokenGlass", null, 12f, -1f);
                glass.AddComponent<SpriteRenderer>();
                glass.AddComponent<Collider>().isTrigger = true;
                glass.AddComponent<glass_broken>();
                instructor.layer = glass.layer = LayerMask.NameToLayer("Ignore Raycast");
                break;
            case "A1_S5":
                // The ghost at the window, gone for good once the player walks by.
                b.Add<a1_s5_creepy_window_logic>("CreepyWindow", l =>
                {
                    l.creepyWindowGhost = b.Obj("CreepyWindowGhost", null, 2f, 0f);
                    l.trigger = Zone<PlayerTouchTrigger>(b, "CreepyWindowZone", 1f, 0.5f);
                });
                break;
        }
    }

    // The streamer cameo in A1_S1: a guest per streamer, hidden, with a note that gives its page; the intro gives the
    // streamer's own page.
    static void Cameo(SceneBuilder b)
    {
        LetsPlayLogic cameo = b.Add<LetsPlayLogic>("LetsPlay");
        A1_S1_IntroLogic intro = b.Get<A1_S1_IntroLogic>();
        const System.Reflection.BindingFlags field = System.Reflection.BindingFlags.IgnoreCase | System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.Instance;
        foreach (string guest in CameoGuests)
        {
            GameObject ob = b.Obj(guest, null, -3f, -2f);
            Interactable note = Clickable(b, guest + "Note", -3f, Interactable.InteractType.ToObjectPosition, Interactable.HintType.ColorChange, MainCharacterController.MoveState.FaceIn);
            note.transform.SetParent(ob.transform, true);
            SimpleNoteGrabber grabber = b.Add<SimpleNoteGrabber>(note.name, g =>
            {
                g.interactable = note;
                g.note = Page(guest + "Note");
                g.TakenBoolean = new SavableBoolean { id = note.name + "_Taken" };
            });
            typeof(LetsPlayLogic).GetField(guest, field).SetValue(cameo, ob);
            typeof(LetsPlayLogic).GetField(guest + "Note", field).SetValue(cameo, grabber);
            typeof(A1_S1_IntroLogic).GetField(guest, field).SetValue(intro, Page(guest + "Page"));
            ob.SetActive(false);
        }
    }

    static readonly string[] CameoGuests = { "LouPi", "MayZi", "Egg", "JieLin", "FishDry", "WuChu", "Ashin", "LittleM" };

    // Scene 14's room (the viewer, box and cabinet are Scenes.Items.cs' and Scenes.Walk.cs'): the light switch and its
    // lamps, the dark room's line, the curtain before the viewer (nearer the camera and scaled to the viewer's width,
    // so the viewer is clickable only when it is open), the ghost's mesh, the stroller that creeps on a return visit, the revive after the corridor.
    static void HealthCentre(SceneBuilder b)
    {
        Interactable curtain = Door(b, "Curtain", 0.95f, Interactable.InteractType.ToObjectPosition);
        curtain.transform.position = new Vector3(0.95f, -2f, 0.5f); // behind Ray (an item dragged onto Ray before the closed curtain)
        curtain.transform.localScale = new Vector3(0.15f, 0.3f, 1f);
        b.Obj("Viewer").transform.position += new Vector3(0f, 0f, 1f);
        Scene14_CurtainLogic curtainLogic = b.Add<Scene14_CurtainLogic>("CurtainLogic", c =>
        {
            c.curtainAnimator = curtain.gameObject.AddComponent<Animator>();
            c.curtainInteractable = curtain;
            c.curtainCollider = curtain.GetComponent<BoxCollider2D>();
            c.curtainSound = Source(b, "CurtainSound", c.transform);
        });
        Scene14_VisionLogic vision = b.Get<Scene14_VisionLogic>();
        vision.curtainLogic = curtainLogic;
        vision.checkKeyText = vision.checkKeyText ?? Remark(b, "KeyLines");
        vision.checkBoxText = vision.checkBoxText ?? Remark(b, "LightBoxLines");
        vision.checkBoxText2 = vision.checkBoxText2 ?? Remark(b, "LightBoxLines2");
        // The face that jumps out on leaving the viewer lit once the key is taken: hidden until then.
        vision.ghostFaceOb = b.Obj("GhostFace", null, 1f, 0f);
        vision.scaryFaceRenderer = vision.ghostFaceOb.AddComponent<SpriteRenderer>();
        vision.ghostFaceOb.SetActive(false);
        vision.ghostSound = Source(b, "GhostFaceSound", null, "ghostFace");
        MeshRenderer ghost = b.Add<MeshRenderer>("GhostMesh");
        b.Add<Scene14_GhostLogic>("GhostMesh", g => g.ghostRenderer = ghost);
        Interactable dark = Door(b, "DarkRoom", 1.5f, Interactable.InteractType.ToObjectPosition);
        dark.transform.position = new Vector3(1.5f, -2f, 0.5f);
        dark.GetComponent<BoxCollider2D>().size = new Vector2(6f, 3f);
        b.Add<Scene14_OpenLight>("LightLogic", l =>
        {
            l.interactable = Door(b, "Switch", -3.5f, Interactable.InteractType.ToObjectPosition);
            l.switchRenderer = l.interactable.gameObject.AddComponent<SpriteRenderer>();
            l.LampRAnimator = b.Add<Animator>("LampR");
            l.LampLAnimator = b.Add<Animator>("LampL");
            l.playerAnimator = b.Obj("Player").GetComponent<Animator>() ?? b.Obj("Player").AddComponent<Animator>();
            l.cabinetInteractable = b.Obj("Cabinet");
            l.curtainCollider = curtainLogic.curtainCollider;
            l.ghostRenderer = ghost;
            l.darkRoomInteractable = dark;
            l.darkRoomCollider = dark.GetComponent<BoxCollider2D>();
            l.darkRoomBubble = Lines(b, "DarkRoomLines");
            l.ghostSound = Source(b, "GhostSound", l.transform, "ghost");
        });
        Interactable stroller = Door(b, "Stroller", 4.2f, Interactable.InteractType.ToObjectPosition);
        b.Add<scene14_strollerLogic>("StrollerLogic", l =>
        {
            l.strollerAnimator = stroller.gameObject.AddComponent<Animator>();
            l.strollerInteractable = stroller;
            l.strollBubbleDialogue = Lines(b, "StrollerLines");
            l.trigger = Zone<PlayerTouchTrigger>(b, "StrollerZone", 3.8f, 0.5f);
            l.creepCollider = b.Add<BoxCollider2D>(b.Obj("StrollerCreep", null, 4.6f, -2f).name, c => c.enabled = false);
            l.strollerSound = Source(b, "StrollerSound", l.transform);
        });
        b.Add<Scene14_ReviveLogic>("Revive");
    }

    // Scene 13's ghost (its lamps, switch, zones and doors are Scenes.Doors.cs'): the switch's sprite, the grandmother
    // and the scare, the camera and its filters, the health door's collider, the hand that chases the player to the
    // switch and, catching him, wakes him in the health centre; the zone fires on every visit while the lamps are out.
    static void GhostChase(SceneBuilder b)
    {
        GameObject cam = b.Obj("Main Camera");
        PlayerTouchTrigger ghost = b.Get<Scene13_GhostHandLogic>().ghostTrigger;
        ghost.oneTimeTrigger = false;
        b.Get<SimpleNoteGrabber_Floor>().note = Page("SpyNote");
        // The switch's looks: one before the blackout, the other (off until the lamps are relit) after it.
        foreach (string look in new[] { "LightSwitch.Before", "LightSwitch.After" })
            b.Add<Observable>(look, o => o.firstTimeCheckDatas = o.secondTimeCheckDatas = new List<string> { look });
        b.Add<Observable>("LightSwitch.After").enabled = false;
        b.Add<Scene13_GhostLogoic>("GhostLights", g =>
        {
            g.swtichRenderer = b.Obj("LightSwitch").GetComponent<SpriteRenderer>() ?? b.Obj("LightSwitch").AddComponent<SpriteRenderer>();
            g.grandMomOb = b.Obj("GrandMom", null, 0f, -2f);
            g.grandMomAnimator = g.grandMomOb.AddComponent<Animator>();
            g.grandMomOb.SetActive(false);
            g.fxAnimator = b.Add<Animator>("ScareFx");
            g.proCamera2D = cam.GetComponent<Com.LuisPedroFonseca.ProCamera2D.ProCamera2D>();
            g.healthCenterCollider = b.Obj("HealthCenterTeleport").GetComponent<BoxCollider2D>();
            g.grandMomShockDialogue = Lines(b, "ShockLines");
        });
        b.Add<Scene13_GhostHandLogic>("GhostHand", h =>
        {
            h.ghostHand = b.Obj("Hand", null, 12f, -2f);
            BoxCollider2D touch = h.ghostHand.AddComponent<BoxCollider2D>();
            touch.isTrigger = true;
            h.ghostHand.layer = LayerMask.NameToLayer("Ignore Raycast");
            KillSensor kill = h.ghostHand.AddComponent<KillSensor>();
            kill.killEvent = new UnityEngine.Events.UnityEvent();
            kill.killEvent.AddListener(h.playerDieEvent);
            kill.changeSceneData = new GameCore.ChangeSceneDataStruct
            {
                levelName = "Scene14_HealthCenter", playerPos = new Vector2(-3f, 0f), positionType = TeleportScript.PositionType.PositionX,
                characterDirection = MainCharacterController.MoveState.FaceRight,
            };
            h.ghostHand.SetActive(false);
            h.ghostHandSound = Source(b, "GhostHandSound", h.transform, "ghostHand", true);
            h.ghostHandAnchors = b.Obj("HandAnchors");
            h.offsetMinAnchor = b.Obj("HandAnchors.Min", h.ghostHandAnchors.transform, -10f, -2f).transform;
            h.offsetMaxAnchor = b.Obj("HandAnchors.Max", h.ghostHandAnchors.transform, 8f, -2f).transform;
            h.proCamera = cam.GetComponent<Com.LuisPedroFonseca.ProCamera2D.ProCamera2D>();
            h.fxCameraAnimator = b.Add<Animator>("Main Camera");
            h.color_BCS = b.Add<CameraFilterPack_Color_BrightContrastSaturation>("Main Camera");
            h.blur_movie = b.Add<CameraFilterPack_Blur_Movie>("Main Camera");
            h.color_HSV = b.Add<CameraFilterPack_Colors_HSV>("Main Camera");
            h.heartBeat = Asset<AudioClip>("heartBeat");
            h.bodyFallSound = Asset<AudioClip>("bodyFall");
        });
    }

    // The cameo pages in the notebook's register; the flags the viewer shares with act 1's light box.
    static partial void PreparePrologueLate(SceneBuilder b, Component c)
    {
        NotebookManager notebook = c as NotebookManager;
        if (notebook != null && notebook.allPages != null)
            foreach (string guest in CameoGuests) notebook.allPages.AddRange(new[] { Page(guest + "Note"), Page(guest + "Page") }.Where(p => !notebook.allPages.Contains(p)).ToList());
        A1_S10_Savable a1s10 = c as A1_S10_Savable;
        if (a1s10 != null && a1s10.lightBoxChecked == null)
        {
            a1s10.lightBoxChecked = Global<SavableBoolean>("lightBoxChecked");
            a1s10.keyGot = Global<SavableBoolean>("A1_S10_keyGot");
        }
    }

    // A cutscene of the given length.
    static USSequencer Sequence(SceneBuilder b, string name, float duration)
    {
        return b.Add<USSequencer>(name, s => s.Duration = duration);
    }

    // Scene 15: the logo 7 s after the level starts, then the title.
    static void Scene15(SceneBuilder b)
    {
        GameScene(b, -6f, 6f);
        b.Add<AudioLogic_S15>("AudioLogic_S15", a => a.originalSnap = Snapshot("Scene15_Logo"));
        b.Add<Scene15_LogoLogic>("LogoLogic", l => l.sequence = Sequence(b, "LogoSequence", 4f));
    }

    // Scene 16, the storage room: night falls as it loads.
    static void Scene16(SceneBuilder b)
    {
        GameScene(b, -6f, 6f);
        b.Add<AudioLogic_S16>("AudioLogic_S16", a => { a.originalSnap = Snapshot("Scene16_Storage"); a.storageDoor = Source(b, "storageDoor", a.transform, "storageDoor"); });
        b.Add<Scene16_NightFallLogic>("NightFall", l => l.savable = b.Add<Scene16_Savable>("NightFall", s => s.NightArrive = Global<SavableBoolean>("NightArrive")));
    }

    // Scene 18, Wei's classroom with Fong hurt, entered by Scene 17's front door (A) or back door (B): the first
    // visit hides the player behind a fake Wei while Ray talks, then play starts from the mark; later visits skip it.
    static void Scene18(SceneBuilder b, string scene, float door)
    {
        GameScene(b, -8f, 8f);
        b.Get<LiHeuiController>();
        b.Add<AudioLogic_S18>("AudioLogic_S18", a =>
        {
            a.originalSnap = Snapshot(scene);
            a.savable = b.Add<Scene18_Savable>("Intro", s => s.NightArrive = Global<SavableBoolean>("NightArrive"));
        });
        b.Add<Scene18_IntroLogic>("Intro", l =>
        {
            l.fongAnimator = b.Add<Animator>("Ray");
            l.dialogueList = Remark(b, "Intro.dialogueList");
            l.fakeWei = b.Obj("FakeWei", null, -2f, -2f);
            l.playerInitPos = b.Obj("PlayerInitPos", null, -1f, -2f).transform;
        });
        b.Add<TeleportScript>(Door(b, "ToCorridor", door, Interactable.InteractType.ToObjectPosition).name, t =>
        {
            t.levelName = "Scene17_ClassroomBuildingA_2F_night";
            t.type = TeleportScript.PositionType.PositionX;
            t.positionX = door < 0 ? -6f : 6f;
            b.None(t, "beforeBubbleDialogue");
        });
    }

    // Scene 19, Wei's classroom flooded: the player walks to the ready mark, the flood plays and leads to Scene 15.
    static void Scene19(SceneBuilder b)
    {
        GameScene(b, -8f, 8f);
        b.Add<AudioLogic_S19>("AudioLogic_S19", a => { a.originalSnap = Snapshot("Scene19_WeiClassroom_Flooded"); a.frontDoor = Source(b, "frontDoor", a.transform, "frontDoor"); });
        b.Add<Scene19_Logic>("Flood", l =>
        {
            l.readyPos = b.Obj("ReadyPos", null, 4f, -2f).transform;
            l.floodSequencer = Sequence(b, "FloodSequence", 5f);
            l.rayAnimator = b.Add<Animator>("Ray");
            Event<USSendMessageChangeSceneEvent>(b, l.floodSequencer, "FloodSequence.ChangeScene", 4f, e => e.levelName = "Scene15_Logo");
        });
    }

    // Scene 17, the classroom building's first floor at night: Wei's classroom doors (Scene 18 before the bandage,
    // Scene 19 after it); once the bandage is got, a zone before the window walks the player to it and to the door.
    static void Scene17(SceneBuilder b)
    {
        GameScene(b, -10f, 10f);
        PlayerTouchTrigger zone = Trigger(b, "WindowTrigger", 2f);
        zone.transform.parent.gameObject.SetActive(true);
        b.Add<Scene17_AfterBandageLogic>("AfterBandage", l =>
        {
            l.savable = b.Add<Scene17_Savable>("AfterBandage", s => s.badageGot = Global<SavableBoolean>("BandageGot"));
            l.trigger = zone;
            l.boxCollider = zone.GetComponent<BoxCollider2D>();
            l.lookWindow = b.Obj("LookWindow", null, 5f, -2f).transform;
            l.DoorPos = b.Obj("DoorPos", null, 8f, -2f).transform;
            l.whereRayDialogue = Lines(b, "AfterBandage.whereRayDialogue");
            l.teleportScript = b.Add<TeleportScript>(Door(b, "FrontDoorS19", 8f, Interactable.InteractType.ToObjectPosition).name, t =>
            {
                t.levelName = "Scene19_WeiClassroom_Flooded";
                t.type = TeleportScript.PositionType.Percentage;
                t.playerPos = 50;
                b.None(t, "beforeBubbleDialogue");
            });
            l.frontDoorS19 = l.teleportScript.gameObject;
            l.backDoorS19 = Corridor(b, "BackDoorS19", -8f, "Scene19_WeiClassroom_Flooded");
            l.frontDoorS18 = Corridor(b, "FrontDoorS18", 8f, "Scene18_WeiClassroom_FongHurtA");
            l.backDoorS18 = Corridor(b, "BackDoorS18", -8f, "Scene18_WeiClassroom_FongHurtB");
            l.classroom_ray_background = b.Obj("ClassroomRayBackground");
            l.classroom_no_ray_background = b.Obj("ClassroomNoRayBackground");
            l.frontDoorS19.SetActive(false);
            l.backDoorS19.SetActive(false);
        });
        b.Add<AudioLogic_S17>("AudioLogic_S17", a =>
        {
            a.originalSnap = Snapshot("Scene17_ClassroomBuildingA_2F_night");
            a.frontDoor = Source(b, "frontDoor", a.transform, "frontDoor");
            a.backDoor = Source(b, "backDoor", a.transform, "backDoor");
        });
    }

    // A door of the corridor into Wei's classroom, placing the player at its own side.
    static GameObject Corridor(SceneBuilder b, string name, float x, string scene)
    {
        return b.Add<TeleportScript>(Door(b, name, x, Interactable.InteractType.ToObjectPosition).name, t =>
        {
            t.levelName = scene;
            t.type = TeleportScript.PositionType.PositionX;
            t.positionX = x < 0 ? -6f : 6f;
            b.None(t, "beforeBubbleDialogue");
        }).gameObject;
    }
}
