/*
 * Added by ListExpander to each buffered item to report selection back to it. OnSelect passes the
 * item's Selectable to ListExpander.SetSelect. For items given a scroll direction, it also defers
 * SetDataUpperEvent to the end of the frame.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

namespace CoreSystem.Expander
{
	[DisallowMultipleComponent]
	public class ListExpanderReciever : MonoBehaviour ,ISelectHandler
	{
		ListExpander _reciever;
		RectTransform _rectTransform;
		public int listIndex = -1;
		public ListExpander.SelectDirect selectDirection;

		public void Set(ListExpander o)
		{
			_reciever = o;
			_rectTransform = GetComponent<RectTransform>();
		}

		#region ISelectHandler implementation

		public void OnSelect(BaseEventData eventData)
		{
			if (_reciever!=null)
			{
				Selectable s = GetComponent<Selectable>();
				_reciever.SetSelect(s);
				if (selectDirection != ListExpander.SelectDirect.none)
				{
					StartCoroutine(ThrowEventInvoke(s));
				}
			}
		}

		/// <summary>
		/// Returns the neighbour in selectDirection, or s itself for none and fit.
		/// </summary>
		private Selectable GetSelectDirection(Selectable s)
		{
			if (s == null)
			{
				return null;
			}

			switch (selectDirection)
			{
				case ListExpander.SelectDirect.up:
					return s.navigation.selectOnUp;

				case ListExpander.SelectDirect.down:
					return s.navigation.selectOnDown;

				case ListExpander.SelectDirect.left:
					return s.navigation.selectOnLeft;

				case ListExpander.SelectDirect.right:
					return s.navigation.selectOnRight;
			}

			return s;
		}

		/// <summary>
		/// The scroll runs after the frame's rendering rather than inside the select callback.
		/// </summary>
		IEnumerator ThrowEventInvoke(Selectable sc)
		{
			yield return new WaitForEndOfFrame();
			_reciever.SetDataUpperEvent(selectDirection);
		}
		#endregion
	}
}
