/*
 * Runs the puzzle around Wei's body: the player draws a razor across the throat, the cut is saved,
 * and the empty bowl can then be filled with blood. Using the far body opens the puzzle through
 * manualShowPuzzle, whose close callback hands over the note page and notebook once the first
 * inspection has set needToGetNoteBook. While the razor is dragged, the puzzle camera eases
 * between the face and throat heights. While the slit is held, Update moves the razor along the
 * cut; reaching the end plays the cut, saves it and pans back. Saved flags choose what each click
 * shows.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using DG.Tweening;

public class A1_S1_drainBloodLogic : MonoBehaviour
{

    /// <summary>
    /// Local y heights for the puzzle camera: FirstLookHeight is where it returns after the cut,
    /// and WeiFaceHeight and WeiThroatHeight are the two ends of the drag easing.
    /// </summary>
    private const float FirstLookHeight = -0.8f;
    private const float WeiFaceHeight = -0.55f;
    private const float WeiThroatHeight = -0.09f;
    public Interactable weiDeadBodyFarInteractable;
    public PuzzleInterface puzzle;
    public List<Sprite> slitTransitionList;
    public Camera puzzleCamera;
    public SpriteRenderer cutSpriteRenderer;
    public SpriteRenderer faceSpriteRenderer;
    public Sprite BloodySprite;
    public Observable mirrorObservable;

    public PuzzleInteractable slitInteractable,neckInteractable,fillBloodInteractable;
    public BoxCollider2D slitColliderBox,neckColliderBox,fillBloodColliderBox;



    public GameObject slitRazer;
    public GameObject slitPosMax;
    public GameObject slitPosMin;
    public GameObject openEyeOb;

    public GameObject farBlood;
    public GameObject farBloodDrip;
    public GameObject nearBlood;

    public LiHeuiController trueLiHeuiController;
    public LiHeuiDialogueList firstTimeBeforeCamera,firstTimeDialogue,firstTimeAfterCameraMoveDialogue;
    public BubbleDialogueList AfterLeaveNearWei,AfterGetNoteBookDialogue;
    public LiHeuiDialogueList fillBloodDialogue,NotUseLikeThis,HintFillBlood,AfterFillBlood1,AfterFillBlood2;

    public Animator cutAnimate;
    public Animator faceBloodAnimate;

    public ItemInterface razorItem, emptyBowlItem,bloodBowlItem,noteBookItem;
    public NotePageInterface newPage;
    public A1_S1_AllSavable savable;
    public PlayerTouchTrigger goSeeWeiTrigger;
    /// <summary>
    /// True between a click and a release on the slit; while it is true, Update tracks the pointer
    /// along the cut.
    /// </summary>
    private bool razerTouched = false;
    /// <summary>
    /// Set by delayCheckWei before it closes the puzzle, so the next close callback in
    /// manualShowPuzzle hands out the notebook; it is cleared once that chain finishes.
    /// </summary>
    private bool needToGetNoteBook = false;
    public PlayerBlockDialogue blockDialogue;
    [Header("WeiCutThroat Animation")]
    public float YRatioBottom;
    public float YRatioTop;
    /// <summary>
    /// Once a razor drag sets this, Update keeps easing the camera toward TargetCameraY until the
    /// cut completes.
    /// </summary>
    private bool LerpingCamera;
    public float TargetCameraY;
    public AudioLogic_A1_S1 audioLogic;

    public GameObject weiHint;
    // Start is called before the first frame update
    void Start()
    {
        weiDeadBodyFarInteractable.interaction += showPuzzleFromWei;
        weiDeadBodyFarInteractable.onItemInteraction += showPuzzleFromWeiWithItem;
        slitInteractable.OnClickInteraction += razerTouchStarted;
        slitInteractable.OnReleasedInteraction += razerTouchEnded;
        goSeeWeiTrigger.triggerEntered += goSeeWeiTriggered;
        puzzle.OnItemDragging += delegate(ItemInterface item, Vector2 screenPos) {
            if(item == razorItem)
            {
                LerpingCamera = true;
                float yRatio = screenPos.y /Screen.height;
                float ratio = 0;
                if(yRatio<YRatioBottom)
                {
                    ratio = 1;
                }
                else if(yRatio>YRatioTop)
                {
                    ratio=0;
                }
                else
                {
                    // With YRatioBottom 0.2 and YRatioTop 0.6, a pointer at 40% of screen height
                    // gives ratio (0.6-0.4)/0.4 = 0.5, so the target is 0.5*-0.55 + 0.5*-0.09 =
                    // -0.32.
                    ratio = (YRatioTop-yRatio)/(YRatioTop-YRatioBottom);
                }
                TargetCameraY = ratio*WeiFaceHeight + (1-ratio)*WeiThroatHeight;
            }
        };
        puzzle.OnItemDraggingFinished += delegate(ItemInterface item, Vector2 screenPos, PuzzleInteractable target) {
            if(item == razorItem)
            {
                // Dropping the razor on the neck leaves the camera on the throat; any other drop,
                // including one on no target, points it back at the face.
                if(target == neckInteractable)
                {
                    TargetCameraY = WeiThroatHeight;
                }
                else
                {
                    TargetCameraY = WeiFaceHeight;
                }
            }
        };
        GameCore.instance.OnLevelStarted.AddListener(delegate {
            // A saved cut shows as the cut left it: the blood, the bloody face, the cut, where the bowl is filled.
            if(savable.throatSlitted.Value)
            {
                // The last sprite in slitTransitionList stands for the finished cut, so the list
                // must not be empty.
                cutSpriteRenderer.sprite = slitTransitionList[slitTransitionList.Count-1];
                cutSpriteRenderer.color = Color.white;
                faceSpriteRenderer.sprite = BloodySprite;
                farBlood.SetActive(true);
                farBloodDrip.SetActive(true);
                nearBlood.SetActive(true);
                slitColliderBox.enabled = false;
                fillBloodColliderBox.enabled = true;
            }
            // These handlers are attached inside the level-start listener, so they act only after
            // the level has started.
            slitInteractable.OnItemInteraction+=delegate(ItemInterface item){
                if(item == razorItem)
                {
                    // Using the razor on the slit locks the puzzle open, takes the razor away and
                    // fades in the cut sprite; only after the fade does the slit collider take
                    // touches and the neck collider stop.
                    puzzle.Exitable = false;
                    GameStateManager.CurrentState = GameStateManager.GameState.PuzzleAnimating;
                    GameCore.instance.itemManager.RemoveItem(razorItem);
                    cutSpriteRenderer.DOFade(1f,0.5f).OnComplete(delegate() {
                        GameStateManager.CurrentState = GameStateManager.GameState.Puzzle;
                        slitColliderBox.enabled = true;
                        neckColliderBox.enabled = false;
                        nearBlood.SetActive(true);
                    });
                }
                else
                {
                    GameStateManager.CurrentState = GameStateManager.GameState.PuzzleDialogue;
                    trueLiHeuiController.PlayListForPuzzle(NotUseLikeThis,()=>{
                        GameStateManager.CurrentState = GameStateManager.GameState.Puzzle;
                    });
                }
            };
            neckInteractable.OnItemInteraction+=delegate(ItemInterface item){
                GameStateManager.CurrentState = GameStateManager.GameState.PuzzleDialogue;
                trueLiHeuiController.PlayListForPuzzle(NotUseLikeThis,()=>{
                    GameStateManager.CurrentState = GameStateManager.GameState.Puzzle;
                });
            };
            fillBloodInteractable.OnClickInteraction+=delegate {
                // Clicks do nothing before the throat is cut. After the cut, the hint plays until
                // the bowl is filled, then AfterFillBlood1 plays once and AfterFillBlood2 plays on
                // every later click.
                if(!savable.bloodBowlGot.Value && savable.throatSlitted.Value)
                {
                    GameStateManager.CurrentState = GameStateManager.GameState.PuzzleDialogue;
                    trueLiHeuiController.PlayListForPuzzle(HintFillBlood,()=>{
                        GameStateManager.CurrentState = GameStateManager.GameState.Puzzle;
                    });
                }
                else if(savable.bloodBowlGot.Value && savable.throatSlitted.Value)
                {

                    if(!savable.afterFillBloodChecked.Value)
                    {
                        GameStateManager.CurrentState = GameStateManager.GameState.PuzzleDialogue;
                        trueLiHeuiController.PlayListForPuzzle(AfterFillBlood1,()=>{
                            savable.afterFillBloodChecked.Value = true;
                            GameStateManager.CurrentState = GameStateManager.GameState.Puzzle;
                        });
                    }
                    else
                    {
                        GameStateManager.CurrentState = GameStateManager.GameState.PuzzleDialogue;
                        trueLiHeuiController.PlayListForPuzzle(AfterFillBlood2,()=>{
                            GameStateManager.CurrentState = GameStateManager.GameState.Puzzle;
                        });
                    }                    
                }
            };
            fillBloodInteractable.OnItemInteraction+=delegate(ItemInterface item){
                if(emptyBowlItem == item)
                {
                    GameStateManager.CurrentState = GameStateManager.GameState.PuzzleDialogue;
                    // After the dialogue the blood bowl is added, and its callback closes the
                    // puzzle and shows the open-eye object; the empty bowl is removed and
                    // bloodBowlGot is saved.
                    trueLiHeuiController.PlayListForPuzzle(fillBloodDialogue,()=>{
                        GameCore.instance.itemManager.AddItem(bloodBowlItem,delegate{
                            GameCore.instance.puzzleManager.ClosePuzzle();
                            openEyeOb.SetActive(true);
                        },true,-1);
                        GameCore.instance.itemManager.RemoveItem(emptyBowlItem);
                        savable.bloodBowlGot.Value = true;
                    });
                }
                else
                {
                    GameStateManager.CurrentState = GameStateManager.GameState.PuzzleDialogue;
                    trueLiHeuiController.PlayListForPuzzle(NotUseLikeThis,()=>{
                        GameStateManager.CurrentState = GameStateManager.GameState.Puzzle;
                    });
                }
            };
        });
    }

    public void manualShowPuzzle() {
        // The close callback hides the open-eye object in both branches. With needToGetNoteBook
        // set, it marks the mirror as seen and chains a dialogue, the note page, the notebook item
        // and a second dialogue, then returns to Playing, saves and clears the flag.
        GameCore.instance.puzzleManager.ShowPuzzle(puzzle,delegate{
            if(needToGetNoteBook)
            {
                GameStateManager.CurrentState = GameStateManager.GameState.Dialogue;
                mirrorObservable.FirstTime.Value = false;
                GameCore.instance.dialogueManager.StartBubbleDialogue(AfterLeaveNearWei,delegate {
                    GameCore.instance.noteBookManager.AddNoteBookPage(newPage,null,false,NotebookManager.NotebookMode.note,null);
                    GameCore.instance.itemManager.AddItem(noteBookItem,delegate {
                        GameCore.instance.dialogueManager.StartBubbleDialogue(AfterGetNoteBookDialogue,delegate {
                            GameStateManager.CurrentState = GameStateManager.GameState.Playing;
                            GameCore.instance.SaveGame();
                            needToGetNoteBook = false;
                        });
                    });
                });

            }
            else
            {
                GameStateManager.CurrentState = GameStateManager.GameState.Playing;
            }
            openEyeOb.SetActive(false);
        }
        ,null);
    }

    // Update is called once per frame
    void Update()
    {



        // The hint on Wei stays visible until the blood bowl has been obtained.
        weiHint.gameObject.SetActive(!savable.bloodBowlGot.Value);
        if(LerpingCamera)
        {
            Vector3 tempCamPos = puzzleCamera.transform.localPosition;
            // Each frame moves 3% of the remaining distance, so the approach slows as it nears the
            // target and depends on frame rate: from 0 toward -0.55, the first frame reaches
            // -0.0165.
            tempCamPos.y = Mathf.Lerp(tempCamPos.y,TargetCameraY,0.03f);
            puzzleCamera.transform.localPosition = tempCamPos;
        }
        if(razerTouched)
        {
            Vector3 mousePos = Input.mousePosition;
            Vector3 targetPos = puzzleCamera.ScreenToWorldPoint(mousePos);
            // The razor only moves forward; a pointer left of the razor's current x pauses the
            // cutting sound and leaves the razor where it is.
            if(slitRazer.transform.position.x < targetPos.x)
            {
                if(targetPos.x < slitPosMax.transform.position.x)
                {
                    // ratio is how far the pointer lies along the way from slitPosMin to
                    // slitPosMax in x. With min 0, max 2 and the pointer at 0.5, ratio is
                    // 1-(1.5/2)=0.25 and the sprite index is (int)(7*0.25)=1. Pointers from min up
                    // to just before max give indexes 0 to 6, so at least seven sprites are
                    // needed.
                    float ratio = 1-(slitPosMax.transform.position.x - targetPos.x) / (slitPosMax.transform.position.x-slitPosMin.transform.position.x);
                    Vector3 newPos = Vector3.Lerp(slitPosMin.transform.position,slitPosMax.transform.position,ratio);
                    int spriteIndex = (int)(7*ratio);

                    cutSpriteRenderer.sprite = slitTransitionList[spriteIndex];

                    slitRazer.transform.position = newPos;
                    slitRazer.transform.localEulerAngles = new Vector3(0,0,0);
                    audioLogic.cuttingThroat();
                }
                else
                {
                    //start cut animations
                    cutAnimate.enabled = true;
                    cutAnimate.Play("cut");
                    faceBloodAnimate.Play("face");
                    // Reaching slitPosMax finishes the cut: the puzzle can be exited again, the
                    // easing stops, the razor snaps to the end, the fill collider opens, the flag
                    // is saved, and afterThroatCutted runs 2 seconds later.
                    puzzle.Exitable = true;
                    LerpingCamera = false;
                    slitRazer.transform.position = slitPosMax.transform.position;
                    fillBloodColliderBox.enabled = true;
                    razerTouched = false;
                    savable.throatSlitted.Value = true;
                    GameStateManager.CurrentState = GameStateManager.GameState.PuzzleAnimating;
                    Invoke("afterThroatCutted",2f);
                    audioLogic.throatCutComplete();
                }
            }
            else
            {
                audioLogic.pauseCutting();
            }
        }
        else
        {
            if(!savable.throatSlitted.Value)
            {
                audioLogic.pauseCutting();
            }
        }
    }

    public void firstTimeCheckWeiMessages() {
        // Only the first call plays the inspection sequence, and CheckedWei is saved at once;
        // later calls just enable the neck collider.
        if(!savable.CheckedWei.Value)
        {
            GameStateManager.CurrentState = GameStateManager.GameState.Animating;
            savable.CheckedWei.Value = true;
            Invoke("delayCheckWei",2f);
        }
        else
        {
            neckColliderBox.enabled = true;
        }
    }

    public void delayCheckWei() {   //this is only for note getting
        GameStateManager.CurrentState = GameStateManager.GameState.Animating;
        // The chain is a first dialogue, a 2-second pan to the face height, two more dialogues,
        // then the notebook flag is set and the puzzle closed, which leads into manualShowPuzzle's
        // close callback.
        trueLiHeuiController.PlayListForPuzzle(firstTimeBeforeCamera,()=>{
            puzzleCamera.transform.DOLocalMoveY(WeiFaceHeight,2f,false)
                .OnComplete(delegate {
                    trueLiHeuiController.PlayListForPuzzle(firstTimeDialogue,()=>{
                        trueLiHeuiController.PlayListForPuzzle(firstTimeAfterCameraMoveDialogue,()=>{
                            needToGetNoteBook = true;
                            GameCore.instance.puzzleManager.ClosePuzzle();
                        });
                    });
                });
        });
    }

    public void youNotCheckWeiYet() {
        // The block dialogue plays only while the notebook item is not yet held.
        if(!GameCore.instance.itemManager.myItems.Contains(noteBookItem))
        {
            blockDialogue.Play();
        }
    }

    public void afterThroatCutted() {

        // A 3-second pan back to FirstLookHeight; only when it ends are the slit and neck
        // colliders turned off, the bloody face shown, and the play state returned to Puzzle.
        puzzleCamera.transform.DOLocalMoveY(FirstLookHeight,3f,false).OnComplete(delegate {
            slitColliderBox.enabled = false;
            neckColliderBox.enabled = false;
            faceBloodAnimate.enabled = false;
            faceSpriteRenderer.sprite = BloodySprite;
            faceSpriteRenderer.DOFade(1,0.02f);
            farBlood.SetActive(true);
            farBloodDrip.SetActive(true);
            GameStateManager.CurrentState = GameStateManager.GameState.Puzzle;
        });
    }

    void showPuzzleFromWei() {
        manualShowPuzzle();
    }

    /// <summary>
    /// Whatever item is used on the far body, the puzzle opens the same way and the item is not
    /// examined.
    /// </summary>
    void showPuzzleFromWeiWithItem(ItemInterface item) {
        manualShowPuzzle();
    }

    static void ignoreItem(ItemInterface item) {
    }

    void razerTouchStarted() {
        razerTouched = true;
    }

    void razerTouchEnded() {
        razerTouched = false;
    }

    /// <summary>
    /// Runs when the player enters goSeeWeiTrigger.
    /// </summary>
    void goSeeWeiTriggered() {
        Debug.Log("asdfasdfasdfasdfasdfasdfasfdas");
        youNotCheckWeiYet();
    }
}
