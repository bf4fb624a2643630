/*
 * Picks a label and color for the first value from threshold lists and writes both to the text
 * target.
 */
namespace CoreSystem.Expander
{
	using System.Collections.Generic;
	using UnityEngine;
	using TMPro;

	[AddComponentMenu("Core/Value/ValueClassControl")]
	[DisallowMultipleComponent]
	public class ValueClassControl : ValueControl {
		[SerializeField] List<string> m_ClassName;
		[SerializeField] List<int>    m_ClassNum;
		[SerializeField] List<Color>  m_ClassColor;
		
		//表示
		public override void drawValue() {
			double n = m_value1;
			// A zero maximum means there is no upper limit.
			if(m_max1 < n && m_max1 != 0) n = m_max1;
			if(m_min1 > n) n = m_min1;

			double m = m_value2;
			if(m_max2 < m && m_max2 != 0) m = m_max2;
			if(m_min2 > m) m = m_min2;

			if(m_TextTarget != null) {
				var col = Color.white;
				var str = "";
				for(int i=0; i<m_ClassNum.Count; i++) {
					// Every threshold above n overwrites the result, so the last match wins.
					// Thresholds 10, 50, 100 with n 30 pick index 2, and no match gives empty
					// white text.
					if(n < m_ClassNum[i]) {
						if(i < m_ClassName.Count) str = m_ClassName[i];
						if(i < m_ClassColor.Count) col = m_ClassColor[i];
					}
				}

				m_TextTarget.text = str;
				m_TextTarget.color = col;
			}
		}
	}
}
