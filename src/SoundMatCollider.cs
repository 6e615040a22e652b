using UnityEngine;

/// <summary>
/// Marks a floor trigger zone with the surface it is made of; FongFootStepSound switches its step
/// sounds to it when the character walks in.
/// </summary>
public class SoundMatCollider : MonoBehaviour
{
    public GameAudio.StepOnMaterial objMaterial;
}
