/*
 * Runs speech bubbles for the player and for the character reached through GameCore.rayControl,
 * plus line-by-line text on dialogue interfaces. StartBubbleDialogue stores a node list and
 * callbacks. BubblePrompt then shows one node at a time and advances on input, after a timer, or
 * through a yes/no option delegate, and it runs the done callback at the end. The
 * ShowNormalDialogue overloads resolve a side, fill a text interface and store the lines in
 * currentData. Prompt steps through those lines on ForObservationDialogue, and Update keeps the
 * talking head animated while talkCounter counts down.
 */
using UnityEngine;
using System.Collections.Generic;

public class DialoguerManager : MonoBehaviour
{
    /// <summary>
    /// Seconds the talking head keeps talking after each observation line; Update counts it down
    /// with Time.deltaTime.
    /// </summary>
    public const float BubbleTalkTime = 1.2f;

    /// <summary>
    /// Default delay in seconds before a non-skippable bubble advances by itself.
    /// </summary>
    public const float Autoskiptime = 1f;

    public enum Side
    {
        BasedOnPlayer,
        BasedOnPlayerBack,
        Left,
        Right
    }

    /// <summary>
    /// bubbleIndex, bubbleCallback and dialogue describe one running bubble sequence; each
    /// StartBubbleDialogue call replaces all three.
    /// </summary>
    private int bubbleIndex = 0;
    private System.Action bubbleCallback;
    private BubbleDialogueList dialogue;

    private bool _skippable = true;

    public System.Action<bool> _optionListener;

    public void StartBubbleDialogue(BubbleDialogueList newdialogue, System.Action done = null, System.Action<bool> optionListener = null, bool skippable = true, float autoskipTime = Autoskiptime)
    {
        bubbleCallback = done;
        _optionListener = optionListener;
        dialogue = newdialogue;
        bubbleIndex = 0;
        _skippable = skippable;
        _autoskipTime = autoskipTime;
        // The first node is shown through Invoke with zero delay rather than by calling
        // BubblePrompt directly.
        Invoke("BubblePrompt", 0f);
    }

    private void BubblePrompt()
    {
        Debug.Log("Bubble:" + bubbleIndex);
        BubbleDialogueController playerBubble = GameCore.instance.mainCharacterController.GetComponent<BubbleDialogueController>();
        BubbleDialogueController rayBubble = null;
        if (GameCore.instance.rayControl != null)
        {
            rayBubble = GameCore.instance.rayControl.GetComponent<BubbleDialogueController>();
        }

        if (playerBubble == null)
        {
            Debug.LogError("There is no BubbleDialogueController on Player");
        }

        // Options are hidden on both bubbles before the node decides whether its speaker shows
        // them.
        playerBubble.ShowOption = false;
        if (rayBubble != null)
        {
            rayBubble.ShowOption = false;
        }


        // At the end of the list the callback is copied and cleared before it runs, so a done
        // callback that starts a new sequence keeps its own callback; _skippable is reset to true
        // for the next caller.
        if (bubbleIndex >= dialogue.nodes.Count)
        {
            System.Action callback = bubbleCallback;
            bubbleCallback = null;
            playerBubble.SetOnMission(false);

            if (rayBubble != null)
            {
                rayBubble.SetOnMission(false);
            }

            if (callback != null)
            {
                callback();
            }

            _skippable = true;
        }
        else
        {
            BubbleDialogueList.Node currentnode = dialogue.nodes[bubbleIndex];

            // Only the speaking bubble is put on mission and the other is switched off; the side
            // comes from the node.
            if (currentnode.speaker == BubbleDialogueList.Speaker.Player)
            {
                playerBubble.SetOnMission(true);
                playerBubble.SetDialogueText(currentnode.content);
                if (rayBubble != null)
                {
                    rayBubble.SetOnMission(false);
                }
                playerBubble.ShowOption = currentnode.advance.ShowYesNoOption;
                playerBubble.side = currentnode.side;
            } else if (currentnode.speaker == BubbleDialogueList.Speaker.Ray)
            {
                if (rayBubble != null)
                {
                    rayBubble.SetOnMission(true);
                    rayBubble.SetDialogueText(currentnode.content);
                    playerBubble.SetOnMission(false);
                    rayBubble.ShowOption = currentnode.advance.ShowYesNoOption;
                    rayBubble.side = currentnode.side;
                } else
                {
                    // With no Ray bubble, the code still goes on to schedule the advance below, so
                    // the sequence continues past this node.
                    Debug.LogError("There is no BubbleDialogueController on Ray");
                }
            }


            // An option node waits only for BubbleOptionManager to call this delegate; the return
            // skips both the input wait and the timer.
            if (currentnode.advance.ShowYesNoOption)
            {
                GameCore.instance.BubbleOptionManager.waitForOptionInput = delegate (bool result)
                {
                    if (_optionListener != null)
                    {
                        // The next node is shown before the listener runs. The listener is taken and
                        // cleared first, so one StartBubbleDialogue call notifies it only once, and a
                        // sequence that the done callback starts keeps its own listener.
                        System.Action<bool> listener = _optionListener;
                        _optionListener = null;
                        dialogue.optionResult = result;
                        bubbleIndex++;
                        BubblePrompt();
                        listener(result);
                    }

                    // custom method callback
                    if (currentnode.advance.endEvent != null)
                    {
                        // endEvent and then result run after any advance and listener call above.
                        currentnode.advance.endEvent.Invoke();
                    }

                    // default method callback
                    if (currentnode.advance.result != null)
                    {
                        currentnode.advance.result.Invoke();
                    }

                };
                return;
            }
            // Skippable nodes advance on the next input reported by touchController. Others
            // advance after _autoskipTime seconds, for example 1 second with the default.
            if (_skippable)
            {
                GameCore.instance.touchController.WaitForInput(delegate
                {
                    Skip();
                });
            }
            else
            {
                Invoke("Skip", _autoskipTime);
            }
        }
    }

    /// <summary>
    /// Runs the shown node's endEvent before moving on, so a node left by input or timer fires its
    /// end event once.
    /// </summary>
    private void Skip()
    {
        BubbleDialogueList.Node currentnode = dialogue.nodes[bubbleIndex];
        if (currentnode.advance.endEvent != null)
        {
            currentnode.advance.endEvent.Invoke();
        }
        bubbleIndex++;
        BubblePrompt();
    }

    public TextDialogueInterface ForObservationDialogue;

    public List<TextDialogueInterface> allDialogueInterface;

    /// <summary>
    /// Returns the first interface in list order whose OnMission is false; when every one is busy,
    /// it logs an error and returns null.
    /// </summary>
    public TextDialogueInterface GetIdleDialogue()
    {
        foreach(TextDialogueInterface dI in allDialogueInterface)
        {
            if (dI.OnMission == false)
            {
                return dI;
            }
        }

        Debug.LogError("Too Many Dialogue Used");

        return null;
    }

    public void ShowMissionDialogue(string dialogueMessage, TextDialogueInterface currentDialogue ,Transform followTarget, Side side, System.Action dialogueDone = null)
    {
        // A negative z scale wins over x: a follow target scaled (1, 1, -1) gives Left, (1, 1, 1)
        // gives Right and (-1, 1, 1) gives Left.
        if (side == Side.BasedOnPlayer)
        {
            if (followTarget.transform.localScale.z < 0)
            {
                side = Side.Left;
            }
            else
            if (followTarget.transform.localScale.x > 0)
            {
                side = Side.Right;
            }
            else
            {
                side = Side.Left;
            }
        }
        else
        if (side == Side.BasedOnPlayerBack)
        {
            // BasedOnPlayerBack is the mirror case: (1, 1, -1) gives Right, and (1, 1, 1) gives
            // Left.
            if (followTarget.transform.localScale.z < 0)
            {
                side = Side.Right;
            }
            else
            if (followTarget.transform.localScale.x > 0)
            {
                side = Side.Left;
            }
            else
            {
                side = Side.Right;
            }
        }


        currentDialogue.Text = dialogueMessage;
        currentDialogue.Show();
        currentDialogue.AutoFollow(followTarget, side);
    }


    private int index;

    private List<string> currentData = new List<string>();


    public bool ObservationTalk = false;


    public float talkCounter;

    /// <summary>
    /// The overloads without an interface always use ForObservationDialogue, and they set
    /// ObservationTalk and talkCounter after the inner call has shown the first line.
    /// </summary>
    public void ShowNormalDialogue(List<string> dialogueMessage, Transform followTarget, Side side, System.Action dialogueDone = null)
    {
        ShowNormalDialogue(dialogueMessage, ForObservationDialogue, followTarget, side, dialogueDone);
        ObservationTalk = true;
        talkCounter = BubbleTalkTime;
    }

    public void ShowNormalDialogue(string dialogueMessage, Transform followTarget, Side side, System.Action dialogueDone = null)
    {
        List<string> data = new List<string>();
        data.Add(dialogueMessage);
        ShowNormalDialogue(data, ForObservationDialogue, followTarget, side, dialogueDone);
        ObservationTalk = true;
        talkCounter = BubbleTalkTime;
    }

    public void ShowNormalDialogue(string dialogueMessage, TextDialogueInterface currentDialogue, Transform followTarget, Side side, System.Action dialogueDone = null)
    {
        List<string> data = new List<string>();
        data.Add(dialogueMessage);
        ShowNormalDialogue(data, currentDialogue, followTarget, side, dialogueDone);
    }

    public void CloseObserve()
    {
        ForObservationDialogue.Hide();
    }

    public void ShowNormalDialogue(List<string> dialogueMessage, TextDialogueInterface currentDialogue, Transform followTarget, Side side, System.Action dialogueDone = null)
    {
        // Unlike ShowMissionDialogue, only the x scale is read here, and an x of 0 counts as
        // facing left.
        if (side == Side.BasedOnPlayer)
        {
            if (followTarget.transform.localScale.x > 0)
            {
                side = Side.Right;
            }
            else
            {
                side = Side.Left;
            }
        }
        else
        if (side == Side.BasedOnPlayerBack)
        {
            if (followTarget.transform.localScale.x > 0)
            {
                side = Side.Left;
            }
            else
            {
                side = Side.Right;
            }
        }

        // The lines are copied, so later changes to the caller's list do not alter what Prompt
        // shows; dialogueMessage needs at least one line for the [0] read.
        currentData.Clear();
        currentData.AddRange(dialogueMessage);

        _dialogueDone = dialogueDone;
        currentDialogue.Text = dialogueMessage[0];

        currentDialogue.AutoFollow(followTarget, side);

        index = 0;

        currentDialogue.Show();
    }

    public System.Action _dialogueDone;

    public void Prompt()
    {

        index++;

        talkCounter = BubbleTalkTime;

        if (index < currentData.Count)
        {
            ForObservationDialogue.Text = currentData[index];
            ObservationTalk = true;
        }
        else
        {
            ForObservationDialogue.Hide();
            ObservationTalk = false;
            if (GameCore.instance.mainCharacterController != null)
            {
                GameCore.instance.mainCharacterController.talkedHeadController.Talking = false;
            }
            // The action is cleared before it runs, so a done action that opens a new dialogue
            // keeps its own action.
            System.Action done = _dialogueDone;
            _dialogueDone = null;
            if (done != null)
            {
                done();
            }
        }
    }


    /// <summary>
    /// Closes the observation while it is shown (ObservationTalk only says the head still talks).
    /// </summary>
    public void KillObservableDialogue()
    {
        // The closing steps are the same as at the end of Prompt, including taking and clearing
        // _dialogueDone before calling it.
        if (ForObservationDialogue.OnMission)
        {
            ForObservationDialogue.Hide();
            ObservationTalk = false;
            if (GameCore.instance.mainCharacterController != null)
            {
                GameCore.instance.mainCharacterController.talkedHeadController.Talking = false;
            }
            System.Action done = _dialogueDone;
            _dialogueDone = null;
            if (done != null)
            {
                done();
            }
        }
    }

    /// <summary>
    /// Each StartBubbleDialogue call overwrites this value; it is read when Skip is scheduled for a
    /// non-skippable node.
    /// </summary>
    public float _autoskipTime = Autoskiptime;

    // Use this for initialization
    void Start()
    {
    }

    // Update is called once per frame
    void Update()
    {
        // With talkCounter at 1.2 and 60 frames per second, the counter drops below zero after
        // about 73 frames, and the next frame clears ObservationTalk. In this state the head flag
        // is copied from ObservationTalk every frame.
        if (GameStateManager.CurrentState == GameStateManager.GameState.Dialogue && ForObservationDialogue.OnMission)
        {
            if (talkCounter >= 0)
            {
                talkCounter -= Time.deltaTime;
            } else
            {
                ObservationTalk = false;
            }

            if (GameCore.instance.mainCharacterController != null)
            {
                GameCore.instance.mainCharacterController.talkedHeadController.Talking = ObservationTalk;
            }
        }
    }
}
