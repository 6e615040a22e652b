/*
 * Stages grandma for the level and has her murmur once when fangTransform comes near. On level
 * start a coin flip makes her either walk to x = -12 with the dialogue anchor high, or stand
 * picking in a loop at progress 70 with the anchor low. The first time the horizontal distance
 * drops below 2, talkShit plays allDialogueList[dialogueIndex], and if that index isn't 0, list 0
 * follows 8 seconds later.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

public class GG_01_grandmaLogic : MonoBehaviour {
    public GrandmaLogic grandmaLogic;
    public MurmurController murmurController;
    public BubbleDialogueList dialogueList;

    public List<BubbleDialogueList> allDialogueList;
    public static int dialogueIndex = 1;
    public enum GrandmaActingType {
        walk_left,
        picking_walk,
        picking_stop,
    }
    public GameObject grandmaOB;
    public Transform fangTransform;
    public Animator grandmaAnimator;

    public Transform dialogueAnchorTrans;
    public Vector3 dialogueAnchorHigh;
    public Vector3 dialogueAnchorLow;

    public GrandmaActingType actingType;

    static float lastPosX;
    bool talked = false;
    // Start is called before the first frame update
    void Start() {
        GameCore.instance.OnLevelStarted.AddListener(() =>
        {
            // A float in [0, 2), so each branch gets about half the range: 0.7 walks, 1.3 picks.
            var randomact = Random.Range(0f, 2f);
            if (randomact < 1)
            {
                actingType = GrandmaActingType.walk_left;
            }
            else
            {
                actingType = GrandmaActingType.picking_stop;
            }

            if (actingType == GrandmaActingType.walk_left)
            {
                dialogueAnchorTrans.localPosition = dialogueAnchorHigh;
                grandmaLogic.WalkToTarget(-12, () => { });
            }
            else if (actingType == GrandmaActingType.picking_stop)
            {
                grandmaLogic.CurrentProgress = 70;
                dialogueAnchorTrans.localPosition = dialogueAnchorLow;
                grandmaAnimator.Play("Grandma_pickLoopR");
            }
        });

    }

    [EasyEditor.Inspector]
    public void talkShit()
    {
        murmurController.StartMurmurDialogue(allDialogueList[dialogueIndex], () =>
        {
            if (dialogueIndex != 0)
            {
                Invoke(nameof(secondTalk), 8);
            }
        });
    }

    public void CancelAll()
    {
        // Cancels a pending secondTalk here and any Invokes scheduled on the murmur controller.
        CancelInvoke();
        murmurController.Cancel();
        murmurController.CancelInvoke();
    }

    // Update is called once per frame
    void Update() {
        if(!talked)
        {
            // Only x counts: fang at 3.5 and grandma at 5 gives 1.5, which triggers; talked stops
            // it repeating.
            if(Mathf.Abs(fangTransform.transform.position.x - grandmaOB.transform.position.x) < 2)
            {
                talkShit();
                talked = true;
            }
        }
    }

    public void secondTalk()
    {
        murmurController.StartMurmurDialogue(allDialogueList[0], null);
    }
}
