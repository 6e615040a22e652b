/*
 * Sets up a scene's audio when it starts and follows monster engagement during play.
 * InitializeAudioLogic registers this object as the audio manager's scene logic and runs any
 * queued level event once. On arrival from a scene change it fires the matching FromScene trigger;
 * otherwise it snaps the mixer to originalSnap and calls SpawnHere. It then starts or keeps the
 * music and environment layers, or the monster tension set. triggerMonsterSound loads HighTension
 * as silent BGM, and monsterEngage and monsterDisengage fade it in and out as the engaged-monster
 * list fills and empties.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.Events;
using DG.Tweening;

public class AudioLogic : AudioSceneLogic
{
    /// <summary>
    /// Mixer snapshot applied with a zero transition time when the scene is entered without a scene
    /// change, and by SnapshotIni.
    /// </summary>
    public UnityEngine.Audio.AudioMixerSnapshot originalSnap;
    public AudioClip curEnvirAmbAudio;
    public AudioClip curMusicAmbAudio;
    public AudioClip curBGM;
    
    /// <summary>
    /// When true, InitializeAudioLogic calls triggerMonsterSound instead of starting
    /// curMusicAmbAudio.
    /// </summary>
    public bool monsterPresence;
    public AudioClip LowTension;
    public AudioClip HighTension;

    /// <summary>
    /// Subclasses set these before calling InitializeAudioLogic to skip starting a layer.
    /// </summary>
    public bool noStartEnvirAmb;
    public bool noStartMusicAmb;

    //additional for fading transitions
    public bool stopStartSnapTrans;
    /// <summary>
    /// Invoked right after the snapshot transition, both in InitializeAudioLogic and in
    /// SnapshotIni.
    /// </summary>
    public UnityEvent afterTransitionCB;
    public bool monsterEngaging;
    
    
    /// <summary>
    /// Maps the name of the scene the player came from to an event run on arrival.
    /// </summary>
    [System.Serializable]
    public class FromScene
    {
        public string sceneName;
        public UnityEvent startTrigger;
    }
    public List<FromScene> fromScene = new List<FromScene>();


    /// <summary>
    /// Monsters currently engaged; when its count drops below 1, the tension BGM fades out.
    /// </summary>
    private List<LittleCanMonsterController> monsters = new List<LittleCanMonsterController>();
    public List<LittleCanMonsterController> allMonsters = new List<LittleCanMonsterController>();

    public void InitializeAudioLogic()
    {

        float masterVol;
        // The check needs an exact -80; when it matches, mixSFXVol(0, 0) is called, which the log
        // calls recovering from death.
        GameCore.instance.GameAudio.mainMixer.GetFloat("MainSFXVol", out masterVol);
        if (masterVol == -80.0f)
        {
           Debug.Log("Recover from death!");
           GameCore.instance.GameAudio.mixSFXVol(0, 0);

        }
        GameCore.instance.GameAudio.SceneLogic = this;
		// Invoked once and then cleared, so the next scene does not run it again.
		if (GameCore.instance.GameAudio.NewLevelEvent != null) {
            GameCore.instance.GameAudio.NewLevelEvent.Invoke();
            GameCore.instance.GameAudio.NewLevelEvent = null;
        }
        // On this path the snapshot is left alone and only the first FromScene entry whose name
        // matches changeSceneData.fromScene fires. The flag is then reset, so the next start
        // without a scene change takes the else branch.
        if (GameCore.instance.GameAudio.SceneChanged)
        {
            if (fromScene.Count > 0)
            {
                for (int i = 0; i < fromScene.Count; i++)
                {
                    if (fromScene[i].sceneName == GameCore.instance.GameAudio.changeSceneData.fromScene)
                    {
                        fromScene[i].startTrigger.Invoke();
                        break;
                    }
                }
            }
		
            GameCore.instance.GameAudio.SceneChanged = false;
            

           
        }
        else
        {
            originalSnap.TransitionTo(0.0f);
            if (afterTransitionCB != null)
            {
                afterTransitionCB.Invoke();
            }
            
            SpawnHere();
           
        }

       

        if (monsterPresence)
        {
            triggerMonsterSound();
        }
        else
        {
            // Per layer: if nothing plays, start the clip; if another clip plays (compared by
            // name), crossfade over 3; if the same name plays, KeepPlaying leaves it running, so a
            // track shared by two scenes carries on across the load.
            if (!noStartMusicAmb && curMusicAmbAudio != null)
            {
                if (!GameCore.instance.GameAudio.PresistAmbMusic.isPlaying)
                {
                    GameCore.instance.GameAudio.playAmb("Music", curMusicAmbAudio, 0.0f, true, 3, null);
                }
                else if (GameCore.instance.GameAudio.PresistAmbMusic.clip.name != curMusicAmbAudio.name)
                {
                    GameCore.instance.GameAudio.AmbMusicCrossFadeTo(curMusicAmbAudio, 3);
                }
                else
                {
                    KeepPlaying(GameCore.instance.GameAudio.PresistAmbMusic);
                }
            }
            if (!noStartEnvirAmb && curEnvirAmbAudio != null)
            {
                if (!GameCore.instance.GameAudio.PresistAmbEnvir.isPlaying)
                {
                    GameCore.instance.GameAudio.playAmb("Envir", curEnvirAmbAudio, 0.0f, true, 3, null);
                }
                else if (GameCore.instance.GameAudio.PresistAmbEnvir.clip.name != curEnvirAmbAudio.name)
                {
                    GameCore.instance.GameAudio.AmbEnvirCrossFadeTo(curEnvirAmbAudio, 3);
                }
                else
                {
                    KeepPlaying(GameCore.instance.GameAudio.PresistAmbEnvir);
                }
            }

        }
    }

    //as each scene can have 1 monster controller in different position
    public void triggerMonsterSound()
    {
       
        // Both clips are required; without them the method returns before the environment layer is
        // handled.
        if (LowTension == null || HighTension == null)
        {
            Debug.Log("No monster audio sounds!");
            return;
        }
        // Music that is only scheduled also counts as playing, and then the current clip name
        // decides between crossfading to LowTension and keeping it.
        if(GameCore.instance.GameAudio.ambMusicScheduledToPlay || GameCore.instance.GameAudio.PresistAmbMusic.isPlaying)
        {
            
            Debug.Log("AmbMusic is playing!");
            if (GameCore.instance.GameAudio.PresistAmbMusic.clip.name != LowTension.name)
            {
                GameCore.instance.GameAudio.AmbMusicCrossFadeTo(LowTension, 3);
            }
            else
            {
                KeepPlaying(GameCore.instance.GameAudio.PresistAmbMusic);
            }
        }
        else
        {
            
            GameCore.instance.GameAudio.playAmb("Music", LowTension, 0.0f, true, 3, null);
        }

        // HighTension is started as BGM at volume 0 so that monsterEngage can fade it in. If BGM
        // is busy, the start waits in the callback handed to stopBGM.
        if (GameCore.instance.GameAudio.BGMScheduledToPlay  || GameCore.instance.GameAudio.PresistBGM.isPlaying)
        {
            Debug.Log("BGM is playing!");
           
                //set volume to zero
            GameCore.instance.GameAudio.stopBGM(0.0f, true, 3.0f, delegate ()
            {
                GameCore.instance.GameAudio.playBGM(HighTension, 0.0f, false, 0.0f, null);
                GameCore.instance.GameAudio.PresistBGM.volume = 0.0f;

            });
           
            

        }
        else
        {
            
            GameCore.instance.GameAudio.playBGM(HighTension, 0.0f, false, 0.0f, null);
            GameCore.instance.GameAudio.PresistBGM.volume = 0.0f;   
        }
        // Same layer logic as in InitializeAudioLogic, so the environment continues under the
        // tension music.
        if (!noStartEnvirAmb && curEnvirAmbAudio != null)
        {
            if (!GameCore.instance.GameAudio.PresistAmbEnvir.isPlaying)
            {
                GameCore.instance.GameAudio.playAmb("Envir", curEnvirAmbAudio, 0.0f, true, 3, null);
            }
            else if (GameCore.instance.GameAudio.PresistAmbEnvir.clip.name != curEnvirAmbAudio.name)
            {
                GameCore.instance.GameAudio.AmbEnvirCrossFadeTo(curEnvirAmbAudio, 3);
            }
            else
            {
                KeepPlaying(GameCore.instance.GameAudio.PresistAmbEnvir);
            }
        }

    }

    /// <summary>
    /// List.Add accepts the same monster twice; each entry then needs its own disengage, because
    /// Remove drops one at a time. The BGM fades to full volume over 0.5 s on each engage.
    /// </summary>
    public void monsterEngage(LittleCanMonsterController monster)
    {
        monsterEngaging = true;
        GameCore.instance.mainCharacterController.GetComponent<FongFootStepSound>().TriggerGasp();

        monsters.Add(monster);
        //fade in
       
        GameCore.instance.GameAudio.PresistBGM.DOFade(1.0f, 0.5f);
       
    }

    /// <summary>
    /// Runs only while the player is alive. Removing a monster that is not in the list changes
    /// nothing. Example: with two engaged, one disengage leaves a count of 1 and the BGM stays up;
    /// the second brings it to 0, fades the BGM to 0 over 0.5 s and clears monsterEngaging.
    /// </summary>
    public void monsterDisengage(LittleCanMonsterController monster)
    {
        if (GameCore.instance.mainCharacterController.IsAlive)
        {
            GameCore.instance.mainCharacterController.GetComponent<FongFootStepSound>().StopBreathing(3.0f);
            if (monsters == null)
            {
                Debug.Log("no monsters to disengage error!");
                return;
            }
            monsters.Remove(monster);
          
            if(monsters.Count < 1)
            {

                GameCore.instance.GameAudio.PresistBGM.DOFade(0.0f, 0.5f);
                monsterEngaging = false;
            }
           
            Debug.Log("Monster disengaged! Monsters engage = " + monsters.Count);
        }
        
        
        
    }
	
	//for some levels that we need to spawn the player to different places
	public virtual void SpawnHere(){
		
	}

    /// <summary>
    /// "GG_S1_hill" always snaps and skips the callback. Any other name snaps only if it differs
    /// from the loaded level and stopStartSnapTrans is false, and afterTransitionCB runs in both of
    /// those cases.
    /// </summary>
    public void SnapshotIni(string lvlname)
    {
        if (lvlname == "GG_S1_hill")
        {
            originalSnap.TransitionTo(0.0f);
        }
        else
        {
            Debug.Log("Door Sound Finished!");
            if (lvlname == Application.loadedLevelName)
            {
                Debug.Log("Snapshot is at the same level " + lvlname + " " + Application.loadedLevelName);
            }
            else if (!stopStartSnapTrans)
            {
                Debug.Log("Snapshot transition");
                originalSnap.TransitionTo(0.0f);

            }

            if (afterTransitionCB != null)
            {
                afterTransitionCB.Invoke();
            }
        }
       
    }

}
