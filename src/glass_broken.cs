/*
 * The sprite's visibility is set from InitEnable at Start. It is shown when a 3D trigger collider
 * named "instructor" enters.
 */
using UnityEngine;

public class glass_broken : MonoBehaviour
{
    public bool InitEnable;

    void Start()
    {
        GetComponent<SpriteRenderer>().enabled = InitEnable;
    }

    void Update()
    {

    }

    void OnTriggerEnter(Collider col)
    {
        Debug.Log(col.name + " Enter!");
        if (col.name == "instructor")
        {
            GetComponent<SpriteRenderer>().enabled = true;
        }
    }
}
