using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using BlendModes;
using WellFired;
using UnityEngine;
using Xunit;

[Collection("engine")]
public class CutsceneTests
{
    static int Count(string output, string line) { return Regex.Matches(output, Regex.Escape(line) + "\r?\n").Count; }
    static T Part<T>(string name) where T : Component { return GameObject.Find(name).GetComponent<T>(); }

    // J36: the wake-up holds on Wei's line until a tap, then Ray's portrait, the autosave; side sequences looped,
    // paused, stopped and skipped on the way; continuing later plays no cutscene.
    [Fact]
    public void WakeUpWaitsForTheTapThenAutosaves()
    {
        HostRun run = new HostRun("Scene1_WeiClassroom");
        string before = run.Run("wait 3", "wait 3");
        Assert.Contains("sound: WakeUpMusic", before);
        Assert.Contains("sound: ChairCreak", before);
        Assert.DoesNotContain("#Scene1", before);
        Assert.Equal(1, Count(before, "text: Wake up. Class is over."));
        Assert.Equal(new Vector3(2f, -1f, 0f), GameObject.Find("ChalkDust(Clone)").transform.position);
        Assert.False(Part<SpriteRenderer>("PlayerShadow").enabled);
        string after = run.Run("key mouse", "wait 8", "state");
        Assert.Contains("text: Wake up. Class is over.", after);
        Assert.Contains("game state: Playing", after);
        Assert.Contains("isIntroEnded\":true", after);
        Assert.True(Part<SpriteRenderer>("PlayerShadow").enabled);
        string all = before + after;
        Assert.Equal(2, Count(all, "text: Wake up. Class is over."));
        Assert.Equal(1, Count(all, "Debug.Log: Save Game Data"));
        Assert.Equal(0, Count(all, "text: Wake up. Class is over"));
        Assert.Equal(2, Count(all, "sound: RayHum"));
        Assert.Equal(0f, Part<USSequencer>("RayIdleSequence").RunningTime);
        Assert.Equal(1, Count(all, "sound: Rain"));
        Assert.Equal(1, Count(all, "sound: Thunder"));
        Assert.InRange(Part<USSequencer>("RainSequence").RunningTime, 15f, 20f);
        string resumed = new HostRun("MainMenu", run.SaveFolder).Run("wait 4", "click Continue", "wait 6");
        Assert.Contains("scene loaded: Scene1_WeiClassroom", resumed);
        Assert.DoesNotContain("sound: WakeUpMusic", resumed);
    }

    // Mistakes the events check: a line with no receiver, a pause with no sequence, a line id without "#".
    [Fact]
    public void EventMistakesAreLoggedAndTheCutsceneGoesOn()
    {
        HostRun run = new HostRun("Scene1_WeiClassroom");
        Part<USSendMessageDialogueEvent>("WeiLine").receiver = null;
        Part<USPauseSequenceEvent>("PauseRayIdle").sequence = null;
        USSendMessageLiHueiRaySayEvent say = Part<USSendMessageLiHueiRaySayEvent>("RaySay");
        say.translationID = "";
        say.content = "Wake up";
        string output = run.Run("wait 6");
        Assert.Contains("No receiver of signal \"USSendMessageDialogueEvent\"", output);
        Assert.Contains("No sequence for USPauseSequenceEvent", output);
        output = run.Run("key mouse", "wait 8");
        Assert.Contains("Translation Not Registered:Wake up", output);
        Assert.Contains("game state: Playing", output);
    }

    // Click to play: a walk to the trigger position, the cutscene, then the neighbour scene with player and Ray
    // placed; clicked while standing there, it plays at once.
    [Fact]
    public void ClickedCutsceneWalksThereThenChangesScene()
    {
        HostRun run = new HostRun("Scene12_ClassroomBuildingConnect");
        run.Run("wait 3", "click Blackboard", "wait 1");
        Assert.Equal(GameStateManager.GameState.Animating, GameStateManager.CurrentState);
        for (int i = 0; i < 100 && Application.loadedLevelName != "Scene13_ClassroomBuildingB"; i++) run.Run("wait 0.05");
        MainCharacterController player = GameCore.instance.mainCharacterController;
        Assert.Equal(-12f + 24f * 0.2f, player.transform.position.x, 1);
        Assert.Equal(MainCharacterController.MoveState.FaceLeft, player.CurrentState);
        Assert.Equal(-9f, GameCore.instance.rayControl.transform.position.x, 0);

        run.Run("load Scene12_ClassroomBuildingConnect", "wait 3");
        GameCore.instance.mainCharacterController.SetProgress(25f);
        run.Run("click Blackboard", "wait 0.2");
        Assert.InRange(Part<USSequencer>("BlackboardSequence").RunningTime, 0.05f, 0.3f);
    }

    // A walk to the cutscene cut short on the way (the player made idle) gives control back; the cutscene does not play.
    [Fact]
    public void ACutShortWalkToACutsceneGivesControlBack()
    {
        HostRun run = new HostRun("Scene12_ClassroomBuildingConnect");
        run.Run("wait 3", "click Blackboard");
        for (int i = 0; i < 40 && GameStateManager.CurrentState != GameStateManager.GameState.Animating; i++) run.Run("wait 0.05");
        GameCore.instance.mainCharacterController.ForceIdle();
        run.Run("wait 1");
        Assert.Equal(GameStateManager.GameState.Playing, GameStateManager.CurrentState);
        Assert.False(Part<USSequencer>("BlackboardSequence").IsPlaying);
    }

    // J55: the cover's four events in order around a door's fade (its fade-out 1.2 s after the load); a ChangeScene
    // event's delay (1 s) keeps the cover black that long more.
    [Fact]
    public void CoverEventsFireInOrderAndASceneChangeDelayHoldsTheBlack()
    {
        HostRun run = new HostRun("Scene12_ClassroomBuildingConnect");
        run.Run("wait 3");
        BlackCoverManager cover = GameCore.instance.blackCoverManager;
        List<string> fired = new List<string>();
        List<float> at = new List<float>();
        foreach (var e in new[] { ("in", cover.OnBlackFadeInStart), ("black", cover.OnBlackFadeInEnd), ("out", cover.OnBlackFadeOutStart), ("clear", cover.OnBlackFadeOutEnd) })
            e.Item2.AddListener(() => { fired.Add(e.Item1 + " " + Application.loadedLevelName + " " + cover.BlackCover.color.a); at.Add(Time.time); });
        run.Run("click ToClassroomBuildingB", "wait 10");
        Assert.Equal(new[] { "in Scene12_ClassroomBuildingConnect 0", "black Scene12_ClassroomBuildingConnect 1", "out Scene13_ClassroomBuildingB 1", "clear Scene13_ClassroomBuildingB 0" }, fired);
        Assert.Equal(1.7f, at[3] - at[1], 1);
        fired.Clear();
        at.Clear();
        run.Run("load Scene12_ClassroomBuildingConnect", "wait 3", "click Blackboard", "wait 8");
        Assert.Equal("clear Scene13_ClassroomBuildingB 0", fired.Last());
        Assert.Equal(2.7f, at.Last() - at[at.Count - 3], 1);
    }

    // J54: the save point's tint blends the cover soft-light with its sprite's material, then back to black.
    [Fact]
    public void SaveTintBlendsSoftLightThenNormalBlack()
    {
        HostRun run = new HostRun("Scene13_ClassroomBuildingB");
        run.Run("wait 3", "click SavePoint", "wait 2", "click Yes", "wait 0.3");
        BlackCoverManager cover = GameCore.instance.blackCoverManager;
        Assert.Equal(BlendMode.SoftLight, cover.blendModeEffect.BlendMode);
        Assert.Equal("BlendModes/SpriteDefault/Grab/SoftLight", cover.BlackCover.sharedMaterial.name);
        run.Run("wait 2");
        Assert.Equal(BlendMode.Normal, cover.blendModeEffect.BlendMode);
        Assert.Equal("BlendModes/SpriteDefault/Grab/Normal", cover.BlackCover.sharedMaterial.name);
        Assert.Equal(new Color(0, 0, 0, 0), cover.BlackCover.color);
    }

    // J54: on a UI text the blend mode takes the font's material, not the plain UI one.
    [Fact]
    public void BlendModeOnATextTakesTheFontMaterial()
    {
        new HostRun("MainMenu").Run("wait 1");
        UnityEngine.UI.Text label = new GameObject("Label").AddComponent<UnityEngine.UI.Text>();
        label.gameObject.AddComponent<BlendModeEffect>().BlendMode = BlendMode.Multiply;
        Assert.Equal("BlendModes/UIDefaultFont/Grab/Multiply", label.material.name);
    }

    // Image effects run once a frame on enabled cameras only, with their settings.
    [Fact]
    public void EffectsRenderEachFrameOnEnabledCameras()
    {
        HostRun run = new HostRun("Scene17_ClassroomBuildingA_2F_night");
        run.Run("wait 2");
        CameraFilterPack_AAA_Blood blood = HostRun.Find<CameraFilterPack_AAA_Blood>();
        Material m = Material<CameraFilterPack_AAA_Blood>(blood);
        Assert.Equal(3f, m.GetFloat("_TimeX"), 1);
        Assert.Equal(0.003f, m.GetFloat("_Value"));
        Assert.Equal(4f, m.GetFloat("_Value4"));
        Assert.Same(Resources.Load("CameraFilterPack_AAA_Blood1"), m.GetTexture("_MainTex2"));
        Assert.Equal(1.5f, Material<CameraFilterPack_AAA_SuperComputer>(HostRun.Find<CameraFilterPack_AAA_SuperComputer>()).GetFloat("_TimeX"), 1);
        CameraFilterPack_AAA_SuperComputer.ChangeRadius = 0.2f;
        run.Run("wait 0.04");
        Assert.Equal(0.2f, Material<CameraFilterPack_AAA_SuperComputer>(HostRun.Find<CameraFilterPack_AAA_SuperComputer>()).GetFloat("_Radius"));
        blood.GetComponent<Camera>().enabled = false;
        float time = Material<CameraFilterPack_AAA_Blood>(blood).GetFloat("_TimeX");
        run.Run("wait 1");
        Assert.Equal(time, Material<CameraFilterPack_AAA_Blood>(blood).GetFloat("_TimeX"));
    }

    static Material Material<T>(T effect)
    {
        return (Material)typeof(T).GetField("SCMaterial", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic).GetValue(effect);
    }

    // J55: Space tweens the lift to its first point in its time, again to the other.
    [Fact]
    public void SpaceTweensBetweenTheTwoPoints()
    {
        HostRun run = new HostRun("Scene13_ClassroomBuildingB");
        run.Run("wait 3", "key Space", "wait 0.5");
        Transform lift = GameObject.Find("Lift").transform;
        Assert.InRange(lift.position.y, 0.5f, 1.9f);
        run.Run("wait 0.6");
        Assert.Equal(new Vector3(3f, 2f, 0f), lift.position);
        run.Run("key Space", "wait 1.1");
        Assert.Equal(new Vector3(3f, -1f, 0f), lift.position);
    }
}
