/*
 * Plays the menu's button sounds and background music on assigned sources. menuBGM starts in
 * Start, and bgmFadeOut fades it to silence over the given seconds without stopping it.
 */
using UnityEngine;
using DG.Tweening;

public class AudioLogic_Menu : MonoBehaviour
{

    public AudioSource startGameSrc;
    public AudioSource settingSrc;
    public AudioSource menuBGM;


    public void playStartSound()
    {
        startGameSrc.Play();
    }

    public void playSettingSound()
    {
        settingSrc.Play();
    }

    public void bgmFadeOut(float fadeTime)
    {
        menuBGM.DOFade(0.0f, fadeTime);
    }

 

    // Use this for initialization
    void Start()
    {
        menuBGM.Play();
    }


}
