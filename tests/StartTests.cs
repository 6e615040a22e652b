/*
 * Covers the boot splash, the main menu buttons, the title fades, the news hint and the first
 * seconds of a game scene. Each test drives HostRun and checks logged lines or component state.
 * Save folders can be shared between runs, so a menu run can continue a game that an earlier run
 * saved.
 */
using System.Linq;
using UnityEngine;
using Xunit;

[Collection("engine")]
public class StartTests
{
    [Fact]
    public void BootSplashShowsTheWarningsAfterTheMovieThenTheTitle()
    {
        HostRun run = new HostRun(Scenes.Boot);
        LogoWarningLogic logo = HostRun.Find<LogoWarningLogic>();
        // At 5 s the splash still shows the logo, at 8 s it shows the warnings, and within the
        // next 10 s the main menu loads.
        run.Run("wait 5");
        Assert.Equal(LogoWarningLogic.LogoState.logo, logo.logoState);
        run.Run("wait 3");
        Assert.Equal(LogoWarningLogic.LogoState.warning, logo.logoState);
        Assert.Contains("scene loaded: MainMenu", run.Run("wait 10"));
    }

    [Fact]
    public void ClickDuringTheLogoSkipsToTheWarnings()
    {
        HostRun run = new HostRun(Scenes.Boot);
        LogoWarningLogic logo = HostRun.Find<LogoWarningLogic>();
        // A click at 1 s jumps straight to the warnings within 2 s, well before the 8 s reached
        // without a click.
        run.Run("wait 1", "click LogoWarning", "wait 2");
        Assert.Equal(LogoWarningLogic.LogoState.warning, logo.logoState);
    }

    [Fact]
    public void NewGameClearsTheSaveAndEntersTheFirstScene()
    {
        HostRun run = new HostRun("MainMenu");
        // Saves a stale value first, so the test can see that New Game removes both the file and
        // the record entry.
        new SavableBoolean { id = "old", IsGlobal = true }.Value = true;
        VariableManager.SaveState("save.json");
        string output = run.Run("wait 4", "click Start", "wait 5");
        Assert.Contains("sound: startGameSrc", output);
        Assert.Contains("scene loaded: Scene0_Classroom", output);
        // SaveFolder is the run's persistent data folder, where SaveState wrote "save.json".
        Assert.False(System.IO.File.Exists(run.SaveFolder + "/save.json"));
        Assert.False(VariableManager.JsonRecord.HasField("boolean_old"));
    }

    [Fact]
    public void ClickDuringTheOpeningLockDoesNothing()
    {
        HostRun run = new HostRun("MainMenu");
        // A click at 1 s falls inside the opening lock, so even 6 s later the first scene has not
        // loaded.
        string output = run.Run("wait 1", "click Start", "wait 6");
        Assert.DoesNotContain("scene loaded: Scene0_Classroom", output);
    }

    // A title fades in its own canvas group, whether the field is left empty or names another group.
    [Fact]
    public void ATitleFadesInItsOwnCanvasGroup()
    {
        HostRun run = new HostRun("MainMenu");
        CanvasGroup other = new GameObject("Other").AddComponent<CanvasGroup>();
        CanvasGroup[] titles = { new GameObject("Title1").AddComponent<CanvasGroup>(), new GameObject("Title2").AddComponent<CanvasGroup>() };
        titles[0].gameObject.AddComponent<TitleCanvasFade>();
        // The second title's field names another group, yet it still fades its own group. The
        // other group keeps its alpha of 1.
        titles[1].gameObject.AddComponent<TitleCanvasFade>().canvasGroup = other;
        run.Run("wait 0.5");
        Assert.All(titles, t => Assert.Equal(0f, t.alpha));
        Assert.Equal(1f, other.alpha);
        run.Run("wait 3");
        Assert.All(titles, t => Assert.Equal(1f, t.alpha));
    }

    [Fact]
    public void ContinueLoadsTheSavedSceneAtTheSavedPosition()
    {
        HostRun game = new HostRun("Scene1_WeiClassroom");
        game.Run("wait 12");
        GameCore.instance.mainCharacterController.transform.position = new Vector3(3, -2, 0);
        GameCore.instance.SaveGame();

        // The menu run uses the game run's save folder, so Continue reads the save just written.
        HostRun menu = new HostRun("MainMenu", game.SaveFolder);
        string output = menu.Run("wait 4", "click Continue", "wait 6");
        Assert.Contains("scene loaded: Scene1_WeiClassroom", output);
        // The tolerance is two decimal places, so the restored x must round to 3.00.
        Assert.Equal(3f, GameCore.instance.mainCharacterController.transform.position.x, 2);
    }

    [Fact]
    public void ExitFadesThenQuitsAndQuitQuitsAtOnce()
    {
        HostRun run = new HostRun("MainMenu");
        run.Run("wait 4", "click Exit", "wait 1");
        // Exit fades first, so 1 s after the click no quit has been requested yet. By 4 s it has.
        // Quit requests at once.
        Assert.False(EngineHost.QuitRequested);
        run.Run("wait 3");
        Assert.True(EngineHost.QuitRequested);

        run = new HostRun("MainMenu");
        run.Run("wait 4", "click Quit");
        Assert.True(EngineHost.QuitRequested);
    }

    [Fact]
    public void NewsHintShowsOnTheTitleUntilClickedAndStaysGoneOnReturn()
    {
        HostRun run = new HostRun("MainMenu");
        NEWSHint hint = HostRun.Find<NEWSHint>();
        run.Run("wait 1");
        Assert.False(hint.sr.enabled);
        run.Run("wait 3");
        Assert.True(hint.sr.enabled);
        // Setting the savable has the same effect as clicking the news. The hint hides within 0.1
        // s and stays hidden after the menu reloads, because the flag is kept in the record.
        hint.ClickNEWS.Value = true;
        run.Run("wait 0.1");
        Assert.False(hint.sr.enabled);
        run.Run("load MainMenu", "wait 4");
        Assert.False(HostRun.Find<NEWSHint>().sr.enabled);
    }

    [Fact]
    public void GameSceneKeepsOneCoreFadesInAndPlaysFromTheSceneData()
    {
        HostRun run = new HostRun("Scene1_WeiClassroom");
        BlackCoverManager cover = GameCore.instance.blackCoverManager;
        run.Run("wait 0.5");
        // At 0.5 s the black cover is still fully opaque.
        Assert.Equal(1f, cover.BlackCover.color.a);
        run.Run("wait 6", "key mouse", "wait 8", "load Scene1_WeiClassroom", "wait 3");
        // Reloading the scene must leave a single GameCore, with the cover faded out, the game in
        // play and the player at x = 0 from the scene data.
        Assert.Single(Object.FindObjectsOfType<GameCore>());
        Assert.Equal(0f, cover.BlackCover.color.a);
        Assert.Equal(GameStateManager.GameState.Playing, GameStateManager.CurrentState);
        Assert.Equal(0f, GameCore.instance.mainCharacterController.transform.position.x, 2);
    }
}
