/*
 * Blurs the screen more as the main character's breath runs low. Breath 25 gives delta 0.5, which
 * cubes to 0.125, for a radius of 125 out of 1000; breath 50 or more gives no blur.
 */
using UnityEngine;

public class BreathNotification : MonoBehaviour {
    public float MaxRadius = 1000.0f;

	// Update is called once per frame
	void Update () {
        if (GameCore.instance.mainCameraControl != null && GameCore.instance.mainCameraControl.blurMovie != null)
        {
            float delta = (GameCore.instance.mainCharacterController.BreathValue / 100.0f) * 2;
            if (delta > 1.0f)
                delta = 1.0f;
            delta = (1 - delta) * (1 - delta) * (1 - delta);
            GameCore.instance.mainCameraControl.blurMovie.Radius = delta * MaxRadius;
        }
	}
}
