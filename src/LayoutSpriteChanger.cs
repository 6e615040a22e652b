/*
 * Sets sr's sprite once at Start from the translation layout: horizontal gets HorizontalSprite,
 * any other layout gets VerticalSprite.
 */
using UnityEngine;

public class LayoutSpriteChanger : MonoBehaviour
{
    public SpriteRenderer sr;
    public Sprite VerticalSprite;
    public Sprite HorizontalSprite;
    
    void Start()
    {
        if (TranslationManager.Instance.Layout == TranslationManager.LayoutType.horizontal)
        {
            sr.sprite = HorizontalSprite;
        }
        else
        {
            sr.sprite = VerticalSprite;
        }
    }
}
