using UnityEngine;

/// <summary>
/// The sound of a door or passage, played when it is used. It stays silent while disabled, so door
/// scripts enable it only when the door opens. It also records the scene being left, which the
/// next scene's AudioLogic reads to pick its arrival sounds.
/// </summary>
public class InteractAudio : MonoBehaviour
{
    public AudioClip interactSound;
    public float volume = 1.0f;

    public void triggerInteractAudio()
    {
        if (!enabled)
        {
            return;
        }

        GameCore.instance.GameAudio.playSFX(interactSound, 0, GameCore.instance.GameAudio.DoorSoundsGroup, null, 0, volume);
        GameCore.instance.GameAudio.sceneChangeQueue(Application.loadedLevelName);
    }
}
