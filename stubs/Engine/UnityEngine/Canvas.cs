// Stand-in for the Unity engine's UI side (UnityEngine.Canvas, CanvasGroup, CanvasRenderer, Font and the
// text enums): values only, no rendering. A root canvas in a screen-space mode lays its RectTransform over
// the screen (size = screen / scaleFactor, scale = scaleFactor), so UI world points are screen pixels
// (overlay) or points in front of the canvas camera (camera mode); CanvasScaler sets the scale factor.
using System.Collections.Generic;

namespace UnityEngine
{
    /// <summary>
    /// Canvases add themselves to a shared list when enabled and are fitted right away. They are
    /// fitted again on every frame hook, after null entries are dropped, and the list is emptied on
    /// world reset. Fit runs an enabled CanvasScaler first, so the scale factor it sets is used for
    /// that same fit. CanvasGroup.Allow walks up from an object, checking each enabled group, and
    /// stops above a level where a group ignores its parents. CanvasRenderer only stores a colour.
    /// </summary>
    public enum RenderMode { ScreenSpaceOverlay, ScreenSpaceCamera, WorldSpace }
    public enum TextAnchor { UpperLeft, UpperCenter, UpperRight, MiddleLeft, MiddleCenter, MiddleRight, LowerLeft, LowerCenter, LowerRight }
    public enum FontStyle { Normal, Bold, Italic, BoldAndItalic }
    public enum HorizontalWrapMode { Wrap, Overflow }
    public enum VerticalWrapMode { Truncate, Overflow }

    public class Font : Object
    {
        public Font() { }
        public Font(string name) { this.name = name; }
        /// <summary>
        /// In this stub, dynamic is true for every font, unlike Unity, where it depends on the font
        /// asset.
        /// </summary>
        public bool dynamic { get { return true; } }
        public int fontSize { get { return 0; } }
    }

    [RequireComponent(typeof(RectTransform))]
    public sealed class Canvas : Behaviour
    {
        private static readonly List<Canvas> enabledCanvases = new List<Canvas>();
        [SerializeField] private RenderMode m_RenderMode = RenderMode.ScreenSpaceOverlay;
        [SerializeField] private Camera m_Camera;
        [SerializeField] private float m_PlaneDistance = 100f;
        [SerializeField] private bool m_PixelPerfect;
        [SerializeField] private bool m_OverrideSorting;
        [SerializeField] private int m_SortingOrder;
        [SerializeField] private string m_SortingLayerName = "Default";
        [SerializeField] private float m_ScaleFactor = 1f;
        [SerializeField] private float m_ReferencePixelsPerUnit = 100f;

        static Canvas()
        {
            World.frameHooks.Add(ForceUpdateCanvases);
            World.resetHooks.Add(enabledCanvases.Clear);
        }

        public RenderMode renderMode { get { return m_RenderMode; } set { m_RenderMode = value; } }
        public Camera worldCamera { get { return m_Camera; } set { m_Camera = value; } }
        public float planeDistance { get { return m_PlaneDistance; } set { m_PlaneDistance = value; } }
        public bool pixelPerfect { get { return m_PixelPerfect; } set { m_PixelPerfect = value; } }
        public bool overridePixelPerfect { get; set; }
        public bool overrideSorting { get { return m_OverrideSorting; } set { m_OverrideSorting = value; } }
        public int sortingOrder { get { return m_SortingOrder; } set { m_SortingOrder = value; } }
        public string sortingLayerName { get { return m_SortingLayerName; } set { m_SortingLayerName = value; } }
        public int sortingLayerID { get; set; }
        public float scaleFactor { get { return m_ScaleFactor; } set { m_ScaleFactor = value > 0 ? value : 1f; } }
        public float referencePixelsPerUnit { get { return m_ReferencePixelsPerUnit; } set { m_ReferencePixelsPerUnit = value; } }
        public bool isRootCanvas { get { return ParentCanvas(transform.parent) == null; } }
        public Canvas rootCanvas
        {
            get
            {
                var c = this;
                for (var p = ParentCanvas(transform.parent); p != null; p = ParentCanvas(p.transform.parent)) c = p;
                return c;
            }
        }
        public Rect pixelRect { get { return new Rect(0, 0, Screen.width, Screen.height); } }

        /// <summary>The nearest enabled canvas on t or above it.</summary>
        internal static Canvas ParentCanvas(Transform t)
        {
            for (; t != null; t = t.parent)
            {
                var c = t.GetComponent<Canvas>();
                if (c != null && c.enabled) return c;
            }
            return null;
        }

        public static Material GetDefaultCanvasMaterial() { return UI.Graphic.defaultGraphicMaterial; }

        /// <summary>Lays every enabled root canvas over the screen (Unity does it before rendering).</summary>
        public static void ForceUpdateCanvases()
        {
            enabledCanvases.RemoveAll(c => c == null);
            foreach (var c in enabledCanvases.ToArray()) c.Fit();
        }

        internal void Fit()
        {
            if (!isRootCanvas || m_RenderMode == RenderMode.WorldSpace) return;
            var scaler = GetComponent<UI.CanvasScaler>();
            if (scaler != null && scaler.enabled) scaler.Handle();
            var rt = transform as RectTransform;
            var size = new Vector2(Screen.width / m_ScaleFactor, Screen.height / m_ScaleFactor);
            rt.anchorMin = rt.anchorMax = Vector2.zero;
            rt.pivot = new Vector2(0.5f, 0.5f);
            rt.sizeDelta = size;
            rt.localRotation = Quaternion.identity;
            if (m_RenderMode == RenderMode.ScreenSpaceCamera && m_Camera != null)
            {
                var cam = m_Camera.transform;
                var s = 2f * m_Camera.orthographicSize / size.y;
                rt.localScale = new Vector3(s, s, s);
                rt.position = cam.position + cam.forward * m_PlaneDistance;
                rt.rotation = cam.rotation;
            }
            else
            {
                rt.localScale = new Vector3(m_ScaleFactor, m_ScaleFactor, m_ScaleFactor);
                rt.position = new Vector3(Screen.width / 2f, Screen.height / 2f, 0);
            }
        }

        /// <summary>Where a point of this canvas' world appears on the screen (fit the root canvas first).</summary>
        internal Vector2 WorldToScreen(Vector3 world)
        {
            var root = rootCanvas;
            if (root.m_RenderMode == RenderMode.ScreenSpaceOverlay || (root.m_RenderMode == RenderMode.ScreenSpaceCamera && root.m_Camera == null))
            {
                return world;
            }
            var cam = root.m_Camera != null ? root.m_Camera : Camera.main;
            return cam == null ? (Vector2)world : (Vector2)cam.WorldToScreenPoint(world);
        }

        internal override void EngineEnable()
        {
            enabledCanvases.Add(this);
            Fit();
        }

        internal override void EngineDisable() { enabledCanvases.Remove(this); }
    }

    /// <summary>Alpha, interactable and raycast blocking for a UI subtree (Selectable and the host read them).</summary>
    public sealed class CanvasGroup : Behaviour
    {
        [SerializeField] private float m_Alpha = 1f;
        [SerializeField] private bool m_Interactable = true;
        [SerializeField] private bool m_BlocksRaycasts = true;
        [SerializeField] private bool m_IgnoreParentGroups;

        public float alpha { get { return m_Alpha; } set { m_Alpha = Mathf.Clamp01(value); } }
        public bool interactable { get { return m_Interactable; } set { m_Interactable = value; } }
        public bool blocksRaycasts { get { return m_BlocksRaycasts; } set { m_BlocksRaycasts = value; } }
        public bool ignoreParentGroups { get { return m_IgnoreParentGroups; } set { m_IgnoreParentGroups = value; } }

        /// <summary>Whether the groups on go and above it allow what pick asks (Unity's group chain, up to an ignoreParentGroups one).</summary>
        internal static bool Allow(GameObject go, System.Func<CanvasGroup, bool> pick)
        {
            for (var t = go.transform; t != null; t = t.parent)
            {
                var stop = false;
                foreach (var g in t.GetComponents<CanvasGroup>())
                {
                    if (!g.enabled) continue;
                    if (!pick(g)) return false;
                    stop |= g.ignoreParentGroups;
                }
                if (stop) break;
            }
            return true;
        }
    }

    /// <summary>The colour and alpha a graphic is drawn with (Selectable tints and Toggle fades set them).</summary>
    public sealed class CanvasRenderer : Component
    {
        [SerializeField] private Color m_Color = Color.white;
        [SerializeField] private bool m_Cull;

        public bool cull { get { return m_Cull; } set { m_Cull = value; } }
        public void SetColor(Color color) { m_Color = color; }
        public Color GetColor() { return m_Color; }
        public void SetAlpha(float alpha) { m_Color.a = alpha; }
        public float GetAlpha() { return m_Color.a; }
        /// <summary>
        /// Clear does nothing in this stub, unlike Unity, where it removes the renderer's cached
        /// geometry.
        /// </summary>
        public void Clear() { }
    }
}
