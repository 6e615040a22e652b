/*
 * A glass-step sound plays from a pool of disabled audio sources, with a random clip and a
 * slightly varied pitch. playGlassSound takes the first pooled source and enables it. recycleSrc
 * then disables that source and returns it to the pool once its clip length has passed.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class instructorGlassSoundScript : MonoBehaviour {


    AudioSource curSrc;
    public AudioClip[] glassSteps; 

    List<AudioSource> srcPool = new List<AudioSource>();
    public float poolSize = 5;

    void Start () {

	    for(int i = 0; i < poolSize; i++)
        {
            var newSrc = GameCore.instance.GameAudio.audioSrcIni(this.gameObject, false);
            srcPool.Add(newSrc);
            newSrc.enabled = false;
        }
	}

    public void playGlassSound()
    {
        // When every source is busy, the pool grows by one, so overlapping calls still play.
        if(srcPool.Count < 1)
        {
            srcPool.Add(GameCore.instance.GameAudio.audioSrcIni(this.gameObject, false));
        }
        srcPool[0].enabled = true;
        srcPool[0].pitch  = Random.Range(0.95f, 1.05f);
        srcPool[0].clip= glassSteps[Random.Range(0, glassSteps.Length)];
        srcPool[0].Play();
        curSrc = srcPool[0];
        srcPool.RemoveAt(0);
        StartCoroutine(recycleSrc(curSrc));
    }

    IEnumerator recycleSrc(AudioSource src)
    {
        // This waits for the clip's length, not for the end of playback.
        yield return new WaitForSeconds(src.clip.length);
        src.enabled = false;
        srcPool.Add(src);
    }

    // Update is called once per frame
    void Update () {
	
	}
}
