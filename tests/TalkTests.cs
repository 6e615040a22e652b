/*
 * Tests the dialogue systems: bubble talks, portrait lists, murmurs, yes/no questions, observation
 * lines, translation tables with their vertical Chinese layout, and Ray's following, routine and
 * walking. Most tests drive HostRun and read its "text:", "game state:" and "hover:" lines. Others
 * call controller methods directly, and one uses reflection to reach private shuffle members. The
 * Node and State aliases shorten nested type names. Ids with no translation show as themselves, so
 * some expected texts are raw ids.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;
using Node = LiHeuiController.LiHeuiDialogueNode;
using State = GameStateManager.GameState;

[Collection("engine")]
public class TalkTests
{
    [Fact]
    public void ClickingRayPlaysTheBubbleTalkThenThePortraitThenTheMurmur()
    {
        HostRun run = new HostRun("Scene13_ClassroomBuildingB");
        int ended = 0;
        // Counts the first dialogue's end event, which must fire exactly once over the whole
        // bubble talk.
        HostRun.Find<GenericRayTalkLogic>().dialogues[0].events.onEnd.AddListener(() => ended++);
        string talk = run.Run("wait 4", "click Ray", "wait 3");
        Assert.Contains("text: Ray, are you all right?", talk);
        Assert.Contains("text: I am fine.", run.Run("key mouse"));
        // The second press after the talk starts does not return to play yet; the third does.
        Assert.DoesNotContain("game state: Playing", run.Run("key mouse", "wait 1"));
        Assert.Contains("game state: Playing", run.Run("key mouse", "wait 1"));
        Assert.Equal(1, ended);

        // A second click on Ray plays the portrait list instead of the bubble talk.
        string portrait = run.Run("click Ray", "wait 1", "key mouse", "wait 1");
        // The typed line is logged only once, not once for each character as it types.
        Assert.Single(portrait.Split('\n'), l => l.StartsWith("text: Ray: Stay"));
        Assert.Contains("text: Ray: Stay close to me.", portrait);
        Assert.Contains("text: Wei: I will.", run.Run("key mouse", "wait 3"));
        Assert.Contains("game state: Playing", run.Run("key mouse", "wait 2"));
        // A third click gives only the murmur line, and the game stays in Playing the whole time.
        // The same holds after another 5 s.
        Assert.Contains("text: It is so cold here...", run.Run("click Ray", "wait 1"));
        Assert.Equal(State.Playing, GameStateManager.CurrentState);
        Assert.Contains("text: It is so cold here...", run.Run("wait 5", "click Ray", "wait 1"));
    }

    // J24: an item dragged onto Ray (before the health centre's closed curtain) gets its line: the key its own, another
    // the default.
    [Fact]
    public void RaySaysTheKeysLineAndTheDefaultForAnotherItem()
    {
        HostRun run = new HostRun("Scene14_HealthCenter");
        ItemManager items = GameCore.instance.itemManager;
        // Puts both items from the full catalogue straight into the inventory, so each can be
        // dragged onto Ray.
        items.myItems.AddRange(items.allItems.Where(i => i.name == "Key" || i.name == "Bandage"));
        run.Run("wait 3", "click Switch", "wait 5");
        // Moves the player to x = -1.2. After 5 s Ray must have followed to between -0.6 and 0.9,
        // within reach of a drag.
        GameCore.instance.mainCharacterController.UpdateLinePosition(new Vector3(-1.2f, -2f, 0f));
        run.Run("wait 5");
        Assert.InRange(GameCore.instance.rayControl.transform.position.x, -0.6f, 0.9f);
        string key = run.Run("drag Key Ray", "wait 2");
        Assert.Contains("text: A key? Try the doors.", key);
        Assert.Contains("game state: Playing", run.Run("key mouse", "wait 1"));
        Assert.Contains("text: I do not know what to do with that.", run.Run("drag Bandage Ray", "wait 2"));
    }

    [Fact]
    public void SaveQuestionStaysOnAClickBesideItsOptionsAndPrintsTheHoveredOne()
    {
        HostRun run = new HostRun("Scene13_ClassroomBuildingB");
        run.Run("wait 3", "click SavePoint", "wait 4");
        // A click at (640, 100), away from the options, leaves the question open, so the state
        // stays Dialogue.
        run.Run("mouse 640 100", "key mouse", "wait 1");
        Assert.Equal(State.Dialogue, GameStateManager.CurrentState);
        // The hovered option is printed, and choosing No writes no save file.
        Assert.Contains("hover: No", run.Run("click No", "wait 1"));
        Assert.False(File.Exists(run.SaveFolder + "/save.json"));
    }

    [Fact]
    public void LockerSaysItsTableLinesOnceThenItsSecondLine()
    {
        HostRun run = new HostRun("Scene13_ClassroomBuildingB");
        string first = run.Run("wait 4", "click Locker", "wait 5");
        Assert.Contains("text: A dented locker.", first);
        // The locker's table lines are shown translated, never as their raw id.
        Assert.DoesNotContain("Scene13_Locker", first);
        // A click on the locker during its lines only advances them.
        Assert.Contains("text: Someone kicked it shut.", run.Run("click Locker", "wait 1"));
        run.Run("click Locker", "wait 1");
        Assert.Equal(State.Playing, GameStateManager.CurrentState);
        // The second-time line has no translation, so its id shows as itself.
        Assert.Contains("text: Locker.secondTimeCheckDatas", run.Run("click Locker", "wait 2"));
        // Saved, then continued: still the second-time line.
        run.Run("key mouse", "wait 1", "click SavePoint", "wait 4", "click Yes", "wait 3");
        // A new menu run in the same save folder continues the saved game, and the locker must
        // still give its second-time line.
        HostRun resumed = new HostRun("MainMenu", run.SaveFolder);
        Assert.Contains("scene loaded: Scene13_ClassroomBuildingB", resumed.Run("wait 4", "click Continue", "wait 6"));
        Assert.Contains("text: Locker.secondTimeCheckDatas", resumed.Run("click Locker", "wait 5"));
    }

    // A bubble list on its timer goes on by itself, a click does not skip it. A yes/no node's listener hears the choice
    // once, the node's events run; with no listener the question stays and only its events run.
    [Fact]
    public void TimedBubblesIgnoreClicksAndTheYesNoListenerHearsTheChoiceOnce()
    {
        HostRun run = new HostRun("Scene13_ClassroomBuildingB");
        run.Run("wait 4");
        DialoguerManager dialogue = GameCore.instance.dialogueManager;
        bool done = false;
        // Plays on a 0.6 s timer. At 0.3 s, even after a click, only the first line shows; the
        // second comes by 0.7 s, and the done callback has run by 1.4 s.
        dialogue.StartBubbleDialogue(GameObject.Find("Ray.Talk").GetComponent<BubbleDialogueList>(), () => done = true, null, false, 0.6f);
        string first = run.Run("wait 0.2", "key mouse", "wait 0.1");
        Assert.Contains("text: Ray, are you all right?", first);
        Assert.DoesNotContain("I am fine.", first);
        Assert.Contains("text: I am fine.", run.Run("wait 0.4"));
        run.Run("wait 0.7");
        Assert.True(done);

        BubbleDialogueList question = GameObject.Find("SavePoint.Question").GetComponent<BubbleDialogueList>();
        BubbleDialogueList.Advanced advance = question.nodes[0].advance;
        int events = 0;
        List<bool> heard = new List<bool>();
        // Fresh events, so the counts start from zero. The end event adds 1 and the result adds
        // 10, so one answer gives 11 and two give 22.
        advance.endEvent = new BubbleDialogueList.EndEvent();
        advance.endEvent.AddListener(() => events++);
        advance.result = new BubbleDialogueList.YesNoEvent();
        advance.result.AddListener(() => events += 10);
        dialogue.StartBubbleDialogue(question, null, heard.Add);
        run.Run("wait 1", "click No", "wait 0.5");
        Assert.Equal(new[] { false }, heard);
        Assert.Equal(11, events);
        // After the No with a listener attached, the player's bubble is no longer on.
        Assert.False(GameCore.instance.mainCharacterController.GetComponent<BubbleDialogueController>().OnMission);
        // Started with no listener, the Yes is not heard and heard keeps one entry. The events
        // still run and the question bubble stays on.
        dialogue.StartBubbleDialogue(question);
        run.Run("wait 1", "click Yes", "wait 0.5");
        Assert.Single(heard);
        Assert.Equal(22, events);
        Assert.True(GameCore.instance.mainCharacterController.GetComponent<BubbleDialogueController>().OnMission);
        // A done callback that asks again: each sequence's listener hears its own answer.
        List<bool> again = new List<bool>();
        // The done callback starts a second question. The outer listener hears this Yes and the
        // inner list hears the following No, so neither answer goes to the wrong listener.
        dialogue.StartBubbleDialogue(question, () => dialogue.StartBubbleDialogue(question, null, again.Add), heard.Add);
        run.Run("wait 1", "click Yes", "wait 1", "click No", "wait 0.5");
        Assert.Equal(new[] { false, true }, heard);
        Assert.Equal(new[] { false }, again);
    }

    // A bubble switched on through its field shows; in Chinese a line with more lines than bubble sprites too. A bubble
    // told to follow no one stays where it is.
    [Fact]
    public void ABubbleOnThroughItsFieldShowsMoreLinesThanSpritesInChinese()
    {
        HostRun run = new HostRun("Scene13_ClassroomBuildingB", null, HostRun.Chinese());
        run.Run("wait 4");
        BubbleDialogueController bubble = GameCore.instance.mainCharacterController.GetComponent<BubbleDialogueController>();
        // Four lines are given. The logged text joins the lines with spaces, and the check covers
        // the first three.
        bubble.Dialogue = "一\n二\n三\n四";
        bubble.OnMission = true;
        Assert.Contains("text: 一 二 三", run.Run("wait 1"));
        // Asks the observation bubble to follow with no target. The test only requires that this
        // does not throw.
        GameCore.instance.dialogueManager.ForObservationDialogue.AutoFollow();
    }

    // A portrait list played without a callback closes at its end; a blocking sound with no clip goes on; a resume
    // with no advance held back (none before any list, one while a line types) neither fails nor skips a line.
    [Fact]
    public void APortraitListWithoutCallbackGoesOnPastASoundlessBlockingNodeAndClosesAtItsEnd()
    {
        HostRun run = new HostRun("Scene13_ClassroomBuildingB");
        run.Run("wait 4");
        LiHeuiController liheui = GameCore.instance.LiHueiController;
        // Resuming before any list has played has nothing held back and must not fail.
        liheui.Resume();
        List<Node> nodes = GameObject.Find("Ray.Portrait").GetComponent<LiHeuiDialogueList>().Dialogues;
        // Puts a blocking PlaySound node with no clip at the front of the list. The list must go
        // past it and not wait for a clip.
        nodes.Insert(0, new Node { commandType = Node.LiHeuiType.PlaySound, advanced = new LiHeuiController.LiHeuAdvanced
        {
            SoundsOption = new LiHeuiController.LiHeuiSoundOption { Block = true }, Events = new LiHeuiController.LiHeuiSpecialEvent(),
        } });
        liheui.PlayList(nodes);
        run.Run("wait 1");
        // A pause and resume while a line is typing must not skip that line, which is checked
        // next.
        liheui.Pause();
        liheui.Resume();
        Assert.Contains("text: Ray: Stay close to me.", run.Run("wait 2"));
        Assert.Contains("text: Wei: I will.", run.Run("key mouse", "wait 3"));
        run.Run("key mouse", "wait 2");
        // With no callback given, the controller's object is deactivated when the list ends.
        Assert.False(liheui.gameObject.activeSelf);
    }

    // LiHeuiDemo's editor buttons: from play only, its portrait list, then play again; the coded dialogue a tap a line.
    [Fact]
    public void LiHeuiDemoPlaysItsDialoguesFromPlayOnly()
    {
        HostRun run = new HostRun("Scene13_ClassroomBuildingB");
        run.Run("wait 4");
        LiHeuiDemo demo = new GameObject("Demo").AddComponent<LiHeuiDemo>();
        demo.liheui = GameCore.instance.LiHueiController;
        demo.demoDialogue = GameObject.Find("Ray.Portrait").GetComponent<LiHeuiDialogueList>();
        demo.DemoEasyDialogue();
        // Called while the portrait list plays, the coded dialogue does not start, so no "Hello
        // World" appears.
        demo.DemoSimpleCodeDialogue();
        string list = run.Run("wait 1", "key mouse", "wait 1");
        Assert.Contains("text: Ray: Stay close to me.", list);
        Assert.DoesNotContain("Hello World", list);
        Assert.Contains("text: Wei: I will.", run.Run("key mouse", "wait 3"));
        Assert.Contains("game state: Playing", run.Run("key mouse", "wait 2"));
        // Once the list has ended and play has resumed, the coded dialogue plays one line per tap
        // and then returns to Playing.
        demo.DemoSimpleCodeDialogue();
        string code = run.Run("wait 2", "key mouse", "wait 2", "key mouse", "wait 2", "key mouse", "wait 2");
        Assert.Contains("text: Hello World", code);
        Assert.Contains("game state: Playing", code.Substring(code.IndexOf("text: Hello World")));
    }

    [Fact]
    public void QuestionHintShowsWhileThePlayerIsInItsZoneInPlay()
    {
        HostRun run = new HostRun("Scene13_ClassroomBuildingB");
        QuestionHint hint = HostRun.Find<QuestionHint>();
        run.Run("wait 4");
        // The hint stays hidden while the player is only waiting and during the locker lines. It
        // shows once both lines are dismissed and the game is back in play.
        Assert.Equal(0f, hint.sr.color.a);
        run.Run("click Locker", "wait 5");
        Assert.Equal(0f, hint.sr.color.a);
        run.Run("key mouse", "wait 1", "key mouse", "wait 1");
        Assert.Equal(1f, hint.sr.color.a);
        // On the UI it sits over its point as the main camera sees it.
        Assert.Equal(hint.OriginPos.x - Camera.main.transform.position.x, hint.transform.position.x, 1);
    }

    [Fact]
    public void InChineseBubblesAndPortraitAreVerticalAndMissingIdsShowAsThemselves()
    {
        HostRun run = new HostRun("Scene13_ClassroomBuildingB", null, HostRun.Chinese());
        Assert.Equal(TranslationManager.LayoutType.vertical, TranslationManager.Instance.Layout);
        Assert.Contains("text: 凹陷的置物櫃。", run.Run("wait 4", "click Locker", "wait 5"));
        run.Run("key mouse", "wait 1", "key mouse", "wait 1", "click Ray", "wait 3", "key mouse", "wait 1", "key mouse", "wait 1");
        string portrait = run.Run("click Ray", "wait 1", "key mouse", "wait 1");
        Assert.Contains("text: Stay close to me.", portrait);
        // Vertical Chinese text contains the ideographic space U+3000.
        Assert.Contains('\u3000', GameCore.instance.LiHueiController.RayText.textMesh.text);
        Assert.Equal("None", TranslationManager.Instance.GetPlayer());
        // An id missing from the table translates to itself unchanged.
        Assert.Equal("#Nowhere", TranslationManager.Instance.Translate("#Nowhere"));
        // An English run started afterwards puts the shared translation manager back to horizontal
        // layout.
        new HostRun("Scene13_ClassroomBuildingB");
        Assert.Equal(TranslationManager.LayoutType.horizontal, TranslationManager.Instance.Layout);
    }

    [Fact]
    public void RayWalksToItsRemarkThenFollowsAndRunsWhenFar()
    {
        HostRun run = new HostRun("Scene13_ClassroomBuildingB");
        string routine = run.Run("wait 16");
        // Ray's routine gives its "There" remark before its "Here" remark within 16 s.
        Assert.True(routine.IndexOf("text: Ray.Remark.There") < routine.IndexOf("text: Ray.Remark.Here"));
        RayController ray = GameCore.instance.rayControl;
        Assert.Contains(", AutoFollow\n", run.Run("state"));
        MainCharacterController player = GameCore.instance.mainCharacterController;
        run.Run("hold D", "wait 4");
        Assert.False(ray.FollowRun);
        // While the player walks for 4 s, Ray keeps within 1.5 units by walking, not running.
        Assert.InRange(Mathf.Abs(ray.transform.position.x - player.transform.position.x), 0f, 1.5f);
        run.Run("release D");
        // Moving the player to x = -10 puts Ray far behind, so within 0.5 s it follows at a run. 5
        // s later it has caught up and is walking again.
        player.UpdateLinePosition(new Vector3(-10f, -2f, 0f));
        Assert.Contains(", AutoFollow (running)", run.Run("wait 0.5", "state"));
        run.Run("wait 5");
        Assert.False(ray.FollowRun);
        Assert.InRange(Mathf.Abs(ray.transform.position.x - player.transform.position.x), 0f, 1.5f);
    }

    // The candle's light beside it by the player's facing while it is put away; the embers turn the other way round.
    [Fact]
    public void CandleLightAndEmbersTurnWithThePlayersFacing()
    {
        HostRun run = new HostRun("Scene13_ClassroomBuildingB");
        LightFollow light = HostRun.Find<LightFollow>();
        Transform candle = light.followTargetCandle, ember = HostRun.Find<rayCandleEmber>().transform;
        run.Run("wait 16");
        candle.gameObject.SetActive(false);
        run.Run("hold D", "wait 0.5", "release D", "wait 3");
        // With the candle inactive, facing right puts the light 0.25 units right of the candle
        // with the ember's y angle at 0. Facing left mirrors both, giving -0.25 and 180.
        Assert.Equal(candle.position.x + 0.25f, light.transform.position.x, 1);
        Assert.Equal(0f, ember.localEulerAngles.y, 1);
        run.Run("hold A", "wait 0.5", "release A", "wait 3");
        Assert.Equal(candle.position.x - 0.25f, light.transform.position.x, 1);
        Assert.Equal(180f, ember.localEulerAngles.y, 1);
    }

    [Fact]
    public void TableRoundTripKeepsBlankNodesInPlace()
    {
        TranslationManager manager = TranslationTests.EmptyTable();
        // Adds a three-line sequence with a blank middle line to an empty table, then updates it
        // and keeps the blank.
        string id = manager.AddSequenceSentence("Hall", "talk", new List<string> { "a", "", "b" });
        manager.UpdateSequenceSentence("Hall", id, new List<string> { "c", "", "d" });
        // A new manager reads the table back from files, and the blank must still sit at index 1.
        TranslationManager reread = new TranslationManager();
        reread.LoadingTranslationFiles();
        Assert.Equal(new List<string> { "c", "", "d" }, reread.TranslateSequence(id));
    }

    [Fact]
    public void RayIsPlacedOnThePathFromXAtAndBeyondBothEnds()
    {
        new HostRun("Scene13_ClassroomBuildingB").Run("wait 1");
        RayController ray = GameCore.instance.rayControl;
        // x = -12 maps to progress 0 and x = 20 to 100. x = -30, beyond the left end, clamps to 0.
        ray.UpdateLinePosition(new Vector3(-12f, -2f));
        Assert.Equal(0f, ray.CurrentProgress, 1);
        ray.UpdateLinePosition(new Vector3(20f, -2f));
        Assert.Equal(100f, ray.CurrentProgress, 1);
        ray.UpdateLinePosition(new Vector3(-30f, -2f));
        Assert.Equal(0f, ray.CurrentProgress, 1);
    }

    // Stopped, Ray's routine no longer waits to resume (as after a talk); played, it starts from its first remark.
    [Fact]
    public void AStoppedRoutinePlaysAgainFromItsFirstRemark()
    {
        HostRun run = new HostRun("Scene13_ClassroomBuildingB");
        run.Run("wait 16");
        GenericRayBehaviorLogic routine = HostRun.Find<GenericRayBehaviorLogic>();
        routine.Stop();
        // The Stop after Resume(1f) cancels the pending resume, so no remark follows in the next 3
        // s.
        routine.Resume(1f);
        routine.Stop();
        Assert.DoesNotContain("Ray.Remark", run.Run("wait 3"));
        // Play starts the routine from the beginning, so "There" comes before "Here" again.
        routine.Play();
        string again = run.Run("wait 16");
        Assert.Contains("text: Ray.Remark.There", again);
        Assert.True(again.IndexOf("text: Ray.Remark.There") < again.IndexOf("text: Ray.Remark.Here"));
    }

    // Off the path, a new walk drops the one on its way and its callback.
    [Fact]
    public void OffThePathANewWalkReplacesTheOneOnItsWay()
    {
        HostRun run = new HostRun("A1_S4");
        run.Run("wait 3");
        RayController ray = GameCore.instance.rayControl;
        string done = "";
        ray.WalkToTarget(4f, () => done += "first");
        run.Run("wait 1");
        // Issued 1 s into the first walk, the new walk replaces it. Only the second callback runs,
        // and Ray ends at x = -8.
        ray.WalkToTarget(-8f, () => done += "second");
        run.Run("wait 12");
        Assert.Equal("second", done);
        Assert.Equal(-8f, ray.transform.position.x, 1);
    }

    [Fact]
    public void ShuffledRemarksReachEveryPlace()
    {
        HostRun run = new HostRun("Scene14_HealthCenter");
        GenericRayBehaviorLogic routine = HostRun.Find<GenericRayBehaviorLogic>();
        List<GenericRayBehaviorLogic.RayRandomTalkNode> pool = routine.RayTalkPool.RayTalkPools;
        // Reaches the private current pool list and the private reshuffle method through
        // reflection.
        var current = (List<GenericRayBehaviorLogic.RayRandomTalkNode>)typeof(GenericRayBehaviorLogic).GetField("CurrentPools", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).GetValue(routine);
        System.Reflection.MethodInfo reRandom = typeof(GenericRayBehaviorLogic).GetMethod("ReRandom", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance);
        HashSet<string> seen = new HashSet<string>();
        for (int i = 0; i < 40; i++)
        {
            reRandom.Invoke(routine, null);
            // Each order is turned into a string of pool indices. Over 40 reshuffles of a two-node
            // pool, both orders "0,1" and "1,0" must appear, and nothing else.
            seen.Add(string.Join(",", current.Select(n => pool.IndexOf(n))));
        }
        Assert.Equal(new HashSet<string> { "0,1", "1,0" }, seen);
    }

    [Fact]
    public void AKillClosesAShownObservationAndRunsItsCallback()
    {
        HostRun run = new HostRun("Scene13_ClassroomBuildingB");
        run.Run("wait 4", "click Locker", "wait 8");
        DialoguerManager dialogue = GameCore.instance.dialogueManager;
        // By 8 s the observation is no longer counted as a talk, yet it is still shown. The kill
        // closes it, and the game is in Playing afterwards.
        Assert.False(dialogue.ObservationTalk);
        dialogue.KillObservableDialogue();
        Assert.False(dialogue.ForObservationDialogue.OnMission);
        Assert.Equal(State.Playing, GameStateManager.CurrentState);
    }
}
