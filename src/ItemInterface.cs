/*
 * Holds an item's display data, including names, sprites, description, layout offsets and scales,
 * and links it to translation. CheckDic runs its work only once per instance: an ID starting with
 * "#" is replaced by its TranslationManager translation. UpdateTranslation, an inspector action,
 * writes the current text back to an existing "#" ID, or else registers new sentences under "Item"
 * and stores the returned IDs.
 */
using UnityEngine;

public class ItemInterface : MonoBehaviour 
{
    #region General Propert
    [Header("General Property")]
    public string DisplayName;
    public string ItemType;
    public Sprite pic;
    #endregion

    #region UI Property
    [Header("Description")]
    public Sprite BigPic;
    public float rotation;

    [TextArea]
    public string Description;
    public Vector3 DescriptionOffset;
    public Vector3 PicOffset;
    public DragToSceneInterface dragToScene;
    #endregion

    #region Translation
    [Header("Translation")]
    public string DisplayID;
    public string DescriptionID;
    public float onDeckScale = 1;
    public float PicScaler = 1;
    public float NotificationScaler = 1;
    #endregion

    bool init = false;

    public void Start()
    {
        CheckDic();
    }

    public void CheckDic()
    {
        // ItemManager calls this in AddItem and Tapped as well as from Start, so the guard keeps
        // it to one translation.
        if (init) return;
        Debug.Log("Try to translate Item");

        //Translation System
        if (DisplayID.StartsWith("#"))
        {
            DisplayName = TranslationManager.Instance.Translate(DisplayID);
        }

        if (DescriptionID.StartsWith("#"))
        {
            Description = TranslationManager.Instance.Translate(DescriptionID);
        }
        init = true;
    }

    [EasyEditor.Inspector]
    public void UpdateTranslation()
    {
        if (DisplayID != null && DisplayID.StartsWith("#"))
        {
            TranslationManager.Instance.UpdateSentence("Item", DisplayID, DisplayName);
        }
        else
        {
            // New sentences are keyed by the GameObject's name; the returned ID replaces
            // DisplayID.
            DisplayID = TranslationManager.Instance.AddSentences("Item", this.name, DisplayName);
        }

        if (DescriptionID != null && DescriptionID.StartsWith("#"))
        {
            TranslationManager.Instance.UpdateSentence("Item", DescriptionID, Description);
        }
        else
        {
            // Same as above for the description, stored in DescriptionID.
            DescriptionID = TranslationManager.Instance.AddSentences("Item", this.name, Description);
        }
    }
}
