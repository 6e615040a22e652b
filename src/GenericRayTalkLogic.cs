/*
 * Runs a repeating conversation with the ray. Each interaction plays the entry of dialogues
 * indexed by the saved TalkedCount. InteractionDone, called when that entry completes, advances
 * and wraps the counter and restores play. Start wires both handlers onto rayInteraction, so
 * nothing responds until it has run. The handlers, the completion callbacks and InteractionDone
 * share currentNode, which is set at the start of each talk. Using an item on the ray takes a
 * separate path through the ray item interaction manager.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;


public class GenericRayTalkLogic : MonoBehaviour
{
    public bool RepeatLast = true;
    public GenericRayBehaviorLogic genericRayBehaviorLogic = null;
    /// <summary>
    /// Saved index into dialogues, stored as a float and truncated to int when read;
    /// increment-then-wrap keeps it below dialogues.Count once it starts in range.
    /// </summary>
    public SavableFloat TalkedCount;
    public Interactable rayInteraction;
    BubbleDialogueController bubble;

    /// <summary>
    /// Entries in play order; must be non-empty, because the interaction handler indexes it
    /// directly.
    /// </summary>
    public List<GenericRayStruct> dialogues;

    /// <summary>
    /// Entry of the talk in progress; InteractionDone reads its advanced and events, so it must not
    /// run before the first interaction has set this.
    /// </summary>
    GenericRayStruct currentNode;

    public enum RayTalkType
    {
        LihueiDialogue = 0,
        BubbleDialogue = 1,
        BubbleMurmur = 2,
        Customized = 3
    }

    /// <summary>
    /// One dialogue entry; only the data block matching talkType is read, alongside events and
    /// advanced.
    /// </summary>
    [System.Serializable]
    public class GenericRayStruct
    {
        public RayTalkType talkType = RayTalkType.LihueiDialogue;
        public LiheuiDialogueData ligeuiData;
        public BubbleDialogueData bubbleData;
        public BubbleMurMurData murmurData;
        public CustomizedData customizedData;
        public Events events;
        public Advanced advanced;
    }

    [System.Serializable]
    public class LiheuiDialogueData
    {
        public LiHeuiDialogueList dialogues;
        public bool AutoPositionAndFacing = true;
    }

    [System.Serializable]
    public class BubbleDialogueData
    {
        public BubbleDialogueList dialogues;
        public bool AutoPositionAndFacing = true;
    }

    [System.Serializable]
    public class BubbleMurMurData
    {
        public MurmurData data;
    }

    [System.Serializable]
    public class CustomizedData
    {

    }

    [System.Serializable]
    public class Advanced
    {
        public bool RayFollow = true;
    }

    [System.Serializable]
    public class Events
    {
        public UnityEvent onStart;
        public UnityEvent onEnd;
    }

    /// <summary>
    /// Completion step the talk branches call: advances the counter, returns state to Playing,
    /// optionally restarts ray following, fires onEnd, then resumes the behavior logic.
    /// </summary>
    public void InteractionDone()
    {
        TalkedCount.Value++;
        // Example with three dialogues: the count goes from 2 to 3, which is not below 3, so
        // RepeatLast sets it back to 2; otherwise it becomes 0.
        if(TalkedCount.Value >= dialogues.Count){
            
            if(RepeatLast){
                // repeat the last dialogue
                TalkedCount.Value = dialogues.Count - 1;
            }else{
                // repeat all
                TalkedCount.Value = 0;
            }
        }
        GameStateManager.CurrentState = GameStateManager.GameState.Playing;

        if (currentNode.advanced.RayFollow)
        {          
            GameCore.instance.rayControl.StartFollow();
        }
        

        if( currentNode.events != null ){
            if (currentNode.events.onEnd != null)
            {
                currentNode.events.onEnd.Invoke();
            }
        }

        if(genericRayBehaviorLogic!= null)
        {
            genericRayBehaviorLogic.Resume(5f);
        }
    }

    void Start()
    {
        bubble = rayInteraction.GetComponent<BubbleDialogueController>();

        // Item use bypasses dialogues and TalkedCount; state stays Dialogue until the manager's
        // callback sets Playing.
        rayInteraction.onItemInteraction += delegate(ItemInterface item)
        {
            // use the item
            GameStateManager.CurrentState = GameStateManager.GameState.Dialogue;
            GameCore.instance.rayItemInteractionManager.StartRayInteraction(
                item,
                () => {
                    GameStateManager.CurrentState = GameStateManager.GameState.Playing;
                },

                false
            );
            
        };

        // Main talk path: pause behavior, pick the entry at TalkedCount, clear any pending murmur
        // close, enter Dialogue state, fire onStart, then branch on talkType.
        rayInteraction.interaction += () =>
        {
            if (genericRayBehaviorLogic != null)
            {
                genericRayBehaviorLogic.Pause();
            }

            // paltyer talk!
            currentNode = dialogues[(int)TalkedCount.Value];

            // Cancels a close still scheduled by an earlier murmur and closes the ray bubble now,
            // so a new talk does not start with a leftover bubble or have it closed partway
            // through.
            CancelInvoke();
            closeDialogue();

            GameStateManager.CurrentState = GameStateManager.GameState.Dialogue;

            if (currentNode.events != null && currentNode.events.onStart != null)
            {
                currentNode.events.onStart.Invoke();
            }

            if (currentNode.talkType == RayTalkType.LihueiDialogue)
            {
                // With auto-positioning, state stays Animating until the player commander's
                // callback, which switches to Dialogue and only then plays the list.
                if (currentNode.ligeuiData.AutoPositionAndFacing)
                {
                    GameStateManager.CurrentState = GameStateManager.GameState.Animating;

                    GameCore.instance.playerCommander.ForcePlayerAndRayMinDistance(0.7f,
                    () =>
                    {
                        GameStateManager.CurrentState = GameStateManager.GameState.Dialogue;
                        GameCore.instance.LiHueiController.PlayList(
                            currentNode.ligeuiData.dialogues,
                            () => { InteractionDone(); }
                        ); 
                    }
                    );
                }
                else
                {
                    GameCore.instance.LiHueiController.PlayList(
                        currentNode.ligeuiData.dialogues,
                        () => { InteractionDone(); }
                    ); 
                }


               
            }
            else if(currentNode.talkType == RayTalkType.BubbleDialogue){

                // Same sequence as the LiHuei branch, ending in a bubble dialogue whose completion
                // calls InteractionDone.
                if (currentNode.bubbleData.AutoPositionAndFacing)
                {
                    GameStateManager.CurrentState = GameStateManager.GameState.Animating;

                    GameCore.instance.playerCommander.ForcePlayerAndRayMinDistance(0.7f,
                        () =>
                        {
                            GameStateManager.CurrentState = GameStateManager.GameState.Dialogue;
                            GameCore.instance.dialogueManager.StartBubbleDialogue(
                                currentNode.bubbleData.dialogues,
                                () => { InteractionDone(); },
                                null,true, 1.0f
                            );
                        }
                    );
                }
                else
                {
                    GameCore.instance.dialogueManager.StartBubbleDialogue(
                                currentNode.bubbleData.dialogues,
                                () => { InteractionDone(); },
                                null, true, 1.0f
                            );
                }

                
                    
            }
            else if (currentNode.talkType == RayTalkType.BubbleMurmur)
            {
 
                currentNode.murmurData.data.CheckDic();

                // Murmurs show on the ray's own bubble controller, which stays marked on mission
                // until closeDialogue clears it.
                BubbleDialogueController rayBubble = GameCore.instance.rayControl.GetComponent<BubbleDialogueController>();
                rayBubble.SetOnMission(true);
                rayBubble.side = currentNode.murmurData.data.side;
                rayBubble.SetDialogueText(currentNode.murmurData.data.data);

                // Invoke finds the method by its name string, so renaming closeDialogue silently
                // stops the timed close.
                Invoke("closeDialogue", currentNode.murmurData.data.murmurTime);
                // InteractionDone runs at once, so play resumes and the counter advances while the
                // murmur is still on screen.
                InteractionDone();
            }

            
        };
    }

    /// <summary>
    /// Clears the mission flag on the ray's bubble; called before each talk and by the murmur
    /// timer.
    /// </summary>
    public void closeDialogue()
    {
        BubbleDialogueController rayBubble = GameCore.instance.rayControl.GetComponent<BubbleDialogueController>();
        rayBubble.SetOnMission(false);
    }


    void Update()
    {
        
    }

}
