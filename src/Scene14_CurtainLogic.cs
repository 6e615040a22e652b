/*
 * Toggles the bed curtain between open and closed, keeping the CurtainOpen flag, the animator clip
 * and the BoxCollider2D shape in step. Level start plays the matching idle clip and sets the
 * matching collider. A tap enters Animating, schedules openCurtain or closeCurtain after 0.3 s,
 * and schedules returnControl after 1 s. The vision script also calls closeCurtain directly.
 */
using UnityEngine;
using TouchScript;
using TouchScript.Gestures;
using DG.Tweening;

public class Scene14_CurtainLogic : MonoBehaviour
{
    //component
    public Scene14_Savable savable;
    public Animator curtainAnimator;
    public Interactable curtainInteractable;
    public BoxCollider2D curtainCollider;

    public AudioSource curtainSound;
    public AudioClip pullOpenCurtain;
    public AudioClip pullCloseCurtain;

    /// <summary>
    /// When true, the next closeCurtain skips its sound; closeCurtain then resets it to false.
    /// </summary>
    public bool inVisionView;

    private void Start()
    {
        GameCore.instance.OnLevelStarted.AddListener(delegate
        {
            if (savable.CurtainOpen.Value)
            {
                curtainAnimator.Play("bed_curtain_open_idle");
                // The open shape is 3.37 wide centred at x -1.7 and the closed shape is 11.31 wide
                // at -5.155, both 9.89 high. The same pairs are repeated in openCurtain and
                // closeCurtain and must change together.
                curtainCollider.size = new Vector2(3.37f, 9.89f);
                curtainCollider.offset = new Vector2(-1.7f, 0);
            }
            else
            {
                curtainAnimator.Play("bed_curtain_close_idle");
                curtainCollider.size = new Vector2(11.31f, 9.89f);
                curtainCollider.offset = new Vector2(-5.155f, 0);
            }
        });

        curtainInteractable.interaction += delegate
        {
            if (!enabled)
            {
                return;
            }
            else {
                // The branch follows the flag at tap time; the flag itself only flips when the
                // invoked method runs 0.3 s later.
                if (!savable.CurtainOpen.Value)
                {
                    GameStateManager.CurrentState = GameStateManager.GameState.Animating;
                    Invoke("openCurtain", 0.3f);
                    Invoke("returnControl", 1f);
                }
                else {
                    GameStateManager.CurrentState = GameStateManager.GameState.Animating;
                    Invoke("closeCurtain", 0.3f);
                    Invoke("returnControl", 1f);
                }
            }

        };
    }

    public void returnControl(){
        GameStateManager.CurrentState = GameStateManager.GameState.Playing;
    }

    public void openCurtain()
    {
        curtainSound.clip = pullOpenCurtain;
        // Pitch is randomised between 0.9 and 1.1 so repeated pulls don't sound identical.
        curtainSound.pitch = Random.Range(0.9f,1.1f);
        curtainSound.Play();
        savable.CurtainOpen.Value = true;
        curtainCollider.size = new Vector2(3.37f, 9.89f);
        curtainCollider.offset = new Vector2(-1.7f, 0);
        curtainAnimator.Play("bed_curtain_open");
    }

    public void closeCurtain()
    {

        if(!inVisionView){
            curtainSound.clip = pullCloseCurtain;
            curtainSound.pitch = Random.Range(0.9f,1.1f);
            curtainSound.Play();
        }
        inVisionView = false;
        savable.CurtainOpen.Value = false;
        curtainCollider.size = new Vector2(11.31f, 9.89f);
        curtainCollider.offset = new Vector2(-5.155f, 0);
        curtainAnimator.Play("bed_curtain_close");
    }

    private void Update()
    {

    }

}
