/*
 * These tests check what threatens the player: holding breath and its meter, tint and blur,
 * monster blows with stun, hit cover and HP, death and respawn at the last save or through the
 * death world, the kill zone, putting things down, and the Escape quit dialog. Blow calls
 * Player.Hit with the player's own transform, as a monster's blow does, so hits land without a
 * monster being placed. Scenes are driven by HostRun scripts and results are read off
 * GameCore.instance.
 */
using UnityEngine;
using Xunit;

[Collection("engine")]
public class HazardsTests
{
    static MainCharacterController Player { get { return GameCore.instance.mainCharacterController; } }

    // What a monster's blow does (LittleCanMonsterController.CheckHitBox).
    static void Blow(float damage) { Player.Hit(Player.transform, damage); }

    [Fact]
    public void HoldingBreathDrainsTheMeterDarkensAndBlursThenLettingGoRefills()
    {
        HostRun run = new HostRun("Scene14_HealthCenter");
        run.Run("wait 3");
        // The tutorial hint is kept so the test can check that holding breath hides it.
        SpriteRenderer hint = GameCore.instance.tutorialManager.sr;
        Assert.True(hint.enabled);
        // mouse1 starts holding breath. If the drain starts at once, a meter from 100 ending
        // between 25 and 35 after ten seconds means 6.5 to 7.5 per second.
        run.Run("key mouse1", "wait 10");
        Assert.InRange(Player.BreathValue, 25f, 35f);
        // The sprite's red channel at 0.8 to two decimals shows it darkened, and the blur radius
        // goes above 10.
        Assert.Equal(0.8f, Player.UserSprite.color.r, 2);
        Assert.True(GameCore.instance.mainCameraControl.blurMovie.Radius > 10f);
        Assert.False(hint.enabled);
        // A second mouse1 lets go: within a second the meter is back to exactly 100 and the tint
        // and blur are undone.
        run.Run("key mouse1", "wait 1");
        Assert.Equal(100f, Player.BreathValue);
        Assert.Equal(1f, Player.UserSprite.color.r, 2);
        Assert.Equal(0f, GameCore.instance.mainCameraControl.blurMovie.Radius);
    }

    [Fact]
    public void BreathIsHeldOnlyWhereTheSceneAllowsNotWhenAMonsterGivesChaseAndLetGoWhenSpent()
    {
        HostRun run = new HostRun("Scene13_ClassroomBuildingB");
        // Scene13 does not allow holding breath, so mouse1 there changes nothing.
        run.Run("wait 3", "key mouse1", "wait 1");
        Assert.False(Player.holdBreath);
        run = new HostRun("Scene14_HealthCenter");
        run.Run("wait 3");
        // Engaging the camera on the player marks a chase, and while engaged mouse1 is refused.
        GameCore.instance.mainCameraControl.Engage(Player.transform);
        run.Run("key mouse1");
        Assert.False(Player.holdBreath);
        GameCore.instance.mainCameraControl.DisEngage(Player.transform);
        // At the 6.5 to 7.5 per second seen above, 15 seconds drain 97 to 112, enough to spend the
        // meter, so the player has let go by itself and the tint is back to 1.
        run.Run("key mouse1", "wait 15");
        Assert.False(Player.holdBreath);
        Assert.Equal(1f, Player.UserSprite.color.r, 2);
    }

    [Fact]
    public void HitsTakeHpThatComesBackAndTheLastRespawnsAtTheLastSave()
    {
        HostRun run = new HostRun("Scene14_HealthCenter");
        // The short walk right moves the player off the start point before saving, so the respawn
        // check below can tell the saved x from the scene's start.
        run.Run("wait 3", "hold D", "wait 0.5", "release D");
        GameCore.instance.SaveGame();
        float saved = Player.transform.position.x;
        Blow(35);
        run.Run("wait 0.2");
        // Checked 0.2 s after the blow, while the stun and the hit cover are still on.
        Assert.True(Player.stunned);
        Assert.True(GameCore.instance.hitNotificationManager.hitCover.color.a > 0.5f);
        run.Run("wait 2");
        Assert.False(Player.stunned);
        Assert.Equal(0f, GameCore.instance.hitNotificationManager.hitCover.color.a);
        // 100 - 35 = 65, so HP between 70 and 80 two seconds later means some has come back.
        Assert.InRange(Player.HP, 70f, 80f);
        Blow(35);
        run.Run("wait 0.1");
        Blow(35);
        run.Run("wait 1");
        // Two more blows 0.1 s apart must not kill, and a second later the cover is clear again.
        Assert.True(Player.IsAlive);
        Assert.Equal(0f, GameCore.instance.hitNotificationManager.hitCover.color.a);
        Blow(35);
        string output = run.Run("wait 4");
        // The fourth blow kills: within four seconds the scene reloads at the saved x to two
        // decimals, with full HP and the music line that state reports.
        Assert.Contains("scene loaded: Scene14_HealthCenter", output);
        Assert.Equal(saved, Player.transform.position.x, 2);
        Assert.Equal(100f, Player.HP);
        Assert.Contains("music: music13 1", run.Run("state"));
    }

    [Fact]
    public void TheFirstDeathWhereTheSceneSaysGoesToTheDeathWorldWhoseRespawnLeadsToTheLastSave()
    {
        HostRun run = new HostRun("Scene14_HealthCenter");
        run.Run("wait 3");
        GameCore.instance.SaveGame();
        GameCore.instance.EnterDeathWorld.Value = true; // as A1_S17_Ghost_Chase_Logic does on the scene's first visit
        // From full HP a blow of 100 kills outright.
        Blow(100);
        run.Run("wait 4");
        Assert.Equal(Scenes.DeathWorld, Application.loadedLevelName);
        // Entering the death world clears the flag, so the next death goes straight to the last
        // save, as the end of the test checks.
        Assert.False(GameCore.instance.EnterDeathWorld.Value);
        // Respawn, then the player, are clicked to leave the death world; the output must show the
        // respawn text and Scene14 loading.
        string output = run.Run("click Respawn", "wait 16", "click Player", "wait 4");
        Assert.Contains("text: RespawnText.Dialogues", output);
        Assert.Contains("scene loaded: Scene14_HealthCenter", output);
        Blow(100);
        // With the flag now false, the second death reloads Scene14 directly.
        Assert.Contains("scene loaded: Scene14_HealthCenter", run.Run("wait 4"));
    }

    [Fact]
    public void TheKillZoneKillsOnEntryAndPlacesThePlayerByItsSceneData()
    {
        HostRun run = new HostRun("Scene14_HealthCenter");
        // Two seconds walking right reach the kill zone. The reload places the player at x -3
        // facing right, as the zone's scene data gives.
        string output = run.Run("wait 3", "hold D", "wait 2", "release D", "wait 4");
        Assert.Contains("scene loaded: Scene14_HealthCenter", output);
        Assert.Equal(-3f, Player.transform.position.x, 2);
        Assert.True(Player.isFaceRight());
    }

    [Fact]
    public void APutWaitsForItsClipAndAnInterruptReportsFailure()
    {
        HostRun run = new HostRun("Scene14_HealthCenter");
        run.Run("wait 3");
        bool? put = null;
        GameCore.instance.playerCommander.TryToPutStuff(done => put = done);
        run.Run("wait 0.3");
        // put stays null until the callback runs: still unset at 0.3 s and true by 0.7 s, so the
        // clip ends between those times.
        Assert.Null(put);
        run.Run("wait 0.4");
        Assert.True(put);
        GameCore.instance.playerCommander.TryToPutStuff(done => put = done);
        GameCore.instance.playerCommander.CancelMission();
        // The second put, cancelled at once, must report false with no wait at all, since the
        // assert comes right after the cancel.
        Assert.False(put);
    }

    [Fact]
    public void EscOpensTheQuitDialogEscClosesItAndExitGoesBackToTheTitle()
    {
        HostRun run = new HostRun("Scene13_ClassroomBuildingB");
        // The dialog's canvas group is taken first, so its alpha and active state can be checked
        // as it opens and closes.
        CanvasGroup panel = HostRun.Find<ExitManager>().enGroup;
        run.Run("wait 3", "key Escape", "wait 1");
        Assert.Equal(GameStateManager.GameState.SystemExit, GameStateManager.CurrentState);
        // A fully opaque panel together with SystemExit shows the dialog fully open.
        Assert.Equal(1f, panel.alpha);
        run.Run("key Escape", "wait 1");
        Assert.Equal(GameStateManager.GameState.Playing, GameStateManager.CurrentState);
        // A second Escape closes it: play goes back to Playing and the panel's object is
        // deactivated.
        Assert.False(panel.gameObject.activeSelf);
        Assert.Contains("scene loaded: MainMenu", run.Run("key Escape", "wait 1", "click Exit", "wait 3"));
    }

    [Fact]
    public void TheQuitDialogsButtonsWorkOnlyOnceItIsOpen()
    {
        HostRun run = new HostRun("Scene13_ClassroomBuildingB");
        // Exit clicked before Escape does nothing. The Cancel right after Escape, with no wait,
        // must be ignored too, because the dialog is still SystemExit afterwards.
        string output = run.Run("wait 3", "click Exit", "key Escape", "click Cancel", "wait 1");
        Assert.Equal(GameStateManager.GameState.SystemExit, GameStateManager.CurrentState);
        // One second later the dialog has opened and Cancel works.
        run.Run("click Cancel", "wait 1");
        Assert.Equal(GameStateManager.GameState.Playing, GameStateManager.CurrentState);
        // output covers the early Exit click, and no MainMenu load in it shows that the click did
        // nothing.
        Assert.DoesNotContain("scene loaded: MainMenu", output);
    }
}
