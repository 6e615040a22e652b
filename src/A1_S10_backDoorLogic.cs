using UnityEngine;

public class A1_S10_backDoorLogic : MonoBehaviour
{
    public A1_S10_Savable savable;

    public GameObject backDoorLocked;
    public GameObject backDoorUnlocked;

    // Start is called before the first frame update
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        // The two objects are always opposite, so exactly one door variant is active each frame.
        backDoorLocked.SetActive(!savable.backDoorUnlocked.Value);
        backDoorUnlocked.SetActive(savable.backDoorUnlocked.Value);
    }
}
