/*
 * Central audio hub for a Unity scene. It owns persistent AudioSources for ambient music, ambient
 * environment, BGM and a persistent SFX, plus two one-shot sources and a pool of spare sources,
 * and routes each one through an AudioMixerGroup. Starts and stops can be delayed by coroutines or
 * faded by DOTween tweens. A per-source pending flag, reached through Scheduled, lets an immediate
 * start or stop cancel one that is still waiting. One-shot SFX use a main and a backup source,
 * each with a busy flag that an Invoke clears after the clip's length before it calls the caller's
 * soundFinished action. Crossfades swap a persistent ambient source with one taken from the pool
 * and return the faded-out source to the pool.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.Audio;
using DG.Tweening;
using System;

public class GameAudio : MonoBehaviour {

    AudioClipManager _clipManger;
    public AudioClipManager ClipManager
    {
        get
        {
            return _clipManger;
        }

        set
        {
            _clipManger = value;
        }
    }

    AudioLogic _sceneLogic;
    public AudioLogic SceneLogic
    {
        get
        {
            return _sceneLogic;
        }

        set
        {
            _sceneLogic = value;
        }
    }

    /// <summary>
    /// Serializable so the Inspector can edit these default volumes; LockedDoor starts at 0.3.
    /// </summary>
    [System.Serializable]
    public class OftenUsedSoundVol
    {
        public float LockedDoor = 0.3f;
    }

    bool _sceneChanged;
    public bool SceneChanged
    {
        get
        {
            return _sceneChanged;
        }

        set
        {
            _sceneChanged = value;
        }
    }

    public AudioMixerGroup AmbMusicGroup, AmbEnvirGroup, BGMGroup, FootstepsGroup, OneShotsGroup,DoorSoundsGroup,EnvirInDoorObjs, MonsterGroup, FongSoundGroup;

    //When scene changes, treat it as still listening
    public AudioSource PresistAmbMusic;
    public AudioSource PresistAmbEnvir;
    public AudioSource OneShotSFX;
    public AudioSource PresistBGM;
    //cuz sometimes BGM needs to stop immediately once the player enters the room, and the sfx still needs to be played
    public AudioSource PresistSFX;

    public AudioSource extraAudioSrc;
    public AudioSource extraAudioSrc2;
    public AudioSource OneShotSFXBackup;

    public List<AudioSource> audioSrcPool;

    public AnimationCurve breathSoundCurve;

    public OftenUsedSoundVol soundVolController = new OftenUsedSoundVol();

    //whether or not the audio src is being used; get cleared when the clip is finished
    bool playingSFX, playingBackUpSFX, playingBGM;

    /// <summary>
    /// These flags are read and written through Scheduled rather than by name, so each one tracks
    /// whichever source the matching Presist field currently points at.
    /// </summary>
    public bool ambMusicScheduledToPlay, ambEnvirScheduledToPlay, BGMScheduledToPlay, presistSFXScheduledToStop;


    public enum StepOnMaterial
    {
        Stone,
        Wood,
        Pavement,
        CountryRoad,
        Grass,
        Water
    }

    [HideInInspector]
    public AudioMixer mainMixer;

    public enum SoundActorEnum
    {
        Wei,
        Fong
    }

    //when to callback the scriptsd that uses the sound
    public delegate void soundFinishedEvent();


    /// <summary>
    /// Holds only the name passed to sceneChangeQueue; a new instance replaces the old one on each
    /// call.
    /// </summary>
    public class SceneChangeData
    {
        public string fromScene;
        public SceneChangeData(string from)
        {
            fromScene = from;
        }
    }
    public SceneChangeData changeSceneData;

    public System.Action NewLevelEvent;

    public soundResult previousSFXResult, previousBackUpSFXResult, previousBGM;

    /// <summary>
    /// Handle returned by playSFX and playBGM. A caller that wants to know when the sound ends
    /// assigns soundFinished after the call, and the Invoke callback runs it.
    /// </summary>
    public class soundResult
    {
        public System.Action soundFinished;
        public AudioClip soundClip;

        public soundResult(AudioClip sound)
        {
            soundClip = sound;
        }
    }

    /// <summary>
    /// Builds the extra sources before any playback. The mixer reference comes from OneShotsGroup,
    /// so that group must be assigned in the Inspector. The two extras start disabled in the pool
    /// and are only enabled when a crossfade takes them.
    /// </summary>
    private void Awake()
    {
        mainMixer = OneShotsGroup.audioMixer;
        extraAudioSrc = gameObject.AddComponent<AudioSource>();
        audioSrcPool.Add(extraAudioSrc);
        extraAudioSrc.enabled = false;

        extraAudioSrc2 = gameObject.AddComponent<AudioSource>();
        audioSrcPool.Add(extraAudioSrc2);
        extraAudioSrc2.enabled = false;

        // audioSrcIni makes the backup fully 3D; playOneShot and playSFX overwrite spatialBlend
        // each time they use it.
        OneShotSFXBackup = audioSrcIni(gameObject);
        OneShotSFXBackup.outputAudioMixerGroup = OneShotsGroup;
    }

    /// <summary>
    /// Stores the actor name and raises SceneChanged for other code to read.
    /// </summary>
    public void sceneChangeQueue(string ActorFrom)
    {
        changeSceneData = new SceneChangeData(ActorFrom);
        SceneChanged = true;
    }

    /// <summary>
    /// Only the strings "Music" and "Envir" do anything; any other type is ignored. A fade-in sets
    /// the clip and zero volume first, so FadeSound can call Play and tween the volume from 0 up to
    /// 1.
    /// </summary>
    public void playAmb(string type, AudioClip clip, float delay = 0f, bool fadeIn = false, float fadeTime = 0f, Action callback = null)
    {
        if (type == "Music")
        {
            if (fadeIn)
            {
                PresistAmbMusic.clip = clip;
                PresistAmbMusic.volume = 0f;
                FadeSound(
                    fadeIn, 
                    ambMusicScheduledToPlay, 
                    PresistAmbMusic, 
                    delay, 
                    1f, 
                    fadeTime, 
                    callback, false);
            }
            else
            {
                StartCoroutine(delayStartSound(ambMusicScheduledToPlay, PresistAmbMusic, clip, delay));
            }
        }
        else if(type == "Envir")
        {
            if (fadeIn)
            {
                PresistAmbEnvir.clip = clip;
                PresistAmbEnvir.volume = 0f;
                FadeSound(
                    fadeIn, 
                    ambEnvirScheduledToPlay, 
                    PresistAmbEnvir, 
                    delay, 
                    1f, 
                    fadeTime, 
                    callback, false);
            }
            else
            {
                StartCoroutine(delayStartSound(ambEnvirScheduledToPlay, PresistAmbEnvir, clip, delay));
            }
        }
    }

    /// <summary>
    /// All three helpers read fixed slots 0, 1 and 2 of ClipManager.OftenUsedSFX.curClips, so
    /// ClipManager must be set and that array must hold at least three clips.
    /// </summary>
    public void playItemDiscovery(float delay = 0f)
    {
        playOneShot(ClipManager.OftenUsedSFX.curClips[0], delay, 0.9f);
    }

    public void playFlipPage(float delay = 0f)
    {
        playOneShot(ClipManager.OftenUsedSFX.curClips[1], delay, 0.5f, true);
    }

    public void playSaveSound()
    {
        playOneShot(ClipManager.OftenUsedSFX.curClips[2], 0f, 0.1f);
    }

    /// <summary>
    /// Prefers OneShotSFX and falls back to the backup while the main source is still sounding.
    /// Pitch is reset to 1 when randomPitch is false, because a source keeps the pitch left by an
    /// earlier call. The output is forced to 2D on the one-shot group.
    /// </summary>
    public void playOneShot(AudioClip clip, float delay = 0f, float vol = 1.0f, bool randomPitch = false)
    {
        AudioSource src;
        if (OneShotSFX.isPlaying)
        {
            Debug.Log("OneShot Audio Source being used!");
            src = OneShotSFXBackup;
        }
        else
        {
            src = OneShotSFX;
        }
        if (src == null)
        {
            Debug.Log("No OneShot Audio Source Available!");
        }

        if (randomPitch)
        {
            src.pitch = UnityEngine.Random.Range(0.9f, 1.1f);
        }
        else
        {
            src.pitch = 1f;
        }
        src.clip = clip;
        src.volume = vol;
        src.spatialBlend = 0f;
        src.outputAudioMixerGroup = OneShotsGroup;
        src.PlayDelayed(delay);
    }

    /// <summary>
    /// A source is used only when both its isPlaying and its busy flag allow it. A busy flag that
    /// is still set returns null, so callers must check for null. When spatial is exactly 1,
    /// soundPos must be given because the source is moved to its position.
    /// </summary>
    public soundResult playSFX(AudioClip sound, float spatial,AudioMixerGroup mixerGroup,Transform soundPos = null, float earlySound = 0f, float vol = 1.0f)
    {
        if (!OneShotSFX.isPlaying)
        {
            if (playingSFX){
                Debug.Log("Sound playing error!");
                return null;
            }
            if (spatial == 1f)
            {
                OneShotSFX.transform.position = soundPos.position;
            }
            OneShotSFX.outputAudioMixerGroup = mixerGroup;
            OneShotSFX.spatialBlend = spatial;
            playingSFX = true;
            OneShotSFX.clip = sound;
            OneShotSFX.volume = vol;
            OneShotSFX.Play();
            soundResult newResult = new soundResult(sound);

            previousSFXResult = newResult;

            // The busy flag and callback fire earlySound seconds before the clip ends. For
            // example, a 2.0 s clip with earlySound 0.5 calls back at 1.5 s.
            float finishDelay = sound.length - earlySound;
            Invoke("playOneShotCallBack", finishDelay);

            return newResult;
        }
        else
        {
            Debug.Log("Using Backup Audio Src");
            if (playingBackUpSFX)
            {
                Debug.Log("Sound playing error!");
                return null;
            }
            if (spatial == 1f)
            {
                OneShotSFXBackup.transform.position = soundPos.position;
            }
            OneShotSFXBackup.outputAudioMixerGroup = mixerGroup;
            OneShotSFXBackup.spatialBlend = spatial;
            playingBackUpSFX = true;
            OneShotSFXBackup.clip = sound;
            OneShotSFXBackup.volume = vol;
            OneShotSFXBackup.Play();
            soundResult newResult = new soundResult(sound);

            previousBackUpSFXResult = newResult;

            float finishDelay = sound.length - earlySound;
            Invoke("playBackUpOneShotCallBack", finishDelay);

            return newResult;
        }
    }

    public soundResult playBGM(AudioClip sound, float delay = 0f, bool fadeIn = false, float fadeTime = 0f, Action callback = null)
    {
        // Kills any fade still running on the BGM source so it cannot pull the volume against the
        // new start.
        PresistBGM.DOKill();
        if (fadeIn)
        {
            PresistBGM.clip = sound;
            PresistBGM.volume = 0f;
            FadeSound(fadeIn, BGMScheduledToPlay, PresistBGM, delay, 1f, fadeTime, callback);
        }
        else
        {
            StartCoroutine(delayStartSound(BGMScheduledToPlay, PresistBGM, sound, delay));
        }
        playingBGM = true;

        soundResult newResult = new soundResult(sound);
        previousBGM = newResult;

        return newResult;
    }

    /// <summary>
    /// Unlike the stop methods, this passes clearClip false, so a fade to zero leaves the clip
    /// loaded and playing silently.
    /// </summary>
    public void FadeBGM(bool fadeIn, float vol, float delay, float fadeTime, Action callback = null)
    {
        FadeSound(fadeIn, BGMScheduledToPlay, PresistBGM, delay, vol, fadeTime, 
            () => {
                Debug.Log("Done Fading!");
                if(callback != null)
                {
                    callback();
                }
            });
    }

    /// <summary>
    /// Invoked by name from playSFX. It frees the backup source for the next playSFX call, then
    /// runs the handle stored by that call.
    /// </summary>
    void playBackUpOneShotCallBack()
    {
        playingBackUpSFX = false;

        if (previousBackUpSFXResult.soundFinished != null)
        {
            previousBackUpSFXResult.soundFinished();
        }
    }

    void playOneShotCallBack()
    {
        playingSFX = false;

        if (previousSFXResult.soundFinished != null)
        {
            previousSFXResult.soundFinished();
        }
    }

    /// <summary>
    /// StopAllCoroutines drops any delayed start, stop or fade still waiting on this component. The
    /// three flags are reset so later checks do not treat those sources as pending.
    /// </summary>
    public void terminateCoroutine()
    {
        StopAllCoroutines();
        ambEnvirScheduledToPlay = false;
        ambMusicScheduledToPlay = false;
        BGMScheduledToPlay = false;
    }

    /// <summary>
    /// Does nothing unless BGM is playing or a start is pending, so calling it twice is harmless. A
    /// fade-out passes clearClip, so the source stops and its clip is cleared when the tween
    /// completes.
    /// </summary>
    public void stopBGM(float delay = 0f, bool fadeOut = false, float fadeTime = 0f, Action callback = null)
    {
        PresistBGM.DOKill();
        if (PresistBGM.isPlaying || BGMScheduledToPlay)
        {
            if (fadeOut)
            {
                FadeSound(false, BGMScheduledToPlay, PresistBGM, delay, 0f, fadeTime, callback, true);
            }
            else
            {
                StartCoroutine(delayStopSound(BGMScheduledToPlay, PresistBGM, delay));
            }
        }
        else
        {
            Debug.Log("No active BGM to stop");
        }
    }

    public void stopMusicAmbience(float delay = 0f, bool fadeOut = false, float fadeTime = 0f, Action callback = null)
    {
        if (PresistAmbMusic.isPlaying || ambMusicScheduledToPlay)
            {
                if (fadeOut)
                {
                    FadeSound(false, ambMusicScheduledToPlay, PresistAmbMusic, delay, 0f, fadeTime, callback, true);
                }
                else
                {
                    StartCoroutine(delayStopSound(ambMusicScheduledToPlay, PresistAmbMusic, delay));
                }
            }
            else
            {
                Debug.Log("No active MusicAmb to stop");
            }
    }

    public void stopEnvirAmbience(float delay = 0f, bool fadeOut = false, float fadeTime = 0f, Action callback = null)
    {
        if (PresistAmbEnvir.isPlaying || ambEnvirScheduledToPlay)
        {
            if (fadeOut)
            {
                FadeSound(false, ambEnvirScheduledToPlay, PresistAmbEnvir, delay, 0f, fadeTime, callback, true);
            }
            else
            {
                StartCoroutine(delayStopSound(ambEnvirScheduledToPlay, PresistAmbEnvir, delay));
            }
        }
        else
        {
            Debug.Log("No active EnvirAmb to stop");
        }
    }

    /// <summary>
    /// Swaps PresistAmbMusic for a pool source. If the pool is empty, a fresh AudioSource is added
    /// first, so a crossfade always has a target. The new source loops and fades from 0 to 1 over
    /// fadeTime while the old one fades to 0.
    /// </summary>
    public void AmbMusicCrossFadeTo(AudioClip toClip, float fadeTime)
    {
        if (audioSrcPool.Count < 1)
        {
            Debug.Log("Not Enough Sound Source to Crossfade!, Adding Sources!");
            audioSrcPool.Add(gameObject.AddComponent<AudioSource>());
        }
        audioSrcPool[0].enabled = true;
        audioSrcPool[0].clip = toClip;
        audioSrcPool[0].volume = 0f;
        audioSrcPool[0].outputAudioMixerGroup = AmbMusicGroup;
        audioSrcPool[0].playOnAwake = false;
        audioSrcPool[0].loop = true;
        audioSrcPool[0].Play();
        audioSrcPool[0].DOFade(1f, fadeTime);

        AudioSource outgoingSrc = PresistAmbMusic;

        // Reassigning the reference before the fade ends means Scheduled and the stop methods act
        // on the incoming source from now on.
        PresistAmbMusic = audioSrcPool[0];
        audioSrcPool.RemoveAt(0);

        // Once silent, the outgoing source is stopped, emptied and disabled, and it goes back to
        // the pool for the next crossfade.
        outgoingSrc.DOFade(0f, fadeTime).OnComplete(() =>
        {
            outgoingSrc.clip = null;
            outgoingSrc.Stop();
            audioSrcPool.Add(outgoingSrc);
            outgoingSrc.enabled = false;
        });
    }

    /// <summary>
    /// Same as AmbMusicCrossFadeTo, for PresistAmbEnvir and the AmbEnvirGroup output.
    /// </summary>
    public void AmbEnvirCrossFadeTo(AudioClip toClip, float fadeTime)
    {
        if (audioSrcPool.Count < 1)
        {
            Debug.Log("Not Enough Sound Source to Crossfade!, Adding Sources!");
            audioSrcPool.Add(gameObject.AddComponent<AudioSource>());
        }
        audioSrcPool[0].enabled = true;
        audioSrcPool[0].clip = toClip;
        audioSrcPool[0].volume = 0f;
        audioSrcPool[0].outputAudioMixerGroup = AmbEnvirGroup;
        audioSrcPool[0].playOnAwake = false;
        audioSrcPool[0].loop = true;
        audioSrcPool[0].Play();
        audioSrcPool[0].DOFade(1f, fadeTime);

        AudioSource outgoingSrc = PresistAmbEnvir;

        PresistAmbEnvir = audioSrcPool[0];
        audioSrcPool.RemoveAt(0);

        outgoingSrc.DOFade(0f, fadeTime).OnComplete(() =>
        {
            outgoingSrc.clip = null;
            outgoingSrc.Stop();
            audioSrcPool.Add(outgoingSrc);
            outgoingSrc.enabled = false;
        });
    }

    /// <summary>
    /// With a delay, the pending flag is raised and fadeDelay does the work later. Without a delay,
    /// the tween starts now from the source's current volume toward toVol with Ease.InSine. A
    /// fade-in calls Play first, so its clip and starting volume must already be set.
    /// </summary>
    public void FadeSound(bool fadeIn, bool scheduled, AudioSource audioSrc, float delay, float toVol, float fadeTime, Action callback = null, bool clearClip = false)
    {
        if (delay > 0f)
        {
            Scheduled(audioSrc) = true;
            StartCoroutine(fadeDelay(fadeIn, scheduled, audioSrc, delay, toVol, fadeTime, callback, clearClip));
        }
        else
        {
            // A start or stop made now cancels one still waiting on this source.
            if (fadeIn || clearClip)
            {
                Scheduled(audioSrc) = false;
            }
            if (fadeIn)
            {
                audioSrc.Play();
            }
            audioSrc.DOFade(toVol, fadeTime).SetEase(Ease.InSine).OnComplete(() => {
                if (clearClip)
                {
                    audioSrc.Stop();
                    audioSrc.clip = null;
                }
                if(callback != null)
                {
                    callback();
                }
            });
        }
    }

    // The field that says a start (or stop) of this source is pending: set while it waits, cleared when it comes or a
    // start or stop made meantime cancels it; a waiting one goes ahead only while it is still set.
    ref bool Scheduled(AudioSource src)
    {
        if (src == PresistAmbMusic) return ref ambMusicScheduledToPlay;
        if (src == PresistAmbEnvir) return ref ambEnvirScheduledToPlay;
        if (src == PresistBGM) return ref BGMScheduledToPlay;
        // Any source that is not one of the three persistent ones, including PresistSFX and pool
        // sources, shares this one flag.
        return ref presistSFXScheduledToStop;
    }

    public void StopPresistSFX()
    {
        FadeSound(false, presistSFXScheduledToStop, PresistSFX, 0f, 0f, 0.5f, null, true);
        FadeSound(false, presistSFXScheduledToStop, PresistSFX, 0f, 0f, 0.5f, null, true);
    }

    /// <summary>
    /// With delay 0 the clip starts at once at full volume. Otherwise the source's flag is raised
    /// and checked after the wait, so a stop or immediate start in the meantime that cleared it
    /// skips this start.
    /// </summary>
    IEnumerator delayStartSound(bool scheduled, AudioSource src, AudioClip clip, float delay)
    {
        if (delay > 0f)
        {
            Scheduled(src) = true;
            yield return new WaitForSeconds(delay);
            if (!Scheduled(src))
            {
                yield break;
            }
        }
            src.clip = clip;
            src.volume = 1.0f;
            src.Play();
            Scheduled(src) = false;
    }
    /// <summary>
    /// Mirrors delayStartSound. After the wait, it stops the source and clears its clip only if the
    /// pending flag survived.
    /// </summary>
    IEnumerator delayStopSound(bool scheduled, AudioSource src, float delay)
    {
        if (delay > 0f)
        {
            Scheduled(src) = true;
            yield return new WaitForSeconds(delay);
            if (!Scheduled(src))
            {
                yield break;
            }
        }
            src.Stop();
            Scheduled(src) = false;
            src.clip = null;
    }

    /// <summary>
    /// Runs after the wait only if the flag is still set, then clears it before tweening. Unlike
    /// the immediate path in FadeSound, no ease is set on this tween.
    /// </summary>
    IEnumerator fadeDelay(bool fadeIn, bool scheduled, AudioSource src, float delay, float toVol, float fadeTime, Action callback = null, bool clearClip = false)
    {
        yield return new WaitForSeconds(delay);
        if (!Scheduled(src))
        {
            yield break;
        }
        if (fadeIn)
        {
            src.Play();
        }
        Scheduled(src) = false;
        src.DOFade(toVol, fadeTime).OnComplete(() =>
        {
            if (clearClip)
            {
                src.Stop(); src.clip = null;
            }
            if(callback != null)
            {
                callback();
            }
        });
    }

    /// <summary>
    /// Tweens the exposed mixer parameter "MainAmbVol" with an InCubic ease. The parameter must be
    /// exposed on the mixer under that exact name.
    /// </summary>
    public void mixAmbVolDown(float endVal, float time)
    {
        Debug.Log("Turning Envir Amb Vol Down");
        mainMixer.DOSetFloat("MainAmbVol", endVal, time).SetEase(Ease.InCubic);
    }

    /// <summary>
    /// Same as mixAmbVolDown, for the exposed parameter "MainSFXVol".
    /// </summary>
    public void mixSFXVol(float endVal, float time)
    {
        Debug.Log("Mixing main sfx vol!");
        mainMixer.DOSetFloat("MainSFXVol", endVal, time).SetEase(Ease.InCubic);
    }

    /// <summary>
    /// Picks a pitch within 10 percent of normal, from 0.9 to 1.1.
    /// </summary>
    public void randPitch(AudioSource src)
    {
        src.pitch = UnityEngine.Random.Range(0.9f, 1.1f);
    }


    #region WeiSounds
    public void holdingBreathe(bool state)
    {
    }
    #endregion

    #region IniFunctions
    /// <summary>
    /// Adds a source to the given object that does not play on awake. It is fully 3D, with distance
    /// attenuation between 3 and 15 units, and loops only when asked.
    /// </summary>
    public AudioSource audioSrcIni(GameObject go, bool loop = false)
    {
        AudioSource src = go.AddComponent<AudioSource>();
        src.playOnAwake = false;
        src.spatialBlend = 1f;
        src.minDistance = 3f;
        src.maxDistance = 15f;
        src.loop = loop;

        return src;
    }
    #endregion

}
