using UnityEngine;
/// <summary>
/// For access from timeline.Publisher
/// Change interactable state
/// </summary>
public class ChangeInteractableIcon : MonoBehaviour
{
    public Interactable interactable;
    // Start is called before the first frame update
    void Start()
    {

    }

    /// <summary>
    /// Called by name from the timeline; the string must match a case exactly, and any other value
    /// leaves the cursor type unchanged.
    /// </summary>
    public void ChangeIcon(string type)
    {
        switch (type)
        {
            case "StairLeftUp":
                interactable.cursorType = CursorManager.CursorType.StairLeftUp;
                break;
            case "StairLeftDown":
                interactable.cursorType = CursorManager.CursorType.StairLeftDown;
                break;
            case "StairRightUp":
                interactable.cursorType = CursorManager.CursorType.StairRightUp;
                break;
            case "StairRightDown":
                interactable.cursorType = CursorManager.CursorType.StairRightDown;
                break;
        }
    }

    // Update is called once per frame
    void Update()
    {

    }
}
