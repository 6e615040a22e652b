using UnityEngine;

/// <summary>
/// The ghost appears only once the key from another scene has been got; this is checked on level
/// start.
/// </summary>
public class A1_S14_GhostLogic : MonoBehaviour
{
    public A1_S5_Savable savable;
    public GameObject ghost;
    // Start is called before the first frame update
    void Start()
    {
        GameCore.instance.OnLevelStarted.AddListener(delegate ()
        {
            if (savable.A1_S8_KeyGot.Value == false)
            {
                ghost.SetActive(false);
            }
            else
            {
                ghost.SetActive(true);
            }
        });
    }

    // Update is called once per frame
    void Update()
    {
        
    }
}
