// The scene files' part for hazards: breath, hits and death, the death world, the Esc dialog; see Scenes.cs.
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public static partial class Scenes
{
    public const string DeathWorld = "GG_S1_hill";

    // The health centre holds the breath area and a kill zone at its right end; every school scene has the Esc dialog.
    static partial void HazardPieces(SceneBuilder b, string scene)
    {
        ExitDialog(b);
        if (scene != "Scene14_HealthCenter") return;
        MainCharacterController player = b.Get<MainCharacterController>();
        player.BreathEnabled = true;
        player.run = true;
        b.Obj("Player.Tint", player.transform).AddComponent<PlayerColorApply>();
        b.Add<BreathNotification>("BreathNotification");
        Zone<ShowBreathTutorialArea>(b, "BreathArea", -2f, 4f);
        Zone<DisableTutorialHintArea>(b, "BreathAreaEnd", -2f, 6f);
        Zone<KillSensor>(b, "KillZone", 5.5f, 1f).changeSceneData = new GameCore.ChangeSceneDataStruct
        {
            levelName = scene, playerPos = new Vector2(-3f, 0f), positionType = TeleportScript.PositionType.PositionX,
            characterDirection = MainCharacterController.MoveState.FaceRight,
        };
    }

    // The death world: the player wakes at its left end and walks to the respawn zone, which leads back to the last save point.
    static void DeathWorldScene(SceneBuilder b)
    {
        GameScene(b, -10f, 10f);
        ExitDialog(b);
        b.Get<LiHeuiController>();
        Respawn respawn = Zone<Respawn>(b, "Respawn", 3f, 1f);
        respawn.black = b.Obj("Respawn.Black", respawn.transform).AddComponent<SpriteRenderer>();
        respawn.black.color = new Color(0f, 0f, 0f, 0f);
        respawn.textsRoot = b.Obj("RespawnTexts");
        b.Obj("RespawnText", respawn.textsRoot.transform).AddComponent<LiHeuiDialogueList>().Dialogues = new List<LiHeuiController.LiHeuiDialogueNode>
        {
            new LiHeuiController.LiHeuiDialogueNode { commandType = LiHeuiController.LiHeuiDialogueNode.LiHeuiType.PuzzleSay, content = "RespawnText.Dialogues" },
        };
    }

    // A trigger across the walk path at x, w wide, on the layer of zones.
    static T Zone<T>(SceneBuilder b, string name, float x, float w) where T : Component
    {
        GameObject zone = b.Obj(name, null, x, -2f);
        zone.layer = LayerMask.NameToLayer("Ignore Raycast");
        BoxCollider2D box = zone.AddComponent<BoxCollider2D>();
        box.isTrigger = true;
        box.size = new Vector2(w, 2f);
        return zone.AddComponent<T>();
    }

    // The quit dialog: a panel per language, each with its exit and cancel buttons.
    static void ExitDialog(SceneBuilder b)
    {
        ExitManager exit = b.Add<ExitManager>("ExitDialog");
        exit.chGroup = ExitPanel(b, exit, "ExitDialog.ch", "ExitCh", "CancelCh");
        exit.enGroup = ExitPanel(b, exit, "ExitDialog.en", "Exit", "Cancel");
    }

    static CanvasGroup ExitPanel(SceneBuilder b, ExitManager exit, string name, string exitName, string cancelName)
    {
        GameObject panel = b.Obj(name, exit.transform);
        panel.AddComponent<Image>();
        b.Obj(exitName, panel.transform).AddComponent<Button>().onClick.AddListener(exit.Exit);
        b.Obj(cancelName, panel.transform).AddComponent<Button>().onClick.AddListener(exit.Cancel);
        return panel.AddComponent<CanvasGroup>();
    }

    // The player's clips whose end calls it back; the core's hit cover, tutorial hints and death world.
    static partial void PrepareHazards(SceneBuilder b, Component c)
    {
        MainCharacterController player = c as MainCharacterController;
        if (player != null)
        {
            if (player.animator == null) player.animator = player.GetComponent<Animator>() ?? player.gameObject.AddComponent<Animator>();
            RuntimeAnimatorController clips = player.animator.controller;
            foreach (string[] s in new[] { new[] { "Hit", "HitAnimationDone" }, new[] { "Put", "PutDone" } })
            {
                clips.AddTriggerTransition(s[0], s[0]);
                clips.SetStateClip(s[0], 0.5f, false);
                clips.AddStateEndMessage(s[0], s[1]);
                clips.AddExitTransition(s[0], "IdleR");
            }
            clips.AddTriggerTransition("Interrupt", "IdleR");
            if (player.collider2d == null) player.collider2d = player.GetComponent<Collider2D>();
            // The project's collision matrix: the player's block probe meets only the Default layer (walls, monsters' blocks).
            int probe = LayerMask.NameToLayer("PlayerBlock");
            player.BlockcolliderList.gameObject.layer = probe;
            for (int layer = 1; layer < 32; layer++) Physics2D.IgnoreLayerCollision(probe, layer);
            // Clickables (Ray's too) have no rigidbody: they never meet the zones, which have none either.
            Physics2D.IgnoreLayerCollision(LayerMask.NameToLayer("Interactable"), LayerMask.NameToLayer("Ignore Raycast"));
        }
        PlayerColorApply tint = c as PlayerColorApply;
        if (tint != null && tint.sprites == null) tint.sprites = new List<SpriteRenderer> { b.Get<MainCharacterController>().UserSprite };
        HitNotification hit = c as HitNotification;
        if (hit != null && hit.hitCover == null)
        {
            hit.hitCover = b.Obj("HitCover", hit.transform).AddComponent<SpriteRenderer>();
            hit.hitCover.color = new Color(0.5f, 0f, 0f, 0f);
        }
        TutorialHintManager tutorial = c as TutorialHintManager;
        if (tutorial != null && tutorial.HintPairs == null)
        {
            tutorial.sr = b.Obj("TutorialHint", tutorial.transform).AddComponent<SpriteRenderer>();
            tutorial.sr.color = new Color(1f, 1f, 1f, 0f);
            tutorial.HintPairs = Hints("");
            tutorial.HintPairsForEn = Hints("En");
        }
        GameCoreInstance core = c as GameCoreInstance;
        if (core != null && core.DeathScene == null)
        {
            core.EnterDeathWorld = Global<SavableBoolean>("EnterDeathWorld");
            core.DeathScene = new GameCore.ChangeSceneDataStruct
            {
                levelName = DeathWorld, playerPos = new Vector2(-8f, 0f), positionType = TeleportScript.PositionType.PositionX,
                characterDirection = MainCharacterController.MoveState.FaceRight,
            };
        }
    }

    static List<TutorialHintManager.HintPair> Hints(string language)
    {
        List<TutorialHintManager.HintPair> pairs = new List<TutorialHintManager.HintPair>();
        foreach (TutorialHintManager.TutorialType type in new[] { TutorialHintManager.TutorialType.Drag, TutorialHintManager.TutorialType.Breath })
            pairs.Add(new TutorialHintManager.HintPair { type = type, renderer = Asset<Sprite>(type + "Hint" + language) });
        return pairs;
    }
}
