/*
 * Drives the room light switch through the IsLightOn flag. Start applies the saved state to both
 * lamp animators, the switch sprite, the cabinet interactable and two colliders, enabling the
 * curtain collider when lit and the dark-room collider when dark. Tapping the dark room plays a
 * bubble dialogue. Tapping the switch disables camera control, plays the player's switch
 * animation, flips the flag, sprite and colliders at once, and schedules the lamp clips and
 * returnControl with Invoke. The first time the light comes on after KeyGot, the ghost is shown
 * and later faded.
 */
using UnityEngine;
using TouchScript;
using TouchScript.Gestures;
using DG.Tweening;

public class Scene14_OpenLight : MonoBehaviour
{
    //component
    public Animator LampRAnimator;
    public Interactable interactable;
    public Scene14_Savable savable;
    public Animator LampLAnimator;
    public Sprite openSprite;
    public Sprite closeSprite;
    public SpriteRenderer switchRenderer;
    public Animator playerAnimator;
    public GameObject cabinetInteractable;
    public BoxCollider2D curtainCollider;
    public MeshRenderer ghostRenderer;
    public BoxCollider2D darkRoomCollider;
    public Interactable darkRoomInteractable;
    public BubbleDialogueList darkRoomBubble;

    public AudioSource ghostSound; 


    private void Start()
    {
        Debug.Log("lighton:"+savable.IsLightOn.Value);
        if (savable.IsLightOn.Value)
        {
            Debug.Log("WTTFFFFFFf");
            LampRAnimator.Play("top_lampR_maintain");
            LampLAnimator.Play("top_lampL_maintain");
            switchRenderer.sprite = openSprite;

            if (cabinetInteractable != null)
            {
                cabinetInteractable.SetActive(true);
            }

            curtainCollider.enabled = true;
            // The curtain collider and the dark-room collider are kept opposite, so only one of
            // them takes taps in each light state.
            darkRoomCollider.enabled = false;

        }
        else
        {
            LampRAnimator.Play("top_LampR_off");
            LampLAnimator.Play("top_lampL_off");
            switchRenderer.sprite = closeSprite;
            cabinetInteractable.SetActive(false);
            curtainCollider.enabled = false;
            darkRoomCollider.enabled = true;
        }

        darkRoomInteractable.interaction += delegate
        {
            if (!enabled)
            {
                return;
            }
            else {
                GameStateManager.CurrentState = GameStateManager.GameState.Dialogue;
                GameCore.instance.dialogueManager.StartBubbleDialogue(darkRoomBubble, delegate
                {
                    GameStateManager.CurrentState = GameStateManager.GameState.Playing;
                }, null, true, 1f);
            }

        };

        interactable.interaction += delegate
        {
            if (!enabled)
            {
                return;
            }
            else {
                GameStateManager.CurrentState = GameStateManager.GameState.Animating;
                // Camera control and the player's Animate bool are both restored by returnControl.
                GameCore.instance.mainCameraControl.enabled = false;
                playerAnimator.SetBool("Animate",true);
                playerAnimator.Play("wei_touchSwitch_left");
                if (!savable.IsLightOn.Value)
                {
                    Debug.Log("GhostShowed:"+savable.GhostShowed.Value+"    KeyGot:"+savable.KeyGot.Value);
                    // GhostShowed is set right away, so toggling the switch again before 1.5 s
                    // cannot schedule a second ghost; the vision script sets the same flag, which
                    // also blocks this.
                    if(!savable.GhostShowed.Value && savable.KeyGot.Value)
                    {
                        Invoke("ShowGhost",1.5f);
                        savable.GhostShowed.Value = true;
                    }
                    // Timeline when turning on: ghost at 1.5 s, right lamp at 2.1 s, control back
                    // at 2.5 s and left lamp at 2.6 s. The player therefore regains control just
                    // before the left lamp starts.
                    Invoke("OpenLampR",2.1f);
                    Invoke("OpenLampL",2.6f);
                    Invoke("returnControl",2.5f);
                    switchRenderer.sprite = openSprite;
                    savable.IsLightOn.Value = true;
                    cabinetInteractable.SetActive(true);
                    curtainCollider.enabled = true;
                    darkRoomCollider.enabled = false;
                    
                }
                else
                {
                    // When turning off, the cabinet interactable is hidden only when closeLight
                    // runs at 1.2 s, whereas turning on shows it immediately.
                    Invoke("closeLight",1.2f);
                    Invoke("returnControl",2.2f);
                    switchRenderer.sprite = closeSprite;
                    savable.IsLightOn.Value = false;
                    curtainCollider.enabled = false;
                    darkRoomCollider.enabled = true;
                }
            }

        };
    }
    public void closeLight(){
        LampRAnimator.Play("top_LampR_off");
        LampLAnimator.Play("top_lampL_off");
        cabinetInteractable.SetActive(false);
    }
    public void returnControl(){
        playerAnimator.SetBool("Animate",false);
        GameStateManager.CurrentState = GameStateManager.GameState.Playing;
        GameCore.instance.mainCameraControl.enabled = true;
    }
    public void ShowGhost(){
        // The sound lags the ghost's appearance by 0.6 s, and the fade starts 3 s after it
        // appears.
        ghostSound.PlayDelayed(0.6f);
        ghostRenderer.material.color = new Color(1,1,1,1);
        savable.GhostShowed.Value = true;
        Invoke("FadeGhost",3);
    }

    public void HideGhost(){
        ghostRenderer.material.color = new Color(1,1,1,0);
    }
    public void FadeGhost(){
        // Tweens the material colour to zero alpha over 0.5 s, reading and writing the renderer's
        // material on each step.
        DOTween.To(()=> ghostRenderer.material.color, x=> ghostRenderer.material.color = x, new Color(1,1,1,0), 0.5f);
    }

    public void OpenLampR(){
        LampRAnimator.Play("top_lampR");
    }
    public void OpenLampL(){
        LampLAnimator.Play("top_lampL");
    }

    private void Update()
    {

    }

}
