using System.IO;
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
            if (GameStateManager.CurrentState == State.Notebook) run.Host.Click(GameCore.instance.noteBookManager.exitArea1.gameObject);
            output += run.Run("key mouse", "wait 1.5");
        }
        return output;
    }

    // Clicks an object, waits while the player walks there, then clicks through what it says.
    static string Click(HostRun run, string name) { return Act(run, "click " + name); }
    static string Act(HostRun run, string command) { return Walk(run, command) + Until(run); }
    static string Walk(HostRun run, string command)
    {
        string output = run.Run(command);
        for (int i = 0; i < 20 && GameStateManager.CurrentState == State.Playing; i++) output += run.Run("wait 0.5");
        return output;
    }

    static string Items() { return string.Join(", ", GameCore.instance.itemManager.myItems.Select(i => i.name)); }
    static float Count() { return VariableManager.JsonRecord["float_A1_S13_diceCount"].f; }

    // J51's first half: the dice, the sink's key (its flag read in A1_S5), the right door by drag to A1_S12 and back,
    // the back door to A1_S11, whose visit flag A1_S9 reads; the way back by the doors to A1_S5.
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

        Assert.Contains("shown: GhostModule no", run.Through("ToHallway") + run.Run("show GhostModule"));
        Assert.Contains("text: ItemManager.DefaultID", run.Run("drag Dice1 RightDoor", "wait 4") + Until(run));
        Assert.Contains("text: RightDoor.unlockDoorMessage", run.Run("drag HallWayKey RightDoor", "wait 4") + Until(run));
        Assert.Equal("Dice1", Items());
        Assert.Contains("shown: RightDoorOpen yes", run.Run("show RightDoorOpen"));
        Assert.Contains("scene loaded: A1_S12", run.Through("RightDoorOpen"));
        Assert.Contains("scene loaded: A1_S9", run.Through("ToHallway"));
        string back = Click(run, "BackDoor") + run.Run("key mouse", "wait 3");
        Assert.Contains("text: BackDoor.dialogue", back);
        Assert.Contains("scene loaded: A1_S11", back);

        Assert.True(VariableManager.JsonRecord["boolean_A1_S11_haveCameHere"].b);
        // The key the prologue's viewer gives (A1_S10's key flag), as that scene leaves it: the ghost module comes on.
        new SavableBoolean { id = "A1_S10_keyGot", IsGlobal = true }.Value = true;
        Assert.Contains("shown: GhostModule yes", run.Through("ToHallway") + run.Run("show GhostModule"));
        Assert.Equal(new Vector3(7.72f, 1.72f, 0f), HostRun.Find<A1_S9_GhostLogic>().ghostOb.transform.localPosition);
        // Back by the doors: A1_S8's light and mirror as the key left them, A1_S5's ghosts.
        string washroom = run.Through("ToA1_S8") + run.Run("show Light", "show brokenMirror");
        Assert.Contains("shown: Light yes, ltop_ight", washroom);
        Assert.Contains("shown: brokenMirror yes", washroom);
        Assert.Contains("shown: GhostA yes", run.Through("ToA1_S7") + run.Through("ToA1_S6") + run.Through("ToA1_S5") + run.Run("show GhostA"));
    }

    // The dice count steps 0 to 3 over A1_S8, A1_S11, A1_S13 (reached by the doors) with one die held; A1_S11's door
    // opens A1_S10's back door; the bowl's question (no: nothing; yes: the roll), its close-up; the note that follows the
    // bowl in A1_S12; on by the doors to A1_S17's save point, saved and continued, all kept.
    [Fact]
    public void DiceOverThreeScenesThenTheBowlAndTheNote()
    {
        HostRun run = new HostRun("A1_S8");
        run.Run("wait 3");
        Click(run, "DiceSpot");
        Click(run, "Sink");
        run.Through("ToHallway");
        Act(run, "drag HallWayKey RightDoor");
        Click(run, "BackDoor");
        run.Run("key mouse", "wait 3");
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
        Assert.Contains("scene loaded: A1_S11", Click(run, "BackDoorOpen"));
        door = Click(run, "HealthCenterDoor");
        Assert.Contains("scene loaded: A1_S10", door);
        Assert.DoesNotContain("text: HealthCenterDoor.openDoor", door);

        run.Through("BackDoorOpen");
        run.Through("ToHallway");
        Assert.Contains("shown: Note no", run.Through("RightDoorOpen") + run.Run("show Note"));
        run.Through("ToGamble");
        Assert.Contains("text: GambleLogic.notEnoughDiceDialogue.0", run.Run("drag Dice2 FarBowl", "wait 6"));
        Until(run);
        run.Run("wait 3");
        Click(run, "DiceSpot");
        Assert.Equal("Pine, Dice3", Items());
        Assert.Equal(3, Count());
        run.Run("wait 3");
        Assert.Contains("text: GambleLogic.throwDiceDialogue", run.Run("click FarBowl", "wait 6"));
        Assert.DoesNotContain("sound: diceRollSound", run.Run("click No", "wait 2"));
        Assert.Equal(State.Playing, GameStateManager.CurrentState);
        run.Run("click FarBowl", "wait 6");
        string bowl = run.Run("click Yes", "wait 4") + Click(run, "Bowl");
        foreach (string seen in new[] { "sound: diceRollSound", "text: GambleLogic.afterThrowDiceDialogue.0", "pages: DiceRecord", "items: Pine, EmptyBowl" })
            Assert.Contains(seen, bowl);
        Assert.Contains("shown: FarBowl no", run.Run("show FarBowl"));
        Assert.Contains("pages: DiceRecord, A1_S12_Note", run.Through("ToA1_S12") + Click(run, "Note"));
        Assert.Contains("shown: Note no", run.Run("show Note"));

        // On to the act's next save point (A1_S17's), saved, continued from the title: the count, the pages, the bowl kept.
        string on = run.Through("ToGamble") + run.Through("ToBars") + run.Through("ToDesk") + run.Through("ToNext") + run.Through("ToChase");
        Assert.Contains("scene loaded: A1_S17", on);
        Assert.Contains("sound: save", Walk(run, "click SavePoint") + run.Run("wait 2", "click Yes", "wait 2"));
        run = new HostRun("MainMenu", run.SaveFolder);
        string resumed = run.Run("wait 4", "click Continue", "wait 6", "load A1_S13", "wait 3", "show FarBowl");
        foreach (string seen in new[] { "scene loaded: A1_S17", "items: Pine, EmptyBowl", "pages: DiceRecord, A1_S12_Note", "shown: FarBowl no" })
            Assert.Contains(seen, resumed);
        Assert.Equal(3, Count());
        Assert.Contains("shown: Note no", run.Run("load A1_S12", "wait 3", "show Note"));
    }

    // J03: in "ch", the card signed and the demo finished, the title's newspaper shows the picture, the name and the
    // hobby, and its hint until clicked; a click opens the page (a click on it keeps it), a click off closes it.
    [Fact]
    public void TitleShowsTheSignedNewspaperAfterTheDemo()
    {
        HostRun run = new HostRun("Scene12_ClassroomBuildingConnect", null, HostRun.Chinese());
        run.Run("wait 2", "click IDCard", "wait 3", "key mouse0", "wait 1", "type NameField abc", "type HobbyField run", "click SignConfirm", "wait 1");
        string title = run.Run("load A2_S0", "wait 35");
        Assert.Contains("scene loaded: MainMenu", title);
        Assert.Matches("text: NEWSEntries.[0-2] ＡＢＣ ＲＵＮ", title);
        DemoNEWSManager news = HostRun.Find<DemoNEWSManager>();
        Assert.Same(SignCardManager.thePictureTexture2D, news.quad.material.mainTexture);
        Assert.True(news.hint.sr.enabled);
        string open = run.Run("click newsPaper", "wait 1", "click IDPage", "wait 1", "show IDPage");
        foreach (string seen in new[] { "sound: pageSound", "text: ＡＢＣ", "shown: IDPage yes" })
            Assert.Contains(seen, open);
        Assert.False(news.hint.sr.enabled);
        Assert.Contains("shown: IDPage no", run.Run("mouse 100 100", "key mouse", "wait 1", "show IDPage"));
        Assert.False(news.hint.sr.enabled);
    }

    // The record as the demo leaves it (flags written, the card's picture set), then the title loaded again.
    static string Title(HostRun run, bool signed, string hobby)
    {
        SignCardManager.thePictureTexture2D = signed ? new Texture2D(4, 4) : null;
        new SavableBoolean { id = "GetStudentID", IsGlobal = true }.Value = signed;
        new SavableBoolean { id = "DemoDone", IsGlobal = true }.Value = true;
        new SavableString { id = "PlayerName", IsGlobal = true }.Value = "ＡＢＣ";
        new SavableString { id = "PlayerHobby", IsGlobal = true }.Value = hobby;
        return run.Run("load MainMenu", "wait 4");
    }

    // The NEWS pick: a hobby with 遊戲 gets the last article. Unsigned, or in "en": no newspaper, a click there does nothing.
    [Fact]
    public void NewspaperForAGameHobbyAndNoneUnsignedOrInEnglish()
    {
        HostRun run = new HostRun("MainMenu", null, HostRun.Chinese());
        Assert.Contains("text: NEWSEntries.3 ＡＢＣ 玩遊戲", Title(run, true, "玩遊戲"));
        for (int english = 0; english < 2; english++)
        {
            HostRun none = english == 0 ? run : new HostRun("MainMenu");
            Assert.Contains("Texture2D Not Get", Title(none, english == 1, "ＲＵＮ"));
            string click = none.Run("click newsPaper", "wait 1", "show IDPage");
            Assert.DoesNotContain("sound: pageSound", click);
            Assert.Contains("shown: IDPage no", click);
            Assert.Equal(DemoNEWSManager.DemoState.Normal, DemoNEWSManager.demoState);
        }
    }

    // The demo's end (after a save at A1_S17's save point): the outro, the piano at 3 s, the demo recorded done at 20 s,
    // the logo at 24 s, the title, whose Continue then plays.
    [Fact]
    public void OutroMarksTheDemoDoneThenReturnsToTheTitle()
    {
        HostRun run = new HostRun("A1_S17");
        run.Run("wait 3", "click SavePoint", "wait 2", "click Yes", "wait 2", "load A2_S0");
        for (int i = 0; i < 10 && !run.Run("wait 0.5").Contains("sound: outro1"); i++) { }
        Assert.Contains("sound: outro2", run.Run("wait 3"));
        Assert.DoesNotContain("Set Demo Done", run.Run("wait 16"));
        Assert.Contains("Set Demo Done", run.Run("wait 1"));
        Assert.True(VariableManager.JsonRecord["boolean_DemoDone"].b);
        Assert.Equal(0f, HostRun.Find<A2_S0_IntroLogic>().logoSprite.color.a);
        run.Run("wait 4.2");
        Assert.Equal(1f, HostRun.Find<A2_S0_IntroLogic>().logoSprite.color.a);
        Assert.Contains("scene loaded: MainMenu", run.Run("wait 6"));
        Assert.Contains("scene loaded: A1_S17", run.Run("wait 4", "click Continue", "wait 6"));
    }
}
