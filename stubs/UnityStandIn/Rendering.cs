// Stand-in for UnityEngine rendering placeholders (renderers, materials, textures, cameras, meshes, text, gizmos, GUI): Unity cannot be had here.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Shader : Object
    {
        /// <summary>
        /// Always returns a new shader with the asked name, while Unity returns null when no shader
        /// of that name exists.
        /// </summary>
        public static Shader Find(string name) { return new Shader { name = name }; }
    }

    public class Material : Object
    {
        Dictionary<string, float> m_Floats = new Dictionary<string, float>();
        Dictionary<string, Color> m_Colors = new Dictionary<string, Color>();
        Dictionary<string, Texture> m_Textures = new Dictionary<string, Texture>();
        internal Renderer m_Owner;

        public Material(Shader shader) { this.shader = shader; }
        public Material(Material source) { CopyState(source); name = source.name; shader = source.shader; renderQueue = source.renderQueue; }

        // Called by Cloner after copying the fields: gives the copy its own property tables.
        internal void CopyState(Material from)
        {
            m_Floats = new Dictionary<string, float>(from.m_Floats);
            m_Colors = new Dictionary<string, Color>(from.m_Colors);
            m_Textures = new Dictionary<string, Texture>(from.m_Textures);
            m_Owner = null;
        }

        public Shader shader { get; set; }
        public int renderQueue { get; set; } = 2000;
        public Color color { get { return m_Colors.TryGetValue("_Color", out Color c) ? c : Color.white; } set { m_Colors["_Color"] = value; } }
        public Texture mainTexture { get { return GetTexture("_MainTex"); } set { SetTexture("_MainTex", value); } }

        public void SetFloat(string name, float value) { m_Floats[name] = value; }
        public float GetFloat(string name) { return m_Floats.TryGetValue(name, out float v) ? v : 0f; }
        public void SetColor(string name, Color value) { m_Colors[name] = value; }
        public void SetTexture(string name, Texture value) { m_Textures[name] = value; }
        public Texture GetTexture(string name) { return m_Textures.TryGetValue(name, out Texture t) ? t : null; }
    }

    public class Renderer : Component
    {
        Material[] m_Materials = new Material[0];

        public bool enabled { get; set; } = true;

        public Material sharedMaterial
        {
            get { return m_Materials.Length > 0 ? m_Materials[0] : null; }
            set { if (m_Materials.Length == 0) m_Materials = new Material[1]; m_Materials[0] = value; }
        }
        public Material[] sharedMaterials { get { return (Material[])m_Materials.Clone(); } set { m_Materials = value == null ? new Material[0] : (Material[])value.Clone(); } }

        // As Unity: the first read gives this renderer its own copy of the material, named "<name> (Instance)".
        public Material material
        {
            get { return Own(0); }
            set { sharedMaterial = value; }
        }
        public Material[] materials
        {
            get { for (int i = 0; i < m_Materials.Length; i++) Own(i); return (Material[])m_Materials.Clone(); }
            set { sharedMaterials = value; }
        }

        Material Own(int i)
        {
            if (i >= m_Materials.Length || m_Materials[i] == null) return null;
            if (!ReferenceEquals(m_Materials[i].m_Owner, this))
            {
                Material copy = new Material(m_Materials[i]) { name = m_Materials[i].name + " (Instance)" };
                copy.m_Owner = this;
                m_Materials[i] = copy;
            }
            return m_Materials[i];
        }

        internal override void CopyFrom(Component source, Func<object, object> remap)
        {
            Renderer s = (Renderer)source;
            enabled = s.enabled;
            m_Materials = (Material[])s.m_Materials.Clone();
        }
    }

    public class MeshRenderer : Renderer { }

    public class SkinnedMeshRenderer : Renderer { }

    public class MeshFilter : Component { }

    public class Mesh : Object
    {
        public Vector3[] vertices { get; set; } = new Vector3[0];
        public Vector2[] uv { get; set; } = new Vector2[0];
        public int[] triangles { get; set; } = new int[0];
        /// <summary>
        /// Empty body, so normals stay unset, while Unity computes them from the triangles.
        /// </summary>
        public void RecalculateNormals() { }
    }

    public class LineRenderer : Renderer
    {
        Vector3[] m_Positions = { Vector3.zero, new Vector3(0, 0, 1) };

        public Vector3 GetPosition(int index) { return m_Positions[index]; }
        public void SetPositions(Vector3[] positions) { Array.Copy(positions, m_Positions, Math.Min(positions.Length, m_Positions.Length)); }

        internal override void CopyFrom(Component source, Func<object, object> remap)
        {
            base.CopyFrom(source, remap);
            LineRenderer s = (LineRenderer)source;
            m_Positions = (Vector3[])s.m_Positions.Clone();
        }
    }

    public enum RenderTextureFormat { ARGB32 = 0 }

    public class Texture : Object
    {
        public virtual int width { get; set; }
        public virtual int height { get; set; }
        public int anisoLevel { get; set; } = 1;
    }

    public class Texture2D : Texture
    {
        Color[] m_Pixels;
        int m_Width, m_Height;

        public Texture2D(int width, int height) { Resize(width, height); }

        public override int width { get { return m_Width; } set { } }
        public override int height { get { return m_Height; } set { } }

        void Resize(int w, int h)
        {
            m_Width = w;
            m_Height = h;
            m_Pixels = new Color[w * h];
        }

        void Check(int x, int y, int w, int h)
        {
            if (x < 0 || y < 0 || w < 0 || h < 0 || x + w > m_Width || y + h > m_Height)
                throw new ArgumentException("Texture rectangle is out of bounds (" + x + "+" + w + " > " + m_Width + " or " + y + "+" + h + " > " + m_Height + ")");
        }

        public Color[] GetPixels() { return (Color[])m_Pixels.Clone(); }
        public Color[] GetPixels(int x, int y, int blockWidth, int blockHeight)
        {
            Check(x, y, blockWidth, blockHeight);
            Color[] block = new Color[blockWidth * blockHeight];
            for (int j = 0; j < blockHeight; j++) Array.Copy(m_Pixels, (y + j) * m_Width + x, block, j * blockWidth, blockWidth);
            return block;
        }
        public void SetPixels(Color[] colors) { SetPixels(0, 0, m_Width, m_Height, colors); }
        public void SetPixels(int x, int y, int blockWidth, int blockHeight, Color[] colors)
        {
            Check(x, y, blockWidth, blockHeight);
            if (colors.Length < blockWidth * blockHeight) throw new ArgumentException("Array size must be at least width*height");
            for (int j = 0; j < blockHeight; j++) Array.Copy(colors, j * blockWidth, m_Pixels, (y + j) * m_Width + x, blockWidth);
        }
        /// <summary>
        /// Does nothing, while Unity uploads the set pixels to the GPU.
        /// </summary>
        public void Apply() { }

        // Reads the size from a PNG's IHDR chunk; the pixels are not decoded.
        public bool LoadImage(byte[] data)
        {
            byte[] signature = { 137, 80, 78, 71, 13, 10, 26, 10 };
            // Only the PNG signature is accepted, so JPG data returns false here, while Unity also
            // loads JPG.
            if (data == null || data.Length < 24 || !data.Take(8).SequenceEqual(signature)) return false;
            int w = (data[16] << 24) | (data[17] << 16) | (data[18] << 8) | data[19];
            int h = (data[20] << 24) | (data[21] << 16) | (data[22] << 8) | data[23];
            if (w <= 0 || h <= 0) return false;
            Resize(w, h);
            return true;
        }
    }

    public class RenderTexture : Texture
    {
        /// <summary>
        /// Depth is dropped, and the second constructor also drops the format, while Unity keeps
        /// both on the texture.
        /// </summary>
        public RenderTexture(int width, int height, int depth) { this.width = width; this.height = height; }
        public RenderTexture(int width, int height, int depth, RenderTextureFormat format) : this(width, height, depth) { }
    }

    public class Camera : Behaviour
    {
        public RenderTexture targetTexture { get; set; }
        public float fieldOfView { get; set; } = 60f;

        public static Camera main
        {
            get
            {
                // When no enabled camera has the MainCamera tag, this falls back to the first
                // camera found, while Unity returns null.
                Camera[] all = FindObjectsOfType<Camera>();
                return all.FirstOrDefault(c => c.enabled && c.CompareTag("MainCamera")) ?? all.FirstOrDefault();
            }
        }

        // A plain pinhole projection onto the target texture, else the screen; z is the depth in front of the camera.
        public Vector3 WorldToScreenPoint(Vector3 position)
        {
            float w = targetTexture != null ? targetTexture.width : Screen.width;
            float h = targetTexture != null ? targetTexture.height : Screen.height;
            Vector3 p = Quaternion.Inverse(transform.rotation) * (position - transform.position);
            float f = h / 2f / Mathf.Tan(fieldOfView * Mathf.Deg2Rad / 2f);
            float z = Mathf.Abs(p.z) < 1e-6f ? 1e-6f : p.z;
            return new Vector3(w / 2f + p.x / z * f, h / 2f + p.y / z * f, p.z);
        }

        internal override void CopyFrom(Component source, Func<object, object> remap)
        {
            Camera s = (Camera)source;
            targetTexture = s.targetTexture;
            fieldOfView = s.fieldOfView;
        }
    }

    public class Font : Object
    {
        public Material material { get; set; }
    }

    public enum TextAnchor { MiddleLeft = 3, MiddleCenter = 4 }

    [RequireComponent(typeof(MeshRenderer))]
    public class TextMesh : Component
    {
        public string text { get; set; } = "";
        public Color color { get; set; } = Color.white;
        public Font font { get; set; }
        public int fontSize { get; set; }
        public TextAnchor anchor { get; set; }

        internal override void CopyFrom(Component source, Func<object, object> remap)
        {
            TextMesh s = (TextMesh)source;
            text = s.text;
            color = s.color;
            font = s.font;
            fontSize = s.fontSize;
            anchor = s.anchor;
        }
    }

    // Draws nothing; counts the calls so the host can see that gizmos ran.
    public static class Gizmos
    {
        public static int Draw_Calls;
        public static Color color { get; set; } = Color.white;
        public static void DrawLine(Vector3 from, Vector3 to) { Draw_Calls++; }
        public static void DrawSphere(Vector3 center, float radius) { Draw_Calls++; }
        public static void DrawCube(Vector3 center, Vector3 size) { Draw_Calls++; }
    }

    public class GUIStyle
    {
        public TextAnchor alignment { get; set; }
    }

    public class GUISkin : Object
    {
        public GUIStyle label { get; set; } = new GUIStyle();
    }

    // Draws nothing; keeps the last label's text for the host.
    public static class GUI
    {
        public static string Last_Label;
        public static Color color { get; set; } = Color.white;
        public static GUISkin skin { get; set; } = new GUISkin();
        public static void Label(Rect position, string text) { Last_Label = text; }
    }
}
