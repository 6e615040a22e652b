/*
 * Holds back the music ambience until the intro has ended, then runs the shared setup.
 * weiWokeAmbience starts that ambience directly, passing 10 where the shared setup passes 3.
 */
using UnityEngine;

public class AudioLogic_S01 : AudioLogic {
    public Scene1_WeiClassroomSavables savable;

	// Use this for initialization
	void Start () {
        if (!savable.isIntroEnded.Value)
        {
            noStartMusicAmb = true;            
        }
        InitializeAudioLogic();
	}
	
	public void weiWokeAmbience()
    {
        GameCore.instance.GameAudio.playAmb("Music", curMusicAmbAudio, 0, true, 10, null);//a harsher chorus

    }
	
}
