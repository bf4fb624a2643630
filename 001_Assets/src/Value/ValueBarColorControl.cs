/*
 * Draws a value as text and as a fill image whose color marks a full bar, and tints a background
 * image once the fill ratio drops below _backMin.
 */
namespace CoreSystem.Expander
{
    using UnityEngine;
    using UnityEngine.UI;
    using TMPro;

	//体力バーの色変え処理つき
	[AddComponentMenu("Core/Value/ValueBarColorControl")]
	[DisallowMultipleComponent]
	public class ValueBarColorControl : ValueControl {
		[SerializeField] protected Image _ImageTarget;
        public Image ImageTarget{ get{ return _ImageTarget; } }
        
		[SerializeField] protected Image _ImageBackTarget;
        public Image ImageBackTarget{ get{ return _ImageBackTarget; } }
        
		[SerializeField] protected Color _colorMax = new Color(0f,0.6f,1f,1f);
        public Color colorMax{ get{ return _colorMax; } }

		[SerializeField] protected Color _colorNow = new Color(0f,1f,0.5f,1f);
        public Color colorNow{ get{ return _colorNow; } }

		/// <summary>
		/// Not serialized, so it stays 0.25 unless a subclass changes it.
		/// </summary>
		protected float _backMin = 0.25f;  //0.01-1
        public float backMin{ get{ return _backMin; } }

		[SerializeField] protected Color _colorBack = new Color(0.25f,0.25f,0.25f,1f);
        public Color colorBack{ get{ return _colorBack; } }

		[SerializeField] protected Color _colorBackMin = new Color(1f,0f,0f,1f);
        public Color colorBackMin{ get{ return _colorBackMin; } }
        
		override
		public void drawValue() {
			double n = GetClamp(m_value1-aniCount, m_min1, m_max1);
			
			if(m_TextTarget != null) {
				// Only the first value and its maximum are shown; the second pair is passed as
				// zeros.
				m_TextTarget.text = GetString(m_fix, GetInt(n), GetInt(m_max1), 0, 0);
			}

			var ratio = (float)(n / m_max1);
			if(_ImageTarget != null) {
				_ImageTarget.fillAmount = ratio;
				// Example: max 100 and n 20 give fill 0.2 with _colorNow, and since 0.2 < 0.25 the
				// background becomes _colorBackMin. _colorMax needs n exactly equal to the
				// maximum.
				_ImageTarget.color = (n == m_max1) ? _colorMax: _colorNow;
			} if(_ImageBackTarget != null) {
				_ImageBackTarget.color = (ratio < _backMin) ? _colorBackMin: _colorBack;
			}
		}
	}
}
