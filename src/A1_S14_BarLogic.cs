/*
 * Once the level fade-out finishes, the ray object's x position decides whether the bar is drawn
 * in front or behind, and the blocker moves to match. Left of x 11.9 gives sorting order 100 and
 * the left blocker spot; otherwise it gets order -1 and the right spot.
 */
using UnityEngine;

public class A1_S14_BarLogic : MonoBehaviour
{
    public SpriteRenderer barSpriteRenderer;
    public GameObject Blocker;
    public GameObject ray;

    private Vector3 blockerPosLeft = new Vector3(9.82f, 2.92f, 0);
    private Vector3 blockerPosRight = new Vector3(9.6f, 2.92f, 0);
    private float midPointX = 11.9f;
    // Start is called before the first frame update
    void Start()
    {
        GameCore.instance.OnLevelFadeOutDone.AddListener(delegate ()
        {
            if (ray.transform.position.x < midPointX)
            {
                barSpriteRenderer.sortingOrder = 100;
                Blocker.transform.localPosition = blockerPosLeft;
            }
            else
            {
                barSpriteRenderer.sortingOrder = -1;
                Blocker.transform.localPosition = blockerPosRight;
            }
        });
    }
    
    // Update is called once per frame
    void Update()
    {
        
    }
}
