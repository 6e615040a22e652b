/*
 * Plays a blocked-path sequence: it freezes the player in Dialogue, shows the first bubble, moves
 * the player MoveOffsetX along x in Animating, shows the second bubble, returns the game to
 * Playing and calls the done callback.
 */
using System;
using UnityEngine;

public class PlayerBlockDialogue : MonoBehaviour
{
    /// <summary>
    /// How long each of the two bubbles stays on screen.
    /// </summary>
    public const float bubbleRemainTime = 1.0f;

    public BubbleDialogueList beforeBubble;
    public BubbleDialogueList afterBubble;

    /// <summary>
    /// The move target is the player's x plus this offset, with y and z set to 0.
    /// </summary>
    public float MoveOffsetX = 0.1f;

    public Action _done = null;
    //播放阻步提示
    public void Play(Action done = null)
    {
        GameStateManager.CurrentState = GameStateManager.GameState.Dialogue;
        GameCore.instance.mainCharacterController.ForceIdle();
        Dialogue();
        // Replaces any earlier callback; Play with no argument clears it.
        this._done = done;
    }

    void Dialogue()
    {
        GameCore.instance.dialogueManager.StartBubbleDialogue(beforeBubble, () =>
        {
            GameStateManager.CurrentState = GameStateManager.GameState.Animating;
            // If the move fails, the second bubble does not play; control goes back at once, unless
            // something else has changed the state since.
            GameCore.instance.playerCommander.MoveToPosition(new Vector3(GameCore.instance.mainCharacterController.transform.position.x + MoveOffsetX, 0, 0), (bool success) =>
            {
                if (success)
                {
                    GameCore.instance.dialogueManager.StartBubbleDialogue(afterBubble, () =>
                    {
                        GameStateManager.CurrentState = GameStateManager.GameState.Playing;
                        if (this._done != null)
                        {
                            this._done();
                        }
                    }, null, false, bubbleRemainTime);
                }
                else if (GameStateManager.CurrentState == GameStateManager.GameState.Animating)
                {
                    GameStateManager.CurrentState = GameStateManager.GameState.Playing;
                    if (this._done != null)
                    {
                        this._done();
                    }
                }
            });
        }, null, false, bubbleRemainTime);
    }

}
