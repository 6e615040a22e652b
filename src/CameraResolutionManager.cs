using UnityEngine;

/// <summary>
/// For fit the game view in multiple devices
/// </summary>
public class CameraResolutionManager : MonoBehaviour
{
    /// <summary>
    /// Runs once: trims the top and bottom of the view so screens taller than 16:9 keep the 16:9
    /// framing.
    /// </summary>
    void Start()
    {
        float currentRadio = (float)Screen.height / (float)Screen.width;
        // 9x16 = 0.5625
        float limitRadio = 0.5625f;
        // A 4:3 screen gives (0.75-0.5625)/0.75 = 0.25, so 12.5% is cut at each edge.
        float finalRatio = (currentRadio - limitRadio) / currentRadio;

        if (finalRatio < 0.05f)
        {
            Debug.Log("Good");
        }
        else
        {
            Camera camera = GetComponent<Camera>();
            var rect = camera.rect;

            rect.yMin = finalRatio / 2;
            rect.yMax = 1 - finalRatio / 2;
            camera.rect = rect;
        }

        enabled = false;
    }

    // Update is called once per frame
    void Update()
    {

    }
}
