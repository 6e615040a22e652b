/*
 * Every frame, the ember's yaw is set to 0 or 180 degrees from the main character's facing.
 * FlyRight flips the mapping: with it set, a right-facing character gives 180, otherwise 0.
 */
using UnityEngine;

public class rayCandleEmber : MonoBehaviour
{

    public bool FlyRight;

    void Update()
    {
        if (FlyRight)
        {
            if (GameCore.instance.mainCharacterController.isFaceRight())
            {
                transform.localEulerAngles = new Vector3(0, 180, 0);
            }
            else {
                transform.localEulerAngles = new Vector3(0, 0, 0);
            }
        }
        else {
            if (GameCore.instance.mainCharacterController.isFaceRight())
            {
                transform.localEulerAngles = new Vector3(0, 0, 0);
            }
            else {
                transform.localEulerAngles = new Vector3(0, 180, 0);
            }

        }
    }
}
