/*
 * Draws the value pair into one text target and colors the span between <c> and </c> in the format
 * by the sign of the first value: plus, zero or minus color. The first value has aniCount
 * subtracted and is clamped before the test. Draw listeners are called after each drawValue.
 */
using UnityEngine;

namespace CoreSystem.Expander
{
    [AddComponentMenu("Core/Value/ValueSetColorControl")]
    [DisallowMultipleComponent]
    public class ValueSetColorControl : ValueSetControl
    {
        [SerializeField]
        protected Color _colorPlus = Color.blue;

        [SerializeField]
        protected Color _colorZero = Color.white;

        [SerializeField]
        protected Color _colorMinus = Color.red;

        public override void drawValue()
        {
            double val1 = GetClamp(m_value1 - aniCount, m_min1, m_max1);
            double val2 = GetClamp(m_value2, m_min2, m_max2);

            // Hides only the image, and only when both clamped values are zero.
            bool zeroHide = (m_zeroNone &&  val1 == 0 && val2 == 0);

            if (m_TextTarget != null)
            {
                m_TextTarget.text = "";
                if (m_targetImage != null) { m_targetImage.enabled = !zeroHide; }

                int v1 = GetInt(val1);
                int m1 = GetInt(max1);
                int v2 = GetInt(val2);
                int m2 = GetInt(max2);

                if (plusOne)
                {
                    v1++;
                    m1++;
                    v2++;
                    m2++;
                }

                // The sign comes from the clamped value before plusOne, so a value of 0 displayed
                // as 1 still uses the zero color.
                string coler = ColorUtility.ToHtmlStringRGBA(_colorZero);
                if (val1 > 0)
                {
                    coler = ColorUtility.ToHtmlStringRGBA(_colorPlus);
                }
                else if (val1 < 0)
                {
                    coler = ColorUtility.ToHtmlStringRGBA(_colorMinus);
                }

                string fix = m_fix;
                // With a non-empty format, the markers always become a color tag because one of
                // the three colors always applies. An empty format is passed through untouched.
                if (!string.IsNullOrEmpty(m_fix))
                {
                    fix = m_fix.Replace("<c>", "<color=#" + coler + ">");
                    fix = fix.Replace("</c>", "</color>");
                }

                m_TextTarget.text = GetStringP(fix, v1, m1, v2, m2, m_mode);
            }

            if(_OnDrawEvent!=null)
            {
                _OnDrawEvent.Invoke(this);
            }
        }
    }
}
