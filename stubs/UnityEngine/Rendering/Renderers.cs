// Stand-in for UnityEngine's renderers (Renderer, SpriteRenderer, MeshRenderer, SkinnedMeshRenderer, TextMesh, ParticleSystem): they keep sprite, colour, text, material and sorting as values and give world bounds.
using System;

namespace UnityEngine
{
    public enum TextAnchor
    {
        UpperLeft,
        UpperCenter,
        UpperRight,
        MiddleLeft,
        MiddleCenter,
        MiddleRight,
        LowerLeft,
        LowerCenter,
        LowerRight
    }

    public class Renderer : Component
    {
        Material[] shared = new Material[1];
        [NonSerialized] bool instanced;

        public bool enabled = true;
        public string sortingLayerName = "Default";
        public int sortingOrder;

        public Material sharedMaterial
        {
            get { return shared.Length > 0 ? shared[0] : null; }
            set
            {
                if (shared.Length == 0)
                {
                    shared = new Material[1];
                }
                shared[0] = value;
                instanced = false;
            }
        }

        // As in the engine, reading material gives this renderer its own copy of the shared one.
        public Material material
        {
            get
            {
                Instance();
                return sharedMaterial;
            }
            set
            {
                sharedMaterial = value;
                instanced = true;
            }
        }

        void Instance()
        {
            if (instanced)
            {
                return;
            }
            if (shared.Length == 0)
            {
                shared = new Material[1];
            }
            for (int i = 0; i < shared.Length; i++)
            {
                shared[i] = shared[i] != null ? new Material(shared[i]) : new Material(Shader.Find("Sprites/Default"));
                shared[i].name = shared[i].name + " (Instance)";
            }
            instanced = true;
        }

        // The local-space box the renderer draws, before the transform.
        protected virtual Bounds LocalBounds()
        {
            return new Bounds(Vector3.zero, Vector3.zero);
        }

        public Bounds bounds
        {
            get
            {
                Bounds local = LocalBounds();
                Vector3 s = transform.lossyScale;
                Vector3 c = transform.position + Vector3.Scale(local.center, s);
                Vector3 size = Vector3.Scale(local.size, new Vector3(Math.Abs(s.x), Math.Abs(s.y), Math.Abs(s.z)));
                return new Bounds(c, size);
            }
        }
    }

    public class SpriteRenderer : Renderer
    {
        public Sprite sprite;
        public Color color = new Color(1f, 1f, 1f, 1f);
        public bool flipX;
        public bool flipY;

        protected override Bounds LocalBounds()
        {
            if (sprite == null)
            {
                return base.LocalBounds();
            }
            Bounds b = sprite.bounds;
            Vector3 c = b.center;
            if (flipX)
            {
                c.x = -c.x;
            }
            if (flipY)
            {
                c.y = -c.y;
            }
            return new Bounds(c, b.size);
        }
    }

    public class MeshRenderer : Renderer
    {
        // A renderer beside a TextMesh draws the text: its box is the text's.
        protected override Bounds LocalBounds()
        {
            TextMesh text = GetComponent<TextMesh>();
            return text != null ? text.LocalBounds() : base.LocalBounds();
        }
    }

    public class SkinnedMeshRenderer : Renderer
    {
    }

    [RequireComponent(typeof(MeshRenderer))]
    public class TextMesh : Component
    {
        // The host listens here to report text as it is shown: a text set again unchanged shows nothing new.
        public static event Action<TextMesh> TextChanged;

        string _text = "";

        public Font font;
        public int fontSize;
        public float characterSize = 1f;
        public float lineSpacing = 1f;
        public TextAnchor anchor = TextAnchor.UpperLeft;
        public Color color = new Color(1f, 1f, 1f, 1f);

        public string text
        {
            get { return _text; }
            set
            {
                bool changed = _text != value;
                _text = value;
                if (changed && TextChanged != null)
                {
                    TextChanged(this);
                }
            }
        }

        // Text laid out as the engine does it in size: a line is a tenth of the font size times the
        // character size high, a character half a line wide; the anchor places the box.
        internal Bounds LocalBounds()
        {
            string[] lines = (_text ?? "").Replace("\r", "").Split('\n');
            int longest = 0;
            foreach (string l in lines)
            {
                longest = Math.Max(longest, l.Length);
            }
            float lineHeight = characterSize * (fontSize > 0 ? fontSize : font != null ? font.fontSize : 16) * 0.1f;
            Vector3 size = new Vector3(longest * lineHeight * 0.5f, lines.Length * lineHeight * lineSpacing, 0f);
            int a = (int)anchor;
            float cx = (a % 3 == 0 ? 0.5f : a % 3 == 1 ? 0f : -0.5f) * size.x;
            float cy = (a / 3 == 0 ? -0.5f : a / 3 == 1 ? 0f : 0.5f) * size.y;
            return new Bounds(new Vector3(cx, cy, 0f), size);
        }
    }

    public class ParticleSystem : Component
    {
    }
}
