// Stand-in for the Unity engine: rendering parts keep their values only (art is a blank placeholder).
// Texture2D.LoadImage reads the size of a PNG; cameras map screen, viewport and world points orthographically.
using System;
using System.Linq;

namespace UnityEngine
{
    public class Texture : Object
    {
        [SerializeField] protected int m_Width;
        [SerializeField] protected int m_Height;
        public virtual int width { get { return m_Width; } set { m_Width = value; } }
        public virtual int height { get { return m_Height; } set { m_Height = value; } }
        public FilterMode filterMode { get; set; }
        public TextureWrapMode wrapMode { get; set; }
    }

    public enum FilterMode { Point, Bilinear, Trilinear }
    public enum TextureWrapMode { Repeat, Clamp }
    public enum TextureFormat { RGB24 = 3, RGBA32 = 4, ARGB32 = 5 }

    public class Texture2D : Texture
    {
        public Texture2D(int width, int height) { m_Width = width; m_Height = height; }
        public Texture2D(int width, int height, TextureFormat format, bool mipChain) : this(width, height) { }

        /// <summary>Reads the size from a PNG header; false (size unchanged) for anything else.</summary>
        public bool LoadImage(byte[] data)
        {
            // Only the width and height in a PNG header are read here, and JPG data gives false,
            // unlike Unity, which decodes PNG and JPG into pixels.
            if (data == null || data.Length < 24) return false;
            byte[] sig = { 137, 80, 78, 71, 13, 10, 26, 10 };
            if (!data.Take(8).SequenceEqual(sig)) return false;
            m_Width = (data[16] << 24) | (data[17] << 16) | (data[18] << 8) | data[19];
            m_Height = (data[20] << 24) | (data[21] << 16) | (data[22] << 8) | data[23];
            return true;
        }

        public void Apply() { }
        /// <summary>
        /// SetPixel keeps nothing and GetPixel always gives white here, unlike Unity, which stores
        /// and returns pixels.
        /// </summary>
        public void SetPixel(int x, int y, Color color) { }
        public Color GetPixel(int x, int y) { return Color.white; }
    }

    public class Sprite : Object
    {
        [SerializeField] private Texture2D m_Texture;
        [SerializeField] private Rect m_Rect;
        [SerializeField] private Vector2 m_Pivot;
        [SerializeField] private float m_PixelsPerUnit = 100f;

        public Texture2D texture { get { return m_Texture; } }
        public Rect rect { get { return m_Rect; } }
        public Rect textureRect { get { return m_Rect; } }
        public Vector2 pivot { get { return m_Pivot; } }
        public float pixelsPerUnit { get { return m_PixelsPerUnit; } }
        /// <summary>
        /// The bounds are always centred on the origin here, whatever the pivot, while Unity shifts
        /// their centre by the pivot.
        /// </summary>
        public Bounds bounds { get { return new Bounds(Vector3.zero, new Vector3(m_Rect.width / m_PixelsPerUnit, m_Rect.height / m_PixelsPerUnit, 0)); } }

        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot) { return Create(texture, rect, pivot, 100f); }
        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot, float pixelsPerUnit)
        {
            return new Sprite { m_Texture = texture, m_Rect = rect, m_Pivot = pivot, m_PixelsPerUnit = pixelsPerUnit, name = texture == null ? "" : texture.name };
        }
    }

    public class Shader : Object
    {
        /// <summary>
        /// Find always returns a new shader here, unlike Unity, which gives null for a name it does
        /// not know.
        /// </summary>
        public static Shader Find(string name) { return new Shader { name = name }; }
    }

    public class Material : Object
    {
        [SerializeField] private Color m_Color = Color.white;
        [SerializeField] private Shader m_Shader;
        [SerializeField] private Texture m_MainTexture;

        public Material(Shader shader) { m_Shader = shader; }
        public Material(Material source)
        {
            m_Color = source.m_Color; m_Shader = source.m_Shader; m_MainTexture = source.m_MainTexture; name = source.name;
        }
        private Material() { }

        public Color color { get { return m_Color; } set { m_Color = value; } }
        public Shader shader { get { return m_Shader; } set { m_Shader = value; } }
        public Texture mainTexture { get { return m_MainTexture; } set { m_MainTexture = value; } }
        /// <summary>
        /// Only _Color is stored here, while Unity keeps each named property; GetColor and
        /// SetTexture ignore the name, and SetFloat keeps nothing.
        /// </summary>
        public void SetColor(string name, Color value) { if (name == "_Color") m_Color = value; }
        public Color GetColor(string name) { return m_Color; }
        public void SetFloat(string name, float value) { }
        public void SetTexture(string name, Texture value) { m_MainTexture = value; }
    }

    public class Renderer : Component
    {
        [SerializeField] private bool m_Enabled = true;
        [SerializeField] private Material m_SharedMaterial;
        [SerializeField] private int m_SortingOrder;
        [SerializeField] private string m_SortingLayerName = "Default";
        private bool instanced;

        public bool enabled { get { return m_Enabled; } set { m_Enabled = value; } }
        public bool isVisible { get { return m_Enabled && gameObject.activeInHierarchy; } }
        public Material sharedMaterial { get { return m_SharedMaterial; } set { m_SharedMaterial = value; instanced = false; } }
        public Material material
        {
            get
            {
                if (!instanced && m_SharedMaterial != null) { m_SharedMaterial = new Material(m_SharedMaterial); instanced = true; }
                return m_SharedMaterial;
            }
            set { m_SharedMaterial = value; instanced = true; }
        }
        public Material[] sharedMaterials { get { return new[] { m_SharedMaterial }; } set { m_SharedMaterial = value.FirstOrDefault(); } }
        public Material[] materials { get { return new[] { material }; } set { material = value.FirstOrDefault(); } }
        public int sortingOrder { get { return m_SortingOrder; } set { m_SortingOrder = value; } }
        public string sortingLayerName { get { return m_SortingLayerName; } set { m_SortingLayerName = value; } }
        /// <summary>
        /// Bounds are always a unit box at the transform's position here, unlike Unity, which takes
        /// them from what is rendered.
        /// </summary>
        public Bounds bounds { get { return new Bounds(transform.position, Vector3.one); } }
    }

    public class SpriteRenderer : Renderer
    {
        [SerializeField] private Sprite m_Sprite;
        [SerializeField] private Color m_Color = Color.white;
        [SerializeField] private bool m_FlipX;
        [SerializeField] private bool m_FlipY;

        public Sprite sprite { get { return m_Sprite; } set { m_Sprite = value; } }
        public Color color { get { return m_Color; } set { m_Color = value; } }
        public bool flipX { get { return m_FlipX; } set { m_FlipX = value; } }
        public bool flipY { get { return m_FlipY; } set { m_FlipY = value; } }
    }

    public class MeshRenderer : Renderer { }

    public enum CameraClearFlags { Skybox = 1, Color = 2, SolidColor = 2, Depth = 3, Nothing = 4 }

    /// <summary>An orthographic camera: orthographicSize is half the screen height in world units.</summary>
    public class Camera : Behaviour
    {
        [SerializeField] private float m_OrthographicSize = 5f;
        [SerializeField] private bool m_Orthographic = true;
        [SerializeField] private float m_Depth;
        [SerializeField] private Color m_BackgroundColor = Color.black;

        public static Camera main
        {
            get
            {
                foreach (var go in GameObject.FindGameObjectsWithTag("MainCamera"))
                {
                    var c = go.GetComponent<Camera>();
                    if (c != null && c.enabled) return c;
                }
                return null;
            }
        }

        public float orthographicSize { get { return m_OrthographicSize; } set { m_OrthographicSize = value; } }
        public bool orthographic { get { return m_Orthographic; } set { m_Orthographic = value; } }
        public float depth { get { return m_Depth; } set { m_Depth = value; } }
        public Color backgroundColor { get { return m_BackgroundColor; } set { m_BackgroundColor = value; } }
        public CameraClearFlags clearFlags { get; set; }
        public int cullingMask { get; set; } = -1;
        public float aspect { get { return (float)Screen.width / Screen.height; } }
        public int pixelWidth { get { return Screen.width; } }
        public int pixelHeight { get { return Screen.height; } }

        /// <summary>
        /// The mappings below always use orthographic maths and ignore the camera's rotation,
        /// unlike Unity, which projects in perspective when orthographic is false.
        /// </summary>
        private float UnitsPerPixel { get { return 2f * m_OrthographicSize / Screen.height; } }

        public Vector3 ScreenToWorldPoint(Vector3 p)
        {
            var c = transform.position;
            return new Vector3(c.x + (p.x - Screen.width / 2f) * UnitsPerPixel, c.y + (p.y - Screen.height / 2f) * UnitsPerPixel, c.z + p.z);
        }

        public Vector3 WorldToScreenPoint(Vector3 w)
        {
            var c = transform.position;
            return new Vector3((w.x - c.x) / UnitsPerPixel + Screen.width / 2f, (w.y - c.y) / UnitsPerPixel + Screen.height / 2f, w.z - c.z);
        }

        public Vector3 WorldToViewportPoint(Vector3 w)
        {
            var s = WorldToScreenPoint(w);
            return new Vector3(s.x / Screen.width, s.y / Screen.height, s.z);
        }

        public Vector3 ViewportToWorldPoint(Vector3 v)
        {
            return ScreenToWorldPoint(new Vector3(v.x * Screen.width, v.y * Screen.height, v.z));
        }

        public Vector3 ScreenToViewportPoint(Vector3 p) { return new Vector3(p.x / Screen.width, p.y / Screen.height, p.z); }
    }
}
