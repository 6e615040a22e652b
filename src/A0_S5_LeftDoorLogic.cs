/*
 * Each frame, this reads two flags from rayLogic and switches which left-door parts are active.
 * Once the necklace is taken, only the door audio and the teleport are on. Otherwise, once
 * FongWaked is set, only the second observable is on. Before either flag, only the first
 * observable is on. The necklace flag is checked first, so it wins when both are true.
 */
using UnityEngine;

public class A0_S5_LeftDoorLogic : MonoBehaviour
{
    // Start is called before the first frame update
    public TeleportScript teleportScript;
    public Observable leftDoorObservable1;
    public Observable leftDoorObservable2;
    public BigHallRayLogic rayLogic;

    public Interactable leftDoorInteractable;
    public InteractAudio leftDoorAudio;

    void Start()
    {
        leftDoorInteractable.interaction += delegate ()
        {
            
            return;
        };
    }

    // Update is called once per frame
    void Update()
    {
        // All three branches set the same interact type; only the enabled components differ
        // between them.
        if (rayLogic.NecklaceGot.Value == true) // 右门
        {
            leftDoorAudio.enabled = true;
            leftDoorObservable1.enabled = false;
            leftDoorObservable2.enabled = false;
            teleportScript.enabled = true;
            leftDoorInteractable.interactType = Interactable.InteractType.ChaseObjectRange;
        }
        else if (rayLogic.FongWaked.Value == true) // 左门
        {
            leftDoorAudio.enabled = false;
            leftDoorObservable1.enabled = false;
            leftDoorObservable2.enabled = true;
            teleportScript.enabled = false;
            leftDoorInteractable.interactType = Interactable.InteractType.ChaseObjectRange;
        }
        else // 基本不锁
        {
            leftDoorAudio.enabled = false;
            leftDoorObservable1.enabled = true;
            leftDoorObservable2.enabled = false;
            teleportScript.enabled = false;
            leftDoorInteractable.interactType = Interactable.InteractType.ChaseObjectRange;
        }
    }
}
