/*
 * Shows a timed pop-up when the player picks up a note or an item. A translated heading, the
 * pickup's display name and its large picture fade in together, stay for showTime, then fade out.
 * Both Show overloads run the same sequence and differ only in the parameter type and the heading
 * key. While the pop-up is up, the global game state is ItemNotify. When the last tween completes,
 * it hides the background, puts back the state saved at call time and then runs the optional
 * callback.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class ItemNotification : MonoBehaviour
{
    public LiHeuiTextController PreText;
    public LiHeuiTextController ItemText;
    public SpriteRenderer background;
    public SpriteRenderer item;

    /// <summary>
    /// Seconds for each fade. A full pop-up is fadeTime in, showTime held and fadeTime out: with
    /// fadeTime 0.5 and showTime 2, the fade-out starts at 2.5 s and the callback fires at 3 s.
    /// </summary>
    public float fadeTime;
    public float showTime;

    /// <summary>
    /// Set to true by Show and read by Start.
    /// </summary>
    public bool byCode;

    /// <summary>
    /// Target size in world units for the average of the picture's width and height; see the scale
    /// calculation in Show.
    /// </summary>
    public float picSize;

    /// <summary>
    /// Show neither reads nor writes this field; it keeps the earlier state in a local variable of
    /// the same name.
    /// </summary>
    public GameStateManager.GameState preState = GameStateManager.GameState.Playing;

    // Start is called before the first frame update
    public void Start()
    {
        // If Show has run before Start, this check leaves the pop-up active, so it does not
        // disappear on its first frame.
        if (!byCode)
        {
            gameObject.SetActive(false);
        }
    }

    public void Show(NotePageInterface newitem, Action itemDone = null)
    {
        GameCore.instance.GameAudio.playItemDiscovery(fadeTime);

        byCode = true;
        background.gameObject.SetActive(true);
        // All four visuals are set to alpha 0 with their RGB kept, so the fade-ins start from
        // fully transparent whatever alpha was left before.
        PreText.textMesh.color = new Color(PreText.textMesh.color.r,
            PreText.textMesh.color.g,
            PreText.textMesh.color.b,
            0);
        PreText.Text = TranslationManager.Instance.Translate("#System_Get_Note");
        ItemText.textMesh.color = new Color(ItemText.textMesh.color.r,
            ItemText.textMesh.color.g,
            ItemText.textMesh.color.b,
            0);
        background.color = new Color(background.color.r,
            background.color.g,
            background.color.b,
            0);
        item.color = new Color(item.color.r,
            item.color.g,
            item.color.b,
            0);
        ItemText.Text = newitem.DisplayName;
        item.sprite = newitem.BigPic;
        item.transform.localEulerAngles = new Vector3(0, 0, newitem.rotation);
        // With no big picture, the previous scale is left as it was.
        if (item.sprite != null)
        {
            // The texture width and height are ints, so their sum is halved with integer division
            // before dividing by pixels per unit. For a 200x100 texture at 100 ppu: 300/2 = 150,
            // and 150/100 = 1.5 world units. A picSize of 3 then gives a scaler of 2 before
            // NotificationScaler is applied.
            float scaler = picSize / ((item.sprite.texture.width + item.sprite.texture.height) / 2 / item.sprite.pixelsPerUnit);
            scaler *= newitem.NotificationScaler;
            item.transform.localScale = new Vector3(scaler, scaler, scaler);
        }
        // The closure below captures this local, so each call restores the state that was current
        // when it started.
        GameStateManager.GameState preState = GameStateManager.CurrentState;
        GameStateManager.CurrentState = GameStateManager.GameState.ItemNotify;
        // End colours are built now, from the RGB just written with alpha 0, so only alpha changes
        // during each tween.
        DOTween.To(() => PreText.textMesh.color,
            x => PreText.textMesh.color = x,
            new Color(PreText.textMesh.color.r,
                PreText.textMesh.color.g,
                PreText.textMesh.color.b,
                1),
            fadeTime);
        DOTween.To(() => ItemText.textMesh.color,
            x => ItemText.textMesh.color = x,
            new Color(ItemText.textMesh.color.r,
                ItemText.textMesh.color.g,
                ItemText.textMesh.color.b,
                1),
            fadeTime);
        background.DOFade(1, fadeTime);
        item.DOFade(1, fadeTime);
        // The fade-outs are queued right away but delayed by fadeTime + showTime, which is the
        // fade-in plus the hold.
        DOTween.To(() => PreText.textMesh.color,
            x => PreText.textMesh.color = x,
            new Color(PreText.textMesh.color.r,
                PreText.textMesh.color.g,
                PreText.textMesh.color.b,
                0),
            fadeTime)
            .SetDelay(fadeTime + showTime);
        DOTween.To(() => ItemText.textMesh.color,
            x => ItemText.textMesh.color = x,
            new Color(ItemText.textMesh.color.r,
                ItemText.textMesh.color.g,
                ItemText.textMesh.color.b,
                0),
            fadeTime)
            .SetDelay(fadeTime + showTime);
        background.DOFade(0, fadeTime)
            .SetDelay(fadeTime + showTime);
        // Only this tween carries the completion. It has the same delay and length as the other
        // fade-outs, so it ends together with them.
        item.DOFade(0, fadeTime)
            .SetDelay(fadeTime + showTime)
            .OnComplete(()=> {
                background.gameObject.SetActive(false);

                GameStateManager.CurrentState = preState;

                // The callback runs after the state is restored, so itemDone sees the game back in
                // its earlier state.
                if (itemDone != null)
                {
                    itemDone();
                }
            });
    }

    /// <summary>
    /// Same sequence as the note overload, but the heading uses the #System_Get_Item key.
    /// </summary>
    public void Show(ItemInterface newitem, Action itemDone = null)
    {
        GameCore.instance.GameAudio.playItemDiscovery(fadeTime);
        byCode = true;
        background.gameObject.SetActive(true);
        PreText.textMesh.color = new Color(PreText.textMesh.color.r,
            PreText.textMesh.color.g,
            PreText.textMesh.color.b,
            0);
        PreText.Text = TranslationManager.Instance.Translate("#System_Get_Item");
        ItemText.textMesh.color = new Color(ItemText.textMesh.color.r,
            ItemText.textMesh.color.g,
            ItemText.textMesh.color.b,
            0);
        background.color = new Color(background.color.r,
            background.color.g,
            background.color.b,
            0);
        item.color = new Color(item.color.r,
            item.color.g,
            item.color.b,
            0);
        ItemText.Text = newitem.DisplayName;
        item.sprite = newitem.BigPic;
        item.transform.localEulerAngles = new Vector3(0, 0, newitem.rotation);
        if (item.sprite != null)
        {
            float scaler = picSize / ((item.sprite.texture.width + item.sprite.texture.height) / 2 / item.sprite.pixelsPerUnit);
            scaler *= newitem.NotificationScaler;
            item.transform.localScale = new Vector3(scaler, scaler, scaler);
        }
        GameStateManager.GameState preState = GameStateManager.CurrentState;
        GameStateManager.CurrentState = GameStateManager.GameState.ItemNotify;
        DOTween.To(() => PreText.textMesh.color,
            x => PreText.textMesh.color = x,
            new Color(PreText.textMesh.color.r,
                PreText.textMesh.color.g,
                PreText.textMesh.color.b,
                1),
            fadeTime);
        DOTween.To(() => ItemText.textMesh.color,
            x => ItemText.textMesh.color = x,
            new Color(ItemText.textMesh.color.r,
                ItemText.textMesh.color.g,
                ItemText.textMesh.color.b,
                1),
            fadeTime);
        background.DOFade(1, fadeTime);
        item.DOFade(1, fadeTime);
        DOTween.To(() => PreText.textMesh.color,
            x => PreText.textMesh.color = x,
            new Color(PreText.textMesh.color.r,
                PreText.textMesh.color.g,
                PreText.textMesh.color.b,
                0),
            fadeTime)
            .SetDelay(fadeTime + showTime);
        DOTween.To(() => ItemText.textMesh.color,
            x => ItemText.textMesh.color = x,
            new Color(ItemText.textMesh.color.r,
                ItemText.textMesh.color.g,
                ItemText.textMesh.color.b,
                0),
            fadeTime)
            .SetDelay(fadeTime + showTime);
        background.DOFade(0, fadeTime)
            .SetDelay(fadeTime + showTime);
        item.DOFade(0, fadeTime)
            .SetDelay(fadeTime + showTime)
            .OnComplete(()=> {
                background.gameObject.SetActive(false);

                GameStateManager.CurrentState = preState;

                if (itemDone != null)
                {
                    itemDone();
                }
            });
    }
}
