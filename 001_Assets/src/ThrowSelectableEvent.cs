/*
 * When selected, passes the selection on at the end of that frame to the neighbour set in this
 * object's Selectable navigation, in the direction given by selectDirection. The value none turns
 * the pass-through off, so the element keeps its selection.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.EventSystems;
using UnityEngine.UI;

	[AddComponentMenu("Core/Class/ThrowSelectableEvent")]
	[DisallowMultipleComponent]
	public class ThrowSelectableEvent : MonoBehaviour,ISelectHandler {

		public enum SelectDirect{
			none,up,down,left,right
		}

		public SelectDirect selectDirection;

		public void OnSelect ( BaseEventData eventData) {
			// With none, no coroutine starts and the selection stays on this element.
			if (selectDirection != SelectDirect.none) {
				StartCoroutine (ThrowEventInvoke ());
			}
		}

		IEnumerator ThrowEventInvoke(){
			// The EventSystem refuses a new selection while it is still processing the current
			// one, so the redirect waits until the end of the frame.
			yield return new WaitForEndOfFrame ();
			Debug.Log("ThrowEventInvoke.currentSelectedGameObject= " + EventSystem.current.currentSelectedGameObject);

			// If this object has no Selectable, nothing is redirected.
			var go = GetComponent<Selectable> ();
			if (go != null) {
				switch (selectDirection) {
				case SelectDirect.up:
					// Only the up case logs the selection before and after the redirect.
					Debug.Log("ThrowEventInvoke.selectOnUp= " + go.navigation.selectOnUp);
					Debug.Log("ThrowEventInvoke.currentSelectedGameObject= " + EventSystem.current.currentSelectedGameObject);
					go.navigation.selectOnUp.Select ();
					Debug.Log("ThrowEventInvoke.currentSelectedGameObject= " + EventSystem.current.currentSelectedGameObject);
					break;
				case SelectDirect.down:
					go.navigation.selectOnDown.Select ();
					break;
				case SelectDirect.left:
					go.navigation.selectOnLeft.Select ();
					break;
				case SelectDirect.right:
					go.navigation.selectOnRight.Select ();
					break;
				}
			}
		}

	}
