// The scene files' part for act 1's first scenes (A1_S0 to A1_S7); see Scenes.cs.
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.Events;

public static partial class Scenes
{
    // Act 1's items and pages, in the core's registers too (Scenes.Items.cs makes them).
    static readonly string[] act1Items = { "Necklace", "Razor", "EmptyBowl", "BloodBowl", "RightDoorKey", "PaintThinner", "WireCutter" };
    static readonly string[] act1Pages = { "WeiPage", "DiceRecord", "A1_S12_Note", "PrincipalNote" };

    // Lines the companion says.
    static LiHeuiDialogueList Remark(SceneBuilder b, string name)
    {
        return b.Add<LiHeuiDialogueList>(name, l => l.Dialogues = new List<LiHeuiController.LiHeuiDialogueNode>
        {
            new LiHeuiController.LiHeuiDialogueNode { content = name },
        });
    }

    // A close-up: hidden, far from the walk, with its own camera above the main one looking at the puzzle layer.
    static PuzzleInterface Act1CloseUp(SceneBuilder b, string name, float x, float cameraY = 0f, float size = 2f)
    {
        // The root stands at (x, 0); the camera is a child, so its place is relative to the
        // close-up. In A1_S1 it is 100 units right of the walk, and in A1_S4 it is 200.
        GameObject root = b.Obj(name, null, x, 0f);
        // The camera only draws objects on the "Puzzle" layer. Part puts each close-up piece on
        // that layer, so the main scene never shows up in this view.
        Camera cam = b.Add<Camera>(b.Obj(name + ".Camera", root.transform, 0f, cameraY).name, c =>
        {
            c.orthographic = true;
            c.orthographicSize = size;
            // A depth of 2 draws this camera after any camera of lower depth, so the close-up is
            // painted over the scene view.
            c.depth = 2;
            c.cullingMask = LayerMask.GetMask("Puzzle");
        });
        // b.Obj places the object in x and y only. The camera is pulled back to z -10 so the
        // close-up's objects at z 0 lie in front of it.
        cam.transform.localPosition = new Vector3(0f, cameraY, -10f);
        // puzzleStart is a new, empty event. Callers such as A1_S1 and A1_S4 add their listeners
        // to it after this returns.
        PuzzleInterface puzzle = b.Add<PuzzleInterface>(name, p => { p.puzzleCamera = cam; p.puzzleStart = new UnityEvent(); });
        // The root is hidden only after its camera and PuzzleInterface are added, so the whole
        // close-up is built in full and then hidden with its children.
        root.SetActive(false);
        return puzzle;
    }

    // A part of a close-up, hit by the puzzle's pointer.
    static PuzzleInteractable Part(SceneBuilder b, PuzzleInterface puzzle, string name, float x, float y, float w = 0.3f, float h = 0.2f)
    {
        // Each part is a child of the close-up, so it is shown and hidden along with it.
        GameObject go = b.Obj(name, puzzle.transform, x, y);
        // The part must be on the "Puzzle" layer so the close-up's camera draws it and
        // PuzzleManager's mask, set in PrepareAct1, can hit it.
        go.layer = LayerMask.NameToLayer("Puzzle");
        // The box is w by h, by default 0.3 by 0.2, centred on the part. Its size is all the
        // pointer can hit.
        go.AddComponent<BoxCollider2D>().size = new Vector2(w, h);
        // The SpriteRenderer is added with no sprite. Callers such as A1_S4 fetch it later to show
        // the part.
        go.AddComponent<SpriteRenderer>();
        return go.AddComponent<PuzzleInteractable>();
    }

    // An item lying in the scene, clicked to take.
    static Interactable Pickup(SceneBuilder b, string item, float x)
    {
        // The clickable is named after the item, so the grabber added in the next line lands on
        // the same object.
        Interactable i = Clickable(b, item, x, Interactable.InteractType.ToObjectPosition, Interactable.HintType.ColorChange, MainCharacterController.MoveState.FaceIn);
        // The taken flag's id is the item name plus "_Taken", for example "Razor_Taken". Each item
        // in a scene can be picked up only once under that id.
        b.Add<SimpleItemGrabberScript>(i.name, g => { g.interactable = i; g.item = Item(item); g.TakenBoolean = new SavableBoolean { id = item + "_Taken" }; });
        return i;
    }

    // An act 1 scene's sound logic with its own ambience.
    static T Ambience<T>(SceneBuilder b, string scene, System.Action<T> set = null) where T : AudioLogic
    {
        // The clips are looked up by the scene name plus a suffix. For "A1_S1", these are
        // "A1_S1.Envir" and "A1_S1.Music".
        return b.Add<T>("AudioLogic", a =>
        {
            a.curEnvirAmbAudio = Asset<AudioClip>(scene + ".Envir");
            a.curMusicAmbAudio = Asset<AudioClip>(scene + ".Music");
            // The caller's set runs last, after both clips are assigned, so it can override them
            // or fill in the other fields.
            if (set != null) set(a);
        });
    }

    /// <summary>
    /// A1_S1 is the room with Wei's body. One A1_S1_AllSavable is shared by the sound, drain,
    /// candle, door and intro logic, and the audio logic is shared by the drain and intro logic.
    /// </summary>
    static void A1_S1(SceneBuilder b)
    {
        GameScene(b, -6f, 6f);
        A1_S1_AllSavable savable = b.Add<A1_S1_AllSavable>("Savable");
        AudioLogic_A1_S1 audio = Ambience<AudioLogic_A1_S1>(b, "A1_S1", a =>
        {
            a.savable = savable;
            a.montage = Asset<AudioClip>("montage");
            // Each of the three cutting clips gets its own AudioSource, named "AudioLogic." plus
            // the clip name. It does not play on awake.
            foreach (string s in new[] { "cuttingSrc", "cuttingBlast", "cuttingDrip" })
                b.Add<AudioSource>("AudioLogic." + s, src => { src.playOnAwake = false; src.clip = Asset<AudioClip>(s); });
            a.cuttingSrc = b.Add<AudioSource>("AudioLogic.cuttingSrc");
            a.cuttingBlast = b.Add<AudioSource>("AudioLogic.cuttingBlast");
            a.cuttingDrip = b.Add<AudioSource>("AudioLogic.cuttingDrip");
            a.cuttingBlast.clip.length = 1f;
        });

        // Wei's body and its close-up: the face, the neck, the slit with the razor's way along it, the blood below.
        // The slit is above the first view: it comes into view as the razor is dragged up.
        Interactable body = Clickable(b, "WeiBody", 1f, Interactable.InteractType.ToObjectPosition, Interactable.HintType.ColorChange, MainCharacterController.MoveState.FaceIn);
        // The camera sits at y -0.8 with an orthographic size of 0.5, so it sees from y -1.3 to
        // -0.3. The neck at -0.45 and the blood at -1.1 are in view. The slit at -0.09 is not,
        // until the camera moves up.
        PuzzleInterface puzzle = Act1CloseUp(b, "WeiCloseUp", 100f, -0.8f, 0.5f);
        PuzzleInteractable neck = Part(b, puzzle, "Neck", 0f, -0.45f, 0.6f, 0.25f);
        PuzzleInteractable slit = Part(b, puzzle, "Slit", 0f, -0.09f, 1.2f, 0.44f);
        PuzzleInteractable blood = Part(b, puzzle, "Blood", 0f, -1.1f, 0.6f, 0.3f);
        // The neck's and the blood's boxes start switched off, so the slit is the only part the
        // pointer can hit at first. The drain logic receives all three boxes in the lines below.
        neck.GetComponent<BoxCollider2D>().enabled = false;
        blood.GetComponent<BoxCollider2D>().enabled = false;
        A1_S1_drainBloodLogic drain = b.Add<A1_S1_drainBloodLogic>("DrainBlood", d =>
        {
            d.weiDeadBodyFarInteractable = body;
            d.puzzle = puzzle;
            d.puzzleCamera = puzzle.puzzleCamera;
            // There are seven slit sprites, "slit0" to "slit6", kept in that order.
            d.slitTransitionList = Enumerable.Range(0, 7).Select(i => Asset<Sprite>("slit" + i)).ToList();
            d.cutSpriteRenderer = b.Obj("Cut", puzzle.transform, 0f, -0.09f).AddComponent<SpriteRenderer>();
            // Alpha 0 keeps the cut invisible at the start, while its renderer and Animator are
            // still in place.
            d.cutSpriteRenderer.color = new Color(1f, 1f, 1f, 0f);
            d.cutAnimate = d.cutSpriteRenderer.gameObject.AddComponent<Animator>();
            d.faceSpriteRenderer = b.Obj("Face", puzzle.transform, 0f, -0.55f).AddComponent<SpriteRenderer>();
            d.faceBloodAnimate = d.faceSpriteRenderer.gameObject.AddComponent<Animator>();
            d.slitInteractable = slit;
            d.neckInteractable = neck;
            d.fillBloodInteractable = blood;
            d.slitColliderBox = slit.GetComponent<BoxCollider2D>();
            d.neckColliderBox = neck.GetComponent<BoxCollider2D>();
            d.fillBloodColliderBox = blood.GetComponent<BoxCollider2D>();
            // The razor starts at the slit's left end. It lies on the same line, y -0.09, as
            // SlitPosMin and SlitPosMax, which span x -0.5 to 0.5.
            d.slitRazer = b.Obj("SlitRazor", puzzle.transform, -0.5f, -0.09f);
            d.slitPosMin = b.Obj("SlitPosMin", puzzle.transform, -0.5f, -0.09f);
            d.slitPosMax = b.Obj("SlitPosMax", puzzle.transform, 0.5f, -0.09f);
            b.Obj("SlitEnd", puzzle.transform, 0.6f, -0.09f).layer = LayerMask.NameToLayer("Puzzle");
            d.nearBlood = b.Obj("NearBlood", puzzle.transform);
            d.openEyeOb = b.Obj("OpenEye", puzzle.transform);
            d.farBlood = b.Obj("FarBlood", body.transform);
            d.farBloodDrip = b.Obj("FarBloodDrip", body.transform);
            d.weiHint = b.Obj("WeiHint", body.transform);
            // The near and far blood, the drip and the open eye all start hidden. The drain logic
            // holds each one.
            foreach (GameObject go in new[] { d.nearBlood, d.openEyeOb, d.farBlood, d.farBloodDrip }) go.SetActive(false);
            // Each name must be a public field of A1_S1_drainBloodLogic that accepts a
            // LiHeuiDialogueList. For any other name, GetField returns null and SetValue throws.
            foreach (string l in new[] { "firstTimeBeforeCamera", "firstTimeDialogue", "firstTimeAfterCameraMoveDialogue", "fillBloodDialogue", "NotUseLikeThis", "HintFillBlood", "AfterFillBlood1", "AfterFillBlood2" })
                typeof(A1_S1_drainBloodLogic).GetField(l).SetValue(d, Remark(b, "Wei." + l));
            d.AfterLeaveNearWei = Lines(b, "Wei.AfterLeaveNearWei");
            d.AfterGetNoteBookDialogue = Lines(b, "Wei.AfterGetNoteBookDialogue");
            d.razorItem = Item("Razor");
            d.emptyBowlItem = Item("EmptyBowl");
            d.bloodBowlItem = Item("BloodBowl");
            d.noteBookItem = Item("Notebook");
            d.newPage = Page("WeiPage");
            d.savable = savable;
            d.audioLogic = audio;
            d.YRatioBottom = 0.2f;
            d.YRatioTop = 0.6f;
            // This is the same y the close-up's camera was built at.
            d.TargetCameraY = -0.8f;
            // Leaving without the notebook: the zone before the door stops the player with a step back, every time.
            PlayerTouchTrigger zone = Trigger(b, "GoSeeWei", 4f);
            // The trigger zone hangs under a parent object. That parent must be active, or the
            // zone could never fire.
            zone.transform.parent.gameObject.SetActive(true);
            zone.oneTimeTrigger = false;
            d.goSeeWeiTrigger = zone;
            d.blockDialogue = b.Add<PlayerBlockDialogue>("GoSeeWei.Block", p =>
            {
                p.beforeBubble = Lines(b, "GoSeeWei.beforeBubble");
                p.afterBubble = Lines(b, "GoSeeWei.afterBubble");
                p.MoveOffsetX = -1f;
            });
        });
        // This needs the close-up built first, since Act1CloseUp creates puzzleStart. Every time
        // the Wei close-up opens, it calls drain.firstTimeCheckWeiMessages.
        puzzle.puzzleStart.AddListener(drain.firstTimeCheckWeiMessages);

        // The candle lights the room; the mirror and the doors have a dark and a lit look.
        Interactable candle = Clickable(b, "Candle", -4f, Interactable.InteractType.ToObjectPosition, Interactable.HintType.ColorChange, MainCharacterController.MoveState.FaceIn);
        Interactable mirror = Clickable(b, "Mirror", -2f, Interactable.InteractType.ToObjectPosition, Interactable.HintType.ColorChange, MainCharacterController.MoveState.FaceIn);
        Interactable darkMirror = Clickable(b, "MirrorDark", -2f, Interactable.InteractType.ToObjectPosition, Interactable.HintType.ColorChange, MainCharacterController.MoveState.FaceIn);
        // darkMirror is passed to Observed before its Observable is fetched by name for the drain
        // logic.
        Observed(b, darkMirror);
        drain.mirrorObservable = b.Add<Observable>(darkMirror.name);
        b.Add<A1_S1_MirrorLogic>(mirror.name, m => { m.mirror = mirror; m.dialogue = Remark(b, "Mirror.dialogue"); });
        b.Add<A1_S1_CandleLogic>("CandleLogic", c =>
        {
            c.farCandle = candle.gameObject;
            c.candleInteractable = candle;
            // The candle logic uses the player's Animator, and one is added if the player has
            // none. The intro logic below does the same.
            c.fangAnimator = b.Get<MainCharacterController>().GetComponent<Animator>() ?? b.Get<MainCharacterController>().gameObject.AddComponent<Animator>();
            c.beforePickupDialogue = Lines(b, "Candle.beforePickupDialogue");
            c.savable = savable;
            c.mirror = mirror.gameObject;
            c.mirrorDark = darkMirror.gameObject;
            c.questionHint = b.Obj("QuestionHint", candle.transform);
        });
        // The right door, dark, locked or open, and leading to A1_S2.
        Interactable locked = Door(b, "RightDoorLocked", 5.5f, Interactable.InteractType.ToObjectPosition);
        Interactable open = Door(b, "RightDoorOpen", 5.5f, Interactable.InteractType.ToObjectPosition);
        b.Add<A1_S1_RightDoorLogic>("RightDoor", r =>
        {
            r.savable = savable;
            r.rightDoorLocked = locked.gameObject;
            r.rightDoorUnlocked = open.gameObject;
            r.rightDoorDark = b.Obj("RightDoorDark", null, 5.5f, -2f);
            r.lockedDoorInteractable = locked;
            r.lockedDialogue = Lines(b, "RightDoor.lockedDialogue");
            r.unlockedDialogue = Lines(b, "RightDoor.unlockedDialogue");
            // The teleport goes on the open door's object, so only the open door leads to A1_S2.
            r.teleportScript = b.Add<TeleportScript>(open.name, t =>
            {
                t.levelName = "A1_S2";
                // Unlike Act1Door, this door places the player by Percentage, with playerPos 5,
                // instead of by an x position.
                t.type = TeleportScript.PositionType.Percentage;
                t.playerPos = 5;
                t.faceState = MainCharacterController.MoveState.FaceRight;
                b.None(t, "beforeBubbleDialogue");
            });
            r.audioScript = b.Add<InteractAudio>(open.name, a => a.interactSound = Asset<AudioClip>("doorOpen"));
            r.unlockItem = Item("RightDoorKey");
            r.unlockSound = Asset<AudioClip>("unlock");
        });
        // These are two pickups in the room. Each one is saved as taken under its own item name.
        Pickup(b, "RightDoorKey", 3f);
        Pickup(b, "Razor", -1f);

        // The first entry: the flash over the sleeping player, then the run to Wei.
        b.Add<A1_S1_IntroLogic>("Intro", i =>
        {
            i.allSavable = savable;
            i.animator = b.Get<MainCharacterController>().GetComponent<Animator>() ?? b.Get<MainCharacterController>().gameObject.AddComponent<Animator>();
            i.crazyFlash = b.Obj("CrazyFlash");
            i.crazyFlash.SetActive(false);
            i.mainCamera = b.Obj("Main Camera");
            i.crazyFlashAnimation = Asset<AnimationClip>("crazyFlash");
            // The flash clip and the run sequence are both given a length of 3 s.
            i.crazyFlashAnimation.length = 3f;
            i.fongRunSequence = b.Add<WellFired.USSequencer>("FongRun", s => s.Duration = 3f);
            i.necklaceItem = Item("Necklace");
            i.audioLogic = audio;
            i.drainBloodLogic = drain;
            // The chained assignment points all eight fields at the same page object.
            i.ashin = i.egg = i.fishDry = i.mayZi = i.jieLin = i.louPi = i.wuChu = i.littleM = Page("WeiPage");
        });
    }

    // A door that teleports to a scene, the player placed at x facing right.
    static TeleportScript Act1Door(SceneBuilder b, string name, float x, string level, float playerX)
    {
        // The teleport is added to the door's own object, found by the name that Door gave it, so
        // clicking the door starts it.
        return b.Add<TeleportScript>(Door(b, name, x, Interactable.InteractType.ToObjectPosition).name, t =>
        {
            t.levelName = level;
            // PositionX puts the player at positionX in the level reached. The doors pair up:
            // A1_S2's ToA1_S1 lands at x 5 in A1_S1, beside the right door at 5.5.
            t.type = TeleportScript.PositionType.PositionX;
            t.positionX = playerX;
            t.faceState = MainCharacterController.MoveState.FaceRight;
            b.None(t, "beforeBubbleDialogue");
        });
    }

    // The scenes that hold only their sound.
    static void SoundOnly<T>(SceneBuilder b, string scene) where T : AudioLogic
    {
        // The scene gets the same walk from x -6 to 6, and an ambience made from "scene.Envir" and
        // "scene.Music".
        GameScene(b, -6f, 6f);
        Ambience<T>(b, scene);
    }

    // A1_S2: a room whose far object opens the close-up with the note.
    static void A1_S2(SceneBuilder b)
    {
        GameScene(b, -6f, 6f);
        Ambience<AudioLogic_A1_S2>(b, "A1_S2");
        // The player lands at x 5 in A1_S1, just left of its right door at 5.5. The next door
        // lands at x -13 in A1_S3, beside the corridor's ToA1_S2 door at -13.5.
        Act1Door(b, "ToA1_S1", -5.5f, "A1_S1", 5f);
        Act1Door(b, "ToA1_S3", 5.5f, "A1_S3", -13f);
        Interactable far = Clickable(b, "NoteDesk", 2f, Interactable.InteractType.ToObjectPosition, Interactable.HintType.ColorChange, MainCharacterController.MoveState.FaceIn);
        // The desk shows the Grab cursor instead of the default.
        far.cursorType = CursorManager.CursorType.Grab;
        PuzzleInterface puzzle = Act1CloseUp(b, "NoteCloseUp", 100f);
        PuzzleInteractable note = Part(b, puzzle, "Note", 0f, 0f, 0.3f, 0.2f);
        b.Add<A1_S2_questionHint>("QuestionHintLogic", q =>
        {
            q.questionHint = b.Obj("NoteDesk.QuestionHint", far.transform);
            q.noteGrabber = b.Add<PuzzleNoteGrabberScript>(note.name, g =>
            {
                g.puzzleInteractable = note;
                g.note = Page("PrincipalNote");
                // Unlike Pickup, this flag's id does not come from the page name.
                g.TakenBoolean = new SavableBoolean { id = "A1_S2_NoteTaken" };
                b.None(g, "beforeGrabDialogue");
                b.None(g, "afterGrabDialogue");
            });
            q.farInteractable = far;
            q.notePuzzle = puzzle;
        });
    }

    // A1_S4: the principal's room and its phone: the close-up with the dial's ten finger holes and the receiver.
    static void A1_S4(SceneBuilder b)
    {
        GameScene(b, -6f, 6f);
        b.Get<LiHeuiController>();
        Act1Door(b, "ToA1_S3", -5.5f, "A1_S3", 12.5f);
        // The A1_S4 savable shares the global flag "A1_S4_phonePicked". A1_S3's savable holds a
        // flag by the same name, so A1_S3 can tell whether the phone here was answered.
        A1_S4_Savable savable = b.Add<A1_S4_Savable>("A1_S4_Savable", s => s.phoneStopRinging = Global<SavableBoolean>("A1_S4_phonePicked"));
        Interactable far = Clickable(b, "Phone", 2f, Interactable.InteractType.ToObjectPosition, Interactable.HintType.ColorChange, MainCharacterController.MoveState.FaceIn);
        // The receiver rests at y 2.8 (where the hang-up puts it back); the dial below it. Each hole lies its turn to
        // the finger stop (rotationList) anticlockwise from the stop at -60 degrees.
        PuzzleInterface puzzle = Act1CloseUp(b, "PhoneCloseUp", 200f, 2f);
        // The dial's centre is at (0.6, 1.6) in the close-up. The holes lie on a circle of radius
        // 1.2 around it.
        GameObject dial = b.Obj("Dial", puzzle.transform, 0.6f, 1.6f);
        A1_S4_PhoneLogic phone = b.Add<A1_S4_PhoneLogic>("PhoneLogic", p =>
        {
            p.phonePuzzle = puzzle;
            p.nearPuzzleCamera = puzzle.puzzleCamera;
            p.dialOb = dial;
            // For example, hole 0 is at 240 degrees, which is about (0.0, 0.56), with a turn of
            // 300, since -60 plus 300 is 240. Hole 9 is at 15 degrees, about (1.76, 1.91), with a
            // turn of 75. Each step moves 25 degrees less.
            for (int i = 0; i < 10; i++)
            {
                float a = (240f - 25f * i) * Mathf.Deg2Rad;
                // The hole at index i is added to puzzleInteractable in the same order as its turn
                // in rotationList, so the two lists stay aligned by index.
                p.puzzleInteractable.Add(Part(b, puzzle, "Hole" + i, 0.6f + 1.2f * Mathf.Cos(a), 1.6f + 1.2f * Mathf.Sin(a), 0.2f, 0.2f));
                p.rotationList.Add(300f - 25f * i);
            }
            // The finger stop lies at -60 degrees on the same circle, at about (1.2, 0.56). It is
            // on the "Puzzle" layer.
            b.Obj("FingerStop", puzzle.transform, 0.6f + 1.2f * Mathf.Cos(-60f * Mathf.Deg2Rad), 1.6f + 1.2f * Mathf.Sin(-60f * Mathf.Deg2Rad)).layer = LayerMask.NameToLayer("Puzzle");
            // The receiver is a 0.6 by 0.3 part at (-1.6, 2.8). Its own SpriteRenderer is handed
            // to the phone logic as the receiver's image.
            p.receiverInteractable = Part(b, puzzle, "PhoneReceiver", -1.6f, 2.8f, 0.6f, 0.3f);
            p.phoneReceiver = p.receiverInteractable.GetComponent<SpriteRenderer>();
            p.farPhoneInteractable = far;
            p.savable = savable;
            // These go through reflection, like the A1_S1 lines. Each name must be a public field
            // of A1_S4_PhoneLogic, or SetValue throws.
            foreach (string l in new[] { "FirstTimeDialogue", "CheckPhoneDialogue", "afterPickUpDialogue", "afterPickUpDialogue2", "afterPickUpCheck" })
                typeof(A1_S4_PhoneLogic).GetField(l).SetValue(p, Remark(b, "Phone." + l));
            // Each of the five sounds gets a source named "Phone." plus the clip name, playing the
            // clip of that name.
            foreach (string s in new[] { "pickUpSound", "hangUpSound", "cutOffSound", "staticSound", "jumpScare" })
                typeof(A1_S4_PhoneLogic).GetField(s).SetValue(p, Source(b, "Phone." + s, null, s));
            p.scaryFace = b.Obj("ScaryFace", puzzle.transform);
            p.scaryFace.SetActive(false);
            p.scaryFaceAnimator = p.scaryFace.AddComponent<Animator>();
            p.cordAnimator = b.Obj("Cord", puzzle.transform).AddComponent<Animator>();
            p.receiverAnimator = p.receiverInteractable.gameObject.AddComponent<Animator>();
            p.questionHint = b.Obj("Phone.QuestionHint", far.transform);
        });
        // Every time the phone close-up opens, it calls ShowFirstInDialogue.
        puzzle.puzzleStart.AddListener(phone.ShowFirstInDialogue);
        // The static stops as the line after the pickup is said.
        UnityEvent stop = new UnityEvent();
        stop.AddListener(phone.StopStaticSound);
        // This runs after the phone logic is built. Remark gave afterPickUpDialogue exactly one
        // node, so Dialogues[0] exists. Its OnStart stops the static, and any advanced settings it
        // had are replaced.
        phone.afterPickUpDialogue.Dialogues[0].advanced = new LiHeuiController.LiHeuAdvanced { Events = new LiHeuiController.LiHeuiSpecialEvent { OnStart = stop, OnFinish = new UnityEvent() } };
        AudioClip ring = Asset<AudioClip>("phoneRing");
        // The ring clip is given a length of 4 s. The corridor gives the same clip the same
        // length.
        ring.length = 4f;
        Ambience<AudioLogic_A1_S4>(b, "A1_S4", a => { a.savable = savable; a.phoneRing = ring; a.phonePos = far.transform; a.phoneLogic = phone; });
    }

    // A1_S5: the main gate, shut with a wire the cutter cuts; its ghosts come after the sink key.
    static void A1_S5(SceneBuilder b)
    {
        GameScene(b, -6f, 6f);
        Ambience<AudioLogic_A1_S5>(b, "A1_S5");
        // The gate scene's savable follows the global "A1_S8_KeyGot" flag. The ghost logic reads
        // that savable.
        A1_S5_Savable savable = b.Add<A1_S5_Savable>("A1_S5_Savable", s => s.A1_S8_KeyGot = Global<SavableBoolean>("A1_S8_KeyGot"));
        Interactable gate = Door(b, "MainGate", 3f, Interactable.InteractType.ToObjectPosition);
        // The gate's box is switched on here explicitly.
        gate.GetComponent<BoxCollider2D>().enabled = true;
        b.Add<A1_S5_Main_Gate_Logic>("MainGateLogic", g =>
        {
            g.MainGateInteractable = gate;
            g.metalDoorAnimator = gate.gameObject.AddComponent<Animator>();
            g.unlockItem = Item("WireCutter");
            g.unlockDoorMessage = Lines(b, "MainGate.unlockDoorMessage");
            g.checkDialogue = Lines(b, "MainGate.checkDialogue");
            g.savable = savable;
            // A 0.5 by 3 box at x 3, the same x as the gate, stands on its own object. The gate
            // logic holds it as the metal door's collider.
            g.metalDoorCollider = b.Add<BoxCollider2D>(b.Obj("MainGateWall", null, 3f, -2f).name, c => c.size = new Vector2(0.5f, 3f));
            g.characterAnimator = b.Get<MainCharacterController>().GetComponent<Animator>() ?? b.Get<MainCharacterController>().gameObject.AddComponent<Animator>();
            g.cutWireSound = Source(b, "MainGate.cutWire", null, "cutWire");
            g.questionMark = b.Obj("MainGate.QuestionHint", gate.transform);
        });
        Pickup(b, "WireCutter", 0f);
        Act1Door(b, "ToA1_S6", 5.5f, "A1_S6", -5f);
        // This door lands at x -7 in A1_S3, where the corridor's GoUpstair door to this scene
        // stands. ToA1_S6 lands at x -5.
        Act1Door(b, "ToA1_S3", -5.5f, "A1_S3", -7f);
        b.Add<A1_S5_GhostLogic>("GhostLogic", l =>
        {
            l.allSavable = savable;
            l.ghostOb_A = b.Obj("GhostA", null, -2f, -2f);
            l.ghostOb_B = b.Obj("GhostB", null, 5f, -2f);
        });
    }

    /// <summary>
    /// Only "A1_S3" gets act 1 pieces here. Any other scene name does nothing.
    /// </summary>
    static partial void Act1Pieces(SceneBuilder b, string scene)
    {
        switch (scene)
        {
            case "A1_S3":
                Corridor(b);
                break;
        }
    }

    // A1_S3's act 1 pieces: the phone's ring from the principal's door (past the monster's reach), the door back to
    // A1_S2, the stair gate's lock close-up and its clues (the pages of A1_S1 and A1_S2, held on the way up), the
    // janitor door, the bulb, the ghosts after A1_S11.
    static void Corridor(SceneBuilder b)
    {
        // The savable, the audio logic and the stair logic are fetched with Get, not created.
        // Their fields are then filled in or replaced.
        A1_S3_savable savable = b.Get<A1_S3_savable>();
        b.Get<LiHeuiController>();
        // The corridor's copy of the phone flag defaults to false.
        savable.A1_S4_phonePicked.defaultValue = false;
        savable.A1_S11_haveCameHere = Global<SavableBoolean>("A1_S11_haveCameHere");
        // The principal's door leads to A1_S4 at x -5. A1_S4's door back lands at x 12.5, just
        // left of this door at 13.
        TeleportScript principal = Act1Door(b, "PrincipalDoor", 13f, "A1_S4", -5f);
        Act1Door(b, "ToA1_S2", -13.5f, "A1_S2", 5f);
        AudioLogic_A1_S3 audio = b.Get<AudioLogic_A1_S3>();
        // Both the principal door and the phone door point at the same transform, so the ring
        // comes from the principal's door.
        audio.principalDoor = audio.phoneDoor = principal.transform;
        AudioClip ring = Asset<AudioClip>("phoneRing");
        ring.length = 4f;
        audio.phoneRing = ring;
        // The ring starts after a scene transition. It also starts on arrival from A1_S4, A1_S2 or
        // A1_S5, with each arrival scene getting its own event.
        audio.afterTransitionCB = new UnityEvent();
        audio.afterTransitionCB.AddListener(audio.iniPhoneRing);
        foreach (string from in new[] { "A1_S4", "A1_S2", "A1_S5" })
        {
            AudioLogic.FromScene f = new AudioLogic.FromScene { sceneName = from, startTrigger = new UnityEvent() };
            f.startTrigger.AddListener(audio.iniPhoneRing);
            audio.fromScene.Add(f);
        }
        // The near ring source is a child of the principal door, so it sounds from that door.
        b.Add<A1_S3_phoneRingLogic>("PhoneRing", r => { r.savable = savable; r.audioSource = Source(b, "PhoneRing.Source", principal.transform, "phoneRingNear", true); });

        // The lock: its close-up's camera and wheels, clue pages, lines and sounds.
        A1_S3_locked_stair_logic stair = b.Get<A1_S3_locked_stair_logic>();
        GameObject lockView = stair.stairNearPuzzle.gameObject;
        Camera cam = b.Obj("StairPuzzle.Camera", lockView.transform).AddComponent<Camera>();
        cam.orthographic = true;
        cam.orthographicSize = 2f;
        cam.depth = 2;
        cam.cullingMask = LayerMask.GetMask("Puzzle");
        // This camera is placed by world position at the lock view's x and y, pulled back to z
        // -10. Unlike Act1CloseUp's camera, which is placed locally, it follows wherever the lock
        // view stands.
        cam.transform.position = new Vector3(lockView.transform.position.x, lockView.transform.position.y, -10f);
        stair.stairNearPuzzle.puzzleCamera = cam;
        // puzzleStart is replaced by a new, empty event. Any listener the stair gate's close-up
        // had before is dropped.
        stair.stairNearPuzzle.puzzleStart = new UnityEvent();
        // The three slots and the check button are moved to the "Puzzle" layer and z 0, each with
        // a 0.6 by 0.6 box, so the pointer can hit them.
        foreach (PuzzleInteractable p in new[] { stair.slotInteractable1, stair.slotInteractable2, stair.slotInteractable3, stair.checkAnswerInteractable })
        {
            p.gameObject.layer = LayerMask.NameToLayer("Puzzle");
            p.transform.position = new Vector3(p.transform.position.x, p.transform.position.y, 0f);
            p.gameObject.AddComponent<BoxCollider2D>().size = new Vector2(0.6f, 0.6f);
        }
        stair.diceNote = Page("WeiPage");
        stair.yijingNote = Page("PrincipalNote");
        stair.unlockedMessage = Remark(b, "Stair.unlockedMessage");
        stair.failedToUnlockMessage = Remark(b, "Stair.failedToUnlockMessage");
        stair.notEnoughClueMessage = Remark(b, "Stair.notEnoughClueMessage");
        stair.crankingSound = Source(b, "Stair.cranking", null, "cranking");
        stair.unlockSound = Source(b, "Stair.unlock", null, "unlock");
        stair.slideGateSound = Source(b, "Stair.slideGate", null, "slideGate");
        stair.farLock = b.Obj("StairGate.Lock", stair.stairInteractable.transform);
        stair.questionHint = b.Obj("StairGate.QuestionHint", stair.stairInteractable.transform);
        // GoUpstair leads to A1_S5 at x -5. The stair logic holds the door's object, not its
        // TeleportScript.
        stair.goUpstairOb = Act1Door(b, "GoUpstair", -7f, "A1_S5", -5f).gameObject;
        stair.checkAnswerOb = stair.checkAnswerInteractable.gameObject;

        // The janitor door: the paint thinner opens it.
        Interactable janitorLocked = Door(b, "JanitorDoorLocked", -1.5f, Interactable.InteractType.ToObjectPosition);
        // The janitor door's look is passed to Observed. Its Observable is then fetched by name to
        // hook the hint.
        Observed(b, janitorLocked);
        Observable look = b.Add<Observable>(janitorLocked.name);
        A1_S3_JanitorDoor janitor = b.Add<A1_S3_JanitorDoor>("JanitorDoor", j =>
        {
            j.savable = savable;
            j.lockedJanitorDoor = janitorLocked.gameObject;
            j.unlockedJanitorDoor = b.Obj("JanitorDoorOpen", null, -1.5f, -2f);
            j.lockedJanitorDoorInteract = janitorLocked;
            j.unlockJanitorDoorItem = Item("PaintThinner");
            j.unlockDoorDialogue = Lines(b, "JanitorDoor.unlockDoorDialogue");
            j.drawingOb = b.Obj("JanitorDrawing", janitorLocked.transform);
            j.cancelDrawingOb = b.Obj("JanitorDrawingCancel", janitorLocked.transform);
            j.paintThinnerSFX = Asset<AudioClip>("paintThinner");
        });
        // Both the first and the second look at the locked door call CheckShowHint. Each event is
        // a new UnityEvent, so any earlier listeners are dropped.
        look.firstTimeObservableEvent = new UnityEvent();
        look.firstTimeObservableEvent.AddListener(janitor.CheckShowHint);
        look.secondTimeObservableEvent = new UnityEvent();
        look.secondTimeObservableEvent.AddListener(janitor.CheckShowHint);
        Pickup(b, "PaintThinner", 0f);

        // The bulb breaks as the player walks under it, once.
        PlayerTouchTrigger bulbZone = Trigger(b, "Bulb", -3f);
        // As with A1_S1's trigger, the zone's parent must be active before the zone can fire.
        bulbZone.transform.parent.gameObject.SetActive(true);
        b.Add<A1_S3_Bulb_Trigger_Logic>("BulbLogic", l => { l.trigger = bulbZone; l.bulbBreakSound = Source(b, "Bulb.Sound", null, "bulbBreak"); });
        b.Add<A1_S3_ghost_logic>("GhostLogic", g => { g.savable = savable; g.ghostModuleOb = b.Obj("A1_S3_Ghosts", null, 1f, -2f); });
    }

    // The core's registers hold act 1's items and pages; its close-ups take the pointer on the puzzle layer and are
    // left at the screen's edges.
    static partial void PrepareAct1(SceneBuilder b, Component c)
    {
        ItemManager items = c as ItemManager;
        // Only items the register doesn't already hold are added. ToList finishes the filtered
        // query before AddRange, because a lazy query over allItems while it grows would throw. A
        // null register is left untouched.
        if (items != null && items.allItems != null) items.allItems.AddRange(act1Items.Select(Item).Where(i => !items.allItems.Contains(i)).ToList());
        NotebookManager notebook = c as NotebookManager;
        // Pages are added the same way as items: only missing ones, materialised first.
        if (notebook != null && notebook.allPages != null) notebook.allPages.AddRange(act1Pages.Select(Page).Where(p => !notebook.allPages.Contains(p)).ToList());
        PuzzleManager puzzles = c as PuzzleManager;
        // A mask of 0 means no layer was set. An existing mask and its padding are kept, and only
        // an empty one is filled in.
        if (puzzles != null && puzzles.mask == 0)
        {
            puzzles.mask = LayerMask.GetMask("Puzzle");
            puzzles.LeavePadding = 0.1f;
        }
    }
}
