/*
 * Draws a text value, preferring m_textover over m_text, after optional semicolon handling. It
 * wraps the text in m_fix only when that pattern contains {0}.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using TMPro;
using CoreSystem.SoundManager;

namespace CoreSystem.Expander
{
	[AddComponentMenu("Core/Value/ValueTextControl")]
	[DisallowMultipleComponent]
	public class ValueTextControl : ValueControl
	{
		[SerializeField]
		protected bool m_split;
		[SerializeField]
		protected bool _Replace;

		public override void drawValue()
		{
			var t_text = m_text;
			if(!String.IsNullOrEmpty(m_textover))t_text = m_textover;
			t_text = TextPre(t_text);
			if(m_TextTarget != null)
			{
				if(!String.IsNullOrEmpty(m_fix) && m_fix.IndexOf("{0}") != -1)
				{
					m_TextTarget.text = string.Format(m_fix,t_text);
				}
				else 
				{
					m_TextTarget.text = t_text;
				}
			}
		}

		private string TextPre(string v)
		{
			if(m_split)
			{
				// For example, "a;b;" becomes "a", a newline, then "b".
				v = v.EndsWith(";") ? v.TrimEnd(';') : v;
				v = v.Replace(";",Environment.NewLine);
			}
			if(_Replace)
			{
				// This runs after splitting, so with both flags set it only trims.
				v = v.Replace(";","");
				v = v.TrimEnd();
				v = v.TrimStart();
			}
			return v;
		}

		public void ClearTextOver()
		{
			// Clearing the override makes drawValue fall back to m_text.
			m_textover = "";
			drawValue();
		}

	}
}
