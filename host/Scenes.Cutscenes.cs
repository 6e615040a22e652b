// The scene files' part for cutscenes (uSequencer timelines and their events), screen effects and small helpers; see Scenes.cs.
using System;
using BlendModes;
using WellFired;
using UnityEngine;

public static partial class Scenes
{
    /// <summary>
    /// Each case adds the cutscene pieces and screen effects of one scene, picked by the exact
    /// scene name. A name with no case gets nothing from this method.
    /// </summary>
    static partial void CutscenePieces(SceneBuilder b, string scene)
    {
        switch (scene)
        {
            case Boot:
                b.Add<FxPro>("Main Camera");
                break;
            case "Scene1_WeiClassroom":
                // WakeUp runs first because it adds the USSequencer named WakeUpSequence. The
                // TimeLineLinear at the end of this case is added under that same name.
                WakeUp(b);
                b.Add<CameraFilterPack_Antialiasing_FXAA>("Main Camera");
                // The player's shadow copies its sprite, hidden while the intro hides the player.
                SpriteRenderer body = b.Add<SpriteRenderer>("Player", r => r.sprite = Asset<Sprite>("WeiSprite"));
                // The shadow's SpriteRenderer is added to PlayerShadow's own object. CopyRenderer
                // then copies from the player's renderer into it.
                b.Add<CopyRenderer>("PlayerShadow", c => { c.from = body; c.to = c.gameObject.AddComponent<SpriteRenderer>(); });
                b.Add<TimeLineLinear>("WakeUpSequence");
                break;
            case "Scene12_ClassroomBuildingConnect":
                // Reading the blackboard: walk to it, a short cutscene, then on to the next building.
                Interactable board = Door(b, "Blackboard", -3f, Interactable.InteractType.ClickAndInteract);
                // The sequence lasts 2 s, so the scene change at 1.5 s fires before it ends.
                USSequencer read = b.Add<USSequencer>("BlackboardSequence", s => s.Duration = 2f);
                // At 1.5 s the game moves to scene 13 with the player facing left. Ray is placed
                // at x -9, and the change waits a further 1 s.
                Event<USSendMessageChangeSceneEvent>(b, read, "ToBuildingB", 1.5f, e =>
                {
                    e.levelName = "Scene13_ClassroomBuildingB";
                    e.playerPos = 20;
                    e.faceState = MainCharacterController.MoveState.FaceLeft;
                    e.setRayPos = true;
                    e.rayType = TeleportScript.PositionType.PositionX;
                    e.rayPositionX = -9f;
                    e.delay = 1f;
                });
                // The sequence is hooked onto the board's own object. The trigger point is a stand
                // at x -4, one unit left of the board's x of -3.
                b.Add<SequencerInteractable>(board.name, s => { s.sequence = read; s.triggerPosition = b.Obj("Blackboard.Stand", null, -4f, -2f).transform; });
                b.Add<BillBoard>("Billboard");
                b.Add<kill_after_tick>("Billboard");
                break;
            case "Scene13_ClassroomBuildingB":
                // The fan turns about the forward (z) axis, so in the 2D view it spins flat in the
                // screen plane.
                b.Add<DemoRotator>("Fan", r => { r.Speed = 90f; r.Axis = Vector3.forward; });
                b.Add<DemoBall>("Ball");
                // The lift runs between y 2 and y -1 at x 3, which is a 3-unit drop.
                b.Add<from_to>("Lift", f => { f.FromPos = new Vector3(3f, 2f, 0f); f.ToPos = new Vector3(3f, -1f, 0f); f.speed = 1f; });
                b.Add<SpriteRenderer>("Lift");
                // SetRendererLayer is added after the SpriteRenderer on the line above. That puts
                // the lift's sprite on the Foreground sorting layer at order 5.
                b.Add<SetRendererLayer>("Lift", s => { s.layerName = "Foreground"; s.order = 5; });
                break;
            case "Scene14_HealthCenter":
                b.Add<SepiaToneEffect>("Main Camera");
                // The drip and flow points are made as children of the sink, so they move with it.
                b.Add<WaterCtrl>("Sink", w => { w.fx_min = b.Obj("Sink.Drip", w.transform).transform; w.fx_max = b.Obj("Sink.Flow", w.transform).transform; });
                b.Add<MouseLook>("SkeletonHead");
                b.Add<EasyEditor.PropertyDrawerExample>("MedicineBox");
                break;
            case "Scene17_ClassroomBuildingA_2F_night":
                // The blood texture is registered under its asset name before the blood filter
                // goes onto the camera.
                Resources.Register("CameraFilterPack_AAA_Blood1", Asset<Texture2D>("CameraFilterPack_AAA_Blood1"));
                b.Add<CameraFilterPack_AAA_Blood>("Main Camera", c => { c.LightReflect = 0.003f; c.Broken_Small = 2f; c.Broken_Medium = 3f; c.Broken_High = 4f; });
                b.Add<CameraFilterPack_AAA_SuperComputer>("Main Camera");
                break;
            case "A1_S17":
                // The camera's grab cutscene the instructor's hand starts.
                b.Get<a1_s17_ghost_chase_logic>().grabCameraSequencer = b.Add<USSequencer>("GrabCameraSequence", s => s.Duration = 2f);
                break;
            case DeathWorld:
                b.Add<TwirlEffect>("Main Camera");
                b.Add<VortexEffect>("Main Camera");
                break;
        }
    }

    // The core's black cover: the manager, its sprite and the blend effect on one object.
    static partial void PrepareCutscenes(SceneBuilder b, Component c)
    {
        // This only acts on a BlackCoverManager. The BlackCover check makes a second call on the
        // same manager do nothing, so the sprite and the blend effect are never added twice.
        BlackCoverManager cover = c as BlackCoverManager;
        if (cover == null || cover.BlackCover != null) return;
        cover.BlackCover = cover.gameObject.AddComponent<SpriteRenderer>();
        cover.BlackCover.sprite = Asset<Sprite>("BlackCover");
        cover.blendModeEffect = cover.gameObject.AddComponent<BlendModeEffect>();
    }

    // Scene 1's wake-up cutscene: music and a chair's creak, Wei's line waiting for a tap, his wake state, Ray's
    // portrait, a spawned chalk dust, and two side sequences it pauses, stops and skips.
    static void WakeUp(SceneBuilder b)
    {
        // The timeline lasts 6 s. Its events run from the music at 0.3 s to Ray's close at 5.2 s,
        // so they all fall inside it.
        USSequencer wake = b.Add<USSequencer>("WakeUpSequence", s => s.Duration = 6f);
        b.Get<LiHeuiController>();
        GameObject wei = b.Obj("FakeWei");
        // This Animator is captured by the creak and WeiWakes listeners. Both listeners play their
        // states on this Animator.
        Animator animator = b.Add<Animator>(wei.name);
        b.Add<BubbleDialogueController>(wei.name);
        // playOnAwake is off, so the desk stays silent until the creak event plays through it at
        // 0.8 s.
        AudioSource desk = b.Add<AudioSource>("Desk", a => a.playOnAwake = false);
        Event<USSendMessageAudioEvent>(b, wake, "Music", 0.3f, e => { e.isBGM = true; e.clip = Asset<AudioClip>("WakeUpMusic"); });
        Event<USSendMessageAudioEvent>(b, wake, "Creak", 0.8f, e =>
        {
            e.clip = Asset<AudioClip>("ChairCreak");
            e.audioSrc = desk;
            // A new UnityEvent holds the listener. The Stirring state starts on the same event
            // that plays the creak.
            e.triggerEvent = new UnityEngine.Events.UnityEvent();
            e.triggerEvent.AddListener(() => animator.Play("Stirring"));
        });
        Event<USSpawnPrefabEvent>(b, wake, "Dust", 1f, e =>
        {
            // The dust prefab is built with a SpriteRenderer on its root. It spawns at DustPoint
            // (2, -1).
            e.spawnPrefab = SceneBuilder.Prefab("ChalkDust", p => p.Add<SpriteRenderer>(p.Root.name));
            e.spawnTransform = b.Obj("DustPoint", null, 2f, -1f).transform;
        });
        // The timing runs as follows. Wei speaks at 2.0 s, wakes at 2.2 s and gets SetOnMission at
        // 2.3 s. Ray then shows at 2.6 s, speaks at 3.0 s, clears at 4.8 s and closes at 5.2 s.
        Event<USSendMessageDialogueEvent>(b, wake, "WeiLine", 2f, e =>
        {
            e.target = USSendMessageDialogueEvent.ReceiverType.Customized;
            e.receiver = wei;
            e.translationID = "#Scene1.WakeUp";
            e.autoDismiss = false;
        });
        Event<USSendMessageCustomEvent>(b, wake, "WeiWakes", 2.2f, e =>
        {
            e.triggerEvent = new UnityEngine.Events.UnityEvent();
            e.triggerEvent.AddListener(() => animator.Play("WakeUp"));
        });
        Event<USSendMessageEvent>(b, wake, "WeiLineEnds", 2.3f, e => { e.receiver = wei; e.action = "SetOnMission"; });
        Event<USSendMessageLiHueiShowEvent>(b, wake, "RayShow", 2.6f, e => e.startEmo = LiHeuiController.RayEmotionEnum.SmileFront);
        Event<USSendMessageLiHueiRaySayEvent>(b, wake, "RaySay", 3f, e => e.translationID = "#Scene1_Ray_WakeUp");
        // The null setter is allowed because Event only sets FireTime when it gets no setter.
        Event<USSendMessageLiHueiRayClearEvent>(b, wake, "RayClear", 4.8f, null);
        Event<USSendMessageCustomEvent>(b, wake, "RayClose", 5.2f, e =>
        {
            e.triggerEvent = new UnityEngine.Events.UnityEvent();
            // GameCore.instance is read when the event fires, not when the scene is built, because
            // it sits inside the listener.
            e.triggerEvent.AddListener(() => GameCore.instance.LiHueiController.CloseLiHeui());
        });
        // Ray's idle loop (RayTest plays it looping), paused then stopped by the wake-up.
        USSequencer loop = b.Add<USSequencer>("RayIdleSequence", s => s.Duration = 1f);
        // RayTest sits on the loop's own object. Its hum gets its AudioSource from that same
        // object.
        b.Add<RayTest>("RayIdleSequence", r => r.sequence = loop);
        Event<USSendMessageAudioEvent>(b, loop, "Hum", 0.5f, e => { e.clip = Asset<AudioClip>("RayHum"); e.audioSrc = b.Add<AudioSource>("RayIdleSequence"); });
        // The loop is paused at 1.5 s of the wake-up and stopped at 3.5 s.
        Event<USPauseSequenceEvent>(b, wake, "PauseRayIdle", 1.5f, e => e.sequence = loop);
        Event<USStopSequenceEvent>(b, wake, "StopRayIdle", 3.5f, e => e.sequence = loop);
        // The rain outside (AutoPlaySequence plays it), skipped on to its thunder by the wake-up.
        USSequencer rain = b.Add<USSequencer>("RainSequence", s => s.Duration = 20f);
        // The rain timeline is 20 s long, with rain at 0.5 s and thunder at 15 s.
        b.Add<AutoPlaySequence>("RainSequence", a => a.sequence = rain);
        AudioSource window = b.Add<AudioSource>("RainSequence");
        Event<USSendMessageAudioEvent>(b, rain, "Rain", 0.5f, e => { e.clip = Asset<AudioClip>("Rain"); e.audioSrc = window; });
        Event<USSendMessageAudioEvent>(b, rain, "Thunder", 15f, e => { e.clip = Asset<AudioClip>("Thunder"); e.audioSrc = window; });
        // At 4 s the wake-up skips the rain to 14 s, one second before the thunder's fire time.
        USStopAndSkipToTimeSequenceEvent skip = Event<USStopAndSkipToTimeSequenceEvent>(b, wake, "SkipRain", 4f, null);
        // These two fields are non-public, so they go through Set. A misspelt name makes GetField
        // return null, and the call then throws a NullReferenceException.
        Set(skip, "sequence", rain);
        Set(skip, "timeToSkipTo", 14f);
    }

    // A timeline event: a child of its sequence, fired at the given time.
    static T Event<T>(SceneBuilder b, USSequencer sequence, string name, float time, Action<T> set) where T : USEventBase
    {
        // The event's object is made first, as a child of the sequence's transform. The Add on the
        // next line then uses the same name.
        b.Obj(name, sequence.transform);
        // FireTime is set before the setter runs, so a setter could still change it.
        return b.Add<T>(name, e => { e.FireTime = time; if (set != null) set(e); });
    }

    // An inspector value of a private [SerializeField].
    static void Set(object owner, string field, object value)
    {
        // The flags only find instance fields that are not public and are declared on the owner's
        // own type. A private field of a base class, or a public field, comes back null here.
        owner.GetType().GetField(field, System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic).SetValue(owner, value);
    }
}
