/*
 * These tests play the prologue from the title to the hall outside: the dream class and waking,
 * the school gate's box, gate and flower, the tool room, the hall gate, the hall storage's bucket
 * and fan, the big hall with Ray, and the timed lines outside. Tests start a HostRun on a scene
 * and set global SavableBoolean flags or give items to skip earlier progress. They check output
 * lines, GameStateManager.CurrentState, which objects are shown, and the JSON in
 * VariableManager.JsonRecord. Reloading a scene with load shows which choices are kept.
 */
using UnityEngine;
using Xunit;
using State = GameStateManager.GameState;

[Collection("engine")]
public class PrologueEarlyTests
{
    static float PlayerX { get { return GameCore.instance.mainCharacterController.transform.position.x; } }

    [Fact]
    public void NewGameDreamsTheClassThenWakesInTheClassroomAndSavesWhereContinueSkipsTheIntro()
    {
        HostRun run = new HostRun("MainMenu");
        string dream = run.Run("wait 4", "click Start", "wait 6");
        Assert.Contains("scene loaded: Scene0_Classroom", dream);
        Assert.Contains("sound: instructorSound", dream);
        // Start loads Scene0_Classroom, and the state stays Animating while the dream plays.
        Assert.Equal(State.Animating, GameStateManager.CurrentState);
        float x = PlayerX;
        // The music line may come before or after clicking the path's end, so both outputs are
        // searched. The click must not move the player during the animation.
        Assert.Contains("sound: bgm_Scene0_Theme", dream + run.Run("click Path.End", "wait 1"));
        Assert.Equal(x, PlayerX, 2);
        // The instructor's sound plays at volume 0.5.
        Assert.Equal(0.5f, HostRun.Find<AudioLogic_S00>().instructorSound.volume);

        string wake = run.Run("wait 14", "click FakeWei", "wait 12");
        Assert.Contains("scene loaded: Scene1_WeiClassroom", wake);
        Assert.Contains("Save Game Data", wake);
        // Clicking FakeWei ends the dream. The wake loads Scene1, writes the save ("Save Game
        // Data") and sets isIntroEnded.
        Assert.True(HostRun.Find<Scene1_WeiClassroomSavables>().isIntroEnded.Value);
        run.Run("hold A", "wait 3", "release A");
        // Three seconds walking left take both player and camera past x -3.
        Assert.True(PlayerX < -3f && Camera.main.transform.position.x < -3f);
        // The run is left in SystemExit; the resumed run below must still come back Playing.
        Assert.Contains("game state: SystemExit", run.Run("key Escape", "wait 1"));

        string resumed = new HostRun("MainMenu", run.SaveFolder).Run("wait 4", "click Continue", "wait 6");
        Assert.Contains("scene loaded: Scene1_WeiClassroom", resumed);
        // Continuing from the same save folder skips the wake-up, so its #Scene1.WakeUp marker
        // must not appear.
        Assert.DoesNotContain("#Scene1.WakeUp", resumed);
        Assert.Equal(State.Playing, GameStateManager.CurrentState);
    }

    static void Give(string item)
    {
        ItemManager items = GameCore.instance.itemManager;
        // The first catalogue item with that name is given. If none matches, List.Find gives null,
        // and that null is what AddItem gets.
        items.AddItem(items.allItems.Find(i => i.name == item));
    }

    /// <summary>
    /// GameObject.Find skips inactive objects, so this is true only for an active object of that
    /// name.
    /// </summary>
    static bool Shown(string name) { return GameObject.Find(name) != null; }

    [Fact]
    public void FlowerGivesAPageOnYesAndTheGateItemOpensTheIronGateOnceTheBoxIsOpenKeptOnReload()
    {
        HostRun run = new HostRun("Scene2_SchoolGate");
        run.Run("wait 3", "click MetalBox", "wait 3", "click No", "wait 1");
        // No leaves the box's cover shut; Yes below opens it with the circuitBox sound.
        Assert.False(Shown("coverOpen"));
        Assert.Contains("sound: circuitBox", run.Run("click MetalBox", "wait 3", "click Yes", "wait 3"));
        Assert.True(Shown("coverOpen"));
        Give("Umbrella");
        // The waits between gifts let each item's notice pass before the next one comes.
        run.Run("wait 3");
        Give("GateKey");
        Assert.Contains("text: MetalBox.afterOpenBoxDialogue", run.Run("wait 10", "click MetalBox", "wait 6"));
        run.Run("click MetalBox", "wait 2");
        // The expression yields null while the hint is hidden, so the assert fails then instead of
        // reading a sprite that is not showing.
        Assert.Equal("DragHintEn", GameCore.instance.tutorialManager.sr.enabled ? GameCore.instance.tutorialManager.sr.sprite.name : null);
        // The wrong item gives the item manager's default line and leaves the gate standing.
        Assert.Contains("text: ItemManager.DefaultID", run.Run("drag Umbrella MetalBox", "wait 4", "click MetalBox", "wait 2"));
        Assert.True(Shown("IronGate"));
        run.Run("drag GateKey MetalBox", "wait 12");
        Assert.False(Shown("IronGate"));
        // GateKey opens the gate within its twelve seconds and is used up, since no non-null slot
        // still holds it.
        Assert.DoesNotContain(GameCore.instance.itemManager.myItems, i => i != null && i.name == "GateKey");
        Assert.Contains("scene loaded: Scene3_Corridor", run.Run("click ToCorridor", "wait 6"));
        run.Run("load Scene2_SchoolGate", "wait 3");
        // After a trip to the corridor and back, the open gate and the open cover are both kept.
        Assert.False(Shown("IronGate"));
        Assert.True(Shown("coverOpen"));

        Assert.Contains("shown: flowerDead no", run.Run("show flowerDead"));
        // Before the page is taken, flowerDead is not shown in Scene2, nor in Scene16, where the
        // second show runs.
        Assert.Contains("shown: flowerDead no", run.Run("load Scene16_Storage", "wait 3", "show flowerDead", "load Scene2_SchoolGate", "wait 3"));
        Assert.DoesNotContain("pages:", run.Run("click Flower", "wait 5", "click No", "wait 1"));
        // No gives no page. Yes adds FlowerPage and opens the notebook, which its left exit closes
        // back to Playing.
        Assert.Contains("pages: FlowerPage", run.Run("click Flower", "wait 3", "click Yes", "wait 4"));
        run.Run("click NotebookExitLeft", "wait 1");
        Assert.Equal(State.Playing, GameStateManager.CurrentState);
        Assert.Contains("text: Flower.after", run.Run("load Scene2_SchoolGate", "wait 3", "click Flower", "wait 3"));

        run.Run("load Scene16_Storage", "wait 3");
        Scene2FlowerLogic dead = HostRun.Find<Scene2FlowerLogic>();
        // Once the page is taken, Scene16's flower is dead: flowerDead is active and flowerLive
        // inactive.
        Assert.True(dead.flowerDead.activeSelf && !dead.flowerLive.activeSelf);
    }

    [Fact]
    public void ToolRoomLampLightsItOnceSoTheBarIsTakenTheMopFallsOnceAndNightFromScene16SwapsTheWindow()
    {
        HostRun run = new HostRun("Scene4_BuildingToolRoom");
        string dark = run.Run("wait 3", "click IronBar", "wait 4");
        Assert.Contains("text: IronBar.firstTimeCheckDatas", dark);
        Assert.DoesNotContain("items: IronBar", dark);
        // In the dark the bar gives only its first-time line and no item, and the mop trigger is
        // hidden.
        Assert.False(Shown("MopTrigger"));
        Assert.Contains("sound: LightSwitch", run.Run("click IronBar", "wait 1", "click Lamp", "wait 8"));
        Assert.Equal(State.Playing, GameStateManager.CurrentState);
        Assert.Contains("lightOn\":true", VariableManager.JsonRecord.ToString());
        // The lamp lights the room and records lightOn, and only then can the bar be taken.
        Assert.Contains("items: IronBar", run.Run("click IronBar", "wait 5"));

        run.Run("load Scene4_BuildingToolRoom", "wait 3");
        Assert.False(Shown("IronBar"));
        // On reload the bar is gone and the lamp starts in its maintain state rather than
        // switching on again. The mop trigger is recorded as triggered.
        Assert.True(GameObject.Find("Lamp").GetComponent<Animator>().GetCurrentAnimatorStateInfo(0).IsName("old_light_maintain_anim"));
        Assert.Contains("MopTrigger_Triggered\":true", VariableManager.JsonRecord.ToString());
        Assert.Contains("text: Window.Day", run.Run("click Window", "wait 4"));
        // The window says Day until Scene16 has been visited; after a trip there and back it says
        // Night.
        Assert.Contains("text: Window.Night", run.Run("load Scene16_Storage", "wait 3", "load Scene4_BuildingToolRoom", "wait 3", "click Window", "wait 4"));
    }

    [Fact]
    public void HallGateAsksBeforeTheLongFadeIntoTheHallAndItsLeftDoorOpensOnlyAfterTheNecklace()
    {
        HostRun run = new HostRun("Scene5_HallGate");
        Assert.Contains("text: LeftDoor.Locked", run.Run("wait 3", "click LeftDoor", "wait 4"));
        run.Run("click LeftDoor", "wait 1", "click HallGate", "wait 8", "click No", "wait 1");
        Assert.Equal(State.Playing, GameStateManager.CurrentState);
        // No at the hall gate keeps play going. The first crossing uses a four-second fade.
        Assert.Equal(4f, HostRun.Find<Scene5ExitLogic>().teleportScript.FadeoutTime);
        string go = run.Run("click HallGate", "wait 4", "click Yes", "wait 3");
        Assert.Contains("sound: interactSound", go);
        // The hall may load during either wait, so both outputs are searched.
        Assert.Contains("scene loaded: Scene7_BigHall", go + run.Run("wait 3"));

        new SavableBoolean { id = "Scene7FirstTimeCome", IsGlobal = true }.Value = false;
        // The flags act as if the hall had been visited and Ray woken. On reload the fade drops to
        // 0.5 and afterGate shows.
        new SavableBoolean { id = "FongWaked", IsGlobal = true }.Value = true;
        run.Run("load Scene5_HallGate", "wait 3");
        Assert.Equal(0.5f, HostRun.Find<Scene5ExitLogic>().teleportScript.FadeoutTime);
        Assert.True(Shown("afterGate"));
        Assert.Contains("text: LeftDoor.Waked", run.Run("click LeftDoor", "wait 6"));
        run.Run("click LeftDoor", "wait 1");
        new SavableBoolean { id = "NecklaceGot", IsGlobal = true }.Value = true;
        // With Ray woken the left door gives its Waked line, and it leads to Scene9 only once
        // NecklaceGot is set.
        Assert.Contains("scene loaded: Scene9_BigHallOutside", run.Run("wait 1", "click LeftDoor", "wait 6"));
    }

    [Fact]
    public void UmbrellaFromTheBucketOnYesReachesTheFansNecklaceOnce()
    {
        HostRun run = new HostRun("Scene10_BigHallStorage");
        Assert.DoesNotContain("items:", run.Run("wait 3", "click Bucket", "wait 4", "click No", "wait 1"));
        // No leaves the umbrella in the bucket and Yes gives it; later clicks give the taken line.
        Assert.Contains("items: Umbrella", run.Run("click Bucket", "wait 4", "click Yes", "wait 5"));
        Assert.Contains("text: Bucket.umbreTakenDialouge", run.Run("click Bucket", "wait 5", "click Bucket", "wait 1"));
        Give("GateKey");
        run.Run("wait 4", "click Fan", "wait 6");
        // Clicking the fan enters the Puzzle state.
        Assert.Equal(State.Puzzle, GameStateManager.CurrentState);
        string wrong = run.Run("drag GateKey FanBlades", "wait 1");
        Assert.Contains("game state: PuzzleDialogue", wrong);
        // A useless item switches to PuzzleDialogue and shows the first no-use line; a click
        // returns to Puzzle.
        Assert.Contains("text: ItemManager.NoUseLiheuiDialogueList.0", wrong + run.Run("wait 5"));
        run.Run("key mouse", "wait 1");
        Assert.Equal(State.Puzzle, GameStateManager.CurrentState);
        string got = run.Run("drag Umbrella FanBlades", "wait 8");
        // The umbrella on the blades gives the necklace, listed after the GateKey already held,
        // and it is recorded.
        Assert.Contains("items: GateKey, Necklace", got);
        Assert.Contains("Necklace", VariableManager.JsonRecord.ToString());
        run.Run("key Escape", "wait 3");
        Assert.Equal(State.Playing, GameStateManager.CurrentState);
        run.Run("load Scene10_BigHallStorage", "wait 3");
        // Escape leaves the puzzle for Playing, and a reload does not put the necklace back.
        Assert.False(Shown("Necklace"));
    }

    [Fact]
    public void BigHallOpensOnceWithTheGateAndWalkInThenRayIsWokenFromTheStage()
    {
        HostRun run = new HostRun("Scene7_BigHall");
        Assert.DoesNotContain("sound: FrontGate", run.Run("wait 14"));
        Assert.Equal(State.Animating, GameStateManager.CurrentState);
        // The opening runs as Animating: no FrontGate sound in the first 14 seconds, then it
        // sounds by 18.
        Assert.Contains("sound: FrontGate", run.Run("wait 4"));
        run.Run("wait 7");
        Assert.Equal(State.Playing, GameStateManager.CurrentState);
        // By 25 seconds play resumes with the player at x 5.3.
        Assert.Equal(5.3f, PlayerX, 1);
        Assert.Contains("text: Ray.Sleeping", run.Run("click Ray", "wait 5"));
        // Sleeping Ray gives his Sleeping line. StairUp takes the player up to the stage to wake
        // him.
        run.Run("click Ray", "wait 1", "click StairUp", "wait 6");
        // Four clicks on Ray, with waits long enough for each part, play his wake-up lines and
        // music.
        string wake = run.Run("click Ray", "wait 8", "click Ray", "wait 6", "click Ray", "wait 3", "click Ray", "wait 4");
        Assert.Contains("text: Ray.wakeRayUp", wake);
        Assert.Contains("sound: curBGM", wake);
        Assert.Contains("text: Ray.wakeUpFongDialogue", wake);
        Assert.Contains("text: Ray.murmur4", wake);
        run.Run("click StairDown", "wait 5"); // running now, past the chair he slept on
        // The player is back at y -2, the floor height used in the other scenes' placements.
        Assert.Equal(-2f, GameCore.instance.mainCharacterController.transform.position.y, 1);
        Assert.Contains("FongWaked\":true", VariableManager.JsonRecord.ToString());
        string again = run.Run("load Scene7_BigHall", "wait 18");
        Assert.DoesNotContain("sound: FrontGate", again);
        Assert.Equal(State.Playing, GameStateManager.CurrentState);
        // Reloaded after waking: no gate opening and play starts at once. Within 18 seconds a
        // murmur 0, 1 or 3 must play.
        Assert.Matches("text: Ray.murmur[013]", again); // awake, he wanders off, murmuring where he stops
    }

    [Fact]
    public void AwakeRayTalksHelpThenACutsceneThenAFixedLineAndHisNecklaceLeadsToTheKeyCutsceneThatOpensTheLeftDoor()
    {
        HostRun run = new HostRun("Scene5_HallGate");
        new SavableBoolean { id = "Scene7FirstTimeCome", IsGlobal = true }.Value = false;
        new SavableBoolean { id = "FongWaked", IsGlobal = true }.Value = true;
        run.Run("wait 1");
        Give("Necklace");
        run.Run("wait 4");
        Give("GateKey");
        // The flags skip to Ray awake. The items are given in Scene5 with waits so their notices
        // end before Scene7 loads.
        run.Run("wait 5", "load Scene7_BigHall", "wait 3");
        Assert.Contains("text: Ray.helpFongDialogue", run.Run("click Ray", "wait 5"));
        Assert.Contains("game state: Animating", run.Run("click Ray", "wait 1", "click Ray", "wait 1"));
        // Talking goes from the help line, to a cutscene (Animating), to the fixed murmur2, and
        // TalkedCount reaches 2 in the record.
        Assert.Contains("text: Ray.murmur2", run.Run("wait 4", "click Ray", "wait 1"));
        Assert.Contains("TalkedCount\":2", VariableManager.JsonRecord.ToString());
        // An item Ray has no use for gives the generic line.
        Assert.Contains("text: I do not know what to do with that.", run.Run("drag GateKey Ray", "wait 2"));

        run.Run("load Scene7_BigHall", "wait 3");
        Assert.Contains("text: Ray.giveFongNecklaceDialogue", run.Run("drag Necklace Ray", "wait 4", "click Ray", "wait 2"));
        Assert.DoesNotContain(GameCore.instance.itemManager.myItems, i => i != null && i.name == "Necklace");
        // Given on a fresh load, the necklace brings his line, leaves the inventory and records
        // NecklaceGot.
        Assert.Contains("NecklaceGot\":true", VariableManager.JsonRecord.ToString());
        Assert.Contains("game state: Animating", run.Run("wait 6", "click LeftDoor", "wait 12"));
        // The left door first plays the key cutscene, which records IsLeftDoorUnlocked. The next
        // click leads to Scene9.
        Assert.Contains("IsLeftDoorUnlocked\":true", VariableManager.JsonRecord.ToString());
        Assert.Contains("scene loaded: Scene9_BigHallOutside", run.Run("click LeftDoor", "wait 4"));
    }

    [Fact]
    public void TrailerCameraPushesTheRigToItsMarkOver45Seconds()
    {
        HostRun run = new HostRun("Scene5_HallGate");
        new SavableBoolean { id = "Scene7FirstTimeCome", IsGlobal = true }.Value = false;
        run.Run("load Scene7_BigHall", "wait 3");
        BigHallCameraForTrailer trailer = HostRun.Find<BigHallCameraForTrailer>();
        // The test enables the trailer camera by hand after the hall has loaded.
        trailer.enabled = true;
        run.Run("wait 22");
        // At 22 s, about halfway through the 45 s push, z must lie between -8 and -3.5.
        Assert.InRange(trailer.cameraPosition.localPosition.z, -8f, -3.5f);
        run.Run("wait 24");
        // After 46 s in all, the push has ended at z -2.8.
        Assert.Equal(-2.8f, trailer.cameraPosition.localPosition.z, 2);
    }

    [Fact]
    public void OutsideRaysTimedLinesPlayOnceAcrossVisitsEvenWhenCutOffAndHisTalkGoesFromLineOneToTwo()
    {
        HostRun run = new HostRun("Scene9_BigHallOutside");
        string first = run.Run("wait 6");
        Assert.Contains("text: Outside.ray0", first);
        // Within six seconds of the first visit, ray0 plays but ray1 has not yet come.
        Assert.DoesNotContain("text: Outside.ray1", first);
        string cut = run.Run("load Scene9_BigHallOutside", "wait 12");
        Assert.DoesNotContain("text: Outside.ray0", cut);
        // The reload cuts ray0 off. The next visit skips it and goes on to ray1, so a line counts
        // as played once it has started.
        Assert.Contains("text: Outside.ray1", cut);
        Assert.Contains("text: Outside.ray2", run.Run("click Ray", "wait 4"));
        Assert.Contains("text: Outside.ray3", run.Run("click Ray", "wait 4"));
        Assert.Contains("text: RightDoor.tryOpenDoorDialogue", run.Run("click RightDoor", "wait 4", "click RightDoor", "wait 4"));
        // After the talk and the right door, a reload plays none of the timed lines.
        Assert.DoesNotContain("text: Outside.ray", run.Run("load Scene9_BigHallOutside", "wait 14"));
    }
}
