/*
 * When S13_KilledByGhost is set, Start clears S13_LampClosed; neither flag is changed otherwise.
 */
using UnityEngine;
using TouchScript;
using TouchScript.Gestures;
using DG.Tweening;

public class Scene14_ReviveLogic : MonoBehaviour
{
    //component
    public Scene14_Savable savable;


    private void Start()
    {
        if(savable.S13_KilledByGhost.Value)
        {
            savable.S13_LampClosed.Value = false;
        }
    }

    private void Update()
    {

    }

}
