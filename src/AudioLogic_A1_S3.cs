/*
 * Rings a looping phone on the audio manager's persistent SFX source until A1_S4_phonePicked is
 * saved as true. Each frame it pans and scales the ring by the player's distance to phoneDoor.
 * iniPhoneRing sets up the source only when it is not already playing, so a ring carried over from
 * another scene is left as it is.
 */
using UnityEngine;
using System.Collections;

public class AudioLogic_A1_S3 : AudioLogic
{
   public A1_S3_savable savable;
    public AudioClip phoneRing;
    //use these two variables to control the distance
    public Transform principalDoor;
    public Transform player;
    public Transform phoneDoor;

   
    void Start()
    {
        InitializeAudioLogic();
       
    }
    IEnumerator startPhoneRing()
    {
        // Play is deferred to the end of the frame, after the settings made in iniPhoneRing.
        yield return new WaitForEndOfFrame();
        GameCore.instance.GameAudio.PresistSFX.Play();
    }
    //for inspector! cuz need to delay
   public void iniPhoneRing()
    {
        if (!savable.A1_S4_phonePicked.Value)
        {

            //GO TO principal Room
            if (!GameCore.instance.GameAudio.PresistSFX.isPlaying)
            {
                GameCore.instance.GameAudio.PresistSFX.transform.position = principalDoor.position;
                GameCore.instance.GameAudio.PresistSFX.outputAudioMixerGroup = GameCore.instance.GameAudio.EnvirInDoorObjs;
                GameCore.instance.GameAudio.PresistSFX.spatialBlend = 0.0f;
                GameCore.instance.GameAudio.PresistSFX.volume = 0.4f;
                GameCore.instance.GameAudio.PresistSFX.loop = true;
                GameCore.instance.GameAudio.PresistSFX.clip = phoneRing;

                StartCoroutine("startPhoneRing");

            }

        }
    }

    /// <summary>
    /// Linear map that returns OutPutRangeA at InputRangeA and OutPutRangeB at InputRangeB.
    /// Example: Calculate(23, 3, 0.1, 0.4, 13) gives rangeA 20, inRangeA 10, step 0.5, result 0.25.
    /// Because of Abs, a distance of 33 also gives step 0.5.
    /// </summary>
    public float Calculate(float InputRangeA, float InputRangeB, float OutPutRangeA, float OutPutRangeB, float CurrentInput)
    {
        float rangeA = Mathf.Abs(InputRangeB - InputRangeA);
        float inRangeA = Mathf.Abs(CurrentInput - InputRangeA);
        float inRangeStep = inRangeA / rangeA;

        return OutPutRangeA * (1.0f - inRangeStep) + OutPutRangeB * inRangeStep;
    }

    void Update()
    {
        if (!savable.A1_S4_phonePicked.Value)
        {
            float distance = Vector3.Distance(player.position, phoneDoor.position);
            // Within 3 units the ring is centred at volume 0.4. Farther out, a distance of 23
            // gives pan -1 (fully left) and volume 0.1.
            if (distance < 3.0f)
            {
                GameCore.instance.GameAudio.PresistSFX.panStereo = 0.0f;
                GameCore.instance.GameAudio.PresistSFX.volume = 0.4f;
            }
            else
            {
                GameCore.instance.GameAudio.PresistSFX.panStereo = Calculate(23.0f, 3.0f, -1.0f, 0.0f, distance);
                //calculate the corresponding value
                GameCore.instance.GameAudio.PresistSFX.volume = Calculate(23.0f, 3.0f, 0.1f, 0.4f, distance);
            }
        }

    }
}
