using UnityEngine;

/// <summary>
/// Hides or shows the sprite at start depending on InitEnable, and shows it when an object named
/// "instructor" enters.
/// </summary>
public class glass_broken : MonoBehaviour
{
    public bool InitEnable;

    void Start()
    {
        GameObject pillar = this.gameObject;
        SpriteRenderer pillarRenderer = pillar.GetComponent<SpriteRenderer>();
        pillarRenderer.enabled = InitEnable;
    }

    void Update()
    {

    }

    /// <summary>
    /// This is the 3D trigger callback, so it only fires for 3D colliders.
    /// </summary>
    void OnTriggerEnter(Collider col)
    {
        Debug.Log(col.name + " Enter!");
        if (col.name == "instructor")
        {
            GameObject pillar = this.gameObject;
            SpriteRenderer pillarRenderer = pillar.GetComponent<SpriteRenderer>();
            pillarRenderer.enabled = true;
        }
    }
}
