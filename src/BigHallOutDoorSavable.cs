/*
 * Holds the two saved counters read and raised by BigHallOutDoorRayLogic.
 */
using UnityEngine;

public class BigHallOutDoorSavable : MonoBehaviour {
    public SavableFloat fongRandomDialogueCount;
    public SavableFloat fongTalkedDialogueCount;
    
    void Start() {
    }

    void Update() {
    }
}
