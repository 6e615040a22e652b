using UnityEngine;

public class A1_S4_Savable : MonoBehaviour
{

    /// <summary>
    /// phoneChecked limits the first-look dialogue to once; phoneStopRinging marks the receiver as
    /// picked up.
    /// </summary>
    public SavableBoolean phoneChecked;
    public SavableBoolean phoneStopRinging;
    // Use this for initialization
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {
    }
}
