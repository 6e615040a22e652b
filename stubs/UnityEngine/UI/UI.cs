// Stand-in for UnityEngine.UI (Graphic, MaskableGraphic, Image, RawImage, Text, Selectable, Button) and UnityEngine's CanvasGroup: colours, sprites, texts and alpha are kept as values; a Button clicked by a pointer event invokes onClick.
using System;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine
{
    public class CanvasGroup : Behaviour
    {
        public float alpha = 1f;
        public bool interactable = true;
        public bool blocksRaycasts = true;
    }
}

namespace UnityEngine.UI
{
    public abstract class Graphic : UIBehaviour
    {
        Material graphicMaterial;

        [SerializeField] protected Color m_Color = new Color(1f, 1f, 1f, 1f);

        public virtual Color color
        {
            get { return m_Color; }
            set { m_Color = value; }
        }

        public virtual Material material
        {
            get
            {
                if (graphicMaterial == null)
                {
                    graphicMaterial = new Material(Shader.Find("UI/Default"));
                }
                return graphicMaterial;
            }
            set { graphicMaterial = value; }
        }

        public RectTransform rectTransform { get { return transform as RectTransform; } }
    }

    public abstract class MaskableGraphic : Graphic
    {
    }

    public class Image : MaskableGraphic
    {
        public enum Type
        {
            Simple,
            Sliced,
            Tiled,
            Filled
        }

        public Sprite sprite;
        public Type type;
        public float fillAmount = 1f;
    }

    public class RawImage : MaskableGraphic
    {
        public Texture texture;
    }

    public class Text : MaskableGraphic
    {
        // The host listens here to report text as it is shown.
        public static event Action<Text> TextChanged;

        [SerializeField] protected string m_Text = "";

        public Font font;
        public int fontSize = 14;
        public TextAnchor alignment = TextAnchor.UpperLeft;

        public virtual string text
        {
            get { return m_Text; }
            set
            {
                m_Text = value ?? "";
                if (TextChanged != null)
                {
                    TextChanged(this);
                }
            }
        }
    }

    public class Selectable : UIBehaviour
    {
        public bool interactable = true;

        // As the engine does, a selectable is usable only when it and every CanvasGroup above it allow it.
        public bool IsInteractable()
        {
            if (!interactable)
            {
                return false;
            }
            for (Transform t = transform; t != null; t = t.parent)
            {
                CanvasGroup g = t.GetComponent<CanvasGroup>();
                if (g != null && g.enabled && !g.interactable)
                {
                    return false;
                }
            }
            return true;
        }
    }

    public class Button : Selectable, IPointerClickHandler
    {
        [Serializable]
        public class ButtonClickedEvent : UnityEvent
        {
        }

        public ButtonClickedEvent onClick = new ButtonClickedEvent();

        public virtual void OnPointerClick(PointerEventData eventData)
        {
            // A null event counts as a left click here, whereas Unity's Button reads
            // eventData.button directly and fails on null.
            if (eventData != null && eventData.button != PointerEventData.InputButton.Left)
            {
                return;
            }
            if (IsActive() && IsInteractable())
            {
                onClick.Invoke();
            }
        }
    }
}
