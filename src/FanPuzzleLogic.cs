/*
 * Wires the fan puzzle's clickable spots: three of them only play a dialogue list, moving the
 * state to PuzzleDialogue and back to Puzzle when it ends. Using umbraItem on puzzleInteractable
 * hides the necklace and hint, switches the far cursor to Check and plays the umbrella grab. After
 * the clip's length, AfterGetNecklace fades the fake necklace, sets playerNecklaceGot, gives
 * necklaceItem and removes umbraItem. Start reads playerNecklaceGot first so a taken necklace
 * stays gone.
 */
using DG.Tweening;
using UnityEngine;

public class FanPuzzleLogic : MonoBehaviour {
    public PuzzleInteractable puzzleInteractable;
    public LiHeuiDialogueList message;

    public PuzzleInteractable puzzleInteractable_check;
    public LiHeuiDialogueList message_check;

    public Animator animator;
    public AnimationClip getNecklaceAnimateClip;
    public GameObject umbraAnimateObject;

    public GameObject necklaceObject;
    public ItemInterface umbraItem;
    public ItemInterface necklaceItem;
    public SpriteRenderer fakeNecklaceSprite;

    public BigHallStorageSavable bigHallStorageSavable;

    public Animator mouse;
    public PuzzleInteractable mouseInteract;
    public LiHeuiDialogueList mouseCheckMessage;

    public Interactable farInteractable;
    public GameObject questionHint;

    public void Setmouse()
    {
    }

    // Start is called before the first frame update
    void Start() {
        mouseInteract.OnClickInteraction += () =>
        {
            GameStateManager.CurrentState = GameStateManager.GameState.PuzzleDialogue;
            GameCore.instance.LiHueiController.PlayListForPuzzle(mouseCheckMessage, () =>
            {
                GameStateManager.CurrentState = GameStateManager.GameState.Puzzle;
            });
        };

        // Repeats the changes made on a successful grab, so a reload after the necklace was taken
        // shows the same scene; questionHint and farInteractable are optional, hence the null
        // checks.
        if (bigHallStorageSavable.playerNecklaceGot.Value)
        {
            necklaceObject.SetActive(false);
            if (questionHint != null)
            {
                questionHint.SetActive(false);
            }
            if (farInteractable != null)
            {
                farInteractable.cursorType = CursorManager.CursorType.Check;
            }
        }


        GameCore.instance.OnLevelStarted.AddListener(() =>
        {
            Setmouse();
        });

        puzzleInteractable.OnClickInteraction += () =>
        {
            GameStateManager.CurrentState = GameStateManager.GameState.PuzzleDialogue;
            GameCore.instance.LiHueiController.PlayListForPuzzle(message, () =>
            {
                GameStateManager.CurrentState = GameStateManager.GameState.Puzzle;
            });
        };
        Debug.Log("WTTFFFFFFFFFFFFFFFFFFFFFFFFFFFFFF1");
        puzzleInteractable_check.OnClickInteraction += () =>
        {
            GameStateManager.CurrentState = GameStateManager.GameState.PuzzleDialogue;
            Debug.Log("WTTFFFFFFFFFFFFFFFFFFFFFFFFFFFFFF2");
            GameCore.instance.LiHueiController.PlayListForPuzzle(message_check, () =>
            {
                GameStateManager.CurrentState = GameStateManager.GameState.Puzzle;
            });
        };
        puzzleInteractable.OnItemInteraction += item =>
        {
            if (umbraItem == item)
            {
                // PuzzleAnimating holds from here until AddItem's callback in AfterGetNecklace
                // sets the state back to Puzzle.
                GameStateManager.CurrentState = GameStateManager.GameState.PuzzleAnimating;
                necklaceObject.SetActive(false);
                if (questionHint != null)
                {
                    questionHint.SetActive(false);
                }
                if (farInteractable != null)
                {
                    farInteractable.cursorType = CursorManager.CursorType.Check;
                }
                umbraAnimateObject.SetActive(true);
                // The delay is taken from getNecklaceAnimateClip, not from the state played below,
                // so the two have to stay the same length for AfterGetNecklace to run when the
                // grab ends.
                var waitTime = getNecklaceAnimateClip.length;
                animator.Play("umbrella_grab");
                Invoke(nameof(AfterGetNecklace), waitTime);
            }
            else
            {
                // Any other item only gets the default no-use line, and this handler leaves the
                // state unchanged.
                GameCore.instance.itemManager.ShowDefaultNoUSELiheuiDialogue(null);
            }
        };
    }

    public void AfterGetNecklace()
    {
        fakeNecklaceSprite.DOFade(0, 0.5f).OnComplete(() =>
        {
            bigHallStorageSavable.playerNecklaceGot.Value = true;
            GameCore.instance.itemManager.AddItem(necklaceItem, () =>
            {
                GameStateManager.CurrentState = GameStateManager.GameState.Puzzle;
            });
            GameCore.instance.itemManager.RemoveItem(umbraItem);
        });
    }

    // Update is called once per frame
    void Update() {
		
	}
}
