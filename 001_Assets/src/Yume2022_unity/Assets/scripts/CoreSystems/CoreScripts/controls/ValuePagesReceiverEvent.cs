/*
 * Passes mouse-wheel events from this object to the ValuePagesReceiver given through
 * SetParentEvent. Scrolls that arrive before a parent is set are dropped.
 */
using UnityEngine;
using UnityEngine.EventSystems;

namespace CoreSystem.Expander
{
    public class ValuePagesReceiverEvent : MonoBehaviour, IScrollHandler
    {
        private ValuePagesReceiver parentEvent;
        private void Awake()
        {

        }

        private void Start()
        {

        }

        public void SetParentEvent(ValuePagesReceiver p)
        {
            parentEvent = p;
        }


        public void OnScroll(PointerEventData eventData)
        {
            if (parentEvent != null)
            {
                parentEvent.OnScroll(eventData);
            }
        }
    }
}
