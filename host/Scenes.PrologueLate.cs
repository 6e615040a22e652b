// The scene files' part for the later prologue scenes (the night corridor ...); see Scenes.cs.
using System.Collections.Generic;
using UnityEngine;

public static partial class Scenes
{
    // Scene 17, the classroom building's first floor at night: Wei's classroom doors (Scene 18 before the bandage,
    // Scene 19 after it); once the bandage is got, a zone before the window walks the player to it and to the door.
    static void Scene17(SceneBuilder b)
    {
        GameScene(b, -10f, 10f);
        PlayerTouchTrigger zone = Trigger(b, "WindowTrigger", 2f);
        zone.transform.parent.gameObject.SetActive(true);
        b.Add<Scene17_AfterBandageLogic>("AfterBandage", l =>
        {
            l.savable = b.Add<Scene17_Savable>("AfterBandage", s => s.badageGot = Global<SavableBoolean>("BandageGot"));
            l.trigger = zone;
            l.boxCollider = zone.GetComponent<BoxCollider2D>();
            l.lookWindow = b.Obj("LookWindow", null, 5f, -2f).transform;
            l.DoorPos = b.Obj("DoorPos", null, 8f, -2f).transform;
            l.whereRayDialogue = Lines(b, "AfterBandage.whereRayDialogue");
            l.teleportScript = b.Add<TeleportScript>(Door(b, "FrontDoorS19", 8f, Interactable.InteractType.ToObjectPosition).name, t =>
            {
                t.levelName = "Scene19_WeiClassroom_Flooded";
                t.type = TeleportScript.PositionType.Percentage;
                t.playerPos = 50;
                b.None(t, "beforeBubbleDialogue");
            });
            l.frontDoorS19 = l.teleportScript.gameObject;
        });
    }
}
