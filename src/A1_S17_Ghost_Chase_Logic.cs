/*
 * Runs a scripted chase. Trying the door starts a timed sequence that releases ghostOb, pans the
 * camera and starts the instructor animator, whose speed follows ghostOb's x distance from
 * fangTransform. It ends in a grab and a fade to black that calls KillPlayer. tryOpenDoor
 * schedules enableGhost, whatsThatSound and moveCamera by Invoke; moveCamera chains to
 * moveCameraBack, which hands off to the audio logic. Update drives the speed, the distance check
 * and, once grabbing, the pull of fangTransform toward the instructor's hand. A per-level
 * FirstTimeKill flag decides whether the kill goes to the death scene or the last save point.
 */
using UnityEngine;
using Com.LuisPedroFonseca.ProCamera2D;
using DG.Tweening;
using WellFired;

public class a1_s17_ghost_chase_logic : MonoBehaviour
{
    public GameObject ghostOb;
    public ProCamera2D proCamera2D;
    public BubbleDialogueList tryOpenDoorDialogue;
    public BubbleDialogueList whatSoundDialogue;
    public Interactable doorInteractable;
    public AudioSource ghostScream;
    public Animator instructorAnimator;
    public Transform fangTransform;
    public Animator fangAnimator;
    public Transform instructorHand;
    public USSequencer grabCameraSequencer;

    private bool startToUpdateInstructorSpeed;
    private bool grabbing;
    private float grabLerping;
    private bool ghostTouched;

    public Animator cameraAnimator;
    public BoxCollider2D doorCollider;
    public AudioClip instructorBGM;

    public AudioLogic_A1_S17 audioLogic;
    public AudioSource chantingSound;

    public FongFootStepSound fongAudio;
    public AudioClip neckSnapAudio;

    public AudioSource chantAudio;

    public AudioSource breakGlassAudio;
    public AudioSource chokedAudio;

    private SavableBoolean firstTime;


    // Start is called before the first frame update
    void Start()
    {
        // The flag is built in code with a fixed id and non-global scope. While it reads true,
        // EnterDeathWorld is armed and the flag is cleared, so the death-scene route is set up
        // once; blackScreen consumes EnterDeathWorld.
        firstTime = new SavableBoolean();
        firstTime.id = "FirstTimeKill";
        firstTime.defaultValue = true;
        firstTime.IsGlobal = false;

        if (firstTime.Value)
        {
            GameCore.instance.EnterDeathWorld.Value = true;
            firstTime.Value = false;
        }

        GameCore.instance.OnLevelStarted.AddListener(() =>
        {
            doorInteractable.interaction += () =>
            {
                tryOpenDoor();
            };

        });
    }

    public void StartChasing()
    {

    }

    public void tryOpenDoor()
    {
        GameStateManager.CurrentState = GameStateManager.GameState.Animating;

        GameCore.instance.dialogueManager.StartBubbleDialogue(tryOpenDoorDialogue, () =>
        {
            // Animating is set again after the dialogue, which keeps the state off Playing through
            // the Invoke steps until moveCameraBack restores it.
            GameStateManager.CurrentState = GameStateManager.GameState.Animating;
            GameCore.instance.GameAudio.stopMusicAmbience(0f, true, 4f);


            // Invoke finds methods by name string, so renaming enableGhost, whatsThatSound or
            // moveCamera breaks these calls at runtime. All three delays count from the end of the
            // dialogue: 1, 3 and 5 seconds.
            Invoke("enableGhost", 1f);
            cameraAnimator.Play("FXcamera");
            Invoke("whatsThatSound", 3f);
            Invoke("moveCamera", 5f);

            }
            , null);

    }
    public void whatsThatSound()
    {
        GameCore.instance.mainCharacterController.ForceAnimationState(MainCharacterController.MoveState.FaceRight);
    }

    public void moveCamera()
    {


        GameCore.instance.GameAudio.playAmb("Music", instructorBGM, 0f, true, 2f);

        // Tweens the camera offset to (5, 0) over 3 s. On completion the glass sound plays and the
        // return pan is queued 1.5 s later, so the camera heads back about 9.5 s after the
        // dialogue ends.
        DOTween.To(() => proCamera2D.OverallOffset, x => proCamera2D.OverallOffset = x, new Vector2(5f, 0f), 3f).OnComplete(() =>
          {
              Invoke("moveCameraBack", 1.5f);
              breakGlassAudio.Play();


          });

    }

    public void moveCameraBack()
    {
        // Playing is restored at the start of the return pan, not at its end.
        GameStateManager.CurrentState = GameStateManager.GameState.Playing;

        DOTween.To(() => proCamera2D.OverallOffset, x => proCamera2D.OverallOffset = x, new Vector2(0f, 0f), 2f).OnComplete(() =>
        {
            audioLogic.showInstructor();
        });


    }


    public void dynamicInstructorSpeed()
    {
        // After the grab starts, the speed is pinned at 1 so the grab animation runs at normal
        // rate.
        if (ghostTouched)
        {
            instructorAnimator.speed = 1f;
            return;
        }


        // The x gap is scaled so that 4 units maps to 1. For example, a gap of 2 gives 0.5 and a
        // speed of Lerp(0.5, 0.78, 0.5) = 0.64, and gaps of 4 or more cap at 0.78. Negative gaps
        // are not clamped here, but Mathf.Lerp clamps t to 0–1, so the speed floors at 0.5.
        float gapRatio = (ghostOb.transform.position.x - fangTransform.position.x) / 4f;

        if (gapRatio > 1f)
        {
            gapRatio = 1f;
        }


        instructorAnimator.speed = Mathf.Lerp(0.5f, 0.78f, gapRatio);
    }

    public void enableGhost()
    {
        doorCollider.enabled = false;
        // From here on, Update recomputes the instructor speed every frame, starting from the 0.5
        // set below.
        startToUpdateInstructorSpeed = true;
        instructorAnimator.speed = 0.5f;
        ghostOb.SetActive(true);

        chantingSound.volume = 0f;
        chantingSound.Play();

        // The chant starts silent and fades up to full volume over 3 s.
        chantingSound.DOFade(1f, 3f);
    }

    public void checkGrabPlayer()
    {
        // No grab is attempted while the level is changing.
        if (GameStateManager.CurrentState==GameStateManager.GameState.LevelChanging)
        {
            return;
        }


        // A grab triggers within 1.5 units in x on either side. Because Update calls this every
        // frame, the grab-state check on layer 0 keeps grabPlayer from restarting once that
        // animation is running.
        if (Mathf.Abs(ghostOb.transform.position.x - fangTransform.position.x) < 1.5f)
        {
            if (!instructorAnimator.GetCurrentAnimatorStateInfo(0).IsName("grab"))
            {
                grabPlayer();
            }
        }
    }

    public void grabPlayer()
    {
        cameraAnimator.enabled = false;
        GameStateManager.CurrentState = GameStateManager.GameState.Animating;
        GameCore.instance.mainCharacterController.ForceIdle();
        instructorAnimator.Play("grab");
        ghostTouched = true;
        instructorAnimator.speed = 1f;
        // startAttaching runs 0.5 s and blackScreen 3 s into the grab.
        Invoke("startAttaching", 0.5f);
        Invoke("blackScreen", 3f);
        chokedAudio.Play();
        GameCore.instance.GameAudio.playOneShot(neckSnapAudio, 2.5f, 1f, false);
        fongAudio.StopBreathing(3.45f);
        fongAudio.StopHeartBeat(3.45f);
        GameCore.instance.GameAudio.stopEnvirAmbience(0f, true, 3.45f);
        GameCore.instance.GameAudio.stopMusicAmbience(0f, true, 3.45f);
    }

    public void startAttaching()
    {
        GameCore.instance.mainCharacterController.ForceIdle();
        GameCore.instance.mainCharacterController.enabled = false;
        grabCameraSequencer.Stop();
        grabCameraSequencer.Play();
        grabbing = true;
        fangAnimator.Play("newFang_grabbed_right");


        // grabLerping starts at 0 and tweens to 1 over 0.1 s; Update uses it as the weight pulling
        // fangTransform toward the hand.
        DOTween.To(() => grabLerping, x => grabLerping = x, 1f, 0.1f);
        
    }

    public void blackScreen()
    {

        chantAudio.DOFade(0f, 1.95f);
        // After the 2 s cover fade, a kill with EnterDeathWorld set clears it and goes to the
        // death scene; otherwise the player returns to the last save point.
        GameCore.instance.blackCoverManager.FadeInBlackCover(2f, () =>
        {
            if (GameCore.instance.EnterDeathWorld.Value)
            {
                GameCore.instance.EnterDeathWorld.Value = false;
                GameCore.instance.playerCommander.KillPlayer(GameCore.instance.deathScene, false, "wei_die_right");
            }
            else
            {
                GameCore.instance.playerCommander.KillPlayer(GameCore.instance.lastSavePoint, false, "wei_die_right");
            }

        }, DG.Tweening.Ease.InOutSine);

    }


    // Update is called once per frame
    void Update()
    {
        if (startToUpdateInstructorSpeed)
        {
            dynamicInstructorSpeed();
        }

        checkGrabPlayer();

        if (grabbing)
        {
            Debug.Log(grabLerping);
            // Each frame lerps from the current position toward the hand, offset by (-0.12,
            // -0.35), so at weight 1 fangTransform locks to that point and follows the hand; z is
            // forced to 0.
            var calculatedX = Mathf.Lerp(fangTransform.position.x, -0.12f + instructorHand.transform.position.x, grabLerping);
            var calculatedY = Mathf.Lerp(fangTransform.position.y, -0.35f + instructorHand.transform.position.y, grabLerping);

            fangTransform.position = new Vector3(calculatedX, calculatedY, 0f);
        }


    }
}
