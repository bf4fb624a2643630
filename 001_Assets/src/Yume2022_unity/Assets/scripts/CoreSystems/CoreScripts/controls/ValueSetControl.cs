/*
 * Renders the inherited pair of values into one text target through GetStringP, then calls
 * ValueSetControlEvent listeners with itself. The first value is reduced by aniCount, both values
 * are clamped to their ranges, and plusOne can raise values and maxima by one. The color variants
 * derive from this class and invoke the same _OnDrawEvent.
 */
using System;
using UnityEngine.Events;
using UnityEngine;
using UnityEngine.UI;
using TMPro;

namespace CoreSystem.Expander
{
    [AddComponentMenu("Core/Value/valueSetControl")]
    [DisallowMultipleComponent]
    public class ValueSetControl : ValueControl
    {
        [SerializeField]
        protected ValueSetControlEvent  _OnDrawEvent;
        public override void drawValue()
        {
            double val1 = GetClamp(m_value1 - aniCount, m_min1, m_max1);
            double val2 = GetClamp(m_value2, m_min2, m_max2);

            // The text is disabled only when zero hiding is on and both values are zero; one
            // nonzero value keeps it shown.
            bool zeroHide = (m_zeroNone && val1 == 0 && val2 == 0);

            if (m_TextTarget != null)
            {
                if (m_TextTarget != null)
                {
                    m_TextTarget.enabled = !zeroHide;
                }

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

                // The first four numbers are clamped and adjusted by plusOne. The other six are
                // GetInt of the stored fields without clamping, aniCount or plusOne.
                m_TextTarget.text = GetStringP(m_fix, v1, m1, v2, m2,
                    GetInt(m_value1), GetInt(m_min1), GetInt(m_max1), GetInt(m_value2), GetInt(m_min2), GetInt(m_max2)
                    , m_mode);
            }

            if(_OnDrawEvent!=null)
            {
                _OnDrawEvent.Invoke(this);
            }
        }
    }
    /// <summary>
    /// Serializable so listeners can be wired in the inspector; each receives the control that
    /// drew.
    /// </summary>
    [Serializable]
    public class ValueSetControlEvent : UnityEvent<ValueSetControl> { };
}
