using UnityEngine;
using UnityEngine.SceneManagement;
using pseudoSinCos;
using DG.Tweening;

public class A1_S2_questionHint : MonoBehaviour
{
    public GameObject questionHint;
    public PuzzleNoteGrabberScript noteGrabber;
    
    public Interactable farInteractable;
    public PuzzleInterface notePuzzle;
    // Start is called before the first frame update
    void Start()
    {
        GameCore.instance.OnLevelStarted.AddListener(() =>
        {
           
            
        });

        // The far object opens the close-up that holds the note.
        farInteractable.interaction += () =>
        {
            GameCore.instance.puzzleManager.ShowPuzzle(notePuzzle, () =>
            {
                GameStateManager.CurrentState = GameStateManager.GameState.Playing;
            });
        };
    }

    // Update is called once per frame
    void Update()
    {
        // Runs every frame: the hint shows until the note is taken.
        questionHint.SetActive(!noteGrabber.TakenBoolean.Value);
        // The cursor is only ever set to Check here and never set back to Grab.
        if (noteGrabber.TakenBoolean.Value)
        {
            farInteractable.cursorType = CursorManager.CursorType.Check;
        }
    }
}
