// The scene files' part for talk, the companion and translation; see Scenes.cs.
using System.Collections.Generic;
using UnityEngine;
using RayTalkType = GenericRayTalkLogic.RayTalkType;
using Node = LiHeuiController.LiHeuiDialogueNode;

public static partial class Scenes
{
    // Scenes 13 and 14: Ray follows the player and talks; scene 13's locker has two first lines and a "?" hint.
    static partial void TalkPieces(SceneBuilder b, string scene)
    {
        // Scene 13's Ray points at the locker with a routine that is not randomized. Scene 14's
        // Ray points at the cabinet with a randomized one.
        switch (scene)
        {
            case "Scene13_ClassroomBuildingB":
                Companion(b, false, b.Obj("Locker").transform);
                b.Add<Observable>("Locker", o =>
                {
                    o.FirstID = "@Scene13_Locker_First";
                    // These are the two lines for the locker's first look, under the ID
                    // @Scene13_Locker_First.
                    o.firstTimeCheckDatas = new List<string> { "A locker.", "It is locked." };
                });
                GameObject zone = b.Obj("Locker.HintZone", null, -6f, -2f);
                // The zone sits on Ignore Raycast and is 2 by 3, centred at (-6, -2).
                zone.layer = LayerMask.NameToLayer("Ignore Raycast");
                zone.AddComponent<BoxCollider2D>().size = new Vector2(2f, 3f);
                // The hint shows at (-6, 0), two units above the zone. It reads the colliders
                // gathered by the zone's ColliderList.
                b.Add<QuestionHint>(b.Obj("Locker.Hint", null, -6f, 0f).name, q =>
                {
                    q.OnUI = true;
                    q.colliderList = zone.AddComponent<ColliderList>();
                    q.sr = q.gameObject.AddComponent<SpriteRenderer>();
                });
                break;
            case "Scene14_HealthCenter":
                Companion(b, true, b.Obj("Cabinet").transform);
                break;
        }
    }

    // Ray on the path with its head, clickable: a bubble talk, a portrait talk, then its murmur; its routine of
    // a remark at a target and one in place. The portrait's controller beside it.
    static void Companion(SceneBuilder b, bool randomized, Transform target)
    {
        RayController ray = b.Add<RayController>("Ray");
        ray.Online = true;
        // Ray follows the object named Player. The three distances rise from 1 to 1.5 to 4.
        ray.followTarget = b.Obj("Player").transform;
        ray.InRangeDistance = 1f;
        ray.OutRangeDistance = 1.5f;
        ray.RunRangeDistance = 4f;
        ray.animator = b.Add<Animator>("Ray");
        // Only the two idle states get clips here, 1 s each and looping. PrepareSound adds the
        // walk states to this same controller when it meets the RayController.
        ray.animator.controller.defaultState = "rayIdleR";
        foreach (string idle in new[] { "rayIdleL", "rayIdleR" }) ray.animator.controller.SetStateClip(idle, 1f, true);
        ray.talkedHead = b.Add<TalkedHead>("Ray.Head");
        // The head is reparented under Ray with worldPositionStays false, so it keeps its local
        // position relative to Ray.
        ray.talkedHead.transform.SetParent(ray.transform, false);
        b.Add<BoxCollider2D>("Ray", c => c.size = new Vector2(1f, 2f));
        // The 1 by 2 box gives Ray a clickable area, and the Interactable reacts to a click.
        ray.interactable = b.Add<Interactable>("Ray", i => i.interactType = Interactable.InteractType.ClickAndInteract);
        b.Add<RayFollowingScript>("Ray");
        // Ray's candle: its light follows it (beside it, by the player's facing, while the candle is put away); its embers
        // turn with the player's facing.
        GameObject candle = b.Obj("Ray.Candle", ray.transform, 0f, 0.5f);
        b.Add<LightFollow>("Ray.Light", l => l.followTargetCandle = candle.transform);
        b.Add<rayCandleEmber>(b.Obj("Ray.Ember", ray.transform, 0f, 0.5f).name);
        // When a remark ends, Ray goes back to following the player.
        GenericRayBehaviorLogic routine = b.Add<GenericRayBehaviorLogic>("RayRoutine", r =>
        {
            r.Randomized = randomized;
            r.endPolicy = GenericRayBehaviorLogic.EndPolicy.FollowPlayer;
            // The pool holds two remarks: one at the target and one where Ray stands.
            r.RayTalkPool = b.Add<RayRandomTalkPool>("RayRoutine", p => p.RayTalkPools = new List<GenericRayBehaviorLogic.RayRandomTalkNode>
            {
                RayRemark(b, target, "Ray.Remark.There"), RayRemark(b, null, "Ray.Remark.Here"),
            });
        });
        b.Add<GenericRayTalkLogic>("Ray", t =>
        {
            t.rayInteraction = ray.interactable;
            t.genericRayBehaviorLogic = routine;
            // The three talks are listed in order. A two-line bubble exchange comes first, then a
            // two-node portrait exchange in which Wei answers, then the murmur
            // #Scene13_Ray_Murmur.
            t.dialogues = new List<GenericRayTalkLogic.GenericRayStruct>
            {
                new GenericRayTalkLogic.GenericRayStruct { talkType = RayTalkType.BubbleDialogue, bubbleData = new GenericRayTalkLogic.BubbleDialogueData { dialogues = b.Add<BubbleDialogueList>("Ray.Talk", l => l.nodes = new List<BubbleDialogueList.Node>
                {
                    new BubbleDialogueList.Node { content = "Ray, are you all right?" }, new BubbleDialogueList.Node { content = "I am fine.", speaker = BubbleDialogueList.Speaker.Ray },
                }) } },
                new GenericRayTalkLogic.GenericRayStruct { talkType = RayTalkType.LihueiDialogue, ligeuiData = new GenericRayTalkLogic.LiheuiDialogueData { dialogues = Portrait(b, "Ray.Portrait",
                    new Node { tag = Node.LiHeuiTag.Ray, content = "Stay close to me.", rayEmotion = LiHeuiController.RayEmotionEnum.WorryFront },
                    new Node { tag = Node.LiHeuiTag.Wei, commandType = Node.LiHeuiType.PlayerSay, content = "I will." }) } },
                new GenericRayTalkLogic.GenericRayStruct { talkType = RayTalkType.BubbleMurmur, murmurData = new GenericRayTalkLogic.BubbleMurMurData { data = b.Add<MurmurData>("Ray.Murmur", m => m.MurmurID = "#Scene13_Ray_Murmur") } },
            };
        });
        // The portrait controller gets its own LiHeui object, which PrepareTalk fills once with
        // its text groups.
        b.Add<LiHeuiController>("LiHeui");
    }

    // A remark at a target, or (none) where Ray stands.
    static GenericRayBehaviorLogic.RayRandomTalkNode RayRemark(SceneBuilder b, Transform target, string line)
    {
        // Each remark is a single 2 s sentence with a 1 s idle, within a 1-unit range, facing
        // right.
        GenericRayBehaviorLogic.RayRandomTalkNode node = new GenericRayBehaviorLogic.RayRandomTalkNode
        {
            TalkedTarget = target, RangeX = 1f, facingDirection = MainCharacterController.MoveState.FaceRight,
            sentences = new List<GenericRayBehaviorLogic.RayTalkSentence> { new GenericRayBehaviorLogic.RayTalkSentence { sentence = line, remainTime = 2, idleTime = 1 } },
        };
        if (target == null) b.None(node, "TalkedTarget");
        return node;
    }

    static LiHeuiDialogueList Portrait(SceneBuilder b, string name, params Node[] nodes)
    {
        // The nodes are copied into a new list, so the caller's array is not the one stored.
        return b.Add<LiHeuiDialogueList>(name, l => l.Dialogues = new List<Node>(nodes));
    }

    // The core's observation bubble apart from the talk bubbles, Ray's lines for items shown (the key, others); text
    // boxes, backgrounds and the portrait of the portrait dialogue in both layouts; mouth sprites for the heads.
    static partial void PrepareTalk(SceneBuilder b, Component c)
    {
        DialoguerManager dialogue = c as DialoguerManager;
        // Every branch here checks that a field it fills is still null. A second call on the same
        // component therefore leaves it as it is.
        if (dialogue != null && dialogue.ForObservationDialogue == null) dialogue.ForObservationDialogue = b.Add<TextDialogueInterface>("ObservationBubble");
        RayItemInteractionManager rayItems = c as RayItemInteractionManager;
        // defaultInteraction is the guard, so the key line and the default line are built
        // together, once.
        if (rayItems != null && rayItems.defaultInteraction == null)
        {
            rayItems.ItemInteractions = new List<RayItemInteractionManager.RayInteractionNode>
            {
                new RayItemInteractionManager.RayInteractionNode { item = Item("Key"), rayItem = RayLine(b, "Ray.KeyLine", "A key? Try the doors.") },
            };
            rayItems.defaultInteraction = RayLine(b, "Ray.DefaultLine", "I do not know what to do with that.");
        }
        TalkedHead head = c as TalkedHead;
        if (head != null && head.frontSprites == null)
        {
            // Sprites are named after the head's object. A head named Ray.Head loads
            // Ray.Head.Mouth0, Ray.Head.Mouth1, Ray.Head.Side0 and Ray.Head.Side1.
            head.frontSprites = new List<Sprite> { Asset<Sprite>(head.name + ".Mouth0"), Asset<Sprite>(head.name + ".Mouth1") };
            head.sideSprites = new List<Sprite> { Asset<Sprite>(head.name + ".Side0"), Asset<Sprite>(head.name + ".Side1") };
            if (head.sr == null) head.sr = b.Obj(head.name + ".Mouth", head.transform).AddComponent<SpriteRenderer>();
        }
        LiHeuiController portrait = c as LiHeuiController;
        if (portrait != null && portrait.CH_Group == null)
        {
            // Both layouts get full text groups, while the live Ray, player and puzzle texts and
            // the background point into the CH group.
            portrait.CH_Group = TextGroup(b, portrait, "CH");
            portrait.EN_Group = TextGroup(b, portrait, "EN");
            portrait.RayText = portrait.CH_Group.Ray;
            portrait.PlayerText = portrait.CH_Group.Player;
            portrait.PuzzleText = portrait.CH_Group.Puzzle;
            portrait.background = portrait.CH_Group.background.gameObject;
            portrait.backgroundPuzzle = b.Obj(portrait.name + ".PuzzleBackground", portrait.transform);
            portrait.RayAnimator = b.Obj(portrait.name + ".Ray", portrait.transform).AddComponent<Animator>();
            // Ray's portrait sprite sits on the animator's object and joins LiHueiSpriteList.
            portrait.LiHueiSpriteList.Add(portrait.RayAnimator.gameObject.AddComponent<SpriteRenderer>());
        }
        NotebookManager notebook = c as NotebookManager;
        // The tabs' presence is checked through a NoteLabelTranslator in the children, so only a
        // notebook without one gets the Note and Clue tabs. These tabs use the ids
        // #System_Tab_Note and #System_Tab_Clue.
        if (notebook != null && notebook.GetComponentInChildren<NoteLabelTranslator>() == null)
            foreach (string tab in new[] { "Note", "Clue" })
                b.Add<NoteLabelTranslator>(b.Obj("NotebookTab" + tab, notebook.transform).name, t =>
                {
                    t.id = "#System_Tab_" + tab;
                    t.mesh = t.gameObject.AddComponent<TextMesh>();
                });
        if (notebook != null && notebook.GetComponentInChildren<LayoutSpriteChanger>() == null)
            b.Add<LayoutSpriteChanger>(b.Obj("NotebookCover", notebook.transform).name, l => l.sr = l.gameObject.AddComponent<SpriteRenderer>());
        TextDialogueInterface bubble = c as TextDialogueInterface;
        if (bubble != null && bubble.textMesh == null)
        {
            // The text goes on a child object named after the bubble, with pixel-perfect text on
            // it.
            bubble.textMesh = b.Obj(bubble.name + ".Text", bubble.transform).AddComponent<TextMesh>();
            bubble.textMesh.gameObject.AddComponent<SOPixelPerfectTextMesh>();
        }
    }

    static RayItemInteraction RayLine(SceneBuilder b, string name, string line)
    {
        // The item interaction and its one-line Ray bubble both use the same name.
        return b.Add<RayItemInteraction>(name, r => r.raytalk = new GenericRayTalkLogic.GenericRayStruct
        {
            talkType = RayTalkType.BubbleDialogue,
            bubbleData = new GenericRayTalkLogic.BubbleDialogueData { dialogues = b.Add<BubbleDialogueList>(name, l => l.nodes = new List<BubbleDialogueList.Node>
            {
                new BubbleDialogueList.Node { content = line, speaker = BubbleDialogueList.Speaker.Ray },
            }) },
        });
    }

    // A portrait's text boxes (Ray, player, puzzle) and background, for one layout.
    static LiheuiDialogueGroup TextGroup(SceneBuilder b, LiHeuiController portrait, string name)
    {
        // The group is a child of the portrait. For a portrait named LiHeui and the layout CH, it
        // is LiHeui.CH, with boxes LiHeui.CH.Ray, LiHeui.CH.Player and LiHeui.CH.Puzzle.
        GameObject group = b.Obj(portrait.name + "." + name, portrait.transform);
        return b.Add<LiheuiDialogueGroup>(group.name, g =>
        {
            g.background = b.Obj(group.name + ".Background", group.transform).AddComponent<SpriteRenderer>();
            g.Ray = TextBox(b, group, "Ray");
            g.Player = TextBox(b, group, "Player");
            g.Puzzle = TextBox(b, group, "Puzzle");
        });
    }

    static LiHeuiTextController TextBox(SceneBuilder b, GameObject group, string name)
    {
        GameObject box = b.Obj(group.name + "." + name, group.transform);
        LiHeuiTextController text = box.AddComponent<LiHeuiTextController>();
        text.textMesh = box.AddComponent<TextMesh>();
        // AutoBreak is turned on for every text box made here.
        text.AutoBreak = true;
        return text;
    }
}
