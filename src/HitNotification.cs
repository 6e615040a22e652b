using UnityEngine;
using DG.Tweening;

/// <summary>
/// Screen feedback when the player is hit: the cover flashes in and fades out again.
/// </summary>
public class HitNotification : MonoBehaviour
{
    public SpriteRenderer hitCover;
    public float flashTime = 0.2f;

    public void Hit()
    {
        // A flash still under way is finished first, so the cover always fades back to clear.
        hitCover.DOKill(true);
        hitCover.DOFade(1f, flashTime).SetLoops(2, LoopType.Yoyo);
    }
}
