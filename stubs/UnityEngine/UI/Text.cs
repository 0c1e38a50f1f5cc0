// Stand-in for UnityEngine.UI.Text: keeps the string and its font settings. No glyphs are laid
// out: the preferred size comes from the text length (about half the font size per character, and
// 1.15 times the font size per line, lines wrapped at the rect width when wrapping).
using System.Text.RegularExpressions;

namespace UnityEngine.UI
{
    /// <summary>
    /// Keeps a label's text and font settings, marks the graphic dirty when they change, and
    /// answers layout queries from character counts.
    /// </summary>
    public class Text : MaskableGraphic, ILayoutElement
    {
        static readonly Regex s_RichTag = new Regex(@"</?(b|i|size|color|material|quad)(=[^>]*)?>", RegexOptions.IgnoreCase);

        [SerializeField] protected string m_Text = string.Empty;
        [SerializeField] Font m_Font;
        [SerializeField] int m_FontSize = 14;
        [SerializeField] FontStyle m_FontStyle = FontStyle.Normal;
        [SerializeField] bool m_BestFit;
        [SerializeField] int m_MinSize = 10;
        [SerializeField] int m_MaxSize = 40;
        [SerializeField] TextAnchor m_Alignment = TextAnchor.UpperLeft;
        [SerializeField] bool m_AlignByGeometry;
        [SerializeField] bool m_RichText = true;
        [SerializeField] HorizontalWrapMode m_HorizontalOverflow = HorizontalWrapMode.Wrap;
        [SerializeField] VerticalWrapMode m_VerticalOverflow = VerticalWrapMode.Truncate;
        [SerializeField] float m_LineSpacing = 1f;

        protected Text() { }

        public virtual string text
        {
            get { return m_Text; }
            set
            {
                if (string.IsNullOrEmpty(value)) { if (string.IsNullOrEmpty(m_Text)) return; m_Text = ""; }
                else if (m_Text != value) m_Text = value;
                else return;
                SetVerticesDirty();
                SetLayoutDirty();
            }
        }

        public Font font { get { return m_Font; } set { if (m_Font == value) return; m_Font = value; SetAllDirty(); } }
        public int fontSize { get { return m_FontSize; } set { if (m_FontSize == value) return; m_FontSize = value; SetLayoutDirty(); } }
        public FontStyle fontStyle { get { return m_FontStyle; } set { m_FontStyle = value; SetLayoutDirty(); } }
        public bool resizeTextForBestFit { get { return m_BestFit; } set { m_BestFit = value; SetLayoutDirty(); } }
        public int resizeTextMinSize { get { return m_MinSize; } set { m_MinSize = value; SetLayoutDirty(); } }
        public int resizeTextMaxSize { get { return m_MaxSize; } set { m_MaxSize = value; SetLayoutDirty(); } }
        public TextAnchor alignment { get { return m_Alignment; } set { m_Alignment = value; SetVerticesDirty(); } }
        public bool alignByGeometry { get { return m_AlignByGeometry; } set { m_AlignByGeometry = value; SetVerticesDirty(); } }
        public bool supportRichText { get { return m_RichText; } set { m_RichText = value; SetLayoutDirty(); } }
        public HorizontalWrapMode horizontalOverflow { get { return m_HorizontalOverflow; } set { m_HorizontalOverflow = value; SetLayoutDirty(); } }
        public VerticalWrapMode verticalOverflow { get { return m_VerticalOverflow; } set { m_VerticalOverflow = value; SetLayoutDirty(); } }
        public float lineSpacing { get { return m_LineSpacing; } set { m_LineSpacing = value; SetLayoutDirty(); } }
        /// <summary>
        /// Here this is only the canvas scale factor, or 1 without a canvas; Unity, for a font that
        /// is not dynamic, gives the font's own size divided by fontSize instead.
        /// </summary>
        public float pixelsPerUnit { get { var c = canvas; return c != null ? c.scaleFactor : 1f; } }
        /// <summary>
        /// Always null in this stub; Unity gives the font material's texture when there is one,
        /// else the material's or the default texture.
        /// </summary>
        public override Texture mainTexture { get { return null; } }

        // The text as shown: rich-text tags removed when rich text is on.
        string shownText { get { var t = m_Text ?? ""; return m_RichText ? s_RichTag.Replace(t, "") : t; } }
        float charWidth { get { return m_FontSize * 0.5f; } }
        float lineHeight { get { return m_FontSize * 1.15f; } }

        public virtual void CalculateLayoutInputHorizontal() { }
        public virtual void CalculateLayoutInputVertical() { }
        public virtual float minWidth { get { return 0f; } }
        public virtual float flexibleWidth { get { return -1f; } }
        public virtual float minHeight { get { return 0f; } }
        public virtual float flexibleHeight { get { return -1f; } }
        public virtual int layoutPriority { get { return 0; } }

        public virtual float preferredWidth
        {
            get
            {
                int longest = 0;
                foreach (var line in shownText.Split('\n')) longest = Mathf.Max(longest, line.TrimEnd('\r').Length);
                return longest * charWidth;
            }
        }

        public virtual float preferredHeight
        {
            get
            {
                var shown = shownText;
                if (shown.Length == 0) return 0f;
                float width = rectTransform != null ? rectTransform.rect.width : 0f;
                int lines = 0;
                foreach (var line in shown.Split('\n'))
                {
                    float w = line.TrimEnd('\r').Length * charWidth;
                    lines += m_HorizontalOverflow == HorizontalWrapMode.Wrap && width > 0f && w > width ? Mathf.CeilToInt(w / width) : 1;
                }
                return lineHeight + (lines - 1) * lineHeight * m_LineSpacing;
            }
        }
    }
}
