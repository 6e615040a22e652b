/*
 * Tints a UI Image toward HoverColor while the pointer is over it, and fades it back to its
 * starting color on exit. An optional effect object is shown at the image position plus an offset.
 * Hovering is ignored while the main UI is animating or the demo is not in its playing state, and
 * Update forces an exit if either happens while hovered.
 */
using UnityEngine;
using UnityEngine.EventSystems;

using DG.Tweening;
using UnityEngine.UI;

public class OnUIHover : MonoBehaviour, IPointerEnterHandler, IPointerExitHandler {

	private Image sprite;
	public float FadeTime;
	public Color HoverColor;
    public GameObject objEffect;
    public Vector3 offset;
	[HideInInspector]

    public Color NormalColor;

    private bool Entered = false;

	void Start () {
        sprite = GetComponent<Image> ();
		// The color read here overwrites any serialized NormalColor, so the exit fade returns to
		// the image's initial color.
		NormalColor = sprite.color;
	}
	
	public void OnPointerEnter(PointerEventData eventData)
	{
        if(MainUILogic._instance.animating) { return; }
        if (DemoNEWSManager.demoState != DemoNEWSManager.demoInPlaying) { return; }
        Entered = true;

        sprite.DOColor(HoverColor, FadeTime);
        if (objEffect != null) {
            objEffect.SetActive(true);
            objEffect.transform.position = this.sprite.transform.position + offset; 
        }
	}

	public void OnPointerExit(PointerEventData eventData)
	{
        Entered = false;

        sprite.DOColor(NormalColor, FadeTime);
        if (objEffect != null)
        {
            objEffect.SetActive(false);
            objEffect.transform.position = this.sprite.transform.position + offset;
        }
    }
    private void Update()
    {
       
        if (Entered)
        {
            if (MainUILogic._instance.animating || DemoNEWSManager.demoState != DemoNEWSManager.demoInPlaying) {
                // Null event data is passed, and OnPointerExit never reads it.
                OnPointerExit(null);
            }
        }
    }
}
