/*
 * At Start, fills the TextMeshProUGUI on this object from TextResource, keyed by _file and _name.
 * Helpers copy _name to and from the displayed text, the object name and the clipboard.
 */
namespace CoreSystem.Expander
{
	using System;
	using UnityEngine;
	using TMPro;

	//テキスト取得して自分に設定
	[AddComponentMenu("Core/Expander/TextExpander")]
	[DisallowMultipleComponent]
	public class TextExpander : MonoBehaviour {
        
        static string _FileNameCopy;
        
		[SerializeField] string _file;
		[SerializeField] string _name;
		[SerializeField] bool _split = false;  //一行ずつ取得
		
		/// <summary>
		/// Runs once, so later calls to SetFile, SetName or SetSplit do not reload the text.
		/// </summary>
		void Start() {
			GetComponent<TextMeshProUGUI>().text = TextResource.Get(_file, _name, _split);
		}
		
		public void NameToText() {
			GetComponent<TextMeshProUGUI>().text = _name;
		}
		
		public void TextToName() {
			var t = GetComponent<TextMeshProUGUI>();
			_name = t.text.Trim();
		}
		
		public void NameToTextName() {
			GetComponent<TextMeshProUGUI>().text = _name;
			gameObject.name = _name;     //ゲームオブジェクトの名前を参照可能に
		}
		
		public void TextToName(string pre) {
			var t = GetComponent<TextMeshProUGUI>();
			var n = pre + t.text.Trim();
			_name = n;
			// Example: pre "A_" and text " x " give _name "A_x", and the text is rewritten. With
			// an empty pre only _name changes.
			if(!string.IsNullOrEmpty(pre)) t.text = n;
		}
		
		public void NameToClip() {
			GUIUtility.systemCopyBuffer = _name;
		}
		
		public void SetName(string tx) {
			_name = tx;
		}
		
		public string GetName() {
			return _name;
		}
		
		public void SetFile(string tx) {
			_file = tx;
		}
		
		public void SetSplit(bool b) {
			_split = b;
		}
	}
}
