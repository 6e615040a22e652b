/*
 * Runs a scripted routine for Ray: it goes through a list of talk nodes, each optionally walking
 * Ray near a target and then showing its sentences in a bubble one after another. The state field
 * drives it: PlayNext picks a node and sets movingTo, arrival switches to talking, Update times
 * each sentence's remainTime and idleTime, and PlayNext runs again when a node's sentences run
 * out, with endPolicy deciding what follows the last node. Play, Pause, Resume and Stop are the
 * outside controls; with SaveWithSavable the node index and end flag are loaded in Start and
 * stored in OnDestroy.
 */
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;

public class GenericRayBehaviorLogic : MonoBehaviour {


    [System.Serializable]
    public class RayRandomTalkNode
    {
        public Transform TalkedTarget;
        public float RangeX;
        public MainCharacterController.MoveState facingDirection;
        public DialoguerManager.Side dialogueSide;
        public bool RunOrWalk;
        public List<RayTalkSentence> sentences;
    }

    [System.Serializable]
    public class RayTalkSentence
    {
        [TextArea]
        public string sentence;
        public float remainTime = 3;
        public float idleTime = 2;
    }

    public bool AutoPlay = true;
    public RayController RayPointer;
    public RayRandomTalkPool RayTalkPool;

    public bool Randomized;
    private BubbleDialogueController RayBubbleController;
    /// <summary>
    /// Playback order for this routine, filled once in Play while uninit, either in pool order or
    /// shuffled; NodeIndex indexes into it.
    /// </summary>
    private List<RayRandomTalkNode> CurrentPools = new List<RayRandomTalkNode>();

    public EndPolicy endPolicy;
    [EasyEditor.Visibility("endPolicy", EndPolicy.Cutomized)]
    public UnityEngine.Events.UnityEvent endEvent;

    public SavePolicy savePolicy;
    [EasyEditor.Visibility("savePolicy", SavePolicy.SaveWithSavable)]
    public SavableFloat currentIndex;
    [EasyEditor.Visibility("savePolicy", SavePolicy.SaveWithSavable)]
    public SavableBoolean isEnd;
    private RayRandomTalkNode currentNode;
    public RayGenericBehaviorState state = RayGenericBehaviorState.uninit;

    [HideInInspector]
    public float Counter = 0;
    [HideInInspector]
    public int NodeIndex = 0;
    [HideInInspector]
    public int SentenceIndex = 0;//in group talk

    /// <summary>
    /// Builds a random order by inserting each entry at a position from 0 up to the current count,
    /// since the int Random.Range excludes its upper bound: with A, B, C, B goes before or after A,
    /// then C into any of three places.
    /// </summary>
    void ReRandom()
    {
        Debug.Log("Random");
        CurrentPools.Clear();
        List<RayRandomTalkNode> Temps = new List<RayRandomTalkNode>();
        Temps.AddRange(RayTalkPool.RayTalkPools);
        for (int i = 0; i < RayTalkPool.RayTalkPools.Count; i++)
        {
            CurrentPools.Insert(Random.Range(0, CurrentPools.Count + 1), Temps[i]);
        }
    }

    public void Play()
    {
        // After the routine has ended, only FollowPlayer reacts, by restarting the follow; the
        // node routine never resumes.
        if (state == RayGenericBehaviorState.end)
        {
            if (endPolicy == EndPolicy.FollowPlayer)
            {
                GameCore.instance.rayControl.StartFollow();
            }
            return;
        }
        // Drops a Play still scheduled by Resume so it can't fire a second time.
        CancelInvoke();
        if (RayPointer == null)
        {
            RayPointer = GameCore.instance.rayControl;
        }
        if (RayBubbleController==null)
        {
            RayBubbleController = RayPointer.GetComponent<BubbleDialogueController>();
        }
        // A stopped routine keeps the order it already has, since the pool is only filled from
        // uninit.
        if (state==RayGenericBehaviorState.uninit)
        {
            if (Randomized)
            {
                ReRandom();
            }
            else
            {
                CurrentPools.AddRange(RayTalkPool.RayTalkPools);             
            }
        }
        PlayNext();
    }
    public void Pause()
    {
        if (state == RayGenericBehaviorState.end)
        {
            return;
        }
        if (state== RayGenericBehaviorState.idle)//for smooth pause,if pause at idle state,next value text will be skipped
        {
            // At idle the current sentence has already been shown, so the index moves on, but it
            // is capped at the last sentence so sentences[SentenceIndex] stays in range after
            // Play.
            if (SentenceIndex<currentNode.sentences.Count-1)
            {
                SentenceIndex++;
            }
        }
        CancelInvoke();
        // While pausing, the next PlayNext keeps both indices and replays the current node from
        // that sentence, walking back to its target first.
        state = RayGenericBehaviorState.pausing;
        RayPointer.ForceIdle();
        RayBubbleController.SetOnMission(false);
    }

    public void Resume(float idleTime = 5)
    {
        if (state == RayGenericBehaviorState.end)
        {
            Play();
            return;
        }
        // Play runs after idleTime seconds, five by default; an ended routine is passed to Play at
        // once.
        Invoke(nameof(Play), idleTime);
    }

    public void Stop()
    {
        // A Resume still waiting would play the routine again.
        CancelInvoke();
        Counter = 0;
        NodeIndex = 0;
        SentenceIndex = 0;
        state = RayGenericBehaviorState.stopped;
        RayBubbleController.SetOnMission(false);
        RayPointer.ForceIdle();
    }

    public void PlayNext() {
        // On the first play NodeIndex is left as is, so a saved index from Start is honoured; after a
        // Stop it is 0, so the first node plays again.
        if (state==RayGenericBehaviorState.uninit || state==RayGenericBehaviorState.stopped)
        {
            SentenceIndex = 0;
        }
        else if (state!=RayGenericBehaviorState.pausing)
        {
            NodeIndex++;
            // The pool must not be empty: with three nodes, NodeIndex 3 wraps to 3 % 3 = 0.
            if(NodeIndex >= CurrentPools.Count)
            {         
                if (endPolicy==EndPolicy.Loop)
                { 
                    NodeIndex = NodeIndex % CurrentPools.Count;
                }
                else if (endPolicy==EndPolicy.ReRandomAndLoop)
                {
                    ReRandom();
                    NodeIndex = NodeIndex % CurrentPools.Count;
                }
                else if (endPolicy == EndPolicy.FollowPlayer)
                {                 
                    RayPointer.StartFollow();
                    state = RayGenericBehaviorState.end;
                    return;

                }
                else if(endPolicy==EndPolicy.Cutomized)
                {
                    // endEvent runs once; with the state at end, later Play calls only return.
                    endEvent?.Invoke();
                    state = RayGenericBehaviorState.end;
                    return;
                }

            }
            SentenceIndex = 0;
        }
        Counter = 0;
        currentNode = CurrentPools[NodeIndex];
        state = RayGenericBehaviorState.movingTo;
        if (currentNode.TalkedTarget != null)
        {
            float targetPos;
            // Stops RangeX short of the target on Ray's side: target at x 10 and RangeX 2, Ray at
            // 4 goes to 8 and Ray at 15 goes to 12.
            if (currentNode.TalkedTarget.transform.position.x > RayPointer.transform.position.x)
            {
                targetPos = currentNode.TalkedTarget.transform.position.x - currentNode.RangeX;
            }
            else
            {
                targetPos = currentNode.TalkedTarget.transform.position.x + currentNode.RangeX;
            }
            RayPointer.WalkToTarget(targetPos, () => {
                // A Pause or Stop during the walk changes the state, and then arrival must not
                // start talking.
                if (state == RayGenericBehaviorState.movingTo)//for safety sake
                {
                    RayPointer.SetFace(currentNode.facingDirection);
                    RayBubbleController.SetOnMission(true);
                    RayBubbleController.side = currentNode.dialogueSide;
                    RayBubbleController.SetDialogueText(currentNode.sentences[SentenceIndex].sentence);
                    state = RayGenericBehaviorState.talking;
                }
            }, currentNode.RunOrWalk);
        }
        else
        {
            RayPointer.SetFace(currentNode.facingDirection);
            RayBubbleController.SetOnMission(true);
            RayBubbleController.side = currentNode.dialogueSide;
            RayBubbleController.SetDialogueText(currentNode.sentences[SentenceIndex].sentence);
            state = RayGenericBehaviorState.talking;
        }     
    }
    
    private void OnDestroy()
    {
        if (savePolicy==SavePolicy.SaveWithSavable)
        {
            // NodeIndex is the node in progress, so after a reload that node replays from its
            // first sentence.
            currentIndex.Value = NodeIndex;
            isEnd.Value = state==RayGenericBehaviorState.end;
        }
    }
    private void Start()
    {
        if (savePolicy == SavePolicy.SaveWithSavable)
        {
            // The saved float is truncated to an int.
            NodeIndex = (int)currentIndex.Value;
            if (isEnd.Value)
            {
                state = RayGenericBehaviorState.end;
            }
        }

        if (AutoPlay)
        {
            GameCore.instance.OnLevelFadeOutDone.AddListener(() =>
            {
                Play();
            });
        }
    }

    public enum EndPolicy
    {
        Loop,
        ReRandomAndLoop,
        FollowPlayer,
        Cutomized,
    }

    public enum RayGenericBehaviorState
    {
        uninit,
        movingTo,
        talking,
        idle,
        pausing,
        stopped,
        end
    }
    public enum SavePolicy
    {
        DontSave,
        SaveWithSavable
    }

    private void Update() {
        if (state==RayGenericBehaviorState.talking)
        {      
            // With remainTime 3 the bubble shows for about three seconds of frames, then hides and
            // the idle gap begins.
            if (Counter < currentNode.sentences[SentenceIndex].remainTime)
            {
                Counter += Time.deltaTime;
            }
            else
            {
                Counter = 0;
                RayBubbleController.SetOnMission(false);
                state = RayGenericBehaviorState.idle;
            }
        }
        else if (state==RayGenericBehaviorState.idle)
        {
            if (Counter<currentNode.sentences[SentenceIndex].idleTime)
            {
                Counter += Time.deltaTime;
            }
            else
            {
                Counter = 0;
                SentenceIndex++;
                // Past the last sentence the node is done and PlayNext moves on according to
                // endPolicy.
                if (SentenceIndex < currentNode.sentences.Count)
                {                
                    RayBubbleController.SetOnMission(true);
                    RayBubbleController.SetDialogueText(currentNode.sentences[SentenceIndex].sentence);
                    state = RayGenericBehaviorState.talking;
                }
                else
                {
                    PlayNext();
                }
            }
        }
    }
}
