/*
 * Base for the per-scene audio scripts, giving them delayed snapshot changes and delayed sounds
 * that run as coroutines on this component, plus a way to resume a source carried over from the
 * last scene.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Audio;
using DG.Tweening;


public class AudioSceneLogic : MonoBehaviour
{
    
    public void transToSnapWithDelay(AudioMixerSnapshot snap,float delay,float transTime=0f)
    {
        StartCoroutine(delayToSnap(snap,delay,transTime));

    }
    /// <summary>
    /// As a coroutine of this MonoBehaviour, the change is lost if the object is disabled or
    /// destroyed before the delay ends; transTime 0 switches instantly.
    /// </summary>
    IEnumerator delayToSnap(AudioMixerSnapshot snap,float delay,float transTime)
    {
        yield return new WaitForSeconds(delay);
        snap.TransitionTo(transTime);
    }
    public void playDelaySFX(AudioSource src,float delay,AudioClip clip=null)
    {
        StartCoroutine(delayToSFX(src,delay,clip));
    }
    IEnumerator delayToSFX(AudioSource src,float delay,AudioClip clip)
    {
        yield return new WaitForSeconds(delay);
        // A null clip plays whatever clip the source already holds.
        if(clip != null){
        src.clip = clip;
        }
        src.Play();
    }

    // The same clip carries over: a fade-out still running from a death (KillPlayer, Respawn) is killed and the volume restored.
    protected void KeepPlaying(AudioSource src)
    {
        src.DOKill();
        src.volume = 1f;
    }
}
