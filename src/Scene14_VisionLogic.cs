/*
 * Runs the close-up vision puzzle and its key. Tapping visionInteractable forces the FaceIn pose,
 * enters Puzzle state and shows visionPuzzle. Inside, the switch, key and cover
 * PuzzleInteractables advance a sequence stored on the shared savable: VisionLightOn, then
 * KeyChecked, then VisionCoverUp, then KeyGot. Colliders and cursors change at each step to allow
 * the next. Level start replays these flags through turnOnLight, turnOffLight, setCoverUp and
 * removeKey, while Update polls KeyGot every frame. Taking the key closes the room curtain,
 * activates the mystery box and, if the room light is on, queues a ghost face for the puzzle's
 * second callback.
 */
using UnityEngine;
using TouchScript;
using TouchScript.Gestures;
using DG.Tweening;
using System.Collections.Generic;

public class Scene14_VisionLogic : MonoBehaviour
{
    //component
    public Interactable visionInteractable;
    public PuzzleInterface visionPuzzle;
    public PuzzleInteractable switchInteractable;
    public BoxCollider2D switchCollider;
    public PuzzleInteractable keyInteractable;
    public BoxCollider2D keyCollider;
    public BoxCollider2D visionCollider;
    public BoxCollider2D farVisionCollider;
    public ItemInterface keyItem;
    public GameObject keyObject;
    public SpriteRenderer nearKey;
    public SpriteRenderer nearKeyMask;
    /// <summary>
    /// Every object here is switched on or off together by turnOnLight, turnOffLight and
    /// setCoverUp.
    /// </summary>
    public List<GameObject> lightUpObjectList;

    //Switch Part
    public SpriteRenderer switchSprite;
    public Sprite switchOnSprite;
    public Sprite switchOffSprite;
    public Scene14_Savable savable;
    /// <summary>
    /// Flags of another save object: getKey sets its keyGot, and the cover dialogue reads and sets
    /// lightBoxChecked.
    /// </summary>
    public A1_S10_Savable a1_s10_savable;

    //vision far cover up
    public SpriteRenderer visionFarSpriteRenderer;
    public Sprite visionFarLightOnSprite;
    public Sprite visionFarLightOffSprite;
    public Sprite visionCoverUpSprite;
    public Sprite visionNoKeySprite;
    public PuzzleInteractable visionCoverInteractable;
    public BoxCollider2D coverCollider;
    public GameObject visionCover;

    public MeshRenderer ghostRenderer;

    public Scene14_CurtainLogic curtainLogic;

    public GameObject mysteryBoxOb; 

    public AudioClip lightsOnSound;
    public AudioClip lightsOffSound;
    public AudioSource slideSound;
    public AudioSource ghostSound;

    public LiHeuiDialogueList checkBoxText;
    public LiHeuiDialogueList checkKeyText;
    public LiHeuiDialogueList checkBoxText2;
    

    public GameObject ghostFaceOb;
    public SpriteRenderer scaryFaceRenderer;

    public GameObject questionHint;

    /// <summary>
    /// Kept in memory only, not saved: set by getKey when the room light is on and consumed by
    /// CheckNeedToShowGhost.
    /// </summary>
    private bool needToShowGhost = false;


    private void Start()
    {
        visionInteractable.interaction += delegate
        {
            if (!enabled)
            {
                return;
            }
            else
            {
                GameCore.instance.mainCharacterController.ForceAnimationState(MainCharacterController.MoveState.FaceIn);
                GameStateManager.CurrentState = GameStateManager.GameState.Puzzle;
                // The first callback returns to Playing; the second runs CheckNeedToShowGhost,
                // which is how a ghost queued in getKey appears.
                GameCore.instance.puzzleManager.ShowPuzzle(visionPuzzle, delegate
                {
                    GameStateManager.CurrentState = GameStateManager.GameState.Playing;
                }, delegate
                {
                    CheckNeedToShowGhost();
                });
            }
        };

        // Order matters here. With the light on, the key examined and the cover down, turnOnLight
        // disables visionCollider and the KeyChecked block re-enables it. With the light on, the
        // key examined and the cover up, the KeyChecked block enables it and turnOnLight in the
        // last block disables it again.
        GameCore.instance.OnLevelStarted.AddListener(delegate
        {
            if (!savable.VisionLightOn.Value)
            {
                turnOffLight();
                keyCollider.enabled = false;
            }
            else
            {
                if (!savable.VisionCoverUp.Value)
                {
                    turnOnLight();
                    coverCollider.enabled = false;
                }
                if (savable.KeyChecked.Value)
                {
                    visionCoverInteractable.cursorType = CursorManager.CursorType.Grab;
                    keyInteractable.cursorType = CursorManager.CursorType.Grab;
                    switchCollider.enabled = false;
                    visionCollider.enabled = true;
                }
                if (savable.VisionCoverUp.Value)
                {
                    turnOnLight();
                    setCoverUp();
                }
            }
            // Applied regardless of the light flags, so a taken key stays hidden in every state.
            if (savable.KeyGot.Value)
            {
                removeKey();
            }

        });

        switchInteractable.OnClickInteraction += delegate
        {
            if (!enabled)
            {
                return;
            }else
            {
                // Once the cover is up the switch does nothing, matching setCoverUp disabling its
                // collider.
                if (!savable.VisionCoverUp.Value)
                {
                    if(!savable.VisionLightOn.Value)
                    {
                        GameCore.instance.GameAudio.playOneShot(lightsOnSound, 0.0f, 1f, true);
                        turnOnLight();
                    }else
                    {
                        GameCore.instance.GameAudio.playOneShot(lightsOffSound, 0.0f, 1f, true);
                        turnOffLight();
                    }
                    
                }
            }
        };

        keyInteractable.OnClickInteraction += delegate
        {
            if (!enabled)
            {
                return;
            }else
            {
                // There are three cases. With the cover up, the tap takes the key. The first tap
                // with the cover down examines the key and unlocks the cover. A later tap with the
                // cover down slides the cover, as a cover tap would. keyCollider is enabled only
                // by turnOnLight, so these taps need the vision light on.
                if (savable.VisionCoverUp.Value)
                {
                    GameStateManager.CurrentState = GameStateManager.GameState.PuzzleAnimating;
                    visionFarSpriteRenderer.sprite = visionNoKeySprite;
                    // The far sprite changes immediately; getKey runs 0.3 s later.
                    Invoke("getKey",0.3f);
                }else
                {
                    if (!savable.KeyChecked.Value)
                    {
                        savable.KeyChecked.Value = true;
                        GameStateManager.CurrentState = GameStateManager.GameState.PuzzleDialogue;
                        visionCoverInteractable.cursorType = CursorManager.CursorType.Grab;
                        keyInteractable.cursorType = CursorManager.CursorType.Grab;
                        // Examining the key swaps which collider is live, turning visionCollider
                        // on and switchCollider off, so the light can no longer be toggled.
                        visionCollider.enabled = true;
                        switchCollider.enabled = false;
                        GameCore.instance.LiHueiController.PlayListForPuzzle(checkKeyText,delegate
                        {
                            GameStateManager.CurrentState = GameStateManager.GameState.Puzzle;
                        });
                    }
                    else
                    {

                    // Same steps as the cover-tap branch below; keep the two in sync.
                    GameStateManager.CurrentState = GameStateManager.GameState.PuzzleAnimating;
                    savable.VisionCoverUp.Value = true;
                    keyInteractable.cursorType = CursorManager.CursorType.Grab;
                    coverCollider.enabled = false;
                    switchCollider.enabled = false;
                    Invoke("moveCover", 0.3f);
                    }
                }
            }
        };

        visionCoverInteractable.OnClickInteraction += delegate
        {
            if (!enabled)
            {
                return;
            }else
            {
                // The cover slides only when it is still down, the light is on and the key has
                // been examined; otherwise a dialogue plays.
                if (!savable.VisionCoverUp.Value && savable.VisionLightOn.Value && savable.KeyChecked.Value)
                {
                    GameStateManager.CurrentState = GameStateManager.GameState.PuzzleAnimating;
                    savable.VisionCoverUp.Value = true;
                    keyInteractable.cursorType = CursorManager.CursorType.Grab;
                    coverCollider.enabled = false;
                    switchCollider.enabled = false;
                    Invoke("moveCover", 0.3f);
                }
                else
                {
                    GameStateManager.CurrentState = GameStateManager.GameState.PuzzleDialogue;
                    // The first time, checkBoxText plays, and lightBoxChecked is set only when it
                    // finishes; afterwards checkBoxText2 plays.
                    if (!a1_s10_savable.lightBoxChecked.Value){
                        Debug.Log("WTF!!");
                        GameCore.instance.LiHueiController.PlayListForPuzzle(checkBoxText, delegate
                        { 
                            GameStateManager.CurrentState = GameStateManager.GameState.Puzzle;
                            a1_s10_savable.lightBoxChecked.Value = true;
                        });
                    }else
                    {
                        Debug.Log("WTF2!!");
                        GameCore.instance.LiHueiController.PlayListForPuzzle(checkBoxText2, delegate
                        { 
                            GameStateManager.CurrentState = GameStateManager.GameState.Puzzle;
                        });
                    }
                }
            }
        };
    }

    /// <summary>
    /// Sets inVisionView before closeCurtain so the curtain closes without its sound; the call runs
    /// even if the curtain is already closed. The key and its mask fade over 1 s in parallel. Only
    /// when the mask fade completes is the key object hidden and keyItem added, with Puzzle
    /// restored in the AddItem callback.
    /// </summary>
    public void getKey()
    {   
        if(curtainLogic != null){
            curtainLogic.inVisionView = true;
            curtainLogic.closeCurtain();
        }
        if(mysteryBoxOb != null){
            mysteryBoxOb.SetActive(true);
        }
        nearKey.DOFade(0, 1).SetEase(Ease.Linear);
        visionFarSpriteRenderer.sprite = visionNoKeySprite;
        savable.KeyGot.Value = true;
        if(a1_s10_savable != null){
            a1_s10_savable.keyGot.Value = true;
        }
        // IsLightOn is the room light, not VisionLightOn. The ghost is queued only when the room
        // is lit, and it appears on the puzzle callback.
        if(savable.IsLightOn.Value)
        {
            needToShowGhost = true;
        }
        
        nearKeyMask.DOFade(0, 1).SetEase(Ease.Linear).OnComplete(delegate
        {
            keyObject.SetActive(false);
            GameCore.instance.itemManager.AddItem(keyItem, delegate
            {
                GameStateManager.CurrentState = GameStateManager.GameState.Puzzle;
            }, true, -1);
        });
    }

    public void CheckNeedToShowGhost(){
        if(needToShowGhost){
            ShowGhost();
            // Clearing the flag after showing means each key pickup produces at most one ghost.
            needToShowGhost = false;
        }
    }

    public void ShowGhost(){
        ghostSound.PlayDelayed(0.1f);
        ghostFaceOb.SetActive(true);
        // GhostShowed is the flag the light switch script checks, so the switch will not show its
        // own ghost afterwards.
        savable.GhostShowed.Value = true;
        Invoke("FadeGhost",2.3f);
    }

    public void HideGhost(){
        ghostRenderer.material.color = new Color(1,1,1,0);
    }
    public void FadeGhost(){
        // Only the face sprite's alpha fades; ghostFaceOb itself stays active.
        scaryFaceRenderer.DOFade(0,0.5f);
    }

    public void removeKey()
    {
        visionFarSpriteRenderer.sprite = visionNoKeySprite;
        keyObject.SetActive(false);
    }

    public void moveCover(){
        slideSound.Play();
        // Ends at local Y 1.8, the same position setCoverUp assigns directly, so animated and
        // restored covers match.
        visionCover.transform.DOLocalMoveY(1.8f,0.5f).SetEase(Ease.Linear).OnComplete(delegate
        {
            GameStateManager.CurrentState = GameStateManager.GameState.Puzzle;
            visionFarSpriteRenderer.sprite = visionCoverUpSprite;
        });
    }

    /// <summary>
    /// Applies the cover-up visuals without writing VisionCoverUp; callers set the flag themselves.
    /// </summary>
    public void setCoverUp(){
        for (int i = 0; i < lightUpObjectList.Count; i++)
        {
            lightUpObjectList[i].SetActive(true);
        }
        switchSprite.sprite = switchOnSprite;
        visionFarSpriteRenderer.sprite = visionCoverUpSprite;
        keyInteractable.cursorType = CursorManager.CursorType.Grab;
        coverCollider.enabled = false;
        switchCollider.enabled = false;
        visionCover.transform.localPosition = new Vector3(0, 1.8f, 0);
    }
    
    public void turnOffLight()
    {
        for (int i = 0; i < lightUpObjectList.Count; i++)
        {
            lightUpObjectList[i].SetActive(false);
        }
        savable.VisionLightOn.Value = false;
        // The cover cursor shows Check while the light is off and is set to Grab once the key is
        // examined.
        visionCoverInteractable.cursorType = CursorManager.CursorType.Check;
        keyCollider.enabled = false;
        switchSprite.sprite = switchOffSprite;
        visionFarSpriteRenderer.sprite = visionFarLightOffSprite;
    }
    public void turnOnLight()
    {
        for (int i = 0; i < lightUpObjectList.Count; i++)
        {
            lightUpObjectList[i].SetActive(true);
        }
        Debug.Log("Am I Here???????????????????????????????????????????????????");
        savable.VisionLightOn.Value = true;
        switchSprite.sprite = switchOnSprite;
        keyCollider.enabled = true;
        visionFarSpriteRenderer.sprite = visionFarLightOnSprite;
        // Disables visionCollider; level start turns it back on after this call when the key was
        // already examined.
        visionCollider.enabled = false;
    }

    private void Update()
    {
        // Polled every frame, so the question hint and far collider show only while the key has
        // not been taken.
        if(savable.KeyGot.Value){
            questionHint.SetActive(false);
            farVisionCollider.enabled = false;
        }else{
            questionHint.SetActive(true);
            farVisionCollider.enabled = true;
        }
    }

}
