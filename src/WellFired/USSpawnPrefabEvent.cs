/*
 * A sequencer event that instantiates a prefab when it fires. It uses the pose of a given
 * transform, or the world origin with no rotation when no transform is set. The spawned instance
 * is not stored, so this event never cleans it up.
 */
using UnityEngine;

namespace WellFired
{
    [USequencerEventHideDuration]
    [USequencerFriendlyName("Spawn Prefab")]
    [USequencerEvent("Spawn/Spawn Prefab")]
    public class USSpawnPrefabEvent : USEventBase
    {
        public GameObject spawnPrefab;
        public Transform spawnTransform;

        public USSpawnPrefabEvent() { }

        public override void FireEvent()
        {
            // With no prefab, a message is logged and the event returns without spawning.
            if (!spawnPrefab)
            {
                Debug.Log("Attempting to spawn a prefab, but you haven't given a prefab to the event from " +
                    "USSpawnPrefabEvent::FireEvent");
                return;
            }

            if (spawnTransform)
            {
                // Only the world position and rotation are copied. The new object is not parented
                // to spawnTransform.
                Object.Instantiate(spawnPrefab, spawnTransform.position, spawnTransform.rotation);
            }
            else
            {
                Object.Instantiate(spawnPrefab, Vector3.zero, Quaternion.identity);
            }
        }

        public override void ProcessEvent(float deltaTime)
        {
        }
    }
}
