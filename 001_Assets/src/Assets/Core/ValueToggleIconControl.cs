/*
 * Shows a bool as one of two sprites on a button's icon, flips it on click and reports the new
 * state through _OnDrawEvent.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using System;

namespace CoreSystem.Expander
{
	[AddComponentMenu("Core/Value/ValueToggleIconControl")]
	[DisallowMultipleComponent]
	public class ValueToggleIconControl : ValueSavedBaseControl
	{
		[Serializable]
		public class ControlEvent : UnityEvent<bool>{}

		[SerializeField]
		private bool _enable = false;
		public bool enable
		{
			get
			{
				// With _sid set, the value lives in the save store as "1" or "0". CheckSave
				// receives "0" before the read, and any stored text other than "1" reads as false.
				if(!string.IsNullOrEmpty(_sid))
				{
					CheckSave("0");
					return GetSave() == "1";
				}
				return _enable;
			}
			set
			{
				if(!string.IsNullOrEmpty(_sid))
				{
					// The saved branch leaves _enable untouched.
					SetSave(value? "1" : "0");
					return;
				}
				_enable = value;
			}
		}

		[SerializeField]
		private ButtonExpander _toggle;
		
		[SerializeField]
		private Sprite _enableicon;
		
		[SerializeField]
		private Sprite _disableicon;
		
		[SerializeField]
		private ControlEvent _OnDrawEvent;

		private void Awake()
		{
		}

		private void Start()
		{
			if(_toggle != null)_toggle.AddClick(OnToggleValue);
			DrawUpdate();
		}

		public void DrawUpdate()
		{
			if(_toggle != null) _toggle.IconTarget.sprite = enable ? _enableicon : _disableicon;
		}

		public void SetToggle(bool n)
		{
			enable = n;
			DrawUpdate();
		}

		public void OnToggleValue(ButtonEventData e)
		{
			// The toggled value is read back through the getter, so the event reports what was
			// stored.
			enable = !enable;
			DrawUpdate();
			if(_OnDrawEvent != null)_OnDrawEvent.Invoke(enable);
		}
	}
}
