/*
 * Formats two clamped values as signed numbers through the m_fix pattern: {0} and {2} receive the
 * signs, {1} and {3} the magnitudes. A max of 0 means no upper bound.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using TMPro;
using CoreSystem.SoundManager;

namespace CoreSystem.Expander
{
	[DisallowMultipleComponent]
	public class ValueStaControl : ValueControl
	{
		[SerializeField]
		private bool m_upd;
		
		public override void drawValue()
		{
			var v1 = m_value1 - aniCount;
			if(m_max1 < v1 && m_max1 != 0)v1 = m_max1;
			if(m_min1 > v1)v1 = m_min1;
			var v2 = m_value2;
			if(m_max2 < v2 && m_max2 != 0)v2 = m_max2;
			if(m_min2 > v2)v2 = m_min2;
			
			var s1 = "+";
			if(v1 < 0)s1 = "-";
			var s2 = "+";
			if(v2 < 0)s2 = "-";
			v1 = Mathf.Abs((int)v1);
			v2 = Mathf.Abs((int)v2);

			if(m_TextTarget != null)
			{
				string txt = "";
				txt = string.Format(m_fix, new object[]{s1,(int)v1,s2,(int)v2});
				string updu = "";
				// The arrow follows the raw m_value2 before clamping, and it is placed in front of
				// the formatted text.
				if(m_upd)
				{
					if(m_value2 > 0) updu = "<color=cyan>↑</color>";
					else if(m_value2 < 0) updu = "<color=red>↓</color>";	
				}
				m_TextTarget.text = updu + txt;
			}
		}
	}
}
