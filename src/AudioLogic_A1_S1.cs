using UnityEngine;

public class AudioLogic_A1_S1 : AudioLogic
{
    public AudioClip montage;
    public A1_S1_AllSavable savable;
    bool throatCut;

    public AudioSource cuttingSrc;
    public AudioSource cuttingBlast;
    public AudioSource cuttingDrip;

    float cuttingCounter;
    bool cutting;

    /// <summary>
    /// A first visit plays the montage and holds both ambiences back; doneAnimation starts them
    /// later.
    /// </summary>
    void Start()
    {
        //cause we want the sound to play before we set it!! so its reverse  

        if (!savable.comeInBefore.Value)
        {
           
            noStartEnvirAmb = true;

            noStartMusicAmb = true;
            //play the montage sound
            GameCore.instance.GameAudio.playOneShot(montage, 0.0f, 1.0f);//play the montage
           


        }
        // A first visit primes the cutting sound too, since the throat can be cut on that visit.
        if (!savable.throatSlitted.Value)
        {
           
            //it is paused and play later on
            cuttingSrc.Play();
            // Started and paused at once, so that cuttingThroat can resume the sound from where it
            // stopped.
            cuttingSrc.Pause();
        } else if (savable.throatSlitted.Value)
        {
           
            // Once the throat is already cut, only the dripping loop plays.
            cuttingDrip.Play();
         }

        InitializeAudioLogic();
	}

    public void doneAnimation()
    {
        // no start envir cuz we will start the env after the footsteps
        if (!GameCore.instance.GameAudio.PresistAmbEnvir.isPlaying)
        {
            GameCore.instance.GameAudio.playAmb("Envir", curEnvirAmbAudio, 0.0f, true, 3, null);
        }

        if (!GameCore.instance.GameAudio.PresistAmbMusic.isPlaying)
        {
            // The music starts after a 4 s delay.
            GameCore.instance.GameAudio.playAmb("Music", curMusicAmbAudio, 4.0f, false, 0.0f, null);//play music
        }
    }

    public void cuttingThroat()
    {
        cutting = true; //accumuliate one shot!
        Debug.Log("cutting");
      
       if (!cuttingSrc.isPlaying)
        {
            cuttingSrc.UnPause();
        }
    }
    public void pauseCutting() //this may not trigger for _cut animation, use enough cut to complete
    {
        // A pause request that comes less than 0.02 s after cutting began is ignored, so the sound
        // is not cut off straight away.
        if (cutting && cuttingCounter < .02f)
        {
            Debug.Log("Pause terminate cuz time too short");
            return;
        }
        cutting = false;
        cuttingCounter = 0; //reset
        if (cuttingSrc.isPlaying)
        {
           
              cuttingSrc.Pause();
        }
    }
    public void throatCutComplete()
    {
        cuttingSrc.Stop();
        cuttingBlast.Play();//add a blast
        // Dripping starts exactly when the blast clip ends.
        Invoke("startDrippingSound", cuttingBlast.clip.length);
       
    }
    void startDrippingSound()
    {
        cuttingDrip.Play();
    }
    void Update()
    {
        if (cutting)
        {
             cuttingCounter+=Time.deltaTime;
        }
    }
}
