using UnityEngine;

/// <summary>
/// An item lying in the scene: clicking it, while it shows, adds it to the inventory, and the taken
/// flag keeps it gone on later visits (unless a scene's logic shows it again).
/// </summary>
public class SimpleItemGrabberScript : MonoBehaviour
{
    public Interactable interactable;
    public ItemInterface item;
    public SavableBoolean TakenBoolean;
    public GameObject ItemOb;

    void Start()
    {
        // Same name-based save key as PuzzleItemGrabberScript when no id is set.
        if (TakenBoolean.id == string.Empty)
        {
            TakenBoolean.id = name + "_Taken";
            TakenBoolean.defaultValue = false;
        }

        if (interactable == null)
        {
            interactable = GetComponent<Interactable>();
        }

        if (ItemOb == null)
        {
            ItemOb = this.gameObject;
        }

        ItemOb.SetActive(!TakenBoolean.Value);

        interactable.interaction += () =>
        {
            if (enabled && ItemOb.activeSelf)
            {
                // The flag is set only after AddItem calls back.
                GameCore.instance.itemManager.AddItem(item, () =>
                {
                    TakenBoolean.Value = true;
                    ItemOb.SetActive(false);
                });
            }
        };
    }
}
