// The scene files' part for walking, hovering and clicking, scripted moves and the camera; see Scenes.cs.
using System.Collections.Generic;
using Com.LuisPedroFonseca.ProCamera2D;
using UnityEngine;

public static partial class Scenes
{
    // Every school scene: the camera keeps within the path's ends and keeps 16:9. Scene 12 has a wall
    // before its left end; scene 13 a locker, a notice and a blackboard along its path; scene 14 zooms in on entry
    // and holds a cabinet.
    static partial void WalkPieces(SceneBuilder b, string scene)
    {
        // The ends come from the path GameScene built before this runs. For
        // Scene13_ClassroomBuildingB, built with ends -12 and 12, the boundaries below land at -14
        // and 14, two units past each end.
        PathEnds(b, out float from, out float to);
        b.Add<ProCamera2DNumericBoundaries>("Main Camera", n =>
        {
            n.UseLeftBoundary = n.UseRightBoundary = true;
            n.LeftBoundary = from - 2f;
            n.RightBoundary = to + 2f;
        });
        // GameScene has already put a MainCameraScript and a ProCamera2D on Main Camera, so this
        // step must come after it. Here camera2D is pointed at that ProCamera2D.
        b.Add<MainCameraScript>("Main Camera", m => m.camera2D = b.Get<ProCamera2D>());
        // As GameScene does for GameCore's fields, blurMovie and noise are given to None so they
        // are left unassigned.
        b.None(b.Get<MainCameraScript>(), "blurMovie");
        b.None(b.Get<MainCameraScript>(), "noise");
        b.Add<CameraResolutionManager>("Main Camera");
        switch (scene)
        {
            case "Scene12_ClassroomBuildingConnect":
                // The wall stands at x -7, one unit inside the path's left end at -8, with a
                // collider half a unit wide and three tall.
                b.Add<BoxCollider2D>(b.Obj("Wall", null, -7f, -2f).name, c => c.size = new Vector2(0.5f, 3f));
                break;
            case "Scene13_ClassroomBuildingB":
                // Locker and Notice also get Observable check lines. The blackboard below gets
                // none and leads to a black-screen script instead.
                Observed(b, Clickable(b, "Locker", -6f, Interactable.InteractType.ToObjectPosition, Interactable.HintType.ColorChange, MainCharacterController.MoveState.FaceIn));
                Observed(b, Clickable(b, "Notice", 4f, Interactable.InteractType.ToMousePosition, Interactable.HintType.TextLabel, MainCharacterController.MoveState.FaceIn));
                Interactable board = Clickable(b, "Blackboard", 8f, Interactable.InteractType.ClickAndInteract, Interactable.HintType.ColorChange, MainCharacterController.MoveState.NoControl);
                b.Add<BlackScreenScripter>(board.name, s =>
                {
                    s.triggerPosition = b.Obj("Blackboard.Stand", board.transform, -0.5f, 0f).transform;
                    s.fadeInTime = s.fadeOutTime = 0.5f;
                    s.pureBlackTime = 1f;
                    // A fresh event replaces whatever the script held, so switchFocusTarget of the
                    // FocusRayToo component is its only listener.
                    s.finishedEvent = new UnityEngine.Events.UnityEvent();
                    s.finishedEvent.AddListener(b.Add<ChangeCameraFocusTarget>("FocusRayToo", f =>
                    {
                        f.proCameraRef = b.Get<ProCamera2D>();
                        // Each of the three lists gets one entry, so Ray's transform is the only
                        // target added here, with influence 0.5 on both axes.
                        f.transformList.Add(b.Obj("Ray").transform);
                        f.influenceX.Add(0.5f);
                        f.influenceY.Add(0.5f);
                    }).switchFocusTarget);
                });
                break;
            case "Scene14_HealthCenter":
                // The zoom trigger stands at x -4, y -2, scaled four by four, and zooms to 0.8,
                // putting the size back when the player leaves it.
                ProCamera2DTriggerZoom zoom = b.Add<ProCamera2DTriggerZoom>(b.Obj("RoomZoom", null, -4f, -2f).name, z =>
                {
                    z.transform.localScale = new Vector3(4f, 4f, 1f);
                    z.TargetZoom = 0.8f;
                    z.ResetSizeOnExit = true;
                });
                // CameraZoomInitializer is handed the same component Add returned, so both refer
                // to one trigger.
                b.Add<CameraZoomInitializer>("CameraZoomInitializer", z => z.triggerList.Add(zoom));
                Interactable cabinet = Clickable(b, "Cabinet", 3f, Interactable.InteractType.ToObjectPosition, Interactable.HintType.ColorChange, MainCharacterController.MoveState.FaceRight);
                b.Add<Scene14_CabinetLogic>(cabinet.name, l =>
                {
                    l.interactable = cabinet;
                    // Each list's single node holds its own name as content, for example
                    // Cabinet.lockedDialogue.
                    l.beforeCheckDialogue = Lines(b, "Cabinet.beforeCheckDialogue");
                    l.lockedDialogue = Lines(b, "Cabinet.lockedDialogue");
                    l.unlockedDialogue = Lines(b, "Cabinet.unlockedDialogue");
                    l.beforeBandageList = Lines(b, "Cabinet.beforeBandageList");
                });
                break;
        }
    }

    static void PathEnds(SceneBuilder b, out float from, out float to)
    {
        // Only the first and last waypoints count, so any in between are ignored. GameScene always
        // builds two, and an empty array would throw on index 0.
        Transform[] waypoints = b.Get<SWS.PathManager>().waypoints;
        from = waypoints[0].position.x;
        to = waypoints[waypoints.Length - 1].position.x;
    }

    // A clickable object standing on the walk path at x.
    static Interactable Clickable(SceneBuilder b, string name, float x, Interactable.InteractType type, Interactable.HintType hint, MainCharacterController.MoveState facing)
    {
        // Every clickable stands at y -1.5 with a one-by-two collider. The Interactable is
        // returned so callers can hang Observed or other scripts on its name.
        b.Obj(name, null, x, -1.5f);
        b.Add<BoxCollider2D>(name, c => c.size = new Vector2(1f, 2f));
        return b.Add<Interactable>(name, i =>
        {
            i.interactType = type;
            i.hintType = hint;
            i.facing = facing;
        });
    }

    // A bubble the player says.
    static BubbleDialogueList Lines(SceneBuilder b, string name)
    {
        return b.Add<BubbleDialogueList>(name, l => l.nodes = new List<BubbleDialogueList.Node> { new BubbleDialogueList.Node { content = name } });
    }

    // Its lines seen on clicking, first time and later.
    static void Observed(SceneBuilder b, Interactable i)
    {
        b.Add<Observable>(i.name, o =>
        {
            o.interactable = i;
            // The ids are the object's name plus a suffix, so Locker gets
            // Locker.firstTimeCheckDatas and Locker.secondTimeCheckDatas.
            o.firstTimeCheckDatas = new List<string> { i.name + ".firstTimeCheckDatas" };
            o.secondTimeCheckDatas = new List<string> { i.name + ".secondTimeCheckDatas" };
        });
    }

    // The player's idle, facing and check clips; clickable objects on their layer, the one the pointer's ray looks at,
    // with their sprite as the hint's target; Ray's walking speeds; the label hint hidden until shown.
    static partial void PrepareWalk(SceneBuilder b, Component c)
    {
        // Prepare calls this for every component. Each block casts with as, so a component of none
        // of these types passes through unchanged.
        MainCharacterController player = c as MainCharacterController;
        if (player != null)
        {
            // An Animator already on the object is reused; one is added only if none is found.
            if (player.animator == null) player.animator = player.GetComponent<Animator>() ?? player.gameObject.AddComponent<Animator>();
            RuntimeAnimatorController clips = player.animator.controller;
            clips.defaultState = "IdleR";
            // Idle and facing states are set with true; the check states below are set with false.
            foreach (string idle in new[] { "IdleR", "IdleL", "FaceIn", "FaceOut" }) clips.SetStateClip(idle, 1f, true);
            // Each check state exits back to its resting state: CheckR to IdleR, CheckL to IdleL,
            // CheckU to FaceIn.
            foreach (string[] s in new[] { new[] { "CheckR", "IdleR" }, new[] { "CheckL", "IdleL" }, new[] { "CheckU", "FaceIn" } })
            {
                clips.SetStateClip(s[0], 1f, false);
                clips.AddExitTransition(s[0], s[1]);
            }
        }
        Interactable interactable = c as Interactable;
        if (interactable != null)
        {
            // This layer matches the mask given to TouchController below.
            interactable.gameObject.layer = LayerMask.NameToLayer("Interactable");
            if (interactable.targetRenederer == null) interactable.targetRenederer = c.GetComponent<SpriteRenderer>() ?? c.gameObject.AddComponent<SpriteRenderer>();
        }
        RayController ray = c as RayController;
        // Speeds already set are kept; only a speed of 0 takes the defaults 1.5 and 3.
        if (ray != null && ray.speed == 0)
        {
            ray.speed = 1.5f;
            ray.runSpeed = 3f;
        }
        TouchController touch = c as TouchController;
        if (touch != null)
        {
            touch.InteractableLayer = LayerMask.GetMask("Interactable");
            touch.DistanceThreshold = 0.5f;
        }
        InteractionUIHint hint = c as InteractionUIHint;
        // Checking textMesh first means a hint prepared twice neither gains a second text object
        // nor is hidden again.
        if (hint != null && hint.textMesh == null)
        {
            hint.textMesh = b.Obj("InteractionUIHint.Text", hint.transform).AddComponent<TextMesh>();
            hint.gameObject.SetActive(false);
        }
    }
}
