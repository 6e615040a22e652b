using UnityEngine;

public class CustomizedIDPage : MonoBehaviour
{

    public MeshRenderer mr;
    public LiHeuiTextController NameText;

    public SavableString PlayerName;

    // Use this for initialization
    void Start()
    {
        // The picture and the saved name are read once; later changes are not shown.
        mr.material.mainTexture = SignCardManager.thePictureTexture2D;
        NameText.inputString = PlayerName.Value;
        NameText.KeyIn();
    }
    // Update is called once per frame
    void Update()
    {

    }
}
