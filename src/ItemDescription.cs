/*
 * Shows a fading panel with an item's big picture, title and description, and closes it on the
 * next input. ShowDescription saves the game state, switches to ItemDescription, lays out and
 * fills the four parts, sets them transparent, activates them and fades them in. When the
 * picture's fade-in completes, touchController.WaitForInput is given CloseDescription.
 * CloseDescription fades the parts out, deactivates them, restores the saved state and then calls
 * the callback passed to ShowDescription.
 */
using UnityEngine;
using DG.Tweening;

public class ItemDescription : MonoBehaviour 
{

	public SpriteRenderer Background;
	public SpriteRenderer ItemPic;
    public LiHeuiTextController TitleText;
    public LiHeuiTextController ContentText;
    public float FadingTime = 0.5f;

    /// <summary>
    /// Set by ShowDescription so that a later Start does not hide a panel that has already been
    /// shown.
    /// </summary>
    bool ByCode = false; //For dynamic Text Render


	GameStateManager.GameState previousState = GameStateManager.GameState.Playing;
    System.Action _callback;
    public float picSize;

	private void Start()
	{
        if (!ByCode)
        {
            Background.gameObject.SetActive(false);
            ItemPic.gameObject.SetActive(false);
            TitleText.gameObject.SetActive(false);
            ContentText.gameObject.SetActive(false);
        }
	}

    Vector3 initTitleTextV3 = Vector3.zero;
    Vector3 initContentTextV3 = Vector3.zero;
    Vector3 initItemPic = Vector3.zero;

    public void ShowDescription(ItemInterface item, System.Action callback = null)
	{
        _callback = callback;

        previousState = GameStateManager.CurrentState;
		GameStateManager.CurrentState = GameStateManager.GameState.ItemDescription;

            // Vector3.zero means the base positions are not yet recorded; later calls reset to
            // them first, so item offsets never add up across calls.
            if (initTitleTextV3 == Vector3.zero)
            {
                initTitleTextV3 = TitleText.transform.localPosition;
                initContentTextV3 = ContentText.transform.localPosition;
                initItemPic = ItemPic.transform.localPosition;
            }
            else
            {
                TitleText.transform.localPosition = initTitleTextV3;
                ContentText.transform.localPosition = initContentTextV3;
                ItemPic.transform.localPosition = initItemPic;
            }

            // Offsets apply only in the vertical layout.
            if (TranslationManager.Instance.Layout == TranslationManager.LayoutType.vertical)
            {
                TitleText.transform.localPosition += item.DescriptionOffset;
                ContentText.transform.localPosition += item.DescriptionOffset;
                ItemPic.transform.localPosition += item.PicOffset;
            }

        ItemPic.sprite = item.BigPic;
        TitleText.Text = item.DisplayName;

        var content = "";
        // Horizontal text goes through AutoFormat with 40; vertical text is used as written.
        if (TranslationManager.Instance.Layout == TranslationManager.LayoutType.horizontal)
        {
            content = TranslationManager.AutoFormat(item.Description, 40);
        }
        else
        {
            content = item.Description;
        }
        ContentText.Text = content;

        if (ItemPic.sprite != null)
        {
            // Texture width plus height, halved with integer division and divided by
            // pixelsPerUnit, gives the sprite's mean side in units: 200x100 at 100 ppu gives 1.5,
            // so picSize 3 and PicScaler 1 give scale 2.
            float scale = picSize / ((ItemPic.sprite.texture.width + ItemPic.sprite.texture.height) / 2 / (ItemPic.sprite.pixelsPerUnit)) * item.PicScaler;
            ItemPic.transform.localScale = new Vector3(scale, scale, scale);
        }
        
        Background.color = new Color(1, 1, 1, 0);
        ItemPic.color = new Color(1, 1, 1, 0);
        // Keeps each text's RGB and zeroes only alpha, so the tweens below fade it in its own
        // color.
        TitleText.textMesh.color = new Color(TitleText.textMesh.color.r, TitleText.textMesh.color.g, TitleText.textMesh.color.b, 0);
        ContentText.textMesh.color = new Color(ContentText.textMesh.color.r, ContentText.textMesh.color.g, ContentText.textMesh.color.b, 0);

        ByCode = true;

        Background.gameObject.SetActive(true);
        ItemPic.gameObject.SetActive(true);
        TitleText.gameObject.SetActive(true);
        ContentText.gameObject.SetActive(true);
        

        DOTween.To(() => TitleText.textMesh.color, x => TitleText.textMesh.color = x, new Color(TitleText.textMesh.color.r, TitleText.textMesh.color.g, TitleText.textMesh.color.b, 1), FadingTime);
        DOTween.To(() => ContentText.textMesh.color, x => ContentText.textMesh.color = x, new Color(ContentText.textMesh.color.r, ContentText.textMesh.color.g, ContentText.textMesh.color.b, 1), FadingTime);
        Background.DOFade(1.0f, FadingTime);
        // Only the picture's tween carries the completion step; all four tweens share FadingTime.
        ItemPic.DOFade(1.0f, FadingTime).OnComplete(() =>
        {
            GameCore.instance.touchController.WaitForInput(() =>
            {
                CloseDescription();
            });
        });

        
	}

	public void CloseDescription()
	{

        DOTween.To(() => TitleText.textMesh.color, x => TitleText.textMesh.color = x, new Color(TitleText.textMesh.color.r, TitleText.textMesh.color.g, TitleText.textMesh.color.b, 0), FadingTime);
        DOTween.To(() => ContentText.textMesh.color, x => ContentText.textMesh.color = x, new Color(ContentText.textMesh.color.r, ContentText.textMesh.color.g, ContentText.textMesh.color.b, 0), FadingTime);
        Background.DOFade(0f, FadingTime);
        ItemPic.DOFade(0f, FadingTime).OnComplete(() =>
        {
            Background.gameObject.SetActive(false);
            ItemPic.gameObject.SetActive(false);
            TitleText.gameObject.SetActive(false);
            ContentText.gameObject.SetActive(false);

            // Restores the state saved at the start of ShowDescription, before the callback runs.
            GameStateManager.CurrentState = previousState;

            if (_callback != null)
            {
                _callback();

            }
        });
    }
}
