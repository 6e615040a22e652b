using UnityEngine;

/// <summary>
/// Copy sprite for shadow
/// </summary>
public class CopyRenderer : MonoBehaviour
{
    public SpriteRenderer from;
    public SpriteRenderer to;
    // Start is called before the first frame update
    void Start()
    {
        
    }

    /// <summary>
    /// Runs after animation so the shadow gets this frame's sprite.
    /// </summary>
    private void LateUpdate() {
        to.sprite = from.sprite;
        to.enabled = from.gameObject.activeSelf;
    }
}
