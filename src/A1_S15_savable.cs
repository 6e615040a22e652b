using UnityEngine;

/// <summary>
/// Saved progress of the desk puzzle; bloodNoteGot is expected only after bloodSplatted.
/// </summary>
public class A1_S15_savable : MonoBehaviour
{
    public SavableBoolean bloodSplatted;

    public SavableBoolean bloodNoteGot;
    // Start is called before the first frame update
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        
    }
}
