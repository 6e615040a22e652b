using UnityEngine;
using UnityEngine.SceneManagement;
using pseudoSinCos;
using DG.Tweening;

public class A1_S18_IntroLogic : MonoBehaviour
{
    // Start is called before the first frame update
    void Start()
    {
        // Handlers are attached on level start, not in Start, so they run only once the level has
        // begun.
        GameCore.instance.OnLevelStarted.AddListener(() =>
        {
            // Keeps the player out of the Playing state for five seconds after the level starts.
            Invoke("startPlaying", 5f);
        });
    }

    public void startPlaying()
    {
        GameStateManager.CurrentState = GameStateManager.GameState.Playing;
    }

    // Update is called once per frame
    void Update()
    {
        
    }

    
}
