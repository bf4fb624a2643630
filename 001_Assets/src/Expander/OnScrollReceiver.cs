/*
 * Turns mouse wheel events on this UI object into one of two serialized callbacks, so a value can
 * be stepped up or down by scrolling.
 */
namespace CoreSystem.Expander
{
	using UnityEngine;
	using UnityEngine.Events;
    using UnityEngine.EventSystems;

	[AddComponentMenu("Core/Value/OnScrollReceiver")]
	[DisallowMultipleComponent]
    public class OnScrollReceiver : MonoBehaviour, IScrollHandler {
		[System.Serializable]
		public class OnScrollReceiverEvent : UnityEvent {}
		
		[SerializeField] OnScrollReceiverEvent _callbackAdd = null;
		[SerializeField] OnScrollReceiverEvent _callbackSub = null;

		// Awake
		void Awake() {
		}

		//初期
		void Start() {
		}
		
		// スクロールホイール感知
		public void OnScroll(PointerEventData eventData) {
			// Nothing fires unless both callbacks are assigned, and a zero vertical delta fires
			// neither.
			if(_callbackAdd != null && _callbackSub != null) {
				// A positive y such as 1 goes to _callbackSub and a negative y to _callbackAdd.
				if(eventData.scrollDelta.y > 0) {
					_callbackSub.Invoke();
				} else if(eventData.scrollDelta.y < 0) {
					_callbackAdd.Invoke();
				}
			}
		}
	}
}
