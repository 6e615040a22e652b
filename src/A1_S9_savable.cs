using UnityEngine;

/// <summary>
/// Saved flags for scene 9; two of them are written in scene 11 and only read here.
/// </summary>
public class A1_S9_savable : MonoBehaviour
{
    public SavableBoolean backDoorUnlocked;
    public SavableBoolean A1_S11_keyGot;
    public SavableBoolean rightDoorUnlocked;
    public SavableBoolean A1_S11_haveCameHere;

    // Start is called before the first frame update
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        
    }
}
