// The scene files' part for act 1's bars, bloody desk and the way on (A1_S14 to A1_S16); see Scenes.cs.
using UnityEngine;

public static partial class Scenes
{
    // A1_S14, the bars: the bar drawn in front of Ray or behind him by his side of x 11.9; the ghost after the sink key.
    static void A1_S14(SceneBuilder b)
    {
        Act1Scene<AudioLogic_A1_S14>(b, "A1_S14", -8f, 16f);
        Ambience<AudioLogic_A1_S14>(b, "A1_S14");
        SpriteRenderer bar = b.Add<SpriteRenderer>("Bar");
        b.Add<A1_S14_BarLogic>("Bar", l =>
        {
            l.barSpriteRenderer = bar;
            l.Blocker = b.Obj("Blocker", bar.transform);
            l.ray = b.Obj("Ray");
        });
        b.Add<A1_S14_GhostLogic>("GhostLogic", l =>
        {
            l.savable = b.Add<A1_S5_Savable>("A1_S5_Savable", s => s.A1_S8_KeyGot = Global<SavableBoolean>("A1_S8_KeyGot"));
            l.ghost = b.Obj("Ghost", null, 4f, -1f);
        });
        Leave(b, "ToGamble", -7.5f, "A1_S13", 6f);
        Leave(b, "ToDesk", 15f, "A1_S15", -6f);
    }

    // A1_S15, the bloody desk: its close-up takes the blood, then the notebook; the doors blocked between the two.
    static void A1_S15(SceneBuilder b)
    {
        Act1Scene<AudioLogic_A1_S15>(b, "A1_S15", -8f, 8f);
        Ambience<AudioLogic_A1_S15>(b, "A1_S15");
        Interactable desk = Clickable(b, "Desk", 0f, Interactable.InteractType.ToObjectPosition, Interactable.HintType.ColorChange, MainCharacterController.MoveState.FaceIn);
        PuzzleInterface puzzle = CloseUp(b, "DeskCloseUp", 100f);
        PuzzleInteractable top = Part(b, puzzle, "BloodyDesk", 0f, 0f);
        top.GetComponent<BoxCollider2D>().size = new Vector2(2f, 2f);
        b.Add<A1_S15_BloodyDeskLogic>("DeskLogic", l =>
        {
            l.puzzle = puzzle;
            l.deskInteractable = desk;
            l.desk = top;
            l.bloodItem = Item("BloodBowl");
            l.noteItem = Item("Notebook");
            l.notePage = Page("DeskNote");
            l.blood = b.Obj("Blood", top.transform);
            l.bloodSpriteRenderer = b.Add<SpriteRenderer>("Blood", r => r.color = new Color(1f, 1f, 1f, 0f));
            l.bloodOnDeskOb = b.Obj("BloodOnDesk", desk.transform);
            l.questionHint = b.Obj("Desk.QuestionHint", desk.transform);
            foreach (string n in new[] { "afterSplattedBlood", "beforeUsingNoteBook", "firstTimeCheckDesk", "afterBloodSplattedCheckDesk", "afterNoteGotCheckDesk" })
                typeof(A1_S15_BloodyDeskLogic).GetField(n).SetValue(l, Talk(b, "Desk." + n));
            l.savable = b.Add<A1_S15_savable>("A1_S15_savable");
            // The blockers: a wall before each door.
            l.BlockFongDoorFront = b.Obj("BlockFongDoorFront", null, 6.5f, -2f);
            l.BlockFongDoorBack = b.Obj("BlockFongDoorBack", null, -6.5f, -2f);
            foreach (GameObject block in new[] { l.BlockFongDoorFront, l.BlockFongDoorBack })
                b.Obj(block.name + ".Wall", block.transform).AddComponent<BoxCollider2D>().size = new Vector2(0.5f, 3f);
        });
        TeleportScript back = Leave(b, "ToBars", -7.5f, "A1_S14", 14f);
        back.setRayPos = true;
        back.rayType = TeleportScript.PositionType.PositionX;
        back.rayPositionX = 13f;
        Leave(b, "ToNext", 7.5f, "A1_S16", -5f);
    }

    // A1_S16: its sound, and the way on to the chase.
    static void A1_S16(SceneBuilder b)
    {
        Act1Scene<AudioLogic_A1_S16>(b, "A1_S16", -6f, 6f);
        Ambience<AudioLogic_A1_S16>(b, "A1_S16");
        Leave(b, "ToChase", 5f, "A1_S17", -7f);
    }
}
