using DG.Tweening;
using UnityEngine;

/// <summary>
/// Holds no behaviour; both methods are empty.
/// </summary>
public class A1_S3_principal_door_logic : MonoBehaviour
{

    // Use this for initialization
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {




    }
}
