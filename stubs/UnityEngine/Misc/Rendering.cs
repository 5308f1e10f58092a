// Stand-in for Unity's renderers, materials, textures and meshes: they hold state only, nothing is drawn (engine not available here).
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;

namespace UnityEngine
{
    public class Material : Object
    {
        readonly Dictionary<string, Color> colors = new Dictionary<string, Color>();
        readonly Dictionary<string, Texture> textures = new Dictionary<string, Texture>();

        public Material() { }
        public Material(Material source)
        {
            name = source.name;
            foreach (var kv in source.colors) colors[kv.Key] = kv.Value;
            foreach (var kv in source.textures) textures[kv.Key] = kv.Value;
        }

        public Color color { get { return GetColor("_Color"); } set { SetColor("_Color", value); } }
        public Texture mainTexture { get { return GetTexture("_MainTex"); } set { SetTexture("_MainTex", value); } }
        public void SetColor(string name, Color value) { colors[name] = value; }
        public Color GetColor(string name) => colors.TryGetValue(name, out var c) ? c : (name == "_Color" ? Color.white : default(Color));
        public void SetTexture(string name, Texture value) { textures[name] = value; }
        public Texture GetTexture(string name) => textures.TryGetValue(name, out var t) ? t : null;
    }

    public class Renderer : Component
    {
        Material[] shared = { new Material { name = "Default-Material" } };
        int instancedFor; // instance id of the renderer that owns the copies (an Instantiate'd clone makes its own)

        public bool enabled { get; set; } = true;
        public Material sharedMaterial { get { return shared[0]; } }

        // like Unity: the first access gives this renderer its own copies of its shared materials
        public Material material { get { Instance(); return shared[0]; } set { shared = new[] { value }; instancedFor = 0; } } // an assigned material is copied again on the next get
        public Material[] materials { get { Instance(); return (Material[])shared.Clone(); } }

        void Instance()
        {
            if (instancedFor == GetInstanceID()) return;
            for (int i = 0; i < shared.Length; i++)
                if (shared[i] != null) shared[i] = new Material(shared[i]) { name = shared[i].name + " (Instance)" };
            instancedFor = GetInstanceID();
        }
    }

    public class MeshRenderer : Renderer { }

    public class LineRenderer : Renderer
    {
        Vector3[] points = { Vector3.zero, Vector3.forward };

        public int positionCount { get { return points.Length; } set { Array.Resize(ref points, Math.Max(0, value)); } }
        public Vector3 GetPosition(int index) => points[index];
        public void SetPositions(Vector3[] positions) { Array.Copy(positions, points, Math.Min(positions.Length, points.Length)); }
        /// <summary>
        /// Widths are not stored here, while Unity's SetWidth sets startWidth and endWidth.
        /// </summary>
        [Obsolete("Use startWidth, endWidth or widthCurve instead.")]
        public void SetWidth(float start, float end) { }
    }

    public class Mesh : Object
    {
        public Vector3[] vertices = new Vector3[0];
        /// <summary>
        /// No normals are computed here, while Unity builds them from the triangles.
        /// </summary>
        public void RecalculateNormals() { }
    }

    public class MeshFilter : Component
    {
        Mesh m;
        public Mesh mesh { get { return m ?? (m = new Mesh()); } set { m = value; } }
    }

    public class Sprite : Object { }

    public class Texture : Object
    {
        public int width { get; set; }
        public int height { get; set; }
    }

    public enum TextureFormat { RGB24 = 3 }

    public class Texture2D : Texture
    {
        public Texture2D(int width, int height) { this.width = width; this.height = height; }
        public Texture2D(int width, int height, TextureFormat format, bool mipmap) : this(width, height) { }

        /// <summary>
        /// Nothing is copied here, while Unity reads pixels from the active render target into the
        /// texture.
        /// </summary>
        public void ReadPixels(Rect source, int destX, int destY) { }
        /// <summary>
        /// Nothing is uploaded here, while Unity sends pixel changes to the GPU.
        /// </summary>
        public void Apply() { }

        // size from a PNG header; other data gives Unity's 8x8 "unreadable image" texture
        internal void LoadImageSize(byte[] data)
        {
            // JPEG data also gives 8x8 here, although Unity decodes JPEG as well as PNG; the PNG
            // size is the big-endian IHDR width and height in bytes 16 to 23.
            bool png = data != null && data.Length >= 24 && data[0] == 0x89 && data[1] == (byte)'P' && data[2] == (byte)'N' && data[3] == (byte)'G';
            width = png ? (data[16] << 24 | data[17] << 16 | data[18] << 8 | data[19]) : 8;
            height = png ? (data[20] << 24 | data[21] << 16 | data[22] << 8 | data[23]) : 8;
        }
    }

    public class RenderTexture : Texture
    {
        public static RenderTexture active { get; set; }
        public RenderTexture(int width, int height, int depth) { this.width = width; this.height = height; }
    }

    public class MovieTexture : Texture
    {
        public bool loop { get; set; }
        public bool isPlaying { get; private set; }
        public void Play() { isPlaying = true; }
    }

    public static class ImageConversion
    {
        // nothing is drawn here, so there are no pixels to encode
        public static byte[] EncodeToPNG(this Texture2D tex)
        {
            int w = Math.Max(1, tex.width), h = Math.Max(1, tex.height);
            var ms = new MemoryStream();
            ms.Write(new byte[] { 0x89, 0x50, 0x4E, 0x47, 0x0D, 0x0A, 0x1A, 0x0A }, 0, 8);
            var ihdr = new byte[13];
            Be(ihdr, 0, w); Be(ihdr, 4, h);
            ihdr[8] = 8; ihdr[9] = 2; // 8-bit RGB
            Chunk(ms, "IHDR", ihdr);
            var z = new MemoryStream();
            using (var zs = new ZLibStream(z, CompressionLevel.Optimal, true))
            {
                var row = new byte[1 + w * 3]; // filter byte 0 + pixels
                // Each row is filter byte 0 followed by zero bytes, so the result is an all-black
                // PNG of the texture's size, at least 1x1.
                for (int y = 0; y < h; y++) zs.Write(row, 0, row.Length);
            }
            Chunk(ms, "IDAT", z.ToArray());
            Chunk(ms, "IEND", new byte[0]);
            return ms.ToArray();
        }

        static void Be(byte[] b, int at, int v) { b[at] = (byte)(v >> 24); b[at + 1] = (byte)(v >> 16); b[at + 2] = (byte)(v >> 8); b[at + 3] = (byte)v; }

        static void Chunk(Stream s, string type, byte[] data)
        {
            var head = new byte[8];
            Be(head, 0, data.Length);
            for (int i = 0; i < 4; i++) head[4 + i] = (byte)type[i];
            s.Write(head, 0, 8);
            s.Write(data, 0, data.Length);
            uint crc = 0xFFFFFFFF;
            for (int i = 4; i < 8 + data.Length; i++)
            {
                crc ^= i < 8 ? head[i] : data[i - 8];
                for (int k = 0; k < 8; k++) crc = (crc >> 1) ^ (0xEDB88320 & (uint)-(int)(crc & 1));
            }
            var c = new byte[4];
            Be(c, 0, (int)~crc);
            s.Write(c, 0, 4);
        }
    }
}
