// The scene files' part for monsters and sound: the core's mixer and clips, each scene's audio logic and arrival
// doors, steps, the act-1 monster, the death world's grandma and rice; see Scenes.cs.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using SWS;
using UnityEngine;
using UnityEngine.Audio;

public static partial class Scenes
{
    // The game's one mixer: its exposed MainSFXVol and MainAmbVol (0 dB until set), a snapshot per scene named after it.
    static AudioMixer mixer;
    /// <summary>
    /// On the first read, the mixer is cached before the loop runs. Snapshot calls Mixer again from
    /// inside the loop, and those calls return the cached mixer instead of loading again. After the
    /// loop, every scene in All has a snapshot.
    /// </summary>
    static AudioMixer Mixer
    {
        get
        {
            if (mixer != null) return mixer;
            mixer = Asset<AudioMixer>("MainMixer");
            foreach (string scene in All.Keys) Snapshot(scene);
            return mixer;
        }
    }

    /// <summary>
    /// The snapshot is looked up by scene name first. Only a miss loads the asset named after the
    /// scene and adds it to the mixer's list. Repeated calls therefore return one snapshot per
    /// scene, never a duplicate.
    /// </summary>
    static AudioMixerSnapshot Snapshot(string scene)
    {
        AudioMixerSnapshot snap = Mixer.FindSnapshot(scene);
        if (snap != null) return snap;
        snap = Asset<AudioMixerSnapshot>(scene);
        snap.audioMixer = Mixer;
        Mixer.snapshots.Add(snap);
        return snap;
    }

    /// <summary>
    /// The source gets a new child object of its own. A null clip name leaves the clip empty, so
    /// nothing sounds until a clip is assigned and played.
    /// </summary>
    static AudioSource Source(SceneBuilder b, string name, Transform parent = null, string clip = null, bool loop = false)
    {
        AudioSource source = b.Obj(name, parent).AddComponent<AudioSource>();
        source.playOnAwake = false;
        source.loop = loop;
        source.clip = clip == null ? null : Asset<AudioClip>(clip);
        return source;
    }

    static partial void SoundPieces(SceneBuilder b, string scene)
    {
        switch (scene)
        {
            case "Scene12_ClassroomBuildingConnect":
                // Each scene's audio logic gets its own scene's snapshot as originalSnap.
                b.Add<AudioLogic_S12>("AudioLogic", a => { a.amb_HardWind = Asset<AudioClip>("wind"); a.originalSnap = Snapshot(scene); });
                ArrivalDoor(b, "ToClassroomBuildingB");
                break;
            case "Scene13_ClassroomBuildingB":
                b.Add<AudioLogic_S13>("AudioLogic", a =>
                {
                    a.amb_HardWind = Asset<AudioClip>("wind");
                    a.amb_Scene13 = Asset<AudioClip>("music13");
                    a.amb_GhostReaching = Asset<AudioClip>("ghostReaching");
                    a.originalSnap = Snapshot(scene);
                    // The health door's source is made under the audio logic's transform with the
                    // healthDoor clip. It does not play on its own.
                    a.healthDoor = Source(b, "healthDoor", a.transform, "healthDoor");
                });
                ArrivalDoor(b, "HealthCenterTeleport");
                ArrivalDoor(b, "ToClassroomBuildingConnect");
                // Steps inside this zone count as Wood. Wood is one of the StepOnMaterial values
                // that PrepareSound loads step clips for.
                Zone<SoundMatCollider>(b, "WoodenFloor", 6f, 4f).objMaterial = GameAudio.StepOnMaterial.Wood;
                break;
            case "Scene14_HealthCenter":
                b.Add<AudioLogic_S14>("AudioLogic", a =>
                {
                    a.amb_HardWind = Asset<AudioClip>("wind");
                    a.amb_Scene13 = Asset<AudioClip>("music13");
                    a.originalSnap = Snapshot(scene);
                    a.mainDoor = Source(b, "mainDoor", a.transform, "mainDoor");
                });
                ArrivalDoor(b, "ToClassroomBuildingB");
                break;
            case "A1_S3":
                A1S3(b);
                break;
            case DeathWorld:
                Hill(b);
                break;
        }
    }

    // A door the next scene's audio logic names as an arrival: its sound, which queues the scene left. A
    // TeleportScript plays it; another door's click does.
    static void ArrivalDoor(SceneBuilder b, string door)
    {
        InteractAudio audio = b.Add<InteractAudio>(door, a => a.interactSound = Asset<AudioClip>("doorSound"));
        TeleportScript teleport = audio.GetComponent<TeleportScript>();
        // A door with neither a TeleportScript nor an Interactable throws at the GetComponent call
        // on the next line.
        if (teleport != null) teleport.teleportAudio = audio;
        else audio.GetComponent<Interactable>().interaction += audio.triggerInteractAudio;
    }

    // Act 1's corridor: breath, tension music, the stair gate's puzzle and a patrolling monster.
    static void A1S3(SceneBuilder b)
    {
        MainCharacterController player = b.Get<MainCharacterController>();
        player.BreathEnabled = true;
        player.run = true;
        // The phone flag defaults to true. Each wheel number is a SavableFloat with the id
        // A1_S3_Number1, A1_S3_Number2 or A1_S3_Number3, defaulting to 1. GetField without flags
        // only finds public fields, so those three must be public.
        A1_S3_savable savable = b.Add<A1_S3_savable>("A1_S3_savable", s =>
        {
            s.A1_S4_phonePicked = Global<SavableBoolean>("A1_S4_phonePicked");
            s.A1_S4_phonePicked.defaultValue = true;
            foreach (string n in new[] { "Number1", "Number2", "Number3" })
                typeof(A1_S3_savable).GetField(n).SetValue(s, new SavableFloat { id = "A1_S3_" + n, defaultValue = 1 });
        });
        b.Add<AudioLogic_A1_S3>("AudioLogic", a =>
        {
            a.monsterPresence = true;
            a.LowTension = Asset<AudioClip>("lowTension");
            a.HighTension = Asset<AudioClip>("highTension");
            a.curEnvirAmbAudio = Asset<AudioClip>("corridorWind");
            a.originalSnap = Snapshot("A1_S3");
            a.savable = savable;
            a.player = player.transform;
        });
        // The monster starts at x 6 and patrols between x 3 and x 8.
        Monster(b, "LittleCan", 6f, new[] { 3f, 8f });
        // The gate logic shares this savable with the audio logic.
        StairGate(b, savable);
    }

    // The monster: its body on the Monster layer, its sensors on a layer that meets only the player's, its block for the player's probe (Default), its
    // patrol points, its animator's states, its sounds.
    static LittleCanMonsterController Monster(SceneBuilder b, string name, float x, float[] patrol)
    {
        GameObject go = b.Obj(name, null, x, -2f);
        // Its body on the layer the item bar's drops refuse (ItemUINode.MonsterMask).
        go.layer = LayerMask.NameToLayer("Monster");
        // The body is a 1 by 2 box.
        go.AddComponent<BoxCollider2D>().size = new Vector2(1f, 2f);
        int sensor = LayerMask.NameToLayer("MonsterSensor");
        // Every layer pair with the sensor layer is set to ignore collisions, except the Player
        // layer. For layer == Player the third argument is false, so that pair still collides.
        // Sensor boxes therefore only meet the player, not each other or walls. These 2D physics
        // settings apply to the whole game.
        for (int layer = 0; layer < 32; layer++) Physics2D.IgnoreLayerCollision(sensor, layer, layer != LayerMask.NameToLayer("Player"));
        GameObject sensors = b.Obj(name + ".MonsterSensors", go.transform);
        // The builder gets the monster-prefixed name, and the object then carries the plain name.
        // PlayerBlock below follows the same pattern.
        sensors.name = "MonsterSensors";
        GameObject playerBlock = b.Obj(name + ".PlayerBlock", sensors.transform);
        playerBlock.name = "PlayerBlock";
        playerBlock.AddComponent<BoxCollider2D>().isTrigger = true;
        // Each area is a trigger box on the sensor layer, w wide and 2 tall, with a ColliderList.
        // The widths are 6 for awareness, 8 for eating awareness, 1.5 for attack and 10 for
        // escape.
        Func<string, float, ColliderList> area = (n, w) =>
        {
            GameObject a = b.Obj(name + "." + n, sensors.transform);
            a.layer = sensor;
            BoxCollider2D box = a.AddComponent<BoxCollider2D>();
            box.isTrigger = true;
            box.size = new Vector2(w, 2f);
            return a.AddComponent<ColliderList>();
        };
        return b.Add<LittleCanMonsterController>(name, m =>
        {
            m.AwarenessArea = area("AwarenessArea", 6f);
            m.AwarenessAreaForEat = area("AwarenessAreaForEat", 8f);
            m.AttackArea = area("AttackArea", 1.5f);
            m.EscapeRange = area("EscapeRange", 10f);
            m.MoveSpeed = 1f;
            m.ChasingSpeed = 2f;
            // Each patrol x becomes a node at y -2 with a 1 s idle. For example, {3, 8} gives
            // LittleCan.Patrol0 at x 3 and LittleCan.Patrol1 at x 8.
            m.hauntedPositions = patrol.Select((px, i) => new LittleCanMonsterController.HauntNode
            {
                targetPosition = b.Obj(name + ".Patrol" + i, null, px, -2f).transform, idleTime = 1f,
            }).ToList();
            b.None(m, "footTail");
            m.animator = go.AddComponent<Animator>();
            // Every state clip is 1 s and loops, and the controller starts in idle.
            RuntimeAnimatorController clips = m.animator.controller;
            clips.defaultState = "LittleCan_idle";
            foreach (string s in new[] { "LittleCan_idle", "LittleCan_walk", "run", "LittleCan_atk", "LittleCan_eat" }) clips.SetStateClip(s, 1f, true);
            // Two messages are added to the end of the attack state: CheckHitBox first, then
            // ghostAttack.
            clips.AddStateEndMessage("LittleCan_atk", "CheckHitBox");
            clips.AddStateEndMessage("LittleCan_atk", "ghostAttack");
            // With a null source these transitions have no from-state. The run transition, which
            // needs both Moving and Run at 1, comes before walk, which needs only Moving at 1.
            clips.AddParameterTransition(null, "LittleCan_atk", Is("Attack", 1));
            clips.AddParameterTransition(null, "LittleCan_eat", Is("Eat", 1));
            clips.AddParameterTransition(null, "run", Is("Moving", 1), Is("Run", 1));
            clips.AddParameterTransition(null, "LittleCan_walk", Is("Moving", 1));
            clips.AddParameterTransition(null, "LittleCan_idle", Is("Moving", 0));
            m.audioGhost = b.Add<AudioLogic_Ghost>(name, g =>
            {
                g.ghostLogic = m;
                // Each clip is loaded by the name of the public field it fills. A clip name with
                // no matching public field makes GetField return null, and the call throws.
                foreach (string clip in new[] { "ghostWalk", "ghostIdle", "ghostTeleSFX", "ghostTeleSound", "ghostSpotted", "ghostChase", "ghostEatSFX" })
                    typeof(AudioLogic_Ghost).GetField(clip).SetValue(g, Asset<AudioClip>(clip));
                g.ghostAttacks = new List<AudioClip> { Asset<AudioClip>("ghostAttack") };
            });
        });
    }

    static KeyValuePair<string, float> Is(string parameter, float value) { return new KeyValuePair<string, float>(parameter, value); }

    // The stair gate: clicked while locked, it opens its number lock's close-up.
    static void StairGate(SceneBuilder b, A1_S3_savable savable)
    {
        // The gate stands at x -6. The player walks to it before it reacts.
        Interactable gate = Door(b, "StairGate", -6f, Interactable.InteractType.ToObjectPosition);
        // The close-up is built far above the scene at y 20.
        GameObject puzzle = b.Obj("StairPuzzle", null, 0f, 20f);
        b.Add<A1_S3_locked_stair_logic>("StairGateLogic", l =>
        {
            l.savable = savable;
            l.stairInteractable = gate;
            l.stairNearPuzzle = puzzle.AddComponent<PuzzleInterface>();
            l.gateAnimator = gate.gameObject.AddComponent<Animator>();
            l.unlockNumber = new List<int> { 3, 5, 7 };
            // This loads three materials, StairWheel0 to StairWheel2.
            l.materialList = Enumerable.Range(0, 3).Select(i => Asset<Material>("StairWheel" + i)).ToList();
            l.metalDoorCollider = gate.GetComponent<BoxCollider2D>();
            for (int i = 1; i <= 3; i++)
                typeof(A1_S3_locked_stair_logic).GetField("slotInteractable" + i).SetValue(l, b.Add<PuzzleInteractable>(b.Obj("StairWheel" + i, puzzle.transform, i - 2f, 20f).name));
            // The check button sits at (0, 19), one unit below the wheels.
            l.checkAnswerInteractable = b.Add<PuzzleInteractable>(b.Obj("StairCheck", puzzle.transform, 0f, 19f).name);
        });
        // The close-up is hidden only after the Add above has filled in the logic's references to
        // its pieces.
        puzzle.SetActive(false);
    }

    // The death world's hill: its sound, the grandma on her own path, the rice, a way to GG_S0.
    static void Hill(SceneBuilder b)
    {
        b.Add<AudioLogic_GG_S1>("AudioLogic", a =>
        {
            a.originalSnap = Snapshot(DeathWorld);
            a.curMusicAmbAudio = Asset<AudioClip>("hillMusic");
            a.curEnvirAmbAudio = Asset<AudioClip>("hillWind");
        });
        MainCharacterController player = b.Get<MainCharacterController>();
        // The path runs from x -14 to x 10, which is 24 units.
        PathManager path = b.Add<PathManager>("Grandma.Path", p => p.waypoints = new[]
        {
            b.Obj("Grandma.Path.Start", p.transform, -14f, -2f).transform, b.Obj("Grandma.Path.End", p.transform, 10f, -2f).transform,
        });
        // She waits at the hill's right end (progress 90) until the level starts, away from where the player is put.
        GameObject grandma = b.Obj("Grandma", null, 7.6f, -2f);
        // 7.6 is 90 percent of the way along the path: -14 + 0.9 × 24 = 7.6. Her start x matches
        // CurrentProgress 90.
        GrandmaLogic walk = b.Add<GrandmaLogic>("Grandma", g => { g.splinePathMove = Walker(grandma, path); g.CurrentProgress = 90; });
        Animator animator = grandma.AddComponent<Animator>();
        RuntimeAnimatorController clips = animator.controller;
        clips.defaultState = "Grandma_walkL";
        // The walk cycle is 0.8 s and loops, with a step message at its end.
        clips.SetStateClip("Grandma_walkL", 0.8f, true);
        StepEvents(clips, "Grandma_walkL");
        clips.SetStateClip("Grandma_pickLoopR", 2f, true);
        // Each 2 s picking cycle ends with playAnimSound, and AudioAnimation carries the
        // grandmaPick clip for it.
        clips.AddStateEndMessage("Grandma_pickLoopR", "playAnimSound");
        b.Add<AudioAnimation>("Grandma", a => a.sound = Asset<AudioClip>("grandmaPick"));
        b.Add<FootStepSound>("Grandma");
        // The anchor's 2-unit height matches dialogueAnchorHigh. dialogueAnchorLow is 1.2.
        GameObject anchor = b.Obj("Grandma.Anchor", grandma.transform, 0f, 2f);
        GameObject bubble = b.Obj("Grandma.Bubble", anchor.transform);
        MurmurController murmur = bubble.AddComponent<MurmurController>();
        murmur.dialogueController = bubble.AddComponent<BubbleDialogueController>();
        b.Add<GG_01_grandmaLogic>("GrandmaLogic", g =>
        {
            g.grandmaLogic = walk;
            g.murmurController = murmur;
            g.grandmaOB = grandma;
            g.fangTransform = player.transform;
            g.grandmaAnimator = animator;
            g.dialogueAnchorTrans = anchor.transform;
            g.dialogueAnchorHigh = new Vector3(0f, 2f, 0f);
            g.dialogueAnchorLow = new Vector3(0f, 1.2f, 0f);
            // Both lists hold two murmurs, and the first list is active at the start.
            g.allDialogueList = new List<BubbleDialogueList> { Murmurs(b, "Grandma.Murmurs0", 2), Murmurs(b, "Grandma.Murmurs1", 2) };
            g.dialogueList = g.allDialogueList[0];
        });
        // The hill's rice uses the global A1_S10_FirstRiceGot flag as its taken state.
        Rice(b, "Rice", -5f, Global<SavableBoolean>("A1_S10_FirstRiceGot"));
        b.Add<genericRiceTakeLogic>("RiceLogic", r => { r.riceOb = b.Obj("Rice"); r.riceItem = Item("Rice"); });
        // This door sends the player to GG_S0 at progress 90, facing right.
        GGDoor(b, "ToGG_S0", -9.5f, "GG_S0", 90f);
    }

    // A list of timed murmurs: each line shows 2 s, then a gap of 1 s.
    static BubbleDialogueList Murmurs(SceneBuilder b, string name, int lines)
    {
        // Each line's content is the list's name plus its index. For example, Grandma.Murmurs0
        // with two lines gives Grandma.Murmurs0.0 and Grandma.Murmurs0.1. Zero lines give an empty
        // list.
        return b.Add<BubbleDialogueList>(name, l => l.nodes = Enumerable.Range(0, lines).Select(i => new BubbleDialogueList.Node
        {
            content = name + "." + i, advance = new BubbleDialogueList.Advanced { showTime = 2f, gapTime = 1f },
        }).ToList());
    }

    static void Rice(SceneBuilder b, string name, float x, SavableBoolean taken)
    {
        Interactable rice = Door(b, name, x, Interactable.InteractType.ToObjectPosition);
        // The rice object itself is the grabber's ItemOb, and the given flag records whether it
        // was taken.
        b.Add<SimpleItemGrabberScript>(name, g => { g.interactable = rice; g.item = Item("Rice"); g.TakenBoolean = taken; g.ItemOb = rice.gameObject; });
    }

    static void GGDoor(SceneBuilder b, string name, float x, string to, float progress)
    {
        // With the Percentage type, playerPos carries the progress value passed in.
        b.Add<TeleportScript>(Door(b, name, x, Interactable.InteractType.ToObjectPosition).name, t =>
        {
            t.levelName = to;
            t.type = TeleportScript.PositionType.Percentage;
            t.playerPos = progress;
            t.faceState = MainCharacterController.MoveState.FaceRight;
            b.None(t, "beforeBubbleDialogue");
        });
    }

    // GG_S0: the death world's second scene, where rice got once shows again while not held.
    static void GGS0(SceneBuilder b)
    {
        GameScene(b, -8f, 8f);
        ExitDialog(b);
        b.Add<AudioLogic_GG_S0>("AudioLogic", a =>
        {
            a.originalSnap = Snapshot("GG_S0");
            a.curMusicAmbAudio = Asset<AudioClip>("hillMusic");
            a.curEnvirAmbAudio = Asset<AudioClip>("caveWind");
        });
        GG_S0_AllSavable savable = b.Add<GG_S0_AllSavable>("GG_S0_AllSavable", s => s.A1_S10_FirstRiceGot = Global<SavableBoolean>("A1_S10_FirstRiceGot"));
        // Scene GG_S0 keeps its own GG_S0_RiceTaken flag. The hill's first rice flag reaches the
        // rice logic through the savable instead.
        Rice(b, "Rice", 2f, Global<SavableBoolean>("GG_S0_RiceTaken"));
        b.Add<GG_S0_RiceLogic>("RiceLogic", r => { r.savable = savable; r.riceOb = b.Obj("Rice"); r.riceItem = Item("Rice"); });
        // The way back leads to the death world at progress 5, facing right.
        GGDoor(b, "ToHill", 7.5f, DeathWorld, 5f);
    }

    // A walk state's clip events: a step each cycle, unlocked for the next.
    static void StepEvents(RuntimeAnimatorController clips, string state)
    {
        // Two messages mark the end of each cycle: one triggers the step sound and the other
        // unlocks the next step.
        clips.AddStateEndMessage(state, "TriggerStepSound");
        clips.AddStateEndMessage(state, "TriggerStepSoundUnLockByTime");
    }

    // Walking states that follow Moving and the facing (0 right, 2 left), from and back to idle.
    static void WalkStates(RuntimeAnimatorController clips, string idleR, string idleL, string walkR, string walkL)
    {
        // Both walk clips are 0.6 s and loop.
        foreach (string walk in new[] { walkR, walkL })
        {
            clips.SetStateClip(walk, 0.6f, true);
            StepEvents(clips, walk);
        }
        // Each of the four states gets a transition into both walks, so a facing change moves
        // straight from walkR to walkL. For example, WalkR with FacingDirection 2 and Moving 1
        // goes to WalkL.
        foreach (string from in new[] { idleR, idleL, walkR, walkL })
        {
            clips.AddParameterTransition(from, walkR, Is("Moving", 1), Is("FacingDirection", 0));
            clips.AddParameterTransition(from, walkL, Is("Moving", 1), Is("FacingDirection", 2));
        }
        // Each walk returns only to the idle on its own side when Moving drops to 0.
        clips.AddParameterTransition(walkR, idleR, Is("Moving", 0));
        clips.AddParameterTransition(walkL, idleL, Is("Moving", 0));
    }

    // The core's mixer groups, persistent sources and clips; the player's and Ray's step sounds and clip events.
    static partial void PrepareSound(SceneBuilder b, Component c)
    {
        GameAudio audio = c as GameAudio;
        // A null PresistAmbMusic marks a GameAudio that has not been prepared yet, so this block
        // runs once per GameAudio.
        if (audio != null && audio.PresistAmbMusic == null)
        {
            // Every public AudioMixerGroup field is filled with the asset named like that field
            // and bound to the shared mixer. The first call here also builds every scene's
            // snapshot through Mixer.
            foreach (FieldInfo f in typeof(GameAudio).GetFields().Where(f => f.FieldType == typeof(AudioMixerGroup)))
            {
                AudioMixerGroup group = Asset<AudioMixerGroup>(f.Name);
                group.audioMixer = Mixer;
                f.SetValue(audio, group);
            }
            // All three persistent sources loop and start with no clip.
            audio.PresistAmbMusic = Source(b, "PresistAmbMusic", audio.transform, null, true);
            audio.PresistAmbEnvir = Source(b, "PresistAmbEnvir", audio.transform, null, true);
            audio.PresistBGM = Source(b, "PresistBGM", audio.transform, null, true);
            // The breath curve is a straight line from (0, 0) to (1, 1).
            audio.breathSoundCurve = AnimationCurve.Linear(0f, 0f, 1f, 1f);
        }
        AudioClipManager clipManager = c as AudioClipManager;
        if (clipManager != null && clipManager.footStepSound == null)
            clipManager.footStepSound = new AudioClipManager.FootstepSoundGroup
            {
                matGroups = Enum.GetValues(typeof(GameAudio.StepOnMaterial)).Cast<GameAudio.StepOnMaterial>().Select(m =>
                {
                    AudioClipLists steps = b.Obj(m + "Steps", clipManager.transform).AddComponent<AudioClipLists>();
                    steps.curClips = new List<AudioClip> { Asset<AudioClip>(m + " step 1"), Asset<AudioClip>(m + " step 2") };
                    return new AudioClipManager.FootstepSoundGroup.matGroup { StepMaterial = m, clipVariations = steps };
                }).ToList(),
            };
        MainCharacterController player = c as MainCharacterController;
        // The FongFootStepSound check keeps a second call from doubling the player's source, its
        // step component and its animator states.
        if (player != null && player.GetComponent<FongFootStepSound>() == null)
        {
            player.gameObject.AddComponent<AudioSource>().playOnAwake = false;
            player.gameObject.AddComponent<FongFootStepSound>();
            RuntimeAnimatorController clips = player.animator.controller;
            WalkStates(clips, "IdleR", "IdleL", "WalkR", "WalkL");
            clips.AddStateEndMessage("Hit", "TriggerHit");
            foreach (string die in new[] { "newFang_die_right", "newFang_die_left" })
            {
                // The two death clips are 1.5 s and do not loop. Each ends with TriggerDeath.
                clips.SetStateClip(die, 1.5f, false);
                clips.AddStateEndMessage(die, "TriggerDeath");
            }
        }
        RayController ray = c as RayController;
        if (ray != null && ray.GetComponent<FootStepSound>() == null)
        {
            ray.gameObject.AddComponent<AudioSource>().playOnAwake = false;
            ray.gameObject.AddComponent<FootStepSound>();
            // A missing animator reference is filled from the object's own Animator, and a new one
            // is added only when it has none.
            if (ray.animator == null) ray.animator = ray.GetComponent<Animator>() ?? ray.gameObject.AddComponent<Animator>();
            WalkStates(ray.animator.controller, "rayIdleR", "rayIdleL", "rayWalkR", "rayWalkL");
        }
    }
}
