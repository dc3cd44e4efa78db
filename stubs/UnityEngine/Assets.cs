// Stand-in for UnityEngine's asset types: Texture2D, Sprite, Material, Shader, Font, TextAsset, AudioClip (placeholders).
using System.Text;

namespace UnityEngine
{
    public class Texture : Object
    {
        public virtual int width { get; set; }
        public virtual int height { get; set; }
    }

    public class Texture2D : Texture
    {
        internal byte[] m_data;
        public Texture2D(int width, int height) { this.width = width; this.height = height; }
        /// <summary>
        /// Stores the bytes undecoded, so width and height keep their constructed values; Unity
        /// decodes PNG or JPG data and resizes the texture to the image.
        /// </summary>
        public bool LoadImage(byte[] data) { m_data = data; return true; }
    }

    public sealed class Sprite : Object
    {
        public Texture2D texture { get; private set; }
        public Rect rect { get; private set; }
        public Vector2 pivot { get; private set; }
        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot)
            => new Sprite { texture = texture, rect = rect, pivot = pivot, name = texture?.name ?? "" };
    }

    public class Shader : Object { }

    public class Material : Object
    {
        public Shader shader { get; set; }
        public Material(Shader shader) { this.shader = shader; name = shader?.name ?? ""; }
        public Material(Material source) { shader = source.shader; name = source.name; }
        /// <summary>
        /// These setters discard their values; Unity stores them on the material.
        /// </summary>
        public void SetFloat(string name, float value) { }
        public void SetInt(string name, int value) { }
        public void SetColor(string name, Color value) { }
        public void SetTexture(string name, Texture value) { }
        public void SetTextureOffset(string name, Vector2 value) { }
        public void SetVector(string name, Vector4 value) { }
    }

    public class Font : Object
    {
    }

    public class TextAsset : Object
    {
        readonly byte[] m_bytes;
        internal TextAsset(byte[] bytes, string name) { m_bytes = bytes; this.name = name; }
        public byte[] bytes => m_bytes;
        public string text => Encoding.UTF8.GetString(m_bytes);
    }


    public sealed class AudioClip : Object
    {
        public float length { get; internal set; }
    }

}
