// Stand-in for Unity's asset types: ScriptableObject, and art that stays blank here (Sprite, textures, audio clips,
// materials, meshes, fonts); a blank texture reads as white.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public class ScriptableObject : Object
    {
        public static ScriptableObject CreateInstance(Type type)
        {
            var so = (ScriptableObject)Activator.CreateInstance(type, true);
            so.name = "";
            EngineLoop.Message(so, "Awake", new object[0]);
            EngineLoop.Message(so, "OnEnable", new object[0]);
            return so;
        }

        public static T CreateInstance<T>() where T : ScriptableObject { return (T)CreateInstance(typeof(T)); }
    }

    public class Texture : Object
    {
        public virtual int width { get; set; } = 8;
        public virtual int height { get; set; } = 8;
        public FilterMode filterMode { get; set; }
        public TextureWrapMode wrapMode { get; set; }
    }

    public enum FilterMode { Point, Bilinear, Trilinear }
    public enum TextureWrapMode { Repeat, Clamp }
    public enum TextureFormat { RGBA32 = 4, ARGB32 = 5, RGB24 = 3 }

    public class Texture2D : Texture
    {
        Color[] pixels;
        public Texture2D() { }
        public Texture2D(int width, int height) { this.width = width; this.height = height; }
        public Texture2D(int width, int height, TextureFormat format, bool mipChain) : this(width, height) { }

        public Color GetPixel(int x, int y)
        {
            if (pixels == null) return Color.white;
            // Out-of-range coordinates are always clamped here, whatever wrapMode is, unlike
            // Unity, which repeats them when wrapMode is Repeat.
            x = Mathf.Clamp(x, 0, width - 1); y = Mathf.Clamp(y, 0, height - 1);
            return pixels[y * width + x];
        }

        public void SetPixel(int x, int y, Color color)
        {
            if (pixels == null) { pixels = new Color[width * height]; for (var i = 0; i < pixels.Length; i++) pixels[i] = Color.white; }
            pixels[y * width + x] = color;
        }

        public void Apply() { }
    }

    public class RenderTexture : Texture { }

    public class Sprite : Object
    {
        public Texture2D texture { get; set; } = new Texture2D();
        public Rect rect { get { return new Rect(0, 0, texture.width, texture.height); } }
        public Vector2 pivot { get; set; }
        /// <summary>
        /// The rect argument is ignored in this stub, so the sprite's rect always spans the whole
        /// texture, unlike Unity, which keeps the given rect.
        /// </summary>
        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot) { return new Sprite { texture = texture, pivot = pivot }; }
    }

    public class AudioClip : Object
    {
        public float length { get; set; } = 1f;
    }

    public class Shader : Object
    {
        /// <summary>
        /// A shader is returned for any name in this stub, unlike Unity, which returns null when no
        /// shader has that name.
        /// </summary>
        public static Shader Find(string name) { return new Shader { name = name }; }
    }

    public class Material : Object
    {
        readonly Dictionary<string, object> properties = new Dictionary<string, object>();
        public Material() { }
        /// <summary>
        /// Only color and mainTexture are copied in this stub, unlike Unity, which copies the
        /// source's shader and all its properties.
        /// </summary>
        public Material(Material source) { if (source != null) { color = source.color; mainTexture = source.mainTexture; } }
        public Material(Shader shader) { this.shader = shader; }
        public Shader shader { get; set; }
        public Color color { get; set; } = Color.white;
        public Texture mainTexture { get; set; }
        public Texture GetTexture(string name) { return name == "_MainTex" ? mainTexture ?? (mainTexture = new Texture2D()) : properties.TryGetValue(name, out var v) ? v as Texture : null; }
        public void SetTexture(string name, Texture value) { if (name == "_MainTex") mainTexture = value; else properties[name] = value; }
        public Color GetColor(string name) { return name == "_Color" ? color : properties.TryGetValue(name, out var v) ? (Color)v : Color.white; }
        public void SetColor(string name, Color value) { if (name == "_Color") color = value; else properties[name] = value; }
        public float GetFloat(string name) { return properties.TryGetValue(name, out var v) ? (float)v : 0f; }
        public void SetFloat(string name, float value) { properties[name] = value; }
    }

    public class Font : Object { }

    public class TextAsset : Object
    {
        public TextAsset() { }
        public TextAsset(string text) { this.text = text; }
        public string text { get; internal set; } = "";
    }
}
