using System.Linq;
using UnityEngine;
using Xunit;

[Collection("engine")]
public class Act1Tests
{
    const string S1 = "A1_S1_boolean_A1_S1_AllSavable.";

    // A scene entered from a save holding these flags and items.
    static HostRun Saved(string scene, string[] flags, params string[] items)
    {
        HostRun run = new HostRun(Scenes.Boot);
        foreach (string f in flags) VariableManager.JsonRecord.SetField(f, true);
        run.Run("load " + scene, "wait 3");
        foreach (string i in items) Give(i);
        return run;
    }

    static void Give(string item) { GameCore.instance.itemManager.myItems.Add(GameCore.instance.itemManager.allItems.First(a => a.name == item)); }

    // Clicks through lines until the game is back in the given state.
    static string Until(HostRun run, GameStateManager.GameState state)
    {
        string output = "";
        for (int i = 0; i < 40 && GameStateManager.CurrentState != state; i++) output += run.Run("key mouse", "wait 1.5");
        return output;
    }

    [Fact]
    public void A1_S1FirstEntryGivesTheNotebookAndSavesThenTheCandleLightsTheRoom()
    {
        HostRun run = new HostRun("A1_S1");
        string intro = run.Run("wait 14") + Until(run, GameStateManager.GameState.Playing);
        foreach (string seen in new[] { "sound: montage", "items: Necklace", "text: Wei.firstTimeBeforeCamera", "text: Wei.firstTimeAfterCameraMoveDialogue",
            "text: Wei.AfterLeaveNearWei", "pages: WeiPage", "items: Necklace, Notebook", "text: Wei.AfterGetNoteBookDialogue", "Save Game Data" })
            Assert.Contains(seen, intro);
        string lit = run.Run("click Candle", "wait 5") + Until(run, GameStateManager.GameState.Playing);
        Assert.Contains("text: Candle.beforePickupDialogue", lit);
        Assert.Contains("shown: Mirror yes", run.Run("show Mirror"));
        Assert.Contains("text: Mirror.dialogue", run.Run("click Mirror", "wait 4") + Until(run, GameStateManager.GameState.Playing));
        // The right door: locked, the necklace gets the default line, the key opens it into A1_S2; back, it is open.
        Assert.Contains("text: RightDoor.lockedDialogue", run.Run("click RightDoorLocked", "wait 6") + Until(run, GameStateManager.GameState.Playing));
        Assert.Contains("text: ItemManager.DefaultID", run.Run("wait 4", "drag Necklace RightDoorLocked", "wait 2") + Until(run, GameStateManager.GameState.Playing));
        string opened = run.Run("click RightDoorKey", "wait 6", "drag RightDoorKey RightDoorLocked", "wait 2") + Until(run, GameStateManager.GameState.Playing);
        foreach (string seen in new[] { "items: Necklace, Notebook, RightDoorKey", "sound: unlock", "text: RightDoor.unlockedDialogue", "sound: doorOpen", "scene loaded: A1_S2", "sound: A1_S2.Envir" })
            Assert.Contains(seen, opened);
        Assert.Contains("shown: RightDoorOpen yes", run.Run("click ToA1_S1", "wait 6", "show RightDoorOpen"));
    }

    // On the first visit too, the razor moved along the slit is heard cutting.
    [Fact]
    public void OnTheFirstVisitTheRazorsCutIsHeard()
    {
        HostRun run = new HostRun("A1_S1");
        run.Run("wait 14");
        Until(run, GameStateManager.GameState.Playing);
        Give("Razor");
        run.Run("click WeiBody", "wait 4", "drag Razor Slit", "wait 2", "drag Slit Neck");
        Assert.True(HostRun.Find<AudioLogic_A1_S1>().cuttingSrc.time > 0f);
    }

    // The cut follows the razor along the slit: the cut's sprite steps 0 to 6 by its place, and it is done at the end.
    [Fact]
    public void TheRazorCutsAlongTheSlitAndASavedCutShowsWhereTheBowlIsFilled()
    {
        HostRun run = Saved("A1_S1", new[] { S1 + "comeInBefore", S1 + "CheckedWei" }, "Necklace", "Notebook", "Razor");
        run.Run("click WeiBody", "wait 4");
        A1_S1_drainBloodLogic drain = HostRun.Find<A1_S1_drainBloodLogic>();
        Assert.Contains("text: Wei.NotUseLikeThis", run.Run("drag Necklace Neck", "wait 2") + Until(run, GameStateManager.GameState.Puzzle));
        run.Run("drag Razor Slit", "wait 2");
        Assert.DoesNotContain("Razor", GameCore.instance.itemManager.myItems.Select(i => i.name));
        Assert.False(drain.neckColliderBox.enabled);
        string cut = run.Run("drag Slit SlitEnd", "wait 6");
        Assert.Contains("Debug.Log: cutting", cut);
        Assert.Contains("sound: cuttingBlast", cut);
        Assert.Contains("sound: cuttingDrip", cut);
        Assert.True(VariableManager.JsonRecord[S1 + "throatSlitted"].b);
        Assert.Contains("text: Wei.HintFillBlood", run.Run("click Blood", "wait 4"));

        run = Saved("A1_S1", new[] { S1 + "comeInBefore", S1 + "CheckedWei", S1 + "throatSlitted" }, "Notebook", "EmptyBowl");
        drain = HostRun.Find<A1_S1_drainBloodLogic>();
        Assert.True(drain.fillBloodColliderBox.enabled);
        Assert.True(drain.farBlood.activeSelf);
        Assert.Equal("slit6", drain.cutSpriteRenderer.sprite.name);
        run.Run("click WeiBody", "wait 4", "drag EmptyBowl Blood", "wait 1");
        string filled = Until(run, GameStateManager.GameState.Playing);
        Assert.Contains("BloodBowl", GameCore.instance.itemManager.myItems.Select(i => i.name));
        Assert.False(GameObject.Find("WeiCloseUp") != null && GameObject.Find("WeiCloseUp").activeInHierarchy, filled);
    }

    [Fact]
    public void TheSlitSetsTheCutsSpriteByTheRazorsPlaceAndEndsTheCutAtItsEnd()
    {
        HostRun run = Saved("A1_S1", new[] { S1 + "comeInBefore", S1 + "CheckedWei" }, "Notebook");
        run.Run("click WeiBody", "wait 4");
        A1_S1_drainBloodLogic drain = HostRun.Find<A1_S1_drainBloodLogic>();
        Camera cam = drain.puzzleCamera;
        float min = drain.slitPosMin.transform.position.x, max = drain.slitPosMax.transform.position.x;
        Vector3 At(float ratio) { return cam.WorldToScreenPoint(new Vector3(min + (max - min) * ratio, drain.slitPosMin.transform.position.y, 0)); }
        run.Run("mouse " + At(0.05f).x + " " + At(0.05f).y, "hold mouse");
        foreach (float ratio in new[] { 0.1f, 0.5f, 0.9f })
        {
            run.Run("mouse " + At(ratio).x + " " + At(ratio).y);
            Assert.Equal("slit" + (int)(7 * ratio), drain.cutSpriteRenderer.sprite.name);
            Assert.False(VariableManager.JsonRecord.HasField(S1 + "throatSlitted") && VariableManager.JsonRecord[S1 + "throatSlitted"].b);
        }
        run.Run("mouse " + At(1.1f).x + " " + At(1.1f).y, "release mouse");
        Assert.True(VariableManager.JsonRecord[S1 + "throatSlitted"].b);
    }

    // Without the notebook the zone before the door stops the player, each time; with it, nothing.
    [Fact]
    public void LeavingIsBlockedOnlyWithoutTheNotebook()
    {
        HostRun run = Saved("A1_S1", new[] { S1 + "comeInBefore", S1 + "CheckedWei" });
        string blocked = run.Run("hold D", "wait 3", "release D", "wait 4");
        Assert.Contains("text: GoSeeWei.beforeBubble", blocked);
        Assert.Contains("text: GoSeeWei.afterBubble", blocked);
        Assert.True(GameCore.instance.mainCharacterController.transform.position.x < 4f);
        Assert.Contains("text: GoSeeWei.beforeBubble", run.Run("hold D", "wait 2", "release D", "wait 4"));

        run = Saved("A1_S1", new[] { S1 + "comeInBefore", S1 + "CheckedWei" }, "Notebook");
        Assert.DoesNotContain("GoSeeWei", run.Run("hold D", "wait 3", "release D", "wait 2"));
        Assert.True(GameCore.instance.mainCharacterController.transform.position.x > 4f);

        // No step back at the path's left end: control comes back without the second bubble.
        GameCore.instance.mainCharacterController.SetProgress(0f);
        HostRun.Find<PlayerBlockDialogue>().Play();
        string stuck = run.Run("wait 4");
        Assert.DoesNotContain("GoSeeWei.afterBubble", stuck);
        Assert.Equal(GameStateManager.GameState.Playing, GameStateManager.CurrentState);
    }

    // J49, A1_S2: the far object opens the note's close-up; the page taken, the "?" is gone, also back from A1_S3.
    [Fact]
    public void A1_S2TheDeskOpensTheNoteWhoseTakingHidesTheHint()
    {
        HostRun run = new HostRun("A1_S2");
        Assert.Contains("shown: NoteDesk.QuestionHint yes", run.Run("wait 3", "show NoteDesk.QuestionHint"));
        run.Run("click NoteDesk", "wait 4");
        Assert.Equal(GameStateManager.GameState.Puzzle, GameStateManager.CurrentState);
        Assert.Contains("pages: PrincipalNote", run.Run("click Note", "wait 4"));
        run.Host.Click(GameCore.instance.noteBookManager.exitArea1.gameObject);
        run.Run("wait 3", "key escape", "wait 3");
        Assert.Equal(GameStateManager.GameState.Playing, GameStateManager.CurrentState);
        Assert.Contains("shown: NoteDesk.QuestionHint no", run.Run("show NoteDesk.QuestionHint"));
        Assert.Equal(CursorManager.CursorType.Check, HostRun.Find<A1_S2_questionHint>().farInteractable.cursorType);
        Assert.Contains("scene loaded: A1_S3", run.Through("ToA1_S3"));
        Assert.Contains("scene loaded: A1_S2", run.Through("ToA1_S2"));
        Assert.Contains("shown: NoteDesk.QuestionHint no", run.Run("show NoteDesk.QuestionHint"));
    }

    // The stair gate's lock: no wheel turns without both clue pages; with them a click steps a wheel, 8 wraps to 1, a
    // wrong code does nothing and unlockNumber opens the gate for good: the way up to A1_S5 and down again.
    [Fact]
    public void TheLocksWheelsStepWrapAndOpenOnlyOnTheCode()
    {
        HostRun run = new HostRun("A1_S3");
        Assert.Contains("sound: bulbBreak", run.Run("wait 2", "key mouse1", "click StairGate", "wait 8"));
        A1_S3_locked_stair_logic stair = HostRun.Find<A1_S3_locked_stair_logic>();
        Assert.Contains("text: Stair.notEnoughClueMessage", run.Run("click StairWheel1", "wait 2") + Until(run, GameStateManager.GameState.Puzzle));
        Assert.Equal(1f, stair.savable.Number1.Value);
        NotebookManager book = GameCore.instance.noteBookManager;
        book.labels.First(l => l.mode == NotebookManager.NotebookMode.note).pages.AddRange(new[] { stair.diceNote, stair.yijingNote });
        string turned = run.Run("click StairWheel1", "wait 1");
        Assert.Contains("sound: cranking", turned);
        Assert.Equal(2f, stair.savable.Number1.Value);
        stair.savable.Number2.Value = 8;
        run.Run("click StairWheel2", "wait 1");
        Assert.Equal(1f, stair.savable.Number2.Value);
        Assert.False(stair.savable.stairUnlocked.Value);
        stair.savable.Number1.Value = stair.unlockNumber[0];
        stair.savable.Number2.Value = stair.unlockNumber[1];
        stair.savable.Number3.Value = stair.unlockNumber[2] - 1;
        string open = run.Run("click StairWheel3", "wait 2") + Until(run, GameStateManager.GameState.Playing);
        Assert.Contains("sound: unlock", open);
        Assert.Contains("text: Stair.unlockedMessage", open);
        Assert.Contains("sound: slideGate", open);
        Assert.Contains("shown: GoUpstair yes", run.Run("show GoUpstair"));
        // The bulb broke on the way to the gate; walking back under it, it stays quiet.
        Assert.DoesNotContain("bulbBreak", run.Run("hold D", "wait 2.5", "release D"));
        Assert.True(GameCore.instance.mainCharacterController.transform.position.x > -3f);
        Assert.Contains("scene loaded: A1_S5", run.Run("key mouse1") + run.Through("GoUpstair"));
        Assert.Contains("scene loaded: A1_S3", run.Through("ToA1_S3"));
        Assert.Contains("shown: GoUpstair yes", run.Run("show GoUpstair"));
    }

    // J49, A1_S3's principal door into A1_S4: the phone's close-up and its first lines; a finger hole dragged to the stop turns the dial, which
    // springs back; the receiver: pickup, static, lines, hang-up, jump scare, closes. The pickup, written as A1_S4's
    // phoneStopRinging (its only writer), is read in A1_S3 as A1_S4_phonePicked: back by the door, the ring has stopped,
    // and the player comes in out of the monster's reach.
    [Fact]
    public void ThePhonesDialTurnsAndItsPickupStopsTheCorridorsRing()
    {
        HostRun run = new HostRun("A1_S3");
        Assert.Contains("sound: phoneRing", run.Run("wait 2"));
        // Breath held, the corridor's monster passes by; the principal's door leads to A1_S4.
        string entered = run.Run("key mouse1", "hold D", "wait 6", "release D") + run.Through("PrincipalDoor");
        Assert.Contains("scene loaded: A1_S4", entered);
        Assert.Contains("sound: A1_S4.Envir", entered);
        Assert.Contains("text: Phone.FirstTimeDialogue", run.Run("click Phone", "wait 8") + Until(run, GameStateManager.GameState.Puzzle));
        A1_S4_PhoneLogic phone = HostRun.Find<A1_S4_PhoneLogic>();
        Transform dial = phone.dialOb.transform;
        run.Run("drag Hole9 FingerStop");
        Assert.InRange(360f - dial.localEulerAngles.z, 45f, 75f);
        run.Run("wait 1");
        Assert.Equal(0f, dial.localEulerAngles.z);
        string picked = run.Run("click PhoneReceiver", "wait 3") + Until(run, GameStateManager.GameState.Playing) + run.Run("wait 2");
        foreach (string seen in new[] { "sound: pickUpSound", "sound: staticSound", "text: Phone.afterPickUpDialogue", "sound: cutOffSound",
            "text: Phone.afterPickUpDialogue2", "sound: hangUpSound", "sound: jumpScare" })
            Assert.Contains(seen, picked);
        Assert.False(phone.phonePuzzle.gameObject.activeInHierarchy);
        string back = run.Through("ToA1_S3") + run.Run("wait 3", "state");
        Assert.DoesNotContain("phoneRing", back);
        Assert.DoesNotContain("Exception", back);
        Assert.Contains("HP 100", back);
    }

    // J49, A1_S3's janitor door: another item gets the default line; the paint thinner a bubble, its sound, a fade and
    // the open door, also back from A1_S2. The ghosts show only after A1_S11's visit.
    [Fact]
    public void ThePaintThinnerOpensTheJanitorDoor()
    {
        HostRun run = new HostRun("A1_S3");
        Assert.Contains("shown: A1_S3_Ghosts no", run.Run("wait 2", "key mouse1", "show A1_S3_Ghosts"));
        Give("Razor");
        Give("PaintThinner");
        Assert.Contains("text: ItemManager.DefaultID", run.Run("wait 1", "drag Razor JanitorDoorLocked", "wait 2"));
        Until(run, GameStateManager.GameState.Playing);
        string used = run.Run("drag PaintThinner JanitorDoorLocked", "wait 2") + Until(run, GameStateManager.GameState.Playing);
        Assert.Contains("text: JanitorDoor.unlockDoorDialogue", used);
        Assert.Contains("sound: paintThinner", used);
        Assert.DoesNotContain("PaintThinner", GameCore.instance.itemManager.myItems.Select(i => i.name));
        Assert.Contains("shown: JanitorDoorOpen yes", run.Run("show JanitorDoorOpen"));
        // A1_S11's visit, saved there under its own name, shows the corridor's ghosts.
        VariableManager.JsonRecord.SetField("boolean_A1_S11_haveCameHere", true);
        Assert.Contains("scene loaded: A1_S2", run.Through("ToA1_S2"));
        string reloaded = run.Through("ToA1_S3") + run.Run("show JanitorDoorLocked", "show A1_S3_Ghosts");
        Assert.Contains("shown: JanitorDoorLocked no", reloaded);
        Assert.Contains("shown: A1_S3_Ghosts yes", reloaded);
    }

    // J50, A1_S5: the gate stops the walk; a click: the check bubble; another item: the default line; the wire cutter:
    // bubble, cutter gone, cut sound, the gate open and the walk passes, also back from A1_S6. A1_S8's sink key shows both ghosts.
    [Fact]
    public void TheWireCutterOpensTheMainGate()
    {
        HostRun run = Saved("A1_S5", new[] { "boolean_A1_S8_KeyGot" }, "Razor");
        Assert.Contains("sound: A1_S5.Envir", run.Text);
        Assert.Contains("shown: MainGate.QuestionHint yes", run.Run("show MainGate.QuestionHint"));
        string ghosts = run.Run("show GhostA", "show GhostB");
        Assert.Contains("shown: GhostA yes", ghosts);
        Assert.Contains("shown: GhostB yes", ghosts);
        run.Run("hold D", "wait 5", "release D");
        Assert.True(GameCore.instance.mainCharacterController.transform.position.x < 3f);
        Assert.Contains("text: MainGate.checkDialogue", run.Run("click MainGate", "wait 3") + Until(run, GameStateManager.GameState.Playing));
        Assert.Contains("text: ItemManager.DefaultID", run.Run("wait 4", "drag Razor MainGate", "wait 2") + Until(run, GameStateManager.GameState.Playing));
        string cut = run.Run("click WireCutter", "wait 6", "drag WireCutter MainGate", "wait 2") + Until(run, GameStateManager.GameState.Playing);
        foreach (string seen in new[] { "items: Razor, WireCutter", "text: MainGate.unlockDoorMessage", "sound: cutWire" })
            Assert.Contains(seen, cut);
        Assert.DoesNotContain("WireCutter", GameCore.instance.itemManager.myItems.Select(i => i.name));
        Assert.Contains("shown: MainGate yes, metal_doorC_open", run.Run("show MainGate"));
        run.Run("hold D", "wait 5", "release D");
        Assert.True(GameCore.instance.mainCharacterController.transform.position.x > 4f);
        Assert.Contains("scene loaded: A1_S6", run.Through("ToA1_S6"));
        Assert.Contains("shown: MainGate yes, metal_doorC_open_stay", run.Through("ToA1_S5") + run.Run("show MainGate"));
        run.Run("hold A", "wait 5", "release A");
        Assert.True(GameCore.instance.mainCharacterController.transform.position.x < 2f);
        // Past the gate the way leads on through A1_S6 and A1_S7 to A1_S8.
        string on = run.Through("ToA1_S6") + run.Through("ToA1_S7") + run.Through("ToA1_S8");
        foreach (string scene in new[] { "A1_S6", "A1_S7", "A1_S8" }) Assert.Contains("scene loaded: " + scene, on);
    }
}
