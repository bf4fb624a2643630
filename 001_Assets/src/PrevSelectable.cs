/*
 * Selectable that handles selection as usual and then fires ThrowEvent at the end of that frame;
 * it also declares a static Selectable slot.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.EventSystems;
using UnityEngine.Events;
using UnityEngine.UI;

	[AddComponentMenu("Core/ThrowSelectable")]
	[DisallowMultipleComponent]
	public class PrevSelectable : Selectable {

		public static Selectable PrevSelect;

		public UnityEvent ThrowEvent;

		public override void OnSelect ( BaseEventData eventData) {
			base.OnSelect (eventData);
			StartCoroutine (ThrowEventInvoke ());
		}

		public IEnumerator ThrowEventInvoke(){
			// Waiting for the end of the frame lets the rest of that frame's selection handling
			// finish before listeners run.
			yield return new WaitForEndOfFrame ();
			ThrowEvent.Invoke ();
		}

	}
