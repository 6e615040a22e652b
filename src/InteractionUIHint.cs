/*
 * Keeps a text label on the UI camera over an interactable's world position. The position goes
 * from world to game-camera viewport to UI-camera world space. ShowHintAtWorldPosition stores the
 * target, fetches the game camera, activates the object and calls Update once, so the label is
 * placed in the same frame. Update repeats this while all three references are set; HideHint
 * clears the target and deactivates.
 */
using UnityEngine;
using TouchScript.Gestures;

public class InteractionUIHint : MonoBehaviour 
{
    public TextMesh textMesh;
    public SpriteRenderer background;
    public TapGesture tap;

    Camera gameCamera;
    public Camera uiCamera;

    Interactable currentInteractable;
    
    
    public void ShowHintAtWorldPosition(Interactable interactable)
    {
        currentInteractable = interactable;
        gameCamera = GameCore.instance.mainCameraControl.camera;
        gameObject.SetActive(true);
        Update();
    }

    void UpdateUIPos()
    {
        var viewportPosition = gameCamera.WorldToViewportPoint(currentInteractable.transform.position + currentInteractable.TextOffset);
        var uiPosition = uiCamera.ViewportToWorldPoint(viewportPosition);
        // Keeps the label's own depth rather than the depth produced by the viewport conversion.
        uiPosition.z = transform.position.z;
        transform.position = uiPosition;
    }

    public void Update()
    {
        if (gameCamera != null && uiCamera != null && currentInteractable != null)
        {
            UpdateUIPos();
            // Blank or whitespace-only text falls back to the same default string Interactable
            // uses.
            if (currentInteractable.InteractionText.Trim().Length == 0)
            {
                textMesh.text = "互動";
            }
            else
            {
                textMesh.text = currentInteractable.InteractionText;
            }
        }
    }

    public void HideHint()
    {
        currentInteractable = null;
        gameObject.SetActive(false);
    }

	
}
