using UnityEngine;
using UnityEngine.UI;

public class A1_S11_start_logic : MonoBehaviour
{
    public A1_S11_savable savable;

    // Start is called before the first frame update
    void Start()
    {
        // Marks the scene as visited on first level start; the flag is set only once.
        GameCore.instance.OnLevelStarted.AddListener(delegate
        {

            if (savable.A1_S11_haveCameHere.Value == false)
            {
                savable.A1_S11_haveCameHere.Value = true;
            }

            return;
        });
    }

    // Update is called once per frame
    void Update()
    {
        
    }
}
