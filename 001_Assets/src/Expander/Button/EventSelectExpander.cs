/*
 * A Selectable that raises a parameterless UnityEvent when it becomes selected, after the base
 * Selectable has handled the selection itself.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using UnityEngine.EventSystems;
namespace CoreSystem.Expander
{
	[AddComponentMenu("Core/Expander/Navigation/EventSelectExpander")]
	[DisallowMultipleComponent]
    public class EventSelectExpander : Selectable
	{
		[SerializeField]
		private UnityEvent m_OnSelect;

		void Update() {
		}

        public override void OnSelect(BaseEventData eventData)
        {
			base.OnSelect(eventData);
			m_OnSelect.Invoke();
        }
    }
}
