// Stand-in for Unity's UnityEngine.UI.Text (not the real engine): a graphic that keeps its text and font size.
// Nothing is laid out: preferredWidth/preferredHeight are a plain estimate, each character (rich-text tags
// left out) counted as fontSize wide and each line as fontSize × lineSpacing high.
using System.Text.RegularExpressions;

namespace UnityEngine.UI
{
    public class Text : MaskableGraphic
    {
        [SerializeField] protected string m_Text = string.Empty;
        [SerializeField] int m_FontSize = 14;
        [SerializeField] float m_LineSpacing = 1f;
        [SerializeField] bool m_RichText = true;

        public virtual string text { get { return m_Text; } set { m_Text = value ?? string.Empty; } }

        string[] Lines()
        {
            string s = m_RichText ? Regex.Replace(m_Text, "<[^<>]*>", "") : m_Text;
            return s.Replace("\r\n", "\n").Split('\n');
        }

        public virtual float preferredWidth
        {
            get
            {
                int longest = 0;
                foreach (var l in Lines()) if (l.Length > longest) longest = l.Length;
                return longest * (float)m_FontSize;
            }
        }

        public virtual float preferredHeight
        {
            get { return m_Text.Length == 0 ? 0f : Lines().Length * m_FontSize * m_LineSpacing; }
        }
    }
}
