/*
 * Stand-in for the engine's cameras and renderers, and a plain renderer: nothing is drawn. Cameras
 * are orthographic and look along +z (screen and world points convert through their rect); a
 * SpriteRenderer's bounds are its sprite's size times the lossy scale around the position; art is
 * blank; EncodeToPNG gives a real blank PNG of the texture's size. GeometryUtility does the real
 * frustum math.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;

namespace UnityEngine
{
    public enum RenderMode { ScreenSpaceOverlay, ScreenSpaceCamera, WorldSpace }

    public enum TextureFormat { RGB24 = 3 }

    public sealed class Camera : Behaviour
    {
        [SerializeField] float m_OrthographicSize = 5f;
        [SerializeField] Color m_BackgroundColor = new Color(0.19f, 0.3f, 0.47f, 0f);
        [SerializeField] Rect m_Rect = new Rect(0, 0, 1, 1);
        [SerializeField] float m_Near = 0.3f;
        [SerializeField] float m_Far = 1000f;
        [SerializeField] RenderTexture m_TargetTexture;

        public float orthographicSize { get { return m_OrthographicSize; } set { m_OrthographicSize = value; } }
        public Color backgroundColor { get { return m_BackgroundColor; } set { m_BackgroundColor = value; } }
        public Rect rect { get { return m_Rect; } set { m_Rect = value; } }
        public RenderTexture targetTexture { get { return m_TargetTexture; } set { m_TargetTexture = value; } }

        /// <summary>The first enabled camera tagged MainCamera on an active object.</summary>
        public static Camera main
        {
            get
            {
                foreach (var cam in Live())
                    if (cam.tag == "MainCamera")
                        return cam;
                return null;
            }
        }

        internal static List<Camera> Live()
        {
            var found = new List<Camera>();
            foreach (var go in Engine.SceneObjects())
                if (go.activeInHierarchy)
                    foreach (var c in go.components)
                        if (c is Camera && ((Camera)c).enabled && !c.destroyed)
                            found.Add((Camera)c);
            return found;
        }

        public Rect pixelRect
        {
            get
            {
                float w = m_TargetTexture == null ? Screen.width : m_TargetTexture.width;
                float h = m_TargetTexture == null ? Screen.height : m_TargetTexture.height;
                return new Rect(m_Rect.x * w, m_Rect.y * h, m_Rect.width * w, m_Rect.height * h);
            }
        }

        float aspect
        {
            get
            {
                Rect r = pixelRect;
                return r.height == 0 ? 1 : r.width / r.height;
            }
        }

        public Vector3 ScreenToWorldPoint(Vector3 p)
        {
            Rect r = pixelRect;
            Vector3 pos = transform.position;
            float nx = (p.x - r.x) / r.width * 2 - 1;
            float ny = (p.y - r.y) / r.height * 2 - 1;
            return new Vector3(pos.x + nx * m_OrthographicSize * aspect, pos.y + ny * m_OrthographicSize, pos.z + p.z);
        }

        public Vector3 WorldToScreenPoint(Vector3 p)
        {
            Rect r = pixelRect;
            Vector3 pos = transform.position;
            float nx = (p.x - pos.x) / (m_OrthographicSize * aspect);
            float ny = (p.y - pos.y) / m_OrthographicSize;
            return new Vector3(r.x + (nx + 1) / 2 * r.width, r.y + (ny + 1) / 2 * r.height, p.z - pos.z);
        }

        public void CopyFrom(Camera other)
        {
            m_OrthographicSize = other.m_OrthographicSize;
            m_BackgroundColor = other.m_BackgroundColor;
            m_Rect = other.m_Rect;
            m_Near = other.m_Near;
            m_Far = other.m_Far;
            m_TargetTexture = other.m_TargetTexture;
            transform.position = other.transform.position;
            transform.rotation = other.transform.rotation;
        }

        public void Render()
        {
            Engine.Render(this);
        }

        internal Plane[] FrustumPlanes()
        {
            Vector3 p = transform.position;
            float h = m_OrthographicSize, w = h * aspect;
            return new[]
            {
                new Plane(new Vector3(1, 0, 0), -(p.x - w)),
                new Plane(new Vector3(-1, 0, 0), p.x + w),
                new Plane(new Vector3(0, 1, 0), -(p.y - h)),
                new Plane(new Vector3(0, -1, 0), p.y + h),
                new Plane(new Vector3(0, 0, 1), -(p.z + m_Near)),
                new Plane(new Vector3(0, 0, -1), p.z + m_Far),
            };
        }
    }

    public static class GeometryUtility
    {
        public static Plane[] CalculateFrustumPlanes(Camera camera)
        {
            return camera.FrustumPlanes();
        }

        /// <summary>False once the box lies wholly behind one plane.</summary>
        public static bool TestPlanesAABB(Plane[] planes, Bounds bounds)
        {
            Vector3 min = bounds.min, max = bounds.max;
            foreach (var plane in planes)
            {
                Vector3 n = plane.normal;
                var far = new Vector3(n.x >= 0 ? max.x : min.x, n.y >= 0 ? max.y : min.y, n.z >= 0 ? max.z : min.z);
                if (plane.GetDistanceToPoint(far) < 0)
                    return false;
            }
            return true;
        }
    }

    public class Renderer : Component
    {
        [SerializeField] bool m_Enabled = true;

        public bool enabled { get { return m_Enabled; } set { m_Enabled = value; } }

        public virtual Bounds bounds { get { return new Bounds(transform.position, Vector3.zero); } }
    }

    public sealed class SpriteRenderer : Renderer
    {
        [SerializeField] Sprite m_Sprite;
        [SerializeField] Color m_Color = Color.white;

        public Sprite sprite { get { return m_Sprite; } set { m_Sprite = value; } }
        public Color color { get { return m_Color; } set { m_Color = value; } }

        public override Bounds bounds
        {
            get
            {
                if (m_Sprite == null)
                    return base.bounds;
                Vector3 s = transform.lossyScale;
                s = new Vector3(Math.Abs(s.x), Math.Abs(s.y), Math.Abs(s.z));
                Bounds b = m_Sprite.bounds;
                return new Bounds(transform.position + Vector3.Scale(b.center, transform.lossyScale), Vector3.Scale(b.size, s));
            }
        }
    }

    public sealed class LineRenderer : Renderer
    {
        [SerializeField] Vector3[] m_Positions = new Vector3[0];
        [SerializeField] Material m_Material;

        public Material material { get { return m_Material; } set { m_Material = value; } }

        public void SetVertexCount(int count) { Array.Resize(ref m_Positions, count); }
        public void SetWidth(float start, float end) { }
        public void SetPosition(int index, Vector3 position) { m_Positions[index] = position; }
    }

    /// <summary>Blank art: a size and pixels per unit, nothing to show.</summary>
    public sealed class Sprite : Object
    {
        public Rect rect { get; private set; }
        public float pixelsPerUnit { get; private set; }
        public Bounds bounds { get; private set; }

        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot, float pixelsPerUnit)
        {
            var size = new Vector3(rect.width / pixelsPerUnit, rect.height / pixelsPerUnit, 0);
            var center = new Vector3((0.5f - pivot.x) * size.x, (0.5f - pivot.y) * size.y, 0);
            return new Sprite { rect = rect, pixelsPerUnit = pixelsPerUnit, bounds = new Bounds(center, size) };
        }
    }

    public sealed class Shader : Object
    {
        public bool isSupported { get { return true; } }
    }

    public sealed class Material : Object
    {
        public Shader shader { get; private set; }

        public Material(string contents) { shader = new Shader(); }

        public bool SetPass(int pass) { return true; }
    }

    public class Texture : Object
    {
        public int width { get; protected set; }
        public int height { get; protected set; }
    }

    public sealed class Texture2D : Texture
    {
        public Texture2D(int width, int height)
        {
            this.width = width;
            this.height = height;
        }

        public Texture2D(int width, int height, TextureFormat format, bool mipmap) : this(width, height) { }

        public void ReadPixels(Rect source, int destX, int destY) { }

        /// <summary>A black RGB image of the texture's size.</summary>
        public byte[] EncodeToPNG()
        {
            var png = new MemoryStream();
            png.Write(new byte[] { 137, 80, 78, 71, 13, 10, 26, 10 }, 0, 8);
            var header = new MemoryStream();
            WriteInt(header, width);
            WriteInt(header, height);
            header.Write(new byte[] { 8, 2, 0, 0, 0 }, 0, 5);
            Chunk(png, "IHDR", header.ToArray());
            var data = new MemoryStream();
            using (var z = new ZLibStream(data, CompressionLevel.Optimal, true))
            {
                var row = new byte[1 + width * 3];
                for (int y = 0; y < height; y++)
                    z.Write(row, 0, row.Length);
            }
            Chunk(png, "IDAT", data.ToArray());
            Chunk(png, "IEND", new byte[0]);
            return png.ToArray();
        }

        static void WriteInt(Stream s, int v)
        {
            s.Write(new[] { (byte)(v >> 24), (byte)(v >> 16), (byte)(v >> 8), (byte)v }, 0, 4);
        }

        static void Chunk(Stream s, string type, byte[] data)
        {
            WriteInt(s, data.Length);
            var body = new byte[4 + data.Length];
            for (int i = 0; i < 4; i++)
                body[i] = (byte)type[i];
            Array.Copy(data, 0, body, 4, data.Length);
            s.Write(body, 0, body.Length);
            uint crc = 0xFFFFFFFF;
            foreach (byte b in body)
            {
                crc ^= b;
                for (int k = 0; k < 8; k++)
                    crc = (crc & 1) != 0 ? 0xEDB88320 ^ (crc >> 1) : crc >> 1;
            }
            WriteInt(s, (int)~crc);
        }
    }

    public sealed class RenderTexture : Texture
    {
        public static RenderTexture active { get; set; }

        public RenderTexture(int width, int height, int depth)
        {
            this.width = width;
            this.height = height;
        }

        public static RenderTexture GetTemporary(int width, int height, int depthBuffer)
        {
            return new RenderTexture(width, height, depthBuffer);
        }

        public static void ReleaseTemporary(RenderTexture temp) { }
    }

    public static class Graphics
    {
        /// <summary>The source and destination of each blit of the current frame, for the host to read.</summary>
        public static readonly List<Texture[]> blits = new List<Texture[]>();

        public static void Blit(Texture source, RenderTexture dest) { blits.Add(new[] { source, dest }); }
        public static void BlitMultiTap(Texture source, RenderTexture dest, Material mat, params Vector2[] offsets) { blits.Add(new[] { source, dest }); }
    }

    public static class GL
    {
        public const int LINES = 1;

        public static void PushMatrix() { }
        public static void PopMatrix() { }
        public static void LoadOrtho() { }
        public static void Begin(int mode) { }
        public static void End() { }
        public static void Color(Color c) { }
        public static void Vertex3(float x, float y, float z) { }
        public static void Vertex(Vector3 v) { }
    }
}

namespace UnityEngine
{
    /// <summary>Draws nothing: it keeps the labels of the current frame's OnGUI pass.</summary>
    public static class GUI
    {
        public static readonly System.Collections.Generic.List<string> labels = new System.Collections.Generic.List<string>();

        public static void Label(Rect position, string text) { labels.Add(text); }
    }
}
