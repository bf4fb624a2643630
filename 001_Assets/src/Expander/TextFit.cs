/*
 * Resizes the target RectTransform to the preferred width and/or height of the legacy Text on this
 * object. Setting text refits it automatically, but setting color does not.
 */
namespace CoreSystem.Expander
{
	using UnityEngine;
	using UnityEngine.UI;

	//テキストをもとに大きさを決める
	public class TextFit : MonoBehaviour {
		
		[SerializeField] bool	HorizontalFit;
		[SerializeField] bool	VerticalFit;
		[SerializeField] RectTransform target;
		
		private Text _uiText;
		public Text uiText {
			get {
				_uiText = _uiText ?? GetComponent<Text>();
				return _uiText;
			}
		}
		
		public string text { 
			get { return uiText.text; }
			set { 
				uiText.text = value; 
				SetFit();
			}
		}
		
		public Color color { 
			get { return uiText.color; }
			set { uiText.color = value; }
		}
		
		// Use this for initialization
		void Start () {
		}
		
		// Update is called once per frame
		void Update () {
		}
		
		public void SetFit() {
			var v = target.sizeDelta;
			// Example: with only HorizontalFit set, sizeDelta (80,30) and preferredWidth 120 give
			// (120,30).
			target.sizeDelta = new Vector2(
				HorizontalFit ? uiText.preferredWidth: v.x,
				VerticalFit ? uiText.preferredHeight: v.y
			);
		}
	}
}
