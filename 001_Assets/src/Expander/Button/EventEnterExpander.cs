/*
 * Raises its serialized ExpanderButtonEvent when the pointer enters this object, but only while
 * the event's IsEvent is true, passing this object, the pointer data and buttonIndex.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
namespace CoreSystem.Expander
{
	[AddComponentMenu("Core/Expander/Navigation/EventEnterExpander")]
	[DisallowMultipleComponent]
    public class EventEnterExpander : MonoBehaviour,
        IPointerEnterHandler
	{
        public int buttonIndex = 0;
		[SerializeField]
		private ExpanderButtonEvent m_OnEnter;

		void Update() {
		}
        public void OnPointerEnter(PointerEventData eventData)
        {
            if (m_OnEnter.IsEvent)
                m_OnEnter.Invoke(new ButtonEventData(this.gameObject, null, eventData, buttonIndex, null));
        }
    }
}
