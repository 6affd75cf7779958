// Stand-in for Unity UI (UnityEngine.UI): CanvasScaler, which works out its root canvas' scale factor from
// the screen (constant pixel size, scale with screen size, constant physical size), and GraphicRaycaster,
// which holds its settings (the host's presses name their object, no raycast is made).
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    [RequireComponent(typeof(Canvas))]
    public class CanvasScaler : UIBehaviour
    {
        public enum ScaleMode { ConstantPixelSize, ScaleWithScreenSize, ConstantPhysicalSize }
        public enum ScreenMatchMode { MatchWidthOrHeight = 0, Expand = 1, Shrink = 2 }
        public enum Unit { Centimeters, Millimeters, Inches, Points, Picas }

        [SerializeField] private ScaleMode m_UiScaleMode = ScaleMode.ConstantPixelSize;
        [SerializeField] protected float m_ReferencePixelsPerUnit = 100f;
        [SerializeField] protected float m_ScaleFactor = 1f;
        [SerializeField] protected Vector2 m_ReferenceResolution = new Vector2(800, 600);
        [SerializeField] protected ScreenMatchMode m_ScreenMatchMode = ScreenMatchMode.MatchWidthOrHeight;
        [SerializeField] protected float m_MatchWidthOrHeight;
        [SerializeField] protected Unit m_PhysicalUnit = Unit.Points;
        [SerializeField] protected float m_FallbackScreenDPI = 96f;
        [SerializeField] protected float m_DefaultSpriteDPI = 96f;
        [SerializeField] protected float m_DynamicPixelsPerUnit = 1f;

        public ScaleMode uiScaleMode { get { return m_UiScaleMode; } set { m_UiScaleMode = value; Handle(); } }
        public float referencePixelsPerUnit { get { return m_ReferencePixelsPerUnit; } set { m_ReferencePixelsPerUnit = value; Handle(); } }
        public float scaleFactor { get { return m_ScaleFactor; } set { m_ScaleFactor = Mathf.Max(0.01f, value); Handle(); } }
        public Vector2 referenceResolution { get { return m_ReferenceResolution; } set { m_ReferenceResolution = value; Handle(); } }
        public ScreenMatchMode screenMatchMode { get { return m_ScreenMatchMode; } set { m_ScreenMatchMode = value; Handle(); } }
        public float matchWidthOrHeight { get { return m_MatchWidthOrHeight; } set { m_MatchWidthOrHeight = value; Handle(); } }
        public Unit physicalUnit { get { return m_PhysicalUnit; } set { m_PhysicalUnit = value; Handle(); } }
        public float fallbackScreenDPI { get { return m_FallbackScreenDPI; } set { m_FallbackScreenDPI = value; Handle(); } }
        public float defaultSpriteDPI { get { return m_DefaultSpriteDPI; } set { m_DefaultSpriteDPI = Mathf.Max(1, value); Handle(); } }
        public float dynamicPixelsPerUnit { get { return m_DynamicPixelsPerUnit; } set { m_DynamicPixelsPerUnit = value; Handle(); } }

        /// <summary>
        /// This class defines no Update, so the scale is only recomputed on enable and when a
        /// setting changes through its setters. Unity's CanvasScaler rechecks every frame, so a
        /// change in screen size is picked up there.
        /// </summary>
        protected override void OnEnable()
        {
            base.OnEnable();
            Handle();
        }

        /// <summary>Sets the canvas' scale factor and reference pixels per unit for the current screen.</summary>
        protected internal virtual void Handle()
        {
            var canvas = GetComponent<Canvas>();
            if (canvas == null || !canvas.isRootCanvas || !isActiveAndEnabled) return;
            if (canvas.renderMode == RenderMode.WorldSpace)
            {
                canvas.scaleFactor = m_DynamicPixelsPerUnit;
                canvas.referencePixelsPerUnit = m_ReferencePixelsPerUnit;
                return;
            }
            var ppu = m_ReferencePixelsPerUnit;
            float scale;
            if (m_UiScaleMode == ScaleMode.ScaleWithScreenSize)
            {
                var w = Screen.width / m_ReferenceResolution.x;
                var h = Screen.height / m_ReferenceResolution.y;
                if (m_ScreenMatchMode == ScreenMatchMode.Expand) scale = Mathf.Min(w, h);
                else if (m_ScreenMatchMode == ScreenMatchMode.Shrink) scale = Mathf.Max(w, h);
                else scale = Mathf.Pow(2, Mathf.Lerp(Mathf.Log(w, 2), Mathf.Log(h, 2), m_MatchWidthOrHeight));
            }
            else if (m_UiScaleMode == ScaleMode.ConstantPhysicalSize)
            {
                var dpi = Screen.dpi == 0 ? m_FallbackScreenDPI : Screen.dpi;
                var target = m_PhysicalUnit == Unit.Centimeters ? 2.54f : m_PhysicalUnit == Unit.Millimeters ? 25.4f
                    : m_PhysicalUnit == Unit.Inches ? 1f : m_PhysicalUnit == Unit.Points ? 72f : 6f;
                scale = dpi / target;
                ppu = m_ReferencePixelsPerUnit * target / m_DefaultSpriteDPI;
            }
            else scale = m_ScaleFactor;
            canvas.scaleFactor = scale;
            canvas.referencePixelsPerUnit = ppu;
        }
    }

    [RequireComponent(typeof(Canvas))]
    public class GraphicRaycaster : BaseRaycaster
    {
        public enum BlockingObjects { None, TwoD, ThreeD, All }
        [SerializeField] private bool m_IgnoreReversedGraphics = true;
        [SerializeField] private BlockingObjects m_BlockingObjects = BlockingObjects.None;

        public bool ignoreReversedGraphics { get { return m_IgnoreReversedGraphics; } set { m_IgnoreReversedGraphics = value; } }
        public BlockingObjects blockingObjects { get { return m_BlockingObjects; } set { m_BlockingObjects = value; } }
    }
}
