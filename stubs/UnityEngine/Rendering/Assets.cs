// Stand-in for UnityEngine's rendering assets (Shader, Material, Texture, Texture2D, RenderTexture, MovieTexture, Sprite, Font): their properties are held as values, nothing is drawn.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Shader : Object
    {
        static readonly Dictionary<string, Shader> loaded = new Dictionary<string, Shader>();

        // Shaders are render-only data: one per name, made on first request.
        public static Shader Find(string name)
        {
            Shader s;
            // An unknown name makes a new shader here, so Find never returns null; Unity returns
            // null for a shader it cannot find.
            if (!loaded.TryGetValue(name, out s))
            {
                s = new Shader();
                s.name = name;
                loaded[name] = s;
            }
            return s;
        }
    }

    public class Material : Object
    {
        readonly Dictionary<string, float> floats = new Dictionary<string, float>();
        readonly Dictionary<string, Color> colors = new Dictionary<string, Color>();
        readonly Dictionary<string, Vector4> vectors = new Dictionary<string, Vector4>();
        readonly Dictionary<string, Texture> textures = new Dictionary<string, Texture>();
        readonly Dictionary<string, Vector2> offsets = new Dictionary<string, Vector2>();

        public Shader shader;

        internal Material() : this((Shader)null)
        {
        }

        public Material(Shader shader)
        {
            this.shader = shader;
            name = shader != null ? shader.name : "";
        }

        public Material(Material source)
        {
            shader = source.shader;
            name = source.name;
            foreach (KeyValuePair<string, float> p in source.floats) floats[p.Key] = p.Value;
            foreach (KeyValuePair<string, Color> p in source.colors) colors[p.Key] = p.Value;
            foreach (KeyValuePair<string, Vector4> p in source.vectors) vectors[p.Key] = p.Value;
            foreach (KeyValuePair<string, Texture> p in source.textures) textures[p.Key] = p.Value;
            foreach (KeyValuePair<string, Vector2> p in source.offsets) offsets[p.Key] = p.Value;
        }

        public Color color
        {
            get { return GetColor("_Color"); }
            set { SetColor("_Color", value); }
        }

        public Texture mainTexture
        {
            get { return GetTexture("_MainTex"); }
            set { SetTexture("_MainTex", value); }
        }

        public void SetFloat(string name, float value) { floats[name] = value; }

        public float GetFloat(string name)
        {
            float v;
            floats.TryGetValue(name, out v);
            return v;
        }

        public void SetColor(string name, Color value) { colors[name] = value; }

        public Color GetColor(string name)
        {
            Color c;
            return colors.TryGetValue(name, out c) ? c : new Color(1f, 1f, 1f, 1f);
        }

        public void SetVector(string name, Vector4 value) { vectors[name] = value; }

        public Vector4 GetVector(string name)
        {
            Vector4 v;
            vectors.TryGetValue(name, out v);
            return v;
        }

        public void SetTexture(string name, Texture value) { textures[name] = value; }

        public Texture GetTexture(string name)
        {
            Texture t;
            textures.TryGetValue(name, out t);
            return t;
        }

        public void SetTextureOffset(string name, Vector2 value) { offsets[name] = value; }

        public Vector2 GetTextureOffset(string name)
        {
            Vector2 v;
            offsets.TryGetValue(name, out v);
            return v;
        }
    }

    public class Texture : Object
    {
        public virtual int width { get; set; }
        public virtual int height { get; set; }
    }

    public class Texture2D : Texture
    {
        internal Texture2D() : this(100, 100)
        {
        }

        public Texture2D(int width, int height)
        {
            this.width = width;
            this.height = height;
        }

    }

    public class RenderTexture : Texture
    {
        public int depth;

        internal RenderTexture() : this(Screen.width, Screen.height, 24)
        {
        }

        public RenderTexture(int width, int height, int depth)
        {
            this.width = width;
            this.height = height;
            this.depth = depth;
        }

    }

    public class MovieTexture : Texture
    {
        [NonSerialized] float startTime;
        [NonSerialized] float pausedAt = -1f;
        [NonSerialized] bool playing;

        /// <summary>
        /// Settable here, with a default of one second; Unity's MovieTexture.duration is read-only
        /// and comes from the movie.
        /// </summary>
        public float duration { get; set; } = 1f;
        public bool loop;

        // A movie "plays" on game time for its duration.
        public bool isPlaying
        {
            get
            {
                if (!playing || pausedAt >= 0f)
                {
                    return false;
                }
                return loop || Time.time < startTime + duration;
            }
        }

        public void Play()
        {
            if (pausedAt >= 0f)
            {
                startTime = Time.time - pausedAt;
                pausedAt = -1f;
            }
            else if (!isPlaying)
            {
                startTime = Time.time;
            }
            playing = true;
        }

        public void Pause()
        {
            if (isPlaying)
            {
                pausedAt = Time.time - startTime;
            }
        }

        public void Stop()
        {
            playing = false;
            pausedAt = -1f;
        }
    }

    public class Sprite : Object
    {
        public Texture2D texture;
        public Rect rect;
        public Vector2 pivot;
        public float pixelsPerUnit = 100f;

        // A blank sprite: a 100 x 100 pixel texture, pivot at its centre, one unit wide.
        public Sprite()
        {
            // Unity's Sprite has no public constructor; there, sprites come only from
            // Sprite.Create.
            texture = new Texture2D(100, 100);
            rect = new Rect(0f, 0f, 100f, 100f);
            pivot = new Vector2(50f, 50f);
        }

        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot, float pixelsPerUnit = 100f)
        {
            Sprite s = new Sprite();
            s.texture = texture;
            s.rect = rect;
            s.pivot = new Vector2(pivot.x * rect.width, pivot.y * rect.height);
            s.pixelsPerUnit = pixelsPerUnit;
            return s;
        }

        public Bounds bounds
        {
            get
            {
                Vector3 size = new Vector3(rect.width / pixelsPerUnit, rect.height / pixelsPerUnit, 0.2f);
                Vector3 center = new Vector3((rect.width / 2f - pivot.x) / pixelsPerUnit, (rect.height / 2f - pivot.y) / pixelsPerUnit, 0f);
                return new Bounds(center, size);
            }
        }
    }

    public enum FontStyle
    {
        Normal,
        Bold,
        Italic,
        BoldAndItalic
    }

    public class Font : Object
    {
        Material fontMaterial;
        public int fontSize = 16;

        public Material material
        {
            get
            {
                if (fontMaterial == null)
                {
                    fontMaterial = new Material(Shader.Find("GUI/Text Shader"));
                    fontMaterial.name = "Font Material";
                }
                return fontMaterial;
            }
            set { fontMaterial = value; }
        }
    }
}
