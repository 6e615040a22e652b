/*
 * Inspector-serialized data only: each actor has per-step-material groups, each material has
 * per-running-flag states, and each state holds a list of AudioClipLists variations.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class AudioClipGroup : MonoBehaviour
{
    [Serializable]
    public class AudioGroup
    {
        public GameAudio.SoundActorEnum Actor;

        [Serializable]
        public class matGroup
        {
            public GameAudio.StepOnMaterial StepMaterial;
            public List<actorState> actorStates;

            [Serializable]
            public class actorState
            {
                public bool Running;

                public List<AudioClipLists> clipVariations;
            }
        }
        public List<matGroup> matGroups;
    }

    public List<AudioGroup> GroupList;
}
