// The scene files' part for the prologue's early scenes (class dream, Wei's classroom, the gate, the tool room, the
// big hall and its outside and storage); see Scenes.cs.
using System.Collections.Generic;
using Com.LuisPedroFonseca.ProCamera2D;
using WellFired;
using SWS;
using UnityEngine;

public static partial class Scenes
{
    /// <summary>
    /// Picks this scene's pieces by the scene name with a switch. A name with no case adds nothing.
    /// Each case builds its objects through the builder's Obj, Add and Get and through the shared
    /// helpers further down, such as Way, Spot, Question and Looked.
    /// </summary>
    static partial void PrologueEarlyPieces(SceneBuilder b, string scene)
    {
        switch (scene)
        {
            case "Scene0_Classroom":
                // The class dream: a cutscene that plays by itself (music, the instructor's voice), then Wei wakes in Scene 1.
                b.Add<Scene0_hideHandLogic>("HideHand", h => h.fakeHand = b.Obj("FakeHand", null, 1f, -1f));
                b.Add<WeisClassLogic>("WeisClass");
                // The instructor's source loops its clip from volume 0, so it is silent until the
                // sequence sends turnOnInstructor to the same audio object at 2 seconds.
                AudioLogic_S00 s00 = b.Add<AudioLogic_S00>("AudioLogic_S00", a => a.instructorSound = b.Add<AudioSource>("Instructor", s => { s.clip = Asset<AudioClip>("instructorSound"); s.loop = true; s.volume = 0f; }));
                // The cutscene lasts 10 seconds. Its three events fall inside that length: the
                // music at 0.5, the instructor at 2 and the scene change at 9.
                USSequencer lesson = Sequence(b, "ClassSequence", 10f);
                Event<USSendMessageEvent>(b, lesson, "PlayBGM", 0.5f, e => { e.receiver = s00.gameObject; e.action = "playBGM"; });
                Event<USSendMessageEvent>(b, lesson, "TurnOnInstructor", 2f, e => { e.receiver = s00.gameObject; e.action = "turnOnInstructor"; });
                // At 9 seconds the scene changes to Scene1_WeiClassroom. The player is placed at
                // progress 50, facing right.
                Event<USSendMessageChangeSceneEvent>(b, lesson, "ToWeiClassroom", 9f, e =>
                {
                    e.levelName = "Scene1_WeiClassroom";
                    e.playerPos = 50;
                    e.faceState = MainCharacterController.MoveState.FaceRight;
                });
                // The sequence plays by itself on load through AutoPlaySequence, since nothing in
                // the class dream is clicked.
                b.Add<AutoPlaySequence>("ClassSequence", a => a.sequence = lesson);
                break;
            case "Scene1_WeiClassroom":
                ExitDialog(b);
                // The intro logic gets a ProCamera2D added to the object named "Main Camera".
                b.Get<Scene1_IntroLogic>().proCamera2d = b.Add<ProCamera2D>("Main Camera");
                AudioLogic_S01 s01 = b.Add<AudioLogic_S01>("AudioLogic_S01");
                // The wake-up sequence is created inline and holds one event. At 5 seconds it
                // sends weiWokeAmbience to the scene's audio logic.
                Event<USSendMessageEvent>(b, b.Add<USSequencer>("WakeUpSequence"), "WeiWokeAmbience", 5f, e => { e.receiver = s01.gameObject; e.action = "weiWokeAmbience"; });
                // Progress 5 is below 50, so Way makes the player face right on arrival at the
                // gate.
                Way(b, "ToGate", 4.5f, "Scene2_SchoolGate", 5f);
                // The item that works the iron gate's switch in Scene 2.
                Interactable key = Spot(b, "GateKey", -3f);
                // The gate item is not among ItemNames; PreparePrologueEarly adds it to the item
                // manager's register.
                b.Add<SimpleItemGrabberScript>(key.name, g => { g.interactable = key; g.item = Item("GateKey"); });
                break;
            case "Scene2_SchoolGate":
                // The flower (a page), the circuit box whose cover hides the iron gate's switch, the way out behind the gate.
                Scene2AllSavable s2 = b.Add<Scene2AllSavable>("Scene2Savable");
                // Progress 90 is at least 50, so the player arrives at the classroom facing left.
                Way(b, "ToClassroom", -7.5f, "Scene1_WeiClassroom", 90f);
                Interactable flower = Spot(b, "Flower", -4f);
                b.Add<Scene2FlowerLogic>("Flower", f =>
                {
                    f.flower = flower;
                    f.before = Question(b, "Flower.before");
                    f.after = Lines(b, "Flower.after");
                    f.newPage = Page("FlowerPage");
                    // In Scene 2 the flower logic's second flag holder, savable2, is set to none;
                    // Scene 16 does the reverse. Each scene leaves empty the holder it does not
                    // own.
                    b.None(f, "savable2");
                });
                // The dead flower's object starts hidden here.
                b.Obj("flowerDead").SetActive(false);
                Interactable box = Spot(b, "MetalBox", 2f);
                USSequencer openGate = Sequence(b, "OpenGateSequence", 5f);
                TeleportScript way = Way(b, "ToCorridor", 6.5f, "Scene3_Corridor", 5f);
                // The corridor door is built with its Interactable turned off. The same
                // Interactable is handed to the metal box logic as goOutDoorInteract.
                way.GetComponent<Interactable>().enabled = false;
                b.Add<Scene2MetalBoxLogic>("MetalBox", m =>
                {
                    m.interactable = box;
                    m.firstCheckDialogue = Question(b, "MetalBox.firstCheckDialogue");
                    m.afterOpenBoxDialogue = Lines(b, "MetalBox.afterOpenBoxDialogue");
                    m.afterOpenIronGateDialogue = Lines(b, "MetalBox.afterOpenIronGateDialogue");
                    m.openGateSequence = openGate;
                    m.openGateItem = Item("GateKey");
                    // The iron gate is an object at (5, -1), just before the corridor door at x
                    // 6.5.
                    m.IronGate = b.Obj("IronGate", null, 5f, -1f);
                    m.goOutDoorInteract = way.GetComponent<Interactable>();
                    // The circuit box sound does not play on awake; it is kept on the S02 audio
                    // logic, which the metal box logic is given.
                    m.audioLogic = b.Add<AudioLogic_S02>("AudioLogic_S02", a => a.circuitBox = b.Add<AudioSource>("circuitBox", c => { c.playOnAwake = false; c.clip = Asset<AudioClip>("circuitBox"); }));
                });
                break;
            case "Scene16_Storage":
                // The flower picked in Scene 2, dead now that night fell.
                Interactable deadFlower = Spot(b, "Flower", -4f);
                b.Add<Scene2FlowerLogic>("Flower", f =>
                {
                    f.flower = deadFlower;
                    // The dead flower reads its flags from the scene's Scene16_Savable.
                    // PreparePrologueEarly gives that holder the shared flowerGot and NightArrive
                    // flags when they are empty.
                    f.savable2 = b.Get<Scene16_Savable>();
                    f.before = Question(b, "Flower.before");
                    f.after = Lines(b, "Flower.after");
                    f.newPage = Page("FlowerPage");
                    // The first holder, savable, is set to none here, the reverse of Scene 2.
                    b.None(f, "savable");
                });
                b.Obj("flowerDead").SetActive(false);
                break;
            case "Scene10_BigHallStorage":
                Storage(b);
                break;
            case "Scene7_BigHall":
                BigHall(b);
                break;
            case "Scene9_BigHallOutside":
                Outside(b);
                break;
            case "Scene3_Corridor":
                // The corridor only links scenes. Its three doors send the player to progress 85
                // (face left), 10 (face right) and 5 (face right), by Way's rule.
                b.Add<AudioLogic_S03>("AudioLogic_S03");
                Way(b, "ToGate", -7.5f, "Scene2_SchoolGate", 85f);
                Way(b, "ToToolRoom", -2f, "Scene4_BuildingToolRoom", 10f);
                Way(b, "ToHallGate", 7.5f, "Scene5_HallGate", 5f);
                break;
            case "Scene4_BuildingToolRoom":
                ToolRoom(b);
                break;
            case "Scene5_HallGate":
                HallGate(b);
                break;
        }
    }

    // The tool room, dark until its lamp is lit: the iron bar is only looked at in the dark and taken in the light, the
    // shelf reads otherwise lit; a mop falls once as one walks in; after night fell (Scene 16) the window reads the night.
    static void ToolRoom(SceneBuilder b)
    {
        Scene4Savable savable = b.Add<Scene4Savable>("Scene4Savable");
        // The tool room's audio logic shares the scene's savable, whose NightArrive
        // PreparePrologueEarly sets to the shared flag.
        b.Add<AudioLogic_S04>("AudioLogic_S04", a => a.savable = savable);
        Way(b, "ToCorridor", -5.5f, "Scene3_Corridor", 30f);
        Way(b, "ToNight", 5.5f, "Scene16_Storage", 10f);
        // Four spots along the walk path: the bar at -3, the shelf at 1, the lamp at 3 and the
        // window at 4.
        Interactable bar = Spot(b, "IronBar", -3f), shelf = Spot(b, "Shelf", 1f), window = Spot(b, "Window", 4f), lamp = Spot(b, "Lamp", 3f);
        Observed(b, bar);
        SimpleItemGrabberScript grab = b.Add<SimpleItemGrabberScript>("IronBar", g => { g.interactable = bar; g.item = Item("IronBar"); });
        // The grabber starts off, so the bar can't be taken at first. It is the second script of
        // the bar's switcher, with the bar's Observable as the first.
        grab.enabled = false;
        b.Add<Scene4IronBarLogic>("IronBarLogic", l => { l.gameObject.AddComponent<Interactable>(); l.gameObject.AddComponent<Observable>(); l.gameObject.AddComponent<SimpleItemGrabberScript>(); });
        b.Add<Scene4LampLogic>("Lamp", l =>
        {
            l.interactable = lamp;
            l.lampCollider = lamp.GetComponent<BoxCollider2D>();
            l.lampAnimator = b.Add<Animator>("Lamp");
            // Switcher disables its second script again. The bar therefore starts only looked at,
            // and the lamp logic holds the switch between looking and taking.
            l.ironBarDarkToLight = Switcher(b, "IronBarSwitch", bar.GetComponent<Observable>(), grab);
            // The shelf gets two observables on child objects named "Shelf.Dark" and "Shelf.Lit";
            // the lit one starts disabled.
            l.shelfDarkToLight = Switcher(b, "ShelfSwitch", Looked(b, "Shelf.Dark", shelf), Looked(b, "Shelf.Lit", shelf));
            l.ironBarkInteractable = bar;
            l.rainCoatInteractable = Spot(b, "RainCoat", -1f);
            l.rainCoatInteractable.enabled = false;
            l.rainCoatCollider = l.rainCoatInteractable.GetComponent<BoxCollider2D>();
            // One Animator on "Player" is assigned both to the character controller and to the
            // lamp logic's playerAnimator.
            l.playerAnimator = b.Get<MainCharacterController>().animator = b.Add<Animator>("Player");
            // A state-end message named "TurnOnLight" is registered on that animator's controller
            // for the "TurnOnLight" state.
            l.playerAnimator.controller.AddStateEndMessage("TurnOnLight", "TurnOnLight");
            // The stand point at (2.5, -2) is the lamp logic's openLampPos transform.
            l.openLampPos = b.Obj("Lamp.Stand", null, 2.5f, -2f).transform;
            // These three lamp-logic fields belong to objects this scene does not build, so each
            // is set to none.
            foreach (string field in new[] { "postInteractable", "stoveInteractable", "KauMailNoteInteractable" }) b.None(l, field);
        });
        b.Add<AudioActorAnim>("Player");
        PlayerTouchTrigger mop = Trigger(b, "MopTrigger", -2f);
        mop.transform.parent.gameObject.SetActive(true);
        // The mop's logic gets the player-touch trigger at -2 and its own Animator on "Mop".
        b.Add<Scene4BroomLogic>("Mop", m => { m.trigger = mop; m.mopAnimator = b.Add<Animator>("Mop"); });
        // The window's day lines are enabled and its night lines disabled; the night-fall logic
        // holds the switcher that swaps them.
        b.Add<Scene4_NightFallLogic>("NightFall", n => n.scriptSwitcher = Switcher(b, "NightSwitch", Looked(b, "Window.Day", window), Looked(b, "Window.Night", window)));
    }

    // The big hall: an opening cinematic on the first visit; Ray asleep on the stage's chair, woken from the stage (its
    // stairs move the player between the floor and stage paths), then wandering until he gets his necklace back; the left
    // door then opens with the key cutscene; the right door is a plain locked door.
    static void BigHall(SceneBuilder b)
    {
        // One "Player" object is shared by the way logic, the intro, Ray's logic and the stairs,
        // which all look it up by name.
        GameObject player = b.Obj("Player");
        BigHallWayLogic way = b.Add<BigHallWayLogic>("Player");
        foreach (string part in new[] { "armL", "armR", "body", "legL", "legR" })
        {
            // Each body part becomes a child of the player named "Player.<part>" with a
            // SkinnedMeshRenderer.
            b.Add<SkinnedMeshRenderer>(b.Obj("Player." + part, player.transform).name);
            // Reflection sets the way logic's public field named like the part to a
            // Puppet2D_SortingLayer on that child. Every name in the list must match a
            // BigHallWayLogic field exactly, or GetField returns null and SetValue throws.
            typeof(BigHallWayLogic).GetField(part).SetValue(way, b.Add<Puppet2D_SortingLayer>("Player." + part));
        }
        BigHallAudioLogic audio = b.Add<BigHallAudioLogic>("AudioLogic_S07", a => { a.FrontGate = Asset<AudioClip>("FrontGate"); a.intro = Snapshot("Scene7_Intro"); });
        BigHall_IntroLogic intro = b.Add<BigHall_IntroLogic>("HallIntro", i =>
        {
            i.cameraPosition = b.Obj("CameraRig").transform;
            i.playerTarget = player.transform;
            i.playerObject = player;
            i.audio = audio;
            i.audioSrc = b.Add<AudioSource>("FrontGate", s => s.playOnAwake = false);
        });
        // The audio logic is linked back to the intro only after the intro exists. The intro's own
        // initializer needed the audio first.
        audio.introLogic = intro;
        // The trailer camera shares the intro's camera rig transform and is added disabled.
        b.Add<BigHallCameraForTrailer>("TrailerCamera", t => t.cameraPosition = intro.cameraPosition).enabled = false;
        // Ray lies at the root, off the walk path, and walks by his own points.
        GameObject ray = b.Obj("Ray");
        ray.transform.SetParent(null);
        b.Add<BoxCollider2D>("Ray");
        // Talking to Ray uses a 1.5 interaction range. The same Interactable goes to the
        // RayController and to his sleeping observable.
        Interactable talk = b.Add<Interactable>("Ray", i => i.DistanceRange = 1.5f);
        b.Get<RayController>().interactable = talk;
        b.Obj("Ray.Sleeping", ray.transform);
        // His sleeping observable's keys are "Ray.Sleeping" for the first check and "Ray.Sleeping
        // again" for later ones.
        Observable sleeping = b.Add<Observable>("Ray.Sleeping", o => { o.interactable = talk; o.firstTimeCheckDatas = new List<string> { "Ray.Sleeping" }; o.secondTimeCheckDatas = new List<string> { "Ray.Sleeping again" }; });
        sleeping.enabled = false; // on only while he sleeps (BigHallRayLogic sets it)
        USSequencer help = Sequence(b, "HelpSequence", 3f);
        BigHallRayLogic logic = b.Add<BigHallRayLogic>("Ray", r =>
        {
            r.interactable = talk;
            r.rayObservable = sleeping;
            r.animator = b.Add<Animator>("Ray");
            r.spriteRenderer = b.Add<SpriteRenderer>("Ray");
            r.fongHead = b.Add<SpriteRenderer>(b.Obj("Ray.Head", ray.transform).name);
            r.fongGameObject = ray;
            r.rayCollider = ray.GetComponent<BoxCollider2D>();
            r.dialogueController = b.Add<BubbleDialogueController>("Ray");
            r.playerDialogueController = b.Add<BubbleDialogueController>("Player");
            r.playerTransform = player.transform;
            r.wayLogic = way;
            r.wayController = b.Get<MainCharacterController>();
            r.audioLogic = audio;
            r.necklaceItem = Item("Necklace");
            // Ray's points: sleeping at (0, 1) by the chair, start at (-1, -2), woken at (1, 1)
            // and before the left door at (-8, -2).
            r.fongSleepingPos = b.Obj("Ray.SleepingPos", null, 0f, 1f).transform;
            r.fongInitPos = b.Obj("Ray.InitPos", null, -1f, -2f).transform;
            r.wakeFongPos = b.Obj("Ray.WakePos", null, 1f, 1f).transform;
            r.fongGetKeyPos = b.Obj("Ray.KeyPos", null, -8f, -2f).transform;
            // The chair Ray sleeps on: a clickable's collider (not a wall), on only once he is up.
            r.chairCollider = b.Add<BoxCollider2D>(b.Obj("Chair", null, 0f, 1f).name);
            r.chairCollider.gameObject.layer = LayerMask.NameToLayer("Interactable");
            // Only the help sequence plays before the necklace is given back. The necklace
            // sequence, also 3 seconds long, plays after.
            r.PreNecklaceSequences = new List<USSequencer> { help };
            r.afterGetNecklaceSequence = Sequence(b, "NecklaceSequence", 3f);
            r.PreNecklaceWayPoints = new List<Transform>();
            r.UpStairLeftWayPoints = new List<Transform>();
            r.UpStairRightWayPoints = new List<Transform>();
            // Three wander points on the floor at y -2. For i = 0, 1, 2, x is -6 + 4i, which gives
            // -6, -2 and 2.
            for (int i = 0; i < 3; i++) r.PreNecklaceWayPoints.Add(b.Obj("Ray.Wander" + i, null, -6f + 4f * i, -2f).transform);
            for (int i = 0; i < 4; i++)
            {
                // Four stair points on each side, rising one unit a step. For i = 0 to 3 the left
                // side gives x -4, -3.5, -3, -2.5 with y -2, -1, 0, 1, and the right side mirrors
                // it with x 4, 3.5, 3, 2.5.
                r.UpStairLeftWayPoints.Add(b.Obj("StairLeft.Ray" + i, null, -4f + 0.5f * i, -2f + i).transform);
                r.UpStairRightWayPoints.Add(b.Obj("StairRight.Ray" + i, null, 4f - 0.5f * i, -2f + i).transform);
            }
            // Five murmur nodes keyed "Ray.murmur0" through "Ray.murmur4".
            r.rayMurmur = b.Add<BubbleDialogueList>("Ray.murmur", l => { l.nodes = new List<BubbleDialogueList.Node>(); for (int i = 0; i < 5; i++) l.nodes.Add(new BubbleDialogueList.Node { content = "Ray.murmur" + i }); });
            r.wakeRayUp = Lines(b, "Ray.wakeRayUp");
            r.wakeUpFongDialogue = Remark(b, "Ray.wakeUpFongDialogue");
            r.helpFongDialogue = Remark(b, "Ray.helpFongDialogue");
            r.giveFongNecklaceDialogue = Remark(b, "Ray.giveFongNecklaceDialogue");
        });
        // The stairs: the player climbs by a cutscene onto the stage's path and back.
        PathManager stage = b.Add<PathManager>("StagePath", p => p.waypoints = new[] { b.Obj("StagePath.Start", p.transform, -3f, 1f).transform, b.Obj("StagePath.End", p.transform, 3f, 1f).transform });
        // StairUp is clicked at x -4 and moves the player to (-3, 1, 0). At the end the callback
        // puts the player on stage, moves him to the background layer and runs Ray's logic for
        // climbing the stair before he is woken.
        Stair(b, "StairUp", -4f, new Vector3(-3f, 1f, 0f), stage, () => { way.GetOnStage(); way.changeLayerToBackground(); logic.BeforeWakeGoUpStair(); logic.SetPlayerRunOrWalkOnStage(); });
        // StairDown is clicked at x -3 and moves the player down to (-4, -2, 0), back onto the
        // plain "Path". Its object is then moved to (-3, 1, 0), the top of the stair, where a
        // player on the stage reaches it.
        Stair(b, "StairDown", -3f, new Vector3(-4f, -2f, 0f), b.Add<PathManager>("Path"), () => { way.GetOffStage(); way.changeLayerToCharacter(); logic.BeforeWakeGoDownStair(); logic.SetPlayerRunOrWalkOnStage(); }).transform.position = new Vector3(-3f, 1f, 0f);
        // The left door: after the necklace, a black screen places Ray by it, then the key cutscene unlocks it.
        Interactable left = Door(b, "LeftDoor", -9f, Interactable.InteractType.ToObjectPosition);
        // Through the left door the player enters Scene 9 at progress 50. A locked click shows the
        // "LeftDoor.locked" line.
        DoorLogic door = b.Add<DoorLogic>("LeftDoor", d => { d.levelName = "Scene9_BigHallOutside"; d.playerPos = 50f; d.audioLogic = audio; d.LockedMessage = new List<string> { "LeftDoor.locked" }; });
        BigHallLeftDoorLogic leftLogic = b.Add<BigHallLeftDoorLogic>("LeftDoorLogic", l =>
        {
            l.dialogueText = new List<string> { "LeftDoor.waked" };
            l.door = door;
            // Both of the door logic's fields for Ray get the one BigHallRayLogic.
            l.fongLogic = l.rayLogic = logic;
            // The key cutscene starts from the same (-8, -2) point held in Ray's fongGetKeyPos.
            l.fongStartKeyPos = logic.fongGetKeyPos;
            l.rayGameObject = ray;
            l.rayRenderer = logic.spriteRenderer;
            l.IsLeftDoorUnlocked = Global<SavableBoolean>("IsLeftDoorUnlocked");
        });
        // Ray's logic and the left door's logic each hold the other.
        logic.LeftDoorLogic = leftLogic;
        USSequencer key = Sequence(b, "KeySequence", 4f);
        // When the 4-second key sequence finishes, its finishedEvent calls AfterDoorUnlocked.
        leftLogic.sequencerTrigger = b.Add<SequencerInteractable>("LeftDoor", s => { s.sequence = key; s.triggerPosition = left.transform; s.finishedEvent = new UnityEngine.Events.UnityEvent(); s.finishedEvent.AddListener(leftLogic.AfterDoorUnlocked); });
        leftLogic.sequencerTrigger.enabled = false;
        // The left door's steps run in order. The black screen fades in for 0.5 seconds, stays
        // black for 1 second and fades out for 0.5 seconds. While black it moves Ray to his target
        // and updates the player's position, then on finishing it starts the key sequencer. Both
        // the black screen and the sequencer start disabled.
        leftLogic.blackScreenScritp = b.Add<BlackScreenScripter>("LeftDoor", s =>
        {
            s.fadeInTime = s.fadeOutTime = 0.5f;
            s.pureBlackTime = 1f;
            s.triggerPosition = left.transform;
            s.afterFadingEvent = new UnityEngine.Events.UnityEvent();
            s.afterFadingEvent.AddListener(leftLogic.SetFongToTargetPosition);
            s.afterFadingEvent.AddListener(leftLogic.UpdatePlayerPos);
            s.finishedEvent = new UnityEngine.Events.UnityEvent();
            s.finishedEvent.AddListener(leftLogic.StartSequencer);
        });
        leftLogic.blackScreenScritp.enabled = false;
        // The right door leads to the storage at progress 10. Its locked click shows
        // "RightDoor.locked".
        b.Add<DoorLogic>(Door(b, "RightDoor", 9f, Interactable.InteractType.ToObjectPosition).name, d => { d.levelName = "Scene10_BigHallStorage"; d.playerPos = 10f; d.audioLogic = audio; d.LockedMessage = new List<string> { "RightDoor.locked" }; });
        b.Add<BigHallRightDoorLogic>("RightDoor");
        // A second way to the storage stands at x 7, beside the right door at 9.
        Way(b, "ToStorage", 7f, "Scene10_BigHallStorage", 10f);
    }

    // A stair: clicked, the player walks to its foot, a cutscene moves him to its top, and he goes on on another path.
    static PlayerLayerChange Stair(SceneBuilder b, string name, float x, Vector3 to, PathManager path, UnityEngine.Events.UnityAction onFinish)
    {
        Interactable stair = Spot(b, name, x);
        Transform player = b.Obj("Player").transform;
        USSequencer climb = Sequence(b, name + ".Climb", 1f);
        USTimelineProperty move = b.Add<USTimelineProperty>(b.Obj(name + ".Move", climb.transform).name);
        // The climb animates the player's localPosition over 1 second, matching the 1-second
        // sequence. It goes from the stair's x and the player's world y, read once while building,
        // to the target point.
        USPropertyInfo position = new USPropertyInfo { propertyName = "localPosition", Component = player };
        position.keys.Add(new USPropertyKey { time = 0f, value = new Vector3(x, player.position.y, 0f) });
        position.keys.Add(new USPropertyKey { time = 1f, value = to });
        move.Properties.Add(position);
        return b.Add<PlayerLayerChange>(name, l =>
        {
            l.ussequence = climb;
            l.positionTimeline = move;
            l.path = path;
            l.moveState = MainCharacterController.MoveState.FaceRight;
            l.OnStart = new UnityEngine.Events.UnityEvent();
            l.OnFinish = new UnityEngine.Events.UnityEvent();
            // The caller's action is run by OnFinish, after the climb. OnStart is left empty.
            l.OnFinish.AddListener(onFinish);
        });
    }

    // Outside the big hall: Ray's two lines on the first visit, his talk, and a locked right door.
    static void Outside(SceneBuilder b)
    {
        b.Add<AudioLogic_S09>("AudioLogic_S09");
        // The way back into the hall places the player at progress 10, facing right.
        Way(b, "ToHall", -7.5f, "Scene7_BigHall", 10f);
        b.Add<BoxCollider2D>("Ray");
        // Ray outside is talked to by ClickAndInteract rather than by walking to him.
        Interactable talk = b.Add<Interactable>("Ray", i => i.interactType = Interactable.InteractType.ClickAndInteract);
        BigHallOutDoorRayLogic logic = b.Add<BigHallOutDoorRayLogic>("RayLines", l =>
        {
            // Four talk nodes keyed "Outside.ray0" through "Outside.ray3".
            l.talkDialogue = b.Add<BubbleDialogueList>("Outside.ray", d => { d.nodes = new List<BubbleDialogueList.Node>(); for (int i = 0; i < 4; i++) d.nodes.Add(new BubbleDialogueList.Node { content = "Outside.ray" + i }); });
            l.dialogueController = b.Add<BubbleDialogueController>("Ray");
            l.rayInteraction = talk;
            l.allSavable = b.Add<BigHallOutDoorSavable>("OutsideSavable");
        });
        Interactable right = Spot(b, "RightDoor", 6f);
        // The right door's lines are shown through its own logic, which also holds Ray's logic.
        b.Add<Scene9_RightDoorLogic>("RightDoor", r => { r.interactable = right; r.tryOpenDoorDialogue = Lines(b, "RightDoor.tryOpenDoorDialogue"); r.rayLogic = logic; });
    }

    // The storage off the big hall: the umbrella in its bucket; the fan's close-up, where the umbrella reaches the
    // necklace caught in the blades.
    static void Storage(SceneBuilder b)
    {
        BigHallStorageSavable savable = b.Add<BigHallStorageSavable>("StorageSavable");
        b.Add<AudioLogic_S10>("AudioLogic_S10");
        Way(b, "ToHall", -5.5f, "Scene7_BigHall", 20f);
        Interactable bucket = Spot(b, "Bucket", -3f), fan = Spot(b, "Fan", 2f);
        b.Add<UmbreBucketLogic>("Bucket", u =>
        {
            u.interactableBucket = bucket;
            // The umbrella is its own spot at -2.5, just by the bucket at -3. Its object is what
            // the bucket logic gets as umbrellaObject.
            u.interactableUmbre = Spot(b, "Umbrella", -2.5f);
            u.umbreItem = Item("Umbrella");
            u.fanCheckedDialogue = Question(b, "Bucket.fanCheckedDialogue");
            u.umbreTakenDialouge = Lines(b, "Bucket.umbreTakenDialouge");
            u.umbrellaObject = u.interactableUmbre.gameObject;
        });
        // The fan's close-up sits at x 20 and starts hidden, as CloseUp leaves it inactive.
        PuzzleInterface closeUp = CloseUp(b, "FanCloseUp", 20f);
        b.Get<LiHeuiController>();
        b.Add<FanLogic>("Fan", f => { f.interactable = fan; f.puzzle = closeUp; });
        b.Add<FanPuzzleLogic>("FanCloseUp", f =>
        {
            // Three parts of the close-up each have their own Ray narration: the blades at the
            // centre, the base at (0, -1) and a mouse at (1, -1).
            f.puzzleInteractable = Part(b, closeUp, "FanBlades", 0f, 0f, 1f, 1f);
            f.message = PuzzleLines(b, "FanCloseUp.message");
            f.puzzleInteractable_check = Part(b, closeUp, "FanBase", 0f, -1f);
            f.message_check = PuzzleLines(b, "FanCloseUp.message_check");
            f.mouseInteract = Part(b, closeUp, "Mouse", 1f, -1f);
            f.mouseCheckMessage = PuzzleLines(b, "FanCloseUp.mouseCheckMessage");
            f.animator = b.Add<Animator>(b.Obj("FanCloseUp.Umbrella", closeUp.transform).name);
            f.umbraAnimateObject = f.animator.gameObject;
            // The umbrella's grab state is given a 2-second clip, the same length set on the
            // necklace clip below.
            f.animator.controller.SetStateClip("umbrella_grab", 2f, false);
            f.getNecklaceAnimateClip = Asset<AnimationClip>("umbrella_grab");
            f.getNecklaceAnimateClip.length = 2f;
            // The necklace is a child of the close-up, so it is shown and hidden with it.
            f.necklaceObject = b.Obj("Necklace", closeUp.transform);
            f.fakeNecklaceSprite = b.Add<SpriteRenderer>("Necklace");
            f.umbraItem = Item("Umbrella");
            f.necklaceItem = Item("Necklace");
            f.farInteractable = fan;
        });
        // The umbrella's animated object starts hidden.
        b.Obj("FanCloseUp.Umbrella").SetActive(false);
    }

    // Scene 5, before the big hall's gate: asked whether to go in, the gate leads to the hall (a long fade the first
    // time); its left door stays shut until Ray in the hall is woken and has his necklace.
    static void HallGate(SceneBuilder b)
    {
        Scene5_Savable savable = b.Add<Scene5_Savable>("Scene5Savable");
        b.Add<AudioLogic_S05>("AudioLogic_S05");
        Way(b, "ToCorridor", -7.5f, "Scene3_Corridor", 95f);
        // Progress 50 is not below 50, so the player enters the hall facing left.
        TeleportScript gate = Way(b, "HallGate", 6f, "Scene7_BigHall", 50f);
        // The gate uses its own 4-second fade-out instead of the default.
        gate.CustomizeFadeTime = true;
        gate.FadeoutTime = 4f;
        // The gate's teleport and its InteractAudio start disabled.
        gate.enabled = false;
        b.Add<InteractAudio>(gate.name).enabled = false;
        BubbleDialogueList question = Question(b, "HallGate.firstCheckDialogue");
        Scene5GateCheckedLogic check = b.Add<Scene5GateCheckedLogic>("HallGate", g => { g.interactable = gate.GetComponent<Interactable>(); g.firstCheckDialogue = question; });
        // Question builds exactly one node with its advance set, so node 0 exists. When that
        // question ends, the gate logic's FirstCheck is called.
        question.nodes[0].advance.endEvent = new BubbleDialogueList.EndEvent();
        question.nodes[0].advance.endEvent.AddListener(check.FirstCheck);
        // The exit logic holds the same teleport that FirstCheck follows.
        b.Add<Scene5ExitLogic>("HallGate", e => e.teleportScript = gate);
        TeleportScript left = Way(b, "LeftDoor", -4f, "Scene9_BigHallOutside", 50f);
        // The left door to Scene 9 starts disabled, with an interaction range of 1.
        left.enabled = false;
        left.GetComponent<Interactable>().DistanceRange = 1f;
        // A disabled copy of the hall's Ray logic, holding only its two flags.
        BigHallRayLogic hall = b.Add<BigHallRayLogic>("HallFlags");
        hall.enabled = false;
        // Every public field of the copy that is not a SavableBoolean is set to none. Only its
        // flag fields are left, and PreparePrologueEarly fills NecklaceGot and FongWaked.
        foreach (System.Reflection.FieldInfo f in typeof(BigHallRayLogic).GetFields()) if (f.FieldType != typeof(SavableBoolean)) b.None(hall, f.Name);
        b.Add<A0_S5_LeftDoorLogic>("LeftDoor", l =>
        {
            l.teleportScript = left;
            // The locked and woken lines sit on separate children of the left door. Neither is
            // disabled here.
            l.leftDoorObservable1 = Looked(b, "LeftDoor.Locked", left.GetComponent<Interactable>());
            l.leftDoorObservable2 = Looked(b, "LeftDoor.Waked", left.GetComponent<Interactable>());
            l.rayLogic = hall;
            l.leftDoorInteractable = left.GetComponent<Interactable>();
            l.leftDoorAudio = b.Add<InteractAudio>("LeftDoor");
        });
    }

    // Ray's narration of a close-up.
    static LiHeuiDialogueList PuzzleLines(SceneBuilder b, string name)
    {
        // One PuzzleSay node whose content is the list's own name, used as its text key.
        return b.Add<LiHeuiDialogueList>(name, l => l.Dialogues = new List<LiHeuiController.LiHeuiDialogueNode>
        {
            new LiHeuiController.LiHeuiDialogueNode { commandType = LiHeuiController.LiHeuiDialogueNode.LiHeuiType.PuzzleSay, content = name },
        });
    }

    // A clickable spot of a scene, looked at from before it.
    static Interactable Spot(SceneBuilder b, string name, float x)
    {
        // Every spot uses the same settings: walk to the object, a color-change hint and the
        // player facing in.
        return Clickable(b, name, x, Interactable.InteractType.ToObjectPosition, Interactable.HintType.ColorChange, MainCharacterController.MoveState.FaceIn);
    }

    // A yes/no question the player asks himself.
    static BubbleDialogueList Question(SceneBuilder b, string name)
    {
        // One node keyed by the list's name, with yes/no options shown.
        return b.Add<BubbleDialogueList>(name, q => q.nodes = new List<BubbleDialogueList.Node>
        {
            new BubbleDialogueList.Node { content = name, advance = new BubbleDialogueList.Advanced { ShowYesNoOption = true } },
        });
    }

    // Lines seen on clicking a spot, on an object of their own (a spot may have two, one enabled at a time).
    static Observable Looked(SceneBuilder b, string name, Interactable spot)
    {
        // A child object named like the lines is made under the spot, and the Observable is added
        // to it.
        b.Obj(name, spot.transform);
        return b.Add<Observable>(name, o =>
        {
            o.interactable = spot;
            o.firstTimeCheckDatas = new List<string> { name };
            // Later clicks use the same key with " again" appended.
            o.secondTimeCheckDatas = new List<string> { name + " again" };
        });
    }

    // Two scripts swapped by a switch: the first enabled, the second not.
    static ScriptSwitcher Switcher(SceneBuilder b, string name, MonoBehaviour first, MonoBehaviour second)
    {
        // The second script is disabled before the switcher is added, whatever its state was.
        second.enabled = false;
        return b.Add<ScriptSwitcher>(name, s => { s.script1 = first; s.script2 = second; });
    }

    // The flags the early prologue's scenes share (one id each); the gate item, umbrella, necklace and the flower's
    // page in the core's register.
    static partial void PreparePrologueEarly(SceneBuilder b, Component c)
    {
        // Runs for each component the builder prepares; each cast below matches only its own type.
        Scene2AllSavable s2 = c as Scene2AllSavable;
        if (s2 != null) s2.flowerGot = Global<SavableBoolean>("flowerGot");
        Scene16_Savable s16 = c as Scene16_Savable;
        // Scene 16's flags are set only while empty, so a value already present is kept. Scene 2's
        // and Scene 4's are assigned every time.
        if (s16 != null && s16.flowerGot == null) s16.flowerGot = Global<SavableBoolean>("flowerGot");
        if (s16 != null && s16.NightArrive == null) s16.NightArrive = Global<SavableBoolean>("NightArrive");
        Scene4Savable s4 = c as Scene4Savable;
        if (s4 != null) s4.NightArrive = Global<SavableBoolean>("NightArrive");
        Scene5_Savable s5 = c as Scene5_Savable;
        // The gate and the hall's intro get the same "Scene7FirstTimeCome" id from FirstVisit.
        if (s5 != null && s5.Scene7FirstTimeCome == null) s5.Scene7FirstTimeCome = FirstVisit();
        BigHall_IntroLogic intro = c as BigHall_IntroLogic;
        if (intro != null && intro.FirstTimeCome == null) intro.FirstTimeCome = FirstVisit();
        BigHallRayLogic ray = c as BigHallRayLogic;
        // Both of Ray's flags are set together, only when NecklaceGot is empty; this applies to
        // the hall and to Scene 5's disabled copy.
        if (ray != null && ray.NecklaceGot == null)
        {
            ray.NecklaceGot = Global<SavableBoolean>("NecklaceGot");
            ray.FongWaked = Global<SavableBoolean>("FongWaked");
        }
        ItemManager items = c as ItemManager;
        // Three items the scenes above name are added to the register.
        if (items != null) foreach (string item in new[] { "GateKey", "Umbrella", "Necklace" }) items.allItems.Add(Item(item));
        NotebookManager notebook = c as NotebookManager;
        // The flower's page is added to the notebook's pages.
        if (notebook != null) notebook.allPages.Add(Page("FlowerPage"));
    }

    // The big hall's first visit, read by the gate before it and the hall's opening.
    static SavableBoolean FirstVisit()
    {
        SavableBoolean first = Global<SavableBoolean>("Scene7FirstTimeCome");
        // The flag defaults to true, so a save without it reads as a first visit.
        first.defaultValue = true;
        return first;
    }

    // A door on the walk path that leads to a scene, placing the player by progress.
    static TeleportScript Way(SceneBuilder b, string name, float x, string scene, float progress)
    {
        // Way adds a TeleportScript to the door Door builds, on the object found by the door's
        // name.
        return b.Add<TeleportScript>(Door(b, name, x, Interactable.InteractType.ToObjectPosition).name, t =>
        {
            t.levelName = scene;
            t.playerPos = progress;
            // The player faces right when placed below progress 50, and left at 50 or above. For
            // example 5 gives right, while 50 and 90 give left.
            t.faceState = progress < 50 ? MainCharacterController.MoveState.FaceRight : MainCharacterController.MoveState.FaceLeft;
            // No bubble dialogue plays before a way is used.
            b.None(t, "beforeBubbleDialogue");
        });
    }
}
