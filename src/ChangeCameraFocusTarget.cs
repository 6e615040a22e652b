using System.Collections.Generic;
using UnityEngine;
using Com.LuisPedroFonseca.ProCamera2D;
/// <summary>
/// Publisher for changing procamera focus target
/// </summary>
public class ChangeCameraFocusTarget : MonoBehaviour
{
    public ProCamera2D proCameraRef;
    public List<Transform> forRemoveTransList = new List<Transform>();
    public List<Transform> transformList = new List<Transform>();
    public List<float> influenceX = new List<float>();
    public List<float> influenceY = new List<float>();
    // Start is called before the first frame update
    void Start()
    {

    }

    public void switchFocusTarget()
    {
        // Removal runs first, so a transform in both lists ends up as a target.
        for (int i = 0; i < forRemoveTransList.Count; i++)
        {
            proCameraRef.RemoveCameraTarget(forRemoveTransList[i]);
        }
        // influenceX and influenceY need at least as many entries as transformList, matched by
        // index.
        for (int i = 0; i < transformList.Count; i++)
            proCameraRef.AddCameraTarget(transformList[i], influenceX[i], influenceY[i]);
        // Play resumes only after the new targets are set.
        GameStateManager.CurrentState = GameStateManager.GameState.Playing;
    }

    // Update is called once per frame
    void Update()
    {

    }
}
