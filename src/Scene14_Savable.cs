/*
 * Holds the scene's persistent SavableBoolean flags, assigned in the inspector, with no behaviour
 * of its own. The other Scene14 scripts share an instance and read or write each flag's Value, and
 * level start restores visuals from them.
 */
using UnityEngine;
using TouchScript;
using TouchScript.Gestures;
using DG.Tweening;

public class Scene14_Savable : MonoBehaviour
{
    //component
    public SavableBoolean SecondTimeIn;
    public SavableBoolean StrollerActivated;
    public SavableBoolean IsLightOn;
    public SavableBoolean BandageGot;
    public SavableBoolean StrollerChecked;
    public SavableBoolean VisionLightOn;
    public SavableBoolean VisionCoverUp;
    public SavableBoolean KeyChecked;
    public SavableBoolean KeyGot;
    public SavableBoolean CurtainOpen;
    public SavableBoolean GhostShowed;
    public SavableBoolean MysteryBoxOpen;
    public SavableBoolean CabinetUnlocked;
    public SavableBoolean CabinetOpened;
    public SavableBoolean CabinetChecked;

    public SavableBoolean S13_KilledByGhost;
    public SavableBoolean S13_LampClosed;

    private void Start()
    {
    }

    private void Update()
    {

    }

}
