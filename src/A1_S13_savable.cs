using UnityEngine;

/// <summary>
/// Saved flags for the dice and bowl scene, including the float dice count.
/// </summary>
public class A1_S13_savable : MonoBehaviour
{
    public SavableBoolean diceRolled;
    public SavableFloat A1_S13_diceCount;
    public SavableBoolean diceGot;
    public SavableBoolean bowlGot;
    // Start is called before the first frame update
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        
    }
}
