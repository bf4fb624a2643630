/*
 * Holds inspector references to an expander event target and a Text, one instance per GameObject,
 * with no behaviour of its own.
 */
using UnityEngine;
using UnityEngine.UI;

namespace CoreSystem {
	[AddComponentMenu("Core/Value/valueButtonIndexControl")]
	[DisallowMultipleComponent]
	public class valueButtonIndexControl : MonoBehaviour {
		/// <summary>
		/// 項目名
		/// </summary>
		[SerializeField]
		Expander.ExpanderEventBase _Tartget;

		/// <summary>
		/// 項目名
		/// </summary>
		[SerializeField]
		Text _Number;
	}
}
