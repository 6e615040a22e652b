using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

[Collection("engine")]
public class ItemsTests
{
    // J30, J25, J27: the viewer's key (hint lines in the dark), the cabinet's bandage, the bandage on a door (the default
    // line, then the bar again at full size), the box's page.
    [Fact]
    public void ViewerKeyOpensCabinetThenBox()
    {
        HostRun run = new HostRun("Scene14_HealthCenter");
        run.Run("wait 3", "click Viewer", "wait 3", "click Player", "wait 1", "click Switch", "wait 5", "click Curtain", "wait 3");
        string dark = run.Run("click Viewer", "wait 3", "click VisionCover", "wait 3", "mouse 400 300", "key mouse0", "wait 3", "key mouse0", "wait 2");
        Assert.Contains("game state: PuzzleDialogue", dark);
        Assert.Equal(0.8f, GameObject.Find("VisionCover").transform.localPosition.y, 2);
        string key = run.Run("click VisionSwitch", "wait 1", "click VisionKey", "wait 3", "key mouse0", "wait 3", "key mouse0", "wait 2",
            "click VisionCover", "wait 2", "click VisionKey", "wait 4", "key Escape", "wait 3");
        foreach (string line in new[] { "sound: itemDiscovery", "text: Got", "text: Key", "items: Key" }) Assert.Contains(line, key);
        Assert.Equal(GameStateManager.GameState.Playing, GameStateManager.CurrentState);
        string cabinet = run.Run("drag Key Cabinet", "wait 5", "key mouse0", "wait 5");
        foreach (string line in new[] { "sound: itemDiscovery", "text: Got", "text: Bandage", "items: Key, Bandage" }) Assert.Contains(line, cabinet);
        Assert.Contains("text: ItemManager.DefaultID", run.Run("drag Bandage ToClassroomBuildingB", "wait 4"));
        ItemManager items = GameCore.instance.itemManager;
        Assert.False(items.Dragging || items.Locked || items.nodes.Any(n => n.Small));
        Assert.Contains("bar: Key, Bandage", run.Run("key mouse0", "wait 2", "mouse 400 300", "wait 1", "mouse 400 10", "wait 1"));
        Assert.Equal(Vector3.one, items.nodes[2].transform.localScale);
        string box = run.Run("drag Key Box", "wait 5", "key mouse0", "wait 5");
        Assert.Contains("text: BoxPage", box);
        Assert.Contains("items: Bandage", box);
    }

    // J30: in the viewer a part looked at twice gives its first, then its repeat lines; the pill taken (popup) stays
    // taken after a reload; the close-up is left by its edge.
    [Fact]
    public void CloseUpPartIsObservedTwiceAndItsItemStaysTaken()
    {
        HostRun run = new HostRun("Scene14_HealthCenter");
        run.Run("wait 3", "click Viewer", "wait 3", "click Player", "wait 1", "click Switch", "wait 5", "click Curtain", "wait 3", "click Viewer", "wait 3");
        string seen = run.Run("click VisionLens", "wait 5", "mouse 640 360", "key mouse0", "wait 2", "click VisionLens", "wait 5", "mouse 640 360", "key mouse0", "wait 2");
        Assert.Contains("text: VisionLens.firstTimeCheckDatas.0", seen);
        Assert.Contains("text: VisionLens.secondTimeCheckDatas.0", seen);
        string pill = run.Run("click VisionPill", "wait 4", "mouse 5 360", "key mouse0", "wait 3");
        foreach (string line in new[] { "sound: itemDiscovery", "text: Got", "text: Pill", "items: Pill", "cursor: Leave" }) Assert.Contains(line, pill);
        Assert.Equal(GameStateManager.GameState.Playing, GameStateManager.CurrentState);
        Assert.Contains("shown: VisionPill no", run.Run("load Scene14_HealthCenter", "wait 3", "click Viewer", "wait 3", "show VisionPill"));
        Assert.Equal(GameStateManager.GameState.Puzzle, GameStateManager.CurrentState);
    }

    // J26: the bar shows at the bottom and hides above; a click on the bandage shows its name and description; a click
    // while it fades in leaves it, a later one closes it.
    [Fact]
    public void BarShowsAtTheBottomAndDescribesTheBandage()
    {
        HostRun run = new HostRun("Scene14_HealthCenter");
        ItemManager items = GameCore.instance.itemManager;
        items.myItems.Add(items.allItems.First(i => i.name == "Bandage"));
        Assert.Contains("bar: Bandage", run.Run("wait 3", "mouse 400 10", "wait 1"));
        Assert.Contains("bar: hidden", run.Run("mouse 400 300", "wait 1"));
        string shown = run.Run("mouse 400 10", "wait 1", "click Bandage", "wait 0.2", "key mouse0", "wait 1");
        Assert.Contains("text: Bandage\ntext: Bandage.Description", shown);
        Assert.Equal(GameStateManager.GameState.ItemDescription, GameStateManager.CurrentState);
        run.Run("key mouse0", "wait 1");
        Assert.Equal(GameStateManager.GameState.Playing, GameStateManager.CurrentState);
    }

    // Slot 0 is the notebook's: other items start from slot 1, and a fourth one still shows.
    [Fact]
    public void SlotZeroIsKeptForTheNotebook()
    {
        HostRun run = new HostRun("Scene14_HealthCenter");
        ItemManager items = GameCore.instance.itemManager;
        items.myItems.AddRange(new[] { "Bandage", "Key", "IronBar", "Pill" }.Select(n => items.allItems.First(i => i.name == n)));
        Assert.Contains("bar: Bandage, Key, IronBar, Pill", run.Run("wait 1", "mouse 400 10", "wait 1"));
        Assert.False(items.nodes[0].Sprite.enabled);
        Assert.Equal("Bandage", items.nodes[1].itemInterface.name);
        items.myItems.Insert(0, items.notebook);
        Assert.Contains("bar: Notebook, Bandage, Key, IronBar, Pill", run.Run("wait 1"));
        Assert.Equal(new[] { "Notebook", "Bandage" }, items.nodes.Take(2).Select(n => n.itemInterface.name));
    }

    // J29: the spy note (a clue) opens the notebook on it; the note tab, its pages browsed (nothing past the last), the
    // exit closes; saved and continued: the same pages, on the clue tab.
    [Fact]
    public void SpyNoteOpensTheNotebookWhichBrowsesAndKeepsItsPages()
    {
        HostRun run = new HostRun("Scene13_ClassroomBuildingB");
        NotebookManager book = GameCore.instance.noteBookManager;
        book.labels[0].pages.AddRange(book.allPages.Where(p => p.name == "BoxPage" || p.name == "IDPage"));
        run.Run("wait 3");
        HostRun.Find<Scene13_GhostLogoic>().spyNote.SetActive(true);
        run.Host.Click(HostRun.Find<SimpleNoteGrabber_Floor>().gameObject);
        Assert.Contains("text: SpyNote", run.Run("wait 6"));
        Assert.Contains("notebook: clue, SpyNote", run.Text);
        string browse = Clicks(run, book.labels[0].collider, book.leftPageArea, book.leftPageArea, book.rightPageArea, book.exitArea1);
        Assert.Equal(new[] { "note, BoxPage", "note, IDPage", "note, BoxPage", "closed" }, browse.Split('\n').Where(l => l.StartsWith("notebook: ")).Select(l => l.Substring(10)));
        Assert.Contains("sound: save", run.Run("wait 2", "click SavePoint", "wait 3", "click Yes", "wait 2"));
        string resumed = new HostRun("MainMenu", run.SaveFolder).Run("wait 4", "click Continue", "wait 6", "state");
        Assert.Contains("pages: BoxPage, IDPage, SpyNote", resumed);
        Assert.Equal(NotebookManager.NotebookMode.clue, GameCore.instance.noteBookManager.currentMode);
    }

    static string Clicks(HostRun run, params Collider2D[] targets)
    {
        int from = run.Text.Length;
        foreach (Collider2D c in targets)
        {
            run.Host.Click(c.gameObject);
            run.Run("wait 1");
        }
        return run.Text.Substring(from);
    }

    // J31, in Chinese with no player named: cancel keeps the card; "abc" and "go 1" confirmed are saved full-width, the
    // ID page shows the name and the card is gone, also after a reload. In English there is no card.
    [Fact]
    public void IDCardIsSignedInChineseOnly()
    {
        HostRun run = new HostRun("Scene12_ClassroomBuildingConnect", null, HostRun.Chinese());
        SignCardInteractable card = HostRun.Find<SignCardInteractable>();
        Assert.Contains("game state: SignCard", run.Run("wait 3", "click IDCard", "wait 4", "key mouse0", "wait 2"));
        run.Run("click SignCancel", "wait 3", "mouse 10 700", "key mouse0", "wait 2");
        Assert.True(card.gameObject.activeSelf && !card.GetPersonalID.Value);
        Assert.Equal(GameStateManager.GameState.Playing, GameStateManager.CurrentState);
        string signed = run.Run("click IDCard", "wait 4", "key mouse0", "wait 2", "type NameField abc", "type HobbyField go 1", "click SignConfirm", "wait 8");
        Assert.Equal(new[] { "ＡＢＣ", "GＯ １" }, new[] { card.Name.Value, card.Habbit.Value });
        Assert.Contains("notebook: note, IDPage\ntext: ＡＢＣ", signed);
        Assert.False(card.gameObject.activeSelf);
        run.Run("key mouse0", "wait 3", "load Scene12_ClassroomBuildingConnect", "wait 2");
        Assert.Null(HostRun.Find<SignCardInteractable>());
        new HostRun("Scene12_ClassroomBuildingConnect").Run("wait 2");
        Assert.Null(HostRun.Find<SignCardInteractable>());
    }

    // J28: rice dropped on the monster or the bar stays; on the ground it leaves the bar, a copy at the player's feet lures the monster; grass stuns a monster
    // within 0.2 for 30 s, then frees it and is gone.
    [Fact]
    public void RiceLuresAndGrassStunsTheMonster()
    {
        HostRun run = new HostRun("A1_S3");
        ItemManager items = GameCore.instance.itemManager;
        items.myItems.AddRange(items.allItems.Where(i => i.name == "Rice" || i.name == "Grass"));
        // The monster far off, where it does not see the player.
        LittleCanMonsterController monster = HostRun.Find<LittleCanMonsterController>();
        run.Run("wait 0.5");
        Vector3 far = monster.transform.position + new Vector3(30f, 0f, 0f), slot = items.nodes[1].transform.position;
        // Mistakes: onto the monster (frozen, as a close-up freezes it) or the bar's strip: the icon returns, white again.
        LittleCanMonsterController.forceIdle();
        monster.transform.position = GameCore.instance.mainCharacterController.transform.position - new Vector3(4f, 0f, 0f);
        string missed = run.Run("wait 2.5", "drag Rice LittleCan", "drag Rice ItemSlot3", "wait 1");
        LittleCanMonsterController.cancelForceIdle();
        Assert.DoesNotContain("items: Grass", missed);
        Assert.Empty(Object.FindObjectsOfType<FootTailRiceOnScene>());
        Assert.Equal(slot, items.nodes[1].transform.position);
        Assert.Equal(Color.white, items.nodes[1].Sprite.color);
        monster.transform.position = far;
        Assert.Contains("items: Grass", run.Run("drag Rice -9", "wait 1"));
        // After each drop the drag is over: not dragging, unlocked, icons at full size.
        Assert.False(items.Dragging || items.Locked || items.nodes.Any(n => n.Small));
        FootTailRiceOnScene rice = Object.FindObjectsOfType<FootTailRiceOnScene>().Single();
        Assert.Equal(GameCore.instance.mainCharacterController.transform.position.y - 0.5f, rice.transform.position.y, 2);
        Assert.Same(rice, monster.footTail);
        run.Run("drag Grass -9", "wait 0.5");
        AiGrass grass = Object.FindObjectsOfType<AiGrass>().Single();
        monster.transform.position = grass.transform.position + new Vector3(0.1f, 0f, 0f);
        run.Run("wait 1");
        Assert.Equal(LittleCanMonsterController.MonsterState.Stun, monster.currentState);
        run.Run("wait 30");
        Assert.NotEqual(LittleCanMonsterController.MonsterState.Stun, monster.currentState);
        Assert.Empty(Object.FindObjectsOfType<AiGrass>());
    }

    // J28, with the camera away from 0: grass and rice dropped on the ground land at the points they are dropped on.
    [Fact]
    public void DroppedItemsLandWhereTheyAreDropped()
    {
        HostRun run = new HostRun("A1_S3");
        run.Run("wait 2", "click RicePickup", "wait 6", "click GrassPickup", "wait 6");
        Assert.True(Camera.main.transform.position.x < -1f);
        run.Run("drag Grass 4", "drag Rice -1", "wait 0.5");
        Assert.Equal(4f, Object.FindObjectsOfType<AiGrass>().Single().transform.position.x, 1);
        Assert.Equal(-1f, Object.FindObjectsOfType<FootTailRiceOnScene>().Single().transform.position.x, 1);
    }

    // PuzzleItemCheckAction: in a puzzle a part that takes items passes and another not; in play an object's own
    // handler runs (the icon goes back), an object without one gets the default line, bare ground nothing.
    [Fact]
    public void ItemCheckOutcomes()
    {
        new HostRun("Scene14_HealthCenter").Run("wait 1");
        GameCore core = GameCore.instance;
        ItemInterface key = core.itemManager.allItems[0], used = null;
        List<bool> done = new List<bool>();
        PuzzleInteractable part = new GameObject("Part").AddComponent<PuzzleInteractable>();
        Interactable thing = new GameObject("Thing").AddComponent<Interactable>();
        GameStateManager.CurrentState = GameStateManager.GameState.Puzzle;
        core.puzzleManager.MouseInteractable = part;
        core.itemManager.PuzzleItemCheckAction(key, false, done.Add);
        part.OnItemInteraction = i => { };
        core.itemManager.PuzzleItemCheckAction(key, false, done.Add);
        GameStateManager.CurrentState = GameStateManager.GameState.Playing;
        core.touchController.MouseInteractable = thing;
        core.itemManager.PuzzleItemCheckAction(key, false, done.Add);
        thing.onItemInteraction = i => used = i;
        core.itemManager.PuzzleItemCheckAction(key, false, done.Add);
        core.touchController.MouseInteractable = null;
        core.itemManager.PuzzleItemCheckAction(key, false, done.Add);
        Assert.Equal(new[] { false, true, true, false, false }, done);
        Assert.Same(key, used);
    }

    // Items and pages are saved by name and found again in the registers (unknown names dropped); the page index moves
    // on next and previous within a tab, stops at its ends, and each tab keeps its own.
    [Fact]
    public void SavedByNameAndPagesBrowsed()
    {
        HostRun run = new HostRun("Scene14_HealthCenter");
        run.Run("wait 1");
        ItemManager items = GameCore.instance.itemManager;
        NotebookManager book = GameCore.instance.noteBookManager;
        items.myItems.AddRange(items.allItems.Where(i => i.name == "Bandage" || i.name == "Key"));
        JSONObject saved = items.ToJSON();
        saved.Add("Gone");
        items.LoadJSON(saved);
        Assert.Equal(new[] { "Key", "Bandage" }, items.myItems.Select(i => i.name));
        book.labels[0].pages.AddRange(book.allPages.Where(p => p.name == "BoxPage" || p.name == "IDPage"));
        book.labels[1].pages.Add(book.allPages.First(p => p.name == "SpyNote"));
        book.LoadJSON(book.ToJSON());
        Assert.Equal(new[] { "BoxPage", "IDPage", "SpyNote", "Settings" }, book.labels.SelectMany(l => l.pages).Select(p => p.name));
        Assert.Equal(NotebookManager.NotebookMode.clue, book.currentMode);
        book.ShowNotebook();
        run.Run("wait 1");
        book.ChangeMode(NotebookManager.NotebookMode.note);
        List<int> index = new List<int>();
        foreach (System.Action a in new System.Action[] { book.NextPage, book.NextPage, () => book.ChangeMode(NotebookManager.NotebookMode.clue), () => book.ChangeMode(NotebookManager.NotebookMode.note), book.PreviousPage, book.PreviousPage })
        {
            a();
            index.Add(book.currentPageIndex);
        }
        Assert.Equal(new[] { 1, 1, 0, 1, 0, 0 }, index);
    }

    // The card's text as the ID page shows it: lower case first, full-width letters but g, h, j, p, y, full-width digits
    // and stops.
    [Fact]
    public void TextNormalizeWidensLettersDigitsAndStops()
    {
        Assert.Equal("ＡＢ，１GHJPY。", new GameObject().AddComponent<SignCardInteractable>().TextNormalize("aB,1ghjpy."));
    }
}
