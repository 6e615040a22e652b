/*
 * Runs a sink scene where the player gets a hallway key. Before the key is taken, interaction
 * plays a dialogue, adds the key and then plays a LiHuei dialogue list; afterwards it plays a
 * different dialogue. The key flag savable.A1_S8_KeyGot is written only in GotKeyChangeSavable,
 * not by the interaction handler. CrackMirror, SwitchFangFace and GotKeyChangeSavable are public
 * entry points. Update derives the broken mirror, hint and cursor from the flag every frame.
 */
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;

public class A1_S8_SinkLogic : MonoBehaviour
{
    public List<GameObject> fangFaces;
    public GameObject scared;
    public Interactable sinkInteractable;
    public A1_S8_Savable savable;

    public ItemInterface A1_S5_HallWayKey;

    public BubbleDialogueList beforeKeyDialogue;
    public LiHeuiDialogueList liheuiDialogue;
    public BubbleDialogueList afterGetKeyDialogue;

    public GameObject brokenMirror;

    public float bigMirrorCrackAmount;
    public float crackTime;
    public CameraFilterPack_TV_BrokenGlass glassShader;

    public GameObject questionHint;

    public Animator lightAnimator;

    public AudioLogic_A1_S8 audiologic;


    public void SwitchFangFace()
    {
        // Invoke by name with a 1.8 s delay.
        Invoke("DelayChange", 1.8f);
    }
    public void DelayChange()
    {
        // Hides every face in the list, then shows the scared one.
        foreach (var f in fangFaces)
        {
            f.SetActive(false);
        }
        scared.SetActive(true);
    }

    // Start is called before the first frame update
    void Start()
    {
        GameCore.instance.OnLevelStarted.AddListener(() =>
        {
            // The light clip is chosen once at level start: light_on before the key, the other
            // clip after it.
            if (!savable.A1_S8_KeyGot.Value)
            {
                lightAnimator.Play("light_on");
            }
            else
            {
                lightAnimator.Play("ltop_ight");
            }
        });
        // Unlike the level-start setup above, this handler is attached directly in Start.
        sinkInteractable.interaction += () =>
        {
            if (this.enabled)
            {
                if (!savable.A1_S8_KeyGot.Value)
                {
                    GameStateManager.CurrentState = GameStateManager.GameState.Dialogue;

                    GameCore.instance.dialogueManager.StartBubbleDialogue(beforeKeyDialogue, () =>
                    {

                        // The LiHuei list starts only after the key is added, and Playing returns
                        // only when that list ends.
                        GameCore.instance.itemManager.AddItem(A1_S5_HallWayKey, () =>
                        {
                            GameCore.instance.LiHueiController.PlayList(liheuiDialogue, () =>
                            {
                                GameStateManager.CurrentState = GameStateManager.GameState.Playing;


                            });

                        }, true);

                    }, null);
                }
                else
                {
                    GameStateManager.CurrentState = GameStateManager.GameState.Dialogue;
                    GameCore.instance.dialogueManager.StartBubbleDialogue(afterGetKeyDialogue, () =>
                    {
                        GameStateManager.CurrentState = GameStateManager.GameState.Playing;

                    }, null);

                }
            }



        };
    }

    // Update is called once per frame
    void Update()
    {
        if (savable.A1_S8_KeyGot.Value)
        {
            brokenMirror.SetActive(true);
            questionHint.SetActive(false);
            sinkInteractable.cursorType = CursorManager.CursorType.Check;
        }
        else
        {
            brokenMirror.SetActive(false);
            questionHint.SetActive(true);
            sinkInteractable.cursorType = CursorManager.CursorType.Grab;
        }



    }

    public void CrackMirror()
    {
        audiologic.stopBuzzSound();
        lightAnimator.Play("ltop_ight");

        // Tweens the shader's Broken_Big from its current value to 128 over crackTime seconds,
        // after stopping the buzz and switching the light clip.
        DOTween.To(() => glassShader.Broken_Big, x => glassShader.Broken_Big = x, 128f, crackTime);


    }

    public void GotKeyChangeSavable()
    {
        savable.A1_S8_KeyGot.Value = true;
    }


}
