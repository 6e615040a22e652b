using UnityEngine;

/// <summary>
/// Saved state of this scene; Number1 to Number3 are floats holding the wheel numbers 1 to 8.
/// </summary>
public class A1_S3_savable : MonoBehaviour
{

    public SavableBoolean janitorDoorUnlocked;
    public SavableBoolean stairUnlocked;
    public SavableFloat Number1;
    public SavableFloat Number2;
    public SavableFloat Number3;
    /// <summary>
    /// Read here to drive this scene's phone ringing and ghosts.
    /// </summary>
    public SavableBoolean A1_S4_phonePicked;
    public SavableBoolean A1_S11_haveCameHere;
    // Use this for initialization
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {
    }
}
