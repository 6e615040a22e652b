/*
 * Fades a CanvasGroup in after a delay and can fade it out again. With the defaults, it stays
 * invisible for 2.3 s and is fully shown at 2.8 s.
 */
using UnityEngine;
using DG.Tweening;

public class TitleCanvasFade : MonoBehaviour
{

    public float FadeTime = 0.5f;
    public float ShowTitleTime = 2.3f;

    public CanvasGroup canvasGroup;
    // Use this for initialization
    void Start()
    {
        // The inspector value is replaced by this object's own CanvasGroup, and alpha is zeroed
        // before the delayed fade.
        this.canvasGroup = GetComponent<CanvasGroup>();
        canvasGroup.alpha = 0;
        this.ShowUI(ShowTitleTime);

    }

    public void ShowUI(float delay)
    {
        canvasGroup.DOFade(1, this.FadeTime).SetDelay(delay);
    }

    public void HideUI()
    {
        canvasGroup.DOFade(0, this.FadeTime);
    }




    // Update is called once per frame
    void Update()
    {

    }

}
