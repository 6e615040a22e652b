using System.Collections.Generic;
using UnityEngine;
using Com.LuisPedroFonseca.ProCamera2D;

/// <summary>
/// Before zoom back, initialize all the zoom speed is 0;
/// </summary>
public class CameraZoomInitializer : MonoBehaviour
{
    public List<ProCamera2DTriggerZoom> triggerList =
                new List<ProCamera2DTriggerZoom>();
    List<float> savedSmoothness = new List<float>();
    // Start is called before the first frame update
    void Start()
    {
        for (int i = 0; i < triggerList.Count; i++)
        {
            savedSmoothness.Add(triggerList[i].ZoomSmoothness);
            triggerList[i].ZoomSmoothness = 0;
        }
        // Zoom snaps with no easing for 0.3 seconds, then the saved smoothness returns; the string
        // must match the method name.
        Invoke("backToOriginSmothness", 0.3f);
    }

    void backToOriginSmothness()
    {
        for (int i = 0; i < triggerList.Count; i++)
        {
            // Indexes match the save order in Start, so triggerList must not change in between.
            triggerList[i].ZoomSmoothness = savedSmoothness[i];
        }
    }

    // Update is called once per frame
    void Update()
    {

    }
}
