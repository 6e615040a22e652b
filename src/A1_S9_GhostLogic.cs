using UnityEngine;

/// <summary>
/// Sets the ghost's place when the level starts, based on flags from scene 11.
/// </summary>
public class A1_S9_GhostLogic : MonoBehaviour
{
    public A1_S9_savable savable;
    public GameObject ghostModuleOb;

    public GameObject ghostOb;
    // Start is called before the first frame update
    void Start()
    {
        GameCore.instance.OnLevelStarted.AddListener(() =>
        {
            if (savable.A1_S11_keyGot.Value)
            {
                ghostModuleOb.SetActive(true);
            }

            if (savable.A1_S11_haveCameHere.Value)
            {
                // Once scene 11 has been visited, the ghost is placed at this fixed local
                // position.
                ghostOb.transform.localPosition =new Vector3(7.72f,1.72f,0f);
            }


        });
    }

    // Update is called once per frame
    void Update()
    {
        
    }
}
