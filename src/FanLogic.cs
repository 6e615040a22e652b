/*
 * Opens the fan puzzle when the fan is interacted with, either directly or by using any item on
 * it, since both handlers do the same steps and ignore which item was given. Each turns the main
 * character to face in, puts the game in Puzzle state, records fanChecked in the savable and shows
 * the puzzle, whose close callback sets the state back to Playing.
 */
using DG.Tweening;
using EasyEditor;
using UnityEngine;

public class FanLogic : MonoBehaviour {

    public Interactable interactable;
    public PuzzleInterface puzzle;
    public BigHallStorageSavable savable;
    public Animator mouse;


    // Start is called before the first frame update
    void Start() {
        interactable.interaction += () => {
            GameCore.instance.mainCharacterController.ForceAnimationState(MainCharacterController.MoveState.FaceIn);
            GameStateManager.CurrentState = GameStateManager.GameState.Puzzle;
            savable.fanChecked.Value = true;
            GameCore.instance.puzzleManager.ShowPuzzle(puzzle, () => { GameStateManager.CurrentState = GameStateManager.GameState.Playing; }, null);
        };
        interactable.onItemInteraction += (ItemInterface item) => {
            GameCore.instance.mainCharacterController.ForceAnimationState(MainCharacterController.MoveState.FaceIn);
            GameStateManager.CurrentState = GameStateManager.GameState.Puzzle;
            savable.fanChecked.Value = true;
            GameCore.instance.puzzleManager.ShowPuzzle(puzzle, () => { GameStateManager.CurrentState = GameStateManager.GameState.Playing; }, null);
        };
    }

    // Update is called once per frame
    void Update() {
    }
}
