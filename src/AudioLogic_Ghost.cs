/*
 * Gives a ghost monster its 3D sounds, driven by state names. Start builds a pool of looping
 * sources plus separate teleport, attack and eat sources, all on the monster mixer group and heard
 * from 3 to 15 units. changeGhostState reduces a state string to a state and, when it changes,
 * calls ghostPlaySound. That takes a pooled source and fades it in, while fadeCurSrc fades the
 * previous source out and returns it to the pool. ghostTeleport and ghostAttack fire one-off
 * sounds on their own sources.
 */
using UnityEngine;
using System.Collections.Generic;
using DG.Tweening;

//abstract class --just for ghost monster 
public class AudioLogic_Ghost : MonoBehaviour {

    public AudioClip ghostWalk;
    public AudioClip ghostIdle;
    public AudioClip ghostTeleSFX;
    public AudioClip ghostTeleSound;
    public AudioClip ghostSpotted;
    public List <AudioClip> ghostAttacks;
    //can be trivial
    public AudioClip ghostChase;
    public AudioClip ghostEatSFX;

    public enum ghostState
    {
        idle=1,
        walk=2,
        run=3,
        eat=4,
        attack=5,
        teleport=6
    }


    public LittleCanMonsterController ghostLogic;

    /// <summary>
    /// Starting pool size. Two sources cover one swap, with one fading out for 0.25 s while the
    /// next fades in; faster swaps empty the pool and ghostPlaySound adds sources.
    /// </summary>
    int audioSrcSize = 2;
    List<AudioSource> ghostSoundPool = new List<AudioSource>();

    /// <summary>
    /// The source now playing the state loop; it stays out of the pool until fadeCurSrc returns it.
    /// </summary>
    AudioSource curAudioSrc;
    AudioSource teleportSrc;
    AudioSource attackSrc;
    AudioSource eatSrc;
    string curState;

    public bool ghostMute;


    void Start()
    {

        for (int n = 0; n < audioSrcSize; n++)
        {
            AudioSource AS = this.gameObject.AddComponent<AudioSource>();
            AS.playOnAwake = false;
            AS.outputAudioMixerGroup = GameCore.instance.GameAudio.MonsterGroup;
            AS.loop = true;
            AS.spatialBlend = 1.0f; //3D
            AS.minDistance = 3.0f;
            AS.maxDistance = 15.0f;
            ghostSoundPool.Add(AS);
        }

        //further additional SFX
        teleportSrc = this.gameObject.AddComponent<AudioSource>();
        teleportSrc.clip = ghostTeleSFX;
        teleportSrc.playOnAwake = false;
        teleportSrc.spatialBlend = 1.0f; //3D
        teleportSrc.minDistance = 3.0f;
        teleportSrc.maxDistance = 15.0f;
        teleportSrc.outputAudioMixerGroup = GameCore.instance.GameAudio.MonsterGroup;

         attackSrc = this.gameObject.AddComponent<AudioSource>();
        attackSrc.playOnAwake = false;
        attackSrc.spatialBlend = 1.0f; //3D
        attackSrc.minDistance = 3.0f;
        attackSrc.maxDistance = 15.0f;
        attackSrc.outputAudioMixerGroup = GameCore.instance.GameAudio.MonsterGroup;

        eatSrc = this.gameObject.AddComponent<AudioSource>();
        eatSrc.clip = ghostEatSFX;
        eatSrc.playOnAwake = false;
        eatSrc.spatialBlend = 1.0f; //3D
        eatSrc.minDistance = 3.0f;
        eatSrc.maxDistance = 15.0f;
        eatSrc.outputAudioMixerGroup = GameCore.instance.GameAudio.MonsterGroup;
    }

    //could be trigger by Animator state entrance and exit
    public void changeGhostState(string state)
    {
        // Checks run in order and later matches overwrite earlier ones, so "IdleWalk" becomes
        // "walk". A string matching none stays unchanged and is compared as given: "run" plays
        // ghostChase, but "Run" plays nothing.
        string s = state.ToLower();
        if (s.Contains("idle"))
        {
            state = "idle";
        }
        if (s.Contains("walk"))
        {
            state = "walk";
        }
            if (s.Contains("chase"))
        {
            state = "teleport";
        }
        if (s.Contains("eat"))
        {
            state = "eat";
        }
        // An attack mutes the current loop instead of swapping it. Any other state restores volume
        // 1, but only if the current clip is the teleport sound.
        if (s.Contains("atk"))
        {
            state = "attack";
            if (curAudioSrc != null)
            {
                curAudioSrc.volume = 0;
            }
            else
            {
                Debug.Log("current audio source null error!");
            }

        } else if(curAudioSrc!=null && curAudioSrc.clip.name == ghostTeleSound.name){

            curAudioSrc.volume = 1;

        }

        // A repeated state returns here, so the playing loop is not restarted.
        if (state == curState)
        {
            return;
        }
        curState = state;
       
        if (curState == "idle")
        {
            ghostPlaySound(ghostIdle, 0.2f);//smaller


        }
        else if (curState == "walk")
        {
            ghostPlaySound(ghostWalk, 0.2f);
        }
        else if (curState == "teleport")
        {

            ghostPlaySound(ghostTeleSound, 1.0f);


        }
        else if (curState == "run")
        {
            ghostPlaySound(ghostChase, 1.0f);
           
        }
       else if (curState == "eat")   //change the volume, cuz it is not close!
        {
            ghostPlaySound(ghostEatSFX, 0.5f);
        }


    }

    /// <summary>
    /// The source is captured in a local so the callback stops and returns that one, even after
    /// curAudioSrc points to a new source. The clip is cleared before the source goes back to the
    /// pool.
    /// </summary>
    public void fadeCurSrc()
    {
        if (curAudioSrc != null)
        {
            AudioSource fadingSrc = curAudioSrc;
            curAudioSrc.DOFade(0.0f, 0.25f).OnComplete(delegate ()
            {
                fadingSrc.Stop();
                fadingSrc.clip = null;
                ghostSoundPool.Add(fadingSrc);
            });

        }
    }

    public void ghostPlaySound(AudioClip curClip, float vol=1.0f, bool randPitch = false)
    {

        // The same clip already playing is not swapped, only set back to its volume, which an attack
        // mutes. This compares clip names, not state names.
        if (curAudioSrc != null && curAudioSrc.isPlaying && curClip.name == curAudioSrc.clip.name)
        {
            curAudioSrc.volume = vol;
            return;
        }

        fadeCurSrc();

        //when fastforwarding, it will be possible to call audioplay, therefore we need a pool
        if (ghostSoundPool.Count < 1)
        {
            Debug.Log("No SoundSrc in pool!");
            AudioSource AS = this.gameObject.AddComponent<AudioSource>();
            AS.playOnAwake = false;
            AS.outputAudioMixerGroup = GameCore.instance.GameAudio.MonsterGroup;
            AS.loop = true;
            AS.spatialBlend = 1.0f; //3D
            AS.minDistance = 3.0f;
            AS.maxDistance = 15.0f;
            ghostSoundPool.Add(AS);
        }
       
        // Always takes index 0 and removes it afterwards. It starts at a random point in the clip
        // and fades from 0 to vol over 0.25 s. Pitch is written only when randPitch is true, so a
        // reused source keeps its earlier pitch.
        ghostSoundPool[0].clip = curClip;
        ghostSoundPool[0].volume = 0.0f;
        ghostSoundPool[0].time = Random.Range(0.0f, ghostSoundPool[0].clip.length);
        if (randPitch)
        {
            ghostSoundPool[0].pitch = Random.Range(0.9f, 1.1f);
        }
        ghostSoundPool[0].Play();
        ghostSoundPool[0].DOFade(vol, 0.25f);
        curAudioSrc = ghostSoundPool[0];
        
        ghostSoundPool.RemoveAt(0);
    }

    public void ghostTeleport()
    {
        teleportSrc.Play();
    }

    /// <summary>
    /// Random.Range with ints excludes the upper bound, so any index from 0 to Count-1 can be
    /// picked. Pitch varies between 0.9 and 1.1 and volume is fixed at 0.4.
    /// </summary>
    public void ghostAttack()
    {
        attackSrc.pitch = Random.Range(0.9f, 1.1f);
        attackSrc.clip = ghostAttacks[Random.Range(0, ghostAttacks.Count)];
        attackSrc.volume = 0.4f;
        attackSrc.Play();
    }
}
