/*
 * These tests check moving between scenes and what carries over: doors and stairs placing the
 * player, the save point and Continue, one-time trigger zones, and the play log written to a file
 * and to the Parse server. Scene tests drive HostRun scripts and read GameCore.instance
 * afterwards, and Placed checks position and facing. The last two tests call ParseManager directly
 * and queue its work on a Later scheduler. That way the test, and not timing, decides when the
 * server's answers arrive relative to each save.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using Parse;
using UnityEngine;
using Xunit;
using MoveState = MainCharacterController.MoveState;

[Collection("engine")]
public class DoorsTests
{
    /// <summary>
    /// Position is compared to one decimal place, so an expected -10.8 accepts about -10.85 to
    /// -10.75. Facing is the controller's MoveState.
    /// </summary>
    static void Placed(float x, float y, MoveState facing)
    {
        MainCharacterController player = GameCore.instance.mainCharacterController;
        Assert.Equal(x, player.transform.position.x, 1);
        Assert.Equal(y, player.transform.position.y, 1);
        Assert.Equal(facing, player.CurrentState);
    }

    [Fact]
    public void DoorsLeadToTheNeighbouringScenesPlacingThePlayerByProgressXOrXY()
    {
        HostRun run = new HostRun("Scene12_ClassroomBuildingConnect");
        // Arrival from Scene12 puts the player at (-10.8, -2) facing right; the eight seconds
        // cover the change of scene.
        Assert.Contains("scene loaded: Scene13_ClassroomBuildingB", run.Run("wait 3", "click ToClassroomBuildingB", "wait 8"));
        Placed(-10.8f, -2f, MoveState.FaceRight);
        // Ray is placed on arrival (then steps within its follow distance), before its routine walks it to the cabinet.
        run.Run("click HealthCenterTeleport");
        // Loading takes a varying time, so the test polls in half-second steps, for at most 60 ×
        // 0.5 = 30 seconds, until the level name changes, instead of waiting a fixed time.
        for (int i = 0; i < 60 && Application.loadedLevelName != "Scene14_HealthCenter"; i++) run.Run("wait 0.5");
        // The band of 0.3 units is checked at once, before Ray's routine moves it on.
        Assert.InRange(GameCore.instance.rayControl.transform.position.x, -5.6f, -5.3f);
        run.Run("wait 8");
        // Eight seconds later the player stands at x -4.5 facing right.
        Placed(-4.5f, -2f, MoveState.FaceRight);
        Assert.Contains("scene loaded: Scene13_ClassroomBuildingB", run.Run("click ToClassroomBuildingB", "wait 8"));
        // Where the player lands depends on the door taken. This return to Scene13 gives x 10
        // facing left, not the -10.8 of the arrival from Scene12.
        Placed(10f, -2f, MoveState.FaceLeft);
        Assert.Contains("scene loaded: Scene12_ClassroomBuildingConnect", run.Run("click ToClassroomBuildingConnect", "wait 25"));
        // Back in Scene12 the player stands at 6.4 facing left.
        Placed(6.4f, -2f, MoveState.FaceLeft);
    }

    [Fact]
    public void StairsSwitchToTheStairwellsPlayerAndCameraAndBack()
    {
        HostRun run = new HostRun("Scene12_ClassroomBuildingConnect");
        run.Run("wait 3", "click StairsUp", "wait 3");
        // Going up replaces GameCore's controller and Camera.main with the stairwell's own
        // objects, which the test tells apart by name.
        Assert.Equal("Stairwell.Player", GameCore.instance.mainCharacterController.name);
        Assert.Equal("Stairwell.Camera", Camera.main.name);
        Placed(31f, -2f, MoveState.FaceRight);
        run.Run("click StairsDown", "wait 1");
        // Going down must give back the Main Camera, the player at x 2, and the Playing state.
        Assert.Equal("Main Camera", Camera.main.name);
        Placed(2f, -2f, MoveState.FaceRight);
        Assert.Equal(GameStateManager.GameState.Playing, GameStateManager.CurrentState);
    }

    [Fact]
    public void SavePointSavesOnYesOnlyAndContinueRestoresThePlay()
    {
        HostRun run = new HostRun("Scene13_ClassroomBuildingB");
        Assert.Contains("text: Save the game?", run.Run("wait 3", "click SavePoint", "wait 4"));
        run.Run("click No", "wait 1");
        // No must leave no save.json in this run's save folder. The file itself is checked, not
        // any message.
        Assert.False(File.Exists(run.SaveFolder + "/save.json"));
        GameCore core = GameCore.instance;
        // An item and a notebook page are added directly so the save has something to restore. The
        // resumed state lists them as Key and SpyNote.
        core.itemManager.AddItem(core.itemManager.allItems[0]);
        core.noteBookManager.AddNoteBookPage(core.noteBookManager.allPages[0], null, false);
        // A click first closes the item's notice; the bar that shows the new item takes the clicks until it hides.
        Assert.Contains("sound: save", run.Run("wait 1", "key mouse", "wait 4", "click SavePoint", "wait 2", "click Yes", "wait 2"));
        // Taken right after saving and before the notice is clicked, so these are the positions
        // the save holds.
        Vector3 player = core.mainCharacterController.transform.position, camera = Camera.main.transform.position;
        run.Run("click Notice", "wait 6");

        // (Ray, put back too, follows the player at once.)
        string resumed = new HostRun("MainMenu", run.SaveFolder).Run("wait 4", "click Continue", "wait 6", "state");
        // The resumed run shares the first run's save folder, so its Continue reads the file
        // written above, and state lists the restored items and pages.
        Assert.Contains("scene loaded: Scene13_ClassroomBuildingB", resumed);
        Assert.Contains("items: Key", resumed);
        Assert.Contains("pages: SpyNote", resumed);
        // The saved x and y come back to a tenth of a unit, with the player facing in.
        Placed(player.x, player.y, MoveState.FaceIn);
        // Only the camera's x is compared, to one decimal place.
        Assert.Equal(camera.x, Camera.main.transform.position.x, 1);
    }

    // The key used on the cabinet through the game's item hook (dragging items is not in the host yet); the cabinet
    // shows once the room is lit.
    static void BandageGot(HostRun run)
    {
        // Five seconds after the switch let the lighting finish before the cabinet is looked up
        // and used.
        run.Run("wait 3", "click Switch", "wait 5");
        Scene14_CabinetLogic cabinet = HostRun.Find<Scene14_CabinetLogic>();
        cabinet.interactable.onItemInteraction(cabinet.unlockItem);
        // Clicking the opened cabinet gives the bandage, whose BandageGot flag the log test below
        // expects to see.
        run.Run("wait 3", "click Cabinet", "wait 3");
    }

    [Fact]
    public void BandageGotInTheHealthCentreShowsTheCorridorsTriggerZoneWhichFiresAndAOneTimeZoneStaysSpentAfterAReload()
    {
        HostRun run = new HostRun("Scene14_HealthCenter");
        BandageGot(run);
        run.Run("click ToClassroomBuildingB", "wait 8");
        // The object is kept so its state can be read after it hides, because GameObject.Find does
        // not find inactive objects.
        GameObject zone = GameObject.Find("GhostTrigger");
        Assert.True(zone.activeInHierarchy);
        string fired = run.Run("hold A", "wait 3", "release A", "wait 5");
        Assert.Contains("text: The lights... what happened?", fired);
        // Range(0, 9) gives 0 to 8, so nine lamp sounds, LampShut0 to LampShut8, must all be in
        // the output.
        Assert.All(Enumerable.Range(0, 9), i => Assert.Contains("sound: LampShut" + i, fired));
        Assert.False(zone.activeInHierarchy);

        // A one-time zone (the night corridor's, shown with the bandage) stays spent after a reload.
        run = new HostRun("Scene17_ClassroomBuildingA_2F_night");
        new SavableBoolean { id = "BandageGot", IsGlobal = true }.Value = true;
        Assert.Contains("whereRayDialogue", run.Run("wait 2", "hold D", "wait 3", "release D", "wait 2"));
        // load reloads the scene in the same run, so the spent zone's saved state, not a fresh
        // start, decides whether it fires.
        string again = run.Run("load Scene17_ClassroomBuildingA_2F_night", "wait 2", "hold D", "wait 3", "release D");
        Assert.DoesNotContain("whereRayDialogue", again);
        // The zone's first child stays inactive after the reload, so the zone cannot fire a second
        // time.
        Assert.False(GameObject.Find("WindowTriggerArea").transform.GetChild(0).gameObject.activeSelf);
    }

    [Fact]
    public async Task PlayIsLoggedToThePlayerLogFileAndToTheServer()
    {
        HostRun run = new HostRun("Scene14_HealthCenter");
        BandageGot(run);
        run.Run("click ToClassroomBuildingB", "wait 3");
        // Each entry is a JSON fragment matched as a substring, so its fields must appear in
        // exactly this order and spelling.
        string[] events = { "{\"DataName\":\"boolean_BandageGot\",\"DataValue\":true", "{\"DataName\":\"Add Item\"", "{\"DataName\":\"change level\",\"DataValue\":\"Scene13_ClassroomBuildingB\"" };
        // The log file is written into the run's save folder under the name PlayerLog.
        string file = File.ReadAllText(run.SaveFolder + "/PlayerLog");
        Assert.All(events, e => Assert.Contains(e, file));

        // The server answers asynchronously: the saves queued behind the device's row lookup run once the test yields.
        ParseQuery<ParseObject> rows = ParseObject.GetQuery("PlayerTrackingData").WhereEqualTo("PlayerID", SystemInfo.deviceUniqueIdentifier);
        string row = "";
        // row starts empty, so the loop always runs at least once. It polls at most 100 times, 20
        // ms apart, about two seconds, until every event is in it.
        for (int i = 0; i < 100 && !events.All(row.Contains); i++)
        {
            await Task.Delay(20);
            // Each row's TrackingList entries are joined and then all rows are joined, so an event
            // found in any row counts.
            row = string.Join(",", (await rows.FindAsync()).Select(r => string.Join(",", (List<string>)r["TrackingList"])));
        }
        Assert.All(events, e => Assert.Contains(e, row));
    }

    // Runs the tasks queued on it only when told: the server's answers come when the test lets them.
    class Later : TaskScheduler
    {
        /// <summary>
        /// Tasks wait here in the order they were queued, until RunAll.
        /// </summary>
        readonly Queue<Task> queue = new Queue<Task>();
        protected override void QueueTask(Task task) { queue.Enqueue(task); }
        /// <summary>
        /// Refusing inline execution keeps a task from running straight away on the thread that
        /// queues or waits on it, so nothing runs before RunAll.
        /// </summary>
        protected override bool TryExecuteTaskInline(Task task, bool queued) { return false; }
        protected override IEnumerable<Task> GetScheduledTasks() { return queue; }
        /// <summary>
        /// The count is read again on each pass, so tasks added while others run are run too; the
        /// loop stops only when the queue is empty.
        /// </summary>
        public void RunAll() { while (queue.Count > 0) TryExecuteTask(queue.Dequeue()); }
    }

    [Fact]
    public void ALogSavedWhileTheServerIsBusyIsSentWhenItAnswers()
    {
        // A new empty folder for the persistent data path, so this test's log is not mixed with
        // files from other tests.
        Application.persistentDataPath = Directory.CreateTempSubdirectory().FullName;
        // A GUID makes the marker unique, so the search below cannot match an entry that another
        // run left in the device's rows.
        string marker = "busy " + System.Guid.NewGuid();
        Later server = new Later();
        ParseManager log = new ParseManager();
        // Saved while the device's row is looked up; then saved twice, the second time while the first is being sent.
        foreach (System.Action[] round in new[] { new System.Action[] { log.InitManager, () => { ParseManager.SetData(marker, 1); log.Save(); } },
            new System.Action[] { log.Save, () => { ParseManager.SetData(marker, 2); log.Save(); } } })
        {
            // Both actions of a round are queued before RunAll, so the second starts while the
            // first's work is still pending.
            foreach (System.Action play in round) Task.Factory.StartNew(play, System.Threading.CancellationToken.None, TaskCreationOptions.None, server);
            server.RunAll();
        }
        IEnumerable<ParseObject> rows = ParseObject.GetQuery("PlayerTrackingData").WhereEqualTo("PlayerID", SystemInfo.deviceUniqueIdentifier).FindAsync().Result;
        // Only value 2 is asserted: the save made while the first was being sent must reach the
        // server too.
        Assert.Contains(rows, r => ((List<string>)r["TrackingList"]).Any(e => e.Contains(marker + "\",\"DataValue\":2")));
    }

    [Fact]
    public void ALogSavedAfterTheRowsLookupFailedIsSentOnceTheServerAnswers()
    {
        Application.persistentDataPath = Directory.CreateTempSubdirectory().FullName;
        string marker = "offline " + System.Guid.NewGuid();
        Later server = new Later();
        ParseManager log = new ParseManager();
        // The device's row is looked up with no network; saved once the network is back.
        ParseObject.Reachable = false;
        // InitManager runs while the server is unreachable, so its lookup of the device's row
        // fails.
        Task.Factory.StartNew(log.InitManager, System.Threading.CancellationToken.None, TaskCreationOptions.None, server);
        server.RunAll();
        ParseObject.Reachable = true;
        ParseManager.SetData(marker, 1);
        // With the network back, this save must still get through, which shows that the failed
        // lookup does not block later saves.
        Task.Factory.StartNew(log.Save, System.Threading.CancellationToken.None, TaskCreationOptions.None, server);
        server.RunAll();
        IEnumerable<ParseObject> rows = ParseObject.GetQuery("PlayerTrackingData").WhereEqualTo("PlayerID", SystemInfo.deviceUniqueIdentifier).FindAsync().Result;
        Assert.Contains(rows, r => ((List<string>)r["TrackingList"]).Any(e => e.Contains(marker)));
    }
}
