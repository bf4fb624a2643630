/*
 * Selectable that raises ThrowEvent at the end of the frame in which it is selected, after the
 * base selection handling.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.EventSystems;
using UnityEngine.Events;
using UnityEngine.UI;

	[AddComponentMenu("Core/Class/ThrowSelectable")]
	[DisallowMultipleComponent]
	public class ThrowSelectable : Selectable {

		public UnityEvent ThrowEvent;

		public override void OnSelect ( BaseEventData eventData) {
			base.OnSelect (eventData);
			StartCoroutine (ThrowEventInvoke ());
		}

		public IEnumerator ThrowEventInvoke(){
			// Listeners run only after that frame's selection handling is complete.
			yield return new WaitForEndOfFrame ();
			ThrowEvent.Invoke ();
		}

	}
