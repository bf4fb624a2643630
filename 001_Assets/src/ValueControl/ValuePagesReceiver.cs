/*
 * Passes mouse-wheel scrolling on. With IsThrow set, the event goes to the parent GameObject's
 * scroll handler; otherwise it goes to the IScrollHandler found in Awake on the paging control's
 * object. With AttacheEvent set, Start adds a ValuePagesReceiverEvent to each direct child and
 * hands it this receiver.
 */
using CoreSystem.Expander;
using UnityEngine;
using UnityEngine.EventSystems;

namespace CoreSystem.Expander
{
	[AddComponentMenu("Core/Value/ValuePagesReceiver")]
	[DisallowMultipleComponent]
	public class ValuePagesReceiver : MonoBehaviour, IScrollHandler
	{
		[SerializeField]
		private ValuePagesBaseControl _control;
		private IScrollHandler _event = null;

		[SerializeField]
		private bool IsThrow = false;

		[SerializeField]
		private bool AttacheEvent = false;

		void Awake()
		{
			if( _control != null ) {
				// Looked up only once. If the control's object has no scroll handler, _event stays
				// null and scrolls that are not thrown are dropped.
				_event = _control.GetComponent<IScrollHandler>();
			}
		}
						// Use this for initialization
		void Start ()
		{
			if( AttacheEvent ) {
				int len = transform.childCount;
				for( int i = 0; i < len; ++i ){
					var p = transform.GetChild(i).gameObject.AddComponent<ValuePagesReceiverEvent>();
					p.SetParentEvent(this);
				}
			}
		}

		public void OnScroll(PointerEventData eventData)
		{
			if( IsThrow == true ) {
				ExecuteEvents.Execute ( this.transform.parent.gameObject, eventData, ExecuteEvents.scrollHandler );
			} else {
				if( _event != null ) {
					_event.OnScroll( eventData );
				}
			}
		}

	}
}
