/*
 * Writes a stat line: the current value (m_value1 minus aniCount, truncated) padded to three
 * characters, then a coloured arrow with the gap to m_value2. When both are zero it writes
 * nothing.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using TMPro;
using CoreSystem.SoundManager;

namespace CoreSystem.Expander
{
	[DisallowMultipleComponent]
	public class ValueSta2Control : ValueControl
	{
		public override void drawValue()
		{
			var vi1 = m_value1 - aniCount;
			var vi2 = m_value2;

			if(m_TextTarget != null)
			{
				int v1 = (int)vi1;
				int v2 = (int)vi2 - v1;
				string s = "{0,-3}";
				// For example, value 10 with m_value2 13 gives v2 = 3, shown as a cyan up arrow
				// with 3.
				if(v2 > 0)
				{
					s = "{0,-3} <color=cyan>↑{1}</color>";
				}
				if(v2 < 0)
				{
					s = "{0,-3} <color=red>↓{1}</color>";
				}
				if(v1 == 0 && v2 == 0)
				{
					s = "";
				}
				m_TextTarget.text = string.Format(s, v1, Mathf.Abs(v2));
			}
		}
	}
}
