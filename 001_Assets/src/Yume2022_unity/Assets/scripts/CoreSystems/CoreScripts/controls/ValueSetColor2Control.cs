/*
 * Draws the value pair into one text target, coloring the part of the format between <c> and </c>
 * according to the zone that holds the first value. Zones are searched in list order, and the
 * first whose inclusive x..y range contains the value wins. When no zone matches, the markers are
 * stripped so the text keeps its own color. Draw listeners are called at the end of every
 * drawValue.
 */
using System.Collections.Generic;
using UnityEngine;

namespace CoreSystem.Expander
{
    [AddComponentMenu("Core/Value/ValueSetColor2Control")]
    [DisallowMultipleComponent]
    public class ValueSetColor2Control : ValueSetControl
    {
        [SerializeField]
        private List< ValueSetColor2Control.Zones > _zonelist = new List< ValueSetColor2Control.Zones >();
        /// <summary>
        /// One inspector range: zone.x is the low bound and zone.y the high bound, both inclusive.
        /// </summary>
        [System.Serializable]
        private class Zones
        {
            public Vector2 zone = Vector2.zero;
            public Color  color = Color.white;
        }

        public override void drawValue()
        {
            double val1 = GetClamp(m_value1 - aniCount, m_min1, m_max1);
            double val2 = GetClamp(m_value2, m_min2, m_max2);

            // Needs both values at zero, and here it only hides m_targetImage.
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

                string coler = "";
                for (int i = 0; i < _zonelist.Count; i++)
                {
                    ValueSetColor2Control.Zones z = _zonelist[i];
                    // Tests the clamped value before plusOne, so with zones 0..10 and 11..20 a
                    // value of 10 takes the first color even when shown as 11.
                    if (val1 >= z.zone.x && val1 <= z.zone.y)
                    {
                        coler = ColorUtility.ToHtmlStringRGBA(z.color);
                        break;
                    }
                }

                string fix = m_fix;
                if (!string.IsNullOrEmpty(m_fix))
                {
                    if(string.IsNullOrEmpty(coler))
                    {
                        fix = m_fix.Replace("<c>", "");
                        fix = fix.Replace("</c>", "");
                    } else
                    {
                        // ToHtmlStringRGBA gives eight hex digits including alpha; opaque red
                        // gives FF0000FF, which forms a TextMeshPro rich-text color tag.
                        fix = m_fix.Replace("<c>", "<color=#" + coler + ">");
                        fix = fix.Replace("</c>", "</color>");
                    }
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
