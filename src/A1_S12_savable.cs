using UnityEngine;

/// <summary>
/// Holds a saved progress flag for this scene; it has no behaviour of its own.
/// </summary>
public class A1_S12_savable : MonoBehaviour {
    public SavableBoolean A1_S13_bowlGot;
    // Start is called before the first frame update
    void Start() {
        
    }

    // Update is called once per frame
    void Update() {
        
    }
}
