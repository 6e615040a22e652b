/*
 * Plays the opening of the scene the first time the level starts, as recorded by the comeInBefore
 * flag. It gives the necklace, turns off the main camera and player control, plays the sleeping
 * animation and the flash, and adds at most one note page chosen by LetsPlayLogic.whoIsPlaying.
 * Once the flash clip's length has passed, two invoked methods hide the flash and bring back the
 * camera, which plays the run sequence. When that sequence finishes, control returns to the player
 * and the blood puzzle opens.
 */
using UnityEngine;

public class A1_S1_IntroLogic : MonoBehaviour
{

    public A1_S1_AllSavable allSavable;

    public Transform fongSleepingPos;
    public Animator animator;
    public GameObject crazyFlash;
    public GameObject mainCamera;
    public Com.LuisPedroFonseca.ProCamera2D.ProCamera2D proCamera;
    public FxPro fxPro;

    public AnimationClip crazyFlashAnimation;

    public WellFired.USSequencer fongRunSequence;

    public GameObject trueRayOb;
    public Com.LuisPedroFonseca.ProCamera2D.ProCamera2DShake cameraShaker;

    public LiHeuiDialogueList liHeuiDialogueList;

    public ItemInterface necklaceItem;

    public AudioLogic_A1_S1 audioLogic;

    public GameObject candleFlame, candle, candleLighting;

    public A1_S1_drainBloodLogic drainBloodLogic;

    public NotePageInterface ashin,egg, fishDry, mayZi, jieLin, louPi, wuChu, littleM;


    // Start is called before the first frame update
    void Start()
    {
        GameCore.instance.OnLevelStarted.AddListener(delegate {
            // The flag is set inside this block, so once it is true the whole intro, the necklace
            // and the note page are all skipped on later starts.
            if(!allSavable.comeInBefore.Value)
            {
                GameCore.instance.itemManager.myItems.Add(necklaceItem);
                GameStateManager.CurrentState = GameStateManager.GameState.Animating;
                mainCamera.SetActive(false);
                GameCore.instance.mainCharacterController.enabled = false;
                animator.enabled = true;
                animator.SetBool("Animate",true);
                animator.Play("raySleepOnChair");
                animator.SetFloat("Custom",2);
                crazyFlash.SetActive(true);
                allSavable.comeInBefore.Value = true;
                // Both invokes use the clip length, so the flash ends and the camera returns on
                // the same delay; with a 2-second clip both run 2 seconds after the level starts.
                float flashLength= crazyFlashAnimation.length;

                Invoke("crazyFlashEnded",flashLength);
                Invoke("activeMainCamera",flashLength);


                candle.SetActive(false);
                candleFlame.SetActive(false);
                candleLighting.SetActive(false);

                // Each case adds only that player's page and checks Contains first, so a page
                // already in the notebook is not added twice; None adds nothing.
                switch (LetsPlayLogic.whoIsPlaying)
                {
                    case LetsPlayLogic.LetPlayer.Ashin:
                        if(!GameCore.instance.noteBookManager.Contains(ashin))
                        {
                            GameCore.instance.noteBookManager.AddNoteBookPage(ashin);
                        }
                        break;
                    case LetsPlayLogic.LetPlayer.Egg:
                        if(!GameCore.instance.noteBookManager.Contains(egg))
                        {
                            GameCore.instance.noteBookManager.AddNoteBookPage(egg);
                        }
                        break;
                    case LetsPlayLogic.LetPlayer.FishDry:
                        if(!GameCore.instance.noteBookManager.Contains(fishDry))
                        {
                            GameCore.instance.noteBookManager.AddNoteBookPage(fishDry);
                        }
                        break;
                    case LetsPlayLogic.LetPlayer.JieLin:
                        if(!GameCore.instance.noteBookManager.Contains(jieLin))
                        {
                            GameCore.instance.noteBookManager.AddNoteBookPage(jieLin);
                        }
                        break;
                    case LetsPlayLogic.LetPlayer.LouPi:
                        if(!GameCore.instance.noteBookManager.Contains(louPi))
                        {
                            GameCore.instance.noteBookManager.AddNoteBookPage(louPi);
                        }
                        break;
                    case LetsPlayLogic.LetPlayer.MayZi:
                        if(!GameCore.instance.noteBookManager.Contains(mayZi))
                        {
                            GameCore.instance.noteBookManager.AddNoteBookPage(mayZi);
                        }
                        break;
                    case LetsPlayLogic.LetPlayer.WuChu:
                        if(!GameCore.instance.noteBookManager.Contains(wuChu))
                        {
                            GameCore.instance.noteBookManager.AddNoteBookPage(wuChu);
                        }
                        break;
                    case LetsPlayLogic.LetPlayer.LittleM:
                        if(!GameCore.instance.noteBookManager.Contains(littleM))
                        {
                            GameCore.instance.noteBookManager.AddNoteBookPage(littleM);
                        }
                        break;
                    case LetsPlayLogic.LetPlayer.None:

                        break;
                }

            }
        });
    }

    // Update is called once per frame
    void Update()
    {
        
    }

    /// <summary>
    /// Shake and stop wrap the camera shaker so other objects, such as animation events, can call
    /// them.
    /// </summary>
    public void shakeCamera() {
        cameraShaker.Shake();
    }

    public void stopShakeCamera() {
        cameraShaker.StopShaking();
    }

    /// <summary>
    /// Invoked by name from the level-start handler; it tells the audio logic that the opening
    /// animation is done.
    /// </summary>
    public void crazyFlashEnded() {
        crazyFlash.SetActive(false);
        audioLogic.doneAnimation();
    }

    public void activeMainCamera() {
        mainCamera.SetActive(true);
        fongRunSequence.Stop();
        fongRunSequence.Play();
        // Player control stays off while the run sequence plays; the finish handler turns it back
        // on.
        GameCore.instance.mainCharacterController.enabled = false;

        // A new handler is added on every call, so each call to activeMainCamera adds one more run
        // of these finish steps.
        fongRunSequence.PlaybackFinished+=delegate(WellFired.USSequencer sequence){
            // The order is: sync the line position, stop the scripted animation, force the face-in
            // state, open the puzzle, and only then give control back.
            GameCore.instance.mainCharacterController.UpdateLinePosition();
            animator.SetBool("Animate",false);
            GameCore.instance.mainCharacterController.ForceAnimationState(MainCharacterController.MoveState.FaceIn);
            drainBloodLogic.manualShowPuzzle();
            GameCore.instance.mainCharacterController.enabled = true;
        };
    }
}
