using System.Linq;
using UnityEngine;
using Xunit;
using State = GameStateManager.GameState;

[Collection("engine")]
public class Act1DeskTests
{
    static void Give(params string[] items)
    {
        foreach (string item in items) GameCore.instance.itemManager.myItems.Add(GameCore.instance.itemManager.allItems.First(a => a.name == item));
    }

    // Clicks through lines until the game is in the given state.
    static string Until(HostRun run, State state)
    {
        string output = run.Run("wait 1");
        for (int i = 0; i < 20 && GameStateManager.CurrentState != state; i++) output += run.Run("key mouse", "wait 1");
        return output;
    }

    static string Step(HostRun run, string command) { return run.Run(command, "wait 2.5") + Until(run, State.Puzzle); }
    static int BarOrder() { return HostRun.Find<A1_S14_BarLogic>().barSpriteRenderer.sortingOrder; }

    // Into the bars with Ray left of the bar, on to the desk's room and back with Ray right of it.
    [Fact]
    public void A1_S14TheBarDrawsInFrontOfRayThenBehindHimComingBackFromTheDesk()
    {
        HostRun run = new HostRun("A1_S14");
        string enter = run.Run("wait 3", "show Ghost");
        Assert.Contains("sound: A1_S14.Envir", enter);
        Assert.Contains("shown: Ghost no", enter);
        Assert.Equal(100, BarOrder());
        Assert.Contains("scene loaded: A1_S15", run.Run("click ToDesk", "wait 10"));
        Assert.Contains("scene loaded: A1_S14", run.Run("click ToBars", "wait 3.5"));
        Assert.Equal(-1, BarOrder());
    }

    // The bar's order by Ray's x when the fade ends (either side of 11.9); the ghost by the sink's key flag.
    [Fact]
    public void TheBarOrderFollowsRaysSideAndTheGhostTheSinkKey()
    {
        HostRun run = new HostRun("A1_S14");
        foreach ((float x, int order) in new[] { (11.89f, 100), (11.9f, -1) })
        {
            run.Host.Load("A1_S14");
            run.Run("wait 0.2");
            GameCore.instance.rayControl.UpdateLinePosition(new Vector3(x, -2f, 0f));
            run.Run("wait 3");
            Assert.Equal(order, BarOrder());
        }
        VariableManager.JsonRecord.SetField("boolean_A1_S8_KeyGot", true);
        Assert.Contains("shown: Ghost yes", run.Run("load A1_S14", "wait 3", "show Ghost"));
    }

    // The notebook before the blood does nothing; the blood blocks the doors until the notebook gives the page;
    // the desk's state is kept on return from A1_S14.
    [Fact]
    public void A1_S15TheBloodThenTheNotebookGiveTheDeskNote()
    {
        HostRun run = new HostRun("A1_S15");
        Assert.Contains("sound: A1_S15.Envir", run.Run("wait 3"));
        Give("Notebook", "BloodBowl");
        run.Run("click Desk", "wait 3");
        Assert.Contains("text: ItemManager.NoUseLiheuiDialogueList.0", Step(run, "drag Notebook BloodyDesk"));
        string blood = Step(run, "drag BloodBowl BloodyDesk") + run.Run("show BlockFongDoorFront");
        foreach (string seen in new[] { "sound: bloodSplatter", "items: Notebook", "text: Desk.afterSplattedBlood.0", "shown: BlockFongDoorFront yes" })
            Assert.Contains(seen, blood);
        string note = run.Run("drag Notebook BloodyDesk", "wait 3") + Until(run, State.Notebook);
        Assert.Contains("text: Desk.beforeUsingNoteBook.0", note);
        Assert.Contains("pages: DeskNote", note);
        run.Host.Click(GameCore.instance.noteBookManager.exitArea1.gameObject);
        Assert.Contains("shown: BlockFongDoorBack no", run.Run("wait 2", "show BlockFongDoorBack"));
        Assert.Equal(State.Puzzle, GameStateManager.CurrentState);
        run.Run("key escape", "wait 3");
        Assert.Contains("scene loaded: A1_S14", run.Through("ToBars"));
        Assert.Contains("shown: BloodOnDesk yes", run.Through("ToDesk") + run.Run("show BloodOnDesk"));
        Assert.Equal(1f, HostRun.Find<A1_S15_BloodyDeskLogic>().bloodSpriteRenderer.color.a);
    }

    // The desk's remark follows each step; the blood or the notebook again gets the default line.
    [Fact]
    public void TheDesksRemarkFollowsEachStepAndARepeatGetsTheDefaultLine()
    {
        HostRun run = new HostRun("A1_S15");
        run.Run("wait 3");
        Give("Notebook", "BloodBowl");
        run.Run("click Desk", "wait 3");
        Assert.Contains("text: Desk.firstTimeCheckDesk.0", Step(run, "click BloodyDesk"));
        Step(run, "drag BloodBowl BloodyDesk");
        Assert.Contains("text: Desk.afterBloodSplattedCheckDesk.0", Step(run, "click BloodyDesk"));
        GameCore.instance.itemManager.AddItem(GameCore.instance.itemManager.allItems.First(a => a.name == "BloodBowl"));
        Until(run, State.Puzzle);
        Assert.Contains("text: ItemManager.NoUseLiheuiDialogueList.0", Step(run, "drag BloodBowl BloodyDesk"));
        run.Run("drag Notebook BloodyDesk", "wait 3");
        Until(run, State.Notebook);
        run.Host.Click(GameCore.instance.noteBookManager.exitArea1.gameObject);
        Assert.Contains("text: Desk.afterNoteGotCheckDesk.0", run.Run("wait 2") + Step(run, "click BloodyDesk"));
        Assert.Contains("text: ItemManager.NoUseLiheuiDialogueList.0", Step(run, "drag Notebook BloodyDesk"));
    }

    // A1_S16: its ambience, and the way on to the chase.
    [Fact]
    public void A1_S16StartsItsAmbienceAndLeadsOnToA1_S17()
    {
        HostRun run = new HostRun("A1_S16");
        Assert.Contains("sound: A1_S16.Envir", run.Run("wait 3"));
        Assert.Contains("scene loaded: A1_S17", run.Run("click ToChase", "wait 4.5"));
    }
}
