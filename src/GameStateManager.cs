/*
 * Holds the game's current state in a static field, so any code can read or set it without an
 * instance. The setter logs and stores only a changed value, so repeating the current state does
 * nothing. The first instance to Start registers itself and applies SetDefaultState; later ones
 * leave the state as is.
 */
using UnityEngine;

public class GameStateManager : MonoBehaviour
{
    public static GameStateManager instance;

    public enum GameState {
        Animating,
        Playing,
        LevelChanging,
        Dialogue,
        Puzzle,
        PuzzleDialogue,
        PuzzleAnimating,
        Notebook,
        ItemNotify,
        ItemDescription,
        System,
        SignCard,
        FileSelect,
        DialogueError,
        SystemExit,
        Prelude,
    }
    [Header("This is for test")]
    public GameState SetDefaultState = GameState.LevelChanging;

    private static GameState _CurrentState = GameState.LevelChanging;
    public static GameState CurrentState {
        get {
            return _CurrentState;
        }

        set {
            if (value != _CurrentState)
            {
                Debug.Log("WHO!?" + value);
                _CurrentState = value;
            }
        }
    }

    [EasyEditor.Inspector]
    public void ShowNowState()
    {
        Debug.Log(CurrentState);
    }

    private void Start()
    {
        if (instance == null)
        {
            instance = this;
            CurrentState = SetDefaultState;
        }
    }
}
