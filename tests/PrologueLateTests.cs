using System;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

[Collection("engine")]
public class PrologueLateTests
{
    static MainCharacterController Player { get { return GameCore.instance.mainCharacterController; } }

    static bool Shown(string name) { return EngineHost.AllGameObjects().First(g => g.name == name).activeSelf; }

    static SavableBoolean Flag(string id) { return new SavableBoolean { id = id, IsGlobal = true }; }

    static bool LampOut(int i) { return EngineHost.AllGameObjects().First(g => g.name == "Lamp" + i).GetComponent<Animator>().currentStateName == "lamp_closed"; }

    // J43: the river's opening from 2 s, Ray's line, the closing sequence and the fade to the bridge; there the
    // opening gives control back, the first zone turns running to walking, the collapse, then Fong hurt.
    [Fact]
    public void RiverOpeningLeadsToTheBridgeWhoseCollapseAndFongHurtPlay()
    {
        HostRun run = new HostRun("Scene11_River");
        run.Run("wait 2");
        WellFired.USSequencer opening = GameObject.Find("OpeningSequence").GetComponent<WellFired.USSequencer>();
        Assert.True(opening.IsPlaying);
        Assert.InRange(opening.RunningTime, 2f, 3f);
        Assert.Contains("text: StartLogic.afterSequenceLiHeui", run.Run("wait 7"));
        Assert.Contains("scene loaded: A0_S9_bridge", run.Run("click Player", "wait 8"));
        Assert.Equal(3.76f, Player.transform.position.x, 2);

        Assert.Contains("text: TestLogic.FirstLiHeui", run.Run("wait 4"));
        run.Run("click Player", "wait 3", "hold D", "wait 3", "release D");
        Assert.False(Player.run);
        Assert.Contains("text: BridgeBreak.liHeuiDialogue", run.Run("wait 9"));
        run.Run("click Player", "wait 3");
        Assert.Equal(GameStateManager.GameState.Playing, GameStateManager.CurrentState);
        Assert.True(Player.run);
        string hurt = run.Run("hold D", "wait 2", "release D", "wait 4");
        Assert.False(GameCore.instance.rayControl.enabled);
        Assert.True(hurt.IndexOf("Debug.Log: FaceLeft") < hurt.IndexOf("scene loaded: Scene18_WeiClassroom_FongHurtA"), hurt);
    }

    // J46: the night intro in Wei's classroom on the first visit only; the corridor after the bandage walks to the
    // window and the door to the flood, which ends on the logo and the title; the storage room brings the night.
    [Fact]
    public void NightIntroOnceThenTheCorridorAfterTheBandageLeadsToTheFloodAndTheLogo()
    {
        HostRun run = new HostRun("Scene18_WeiClassroom_FongHurtA");
        run.Run("wait 2");
        Assert.False(Player.gameObject.activeSelf);
        Assert.Contains("text: Intro.dialogueList", run.Run("wait 4"));
        run.Run("click Player", "wait 3");
        Assert.True(Player.gameObject.activeSelf);
        Assert.Equal(-1f, Player.transform.position.x, 1);
        Assert.Equal(GameStateManager.GameState.Playing, GameStateManager.CurrentState);
        Assert.DoesNotContain("Intro.dialogueList", run.Run("load Scene18_WeiClassroom_FongHurtB", "wait 6"));

        Assert.DoesNotContain("whereRayDialogue", run.Run("load Scene17_ClassroomBuildingA_2F_night", "wait 2", "hold D", "wait 4", "release D", "wait 5"));
        Flag("BandageGot").Value = true;
        string flood = run.Run("load Scene17_ClassroomBuildingA_2F_night", "wait 2", "hold D", "wait 4", "release D", "wait 3", "click Player", "wait 12");
        Assert.Contains("text: AfterBandage.whereRayDialogue", flood);
        Assert.Contains("scene loaded: Scene19_WeiClassroom_Flooded", flood);
        Assert.Contains("scene loaded: Scene15_Logo", flood);
        string logo = run.Run("wait 20");
        Assert.Contains("sound: bgm_Outro", logo);
        Assert.Contains("scene loaded: MainMenu", logo);

        Flag("NightArrive").Value = false;
        run.Run("load Scene16_Storage", "wait 1");
        Assert.True(Flag("NightArrive").Value);
    }

    // J44: with the bandage, the corridor's zone puts the lamps out and sets the hand on the player; the switch
    // relights, the grandmother scares, the spy note is there and the door leads on.
    [Fact]
    public void BlackoutHandSwitchGrandmotherAndSpyNote()
    {
        HostRun run = new HostRun("Scene13_ClassroomBuildingB");
        Flag("BandageGot").Value = true;
        run.Run("wait 3", "hold D");
        int steps = 0;
        for (; steps < 40 && !LampOut(14); steps++) run.Run("wait 0.1");
        Assert.True(LampOut(8) && !LampOut(7)); // seven at once, then one per 0.5 s
        run.Run("wait 0.55");
        Assert.True(LampOut(7) && !LampOut(6));
        string dark = run.Text + run.Run("wait " + (4.45f - steps * 0.1f).ToString(System.Globalization.CultureInfo.InvariantCulture), "release D", "click LightSwitch", "wait 3");
        Assert.Contains("text: The lights... what happened?", dark);
        Assert.Contains("sound: ghostHand", dark);
        Assert.Contains("sound: heartBeat", dark);
        Assert.True(Shown("HealthCenterDoorLocked"));
        run.Run("wait 12");
        Assert.False(Shown("Hand"));
        Assert.False(Shown("HealthCenterDoorLocked"));
        string scare = run.Run("hold D", "wait 7", "release D", "wait 10", "click Player", "wait 2");
        Assert.Contains("text: ShockLines", scare);
        Assert.True(HostRun.Find<Scene13_GhostLogoic>().HealthCenterTeleport.enabled);
        // The note on the floor (the notebook's page has its name).
        run.Host.Click(HostRun.Find<SimpleNoteGrabber_Floor>().gameObject);
        Assert.Contains("pages: SpyNote", run.Run("wait 6"));
        Assert.Contains("notebook: closed", run.Run("click NotebookExitLeft", "wait 2"));
        Assert.Equal(GameStateManager.GameState.Playing, GameStateManager.CurrentState);
    }

    // J44's mistake: the switch with the bandage but before the blackout only gives its observation; lamps and scare untouched.
    [Fact]
    public void TheSwitchBeforeTheBlackoutOnlyGivesItsObservation()
    {
        HostRun run = new HostRun("Scene13_ClassroomBuildingB");
        Flag("BandageGot").Value = true;
        string look = run.Run("wait 3", "click LightSwitch", "wait 9");
        Assert.Contains("text: LightSwitch.Before", look);
        Assert.DoesNotContain("LightSwitch.After", look);
        Assert.False(Shown("GrandMomTriggerArea"));
        Assert.False(Shown("SpyNote"));
        Assert.True(Shown("GhostTriggerArea"));
    }

    // J45: in the dark a click in the room gets its line; the switch lights it and shows the cabinet, locked on its
    // first look; the curtain opens on the viewer, which is clickable then.
    [Fact]
    public void DarkRoomSwitchCabinetCurtainAndViewer()
    {
        HostRun run = new HostRun("Scene14_HealthCenter");
        Assert.Contains("text: DarkRoomLines", run.Run("wait 3", "click Viewer", "wait 3", "click Player", "wait 1"));
        Assert.False(Shown("Cabinet"));
        run.Run("click Switch", "wait 5");
        Assert.True(Shown("Cabinet"));
        string cabinet = run.Run("click Cabinet", "wait 5", "click Player", "wait 2");
        Assert.Contains("sound: lockedSound", cabinet);
        Assert.Contains("text: Cabinet.beforeCheckDialogue", cabinet);
        Assert.Contains("sound: pullOpenCurtain", run.Run("click Curtain", "wait 3"));
        // Closed again by a click on its open part (left of the viewer); closed, it is before the viewer: a click there opens it.
        Assert.Contains("sound: pullCloseCurtain", run.Run("mouse 690 360", "key mouse", "wait 2"));
        Assert.Contains("sound: pullOpenCurtain", run.Run("click Viewer", "wait 2"));
        run.Run("click Viewer", "wait 3");
        Assert.Equal(GameStateManager.GameState.Puzzle, GameStateManager.CurrentState);
    }

    // J45: the viewer's order (the key answers only in the light; its first look, a puzzle's dialogue, locks the switch;
    // the cover, then the key: the box shows, the curtain closes); leaving it lit shows the ghost face, once: the
    // switch's ghost does not follow; the Key on the box gives its page and stays for the cabinet.
    [Fact]
    public void TheViewerGoesLightLookCoverTakeThenTheGhostFaceShowsOnceAndTheBoxGivesItsPage()
    {
        HostRun run = new HostRun("Scene14_HealthCenter");
        run.Run("wait 3", "click Viewer", "wait 3", "click Player", "wait 1", "click Switch", "wait 5", "click Curtain", "wait 3", "click Viewer", "wait 3");
        Assert.DoesNotContain("KeyLines", run.Run("click VisionKey", "wait 1"));
        Assert.Contains("text: KeyLines", run.Run("click VisionSwitch", "wait 1", "click VisionKey", "wait 2"));
        Assert.Equal(GameStateManager.GameState.PuzzleDialogue, GameStateManager.CurrentState);
        Assert.DoesNotContain("lightsOffSound", run.Run("key mouse0", "wait 2", "click VisionSwitch", "wait 1"));
        string take = run.Run("click VisionCover", "wait 2", "click VisionKey", "wait 4");
        Assert.Contains("sound: slideSound", take);
        Assert.Contains("items: Key", take);
        Assert.True(Shown("Box"));
        Assert.False(Flag("S14_CurtainOpen").Value);
        Assert.False(Shown("GhostFace"));
        Assert.Contains("sound: ghostFace", run.Run("key Escape", "wait 1"));
        Assert.True(Shown("GhostFace"));
        string again = run.Run("wait 3", "click Switch", "wait 4", "click Switch", "wait 4");
        Assert.DoesNotContain("sound: ghost", again);
        string box = run.Run("drag Key Box", "wait 5", "key mouse0", "wait 5", "state");
        Assert.Contains("text: BoxPage", box);
        Assert.Contains("items: Key", box);
    }

    // Caught by the hand: the player wakes in the health centre, lit, the curtain open; back in the corridor the
    // lamps are on and the blackout runs again.
    [Fact]
    public void CaughtByTheHandWakesInTheLitHealthCentreAndTheBlackoutRunsAgain()
    {
        HostRun run = new HostRun("Scene13_ClassroomBuildingB");
        Flag("BandageGot").Value = true;
        string caught = run.Run("wait 3", "hold D", "wait 5", "release D", "wait 10");
        Assert.Contains("sound: bodyFall", caught);
        Assert.Contains("scene loaded: Scene14_HealthCenter", caught);
        Assert.True(Flag("S14_IsLightOn").Value);
        Assert.True(Flag("S14_CurtainOpen").Value);
        Assert.False(Flag("S13_LampClosed").Value);
        Assert.True(Shown("Cabinet"));
        string again = run.Run("load Scene13_ClassroomBuildingB", "wait 3", "hold D", "wait 5", "release D", "wait 3");
        Assert.Contains("text: The lights... what happened?", again);
    }

    // J47: the bunny shows at level start, not with its switch off.
    [Fact]
    public void TheBunnyShowsAtLevelStartUnlessSwitchedOff()
    {
        try
        {
            foreach (bool on in new[] { true, false })
            {
                BunnyLogic.bunnySwitch = on;
                new HostRun("Scene12_ClassroomBuildingConnect").Run("wait 3");
                Assert.Equal(on, Shown("Bunny"));
            }
        }
        finally { BunnyLogic.bunnySwitch = true; }
    }

    // J47, the vertical layout: the guest the config's "player" names shows in A1_S1 till its note is taken; "None" shows
    // nobody.
    [Fact]
    public void TheStreamersGuestShowsTillItsNoteIsTaken()
    {
        HostRun run = new HostRun("A1_S1", null, HostRun.Chinese("LouPi"));
        run.Run("wait 3");
        Assert.True(Shown("LouPi"));
        Assert.False(Shown("Egg"));
        run.Run("wait 14");
        Assert.Contains("pages: LouPiPage", run.Text);
        for (int i = 0; i < 40 && GameStateManager.CurrentState != GameStateManager.GameState.Playing; i++) run.Run("key mouse", "wait 1.5");
        string note = run.Run("click LouPiNote", "wait 8");
        Assert.Contains("pages: LouPiPage, WeiPage, LouPiNote", note);
        run.Run("load A1_S1", "wait 3");
        Assert.False(Shown("LouPi"));
        new HostRun("A1_S1", null, HostRun.Chinese("None")).Run("wait 3");
        Assert.DoesNotContain(new[] { "LouPi", "MayZi", "Egg", "JieLin", "FishDry", "WuChu", "Ashin", "LittleM" }, Shown);
    }

    // A1_S5's zone hides the window ghost for good, also after a reload.
    [Fact]
    public void TheWindowGhostGoesOnceThePlayerWalksBy()
    {
        HostRun run = new HostRun("A1_S5");
        run.Run("wait 3");
        Assert.True(Shown("CreepyWindowGhost"));
        run.Run("hold D", "wait 2", "release D");
        Assert.False(Shown("CreepyWindowGhost"));
        run.Run("load A1_S5", "wait 3");
        Assert.False(Shown("CreepyWindowGhost"));
    }

    // J47, A1_S17: the glass on the instructor's way shows when he walks in, not when another 3D collider enters it.
    [Fact]
    public void TheGlassShowsWhenTheInstructorEntersIt()
    {
        HostRun run = new HostRun("A1_S17");
        run.Run("wait 3");
        SpriteRenderer glass = GameObject.Find("BrokenGlass").GetComponent<SpriteRenderer>();
        GameObject other = new GameObject("Someone");
        other.AddComponent<Collider>();
        other.transform.position = glass.transform.position;
        Assert.Contains("Debug.Log: Someone Enter!", run.Run("wait 0.5"));
        Assert.False(glass.enabled);
        Assert.Contains("Debug.Log: instructor Enter!", run.Run("click TutorDoor", "wait 6", "key mouse", "wait 1", "key mouse", "wait 12"));
        Assert.True(glass.enabled);
    }

    // The stroller: nothing on the first visit; on the next it creeps and its zone makes it rush, once; later visits
    // leave it still.
    [Fact]
    public void TheStrollerCreepsOnTheReturnVisitAndRushesOnce()
    {
        HostRun run = new HostRun("Scene14_HealthCenter");
        Assert.DoesNotContain("strollerMove", run.Run("wait 3"));
        string back = run.Run("load Scene14_HealthCenter", "wait 3");
        Assert.Contains("sound: strollerMoveSlowSound", back);
        Assert.True(HostRun.Find<scene14_strollerLogic>().creepCollider.enabled);
        Assert.Contains("sound: strollerMoveFastSound", run.Run("hold D", "wait 1.6", "release D", "wait 1"));
        Assert.DoesNotContain("strollerMove", run.Run("load Scene14_HealthCenter", "wait 3", "hold D", "wait 1.6", "release D", "wait 1"));
    }

    // The key opens the box and the cabinet; it leaves the items only once both have used it; the cabinet gives one bandage.
    [Fact]
    public void TheKeyLeavesOnceBothTheBoxAndTheCabinetUsedIt()
    {
        HostRun run = new HostRun("Scene14_HealthCenter");
        run.Run("wait 3", "click Switch", "wait 5");
        ItemInterface key = HostRun.Find<Scene14_CabinetLogic>().unlockItem;
        GameCore.instance.itemManager.AddItem(key);
        HostRun.Find<Scene14_BoxLogic>().boxInteractable.onItemInteraction(key);
        Assert.Contains("text: Box.afterOpenList", run.Run("wait 4", "click Player", "wait 3"));
        Assert.Contains("Key", run.Run("state"));
        HostRun.Find<Scene14_CabinetLogic>().interactable.onItemInteraction(key);
        string cabinet = run.Run("wait 4", "click Player", "wait 4", "state");
        Assert.Contains("items: Bandage", cabinet);
        Assert.DoesNotContain("Key", cabinet.Substring(cabinet.LastIndexOf("items:")).Split('\n')[0]);
        // J25's mistake: the open cabinet again gives its unlocked line, no second bandage.
        Assert.Contains("text: Cabinet.unlockedDialogue", run.Run("click Cabinet", "wait 4"));
        Assert.Equal(new[] { "Bandage" }, GameCore.instance.itemManager.myItems.Select(i => i.name));
        // Another item on the box: the default line.
        HostRun.Find<Scene14_BoxLogic>().boxInteractable.onItemInteraction(GameCore.instance.itemManager.myItems[0]);
        Assert.Contains("text: ItemManager.DefaultID", run.Run("wait 3"));
    }
}
