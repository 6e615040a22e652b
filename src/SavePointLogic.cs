/*
 * Turns an interactable into a save point. Interacting sets the Dialogue state and opens a bubble
 * dialogue. If the player's choice comes back true, the game is saved, a save sound plays, and the
 * screen quickly fades to black and back. Any other answer returns straight to Playing.
 */
using DG.Tweening;
using UnityEngine;


public class SavePointLogic : MonoBehaviour
{
    public BubbleDialogueList dialogue;
    public Interactable interact;

    void Start()
    {
        interact.interaction += () =>
        {
            GameStateManager.CurrentState = GameStateManager.GameState.Dialogue;
            GameCore.instance.dialogueManager.StartBubbleDialogue(dialogue, null, (option) =>
            {
                if (option == true)
                {
                    GameCore.instance.SaveGame();
                    GameCore.instance.GameAudio.playSaveSound();
                    // The state stays Dialogue through the 0.1-second fade-in and the 1-second
                    // fade-out, and only becomes Playing when the fade-out finishes.
                    GameCore.instance.blackCoverManager.FadeInForSaving(0.1f, () =>
                    {
                        GameCore.instance.blackCoverManager.FadeOutForSaving(1f, () =>
                        {
                            GameStateManager.CurrentState = GameStateManager.GameState.Playing;
                        }, Ease.Linear);
                    }, Ease.Linear);
                    
                    
                }
                else
                {
                    GameStateManager.CurrentState = GameStateManager.GameState.Playing;
                }
            }, true);
        };
    }

    void Update()
    {
    }
}
