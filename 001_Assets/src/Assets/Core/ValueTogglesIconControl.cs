/*
 * Cycles a button icon through the _enableicons sprites by index. The index is kept in _enable or,
 * with _sid set, in the save store as decimal text that is parsed back on each read.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using System;

namespace CoreSystem.Expander
{
	[AddComponentMenu("Core/Value/ValueTogglesIconControl")]
	[DisallowMultipleComponent]
	public class ValueTogglesIconControl : ValueSavedBaseControl
	{
		[Serializable]
		public class ControlEvent : UnityEvent<int>{}

		[SerializeField]
		private int _enable = 0;
		public int count
		{
			get
			{
				if(!string.IsNullOrEmpty(_sid))
				{
					CheckSave($"{_enable}");
					return int.Parse(GetSave());
				}
				return _enable;
			}
			set
			{
				if(!string.IsNullOrEmpty(_sid))
				{
					// Writing also updates _enable, so the local copy follows the saved value and
					// serves as CheckSave's argument on later reads.
					SetSave($"{value}");
					_enable = value;
					return;
				}
				_enable = value;
			}
		}

		[SerializeField]
		private ButtonExpander _toggle;
		
		[SerializeField]
		private Sprite[] _enableicons;
		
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
			if(_toggle != null) _toggle.IconTarget.sprite = _enableicons[count];
		}

		public void SetToggle(int n)
		{
			count = n;
			DrawUpdate();
		}

		public void OnToggleValue(ButtonEventData e)
		{
			// With three icons the index runs 0, 1, 2, then back to 0.
			if(count >= _enableicons.Length-1)
			{
				count = 0;
			}
			else
			{
				count++;
			}
			DrawUpdate();
			if(_OnDrawEvent != null)_OnDrawEvent.Invoke(count);
		}
	}
}
