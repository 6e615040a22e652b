/*
 * Hides a window ghost the first time the trigger is entered and records this in
 * savable.closeWindowGhost, so on later level starts the ghost is hidden right away.
 */
using UnityEngine;

public class a1_s5_creepy_window_logic : MonoBehaviour
{
    public GameObject creepyWindowGhost;
    public A1_S5_Savable savable;
    public PlayerTouchTrigger trigger;

    // Start is called before the first frame update
    void Start()
    {
        GameCore.instance.OnLevelStarted.AddListener(() =>
        {
            if (savable.closeWindowGhost.Value)
            {
                creepyWindowGhost.SetActive(false);
            }

            trigger.triggerEntered += () =>
            {
                // The flag check makes repeat entries do nothing.
                if (!savable.closeWindowGhost.Value)
                {
                    creepyWindowGhost.SetActive(false);
                    savable.closeWindowGhost.Value = true;
                }
            };

        });
    }

    // Update is called once per frame
    void Update()
    {
        
    }
}
