/*
 * Drives a close-up telephone with a rotary dial the player drags and a receiver that, on its
 * first click, runs a scripted pickup with dialogue and a jump scare. Clicking a dial button
 * records the mouse position around the dial. Update then adds up the turned angle every frame
 * until a release or a limit calls CancelDrag, which tweens the dial back. The saved
 * phoneStopRinging flag decides whether the receiver runs the pickup or only a check dialogue. The
 * same flag is read at level start to restore the cursor, the hint and the far collider.
 */
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;

public class A1_S4_PhoneLogic : MonoBehaviour
{
    public PuzzleInterface phonePuzzle;

    public List<PuzzleInteractable> puzzleInteractable = new List<PuzzleInteractable>();

    public List<float> rotationList = new List<float>();

    public PuzzleInteractable receiverInteractable;
    public PuzzleInteractable phone_Interactable;

    public BoxCollider2D phoneCollider;

    public LiHeuiDialogueList FirstTimeDialogue;
    public LiHeuiDialogueList CheckPhoneDialogue;

    public Interactable farPhoneInteractable;

    public A1_S4_Savable savable;
    public Camera nearPuzzleCamera;

    public GameObject dialOb;

    public AudioSource pickUpSound;
    public AudioSource hangUpSound;
    public AudioSource cutOffSound;
    public AudioSource staticSound;

    public SpriteRenderer phoneReceiver;

    public LiHeuiDialogueList afterPickUpDialogue;

    public LiHeuiDialogueList afterPickUpDialogue2;

    public LiHeuiDialogueList afterPickUpCheck;

    public Animator scaryFaceAnimator;
    public GameObject scaryFace;

    public GameObject questionHint;

    public Animator cordAnimator;
    public Animator receiverAnimator;


    bool startRotateUpdate;
    /// <summary>
    /// Set while CancelDrag tweens the dial back, so mouse movement stops adding rotation.
    /// </summary>
    bool cancelingRotate;
    Vector2 lastMousePos;

    /// <summary>
    /// Total angle turned since the click, in degrees, with clockwise counted as positive.
    /// </summary>
    float nowRotate;

    int nowClickedBotton;

    public AudioSource jumpScare;
    // Use this for initialization
    void Start()
    {
        GameCore.instance.OnLevelStarted.AddListener(() =>
        {
            if (!savable.phoneStopRinging.Value)
            {
                receiverInteractable.cursorType = CursorManager.CursorType.Grab;

                questionHint.SetActive(true);
            }
            else
            {
                receiverInteractable.cursorType = CursorManager.CursorType.Check;
                questionHint.SetActive(false);
                farPhoneInteractable.GetComponent<BoxCollider2D>().enabled = false;
            }
        });

        farPhoneInteractable.interaction += () =>
        {
            GameCore.instance.puzzleManager.ShowPuzzle(phonePuzzle, () =>
            {
                GameStateManager.CurrentState = GameStateManager.GameState.Playing;
            });

        };

        farPhoneInteractable.onItemInteraction += (item) =>
        {
            GameCore.instance.puzzleManager.ShowPuzzle(phonePuzzle, () =>
             {
                 GameStateManager.CurrentState = GameStateManager.GameState.Playing;
             });

        };

        // Expects at least ten entries in both puzzleInteractable and rotationList; j copies i so
        // each handler keeps its own button index.
        for (int i = 0; i < 10; i++)
        {
            int j = i;
            puzzleInteractable[i].OnClickInteraction += () =>
            {
                startUpdatingPos();
                nowClickedBotton = j;

            };

            puzzleInteractable[i].OnReleasedInteraction += () =>
            {
                CancelDrag();
            };
        }


        receiverInteractable.OnClickInteraction += () =>
            {

                // Before the pickup, clicking the receiver starts it and disables the far collider
                // so the phone cannot be reopened from afar; afterwards a click plays only the
                // check dialogue.
                if (!savable.phoneStopRinging.Value)
                {
                    PickUpPhone();
                    questionHint.SetActive(false);
                    farPhoneInteractable.GetComponent<BoxCollider2D>().enabled = false;
                }
                else
                {
                    GameStateManager.CurrentState = GameStateManager.GameState.PuzzleDialogue;
                    GameCore.instance.LiHueiController.PlayListForPuzzle(afterPickUpCheck, () =>
                    {
                        GameStateManager.CurrentState = GameStateManager.GameState.Puzzle;
                    });
                }



            };
    }

    /// <summary>
    /// Plays the first-time dialogue only once, because phoneChecked is saved before the dialogue
    /// starts.
    /// </summary>
    public void ShowFirstInDialogue()
    {
        if (!savable.phoneChecked.Value)
        {
            savable.phoneChecked.Value = true;

            GameStateManager.CurrentState = GameStateManager.GameState.PuzzleDialogue;
            GameCore.instance.LiHueiController.PlayListForPuzzle(FirstTimeDialogue, () =>
            {
                GameStateManager.CurrentState = GameStateManager.GameState.Puzzle;

            });
        }
    }

    /// <summary>
    /// Stores the world-space vector from the dial's centre to the mouse as the starting reference
    /// and resets the turned angle to zero.
    /// </summary>
    public void startUpdatingPos()
    {
        Vector3 nowMousePos = Input.mousePosition;

        Vector3 convertedMousePos = nearPuzzleCamera.ScreenToWorldPoint(new Vector3(nowMousePos.x, nowMousePos.y, 0));

        Vector2 originPos = new Vector2(dialOb.transform.position.x, dialOb.transform.position.y);
        Vector2 posV = new Vector2(convertedMousePos.x, convertedMousePos.y) - originPos;

        nowRotate = 0;
        lastMousePos = posV;
        startRotateUpdate = true;
    }

    public void updatePhoneRotation()
    {
        if (startRotateUpdate)
        {

            Vector3 nowMousePos = Input.mousePosition;

            Vector3 convertedMousePos = nearPuzzleCamera.ScreenToWorldPoint(nowMousePos);

            Vector2 originPos = new Vector2(dialOb.transform.position.x, dialOb.transform.position.y);

            Vector2 posV = new Vector2(convertedMousePos.x, convertedMousePos.y) - originPos;

            // Vector2.Angle is unsigned, from 0 to 180, so the z of the cross product supplies the
            // direction.
            float angle = Vector2.Angle(lastMousePos, posV);


            Vector3 dir = Vector3.Cross(new Vector3(lastMousePos.x, lastMousePos.y, 0), new Vector3(posV.x, posV.y, 0));
            dir.Normalize();

            if (!cancelingRotate)
            {
                // Worked: moving from (1,0) to (0,-1) gives an angle of 90 and a cross z of -1, so
                // nowRotate grows by 90, a clockwise turn; the opposite drag subtracts 90.
                nowRotate += angle * -dir.z;
            }


            lastMousePos = posV;
            // The drag ends when the mouse comes within 0.8 units of the centre, passes this
            // button's limit in rotationList, or goes more than 180 degrees anticlockwise.
            if (posV.magnitude < 0.8f && !cancelingRotate)
            {
                CancelDrag();
            }
            else if (nowRotate > rotationList[nowClickedBotton])
            {
                CancelDrag();
            }
            else if (nowRotate < -180)
            {
                CancelDrag();
            }

            // Only clockwise turns are shown; a negative total leaves the dial at rest.
            if (nowRotate > 0)
            {
                dialOb.transform.localEulerAngles = new Vector3(0, 0, -nowRotate);

            }
            else
            {
                dialOb.transform.localEulerAngles = new Vector3(0, 0, 0);
            }


        }


    }

    public void StopStaticSound()
    {
        Debug.Log("StopStaticSound");
        staticSound.Stop();
        cutOffSound.Play();
    }

    /// <summary>
    /// Saves the stopped-ringing flag first, so any click during the scripted sequence takes the
    /// check-dialogue branch.
    /// </summary>
    void PickUpPhone()
    {
        GameCore.instance.GameAudio.PresistSFX.Stop();
        savable.phoneStopRinging.Value = true;
        GameStateManager.CurrentState = GameStateManager.GameState.PuzzleDialogue;
        pickUpSound.Play();
        cordAnimator.SetTrigger("picked");
        receiverAnimator.SetTrigger("picked");

        phoneReceiver.transform.DOMoveY(6.49f, 1f).OnComplete(() =>

        {
            staticSound.Play();
            GameCore.instance.LiHueiController.PlayListForPuzzle(afterPickUpDialogue, () =>
            {
                GameCore.instance.LiHueiController.PlayListForPuzzle(afterPickUpDialogue2, () =>
                    {

                        cordAnimator.SetTrigger("shut");
                        receiverAnimator.SetTrigger("shut");
                        // Invoke calls these three methods by name, so they must keep their names;
                        // the delays order the hang-up sound, then the scary face, then the puzzle
                        // close.
                        Invoke("PlayHangUpSound", 0.5f);
                        Invoke("ShowScaryFace", 0.6f);
                        Invoke("ClosePuzzle", 0.8f);

                        phoneReceiver.transform.DOMoveY(2.8f, 1f).OnComplete(() =>
                    {
                        receiverInteractable.cursorType = CursorManager.CursorType.Check;
                    });

                    });
            });





        });



    }

    public void ShowScaryFace()
    {
        jumpScare.Play();
        scaryFace.SetActive(true);
        scaryFaceAnimator.Play("JS01");
    }

    public void ClosePuzzle()
    {
        GameCore.instance.puzzleManager.ClosePuzzle();
        GameStateManager.CurrentState = GameStateManager.GameState.Playing;
    }

    public void PlayHangUpSound()
    {
        hangUpSound.Play();
    }

    /// <summary>
    /// With a positive turn, the dial is tweened back over 0.3 seconds while Update keeps drawing
    /// it; otherwise the drag simply stops. Either way the state returns to Puzzle.
    /// </summary>
    void CancelDrag()
    {
        GameStateManager.CurrentState = GameStateManager.GameState.PuzzleAnimating;
        if (nowRotate > 0)
        {
            cancelingRotate = true;
            DOTween.To(() => nowRotate, (x) => { nowRotate = x; }, 0, 0.3f).OnComplete(() =>
            {
                GameStateManager.CurrentState = GameStateManager.GameState.Puzzle;
                startRotateUpdate = false;
                cancelingRotate = false;
                nowRotate = 0;
                dialOb.transform.localEulerAngles = new Vector3(0, 0, 0);
            });
        }
        else
        {
            GameStateManager.CurrentState = GameStateManager.GameState.Puzzle;
            startRotateUpdate = false;
        }

    }

    // Update is called once per frame
    void Update()
    {
        updatePhoneRotation();
    }

    /// <summary>
    /// Both ringing methods do nothing once the phone has been picked up, so they cannot restart
    /// the ringing animations.
    /// </summary>
    public void StartRinging()
    {
        if (savable.phoneStopRinging.Value)
        {
            return;
        }
        Debug.Log("Triggered");
        cordAnimator.Play("line");
        receiverAnimator.Play("receiver");
    }

    public void StopRinging()
    {
        if (savable.phoneStopRinging.Value)
        {
            return;
        }
        Debug.Log("Triggered2");
        cordAnimator.Play("telephone line orin");
        receiverAnimator.Play("receiver orin");
    }
}
