// Stand-in for Unity UI (UnityEngine.UI): Graphic, MaskableGraphic, Text, Image and the Shadow/Outline
// effects. They keep their values only (there is no rendering); the dirty calls are the hooks subclasses
// override (Text marks its layout dirty when its content or font settings change, as Unity's does).
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    [RequireComponent(typeof(RectTransform))]
    [RequireComponent(typeof(CanvasRenderer))]
    public abstract class Graphic : UIBehaviour
    {
        private static Material s_DefaultUI;
        [SerializeField] protected Material m_Material;
        [SerializeField] private Color m_Color = Color.white;
        [SerializeField] private bool m_RaycastTarget = true;

        public static Material defaultGraphicMaterial
        {
            get
            {
                if (s_DefaultUI == null) s_DefaultUI = new Material(Shader.Find("UI/Default")) { name = "Default UI Material" };
                return s_DefaultUI;
            }
        }

        public virtual Color color
        {
            get { return m_Color; }
            set
            {
                if (m_Color == value) return;
                m_Color = value;
                SetVerticesDirty();
            }
        }

        public virtual bool raycastTarget { get { return m_RaycastTarget; } set { m_RaycastTarget = value; } }
        public virtual Material defaultMaterial { get { return defaultGraphicMaterial; } }
        public virtual Material material
        {
            get { return m_Material != null ? m_Material : defaultMaterial; }
            set
            {
                if (m_Material == value) return;
                m_Material = value;
                SetMaterialDirty();
            }
        }
        public virtual Material materialForRendering { get { return material; } }
        public virtual Texture mainTexture { get { return null; } }
        public Canvas canvas { get { return Canvas.ParentCanvas(transform); } }
        public RectTransform rectTransform { get { return transform as RectTransform; } }
        public CanvasRenderer canvasRenderer { get { return GetComponent<CanvasRenderer>(); } }
        /// <summary>
        /// In this stub, depth is the transform's sibling index. In Unity it is the canvas
        /// renderer's absolute depth within the whole canvas hierarchy, so nested graphics get
        /// different values here.
        /// </summary>
        public int depth { get { return transform.GetSiblingIndex(); } }

        public virtual void SetAllDirty()
        {
            SetLayoutDirty();
            SetVerticesDirty();
            SetMaterialDirty();
        }

        public virtual void SetLayoutDirty() { }
        public virtual void SetVerticesDirty() { }
        public virtual void SetMaterialDirty() { }
        public virtual void SetNativeSize() { }
        public virtual void Rebuild() { }

        /// <summary>Fades the drawn colour: the target value is set at once (nothing is drawn in between).</summary>
        public virtual void CrossFadeColor(Color targetColor, float duration, bool ignoreTimeScale, bool useAlpha)
        {
            var c = canvasRenderer.GetColor();
            canvasRenderer.SetColor(useAlpha ? targetColor : new Color(targetColor.r, targetColor.g, targetColor.b, c.a));
        }
        /// <summary>
        /// Duration and ignoreTimeScale are ignored, and the alpha is set at once. Unity fades it
        /// over the duration.
        /// </summary>
        public virtual void CrossFadeAlpha(float alpha, float duration, bool ignoreTimeScale) { canvasRenderer.SetAlpha(alpha); }

        protected override void OnEnable()
        {
            base.OnEnable();
            SetAllDirty();
        }
    }

    public abstract class MaskableGraphic : Graphic
    {
        [SerializeField] private bool m_Maskable = true;
        public bool maskable { get { return m_Maskable; } set { m_Maskable = value; } }
    }

    public class Text : MaskableGraphic
    {
        [SerializeField] protected string m_Text = "";
        [SerializeField] private Font m_Font;
        [SerializeField] private int m_FontSize = 14;
        [SerializeField] private FontStyle m_FontStyle;
        [SerializeField] private float m_LineSpacing = 1f;
        [SerializeField] private bool m_RichText = true;
        [SerializeField] private TextAnchor m_Alignment;
        [SerializeField] private bool m_AlignByGeometry;
        [SerializeField] private bool m_BestFit;
        [SerializeField] private int m_MinSize = 10;
        [SerializeField] private int m_MaxSize = 40;
        [SerializeField] private HorizontalWrapMode m_HorizontalOverflow;
        [SerializeField] private VerticalWrapMode m_VerticalOverflow;

        public virtual string text
        {
            get { return m_Text; }
            set
            {
                if (string.IsNullOrEmpty(value))
                {
                    if (string.IsNullOrEmpty(m_Text)) return;
                    m_Text = "";
                    SetVerticesDirty();
                }
                else if (m_Text != value)
                {
                    m_Text = value;
                    SetVerticesDirty();
                    SetLayoutDirty();
                }
            }
        }

        public Font font { get { return m_Font; } set { if (m_Font != value) { m_Font = value; SetAllDirty(); } } }
        public int fontSize { get { return m_FontSize; } set { SetLayout(ref m_FontSize, value); } }
        public FontStyle fontStyle { get { return m_FontStyle; } set { SetLayout(ref m_FontStyle, value); } }
        public float lineSpacing { get { return m_LineSpacing; } set { SetLayout(ref m_LineSpacing, value); } }
        public bool supportRichText { get { return m_RichText; } set { SetLayout(ref m_RichText, value); } }
        public TextAnchor alignment { get { return m_Alignment; } set { SetLayout(ref m_Alignment, value); } }
        public bool alignByGeometry { get { return m_AlignByGeometry; } set { SetLayout(ref m_AlignByGeometry, value); } }
        public bool resizeTextForBestFit { get { return m_BestFit; } set { SetLayout(ref m_BestFit, value); } }
        public int resizeTextMinSize { get { return m_MinSize; } set { SetLayout(ref m_MinSize, value); } }
        public int resizeTextMaxSize { get { return m_MaxSize; } set { SetLayout(ref m_MaxSize, value); } }
        public HorizontalWrapMode horizontalOverflow { get { return m_HorizontalOverflow; } set { SetLayout(ref m_HorizontalOverflow, value); } }
        public VerticalWrapMode verticalOverflow { get { return m_VerticalOverflow; } set { SetLayout(ref m_VerticalOverflow, value); } }
        /// <summary>
        /// Always null in this stub, even when a font is set. Unity's Text returns the font
        /// material's texture.
        /// </summary>
        public override Texture mainTexture { get { return null; } }

        private void SetLayout<T>(ref T field, T value)
        {
            if (Equals(field, value)) return;
            field = value;
            SetVerticesDirty();
            SetLayoutDirty();
        }
    }

    public class Image : MaskableGraphic
    {
        public enum Type { Simple, Sliced, Tiled, Filled }
        public enum FillMethod { Horizontal, Vertical, Radial90, Radial180, Radial360 }

        [SerializeField] private Sprite m_Sprite;
        [SerializeField] private Sprite m_OverrideSprite;
        [SerializeField] private Type m_Type = Type.Simple;
        [SerializeField] private bool m_PreserveAspect;
        [SerializeField] private bool m_FillCenter = true;
        [SerializeField] private FillMethod m_FillMethod = FillMethod.Radial360;
        [SerializeField] private float m_FillAmount = 1f;
        [SerializeField] private bool m_FillClockwise = true;
        [SerializeField] private int m_FillOrigin;

        public Sprite sprite { get { return m_Sprite; } set { if (m_Sprite != value) { m_Sprite = value; SetAllDirty(); } } }
        public Sprite overrideSprite
        {
            get { return m_OverrideSprite != null ? m_OverrideSprite : m_Sprite; }
            set { if (m_OverrideSprite != value) { m_OverrideSprite = value; SetAllDirty(); } }
        }
        public Type type { get { return m_Type; } set { if (m_Type != value) { m_Type = value; SetVerticesDirty(); } } }
        public bool preserveAspect { get { return m_PreserveAspect; } set { m_PreserveAspect = value; SetVerticesDirty(); } }
        public bool fillCenter { get { return m_FillCenter; } set { m_FillCenter = value; SetVerticesDirty(); } }
        public FillMethod fillMethod { get { return m_FillMethod; } set { m_FillMethod = value; SetVerticesDirty(); } }
        public float fillAmount { get { return m_FillAmount; } set { m_FillAmount = Mathf.Clamp01(value); SetVerticesDirty(); } }
        public bool fillClockwise { get { return m_FillClockwise; } set { m_FillClockwise = value; SetVerticesDirty(); } }
        public int fillOrigin { get { return m_FillOrigin; } set { m_FillOrigin = value; SetVerticesDirty(); } }
        /// <summary>
        /// Always false in this stub. Unity reports true when the active sprite has a non-zero
        /// border.
        /// </summary>
        public bool hasBorder { get { return false; } }
        public override Texture mainTexture { get { return overrideSprite == null ? null : overrideSprite.texture; } }

        /// <summary>The sprite's pixels per unit over the canvas' reference pixels per unit.</summary>
        public float pixelsPerUnit
        {
            get
            {
                var spritePpu = overrideSprite != null ? overrideSprite.pixelsPerUnit : 100f;
                var c = canvas;
                return spritePpu / (c != null ? c.referencePixelsPerUnit : 100f);
            }
        }

        /// <summary>Sizes the rect to the sprite's pixel size (anchors collapsed), as Unity does.</summary>
        public override void SetNativeSize()
        {
            var s = overrideSprite;
            if (s == null) return;
            var rt = rectTransform;
            rt.anchorMax = rt.anchorMin;
            rt.sizeDelta = new Vector2(s.rect.width / pixelsPerUnit, s.rect.height / pixelsPerUnit);
            SetAllDirty();
        }
    }

    [RequireComponent(typeof(RectTransform))]
    public abstract class BaseMeshEffect : UIBehaviour
    {
        public Graphic graphic { get { return GetComponent<Graphic>(); } }

        protected override void OnEnable() { if (graphic != null) graphic.SetVerticesDirty(); }
        protected override void OnDisable() { if (graphic != null) graphic.SetVerticesDirty(); }
    }

    public class Shadow : BaseMeshEffect
    {
        [SerializeField] private Color m_EffectColor = new Color(0f, 0f, 0f, 0.5f);
        [SerializeField] private Vector2 m_EffectDistance = new Vector2(1f, -1f);
        [SerializeField] private bool m_UseGraphicAlpha = true;

        public Color effectColor { get { return m_EffectColor; } set { m_EffectColor = value; if (graphic != null) graphic.SetVerticesDirty(); } }
        /// <summary>
        /// This stub stores any distance as given. Unity's Shadow limits each axis to the range
        /// -600 to 600 and skips the dirty call when the value has not changed.
        /// </summary>
        public Vector2 effectDistance { get { return m_EffectDistance; } set { m_EffectDistance = value; if (graphic != null) graphic.SetVerticesDirty(); } }
        public bool useGraphicAlpha { get { return m_UseGraphicAlpha; } set { m_UseGraphicAlpha = value; if (graphic != null) graphic.SetVerticesDirty(); } }
    }

    public class Outline : Shadow { }
}
