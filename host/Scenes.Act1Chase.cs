// The scene files' part for act 1's ghost chase, hallway and bedroom (A1_S17 to A1_S19); see Scenes.cs.
using System.Linq;
using Com.LuisPedroFonseca.ProCamera2D;
using UnityEngine;
using UnityEngine.Events;

public static partial class Scenes
{
    // A1_S17, the hallway: a save point, the tutor's door that sets off the instructor's ghost and extends the
    // hallway to the left (its wall gone, its rest and exit shown); the ghost walks in from the right.
    static void A1_S17(SceneBuilder b)
    {
        Act1Scene<AudioLogic_A1_S17>(b, "A1_S17", -26f, 10f);
        Ambience<AudioLogic_A1_S17>(b, "A1_S17");
        // The player gets a new Animator, which becomes player.animator. The chase logic receives
        // that same Animator as fangAnimator.
        MainCharacterController player = b.Get<MainCharacterController>();
        player.animator = player.gameObject.AddComponent<Animator>();
        // The save point is at x -6, to the right of the hallway's wall at -10.
        SavePoint(b, -6f);
        Interactable door = Door(b, "TutorDoor", -1f, Interactable.InteractType.ToObjectPosition);
        // The instructor's walk: a clip moving it from x 22 to the hallway's far end in 26 s at speed 1; "grab" held.
        GameObject ghost = b.Obj("Ghost", null, 22f, -1f);
        // The ghost is built hidden. The chase logic holds it and the instructor's Animator.
        ghost.SetActive(false);
        AnimationClip walk = Asset<AnimationClip>("InstructorWalk");
        walk.length = 26f;
        // The curve goes from x 22 to x -30 over 26 s, which is 52 units, or 2 per second. It ends
        // past the extended hallway's exit at -24.
        walk.SetCurve("", typeof(Transform), "localPosition.x", AnimationCurve.Linear(0f, 22f, 26f, -30f));
        Animator instructor = b.Add<Animator>("Ghost", a =>
        {
            // The walk clip does not loop, so the ghost stops at the end of its path. "grab" is a
            // 2 s state that does not loop either.
            a.controller.SetStateClip("walk", walk, false);
            a.controller.SetStateClip("grab", 2f, false);
            a.controller.defaultState = "walk";
        });
        // Its body's walk cycle: a step on the glass each cycle (the clip's event).
        b.Add<instructorGlassSoundScript>(b.Obj("instructor", ghost.transform).name, g => g.glassSteps = new[] { Asset<AudioClip>("glassStep1"), Asset<AudioClip>("glassStep2") });
        b.Add<Animator>("instructor", a =>
        {
            // The body's walk loops every 0.8 s. At the end of each cycle it sends
            // "playGlassSound", which instructorGlassSoundScript answers with one of its two glass
            // steps.
            a.controller.SetStateClip("walk", 0.8f, true);
            a.controller.AddStateEndMessage("walk", "playGlassSound");
            a.controller.defaultState = "walk";
        });
        b.Add<a1_s17_ghost_chase_logic>("ChaseLogic", l =>
        {
            l.ghostOb = ghost;
            l.instructorAnimator = instructor;
            // The hand sits half a unit left of and above the ghost's centre, and moves with it.
            l.instructorHand = b.Obj("InstructorHand", ghost.transform, -0.5f, 0.5f).transform;
            l.doorInteractable = door;
            l.doorCollider = door.GetComponent<BoxCollider2D>();
            l.tryOpenDoorDialogue = Lines(b, "TutorDoor.tryOpenDoorDialogue");
            l.fangTransform = player.transform;
            l.fangAnimator = player.animator;
        });
        ProCamera2DNumericBoundaries bounds = b.Get<ProCamera2DNumericBoundaries>();
        GameObject wall = b.Obj("ToThirdFloor", null, -10f, -2f);
        // A 0.5 by 3 box under ToThirdFloor blocks the way left at x -10. The hallway logic holds
        // that object, so the wall can be removed as a whole.
        b.Add<BoxCollider2D>(b.Obj("ToThirdFloorWall", wall.transform).name, c => c.size = new Vector2(0.5f, 3f));
        GameObject hallway = b.Obj("ExtendedHallway");
        b.Obj("HallwayRest", hallway.transform, -18f, -2f).AddComponent<SpriteRenderer>();
        // The exit to A1_S18 lands at x -6 there. Passing true keeps it at world x -24 when it is
        // moved under the hidden hallway, so it stays hidden until the hallway is shown.
        Leave(b, "ToBedroom", -24f, "A1_S18", -6f).transform.SetParent(hallway.transform, true);
        hallway.SetActive(false);
        b.Add<A1_S17_HallwayExtendLogic>("HallwayExtend", l =>
        {
            // The chained assignment sets both the camera's left bound and cameraBoundaryBefore to
            // -12. After the extension the bound is -28, just past the exit at -24.
            l.cameraBoundaryBefore = bounds.LeftBoundary = -12f;
            l.cameraBoundaryAfter = -28f;
            l.toThirdFloorOb = wall;
            l.extendedHallwayOb = hallway;
            l.tutorDoorInteractable = door;
        });
    }

    // A1_S18, the bedroom: the mirror, door and garbage can to check (the last one checked says all is checked),
    // then the bed; the paper note that swaps the room for home behind the black cover.
    static void A1_S18(SceneBuilder b)
    {
        Act1Scene<AudioLogic_A1_S18>(b, "A1_S18", -8f, 8f);
        AudioLogic_A1_S18 audio = Ambience<AudioLogic_A1_S18>(b, "A1_S18");
        MainCharacterController player = b.Get<MainCharacterController>();
        player.animator = player.gameObject.AddComponent<Animator>();
        b.Add<A1_S18_IntroLogic>("IntroLogic");
        A1_S18_savable savable = b.Add<A1_S18_savable>("A1_S18_savable");
        // The single "AllChecked" list is shared by the mirror logic and the room logic. The argue
        // source is shared by the room logic and the paper logic.
        BubbleDialogueList allChecked = Lines(b, "AllChecked");
        AudioSource argue = Source(b, "Argue", null, "argue", true);
        Interactable mirror = Clickable(b, "Mirror", -5f, Interactable.InteractType.ToObjectPosition, Interactable.HintType.ColorChange, MainCharacterController.MoveState.FaceIn);
        b.Add<A1_S18_mirror_logic>("Mirror", l =>
        {
            l.savable = savable;
            l.mirrorInteractable = mirror;
            l.dialogueList = Talk(b, "Mirror.dialogueList");
            l.afterCheckDialogue = Lines(b, "Mirror.afterCheckDialogue");
            l.allCheckedDialogue = allChecked;
            l.questionHint = b.Obj("Mirror.QuestionHint", mirror.transform);
        });
        Interactable door = Clickable(b, "Door", 6f, Interactable.InteractType.ToObjectPosition, Interactable.HintType.ColorChange, MainCharacterController.MoveState.FaceIn);
        Interactable garbage = Clickable(b, "GarbageCan", 3f, Interactable.InteractType.ToObjectPosition, Interactable.HintType.ColorChange, MainCharacterController.MoveState.FaceIn);
        Interactable sleep = Clickable(b, "GoToSleep", -2f, Interactable.InteractType.ToObjectPosition, Interactable.HintType.ColorChange, MainCharacterController.MoveState.FaceIn);
        // The sleep spot starts hidden. The room logic holds both its object and its Interactable.
        sleep.gameObject.SetActive(false);
        // The sleep's teleport, on an object of its own that no click reaches.
        Interactable teleport = b.Add<Interactable>("SleepTeleport");
        teleport.GetComponent<Collider2D>().enabled = false;
        A1_S18_ray_room_logic room = b.Add<A1_S18_ray_room_logic>("RoomLogic", l =>
        {
            l.doorInteractable = door;
            l.garbageCanInteractable = garbage;
            l.goToSleepOb = sleep.gameObject;
            l.goToSleepInteractable = sleep;
            l.savable = savable;
            l.sleepDialogue = Question(b, "GoToSleep.sleepDialogue");
            l.afterSleepDialogue = Talk(b, "GoToSleep.afterSleepDialogue");
            // This LiHeuiController is driven by code. Its camera has a culling mask of 0, so it
            // draws no layer.
            l.middleLiHeui = b.Add<LiHeuiController>("MiddleLiHeui", m => m.CallByCode = true);
            b.Add<Camera>(l.middleLiHeui.name, c => c.cullingMask = 0);
            // The black cover starts fully transparent.
            l.blackScreen = b.Add<SpriteRenderer>("BlackScreen", r => r.color = new Color(0f, 0f, 0f, 0f));
            l.allCheckedDialogue = allChecked;
            // Sleeping leads to A2_S0. No position type is set here.
            l.teleportScript = b.Add<TeleportScript>(teleport.name, t => { t.levelName = "A2_S0"; b.None(t, "beforeBubbleDialogue"); });
            l.garbageQuestion = b.Obj("GarbageCan.QuestionHint", garbage.transform);
            l.doorQuestion = b.Obj("Door.QuestionHint", door.transform);
            l.argueSrc = argue;
        });
        // The first look at the door or at the garbage can calls the room's
        // showAllCheckedDialogue. The mirror is hooked up to the same dialogue through its own
        // logic.
        foreach (Interactable checkedSpot in new[] { door, garbage })
        {
            Observed(b, checkedSpot);
            Observable look = checkedSpot.GetComponent<Observable>();
            look.firstTimeObservableEvent = new UnityEvent();
            look.firstTimeObservableEvent.AddListener(room.showAllCheckedDialogue);
        }
        Interactable paper = Clickable(b, "Paper", 0f, Interactable.InteractType.ToObjectPosition, Interactable.HintType.ColorChange, MainCharacterController.MoveState.FaceIn);
        GameObject home = b.Obj("FangRoom");
        // The home room starts hidden. The paper logic holds it together with StrangeRoom.
        home.SetActive(false);
        b.Add<A1_S18_paperNoteLogic>("PaperLogic", l =>
        {
            l.paperInteractable = paper;
            l.notePage = Page("PaperNote");
            l.noteObject = paper.gameObject;
            l.strangeRoom = b.Obj("StrangeRoom");
            l.fangRoom = home;
            l.argueAudio = argue;
            // There are six puppet renderers, "Puppet0" to "Puppet5", and six shadow sprites for
            // the light mask, "LightMask.Shadow0" to "LightMask.Shadow5".
            l.rendererList = Enumerable.Range(0, 6).Select(i => b.Add<SkinnedMeshRenderer>("Puppet" + i)).ToList();
            l.lightMask = b.Add<Puppet2DMask>("LightMask", m => m.Shadows = Enumerable.Range(0, 6).Select(i => (Renderer)b.Add<SpriteRenderer>("LightMask.Shadow" + i)).ToArray());
            l.fangAnimator = player.animator;
            l.necklaceItem = Item("Necklace");
            l.notebookItem = Item("Notebook");
            l.audioLogic = audio;
        });
    }

    /// <summary>
    /// A1_S19 holds only its scene, from x -8 to 8, and its ambience.
    /// </summary>
    static void A1_S19(SceneBuilder b)
    {
        Act1Scene<AudioLogic_A1_S19>(b, "A1_S19", -8f, 8f);
        Ambience<AudioLogic_A1_S19>(b, "A1_S19");
    }
}
