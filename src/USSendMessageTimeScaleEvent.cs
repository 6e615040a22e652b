/*
 * A MonoBehaviour whose Start and Update are both empty, so it does nothing.
 */
using UnityEngine;

public class USSendMessageTimeScaleEvent : MonoBehaviour
{

    void Start()
    {

    }

    void Update()
    {

    }
}
