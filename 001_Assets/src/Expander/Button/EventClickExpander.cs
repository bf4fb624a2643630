/*
 * Raises its serialized ExpanderButtonEvent on every pointer click, passing this object, the
 * click's pointer data and buttonIndex, with no drop object or extra data.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
namespace CoreSystem.Expander
{
    [AddComponentMenu("Core/Expander/Navigation/EventClickExpander")]
    [DisallowMultipleComponent]
    public class EventClickExpander : MonoBehaviour,
        IPointerClickHandler
    {
        public int buttonIndex = 0;
        [SerializeField]
        private ExpanderButtonEvent m_OnClick;

        void Update()
        {
        }
        public void OnPointerClick(PointerEventData eventData)
        {
            m_OnClick.Invoke(new ButtonEventData(this.gameObject, null, eventData, buttonIndex, null));
        }
    }
}
