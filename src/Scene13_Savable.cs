using UnityEngine;

/// <summary>
/// Saved flags shared by the scene 13 scripts, including the S14 ones that scene 13 sets when the
/// player dies.
/// </summary>
public class Scene13_Savable : MonoBehaviour
{
    public SavableBoolean BandageGot;
    public SavableBoolean S13_LampClosed;
    public SavableBoolean PrepareToShowGhost;
    public SavableBoolean GhostShown;

    public SavableBoolean S14_CurtainOpen;
    public SavableBoolean S14_IsLightOn;
    public SavableBoolean S13_KilledByGhost;




    // Start is called before the first frame update
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        
    }
}
