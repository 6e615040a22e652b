/*
 * Drives whole scenes through HostRun command scripts and checks where the main character, Ray,
 * the camera and the UI end up. Each test builds a HostRun for a named scene and feeds it timed
 * input steps such as waits, key and mouse holds, and clicks on objects. It then reads live engine
 * state through GameCore.instance and the scene's components. Some tests skip input and call
 * controller and commander methods directly. The output text that Run returns is searched for
 * cursor and dialogue lines.
 */
using System.Globalization;
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>
/// Every test shares GameCore.instance, Camera.main and Screen, so the xUnit collection makes these
/// tests run one after another, never in parallel.
/// </summary>
[Collection("engine")]
public class WalkTests
{
    /// <summary>
    /// This reads through GameCore.instance on every access, so it follows whichever controller the
    /// latest HostRun scene created.
    /// </summary>
    static MainCharacterController Player { get { return GameCore.instance.mainCharacterController; } }

    /// <summary>
    /// LINQ First throws InvalidOperationException when no component has that name, which fails the
    /// test at once.
    /// </summary>
    static T Named<T>(string name) where T : Component
    {
        return Object.FindObjectsOfType<T>().First(c => c.name == name);
    }

    static string MouseOn(Component c)
    {
        // The screen point becomes a "mouse x y" step, putting the pointer over the object's pivot
        // at the current camera position.
        Vector3 p = Camera.main.WorldToScreenPoint(c.transform.position);
        // The invariant culture keeps a dot as the decimal mark under any locale.
        return string.Format(CultureInfo.InvariantCulture, "mouse {0} {1}", p.x, p.y);
    }

    [Fact]
    public void WalksByKeysHoldAndClickAndStopsAtTheWallAndThePathEnd()
    {
        HostRun run = new HostRun("Scene12_ClassroomBuildingConnect");
        run.Run("wait 3", "hold D", "wait 1", "release D");
        // One second with D held should carry the player between x 1 and x 2.
        Assert.InRange(Player.transform.position.x, 1f, 2f);
        float x = Player.transform.position.x;
        run.Run("mouse 100 500", "hold mouse", "wait 1", "release mouse");
        // A pointer held on the left edge walks the player left, 1 to 2 units in one second.
        Assert.InRange(Player.transform.position.x, x - 2f, x - 1f);
        // The click target is taken before the click. A screen point at z 10 is turned into world
        // space.
        float aim = Camera.main.ScreenToWorldPoint(new Vector3(1000, 600, 10)).x;
        run.Run("mouse 1000 600", "key mouse", "wait 5");
        // The precision argument of 1 compares after rounding to one decimal.
        Assert.Equal(aim, Player.transform.position.x, 1);
        run.Run("hold D", "wait 5", "release D");
        // Five seconds of D stop at the wall at x 8.
        Assert.Equal(8f, Player.transform.position.x, 2);
        run.Run("hold A", "wait 12", "release A");
        // Twelve seconds of A end at the path's left end, between -7 and -6.5, and the walk then
        // returns to Idle.
        Assert.InRange(Player.transform.position.x, -7f, -6.5f);
        Assert.Equal(MainCharacterController.MoveState.Idle, Player.CurrentState);
    }

    // A hold let go while the quit dialog is open ends there: back in play, the player does not walk on toward the pointer.
    [Fact]
    public void AHoldLetGoWhileTheQuitDialogIsOpenEndsThere()
    {
        HostRun run = new HostRun("Scene13_ClassroomBuildingB");
        // The mouse is let go while Escape has the dialog open. The second Escape closes it before
        // x is sampled.
        run.Run("wait 3", "mouse 100 650", "hold mouse", "wait 0.5", "key Escape", "release mouse", "wait 1", "key Escape", "wait 1");
        float x = Player.transform.position.x;
        run.Run("wait 1");
        // x is still the same after a further second, so the release took effect.
        Assert.Equal(x, Player.transform.position.x, 2);
    }

    [Fact]
    public void HoverHintsAnObjectAndSetsTheCursorAndLeavingUndoesBoth()
    {
        HostRun run = new HostRun("Scene13_ClassroomBuildingB");
        run.Run("wait 3");
        Interactable locker = Named<Interactable>("Locker");
        // The locker is hovered for one second. The run's output must report the Check cursor.
        Assert.Contains("cursor: Check", run.Run(MouseOn(locker), "wait 1"));
        // Only the red channel is compared, to three decimals, against hoverColor, then against
        // originColor after the pointer leaves.
        Assert.Equal(locker.hoverColor.r, locker.targetRenederer.color.r, 3);
        // Screen point (640, 650) is used in these tests as an empty spot with nothing to hover.
        Assert.Contains("cursor: Normal", run.Run("mouse 640 650", "wait 1"));
        Assert.Equal(locker.originColor.r, locker.targetRenederer.color.r, 3);

        // The label object is captured once, and its activeSelf is read after each step.
        GameObject label = GameCore.instance.touchController.OnInteractionUIHint.gameObject;
        Assert.Contains("text: 互動", run.Run(MouseOn(Named<Interactable>("Notice")), "wait 0.5"));
        Assert.True(label.activeSelf);
        run.Run("mouse 640 650", "wait 0.5");
        Assert.False(label.activeSelf);
    }

    // The object the player stands at is hinted as a hovered one is, and let go on leaving.
    [Fact]
    public void StandingAtAnObjectHintsItUntilThePlayerLeaves()
    {
        HostRun run = new HostRun("Scene13_ClassroomBuildingB");
        GameObject label = GameCore.instance.touchController.OnInteractionUIHint.gameObject;
        // The pointer is parked on the empty spot first, so the hint after 2.6 s of walking comes
        // from standing at the object and not from hovering it.
        Assert.Contains("text: 互動", run.Run("wait 3", "mouse 640 650", "hold D", "wait 2.6"));
        Assert.True(label.activeSelf);
        // Another 1.5 s walks the player past the object, and the hint must go.
        run.Run("wait 1.5", "release D");
        Assert.False(label.activeSelf);
    }

    [Fact]
    public void ClickOnAnObjectWalksThereFacesItAndRunsItsActionAndOnNothingOnlyWalks()
    {
        HostRun run = new HostRun("Scene13_ClassroomBuildingB");
        run.Run("wait 3");
        float aim = Camera.main.ScreenToWorldPoint(new Vector3(350, 650, 10)).x;
        string output = run.Run("mouse 350 650", "key mouse", "wait 3");
        Assert.Equal(aim, Player.transform.position.x, 1);
        // A click on empty ground only walks. No CheckDatas output appears, and the state stays
        // Playing.
        Assert.DoesNotContain("CheckDatas", output);
        Assert.Equal(GameStateManager.GameState.Playing, GameStateManager.CurrentState);

        output = run.Run("click Locker", "wait 3");
        Assert.Equal(-6f, Player.transform.position.x, 1);
        // The facing is read back as the animator's FacingDirection integer.
        Assert.Equal((int)MainCharacterController.FacingDirection.Up, Player.animator.GetInteger("FacingDirection"));
        Assert.Contains("text: A dented locker.", output);
    }

    // Path progress from a world x: at or beyond either end the player is put on that end.
    [Fact]
    public void LinePositionPutsThePlayerOnThePathAlsoAtAndBeyondItsEnds()
    {
        HostRun run = new HostRun("Scene13_ClassroomBuildingB");
        run.Run("wait 1");
        // Each row holds input x, expected progress and expected x. The path runs from -12 to 12,
        // so x 6 gives (6 + 12) / 24 = 75. Inputs of -20 and 20 clamp to the ends.
        foreach (float[] c in new[] { new[] { -20f, 0f, -12f }, new[] { -12f, 0f, -12f }, new[] { 6f, 75f, 6f }, new[] { 12f, 100f, 12f }, new[] { 20f, 100f, 12f } })
        {
            Player.UpdateLinePosition(new Vector3(c[0], 0, 0));
            Assert.Equal(c[1], Player.CurrentProgress, 2);
            Assert.Equal(c[2], Player.transform.position.x, 2);
        }
    }

    // A move that leaves the path at its end walks on, off the path, at the speed the player walks the path.
    [Fact]
    public void OffThePathThePlayerWalksOnAtItsPathSpeed()
    {
        HostRun run = new HostRun("Scene13_ClassroomBuildingB");
        run.Run("wait 3");
        // The player is placed at 11.5, half a unit before the path's right end at 12.
        Player.UpdateLinePosition(new Vector3(11.5f, 0f, 0f));
        bool arrived = false;
        // The false argument is passed as it stands. The callback stores the success flag that the
        // move reports.
        GameCore.instance.playerCommander.MoveToPosition(new Vector3(13.5f, -2f, 0f), success => arrived = success, false);
        run.Run("wait 0.8");
        // After 0.8 s the player is past the path end, between 12.3 and 13.1.
        Assert.InRange(Player.transform.position.x, 12.3f, 13.1f);
        run.Run("wait 1");
        Assert.True(arrived);
    }

    // A scripted walk runs while the game is Animating; the black screen's callbacks give control back and move the
    // camera's focus.
    [Fact]
    public void BlackboardWalksThePlayerThereThroughABlackScreenAndGivesControlBack()
    {
        HostRun run = new HostRun("Scene13_ClassroomBuildingB");
        run.Run("wait 3", "click Blackboard", "wait 1");
        // One second after the click, the walk already runs in the Animating state.
        Assert.Equal(GameStateManager.GameState.Animating, GameStateManager.CurrentState);
        run.Run("wait 4.8");
        Assert.Equal(7.5f, Player.transform.position.x, 1);
        // At 5.8 s the cover is fully opaque and the player controller is disabled.
        Assert.Equal(1f, GameCore.instance.blackCoverManager.BlackCover.color.a, 2);
        Assert.False(Player.enabled);
        run.Run("wait 2");
        Assert.Equal(0f, GameCore.instance.blackCoverManager.BlackCover.color.a, 2);
        Assert.Equal(GameStateManager.GameState.Playing, GameStateManager.CurrentState);
        Assert.True(Player.enabled);
        // Control is back and the camera has a target for Ray's transform.
        Assert.NotNull(Named<Com.LuisPedroFonseca.ProCamera2D.ProCamera2D>("Main Camera").GetCameraTarget(GameCore.instance.rayControl.transform));
    }

    // A cutscene's animation calls back when its clip ends, and the state it took returns.
    [Fact]
    public void PlayerAnimationCallsBackWhenItsClipEnds()
    {
        HostRun run = new HostRun("Scene14_HealthCenter");
        string output = run.Run("wait 3", "click Switch", "wait 5", "click Cabinet");
        // Output is polled in 0.1 s steps, at most 100 times, about 10 s in all, until the
        // animator reaches CheckR.
        for (int i = 0; i < 100 && Player.animator.currentStateName != "CheckR"; i++) output += run.Run("wait 0.1");
        Assert.Equal(GameStateManager.GameState.Animating, GameStateManager.CurrentState);
        Assert.Equal(3f, Player.transform.position.x, 1);
        // The dialogue line must not appear within 0.8 s of the clip starting, but must appear by
        // 1.3 s.
        Assert.DoesNotContain("text: Cabinet.beforeCheckDialogue", output + run.Run("wait 0.8"));
        Assert.Contains("text: Cabinet.beforeCheckDialogue", run.Run("wait 0.5"));
    }

    // An animation started while another's end is pending ends with its own clip, and the state from before both returns.
    [Fact]
    public void AnAnimationStartedOverAnotherEndsWithItsOwnClipAndGivesControlBack()
    {
        HostRun run = new HostRun("Scene14_HealthCenter");
        run.Run("wait 3");
        int done = 0;
        GameCore.instance.playerCommander.PlayerPlayAnimation("CheckR", () => done = 1);
        run.Run("wait 0.6");
        GameCore.instance.playerCommander.PlayerPlayAnimation("CheckU", () => done = 2);
        run.Run("wait 0.6");
        // At 1.2 s neither callback has run. The first one never sets done, and the second sets 2
        // by 1.8 s.
        Assert.Equal(0, done);
        run.Run("wait 0.6");
        Assert.Equal(2, done);
        Assert.Equal(GameStateManager.GameState.Playing, GameStateManager.CurrentState);
    }

    // Player and Ray standing closer than asked step apart to that distance; farther apart, they only turn.
    [Fact]
    public void PlayerAndRayKeepTheirDistanceToTalk()
    {
        HostRun run = new HostRun("Scene13_ClassroomBuildingB");
        run.Run("wait 3");
        RayController ray = GameCore.instance.rayControl;
        // Ray is put at x -1 so that the pair starts closer than 3.
        ray.UpdateLinePosition(new Vector3(-1f, -2f, 0f));
        int done = 0;
        GameCore.instance.playerCommander.ForcePlayerAndRayMinDistance(3f, () => done++);
        run.Run("wait 3");
        Assert.Equal(1, done);
        // The pair ends at 1 and -2, exactly 3 apart, with the player facing left toward Ray.
        Assert.Equal(1f, Player.transform.position.x, 1);
        Assert.Equal(-2f, ray.transform.position.x, 1);
        Assert.Equal(MainCharacterController.MoveState.FaceLeft, Player.CurrentState);

        // They are already 3 apart, more than 2, so the player stays at 1 and the callback still
        // runs.
        GameCore.instance.playerCommander.ForcePlayerAndRayMinDistance(2f, () => done++);
        run.Run("wait 1");
        Assert.Equal(2, done);
        Assert.Equal(1f, Player.transform.position.x, 1);
    }

    [Fact]
    public void CameraFollowsTheWalkWithinThePathsEndsAndZoomsOnEntry()
    {
        HostRun run = new HostRun("Scene13_ClassroomBuildingB");
        run.Run("wait 3", "hold D", "wait 2", "release D");
        // A precision of 0 means the camera only has to match the player's x after rounding to
        // whole units.
        Assert.Equal(Player.transform.position.x, Camera.main.transform.position.x, 0);
        run.Run("hold D", "wait 7", "release D", "wait 1");
        // An orthographic size of 5 at 16:9 gives a half-width of 5 × 16 / 9 ≈ 8.89. With the
        // right bound at 14, the camera stops at about 5.11.
        Assert.Equal(14f - 5f * 16f / 9f, Camera.main.transform.position.x, 2);
        run.Run("click HealthCenterTeleport", "wait 4");
        Assert.Equal("Scene14_HealthCenter", Application.loadedLevelName);
        // The new scene starts zoomed in at size 4. Walking in for 1.5 s and waiting 4 s brings it
        // to 5.
        Assert.Equal(4f, Camera.main.orthographicSize, 2);
        run.Run("hold D", "wait 1.5", "release D", "wait 4");
        Assert.Equal(5f, Camera.main.orthographicSize, 1);
    }

    // Screens taller than 16:9 are letterboxed; an engaged monster brings the camera's noise, the last one leaving
    // takes it away.
    [Fact]
    public void CameraLetterboxesTallScreensAndPanicsWhileAMonsterIsEngaged()
    {
        // A 960-pixel height is taller than 16:9. The finally block puts back 720 for later tests.
        Screen.height = 960;
        try
        {
            HostRun run = new HostRun("Scene14_HealthCenter");
            run.Run("wait 3");
            // The viewport keeps a band 0.75 of the height tall, which is 720 of 960 pixels,
            // centered with 0.125 on each side.
            Assert.Equal(0.125f, Camera.main.rect.yMin, 3);
            Assert.Equal(0.875f, Camera.main.rect.yMax, 3);
            MainCameraScript cam = GameCore.instance.mainCameraControl;
            Transform monster = new GameObject("Monster").transform;
            cam.Engage(monster);
            run.Run("wait 1");
            Assert.True(cam.noise.enabled);
            // While engaged, the noise runs at MainCameraScript.ResultValue.
            Assert.Equal(MainCameraScript.ResultValue, cam.noise.Value, 2);
            // Disengaging the only engaged transform switches the noise off.
            cam.DisEngage(monster);
            run.Run("wait 1");
            Assert.False(cam.noise.enabled);
        }
        finally
        {
            Screen.height = 720;
        }
    }
}
