/*
 * Keeps a single selected page index and checks the one button whose array position equals it.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using System;

namespace CoreSystem.Expander
{
	[AddComponentMenu("Core/Value/ValueTabControl")]
	public class ValueTabControl : MonoBehaviour
	{
		[Serializable]
		public class ControlEvent : UnityEvent<int>{}

		[SerializeField]
		private int _page = 0;
		public int page
		{
			get{ return _page; }
			// Setting the page only redraws; the draw event fires only from a button click.
			set{ SetPage(value); }
		}
		
		[SerializeField]
		private ButtonExpander[] _buttons;
		public ButtonExpander[] buttons{ get{ return _buttons; } }
		
		[SerializeField]
		private ControlEvent _OnDrawEvent;
		

		private void Awake()
		{
		}

		private void Start()
		{
			for(int i=0;i<_buttons.Length;i++)
			{
				_buttons[i].AddClick(OnButton);
			}
		}

		public void DrawUpdate()
		{
			for(int i=0;i<_buttons.Length;i++)
			{
				// A page outside 0..Length-1 leaves every button unchecked.
				_buttons[i].SetActiveCheck(_page == i);
			}
		}

		public void SetPage(int n)
		{
			_page = n;
			DrawUpdate();
		}

		public void OnButton(ButtonEventData e)
		{
			// The clicked button's buttonIndex becomes the page, so the check lands on that button
			// only if its buttonIndex equals its array position.
			_page = e.buttonIndex;
			DrawUpdate();
			if(_OnDrawEvent != null)_OnDrawEvent.Invoke(_page);
		}
	}
}
