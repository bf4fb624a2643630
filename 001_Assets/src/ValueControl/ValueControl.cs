/*
 * Holds the numbers, texts and sprite names that a UI widget shows, and most changes to them end
 * in a call to the virtual drawValue. Here drawValue does nothing; derived classes do the actual
 * rendering in it. Two value slots, each with a min and a max, are written through properties,
 * Set/Set2 overloads, change-detecting Check methods, DOTween tweens, or a count-up coroutine that
 * redraws every frame while the offset in aniCount shrinks. Formatting helpers floor the numbers
 * and fill composite-format templates, and they return an empty string when a template is bad.
 * Sprites are loaded through AssetLoad only when the pair of names changes, and that pair is
 * tracked in m_Image1 and m_Image2.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using System.Collections;
using System.Collections.Generic;
using TMPro;
using DG.Tweening;

namespace CoreSystem.Expander
{
	public class ValueControl : MonoBehaviour
	{
		public bool plusOne = false;

		[SerializeField]
		protected TextMeshProUGUI m_TextTarget;
		[SerializeField]
		protected TextMeshProUGUI m_TextTarget2;
		[SerializeField]
		protected bool m_zeroNone;
		[SerializeField]
		protected double m_value1;
		[SerializeField]
		protected double m_max1;
		[SerializeField]
		protected double m_min1;
		[SerializeField]
		protected double m_value2;
		[SerializeField]
		protected double m_max2;
		[SerializeField]
		protected double m_min2;
		[SerializeField]
		protected string m_text;
		[SerializeField]
		protected string m_textover;
		[SerializeField]
		protected TextMeshProUGUI m_label;
		[SerializeField]
		protected string m_fix = "{0}";
		[SerializeField]
		protected string m_mode;
		/// <summary>
		/// Names of the sprite last loaded or recorded. These fields are not serialized, so they
		/// start as null at runtime, and TestImage compares against them to skip repeated loads.
		/// </summary>
		protected string m_Image1;
		protected string m_Image2;
		/// <summary>
		/// Default number format "#;#;0": both the positive and the negative section print only the
		/// digits, with no minus sign on negatives, and zero prints as 0. For example, -5 becomes
		/// "5".
		/// </summary>
		[SerializeField]
		protected string m_mode2 = "#;#;0";
		[SerializeField]
		protected string m_fix2 = "{0}";
		[SerializeField]
		protected Image m_targetImage;
		[SerializeField]
		protected Image m_targetImage2;
		[SerializeField]
		protected bool m_toOverride = false;

		public TextMeshProUGUI TextTarget
		{
			get { return m_TextTarget; }
			set { m_TextTarget = value; }
		}
		public TextMeshProUGUI TextTarget2
		{
			get { return m_TextTarget2; }
			set { m_TextTarget2 = value; }
		}

		public bool zeroNone
		{
			get { return m_zeroNone; }
			set { m_zeroNone = value; drawValue(); }
		}

		/// <summary>
		/// Like the other numeric and text properties, the setter stores the value and then calls
		/// drawValue, so each assignment redraws. No clamping to min1 or max1 happens here.
		/// </summary>
		public double value1
		{
			get { return m_value1; }
			set { m_value1 = value; drawValue(); }
		}
		public double max1
		{
			get { return m_max1; }
			set { m_max1 = value; drawValue(); }
		}
		public double min1
		{
			get { return m_min1; }
			set { m_min1 = value; drawValue(); }
		}

		public double value2
		{
			get { return m_value2; }
			set { m_value2 = value; drawValue(); }
		}
		public double max2
		{
			get { return m_max2; }
			set { m_max2 = value; drawValue(); }
		}
		public double min2
		{
			get { return m_min2; }
			set { m_min2 = value; drawValue(); }
		}

		public string text
		{
			get { return m_text; }
			set { m_text = value; drawValue(); }
		}
		public string textover
		{
			get { return m_textover; }
			set { m_textover = value; drawValue(); }
		}
		/// <summary>
		/// Reads and writes m_label's text directly. Without a label, the getter returns "" and the
		/// setter does nothing, not even a redraw.
		/// </summary>
		public string label
		{
			get { return (m_label != null) ? m_label.text : "" ; }
			set {
				if( m_label != null ) {
					m_label.text = value;
					drawValue();
				}
			}
		}
		/// <summary>
		/// Writes straight into the second text target and, unlike label, does not call drawValue.
		/// </summary>
		public string text2
        {
            get { return (m_TextTarget2 != null) ? m_TextTarget2.text : "" ; }
			set {
				if( m_TextTarget2 != null ) {
					m_TextTarget2.text = value;
				}
			}
        }
		[SerializeField]
		public Color color { get { return m_TextTarget.color; } set { m_TextTarget.color = value; } }
		/// <summary>
		/// Returns Color.clear when there is no second text target, and ignores writes in that
		/// case.
		/// </summary>
		[SerializeField]
		public Color color2 {
			get { return (m_TextTarget2 != null) ? m_TextTarget2.color : Color.clear; }
				set {
				if( m_TextTarget2 != null ) {
					m_TextTarget2.color = value;
				}
			}
		}

		/// <summary>
		/// The four format-string properties do not call drawValue when set.
		/// </summary>
		public string mode
		{
			get { return m_mode; }
			set { m_mode = value; }
		}
		public string fix
		{
			get { return m_fix; }
			set { m_fix = value; }
		}
		public string mode2
		{
			get { return m_mode2; }
			set { m_mode2 = value; }
		}
		public string fix2
		{
			get { return m_fix2; }
			set { m_fix2 = value; }
		}

		public Image targetImage
        {
            get { return m_targetImage; }
        }
        public Image targetImage2
        {
            get { return m_targetImage2; }
        }


		/// <summary>
		/// Called after nearly every change in this class. The base version is empty, so for a
		/// plain ValueControl only the fields change.
		/// </summary>
		public virtual void drawValue()
		{
		}

		/// <summary>
		/// Null-tolerant helpers: a missing control is skipped without error.
		/// </summary>
		public static void SetValue1( ValueControl vc, double v )
		{
			if( vc != null ) {
				vc.value1 = v;
			}
		}
		public static void SetValue2( ValueControl vc, double v )
		{
			if( vc != null ) {
				vc.value2 = v;
			}
		}
		public static void SetText( ValueControl vc, string v )
		{
			if( vc != null ) {
				vc.text = v;
			}
		}

		/// <summary>
		/// Stores the text and the image names without loading any sprite. Because TestImage
		/// compares against these names, a later SetImage with the same pair counts as unchanged
		/// and loads nothing.
		/// </summary>
		public void SetTextImaage( string v1, string v2 )
		{
			SetTextImaage( v1, v2, "");
		}
		public void SetTextImaage( string v1, string v2, string v3 )
		{
			m_text = v1;
			m_Image1 = v2;
			m_Image2 = v3;
			drawValue();
		}
		public void Set( string v1 )
		{
			m_text = v1;
			drawValue();
		}
		public void Set( double v1 )
		{
			m_value1 = v1;
			drawValue();
		}
		public void Set( int v1 )
		{
			Set( (double)v1 );
		}
		public void Set( float v1 )
		{
			Set( (double)v1 );
		}

		/// <summary>
		/// Writes both numbers and redraws once, where going through the two properties would
		/// redraw twice.
		/// </summary>
		public void Set( double v1, double m1 )
		{
			m_max1 = m1;
			m_value1 = v1;
			drawValue();
		}
		public void Set( int v1, int m1 )
		{
			Set( (double)v1, (double)m1 );
		}
		public void Set( float v1, float m1 )
		{
			Set( (double)v1, (double)m1 );
		}

		public void Set2( double v1, double v2 )
		{
			m_value1 = v1;
			m_value2 = v2;
			drawValue();
		}
		public void Set2( int v1, int v2 )
		{
			Set2( (double)v1, (double)v2 );
		}
		public void Set2( float v1, float v2 )
		{
			Set2( (double)v1, (double)v2 );
		}

		public void Set2( double v1, double m1, double v2, double m2 )
		{
			m_max1 = m1;
			m_value1 = v1;
			m_max2 = m2;
			m_value2 = v2;
			drawValue();
		}
		public void Set2( int v1, int m1, int v2, int m2 )
		{
			Set2( (double)v1, (double)m1, (double)v2, (double)m2 );
		}
		public void Set2( float v1, float m1, float v2, float m2 )
		{
			Set2( (double)v1, (double)m1, (double)v2, (double)m2 );
		}

		/// <summary>
		/// Copies the bound into value1 with a single redraw. Only slot 1 has these shortcuts.
		/// </summary>
		public void SetMin()
		{
			m_value1 = m_min1;
			drawValue();
		}
		public void SetMax()
		{
			m_value1 = m_max1;
			drawValue();
		}
		public void SetActive( bool fl )
		{
			gameObject.SetActive( fl );
		}

		/// <summary>
		/// Assigns and redraws only on a change, and reports whether one happened. With value1 at
		/// 5, Check(5) returns false and draws nothing; Check(6) stores 6, redraws and returns
		/// true. The int and float overloads widen to double before this exact comparison.
		/// </summary>
		public bool Check( double v1 )
		{
			if( m_value1 != v1 ) {
				m_value1 = v1;
				drawValue();
				return true;
			}
			return false;
		}
		public bool Check( int v1 )
		{
			return Check( (double)v1 );
		}
		public bool Check( float v1 )
		{
			return Check( (double)v1 );
		}

		public bool Check2( double v1 )
		{
			if( m_value2 != v1 ) {
				m_value2 = v1;
				drawValue();
				return true;
			}
			return false;
		}
		public bool Check2( int v1 )
		{
			return Check2( (double)v1 );
		}
		public bool Check2( float v1 )
		{
			return Check2( (double)v1 );
		}

		/// <summary>
		/// A change in either the value or the max stores both and triggers one redraw.
		/// </summary>
		public bool Check( double v1, double m1 )
		{
			if( (m_value1 != v1) || (m_max1 != m1)) {
				m_max1 = m1;
				m_value1 = v1;
				drawValue();
				return true;
			}
			return false;
		}
		public bool Check( int v1, int m1 )
		{
			return Check( (double)v1, (double)m1 );
		}
		public bool Check( float v1, float m1 )
		{
			return Check( (double)v1, (double)m1 );
		}
		public static bool CheckText( Text txt, string str )
		{
			return CheckText( txt, true, str );
		}
				/// <summary>
				/// Works on a legacy Text, not TextMeshPro. When b is false the text is cleared
				/// instead of set to str, but the result still reports whether the old text
				/// differed from str.
				/// </summary>
				public static bool CheckText( Text txt, bool b, string str )
		{
			if( txt.text != str ){
				if (b) {
					txt.text = str;
				} else {
					txt.text = "";
				}
				return true;
			}
			return false;
		}

		/// <summary>
		/// Tweens linearly through the value1 property, so every tween step goes through the setter
		/// and redraws. The tweener is kept in DoValue1 for StopValue1.
		/// </summary>
		public void StartValue1( double end, float t )
		{
			DoValue1 = DOTween.To(()=> value1, x=> value1 = x, end, t).SetEase(Ease.Linear);
		}
		public void StartValue1( float t )
		{
			// The end point is max1 as read at the moment the tween starts.
			DoValue1 = DOTween.To(()=> value1, x=> value1 = x, max1, t).SetEase(Ease.Linear);
		}
		/// <summary>
		/// Complete jumps the tween to its end value, which causes one last redraw, before the
		/// handle is dropped. With no tween stored, nothing happens.
		/// </summary>
		public void StopValue1()
		{
			if( DoValue1 != null ) {
				DoValue1.Complete();
				DoValue1 = null;
			}
		}
		DG.Tweening.Tweener DoValue1;

		public void StartValue2( double end, float t )
		{
			DoValue2 = DOTween.To(()=> value2, x=> value2 = x, end, t).SetEase(Ease.Linear);
		}
		public void StartValue2( float t )
		{
			DoValue2 = DOTween.To(()=> value2, x=> value2 = x, max2, t).SetEase(Ease.Linear);
		}
		public void StopValue2()
		{
			if( DoValue2 != null ) {
				DoValue2.Complete();
				DoValue2 = null;
			}
		}
		DG.Tweening.Tweener DoValue2;

		/// <summary>
		/// Count-up state: maxCount is the jump from the old to the new value1, and aniCount is the
		/// part of that jump still to be shown, shrinking to 0.
		/// </summary>
		protected double aniCount = 0;
		protected double maxCount = 0;
		protected IEnumerator countupCoroutine = null;
		/// <summary>
		/// Halts the count-up, clears both counters and redraws. Because the coroutine handle is
		/// never cleared, this also runs after an animation has already finished.
		/// </summary>
		public void StopAnimeted()
		{
			if( countupCoroutine != null ) {
				StopCoroutine( countupCoroutine );
				aniCount = 0;
				maxCount = 0;
				drawValue();
			}
		}
		/// <summary>
		/// value1 jumps to the target at once; only aniCount animates. For example, with value1 at
		/// 100, SetAnimeted(150, 0.5f) sets maxCount to 50 and value1 to 150, and after about 0.25
		/// s aniCount is 25. A running count-up is stopped first, and an equal target returns
		/// without starting a new one.
		/// </summary>
		public void SetAnimeted( double num, float tm )
		{
			if( countupCoroutine != null ){
				StopCoroutine( countupCoroutine );
			}
			if (m_value1 == num) {
				return;
			}
			times = tm;
			maxCount = num - m_value1;
			aniCount = 0;
			m_value1 = num;
			countupCoroutine = execTransScene();
			StartCoroutine(countupCoroutine);
		}
		protected float times = 0.5f;
		/// <summary>
		/// Waits one frame before starting. Each frame it adds deltaTime and sets aniCount to
		/// maxCount times the remaining fraction. With times at 0, the float division gives
		/// infinity, which the clamp turns into 1, so the animation ends after one step. The
		/// closing lines zero both counters and redraw the settled value.
		/// </summary>
		protected IEnumerator execTransScene() 
		{
			float time = 0.0f;
			yield return 0;
			while ( time <= times ) {
				time += Time.deltaTime;
				float par = time/times;
				if (par > 1.0f) {
					par = 1.0f;
				}
				aniCount = maxCount * (1.0f - par);
				drawValue();
				yield return 0;
			}
			aniCount = 0;
			maxCount = 0;
			drawValue();
		}

		/// <summary>
		/// Zeroes both values but keeps the bounds. ValueResetMax also zeroes max1 and max2;
		/// neither touches min1 or min2.
		/// </summary>
		public void ValueReset()
		{
			m_value1 = 0;
			m_value2 = 0;
			drawValue();
		}

		public void ValueResetMax()
        {
			m_value1 = 0;
			m_value2 = 0;
			m_max1 = 0;
			m_max2 = 0;
			drawValue();
        }
		
		/// <summary>
		/// Floors rather than truncates: 2.9 gives 2 and -1.5 gives -2.
		/// </summary>
		public int GetInt( double v )
		{
			return (int)Math.Floor( v );
		}
		/// <summary>
		/// Max is applied before min, so when min is above max the result is min. For example,
		/// GetClamp(5, 10, 3) first gives 3 and then 10.
		/// </summary>
		public double GetClamp( double v, double min, double max )
		{
			if( max < v ) {
				v = max;
			}
			if( min > v ) {
				v = min;
			}
			return v;
		}

		/// <summary>
		/// When b is true, the plain placeholders {0} to {3} are removed so only the literal text
		/// remains. Placeholders with a format part, such as {0:N0}, are not matched and still get
		/// filled.
		/// </summary>
		public string GetString( string fix, double v1, double v2, double v3, double v4, bool b )
		{
			if( String.IsNullOrEmpty( fix ) ) {
				return "";
			}
			if (b) {
				fix = fix.Replace("{0}", "");
				fix = fix.Replace("{1}", "");
				fix = fix.Replace("{2}", "");
				fix = fix.Replace("{3}", "");
			}
			return GetString( fix, v1, v2, v3, v4 );
		}
		/// <summary>
		/// Each value is floored before String.Format, so 12.8 shows as 12. A template that does
		/// not parse, or that uses an index above {3}, throws a FormatException; it is caught and
		/// the result stays empty.
		/// </summary>
		public string GetString( string fix, double v1, double v2, double v3, double v4 )
		{
			string ret = "";
			if( String.IsNullOrEmpty( fix ) ) {
				return "";
			}

			try {
				if( !String.IsNullOrEmpty( fix ) ) {
					ret = String.Format( fix, (Math.Floor(v1)), (Math.Floor(v2)), (Math.Floor(v3)), (Math.Floor(v4)));
				} else {
					ret = fix;
				}
			} catch( FormatException ) {
			}
			return ret;
		}
		/// <summary>
		/// Floors each value and formats it with the numeric format pp before inserting it; in a
		/// culture using commas, 1234.7 with "#,0" gives "1,234". A template containing neither
		/// "{0" nor "{1" is returned as is, without going through String.Format.
		/// </summary>
		public string GetStringP( string fix, double v1, double v2, string pp )
		{
			string ret = "";
			if( String.IsNullOrEmpty( fix ) ) {
				return "";
			}
			try {
				if( (fix.IndexOf("{0") != -1)||(fix.IndexOf("{1") != -1)) {
					ret = String.Format(fix, (Math.Floor(v1)).ToString(pp), (Math.Floor(v2)).ToString(pp));
				} else {
					ret = fix;
				}
			} catch( FormatException ) {
			}
			return ret;
		}

		public string GetStringP( string fix, double v1, double v2, double v3, double v4, string pp )
		{
			string ret = "";
			if( String.IsNullOrEmpty( fix ) ) {
				return "";
			}
			try {
				if( (fix.IndexOf("{0") != -1)||(fix.IndexOf("{1") != -1)
				  ||(fix.IndexOf("{2") != -1)||(fix.IndexOf("{3") != -1)) {
					ret = String.Format(fix, (Math.Floor(v1)).ToString(pp), (Math.Floor(v2)).ToString(pp),
											 (Math.Floor(v3)).ToString(pp), (Math.Floor(v4)).ToString(pp));
				} else {
					ret = fix;
				}
			} catch( FormatException ) {
			}
			return ret;
		}
		/// <summary>
		/// The placeholder scan looks for "{0" to "{9", which also matches two-digit indexes such
		/// as {10}. Only indexes {0} to {9} have arguments; a higher index ends in the caught
		/// FormatException and an empty result.
		/// </summary>
		public string GetStringP( string fix, double v1, double v2, double v3, double v4, double v5, double v6, double v7, double v8, double v9, double v10, string pp )
		{
			string ret = "";
			if( string.IsNullOrEmpty( fix ) ) {
				return "";
			}
			try {
				if ( (fix.IndexOf("{0") != -1)||(fix.IndexOf("{1") != -1)||(fix.IndexOf("{2") != -1)||(fix.IndexOf("{3") != -1)||(fix.IndexOf("{4") != -1)
						||(fix.IndexOf("{5") != -1)||(fix.IndexOf("{6") != -1)||(fix.IndexOf("{7") != -1)||(fix.IndexOf("{8") != -1)||(fix.IndexOf("{9") != -1)) {
					ret = String.Format(fix, (Math.Floor(v1)).ToString(pp), (Math.Floor(v2)).ToString(pp),
											 (Math.Floor(v3)).ToString(pp), (Math.Floor(v4)).ToString(pp),
											 ( Math.Floor(v5)).ToString(pp), (Math.Floor(v6)).ToString(pp),
											 ( Math.Floor(v7)).ToString(pp), (Math.Floor(v8)).ToString(pp),
											 ( Math.Floor(v9)).ToString(pp), (Math.Floor(v10)).ToString(pp));
				} else {
					ret = fix;
				}
			} catch( FormatException ) {
			}
			return ret;
		}

		/// <summary>
		/// Returns false and changes nothing when v1 is empty. With an empty v2, only the first
		/// name is compared, yet both names are stored. Once a change is recorded, asking again
		/// with the same pair returns false.
		/// </summary>
		public bool TestImage( string v1, string v2 )
		{
			bool ret = false;
			if (!String.IsNullOrEmpty(v1)) {
				if (!String.IsNullOrEmpty(v2)) {
					ret = (m_Image1 != v1)||(m_Image2 != v2);
				} else {
					ret = (m_Image1 != v1);
				}

				if( ret ) {
					m_Image1 = v1;
					m_Image2 = v2;
				}
			}
			return ret;
		}
		public void SetImage( string v1 )
		{
			if( m_targetImage != null ) {
				SetImage( v1, "" );
			}
		}
		/// <summary>
		/// The load key is "first:second" when a second name is given and the first name alone
		/// otherwise; for example, ("icons", "sword") becomes "icons:sword". Without a target image
		/// nothing happens, and the names are not recorded either.
		/// </summary>
		public void SetImage( string v1, string v2 )
		{
			if( m_targetImage != null ) {
				if( TestImage( v1, v2 ) ) {
					m_Image1 = v1;
					m_Image2 = v2;

					Sprite hSpr = null;
					if( !String.IsNullOrEmpty(m_Image2) ) {
						hSpr = AssetLoad.Load<Sprite>( m_Image1 + ":" + m_Image2 );
					} else {
						hSpr = AssetLoad.Load<Sprite>( m_Image1 );
					}
					if( m_toOverride ) {
						m_targetImage.overrideSprite = hSpr;
					} else {
						m_targetImage.sprite = hSpr;
					}
				}
			}
		}

		/// <summary>
		/// Clears the stored names as well as the sprite, so the next SetImage with any non-empty
		/// name loads again.
		/// </summary>
		public void ResetImage()
        {
			if( m_targetImage == null ) {
				return;
			}
			m_Image1 = "";
			m_Image2 = "";
			if( m_toOverride ) {
				m_targetImage.overrideSprite = null;
			} else {
				m_targetImage.sprite = null;
			}
		}


		public void enableImage( bool b )
        {
			if( m_targetImage != null ) {
				m_targetImage.enabled = b;
			}
		}
		public void enableImage2( bool b )
        {
			if( m_targetImage2 != null ) {
				m_targetImage2.enabled = b;
			}
		}

		/// <summary>
		/// Shows exactly one of the two images, the second one when b is true. Both images must be
		/// assigned; otherwise nothing changes.
		/// </summary>
		public void SetImageShift( bool b )
        {
			if ((m_targetImage != null)&&(m_targetImage2 != null)) {
				m_targetImage.enabled = !b;
				m_targetImage2.enabled = b;
			}
		}

		
		/// <summary>
		/// Editor hook: when no text target is set, it takes a TextMeshProUGUI from this object, or
		/// else from a direct child named "Value", then redraws.
		/// </summary>
		protected virtual void OnValidate()
        {
			if( m_TextTarget == null ) {
				TextMeshProUGUI target = GetComponent<TextMeshProUGUI>();
				if( target != null ) {
					m_TextTarget = target;
				} else {
					Transform obj = transform.Find( "Value" );
					if( obj != null ) {
						target = obj.GetComponent<TextMeshProUGUI>();
						if( target != null ) {
							m_TextTarget = target;
						}
					}
				}
			}
			drawValue();
        }

        /// <summary>
        /// Editor defaults: both slots get the range 0 to 999999, and the text target is reassigned
        /// from this object. If m_text is empty, the target's current text is copied into it.
        /// </summary>
        protected virtual void Reset()
        {
			m_value1 = 0;
			m_max1 = 999999;
			m_min1 = 0;
			m_value2 = 0;
			m_max2 = 999999;
			m_min2 = 0;
			m_TextTarget = GetComponent<TextMeshProUGUI>();
			if( m_TextTarget != null ) {
				if( !String.IsNullOrEmpty( m_TextTarget.text )){
					if( String.IsNullOrEmpty( m_text )){
						m_text = m_TextTarget.text;
					}
				}
			}
        }

	}
}
