/*
 * Cycles a label through _count text entries looked up with TextResource.Get from _file, under
 * keys built as _name plus the index. Each click on the ButtonExpander on the same object advances
 * the index, wraps it, and reports the new index.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using System;
using TMPro;

namespace CoreSystem.Expander
{
	[AddComponentMenu("Core/Value/ValueToggleUpControl")]
	[DisallowMultipleComponent]
	public class ValueToggleUpControl : MonoBehaviour
	{
		[Serializable]
		public class OnDrawEvent : UnityEvent<int>{}

		string[] values;
		private int max{ get{ return values.Length; } }
		[SerializeField]
		private int _index = 0;
		public int index
		{
			get {return _index;}
			set {SetIndex(value);}
		}
		public int indexs{ get { return _index; } }

		[SerializeField]
		TextMeshProUGUI label;

		[SerializeField]
		private int _count = 2;
		[SerializeField]
		private string _file;
		[SerializeField]
		private string _name;
		
		[SerializeField]
		private OnDrawEvent _OnDrawEvent;
		

		private void Awake()
		{
			// For example, _name "opt" and _count 3 give the keys opt0, opt1 and opt2.
			values = new string[_count];
			for(int i=0;i<values.Length;i++)
			{
				values[i] = _name+i.ToString();
			}
		}

		private void Start()
		{
			GetComponent<ButtonExpander>().AddClick(OnShiftValue);
			DrawUpdate();
		}

		public void DrawUpdate()
		{
			label.text = TextResource.Get(_file, values[_index], false);
		}

		public void SetIndex(int n)
		{
			_index = n;
			// Only the upper end is clamped: values past the last entry become max - 1.
			if(_index >= max) _index = max - 1;
			DrawUpdate();
		}

		public void OnShiftValue(ButtonEventData e)
		{
			_index++;
			// With two entries, index 1 steps to 2 and wraps to 0.
			if(_index  >= max)
			{
				_index = 0;
			}
			DrawUpdate();
			if(_OnDrawEvent != null)_OnDrawEvent.Invoke(_index);
		}
	}
}
