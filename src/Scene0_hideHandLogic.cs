using UnityEngine;
using UnityEngine.Events;

public class Scene0_hideHandLogic : MonoBehaviour
{
    public GameObject fakeHand;
    // Start is called before the first frame update
    void Start()
    {
        // Runs on every level start, so the placeholder hand is always hidden once play begins.
        GameCore.instance.OnLevelStarted.AddListener(delegate ()
        {
            fakeHand.SetActive(false);
        });
    }

    // Update is called once per frame
    void Update()
    {

    }
}
