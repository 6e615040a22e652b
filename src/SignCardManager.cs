using System;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The student ID card canvas where the player writes a name and a hobby. StartSignCanvas opens it
/// and its confirm and cancel buttons close it through CloseSignCanvas, which reports the choice;
/// the callback sets the next game state. A confirmed card keeps its picture in
/// thePictureTexture2D for the ID page and the menu's newspaper.
/// </summary>
public class SignCardManager : MonoBehaviour
{
    public static SignCardManager instance;
    public static Texture2D thePictureTexture2D;

    public GameObject signCanvas;
    public Text nameText;
    public Text habbitText;
    public Texture2D picture;

    private Action<bool> _done;

    void Awake()
    {
        instance = this;
    }

    public void StartSignCanvas(Action<bool> done)
    {
        _done = done;
        // The SignCard state hands the mouse to the OS cursor while the player writes.
        GameStateManager.CurrentState = GameStateManager.GameState.SignCard;
        signCanvas.SetActive(true);
    }

    public void CloseSignCanvas(bool confirmed)
    {
        signCanvas.SetActive(false);
        if (confirmed)
        {
            thePictureTexture2D = picture;
        }

        // The callback is cleared before it runs, so it can open the canvas again.
        Action<bool> done = _done;
        _done = null;
        if (done != null)
        {
            done(confirmed);
        }
    }
}
