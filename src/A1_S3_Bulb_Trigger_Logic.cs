using UnityEngine;
using UnityEngine.SceneManagement;
using pseudoSinCos;
using DG.Tweening;

public class A1_S3_Bulb_Trigger_Logic : MonoBehaviour
{
    public AudioSource bulbBreakSound;

    /// <summary>
    /// The sound is attached to triggerEntered, so it plays every time the trigger is entered, not
    /// just the first time.
    /// </summary>
    public PlayerTouchTrigger trigger;
    // Start is called before the first frame update
    void Start()
    {
        GameCore.instance.OnLevelStarted.AddListener(() =>
        {
            trigger.triggerEntered += delegate ()
            {
                Debug.Log("Test");
                bulbBreakSound.Play();
            };
        });
    }

    // Update is called once per frame
    void Update()
    {
        
    }
}
