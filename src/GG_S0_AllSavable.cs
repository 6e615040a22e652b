using UnityEngine;

/// <summary>
/// Holds the saved flags for this area.
/// </summary>
public class GG_S0_AllSavable : MonoBehaviour {
    public SavableBoolean A1_S10_FirstRiceGot;

    // Start is called before the first frame update
    void Start() {
		
	}

    // Update is called once per frame
    void Update() {
		
	}
    
}
