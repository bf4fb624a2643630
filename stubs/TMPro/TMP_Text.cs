// Stand-in for TextMesh Pro's TMPro.TMP_Text and TMPro.TextMeshProUGUI (not the real package): a UI graphic
// that keeps its text, font size and the number of characters shown (maxVisibleCharacters). Nothing is laid out.
using UnityEngine;
using UnityEngine.UI;

namespace TMPro
{
    public abstract class TMP_Text : MaskableGraphic
    {
        [SerializeField] protected string m_text = string.Empty;
        [SerializeField] protected float m_fontSize = 36f;
        [SerializeField] protected int m_maxVisibleCharacters = 99999;

        public virtual string text { get { return m_text; } set { m_text = value; } }
        public float fontSize { get { return m_fontSize; } set { m_fontSize = value; } }
        public int maxVisibleCharacters { get { return m_maxVisibleCharacters; } set { m_maxVisibleCharacters = value; } }
    }

    public class TextMeshProUGUI : TMP_Text
    {
    }
}
