using DG.Tweening;
using UnityEngine;

public class A1_S3_ghost_logic : MonoBehaviour
{

    public A1_S3_savable savable;
    public GameObject ghostModuleOb;

    // Use this for initialization
    void Start()
    {

        // Checked once at start; a change to the saved flag later in the scene has no effect until
        // the scene restarts.
        if (savable.A1_S11_haveCameHere.Value)
        {
            ghostModuleOb.SetActive(true);
        }
        else
        {
            ghostModuleOb.SetActive(false);
        }


    }

    // Update is called once per frame
    void Update()
    {




    }
}
