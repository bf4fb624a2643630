/*
 * Shows a value as a row of slots. m_ImageTarget and m_BarTarget are paired by index: the image
 * sets visibility and the bar carries the fill. The value is clamped to m_min1..m_max1. Slots
 * below the whole part are filled, the slot at the whole part gets the fraction, and slots at or
 * past the floored maximum are hidden.
 */
using UnityEngine;
using UnityEngine.UI;

namespace CoreSystem.Expander
{
    [AddComponentMenu("Core/Value/ValueSp2Control")]
    [DisallowMultipleComponent]
    public class ValueSp2Control : ValueControl
    {
        [SerializeField]
        protected Image[] m_ImageTarget;

        [SerializeField]
        protected Image[] m_BarTarget;

        public override void drawValue()
        {
            double val1 = m_value1;

            if (m_max1 < val1)
            {
                val1 = m_max1;
            }

            if (m_min1 > val1)
            {
                val1 = m_min1;
            }

            int v1 = (int)Mathf.Floor((float)val1);

            for (int i = 0; i < m_ImageTarget.Length; i++)
            {
                if(m_ImageTarget[i] == null)
                {
                    continue;
                }

                // With value 2.5 and max 4, bars 0 to 2 get fill 1 and bar 3 gets 0, and all four
                // images show.
                bool active = (i < Mathf.Floor((float)m_max1));

                if (val1 > i)
                {
                    m_BarTarget[i].fillAmount = 1;
                }
                else
                {
                    m_BarTarget[i].fillAmount = 0;
                }
                m_ImageTarget[i].gameObject.SetActive(active);
            }
            // Runs after the loop so the fraction replaces the full fill the loop gave that slot:
            // 2.5 leaves bar 2 at 0.5. A whole value such as 3 sets bar 3 to 0, which it already
            // was.
            if (v1 >= 0 && v1 < m_BarTarget.Length)
            {
                m_BarTarget[v1].fillAmount = (float)(val1 % 1);
            }
        }
    }
}
