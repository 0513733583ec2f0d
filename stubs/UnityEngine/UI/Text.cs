// Stand-in for UnityEngine.UI.Text (Unity can't be had here): keeps the text and its settings; the preferred size is
// a plain estimate (half an em for narrow characters, one em for wide ones), since no font is rasterized.
using System;
using System.Text.RegularExpressions;

namespace UnityEngine.UI
{
    public class Text : MaskableGraphic
    {
        private static readonly Regex s_Tags = new Regex("</?(b|i|size|color|material|quad)(=[^>]*)?>");

        [SerializeField] protected string m_Text = "";
        [SerializeField] private Font m_Font;
        [SerializeField] private int m_FontSize = 14;
        [SerializeField] private float m_LineSpacing = 1f;
        [SerializeField] private TextAnchor m_Alignment = TextAnchor.UpperLeft;
        [SerializeField] private HorizontalWrapMode m_HorizontalOverflow = HorizontalWrapMode.Wrap;
        [SerializeField] private bool m_RichText = true;
        [SerializeField] private int m_MaxSize = 40;

        public virtual string text { get { return m_Text; } set { m_Text = value ?? ""; } }
        public Font font { get { return m_Font; } set { m_Font = value; } }
        public int fontSize { get { return m_FontSize; } set { m_FontSize = value; } }
        public float lineSpacing { get { return m_LineSpacing; } set { m_LineSpacing = value; } }
        public TextAnchor alignment { get { return m_Alignment; } set { m_Alignment = value; } }
        public HorizontalWrapMode horizontalOverflow { get { return m_HorizontalOverflow; } set { m_HorizontalOverflow = value; } }
        public bool supportRichText { get { return m_RichText; } set { m_RichText = value; } }
        public int resizeTextMaxSize { get { return m_MaxSize; } set { m_MaxSize = value; } }

        public virtual float preferredWidth
        {
            get
            {
                float width = 0f;
                foreach (var line in Lines())
                {
                    float w = 0f;
                    // Unity measures the font's glyphs instead. Here "ab\nc" at size 14 gives
                    // max(1, 0.5) × 14 = 14.
                    foreach (char c in line) w += c < 0x2E80 || (c >= 0xFF61 && c <= 0xFF9F) ? 0.5f : 1f;
                    width = Math.Max(width, w * m_FontSize);
                }
                return width;
            }
        }

        /// <summary>
        /// Only '\n' breaks count: horizontalOverflow is ignored, whereas Unity's preferred height
        /// wraps the text at the rect's width.
        /// </summary>
        public virtual float preferredHeight { get { return m_Text.Length == 0 ? 0f : Lines().Length * m_FontSize * m_LineSpacing; } }

        private string[] Lines()
        {
            string shown = m_RichText ? s_Tags.Replace(m_Text, "") : m_Text;
            return shown.Split('\n');
        }
    }
}
