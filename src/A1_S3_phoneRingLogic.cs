/*
 * On each level start, plays the ringing audio while the saved phone-picked flag is false, and
 * disables and stops it once the flag is true.
 */
using UnityEngine;


public class A1_S3_phoneRingLogic : MonoBehaviour
{
    public AudioSource audioSource;
    public A1_S3_savable savable;

    // Use this for initialization
    void Start()
    {
        GameCore.instance.OnLevelStarted.AddListener(() =>
        {
            if (!savable.A1_S4_phonePicked.Value)
            {
                audioSource.enabled = true;
                audioSource.Play();
            }
            else
            {
                audioSource.enabled = false;
                audioSource.Stop();
            }
            return;
        });
    }

    // Update is called once per frame
    void Update()
    {
    }
}
