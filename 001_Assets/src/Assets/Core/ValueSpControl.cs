/*
 * Draws two fill images against the fixed scale m_SpMax. The first shows the floored upper limit
 * m_max1. The second shows the floored current value after it is clamped into m_min1..m_max1.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using UnityEngine.Serialization;
using System;
using TMPro;
using CoreSystem.Expander;
using DG.Tweening;
using CoreSystem;
using CoreSystem.SoundManager;

namespace CoreSystem.Expander
{
	[DisallowMultipleComponent]
	public class ValueSpControl : ValueControl
	{
		[SerializeField]
		protected Image m_ImageTarget1;

		[SerializeField]
		protected Image m_ImageTarget2;

		[SerializeField]
		protected int m_SpMax;

		public override void drawValue()
		{
			var sp = m_value1;
			if(m_max1 < sp)sp = m_max1;
			if(m_min1 > sp)sp = m_min1;
			
			if(m_ImageTarget1 != null)
			{
				// For example, with max 80, value 95 and m_SpMax 100, the value clamps to 80, so
				// both fills are 0.8.
				m_ImageTarget1.fillAmount = (float)(Math.Floor(m_max1) / m_SpMax);
			}
			if(m_ImageTarget2 != null)
			{
				m_ImageTarget2.fillAmount = (float)(Math.Floor(sp) / m_SpMax);
			}
		}
	}
}
