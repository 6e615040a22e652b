/*
 * Holds a list of clips and returns one picked uniformly at random. An empty list makes the index
 * access throw.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class AudioClipLists : MonoBehaviour
{
    public List<AudioClip> curClips = new List<AudioClip>();

    public AudioClip chooseRandClip()
    {
        return curClips[UnityEngine.Random.Range(0, curClips.Count)];
    }

}
