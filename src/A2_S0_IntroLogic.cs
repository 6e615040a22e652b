/*
 * Plays the demo's closing sequence as a fixed timeline started from OnLevelStarted. With player
 * control and movement off, it starts the sleeping animation and ambience. Name-based Invoke calls
 * then run piano BGM at 3 s, opening eyes and setting DemoDone at 20 s, and logo with black screen
 * at 24 s. At 26 s it fades all audio and the logo before returning to the title.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using pseudoSinCos;
using DG.Tweening;

public class A2_S0_IntroLogic : MonoBehaviour
{
    public Animator animator;
    public GameObject logo;
    public SpriteRenderer logoSprite;
    public SpriteRenderer blackSprite;
    public AudioClip outro1;
    public AudioClip outro2;

    public SavableBoolean DemoDone;

    // Start is called before the first frame update
    void Start()
    {
        GameCore.instance.OnLevelStarted.AddListener(() =>
        {
            GameCore.instance.GameAudio.playAmb("Music", outro1);
            GameStateManager.CurrentState = GameStateManager.GameState.Animating; // This is important to disable players control
            GameCore.instance.mainCharacterController.enabled = false; // Disable mainCharacter control
            animator.enabled = true;
            animator.SetBool("Animate", true);
            animator.Play("raySleepOnChair");
            animator.SetFloat("Custom", 2f);
            Invoke("PianoStart", 3f);
            Invoke("fangOpenEye", 20f);
            Invoke("showLogo", 24f);
            Invoke("fadeLogo", 26f);

        });
    }

    public void fangOpenEye()
    {
        animator.SetFloat("Custom", 2);
        animator.Play("raySleepOnChairOpenEye");
        Debug.Log("Set Demo Done");
        DemoDone.Value = true;
    }

    // Update is called once per frame
    void Update()
    {
        
    }

    public void showLogo()
    {
        
        // Both fades take 0.1 s, so the logo and black cover appear almost at once. Their
        // completion callbacks are empty.
        logoSprite.DOFade(1f, 0.1f).OnComplete(delegate() {
            
        });
        blackSprite.DOFade(1f, 0.1f).OnComplete(delegate ()
        {
            
        });
    }

    public void PianoStart()
    {
        
        GameCore.instance.GameAudio.playBGM(outro2);
    }

    public void fadeLogo()
    {
        GameCore.instance.GameAudio.stopBGM(0f, true, 2.9f); // stopBGM(float delay = 0.0f, bool utilizeFade = false, float fadeTime = 0.0f, AudiolibFadeStyle fadeStyle = null)
        
        GameCore.instance.GameAudio.stopMusicAmbience(0f, true, 2.9f);
        // The 3 s logo fade outlasts the 2.9 s audio fades, so sound is gone before BackToTitle
        // runs.
        logoSprite.DOFade(0f, 3f).OnComplete(() =>
        {
            GameCore.instance.BackToTitle();
        });
    }
}
