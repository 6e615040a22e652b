/*
 * MonoBehaviour whose Start and Update bodies are empty.
 */
using UnityEngine;

public class kill_after_tick : MonoBehaviour
{
    void Start()
    {
    }

    void Update()
    {
    }
}
