/*
 * Invokes m_OnWheelUp or m_OnWheelDown when the wheel moves over this UI object, as long as
 * isWheelEnable is true.
 */
namespace CoreSystem.Expander
{
	using UnityEngine;
	using UnityEngine.Events;
	using UnityEngine.EventSystems;

	//ホイール作動
	[AddComponentMenu("Core/Expander/Button/WheelExpander")]
	[DisallowMultipleComponent]
	public class WheelExpander : MonoBehaviour, IScrollHandler {
		[SerializeField] protected GameObject	m_ParentControl;
        
		 //upの行動
		[SerializeField] protected UnityEvent m_OnWheelUp;
		
		 //downの行動
		[SerializeField] protected UnityEvent m_OnWheelDown;

		public bool isWheelEnable = true;
		
		void Update() {
			
		}
		
        public void OnScroll(PointerEventData eventData) {
        	if(isWheelEnable)
        	{
				// A dead zone of 0.1 ignores tiny deltas. A negative y such as -1 fires
				// m_OnWheelUp, and a positive one fires m_OnWheelDown.
				if(eventData.scrollDelta.y < -0.1f) m_OnWheelUp.Invoke();
				else if(eventData.scrollDelta.y > 0.1f) m_OnWheelDown.Invoke();
        	}
        }
	}
}
