/*
 * Turns click, enter, exit, select and deselect callbacks into ExpanderButtonEvents, each carrying
 * this object and buttonIndex; select and deselect pass no event data. Clicks and selections are
 * also forwarded to the m_Throw object. A coroutine waits for the end of the current frame and
 * then uses ExecuteEvents to run the same handler type on that object.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
namespace CoreSystem.Expander
{
	[AddComponentMenu("Core/Expander/Navigation/EventExpander")]
	[DisallowMultipleComponent]
    public class EventExpander : MonoBehaviour,
        IPointerClickHandler,
        IPointerEnterHandler,
        IPointerExitHandler,
        ISelectHandler,
        IDeselectHandler
	{
        public int buttonIndex = 0;
        /// <summary>
        /// Object that receives the forwarded click and select events.
        /// </summary>
        [SerializeField]
        private GameObject m_Throw;

		[SerializeField]
		private ExpanderButtonEvent m_OnClick;
		[SerializeField]
		private ExpanderButtonEvent m_OnEnter;
		[SerializeField]
		private ExpanderButtonEvent m_OnExit;
		[SerializeField]
		private ExpanderButtonEvent m_OnSelect;
		[SerializeField]
		private ExpanderButtonEvent m_OnDeselect;

		void Update() {
        }
        public void OnPointerClick(PointerEventData eventData) {
            Debug.Log("OnPointerClick");
            m_OnClick.Invoke(new ButtonEventData(this.gameObject, null, eventData, buttonIndex, null));
            StartCoroutine(ThrowEventInvoke(m_Throw, eventData, ExecuteEvents.pointerClickHandler));
            
        }
        public void OnPointerEnter(PointerEventData eventData) {
            m_OnEnter.Invoke(new ButtonEventData(this.gameObject, null, eventData, buttonIndex, null));
        }
        public void OnPointerExit(PointerEventData eventData) {
            m_OnExit.Invoke(new ButtonEventData(this.gameObject, null, eventData, buttonIndex, null));
        }
        public void OnSelect(BaseEventData eventData)
        {
            m_OnSelect.Invoke(new ButtonEventData(this.gameObject, null, null, buttonIndex, null));
            // Forwards with null event data, because this handler gets BaseEventData while the
            // coroutine takes PointerEventData.
            StartCoroutine(ThrowEventInvoke(m_Throw, null, ExecuteEvents.selectHandler));

        }
        public void OnDeselect(BaseEventData eventData)
        {
            m_OnDeselect.Invoke(new ButtonEventData(this.gameObject, null, null, buttonIndex, null));
        }
        /// <summary>
        /// Generic over the handler interface so one coroutine can forward both clicks and
        /// selections; the wait moves the call to the end of the frame.
        /// </summary>
        public IEnumerator ThrowEventInvoke<T>(GameObject g, PointerEventData p, ExecuteEvents.EventFunction<T> f) where T : IEventSystemHandler
        {
            yield return new WaitForEndOfFrame();
            ExecuteEvents.Execute(g, p, f);
            Debug.Log("OnPointerClick.ThrowEventInvoke");
        }
    }
}
