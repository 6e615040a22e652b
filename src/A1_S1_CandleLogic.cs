/*
 * Controls the S1 candle pickup and the lit or dark look of the room around it. When the level
 * starts, the saved candleGot flag picks one of two sets of visibility states for the candle,
 * doors, mirror and hint. This lets a reloaded save show the lit room without replaying the
 * pickup. Clicking the candle plays a bubble dialogue, then a pickup animation under a one-second
 * black cover. It then swaps the room to its lit set, saves the flag, and a second later fades the
 * cover out and returns to Playing.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using pseudoSinCos;
using DG.Tweening;

public class A1_S1_CandleLogic : MonoBehaviour
{
    public GameObject farCandle;
    public Interactable candleInteractable;
    public GameObject candleFlame;
    public GameObject candle;
    public GameObject candleLighting;
    public Animator fangAnimator;
    public BubbleDialogueList beforePickupDialogue;
    public A1_S1_AllSavable savable;
    public GameObject LeftDoorDark;
    public GameObject LeftDoorNormal;
    public GameObject mirror;
    public GameObject mirrorDark;
    public GameObject doorStorage;
    public GameObject doorStorageDark;
    public GameObject doorR;
    public GameObject doorRDark;
    public GameObject questionHint;

    // Start is called before the first frame update
    void Start()
    {
        GameCore.instance.OnLevelStarted.AddListener(() =>
        {
            if (savable.candleGot.Value)
            {
                // This branch uses the same Custom value as the end of the pickup sequence. Every
                // SetActive in the else branch is the opposite of the one here, so the two
                // branches must be edited together.
                fangAnimator.SetFloat("Custom", 0);
                candleFlame.SetActive(true);
                candle.SetActive(true);
                candleLighting.SetActive(true);
                LeftDoorDark.SetActive(false);
                LeftDoorNormal.SetActive(true);
                mirror.SetActive(true);
                mirrorDark.SetActive(false);
                doorStorage.SetActive(true);
                doorStorageDark.SetActive(false);
                doorRDark.SetActive(false);
                doorR.SetActive(true);
                farCandle.SetActive(false);
                questionHint.SetActive(false);
            } else
            {
                fangAnimator.SetFloat("Custom", 2);
                candleFlame.SetActive(false);
                candle.SetActive(false);
                candleLighting.SetActive(false);
                LeftDoorDark.SetActive(true);
                LeftDoorNormal.SetActive(false);
                mirror.SetActive(false);
                mirrorDark.SetActive(true);
                doorStorage.SetActive(false);
                doorStorageDark.SetActive(true);
                doorRDark.SetActive(true);
                doorR.SetActive(false);
                farCandle.SetActive(true);
                questionHint.SetActive(true);
            }


            candleInteractable.interaction += delegate()
            {
                // Animating, not Dialogue, is held for the whole sequence until
                // delayFadeOutBlackCover restores Playing.
                GameStateManager.CurrentState = GameStateManager.GameState.Animating;

                GameCore.instance.dialogueManager.StartBubbleDialogue(beforePickupDialogue, delegate ()
                {
                    // Movement is disabled while the pickup clip plays and is re-enabled in the
                    // cover callback, once the screen is black.
                    GameCore.instance.mainCharacterController.enabled = false;
                    fangAnimator.SetBool("Animate", true);
                    fangAnimator.Play("rayCheckU");
                    questionHint.SetActive(false);
                    // Everything below runs only after the cover has faded in over 1 second, so
                    // the room swap and save happen out of sight.
                    GameCore.instance.blackCoverManager.FadeInBlackCover(1f, delegate ()
                    {
                        fangAnimator.SetBool("Animate", false);
                        GameCore.instance.mainCharacterController.enabled = true;
                        fangAnimator.SetFloat("Custom", 0);
                        // Forces a fixed facing before the screen is uncovered.
                        GameCore.instance.mainCharacterController.ForceAnimationState(MainCharacterController.MoveState.FaceIn);

                        // This block matches the lit branch at level start, except questionHint,
                        // which was already hidden before the fade.
                        candleFlame.SetActive(true);
                        candle.SetActive(true);
                        candleLighting.SetActive(true);
                        LeftDoorDark.SetActive(false);
                        LeftDoorNormal.SetActive(true);
                        mirror.SetActive(true);
                        mirrorDark.SetActive(false);
                        doorStorage.SetActive(true);
                        doorStorageDark.SetActive(false);
                        doorRDark.SetActive(false);
                        doorR.SetActive(true);
                        farCandle.SetActive(false);
                        // Saved after the swap, so a later level start takes the lit branch.
                        savable.candleGot.Value = true;

                        // The 1 second wait holds the black screen before the fade out. That gives
                        // about 1 s fade in, 1 s hold and 1 s fade out. The method is found by
                        // name, so keep the string in step with delayFadeOutBlackCover.
                        Invoke("delayFadeOutBlackCover", 1f);
                    });
                });

            };
        });
    }

    public void delayFadeOutBlackCover()
    {
        // Control returns to the player only when the fade out completes.
        GameCore.instance.blackCoverManager.FadeOutBlackCover(1f, delegate()
        {
            GameStateManager.CurrentState = GameStateManager.GameState.Playing;
        });
    }

    // Update is called once per frame
    void Update()
    {
        
    }
}
