/*
 * Holds a row of independent on/off switches as a string of '0' and '1' characters, one per
 * position. The string is kept in the serialized _enables or, when _sid is set, in the save store
 * of the base class. A click flips one character, redraws each button's icon and passes the whole
 * flag array to _OnDrawEvent. The reset button turns all flags on or all off.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using CoreSystem;

namespace CoreSystem.Expander
{
	[AddComponentMenu("Core/Value/ValueTabSwitchControl")]
	public class ValueTabSwitchControl : ValueSavedBaseControl
	{
		[Serializable]
		public class ControlEvent : UnityEvent<bool[]>{}

		protected override string _key{ get { return "ValueTabSwitchControl_"; } }

		[SerializeField]
		private string _enables = "000000000000000000000000";
		private int count{ get{ return _buttons.Length; } }

		public bool[] GetEnables()
		{
			string es = _enables;
			if(!string.IsNullOrEmpty(_sid))
			{
				CheckSave(_enables);
				es = GetSave();
			}
			// The array is as long as the string, not the button list, so DrawUpdate reads only
			// the first count entries.
			var re = new bool[es.Length];
			for(int i=0;i<es.Length;i++)
			{
				re[i] = es.Substring(i,1) == "1";
			}
			return re;
		}

		public void SetEnables(int n,bool b)
		{
			if(!string.IsNullOrEmpty(_sid))
			{
				var es = GetSave();
				// Replaces the single character at n; for example, "010" with n 2 and true becomes
				// "011".
				es = es.Remove(n,1).Insert(n,b?"1":"0");
				SetSave(es);
				return;
			}
			
			_enables = _enables.Remove(n,1).Insert(n,b?"1":"0");

		}

		private void SetEnablesNot(int n)
		{
			string es = _enables;
			if(!string.IsNullOrEmpty(_sid))
			{
				es = GetSave();
			}
			var en = es.Substring(n,1) == "1" ? "0" : "1";
			var r = es.Remove(n,1).Insert(n,en);
			if(!string.IsNullOrEmpty(_sid))
			{
				SetSave(r);
				return;
			}
			_enables = r;
		}

		[SerializeField]
		private ButtonExpander[] _buttons;
		
		[SerializeField]
		private ControlEvent _OnDrawEvent;



		private void Awake()
		{
		}

		private void Start()
		{
			for(int i=0;i<count;i++)
			{
				// Numbering the buttons here makes each click report its position to OnButton.
				_buttons[i].buttonIndex = i;
				_buttons[i].AddClick(OnButton);
			}
			DrawUpdate();
		}

		public void DrawUpdate()
		{
			var es = GetEnables();
			for(int i=0;i<count;i++)
			{
				_buttons[i].SetActiveIcon(es[i]);
			}
		}

		public void SetButton(int n,bool b)
		{
			_buttons[n].SetInteractable(b);
			DrawUpdate();
		}
		public void SetPage(int n,bool b)
		{
			SetEnables(n,b);
			DrawUpdate();
		}

		public void OnButton(ButtonEventData e)
		{
			SetEnablesNot(e.buttonIndex);
			DrawUpdate();
			if(_OnDrawEvent != null)
			{
				var es = GetEnables();
				_OnDrawEvent.Invoke(es);
			}
		}

		public void OnResetButton(ButtonEventData e)
		{
			var es = GetEnables();
			var en = 0;
			for(int i=0;i<es.Length;i++)
			{
				if(es[i])en++;
			}
			// If every flag, including those beyond the buttons, is on, all go off; any off flag
			// turns all on.
			if(en == es.Length)
			{
				_enables = "000000000000000000000000";
			}
			else
			{
				_enables = "111111111111111111111111";
			}
			
			SetSave(_enables);

			DrawUpdate();
			if(_OnDrawEvent != null)
			{
				var e1 = GetEnables();
				_OnDrawEvent.Invoke(e1);
			}
		}

	}
}
