using System.Linq;
using UnityEngine;
using Xunit;
using State = GameStateManager.GameState;

[Collection("engine")]
public class Act1ChaseTests
{
    // Clicks an object, waits while the player walks there, then clicks through its lines until the game is back in play.
    static string Click(HostRun run, string name)
    {
        string output = run.Run("click " + name);
        for (int i = 0; i < 20 && GameStateManager.CurrentState == State.Playing; i++) output += run.Run("wait 0.5");
        for (int i = 0; i < 20 && GameStateManager.CurrentState != State.Playing; i++) output += run.Run("key mouse", "wait 1.5");
        return output;
    }

    // The tutor's door: its line, then the ghost, the camera's pan and back while the hallway extends.
    static string TryTheDoor(HostRun run)
    {
        string output = run.Run("click TutorDoor", "wait 6", "key mouse", "wait 1", "key mouse", "wait 8");
        Assert.Equal(5f, HostRun.Find<Com.LuisPedroFonseca.ProCamera2D.ProCamera2D>().OverallOffset.x, 2);
        return output + run.Run("wait 4");
    }

    // J52, A1_S17: saved; the door's line, the ghost walking in, the camera out and back, the hallway extended; the
    // player walks away from the ghost down the hallway and out.
    [Fact]
    public void A1_S17TheDoorSetsOffTheGhostWhichThePlayerOutrunsDownTheExtendedHallway()
    {
        HostRun run = new HostRun("A1_S17");
        Assert.Contains("sound: A1_S17.Envir", run.Run("wait 3"));
        string door = TryTheDoor(run);
        foreach (string seen in new[] { "text: TutorDoor.tryOpenDoorDialogue", "sound: chantingSound", "sound: glassStep", "sound: instructorBGM", "game state: Playing" })
            Assert.Contains(seen, door);
        Assert.Equal(0f, HostRun.Find<Com.LuisPedroFonseca.ProCamera2D.ProCamera2D>().OverallOffset.x, 2);
        Assert.Contains("shown: ExtendedHallway yes", run.Run("show ExtendedHallway"));
        Assert.Contains("shown: ToThirdFloor no", run.Run("show ToThirdFloor"));
        Assert.Equal(-28f, HostRun.Find<Com.LuisPedroFonseca.ProCamera2D.ProCamera2DNumericBoundaries>().LeftBoundary);
        Transform ghost = GameObject.Find("Ghost").transform;
        Assert.InRange(ghost.position.x, 1f, 10f);
        string away = run.Run("hold A", "wait 15", "release A", "click ToBedroom", "wait 2");
        Assert.DoesNotContain("sound: chokedAudio", away);
        Assert.Contains("scene loaded: A1_S18", away);
    }

    // The first death by the ghost goes to the death world, whose respawn leads back to the save point; the next
    // goes straight to the save point.
    [Fact]
    public void TheGhostsFirstCatchLeadsToTheDeathWorldLaterOnesToTheLastSave()
    {
        HostRun run = new HostRun("A1_S17");
        // The wall to the third floor stops the player before the door is tried.
        run.Run("wait 3", "hold A", "wait 2", "release A");
        Assert.InRange(GameObject.Find("Player").transform.position.x, -10.5f, -9f);
        run.Run("click SavePoint", "wait 3", "key mouse", "wait 2");
        float saved = GameObject.Find("Player").transform.position.x;
        string caught = TryTheDoor(run) + run.Run("wait 5", "show Ghost", "wait 2");
        Assert.Equal(1f, GameCore.instance.blackCoverManager.BlackCover.color.a, 2);
        caught += run.Run("wait 2.5");
        foreach (string seen in new[] { "sound: chokedAudio", "shown: Ghost yes, grab", "scene loaded: " + Scenes.DeathWorld })
            Assert.Contains(seen, caught);
        Assert.False(GameCore.instance.EnterDeathWorld.Value);
        Assert.Contains("scene loaded: A1_S17", run.Run("click Respawn", "wait 16", "click Player", "wait 3"));
        Assert.Equal(saved, GameObject.Find("Player").transform.position.x, 2);
        string again = TryTheDoor(run) + run.Run("wait 8");
        Assert.Contains("scene loaded: A1_S17", again);
        Assert.DoesNotContain(Scenes.DeathWorld, again);
        Assert.Equal(saved, GameObject.Find("Player").transform.position.x, 2);
    }

    // J52, A1_S18: the mirror's lines; the door and the garbage can, the last checked says all is checked and the bed
    // shows; the paper's page swaps the room for home behind the cover, leaving the notebook and the necklace; its
    // close plays once; to sleep: no plays on, yes fades to black, Ray's lines, then A2_S0.
    [Fact]
    public void A1_S18ChecksThePaperNoteSwapsTheRoomAndSleepEndsTheAct()
    {
        HostRun run = new HostRun("A1_S18");
        Assert.Contains("sound: A1_S18.Envir", run.Run("wait 6"));
        Assert.Contains("text: Mirror.dialogueList.0", Click(run, "Mirror"));
        Assert.DoesNotContain("text: AllChecked", Click(run, "Door"));
        Assert.Contains("text: AllChecked", Click(run, "GarbageCan"));
        Assert.Contains("shown: GoToSleep yes", run.Run("show GoToSleep"));

        string paper = run.Run("click Paper", "wait 7");
        foreach (string seen in new[] { "pages: PaperNote", "notebook: note, PaperNote", "snapshot: changeSnap", "items: Notebook, Necklace" })
            Assert.Contains(seen, paper);
        Assert.Contains("shown: FangRoom yes", run.Run("show FangRoom"));
        A1_S18_paperNoteLogic swap = HostRun.Find<A1_S18_paperNoteLogic>();
        Assert.All(swap.rendererList.Concat(swap.lightMask.Shadows), r => Assert.Same(swap.homeTexture, r.material.mainTexture));
        NotebookManager book = GameCore.instance.noteBookManager;
        Assert.Contains("sound: argue", Close(run, book));
        book.ShowNotebook();
        Assert.DoesNotContain("sound: argue", run.Run("wait 1") + Close(run, book));

        SpriteRenderer black = HostRun.Find<A1_S18_ray_room_logic>().blackScreen;
        Assert.Contains("text: GoToSleep.sleepDialogue", run.Run("click GoToSleep", "wait 3", "click No", "wait 1"));
        Assert.Equal(State.Playing, GameStateManager.CurrentState);
        Assert.Equal(0f, black.color.a);
        run.Run("click GoToSleep", "wait 2", "click Yes", "wait 3.5");
        Assert.Equal(1f, black.color.a);
        string sleep = run.Run("wait 2", "key mouse", "wait 1.5", "key mouse", "wait 1.5", "key mouse", "wait 1.5");
        Assert.Contains("text: GoToSleep.afterSleepDialogue.0", sleep);
        Assert.Contains("scene loaded: A2_S0", sleep);
    }

    static string Close(HostRun run, NotebookManager book)
    {
        int from = run.Text.Length;
        run.Host.Click(book.exitArea1.gameObject);
        run.Run("wait 2");
        return run.Text.Substring(from);
    }
}
