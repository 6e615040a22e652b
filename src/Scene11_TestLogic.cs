/*
 * Three seconds after Start, plays a cutscene with the player controller disabled. It then
 * re-enables the controller facing right and plays the FirstLiHeui list, and returns the game to
 * Playing only when that list finishes.
 */
using UnityEngine;
using WellFired;
using DG.Tweening;

public class Scene11_TestLogic : MonoBehaviour
{
    public USSequencer sequence;
    public LiHeuiDialogueList FirstLiHeui;
	// Start is called before the first frame update
	void Start()
    {
        Invoke("playSequence", 3);
    }

    void playSequence()
    {
        GameStateManager.CurrentState = GameStateManager.GameState.Animating;
        GameCore.instance.mainCharacterController.enabled = false;
        sequence.Stop();
        sequence.Play();
        // The state stays Animating from here through the whole dialogue; only the PlayList
        // callback sets Playing.
        sequence.PlaybackFinished += delegate (USSequencer sequenceCallback)
        {
            GameCore.instance.mainCharacterController.updatePlayerPosFaceRight();
            GameCore.instance.mainCharacterController.enabled = true;

            playFirstLihuei();
        };
    }

    void playFirstLihuei()
    {
        GameCore.instance.LiHueiController.PlayList(FirstLiHeui, () =>
        {
            GameStateManager.CurrentState = GameStateManager.GameState.Playing;
        });
    }

    // Update is called once per frame
    void Update()
    {

    }
}
