using UnityEngine;

public class A1_S1_MirrorLogic : MonoBehaviour
{
    public LiHeuiDialogueList dialogue;
    public Interactable mirror;
    // Start is called before the first frame update
    void Start()
    {
        // Plays the mirror remark every time the mirror is used, with no completion callback.
        mirror.interaction+=delegate {
            GameCore.instance.LiHueiController.PlayList(dialogue,null);
        };
    }

    // Update is called once per frame
    void Update()
    {
        
    }
}
