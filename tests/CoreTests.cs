/*
 * Whole scenes are driven through HostRun command scripts, and the shared game state is checked
 * afterwards: the camera follows a walk, the game returns to the title and continues, a trigger
 * zone's scripted walk runs, a throwing button handler is survived, and unset fields get objects.
 * Each test builds a HostRun on a named scene and feeds it commands such as wait, click, hold,
 * release and key. The text that Run returns is searched for lines like "text:" or "scene:", and
 * the objects are read through GameCore.instance.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// xUnit runs the tests of one collection one after another. Every class here reads the same static
/// GameCore.instance and loaded scene, so sharing the engine collection keeps them from
/// overlapping.
/// </summary>
[Collection("engine")]
public class CoreTests
{
    /// <summary>
    /// Read on each use rather than cached, so it always gives whatever controller
    /// GameCore.instance holds after a scene load or a stairwell switch.
    /// </summary>
    static MainCharacterController Player { get { return GameCore.instance.mainCharacterController; } }

    [Fact]
    public void CameraFollowsThePlayerWalkingByKeysAfterTheIntro()
    {
        HostRun run = new HostRun("Scene1_WeiClassroom");
        // The intro is waited out and clicked past before the camera's position is taken, so any
        // later camera movement comes from the walk alone.
        run.Run("wait 6", "key mouse", "wait 8");
        // This is compared at the end, to show that the camera really moved and does not merely
        // happen to match the player.
        float camera = Camera.main.transform.position.x;
        run.Run("hold A", "wait 3", "release A", "wait 1");
        Assert.InRange(Player.transform.position.x, -6f, -3f);
        // With precision 0 both values are rounded to whole units, so a player at -4.6 and a
        // camera at -4.8 both round to -5 and pass.
        Assert.Equal(Player.transform.position.x, Camera.main.transform.position.x, 0);
        Assert.NotEqual(camera, Camera.main.transform.position.x, 0);
    }

    // Esc, Exit leaves the game in the System state; the title puts it back, so the continued scene plays.
    [Fact]
    public void ContinueAfterExitingToTheTitlePlaysAndCancelGoesOn()
    {
        HostRun run = new HostRun("Scene13_ClassroomBuildingB");
        // A save is made first so that Continue on the title has something to load; Escape then
        // Exit returns to MainMenu.
        run.Run("wait 3", "click SavePoint", "wait 2", "click Yes", "wait 2", "key Escape", "wait 1", "click Exit", "wait 6");
        Assert.Equal("MainMenu", Application.loadedLevelName);
        run.Run("click Continue", "wait 6");
        // The continued scene must be Playing and not left in the System state that the exit put
        // it in.
        Assert.Equal(GameStateManager.GameState.Playing, GameStateManager.CurrentState);
        float x = Player.transform.position.x;
        // One second with D held must move the player more than half a unit right, which needs
        // play to take input. Cancel on the Escape dialog must then return to Playing.
        run.Run("hold D", "wait 1", "release D", "key Escape", "wait 1", "click Cancel", "wait 1");
        Assert.True(Player.transform.position.x > x + 0.5f);
        Assert.Equal(GameStateManager.GameState.Playing, GameStateManager.CurrentState);
    }

    // A zone that starts a scripted walk, entered by keys still held or by a click past it: the walk reaches its mark.
    [Fact]
    public void ZoneWalkReachesItsMarkEnteredByKeysOrByAClick()
    {
        // Each way in gets a fresh run of the scene: walking right with D held, or moving the
        // pointer to screen point (1100, 400) and clicking.
        foreach (string[] enter in new[] { new[] { "hold D", "wait 4", "release D" }, new[] { "mouse 1100 400", "key mouse" } })
        {
            HostRun run = new HostRun("Scene17_ClassroomBuildingA_2F_night");
            // The night corridor's zone shows only with the bandage, so the global flag is set
            // before the scene plays.
            new SavableBoolean { id = "BandageGot", IsGlobal = true }.Value = true;
            run.Run("wait 2");
            // The two outputs are joined, so the dialogue line counts whether it comes while
            // entering or in the five seconds after.
            string output = run.Run(enter) + run.Run("wait 5");
            Assert.Contains("text: AfterBandage.whereRayDialogue", output);
            // With precision 0 any x that rounds to 5 passes, roughly 4.5 to 5.5.
            Assert.Equal(5f, Player.transform.position.x, 0);
        }
    }

    [Fact]
    public void HandlerErrorIsLoggedAndTheNextCommandRuns()
    {
        HostRun run = new HostRun("MainMenu");
        // The added listener throws on click. Run must report the exception in its output instead
        // of stopping.
        GameObject.Find("Quit").GetComponent<Button>().onClick.AddListener(() => { throw new InvalidOperationException("broken"); });
        Assert.Contains("InvalidOperationException: broken", run.Run("wait 4", "click Quit"));
        // The state command still answers with the scene, which shows the run carried on after the
        // throw.
        Assert.Contains("scene: MainMenu", run.Run("state"));
    }

    // A field the catalogue leaves unset: the object named like it, else the scene's one instance, else its own.
    [Fact]
    public void BuilderGivesTheNamedObjectTheOneInstanceOrAnObjectOfItsOwn()
    {
        // Only the construction is needed: it loads the scene whose objects the fields below are
        // read from.
        new HostRun("Scene1_WeiClassroom");
        Scene1_IntroLogic intro = HostRun.Find<Scene1_IntroLogic>();
        // The first rule of the comment above: the sequencer field is the component on the object
        // named like the field.
        Assert.Same(GameObject.Find("WakeUpSequence").GetComponent<WellFired.USSequencer>(), intro.wakeUpSequence);
        // The second rule: the scene's single ProCamera2D, which sits on the main camera.
        Assert.Same(Camera.main.GetComponent<Com.LuisPedroFonseca.ProCamera2D.ProCamera2D>(), intro.proCamera2d);
        ItemManager items = GameCore.instance.itemManager;
        // The two notification fields must each get an object of their own, so they are not the
        // same instance.
        Assert.NotSame(items.itemNotification, items.itemNotificationForHorizontalLanguage);
    }
}
