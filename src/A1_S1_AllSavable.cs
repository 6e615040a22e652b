using UnityEngine;

/// <summary>
/// Holds the saved flags for this scene that the intro, door and blood scripts read and write.
/// </summary>
public class A1_S1_AllSavable : MonoBehaviour
{
    public SavableBoolean comeInBefore;
    public SavableBoolean rightDoorUnlocked;
    public SavableBoolean throatSlitted;
    public SavableBoolean bloodBowlGot;
    public SavableBoolean CheckedWei;
    public SavableBoolean afterFillBloodChecked;
    public SavableBoolean candleGot;
    // Start is called before the first frame update
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        
    }
}
