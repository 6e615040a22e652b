using UnityEngine;

/// <summary>
/// Holds the saved flags for this scene that the gate and window ghost scripts read and write.
/// </summary>
public class A1_S5_Savable : MonoBehaviour
{
    public SavableBoolean A1_S8_KeyGot;
    public SavableBoolean MainGateUnlocked;
    public SavableBoolean closeWindowGhost;

    // Start is called before the first frame update
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        
    }
}
