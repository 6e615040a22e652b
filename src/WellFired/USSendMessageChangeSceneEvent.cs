/*
 * A sequencer event that asks GameCore to load another level. It packs a player spawn position and
 * facing, plus an optional spawn for the Ray character, into a ChangeSceneDataStruct. Each
 * position is built from whichever of three inspector fields matches its PositionType. All of it,
 * with the fade times and delay, goes to GameCore.ChangeToScene in one call.
 */
using EasyEditor;
using UnityEngine;

namespace WellFired
{
    [USequencerEventHideDuration]
    [USequencerFriendlyName("ChangeScene")]
    [USequencerEvent("CalviRexAPI/ChangeScene")]
    public class USSendMessageChangeSceneEvent : USEventBase
    {
        public string levelName;
        /// <summary>
        /// The range is 0 to 100, and this field is read only when type is Percentage.
        /// </summary>
        [Range(0, 100.0f)]
        [Visibility("type", TeleportScript.PositionType.Percentage)]
        public float playerPos;
        [Visibility("type", TeleportScript.PositionType.PositionX)]
        public float positionX;
        [Visibility("type", TeleportScript.PositionType.PositionXY)]
        public Vector2 positionXY;
        public MainCharacterController.MoveState faceState;

        /// <summary>
        /// Delay and the fade times go unchanged to ChangeToScene as its last three arguments.
        /// </summary>
        public float delay;
        public float fadeInTime = 0.5f;
        public float fadeOutTime = 0.5f;

        public TeleportScript.PositionType type;

        /// <summary>
        /// Copied into SetRayPos on the scene data, together with the ray position and facing
        /// below.
        /// </summary>
        public bool setRayPos;

        public TeleportScript.PositionType rayType;
        [Visibility("rayType", TeleportScript.PositionType.Percentage)]
        [Range(0, 100.0f)]
        public float rayPos;
        [Visibility("rayType", TeleportScript.PositionType.PositionX)]
        public float rayPositionX;
        [Visibility("rayType", TeleportScript.PositionType.PositionXY)]
        public Vector2 rayPositionXY;

        public MainCharacterController.MoveState rayfaceState;

        public USSendMessageChangeSceneEvent()
        {
        }

        public override void FireEvent()
        {

            // The PositionType picks one source field. Percentage 25 gives (25, 0), PositionX 3.5
            // gives (3.5, 0), and PositionXY (2, 4) gives (2, 4). Any other type leaves (0, 0).
            Vector2 posVect = Vector2.zero;

            if (type == TeleportScript.PositionType.Percentage)
            {
                posVect.x = playerPos;
            }
            else if (type == TeleportScript.PositionType.PositionX)
            {
                posVect.x = positionX;
            }
            else if (type == TeleportScript.PositionType.PositionXY)
            {
                posVect.x = positionXY.x;
                posVect.y = positionXY.y;
            }

            // The ray position follows the same mapping, driven by rayType and the ray fields.
            Vector2 rayPosVec = Vector2.zero;

            if (rayType == TeleportScript.PositionType.Percentage)
            {
                rayPosVec.x = rayPos;
            }
            else if (rayType == TeleportScript.PositionType.PositionX)
            {
                rayPosVec.x = rayPositionX;
            }
            else if (rayType == TeleportScript.PositionType.PositionXY)
            {
                rayPosVec.x = rayPositionXY.x;
                rayPosVec.y = rayPositionXY.y;
            }


            GameCore.ChangeSceneDataStruct changeSceneData = new GameCore.ChangeSceneDataStruct();

            changeSceneData.levelName = levelName;
            changeSceneData.playerPos = posVect;
            // The type goes with the vector, so the receiver can tell whether x is a percentage or
            // a coordinate.
            changeSceneData.positionType = type;
            changeSceneData.characterDirection = faceState;

            changeSceneData.SetRayPos = setRayPos;
            changeSceneData.rayPos = rayPosVec;
            changeSceneData.rayPositionType = rayType;
            changeSceneData.rayDirection = rayfaceState;


            // The second argument is passed as null. Everything else comes from the fields of this
            // event.
            GameCore.instance.ChangeToScene(changeSceneData, null, fadeInTime, fadeOutTime, delay);
        }

        public override void EndEvent()
        {
            base.EndEvent();
        }

        public override void ProcessEvent(float deltaTime)
        {
        }
    }
}
