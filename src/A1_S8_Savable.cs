using UnityEngine;

/// <summary>
/// Saved state for this scene; the dice count is a float and is read as a whole number from 0 to 3.
/// </summary>
public class A1_S8_Savable : MonoBehaviour
{
    public SavableFloat A1_S13_diceCount;
    public SavableBoolean diceGot;
    public SavableBoolean A1_S8_KeyGot;

    // Start is called before the first frame update
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        
    }
}
