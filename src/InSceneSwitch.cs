/*
 * Swaps one scene node for another when the required Interactable on the same object fires. Start
 * installs a delegate on that Interactable which sets the game state to LevelChanging and then
 * runs the swap, either at once or inside a black-cover fade. The swap hands the target character
 * and camera controllers to GameCore, turns oldNode off and newNode on, places the character at
 * CharacterPosition facing characterDirection, and resets the camera's ProCamera2D. The state
 * returns to Playing right after the swap for Direct, or in the fade-out callback for Fade.
 */
using UnityEngine;
using DG.Tweening;

[RequireComponent(typeof(Interactable))]
public class InSceneSwitch : MonoBehaviour
{
    public enum SwitchType
    {
        Direct,
        Fade,//Use GameCore
    }

    public SwitchType switchType;

    /// <summary>
    /// Total fade length: each half gets FadingTime / 2, so 0.5 gives 0.25 to darken and 0.25 to
    /// clear.
    /// </summary>
    [EasyEditor.Visibility("switchType", SwitchType.Fade)]
    public float FadingTime = 0.5f;

    public GameObject oldNode;
    public GameObject newNode;



    public MainCameraScript TargetCameraController;
    public MainCharacterController TargetCharacterController;

    /// <summary>
    /// Passed unchanged to SetProgress on the target character after the swap; the inspector limits
    /// it to 0–100.
    /// </summary>
    [Range(0, 100f)]
    public float CharacterPosition = 100f;
    public MainCharacterController.MoveState characterDirection;

    private Interactable interactable;

    // Use this for initialization
    void Start()
    {
        interactable = GetComponent<Interactable>();
        // Replaces any delegate already assigned to this Interactable, so only this switch runs on
        // interaction.
        interactable.interaction = () =>
        {
            Debug.Log("Interact");
            // Interactable restores its saved state before calling this delegate, so LevelChanging
            // set here is not overwritten.
            GameStateManager.CurrentState = GameStateManager.GameState.LevelChanging;

            //From Black Cover
            if (switchType == SwitchType.Fade)
            {

                // The swap is handed to FadeInBlackCover as its callback, and the fade-out is
                // started from inside it.
                GameCore.instance.blackCoverManager.FadeInBlackCover(FadingTime / 2, () => {

                    GameCore.instance.UpdateSceneModule(TargetCharacterController, TargetCameraController);
                    oldNode.SetActive(false);
                    newNode.SetActive(true);
                    TargetCharacterController.SetProgress(CharacterPosition);
                    TargetCharacterController.CurrentState = characterDirection;
                    TargetCameraController.GetComponent<Com.LuisPedroFonseca.ProCamera2D.ProCamera2D>().Reset();

                    GameCore.instance.blackCoverManager.FadeOutBlackCover(FadingTime / 2, () =>
                    {
                        // In the Fade branch the state stays LevelChanging until this fade-out
                        // callback runs.
                        GameStateManager.CurrentState = GameStateManager.GameState.Playing;
                    });

                });
            }

            //Direct
            else if (switchType == SwitchType.Direct)
            {
                GameCore.instance.UpdateSceneModule(TargetCharacterController, TargetCameraController);
                oldNode.SetActive(false);
                newNode.SetActive(true);
                TargetCharacterController.SetProgress(CharacterPosition);
                TargetCharacterController.CurrentState = characterDirection;
                TargetCameraController.GetComponent<Com.LuisPedroFonseca.ProCamera2D.ProCamera2D>().Reset();
                GameStateManager.CurrentState = GameStateManager.GameState.Playing;
                GameCore.instance.playerCommander.OnMission = false;
            }




        };

    }
}
