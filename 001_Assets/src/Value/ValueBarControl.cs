/*
 * Shows two values with their maxima as text through GetString, and the first value as an image
 * fill ratio.
 */
namespace CoreSystem.Expander
{
    using UnityEngine;
    using UnityEngine.UI;
    using TMPro;

	// HPMP表示制御
	// HP/MP表示＋グラス処理
	[AddComponentMenu("Core/Value/ValueBarControl")]
	[DisallowMultipleComponent]
	public class ValueBarControl : ValueControl {
		[SerializeField] protected Image m_ImageTarget;
        public Image ImageTarget { get { return m_ImageTarget; } }
        
		override
		public void drawValue() {
			double n = GetClamp(m_value1-aniCount, m_min1, m_max1);
			double m = GetClamp(m_value2, m_min2, m_max2);
			
			if(m_TextTarget != null) {
				m_TextTarget.text = GetString(m_fix, 
					GetInt(n), GetInt(m_max1), GetInt(m), GetInt(m_max2)
				);
			}

			if(m_ImageTarget != null) {
				// A zero maximum gives an empty bar. For example, n 30 of 120 gives 0.25.
				m_ImageTarget.fillAmount = m_max1 != 0 ? (float)(n / m_max1) : 0;
			}
		}
	}
}
