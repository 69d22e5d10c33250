// Stand-in of the Unity engine: renderers, meshes, materials, textures (real PNG encoding), gizmos, sprites.
using System;
using System.IO;
using System.IO.Compression;

namespace UnityEngine
{
    public class Renderer : Component
    {
        public Material sharedMaterial { get; set; }

        public Bounds bounds
        {
            get
            {
                Vector3 s = transform.lossyScale;
                // The box is centred on the position and sized by the scale alone, with no regard
                // to any mesh, while Unity gives the mesh's world bounds.
                return new Bounds(transform.position, new Vector3(Math.Abs(s.x), Math.Abs(s.y), Math.Abs(s.z)));
            }
        }
    }

    public class MeshRenderer : Renderer { }

    public class MeshFilter : Component
    {
        Mesh shared;
        [NonSerialized] bool own;

        // The first get gives this filter its own copy of the shared mesh.
        public Mesh mesh
        {
            get
            {
                if (!own) { shared = shared.Copy(); own = true; }
                return shared;
            }
            set { shared = value; own = true; }
        }
    }

    public class Mesh : Object
    {
        Vector3[] verts = new Vector3[0];
        Color[] cols = new Color[0];

        public Vector3[] vertices { set { verts = value; } }
        /// <summary>
        /// Triangles are thrown away, and vertices keep the caller's array; Unity copies both into
        /// the mesh.
        /// </summary>
        public int[] triangles { set { } }
        public Color[] colors { get { return (Color[])cols.Clone(); } set { cols = (Color[])value.Clone(); } }
        public int vertexCount { get { return verts.Length; } }

        public Color32[] colors32
        {
            get { return Array.ConvertAll(cols, c => (Color32)c); }
            set { cols = Array.ConvertAll(value, c => (Color)c); }
        }

        /// <summary>
        /// Both are empty here, while Unity recomputes the mesh's bounds and normals.
        /// </summary>
        public void RecalculateBounds() { }
        public void RecalculateNormals() { }

        internal Mesh Copy()
        {
            return new Mesh { verts = verts, cols = cols };
        }
    }

    public class Material : Object
    {
        /// <summary>
        /// The values are discarded, while Unity stores them on the material.
        /// </summary>
        public void SetColor(string property, Color color) { }
        public void SetFloat(string property, float value) { }
    }

    public class Texture : Object
    {
        internal Color32[] pixels;

        internal Texture(int w, int h) { width = w; height = h; pixels = new Color32[w * h]; }
        public int width { get; }
        public int height { get; }
    }

    public class RenderTexture : Texture
    {
        public RenderTexture(int width, int height, int depth) : base(width, height) { }
        public static RenderTexture active { get; set; }
    }

    public enum TextureFormat { RGB24 = 3 }

    public class Texture2D : Texture
    {
        public Texture2D(int width, int height, TextureFormat format, bool mipmap) : base(width, height) { }

        // The caller reads the whole active render texture, which has this texture's size.
        public void ReadPixels(Rect source, int destX, int destY, bool recalculateMipMaps)
        {
            RenderTexture.active.pixels.CopyTo(pixels, 0);
        }

        // RGB24 PNG, rows written top first (texture rows start at the bottom).
        public byte[] EncodeToPNG()
        {
            var data = new MemoryStream();
            using (var z = new ZLibStream(data, CompressionLevel.Optimal, true))
            {
                byte[] row = new byte[1 + width * 3];
                for (int y = height - 1; y >= 0; y--)
                {
                    for (int x = 0; x < width; x++)
                    {
                        Color32 c = pixels[y * width + x];
                        row[1 + x * 3] = c.r; row[2 + x * 3] = c.g; row[3 + x * 3] = c.b;
                    }
                    z.Write(row, 0, row.Length);
                }
            }
            var png = new MemoryStream();
            png.Write(new byte[] { 137, 80, 78, 71, 13, 10, 26, 10 });
            byte[] head = new byte[13];
            Big(head, 0, width); Big(head, 4, height);
            head[8] = 8; head[9] = 2;
            Chunk(png, "IHDR", head);
            Chunk(png, "IDAT", data.ToArray());
            Chunk(png, "IEND", new byte[0]);
            return png.ToArray();
        }

        static void Big(byte[] b, int at, int v) { b[at] = (byte)(v >> 24); b[at + 1] = (byte)(v >> 16); b[at + 2] = (byte)(v >> 8); b[at + 3] = (byte)v; }

        static void Chunk(Stream s, string type, byte[] body)
        {
            byte[] b = new byte[body.Length + 12];
            Big(b, 0, body.Length);
            for (int i = 0; i < 4; i++) b[4 + i] = (byte)type[i];
            body.CopyTo(b, 8);
            uint crc = 0xFFFFFFFF;
            for (int i = 4; i < body.Length + 8; i++)
            {
                crc ^= b[i];
                for (int k = 0; k < 8; k++) crc = (crc & 1) != 0 ? 0xEDB88320 ^ (crc >> 1) : crc >> 1;
            }
            Big(b, body.Length + 8, (int)~crc);
            s.Write(b, 0, b.Length);
        }
    }

    public static class Gizmos
    {
        public static Color color { get; set; }
        /// <summary>
        /// Nothing is drawn here.
        /// </summary>
        public static void DrawSphere(Vector3 center, float radius) { }
    }

    public class Sprite : Object { }
}
