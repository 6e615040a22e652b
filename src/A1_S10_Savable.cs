using UnityEngine;

/// <summary>
/// Holds the saved flags for this scene; other scripts read them through this reference.
/// </summary>
public class A1_S10_Savable : MonoBehaviour
{
    public SavableBoolean backDoorUnlocked;
    public SavableBoolean keyGot;
    public SavableBoolean lightBoxChecked;

    // Start is called before the first frame update
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        
    }
}
