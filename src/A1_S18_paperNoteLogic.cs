/*
 * Turns reading a paper note into a hidden scene change. Using the paper schedules
 * sneakyChangeScene after 3.5 seconds and opens the note in the notebook. While the notebook
 * covers the screen, the swap resets audio, footsteps, inventory and textures, and moves the black
 * cover behind everything. Closing the note runs any still-pending swap at once, starts the music
 * and argument audio, and fades the cover out, restoring its saved sorting order when the fade
 * ends.
 */
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;

public class A1_S18_paperNoteLogic : MonoBehaviour
{
    public Interactable paperInteractable;
    public NotePageInterface notePage;

    public GameObject strangeRoom;
    public GameObject fangRoom;
    public GameObject noteObject;
    public AudioSource argueAudio;

    public List<SkinnedMeshRenderer> rendererList;
    public Puppet2DMask lightMask;
    public Texture2D homeTexture;
    /// <summary>
    /// Sorting order of the black cover, saved by sneakyChangeScene just before it is set to -100
    /// and written back when the fade-out after the note finishes; it holds a real value only after
    /// the swap has run.
    /// </summary>
    private int oldBlackCoverOrder;

    public Animator fangAnimator;
    public GameObject fireLight;
    public GameObject candle;
    public GameObject amber;

    public ItemInterface necklaceItem;
    public ItemInterface notebookItem;
    public AudioLogic_A1_S18 audioLogic;

    // Start is called before the first frame update
    void Start()
    {
        GameCore.instance.OnLevelStarted.AddListener(delegate {
            paperInteractable.interaction += delegate {
                Invoke("sneakyChangeScene",3.5f);

                GameCore.instance.noteBookManager.AddNoteBookPage(notePage, null, true, NotebookManager.NotebookMode.note, delegate{
                    // A note closed before the swap ran swaps now, while the notebook still hides the
                    // scene, so the cover's order is saved before it is restored.
                    if (IsInvoking("sneakyChangeScene"))
                    {
                        CancelInvoke("sneakyChangeScene");
                        sneakyChangeScene();
                    }
                    GameCore.instance.GameAudio.playAmb("Music",audioLogic.curMusicAmbAudio,0,false,0,null);
                    noteObject.SetActive(false);
                    argueAudio.Play();
                    argueAudio.DOFade(1,0.5f);
                    GameCore.instance.blackCoverManager.FadeOutBlackCover(0.5f,delegate {GameCore.instance.blackCoverManager.BlackCover.sortingOrder = oldBlackCoverOrder;}, DG.Tweening.Ease.Linear, 0);
                });
            };
        });
    }

    public void sneakyChangeScene() {

        audioLogic.changeToSnap();
        GameCore.instance.mainCharacterController.GetComponent<FongFootStepSound>().curStepOnMat = GameAudio.StepOnMaterial.Wood;
        oldBlackCoverOrder =  GameCore.instance.blackCoverManager.BlackCover.sortingOrder;
        GameCore.instance.blackCoverManager.BlackCover.sortingOrder = -100;
        GameCore.instance.blackCoverManager.BlackCover.color = new Color(0,0,0,1);

        // The inventory is emptied and rebuilt, so after the swap the player holds exactly the
        // notebook and the necklace, in that order.
        GameCore.instance.itemManager.myItems.Clear();
        GameCore.instance.itemManager.myItems.Add(notebookItem);
        GameCore.instance.itemManager.myItems.Add(necklaceItem);

        strangeRoom.SetActive(false);
        fangRoom.SetActive(true);

        fireLight.SetActive(false);
        candle.SetActive(false);
        amber.SetActive(false);
        
        fangAnimator.SetFloat("Custom",1);

        // Touches the first six entries of both rendererList and lightMask.Shadows, so each must
        // hold at least six items.
        for(int i=0;i<6;i++) {
            rendererList[i].material.mainTexture = homeTexture;
            lightMask.Shadows[i].material.mainTexture = homeTexture;
        }
    }

    // Update is called once per frame
    void Update()
    {
        
    }
}
