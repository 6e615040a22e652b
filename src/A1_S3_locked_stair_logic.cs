/*
 * Runs a three-wheel combination lock on a gate in front of the stairs. Clicking the stair opens a
 * close-up puzzle. Each click on a wheel moves its saved digit to the next of 1 to 8 and tweens
 * the wheel's texture offset, and when the tween ends checkAnswer compares all three digits with
 * unlockNumber. The tweens only write the nowSlotUV fields; Update copies them into the three
 * materials every frame. A level-start listener restores the offsets, materials, gate animation
 * and colliders from the saved values.
 */
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;

public class A1_S3_locked_stair_logic : MonoBehaviour
{
    /// <summary>
    /// When true, the wheels turn even after the unlock and without the clue check.
    /// </summary>
    public bool ScrollDebug;
    public A1_S3_savable savable;
    public PuzzleInterface stairNearPuzzle;

    public Animator gateAnimator;

    public Interactable stairInteractable;

    public PuzzleInteractable slotInteractable1;
    public PuzzleInteractable slotInteractable2;
    public PuzzleInteractable slotInteractable3;

    public PuzzleInteractable checkAnswerInteractable;

    public LiHeuiDialogueList unlockedMessage;
    public LiHeuiDialogueList failedToUnlockMessage;
    public LiHeuiDialogueList notEnoughClueMessage;
    public NotePageInterface diceNote;
    public NotePageInterface yijingNote;

    /// <summary>
    /// Indexed 0 to 2 by checkAnswer, so it needs at least three entries, matched in order to
    /// Number1, Number2 and Number3.
    /// </summary>
    public List<int> unlockNumber = new List<int>();
    /// <summary>
    /// Materials of wheels one to three, indexed 0 to 2 by the level-start listener and by Update.
    /// </summary>
    public List<Material> materialList = new List<Material>();

    public BoxCollider2D metalDoorCollider;

    public GameObject farLock;
    public GameObject questionHint;
    public GameObject goUpstairOb;
    public GameObject checkAnswerOb;

    float uvOffsetPerNumber = 0.16666f;

    /// <summary>
    /// Vertical texture offset for each digit, in steps of 0.125, from 0 for digit 1 up to 0.875
    /// for digit 8.
    /// </summary>
    Dictionary<int, float> numberToOffset = new Dictionary<int, float>();

    /// <summary>
    /// Digits in turning order; a wheel's next digit is the entry after its saved one.
    /// </summary>
    List<int> legalNumbers = new List<int>();


    /// <summary>
    /// Current texture offsets of the three wheels; a click tweens them and Update writes them to
    /// the materials.
    /// </summary>
    public float nowSlotUV1;
    public float nowSlotUV2;
    public float nowSlotUV3;


    public AudioSource crankingSound;
    public AudioSource unlockSound;
    public AudioSource slideGateSound;
    // Use this for initialization
    void Start()
    {


        numberToOffset.Add(1, 0);
        numberToOffset.Add(2, 0.125f);
        numberToOffset.Add(3, 0.25f);
        numberToOffset.Add(4, 0.375f);
        numberToOffset.Add(5, 0.5f);
        numberToOffset.Add(6, 0.625f);
        numberToOffset.Add(7, 0.75f);
        numberToOffset.Add(8, 0.875f);

        legalNumbers.Add(1);
        legalNumbers.Add(2);
        legalNumbers.Add(3);
        legalNumbers.Add(4);
        legalNumbers.Add(5);
        legalNumbers.Add(6);
        legalNumbers.Add(7);
        legalNumbers.Add(8);

        // A plain click and an item use on the stair both open the same puzzle, but only while the
        // gate is still locked.
        stairInteractable.interaction += () =>
        {
            // The handler stays attached even while this component is disabled, so this check
            // gates it.
            if (enabled)
            {
                if (!savable.stairUnlocked.Value)
                {
                    GameStateManager.CurrentState = GameStateManager.GameState.Puzzle;
                    LittleCanMonsterController.forceIdle();
                    // When the puzzle closes, the monster and the main character are released and
                    // play resumes.
                    GameCore.instance.puzzleManager.ShowPuzzle(stairNearPuzzle, () =>
                    {
                        LittleCanMonsterController.cancelForceIdle();
                        GameCore.instance.mainCharacterController.stunned = false;
                        GameCore.instance.mainCharacterController.ForceIdle();
                        GameStateManager.CurrentState = GameStateManager.GameState.Playing;

                    });
                }
            }
        };



        stairInteractable.onItemInteraction += (item) =>
        {
            if (enabled)
            {
                if (!savable.stairUnlocked.Value)
                {

                    GameStateManager.CurrentState = GameStateManager.GameState.Puzzle;
                    LittleCanMonsterController.forceIdle();
                    GameCore.instance.puzzleManager.ShowPuzzle(stairNearPuzzle, () =>
                    {
                        LittleCanMonsterController.cancelForceIdle();
                        GameCore.instance.mainCharacterController.stunned = false;
                        GameCore.instance.mainCharacterController.ForceIdle();
                        GameStateManager.CurrentState = GameStateManager.GameState.Playing;
                    });
                }

            }
        };
        slotInteractable1.OnClickInteraction += () =>
        {

            // Outside debug mode, a click does nothing once the stair is open, and only plays the
            // missing-clue dialogue while either note is absent.
            if (ScrollDebug == false)
            {
                if (savable.stairUnlocked.Value)
                {
                    return;
                }
                if (!checkClue())
                {
                    return;
                }
            }

            crankingSound.pitch = 0.95f;
            crankingSound.Play();
            // IndexOf returns -1 for a saved value outside 1 to 8; the increment turns that into
            // index 0, so such a value moves to digit 1.
            int currentNumberIndex = legalNumbers.IndexOf((int)savable.Number1.Value);
            int targetNumber = 4;
            float target = 0;
            currentNumberIndex++;
            // Worked: a saved 3 is at index 2, so the next index 3 gives digit 4 and offset 0.375.
            // A saved 8 is at index 7, and index 8 wraps to digit 1 with a tween target of 1
            // instead of 0, so the wheel keeps rolling forward from 0.875.
            if (currentNumberIndex >= 8)
            {
                currentNumberIndex = 0;
                targetNumber = legalNumbers[currentNumberIndex];
                target = 1;

            }
            else
            {
                targetNumber = legalNumbers[currentNumberIndex];
                target = numberToOffset[targetNumber];
            }

            savable.Number1.Value = targetNumber;



            // The PuzzleAnimating state holds until checkAnswer sets another state when the tween
            // ends.
            GameStateManager.CurrentState = GameStateManager.GameState.PuzzleAnimating;
            DOTween.To(() => nowSlotUV1, (x) => { nowSlotUV1 = x; }, target, 0.5f).OnComplete(() =>
            {
                // After the wrap the offset is reset from 1 to 0, digit 1's offset, so the next
                // turn starts again from the bottom of the table.
                if (target == 1)
                {
                    nowSlotUV1 = 0;
                }
                checkAnswer();
            });

        };

        // Same steps as the first wheel, using Number2 and nowSlotUV2 with a slightly higher crank
        // pitch.
        slotInteractable2.OnClickInteraction += () =>
        {
            if (ScrollDebug == false)
            {
                if (savable.stairUnlocked.Value)
                {
                    return;
                }
                if (!checkClue())
                {
                    return;
                }
            }

            crankingSound.pitch = 1;
            crankingSound.Play();
            int currentNumberIndex = legalNumbers.IndexOf((int)savable.Number2.Value);
            float target = 0;
            int targetNumber = 4;
            currentNumberIndex++;


            if (currentNumberIndex >= 8)
            {
                currentNumberIndex = 0;
                target = 1;
                targetNumber = legalNumbers[currentNumberIndex];

            }
            else
            {
                targetNumber = legalNumbers[currentNumberIndex];
                target = numberToOffset[targetNumber];
            }

            savable.Number2.Value = targetNumber;


            GameStateManager.CurrentState = GameStateManager.GameState.PuzzleAnimating;
            DOTween.To(() => nowSlotUV2, (x) => { nowSlotUV2 = x; }, target, 0.5f).OnComplete(() =>
            {
                if (target == 1)
                {
                    nowSlotUV2 = 0;
                }
                checkAnswer();
            });

        };
        // Same steps again for the third wheel, with the highest crank pitch.
        slotInteractable3.OnClickInteraction += () =>
        {
            if (ScrollDebug == false)
            {
                if (savable.stairUnlocked.Value)
                {
                    return;
                }
                if (!checkClue())
                {
                    return;
                }
            }

            crankingSound.pitch = 1.05f;
            crankingSound.Play();
            int currentNumberIndex = legalNumbers.IndexOf((int)savable.Number3.Value);
            float target = 0;
            currentNumberIndex++;
            int targetNumber = 4;
            if (currentNumberIndex >= 8)
            {
                currentNumberIndex = 0;
                target = 1;
                targetNumber = legalNumbers[currentNumberIndex];

            }
            else
            {
                targetNumber = legalNumbers[currentNumberIndex];
                target = numberToOffset[targetNumber];
            }

            savable.Number3.Value = targetNumber;



            GameStateManager.CurrentState = GameStateManager.GameState.PuzzleAnimating;
            DOTween.To(() => nowSlotUV3, (x) => { nowSlotUV3 = x; }, target, 0.5f).OnComplete(() =>
            {
                if (target == 1)
                {
                    nowSlotUV3 = 0;
                }
                checkAnswer();
            });

        };
        checkAnswerInteractable.OnClickInteraction += () =>
        {

        };

        GameCore.instance.OnLevelStarted.AddListener(() =>
        {
            // Each saved digit must be 1 to 8 here, because it is looked up directly as a key of
            // numberToOffset.
            nowSlotUV1 = numberToOffset[(int)savable.Number1.Value];
            nowSlotUV2 = numberToOffset[(int)savable.Number2.Value];
            nowSlotUV3 = numberToOffset[(int)savable.Number3.Value];


            materialList[0].SetTextureOffset("_MainTex", new Vector2(0, nowSlotUV1));
            materialList[1].SetTextureOffset("_MainTex", new Vector2(0, nowSlotUV2));
            materialList[2].SetTextureOffset("_MainTex", new Vector2(0, nowSlotUV3));

            // A locked gate is shown closed with its collider blocking the way. An open gate plays
            // its held-open state, hides the far lock and disables the stair interaction so the
            // puzzle cannot reopen.
            if (!savable.stairUnlocked.Value)
            {
                gateAnimator.Play("metal_doorC_close");
                goUpstairOb.SetActive(false);
                metalDoorCollider.enabled = true;

                questionHint.SetActive(true);
            }
            else
            {
                gateAnimator.Play("metal_doorC_open_stay");
                farLock.SetActive(false);
                stairInteractable.enabled = false;
                goUpstairOb.SetActive(true);
                metalDoorCollider.enabled = false;
                questionHint.SetActive(false);
            }
        });


    }

    /// <summary>
    /// Returns true only when both the yijing and dice notes are in the notebook. Otherwise it
    /// plays the not-enough-clue dialogue, which sets the state back to Puzzle when it finishes,
    /// and returns false.
    /// </summary>
    public bool checkClue()
    {
        if (GameCore.instance.noteBookManager.Contains(yijingNote) && GameCore.instance.noteBookManager.Contains(diceNote))
        {

        }
        else
        {
            GameStateManager.CurrentState = GameStateManager.GameState.PuzzleDialogue;
            GameCore.instance.LiHueiController.PlayListForPuzzle(notEnoughClueMessage, () =>
            {
                GameStateManager.CurrentState = GameStateManager.GameState.Puzzle;
            });
            Debug.Log("WTFFFF");
            return false;
        }

        Debug.Log("WTFFFF2");
        return true;
    }

    /// <summary>
    /// Runs after every wheel tween. On a match, the unlock is saved at once, before the dialogue,
    /// and the gate opens; after the dialogue the puzzle closes and the stair switches to the
    /// upstairs path. On a mismatch, it only ends the PuzzleAnimating state.
    /// </summary>
    public void checkAnswer()
    {
        if ((int)savable.Number1.Value == unlockNumber[0] && (int)savable.Number2.Value == unlockNumber[1] && (int)savable.Number3.Value == unlockNumber[2])
        {
            unlockSound.Play();
            savable.stairUnlocked.Value = true;
            gateAnimator.Play("metal_doorC_open_stay");
            checkAnswerOb.SetActive(false);
            farLock.SetActive(false);

            GameStateManager.CurrentState = GameStateManager.GameState.PuzzleDialogue;
            GameCore.instance.LiHueiController.PlayListForPuzzle(unlockedMessage, () =>
            {
                slideGateSound.Play();
                questionHint.SetActive(false);
                GameCore.instance.puzzleManager.ClosePuzzle();
                goUpstairOb.SetActive(true);
                stairInteractable.enabled = false;
                metalDoorCollider.enabled = false;
            });

        }
        else
        {
            GameStateManager.CurrentState = GameStateManager.GameState.Puzzle;
        }
    }

    // Update is called once per frame
    void Update()
    {
        // Pushes the offsets every frame so the tweened values show on the wheels; materialList
        // must hold at least three entries.
        materialList[0].SetTextureOffset("_MainTex", new Vector2(0, nowSlotUV1));
        materialList[1].SetTextureOffset("_MainTex", new Vector2(0, nowSlotUV2));
        materialList[2].SetTextureOffset("_MainTex", new Vector2(0, nowSlotUV3));
    }
}
