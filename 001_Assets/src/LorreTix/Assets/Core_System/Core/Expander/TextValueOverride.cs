/*
 * Shows a stored text on a target value-text control while the pointer is over this object or
 * presses it with the left button, and clears that override when the pointer leaves. Enter and
 * left-press call SetTextOverride, exit calls RecallTextOverride, and both do nothing when no
 * target is assigned.
 */
using UnityEngine;
using UnityEngine.UI;

using UnityEngine.EventSystems;

namespace CoreSystem {
	[AddComponentMenu("Core/Value/TextValueOverride")]
	public class TextValueOverride : CoreMonoBehaviour, IPointerEnterHandler, IPointerDownHandler, IPointerExitHandler {
		/// <summary>
		/// 項目名
		/// </summary>
		[SerializeField]
		Expander.ValueTextControl _target;
		/// <summary>
		/// 値
		/// </summary>
		[SerializeField]
		string _text;

		public string Text {
			set {
				_text = value;
			}

			get {
				return _text;
			}
		}

		void Awake() {
		}

		// Use this for initialization
		void Start() {
		}

		// Update is called once per frame
		void Update() {
		}

		public void OnPointerDown(PointerEventData ev) {
			if(ev.button == PointerEventData.InputButton.Left) {
				SetTextOverride();
			}
		}

		public virtual void OnPointerEnter(PointerEventData ev) {
			SetTextOverride();
		}

		public virtual void OnPointerExit(PointerEventData ev) {
			RecallTextOverride();
		}

		public void SetTextOverride() {
			if(_target != null) {
				// Puts the stored text into the target's override. OnTextOverride is an empty hook
				// called after each change.
				_target.textover = _text;
				OnTextOverride();
			}
		}

		public void RecallTextOverride() {
			if(_target != null) {
				_target.ClearTextOver();
				OnTextOverride();
			}
		}

		public void SetTextOverride(string tx) {
			_text = tx;
			RecallTextOverride();
		}

		public void ClearTextOverride() {
			_text = "";
			RecallTextOverride();
		}

		public void OnTextOverride() {
		}
	}
}
