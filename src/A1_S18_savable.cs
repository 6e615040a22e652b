using UnityEngine;

/// <summary>
/// Saved flags for this room. The garbage can flag name is spelled as it is in other scripts, so
/// renaming it needs every script to change.
/// </summary>
public class A1_S18_savable : MonoBehaviour {
    public SavableBoolean doorChecked;
    public SavableBoolean garbageCanChacked;
    public SavableBoolean mirrorChecked;
    // Start is called before the first frame update
    void Start() {
        
    }

    // Update is called once per frame
    void Update() {
        
    }
}
