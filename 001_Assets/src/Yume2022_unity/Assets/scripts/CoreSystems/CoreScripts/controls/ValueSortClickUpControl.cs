/*
 * Steps a label through _count entries on each click of the ButtonExpander on this object,
 * wrapping at the end. The text comes from text resource _file under the key _name followed by the
 * index. The index lives in _index, or in PlayerPrefs through the base class when _sid is set, so
 * it persists. Each step passes the new index to _OnDrawEvent listeners.
 */
using UnityEngine;
using UnityEngine.Events;
using TMPro;

namespace CoreSystem.Expander
{
    [AddComponentMenu("Core/Value/ValueSortClickUpControl")]
    [DisallowMultipleComponent]
    public class ValueSortClickUpControl : ValueSavedBaseControl
    {
        protected override string _key { get { return "ValueSortClickUpControl_"; } }

        [SerializeField]
        private int _count = 2;

        string[] values;
        /// <summary>
        /// values is built in Awake, so max and DrawUpdate rely on Awake having run.
        /// </summary>
        int max { get { return values.Length; } }

        [SerializeField]
        private GameObject[] arrow;

        [SerializeField]
        int _index;

        public int index
        {
            get
            {
                // With a save id, a first read stores 0 and every read parses the stored string
                // again.
                if (!string.IsNullOrEmpty(_sid))
                {
                    CheckSave("0");
                    return int.Parse(GetSave());
                }
                else
                {
                    return _index;
                }
            }
            set
            {
                if (!string.IsNullOrEmpty(_sid))
                {
                    SetSave(value.ToString());
                }
                else
                {
                    _index = value;
                }
            }
        }

        public int indexs
        {
            get
            {
                return index;
            }
        }

        [SerializeField]
        private TextMeshProUGUI label;

        [SerializeField]
        string _file;

        [SerializeField]
        string _name;

        [SerializeField]
        OnDrawEvent _OnDrawEvent;

        [System.Serializable]
        public class OnDrawEvent : UnityEvent<int>
        { };

        void Awake()
        {
            values = new string[_count];
            for (int i = 0; i < values.Length; i++)
            {
                // Keys are _name plus the index: _name sort_ with _count 3 gives sort_0, sort_1
                // and sort_2.
                values[i] = _name + i;
            }
        }

        // Start is called before the first frame update
        void Start()
        {
            // Needs a ButtonExpander on the same object. Its clicks advance the value, and the
            // label is drawn once here.
            GetComponent<ButtonExpander>().AddClick(OnShiftValue);
            DrawUpdate();
        }

        public void DrawUpdate()
        {
            label.text = TextResource.Get(_file, values[index]);
        }

        public void SetIndex(int n)
        {
            // An index of _count or more is pulled back to the last entry.
            index = n;
            if(index >= max)
            {
                index = max - 1;
            }
            DrawUpdate();
        }

        public void OnShiftValue(ButtonEventData e)
        {
            // Wraps after the last entry: with 3 entries, index 2 goes to 0.
            index++;
            if (index >= max) { index = 0; }
            DrawUpdate();
            if(_OnDrawEvent!=null)
            {
                _OnDrawEvent.Invoke(index);
            }
        }

        public void OnPrevValue(ButtonEventData e)
        {
            // Steps backwards, so index 0 wraps to max - 1. Start does not connect this handler to
            // a button.
            index--;
            if (index < 0) { index = max-1; }
            DrawUpdate();
            if (_OnDrawEvent != null)
            {
                _OnDrawEvent.Invoke(index);
            }
        }
    }
}
