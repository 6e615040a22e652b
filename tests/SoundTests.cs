/*
 * Drives whole scenes through HostRun, using commands such as wait, hold, release, click, key,
 * drag, load and state. Each test then checks the log lines the run returns ("sound:",
 * "snapshot:", "scene loaded:", "text:") as well as the live audio and monster state. The Player,
 * Audio, Monster and Grandma properties look up their object on every access, so after a test
 * builds a new HostRun they reach the new scene's objects. Breath holding is checked by reading
 * the mixer's "MainSFXVol" float in dB. Several tests restart a scene part way through by building
 * another HostRun.
 */
using System.Linq;
using UnityEngine;
using Xunit;

[Collection("engine")]
public class SoundTests
{
    /// <summary>
    /// Goes through GameCore.instance on every read, so it always returns the current core's player
    /// rather than one cached from an earlier run.
    /// </summary>
    static MainCharacterController Player { get { return GameCore.instance.mainCharacterController; } }
    static GameAudio Audio { get { return GameCore.instance.GameAudio; } }

    [Fact]
    public void TheMonsterChasesABreathingPlayerHitsAndKills()
    {
        HostRun run = new HostRun("A1_S3");
        string output = run.Run("wait 3");
        // Saves once the scene has settled, so that after the death below the respawn reloads
        // A1_S3.
        GameCore.instance.SaveGame();
        // The output accumulates across runs, so the later regex can check order across the death
        // and the respawn.
        output += run.Run("hold D", "wait 2.5", "release D", "wait 6");
        Assert.Contains("sound: gasp", output);
        Assert.Contains("sound: breathing", output);
        Assert.Contains("sound: ghostChase", output);
        Assert.Contains("sound: hit", output);
        Assert.Contains("sound: heartbeat", output);
        Assert.Contains("sound: death", output);
        // "state" prints the current music and ambience with their volumes, and the regex below
        // matches that after the respawn snapshot.
        output += run.Run("wait 5", "state");
        // The respawn keeps the music and ambience a death's fade-out would stop.
        Assert.Matches("scene loaded: A1_S3[\\s\\S]*snapshot: A1_S3[\\s\\S]*music: lowTension 1\\s+ambience: corridorWind 1", output);
    }

    [Fact]
    public void ADoorArrivalFiresItsTriggerAfterTheDoorAndAPlainLoadSnapsAtOnce()
    {
        HostRun run = new HostRun("Scene13_ClassroomBuildingB");
        string output = run.Run("wait 3");
        Assert.Contains("snapshot: Scene13_ClassroomBuildingB", output);
        Assert.Contains("sound: music13", output);
        Assert.Contains("sound: wind", output);
        // Clicking the door logs the door sound before the load, then the arrival sound, then the
        // snapshot. The old scene's wind must not start again.
        output = run.Run("click HealthCenterTeleport", "wait 12");
        Assert.Matches("sound: doorSound[\\s\\S]*scene loaded: Scene14_HealthCenter[\\s\\S]*sound: mainDoor\\s+snapshot: Scene14_HealthCenter", output);
        Assert.DoesNotContain("sound: wind", output);
        // A fresh savable with the same id writes the shared record, so the scene objects see the
        // flag as set.
        new SavableBoolean { id = "BandageGot", IsGlobal = true }.Value = true;
        output = run.Run("click ToClassroomBuildingB", "wait 12");
        // On the way back, the arrival sound comes straight before the snapshot, and the
        // persistent ambient music ends up stopped.
        Assert.Matches("sound: healthDoor\\s+snapshot: Scene13_ClassroomBuildingB", output);
        Assert.False(Audio.PresistAmbMusic.isPlaying);
        // A plain load straight into the health centre snaps to its mixer snapshot at once and
        // plays no door arrival sound.
        output = new HostRun("Scene14_HealthCenter").Run("wait 1");
        Assert.DoesNotContain("mainDoor", output);
        Assert.Contains("snapshot: Scene14_HealthCenter", output);
    }

    [Fact]
    public void StepsSoundByFloorAndHeldBreathLowersTheSfxBusWithABuzzBelow40()
    {
        HostRun run = new HostRun("Scene13_ClassroomBuildingB");
        int raySteps = 0;
        // Counts only clip starts on sources that carry a RayController, which shows that Ray's
        // own steps play and not just the player's.
        System.Action<AudioSource, AudioClip> ray = (source, clip) => { if (source.GetComponent<RayController>() != null) raySteps++; };
        AudioSource.Started += ray;
        string output = run.Run("wait 6", "hold D", "wait 2", "release D");
        // AudioSource.Started is static, so the handler is removed here; otherwise it would keep
        // counting during later tests.
        AudioSource.Started -= ray;
        Assert.True(raySteps > 0);
        Assert.Contains("sound: Stone step", output);
        output = run.Run("hold D", "wait 2.5", "release D");
        Assert.Contains("Change Material to Wood", output);
        // Searches only the text after the material change, so the wood step must come after the
        // switch.
        Assert.Contains("sound: Wood step", output.Substring(output.IndexOf("Change Material")));
        run = new HostRun("Scene14_HealthCenter");
        // The first mouse1 press holds the breath. After 6 s the SFX bus must be below -10 dB, and
        // after a further 4 s the buzz is heard. The second press releases the breath and the bus
        // returns to 0 dB.
        run.Run("wait 3", "key mouse1", "wait 6");
        float bus;
        Audio.mainMixer.GetFloat("MainSFXVol", out bus);
        Assert.True(bus < -10f);
        Assert.Contains("sound: buzz", run.Run("wait 4"));
        run.Run("key mouse1", "wait 1");
        Audio.mainMixer.GetFloat("MainSFXVol", out bus);
        Assert.Equal(0f, bus);
    }

    // J35: the breath held, the SFX bus follows the core's curve (the catalogue's runs straight from -80 dB at no breath to 0 dB at 70).
    [Fact]
    public void HeldBreathsSfxBusFollowsTheCurve()
    {
        HostRun run = new HostRun("Scene14_HealthCenter");
        run.Run("wait 3", "key mouse1");
        float bus;
        // Samples twice as the breath runs down, at 9 s and at 13 s after the hold, so the bus
        // must track the curve and not sit at one value.
        foreach (string wait in new[] { "wait 6", "wait 4" })
        {
            run.Run(wait);
            Audio.mainMixer.GetFloat("MainSFXVol", out bus);
            // The expected dB is worked from the player's current breath. For example, a
            // BreathValue of 35 gives -80 + 80 * 35 / 70 = -40 dB. The tolerance is 1 dB.
            Assert.Equal(-80f + 80f * Player.BreathValue / 70f, bus, 1f);
        }
    }

    /// <summary>
    /// Searched afresh on each access, because tests replace the scene with new HostRun instances.
    /// </summary>
    static LittleCanMonsterController Monster { get { return HostRun.Find<LittleCanMonsterController>(); } }
    static GG_01_grandmaLogic Grandma { get { return HostRun.Find<GG_01_grandmaLogic>(); } }

    [Fact]
    public void HeldBreathLetsTheMonsterPassAChaseIsOutrunAndTheGatePuzzleFreezesIt()
    {
        HostRun run = new HostRun("A1_S3");
        // Holding the breath at 2 s and then walking right for 6 s lets the monster pass. It ends
        // up more than 1 unit left of the player and no chase sound plays.
        string output = run.Run("wait 2", "key mouse1", "hold D", "wait 6", "release D");
        Assert.True(Player.holdBreath);
        Assert.True(Monster.transform.position.x < Player.transform.position.x - 1f);
        Assert.DoesNotContain("ghostChase", output);
        run = new HostRun("A1_S3");
        // At 2.8 s the press comes too late. The chase has started and the breath stays unheld.
        output = run.Run("wait 2.8", "key mouse1");
        Assert.Contains("sound: ghostChase", output);
        Assert.False(Player.holdBreath);
        // Running left for 3.5 s outruns the monster. The engage count drops to 0 and the
        // persistent BGM is faded to volume 0.
        output = run.Run("hold A", "wait 3.5", "release A", "wait 2");
        Assert.Contains("Monster disengaged! Monsters engage = 0", output);
        Assert.Equal(0f, Audio.PresistBGM.volume);
        run = new HostRun("A1_S3");
        // While the gate puzzle is open the monster's x stays fixed for 5 s. Escape closes the
        // puzzle and the monster moves again.
        run.Run("wait 2", "click StairGate", "wait 4");
        float x = Monster.transform.position.x;
        run.Run("wait 5");
        Assert.Equal(x, Monster.transform.position.x);
        run.Run("key escape", "wait 2");
        Assert.NotEqual(x, Monster.transform.position.x);
    }

    // An attack mutes the chase's loop; the player out of reach, the chase is heard again.
    [Fact]
    public void AfterAnAttackTheChaseIsHeardAgain()
    {
        HostRun run = new HostRun("A1_S3");
        run.Run("wait 3", "hold D");
        // Polls in 0.1 s steps, at most 30 times (3 s), until the attack animation plays, so the
        // test does not hang on exact timing.
        for (int i = 0; i < 30 && Monster.MyAnimationState != "LittleCan_atk"; i++) run.Run("wait 0.1");
        run.Run("release D");
        // Moves the player 4 units further right, out of the monster's reach, so it goes back to
        // running.
        Player.UpdateLinePosition(Player.transform.position + new Vector3(4f, 0f, 0f));
        run.Run("wait 0.5");
        Assert.Equal("run", Monster.MyAnimationState);
        // The chase loop must be playing again on one of the monster's sources at a volume of
        // exactly 1.
        Assert.Contains(Monster.GetComponents<AudioSource>(), s => s.isPlaying && s.clip != null && s.clip.name == "ghostChase" && s.volume == 1f);
    }

    // Grass stuns a chasing monster: the chase is called off (the camera's panic and the tension music with it), and a
    // stunned monster starts none, though the player is in sight.
    [Fact]
    public void GrassCallsOffAChaseAndAStunnedMonsterStartsNone()
    {
        HostRun run = new HostRun("A1_S3");
        // Puts the Grass item from the full catalogue straight into the inventory, so it can be
        // dragged out.
        GameCore.instance.itemManager.myItems.Add(GameCore.instance.itemManager.allItems.First(i => i.name == "Grass"));
        // Dropping the grass at x = -9 also starts a chase, which is checked next.
        run.Run("wait 3", "drag Grass -9", "wait 0.5");
        Assert.Equal(LittleCanMonsterController.MonsterState.Chase, Monster.currentState);
        Vector3 grass = HostRun.Find<AiGrass>().transform.position;
        // The monster is placed 0.1 units right of the grass and the player 2 units right of that.
        // The stunned monster therefore has the player in sight and still must not start a new
        // chase.
        Monster.transform.position = grass + new Vector3(0.1f, 0f, 0f);
        Player.UpdateLinePosition(grass + new Vector3(2f, 0f, 0f));
        string output = run.Run("wait 1");
        Assert.Equal(LittleCanMonsterController.MonsterState.Stun, Monster.currentState);
        Assert.False(GameCore.instance.mainCameraControl.MonsterEngaged);
        Assert.DoesNotContain("sound: gasp", output);
    }

    // Walks right (the hill is walked, not run) until the grandma starts murmuring, then stops.
    static string WalkToTheGrandma(HostRun run)
    {
        string output = run.Run("hold D");
        // Steps at most 100 times at 0.1 s (10 s) and stops as soon as a murmur line appears. The
        // caller therefore gets the first line's text, and the walk stays short.
        for (int i = 0; i < 100 && !output.Contains("Grandma.Murmurs"); i++) output += run.Run("wait 0.1");
        return output + run.Run("release D");
    }

    [Fact]
    public void DeathByHitsLeadsToTheHillWhereTheGrandmaMurmursAndTheRiceComesAndGoes()
    {
        HostRun run = new HostRun("A1_S3");
        run.Run("wait 3");
        GameCore.instance.SaveGame();
        // With this flag set, the next death leads to the hill scene within the 10 s wait.
        GameCore.instance.EnterDeathWorld.Value = true;
        string output = run.Run("wait 10");
        Assert.Contains("scene loaded: GG_S1_hill", output);
        Assert.Contains("sound: hillMusic", output);
        Assert.Contains("sound: hillWind", output);
        float bus;
        Audio.mainMixer.GetFloat("MainSFXVol", out bus);
        Assert.Equal(0f, bus);
        // The grandma may start either picking or walking. Both cases are accepted, and the later
        // assertions use `picking` to expect the pick sound and the missing-clip message only when
        // she was picking.
        bool picking = Grandma.actingType == GG_01_grandmaLogic.GrandmaActingType.picking_stop;
        if (picking)
            Assert.Equal("Grandma_pickLoopR", Grandma.grandmaAnimator.currentStateName);
        else
            Assert.True(Grandma.grandmaOB.transform.position.x < 7f);
        output = WalkToTheGrandma(run) + run.Run("wait 6");
        Assert.Equal(picking, output.Contains("sound: grandmaPick"));
        Assert.Contains("text: Grandma.Murmurs0.1", output);
        Assert.DoesNotContain("Murmurs1", output);
        // Empties the AudioAnimation's sound, so a picking grandma logs the missing-clip message
        // instead of playing a sound.
        HostRun.Find<AudioAnimation>().sound = null;
        output = run.Run("click Rice", "wait 12", "click ToGG_S0", "wait 8");
        Assert.Equal(picking, output.Contains("No clip for animation audio!"));
        Assert.Contains("items: Rice", output);
        Assert.Contains("scene loaded: GG_S0", output);
        Assert.False(HostRun.Find<GG_S0_RiceLogic>().riceOb.activeSelf);
        // Drops the rice 1 unit right of the player. The x is written with the invariant culture,
        // so the command always uses a decimal point.
        run.Run("drag Rice " + (Player.transform.position.x + 1f).ToString(System.Globalization.CultureInfo.InvariantCulture), "wait 1");
        Assert.Empty(GameCore.instance.itemManager.myItems);
        // After leaving for the hill and coming back, the rice shows in the cave again and can be
        // picked up once more.
        run.Run("click ToHill", "wait 6", "click ToGG_S0", "wait 6");
        Assert.True(HostRun.Find<GG_S0_RiceLogic>().riceOb.activeSelf);
        Assert.Contains("items: Rice", run.Run("click Rice", "wait 6"));
    }

    [Fact]
    public void WithNoDeathFirstTheGrandmaMurmursListOneOnlyWhenNearThenListZeroEightSecondsAfter()
    {
        // Enters the death world directly, with no death before it, so the grandma must use her
        // first murmur list.
        HostRun run = new HostRun(Scenes.DeathWorld);
        Assert.DoesNotContain("Murmurs", run.Run("wait 3"));
        Assert.Contains("text: Grandma.Murmurs1.0", WalkToTheGrandma(run));
        // Her second line appears between 2.8 s and 3.2 s after the first.
        Assert.DoesNotContain("Murmurs1.1", run.Run("wait 2.8"));
        Assert.Contains("text: Grandma.Murmurs1.1", run.Run("wait 0.4"));
        // The zero list stays silent for the next 10.2 s and appears within the following second.
        Assert.DoesNotContain("Murmurs0", run.Run("wait 10.2"));
        Assert.Contains("text: Grandma.Murmurs0.0", run.Run("wait 1"));
    }

    // A murmur cancelled during its first line shows no later line, and its end starts no next talk.
    [Fact]
    public void ACancelledMurmurShowsNoMoreLines()
    {
        HostRun run = new HostRun(Scenes.DeathWorld);
        run.Run("wait 3");
        Assert.Contains("text: Grandma.Murmurs1.0", WalkToTheGrandma(run));
        // Cancels while the first line is still showing. For 15 s no further line appears and no
        // next talk starts.
        Grandma.murmurController.Cancel();
        Assert.DoesNotContain("Murmurs", run.Run("wait 15"));
    }

    [Fact]
    public void AnArrivalKeepsTheSameMusicCrossfadesOtherAmbienceAndRestoresAMutedSfxBusAndAStopCancelsAPendingStart()
    {
        HostRun run = new HostRun(Scenes.DeathWorld);
        run.Run("wait 3");
        // Mutes the SFX bus before leaving, so the arrival has to put it back to 0 dB.
        Audio.mainMixer.SetFloat("MainSFXVol", -80f);
        string output = run.Run("click ToGG_S0", "wait 12");
        Assert.Contains("scene loaded: GG_S0", output);
        float bus;
        Audio.mainMixer.GetFloat("MainSFXVol", out bus);
        Assert.Equal(0f, bus);
        // The next scene shares the hill music, so it is not started again. It keeps playing at
        // volume 1 with no new sound line, while the ambience switches to cave wind.
        Assert.DoesNotContain("sound: hillMusic", output);
        Assert.Equal("hillMusic", Audio.PresistAmbMusic.clip.name);
        Assert.Equal(1f, Audio.PresistAmbMusic.volume);
        Assert.Contains("sound: caveWind", output);
        Assert.Equal("caveWind", Audio.PresistAmbEnvir.clip.name);
        Audio.playBGM(Audio.PresistAmbMusic.clip, 1f);
        // A stop right after a play cancels the pending start. After 2 s nothing is playing, and
        // no message about a missing BGM is logged.
        Audio.stopBGM();
        output = run.Run("wait 2");
        Assert.DoesNotContain("No active BGM", output);
        Assert.False(Audio.PresistBGM.isPlaying);
        // A fading stop cancels it too; a play cancels a stop still waiting; a fade's end is told to its caller.
        Audio.playBGM(Audio.PresistAmbMusic.clip, 1f);
        Audio.stopBGM(0f, true, 0.5f);
        run.Run("wait 2");
        Assert.False(Audio.PresistBGM.isPlaying);
        // A play issued after a delayed stop cancels that stop, so 2 s later the BGM is still
        // playing.
        Audio.playBGM(Audio.PresistAmbMusic.clip);
        Audio.stopBGM(1f);
        Audio.playBGM(Audio.PresistAmbMusic.clip);
        bool faded = false;
        // The callback records that the fade finished. It must have run within the 2 s wait.
        Audio.FadeBGM(false, 0.5f, 0f, 0.5f, () => faded = true);
        run.Run("wait 2");
        Assert.True(Audio.PresistBGM.isPlaying);
        Assert.True(faded);
    }

    [Fact]
    public void TheCavesRiceShowsOnlyIfGotOnceAndNotHeld()
    {
        HostRun run = new HostRun("GG_S0");
        run.Run("wait 2");
        GG_S0_RiceLogic rice = HostRun.Find<GG_S0_RiceLogic>();
        Assert.False(rice.riceOb.activeSelf);
        // Sets the first-rice flag through the scene's own savable, then reloads so the logic
        // reads it when the scene starts.
        rice.savable.A1_S10_FirstRiceGot.Value = true;
        run.Run("load GG_S0", "wait 2");
        rice = HostRun.Find<GG_S0_RiceLogic>();
        Assert.True(rice.riceOb.activeSelf);
        // With the rice in the inventory, the reloaded cave hides it again.
        GameCore.instance.itemManager.myItems.Add(rice.riceItem);
        run.Run("load GG_S0", "wait 2");
        Assert.False(HostRun.Find<GG_S0_RiceLogic>().riceOb.activeSelf);
    }
}
