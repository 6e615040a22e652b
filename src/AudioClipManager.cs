/*
 * Registers itself as GameAudio's clip manager on Start. It holds a shared clip list and footstep
 * clips grouped by material, and returns a random footstep clip for a material on request.
 */
using System.Collections.Generic;
using UnityEngine;

public class AudioClipManager : MonoBehaviour
{
    //使用频率最高的音效
    public AudioClipLists OftenUsedSFX;
    public FootstepSoundGroup footStepSound;

    // Use this for initialization
    void Start()
    {
        GameCore.instance.GameAudio.ClipManager = this;
    }

    [System.Serializable]
    public class FootstepSoundGroup
    {
        [System.Serializable]
        public class matGroup
        {
            public GameAudio.StepOnMaterial StepMaterial;
            public AudioClipLists clipVariations;
        }

        public List<matGroup> matGroups;
    }

    public AudioClip randomStep(GameAudio.StepOnMaterial stepOnMat)
    {
        // The enum value is used as the list index, so matGroups must be in enum order and cover
        // every value used; the StepMaterial field is not consulted.
        return footStepSound.matGroups[(int)stepOnMat].clipVariations.chooseRandClip();
    }

}
