/*
 * Shows a hint sprite while the state is Playing and the linked ColliderList holds any collider.
 * In UI mode the hint follows its original world spot as seen through the UI camera.
 */
using UnityEngine;

public class QuestionHint : MonoBehaviour
{
    public ColliderList colliderList;
    public SpriteRenderer sr;
    bool showed = true;
    public bool Showed { get => showed;  }
    public Vector3 OriginPos;

    public bool OnUI = false;
    // Start is called before the first frame update
    void Start()
    {
        if (OnUI)
        {
            OriginPos = transform.position;
            // Detaching the collider list keeps it at the world spot while this object moves to
            // the UI position.
            colliderList.transform.parent = null;
            sr.transform.localScale *= 3.5f;
            sr.color = new Color(1, 1, 1, 0);
        }
    }

    // Update is called once per frame
    void Update()
    {
        showed = colliderList.colliders.Count > 0 && GameStateManager.CurrentState == GameStateManager.GameState.Playing;
        sr.color = new Color(1, 1, 1, showed ? 1 : 0);

        if (OnUI)
        {
            if (sr.color.a > 0)
            {
                // The stored world position is mapped through the main camera's viewport into the
                // UI camera's world space, so viewport (0.5, 0.5) lands at the centre of the UI
                // view.
                var originViewportPos = GameCore.instance.mainCameraControl.camera.WorldToViewportPoint(OriginPos);
                var uiPos = GameCore.instance.UICamera.ViewportToWorldPoint(originViewportPos);
                transform.position = uiPos;
            }
        }
    }
}
