using System.Linq;
using UnityEngine;
using Xunit;
using State = GameStateManager.GameState;

[Collection("engine")]
public class Act1EndTests
{
    // Clicks through lines (and closes the notebook) until the game is back in play.
    static string Until(HostRun run, State state = State.Playing)
    {
        string output = run.Run("wait 2");
        for (int i = 0; i < 30 && GameStateManager.CurrentState != state; i++)
        {
            if (GameStateManager.CurrentState == State.Notebook) GameCore.instance.noteBookManager.Show = false;
            output += run.Run("key mouse", "wait 1.5");
        }
        return output;
    }

    // Clicks an object, waits while the player walks there, then clicks through what it says.
    static string Click(HostRun run, string name) { return Act(run, "click " + name); }
    static string Act(HostRun run, string command)
    {
        string output = run.Run(command);
        for (int i = 0; i < 20 && GameStateManager.CurrentState == State.Playing; i++) output += run.Run("wait 0.5");
        return output + Until(run);
    }
    static string Give(HostRun run, Interactable target, string item)
    {
        target.onItemInteraction(GameCore.instance.itemManager.allItems.First(i => i.name == item));
        return Until(run);
    }

    static string Items() { return string.Join(", ", GameCore.instance.itemManager.myItems.Select(i => i.name)); }
    static float Count() { return VariableManager.JsonRecord["float_A1_S13_diceCount"].f; }

    [Fact]
    public void A1_S8AndS9DiceSinkKeyDoorsAndTheGhostPlacedAfterA1_S11()
    {
        HostRun run = new HostRun("A1_S8");
        run.Run("wait 3");
        Assert.Contains("items: Dice1", Click(run, "DiceSpot"));
        Assert.Equal(1, Count());
        run.Run("wait 3");
        Assert.Contains("text: DiceSpot.noDice", Click(run, "DiceSpot"));
        string sink = Click(run, "Sink");
        foreach (string seen in new[] { "text: Sink.beforeKeyDialogue", "items: Dice1, HallWayKey", "sound: buzzSound", "text: Sink.liheuiDialogue.3", "sound: glassCrack" })
            Assert.Contains(seen, sink);
        Assert.True(VariableManager.JsonRecord["boolean_A1_S8_KeyGot"].b);
        Assert.Equal(128f, HostRun.Find<CameraFilterPack_TV_BrokenGlass>().Broken_Big);
        Assert.Contains("text: Sink.afterGetKeyDialogue", Click(run, "Sink"));
        Assert.Contains("shown: Light yes, ltop_ight", run.Run("load A1_S8", "wait 3", "show Light"));
        Assert.Contains("shown: brokenMirror yes", run.Run("show brokenMirror"));

        run.Run("load A1_S9", "wait 3");
        // Items given to the door through the game's item hook (the host's drag does not reach it here yet).
        Interactable door = GameObject.Find("RightDoor").GetComponent<Interactable>();
        Assert.Contains("text: ItemManager.DefaultID", Give(run, door, "Dice1"));
        Assert.Contains("text: RightDoor.unlockDoorMessage", Give(run, door, "HallWayKey"));
        Assert.Equal("Dice1", Items());
        Assert.Contains("shown: RightDoorOpen yes", run.Run("show RightDoorOpen"));
        string back = Click(run, "BackDoor") + run.Run("wait 3");
        Assert.Contains("text: BackDoor.dialogue", back);
        Assert.Contains("scene loaded: A1_S11", back);

        Assert.True(VariableManager.JsonRecord["boolean_A1_S11_haveCameHere"].b);
        run.Run("load A1_S9", "wait 3");
        Assert.Equal(new Vector3(7.72f, 1.72f, 0f), HostRun.Find<A1_S9_GhostLogic>().ghostOb.transform.localPosition);
    }

    // The dice count steps 0 to 3 over A1_S8, A1_S11, A1_S13 with one die held; A1_S11's door opens A1_S10's back
    // door; the bowl's throw, its close-up and the note that follows it in A1_S12.
    [Fact]
    public void DiceOverThreeScenesThenTheBowlAndTheNote()
    {
        HostRun run = new HostRun("A1_S8");
        run.Run("wait 3");
        Click(run, "DiceSpot");
        run.Run("load A1_S11", "wait 3");
        Assert.Contains("items: Dice2", Click(run, "DiceSpot"));
        Assert.Equal("Dice2", Items());
        Assert.Equal(2, Count());
        run.Run("wait 3");
        Assert.Contains("text: Workbench.beforeGetItem", Click(run, "Workbench"));
        run.Run("wait 3");
        Assert.Contains("text: Workbench.noItemDialogue", Click(run, "Workbench"));
        string door = Click(run, "HealthCenterDoor") + run.Run("wait 3");
        foreach (string seen in new[] { "text: HealthCenterDoor.openDoor", "sound: interactSound", "scene loaded: A1_S10" })
            Assert.Contains(seen, door);
        Assert.Contains("shown: BackDoorOpen yes", run.Run("show BackDoorOpen"));

        run.Run("load A1_S12", "wait 3");
        Assert.Contains("shown: Note no", run.Run("show Note"));
        run.Run("load A1_S13", "wait 3");
        Assert.Contains("text: GambleLogic.notEnoughDiceDialogue.0", run.Run("drag Dice2 FarBowl", "wait 6"));
        Until(run);
        run.Run("wait 3");
        Click(run, "DiceSpot");
        Assert.Equal("Pine, Dice3", Items());
        Assert.Equal(3, Count());
        run.Run("wait 3");
        Assert.Contains("text: GambleLogic.throwDiceDialogue", run.Run("click FarBowl", "wait 6"));
        GameCore.instance.BubbleOptionManager.waitForOptionInput(true);
        string bowl = run.Run("wait 4") + Click(run, "Bowl");
        foreach (string seen in new[] { "text: GambleLogic.afterThrowDiceDialogue.0", "pages: DiceRecord", "items: Pine, EmptyBowl" })
            Assert.Contains(seen, bowl);
        Assert.Contains("shown: FarBowl no", run.Run("show FarBowl"));
        run.Run("load A1_S12", "wait 3");
        Assert.Contains("pages: DiceRecord, A1_S12_Note", Click(run, "Note"));
        Assert.Contains("shown: Note no", run.Run("show Note"));
    }

    // The demo's end: the outro, the piano at 3 s, the demo recorded done at 20 s, the logo at 24 s, the title.
    [Fact]
    public void OutroMarksTheDemoDoneThenReturnsToTheTitle()
    {
        HostRun run = new HostRun("A2_S0");
        for (int i = 0; i < 10 && !run.Run("wait 0.5").Contains("sound: outro1"); i++) { }
        Assert.Contains("sound: outro2", run.Run("wait 3"));
        Assert.DoesNotContain("Set Demo Done", run.Run("wait 16"));
        Assert.Contains("Set Demo Done", run.Run("wait 1"));
        Assert.True(VariableManager.JsonRecord["boolean_DemoDone"].b);
        Assert.Equal(0f, HostRun.Find<A2_S0_IntroLogic>().logoSprite.color.a);
        run.Run("wait 4.2");
        Assert.Equal(1f, HostRun.Find<A2_S0_IntroLogic>().logoSprite.color.a);
        Assert.Contains("scene loaded: MainMenu", run.Run("wait 6"));
    }
}
