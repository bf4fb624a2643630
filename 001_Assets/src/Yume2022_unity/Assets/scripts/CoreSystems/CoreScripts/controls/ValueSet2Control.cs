/*
 * Writes two values into two text targets, each formatted through GetStringP with its own prefix
 * and mode. The first value is shifted by aniCount before clamping. The second text target is
 * hidden when zero hiding is on and the second value is zero.
 */
using UnityEngine;
using TMPro;

namespace CoreSystem.Expander
{
    [AddComponentMenu("Core/Value/valueSet2Control")]
    [DisallowMultipleComponent]
    public class ValueSet2Control : ValueControl
    {
        [SerializeField]
        private Color _TextColor = Color.white;

        public override void drawValue()
        {
            double val1 = GetClamp(m_value1 - aniCount, m_min1, m_max1);
            double val2 = GetClamp(m_value2, m_min2, m_max2);

            // Only the second value decides hiding, and only the second target is disabled.
            bool zeroHide = m_zeroNone && val2 == 0;

            if (m_TextTarget != null)
            {
                int v1 = GetInt(val1);
                int m1 = GetInt(max1);

                // plusOne raises both the value and the maximum by one, so value 0 of max 4 is
                // passed as 1 and 5.
                if (plusOne)
                {
                    v1++;
                    m1++;
                }

                m_TextTarget.text = GetStringP(m_fix, v1, m1, m_mode);
            }

            if (m_TextTarget2 != null)
            {
                if (m_TextTarget2 != null)
                {
                    m_TextTarget2.enabled = !zeroHide;
                }

                int v2 = GetInt(val2);
                int m2 = GetInt(max2);

                if (plusOne)
                {
                    v2++;
                    m2++;
                }

                m_TextTarget2.text = GetStringP(m_fix2, v2, m2, m_mode2);
            }
        }

        /// <summary>
        /// Colors both number targets but leaves m_label unchanged, unlike SetColorAll.
        /// </summary>
        public void SetColorNum(Color co)
        {
            m_TextTarget.color = co;
            m_TextTarget2.color = co;
        }

        public void SetColorAll(Color co)
        {
            m_label.color = co;
            m_TextTarget.color = co;
            m_TextTarget2.color = co;
        }
    }
}
