/*
 * Holds the saved flags and the float die count that this scene's dice, door and start scripts
 * read and write; Start and Update do nothing.
 */
using System;
using UnityEngine;
using Object = System.Object;
using RectTransform = UnityEngine.RectTransform;

public class A1_S11_savable : MonoBehaviour
{
    public SavableBoolean A1_S10_backDoorUnlocked;
    public SavableBoolean A1_S11_haveCameHere;
    public SavableFloat A1_S13_diceCount;
    public SavableBoolean diceGot;
    public SavableBoolean pineGot;

    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        
    }
}
