/*
 * When selected, invokes call and then moves the selection to the to object on the next Update.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.Events;

public class SelectedMover : MonoBehaviour,ISelectHandler,IDeselectHandler {

	[SerializeField]
	GameObject to;

	GameObject togo;

	[SerializeField]
	UnityEvent call;

	void Start () {
	
	}

	// Update is called once per frame
	void Update () {
		if (togo != null) {
			// The EventSystem refuses a selection change while OnSelect is still running, so the
			// change happens here, and the pending target is then cleared.
			EventSystem.current.SetSelectedGameObject (togo, null);
			togo = null;
		}
	}

	#region ISelectHandler implementation

	public void OnDeselect (BaseEventData eventData)
	{
	}

	public void OnSelect (BaseEventData eventData)
	{
		call.Invoke();
		togo = to;
	}
	#endregion
}
