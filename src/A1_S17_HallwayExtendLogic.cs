/*
 * Once the level has started, using the tutor door interactable moves the camera's left limit to
 * cameraBoundaryAfter and swaps the third-floor object for the extended hallway.
 */
using Com.LuisPedroFonseca.ProCamera2D;
using UnityEngine;
using UnityEngine.Events;

public class A1_S17_HallwayExtendLogic : MonoBehaviour
{
    public ProCamera2DNumericBoundaries cameraBoundarie;
    public float cameraBoundaryBefore;
    public float cameraBoundaryAfter;
    public GameObject toThirdFloorOb;
    public GameObject extendedHallwayOb;
    public Interactable tutorDoorInteractable;
    // Start is called before the first frame update
    void Start()
    {
        // The door handler is attached inside the level-start listener, so interactions reach
        // extendHallway only after OnLevelStarted fires, and each firing adds one more
        // subscription.
        GameCore.instance.OnLevelStarted.AddListener(delegate {
            tutorDoorInteractable.interaction+=delegate {
                extendHallway();
            };
        });
    }

    public void extendHallway() {
        cameraBoundarie.LeftBoundary = cameraBoundaryAfter;
        toThirdFloorOb.SetActive(false);
        extendedHallwayOb.SetActive(true);
    }

    // Update is called once per frame
    void Update()
    {
        
    }
}
