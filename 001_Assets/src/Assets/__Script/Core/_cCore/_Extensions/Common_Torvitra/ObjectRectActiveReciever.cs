/*
 * Forwards selection of this UI element, together with its RectTransform, to a registered
 * IObjectRectActiveReciever.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class ObjectRectActiveReciever : MonoBehaviour,ISelectHandler {

	IObjectRectActiveReciever _objectRectActiveReciever;
	RectTransform _rectTransform;

	public void Set(IObjectRectActiveReciever o){
		_objectRectActiveReciever = o;
		_rectTransform = GetComponent<RectTransform> ();
	}

	#region ISelectHandler implementation

	public void OnSelect (BaseEventData eventData)
	{
		// Set must run before the element is first selected, because both fields are assigned only
		// there.
		_objectRectActiveReciever.SetScreenFoucas (_rectTransform);
	}

	#endregion
}
