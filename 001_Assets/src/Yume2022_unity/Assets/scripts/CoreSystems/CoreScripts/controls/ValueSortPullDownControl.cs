/*
 * Shows the chosen entry of a _count-long list in a label. A click on _target's button opens or
 * closes a pull-down built from copies of the _listsBase row template under _list. Picking a row
 * stores its index, redraws the label, informs _OnDrawEvent listeners and removes the rows. The
 * index is kept in _index, or in PlayerPrefs through the base class when _sid is set. Texts come
 * from resource _file under _name plus the index.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using TMPro;

namespace CoreSystem.Expander
{
    [AddComponentMenu("Core/Value/ValueSortPullDownControl")]
    [DisallowMultipleComponent]
    public class ValueSortPullDownControl : ValueSavedBaseControl
    {
        protected override string _key { get { return "ValueSortPullDownControl_"; } }

        [SerializeField]
        GameObject _target;

        [SerializeField]
        private int _count = 2;

        string[] values;
        int max { get { return values.Length; } }

        [SerializeField]
        int _index;

        /// <summary>
        /// With a save id, every read goes to PlayerPrefs and stores 0 first if nothing exists yet.
        /// </summary>
        public int index
        {
            get
            {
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
            set {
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

        /// <summary>
        /// True for even indexes.
        /// </summary>
        public bool up {
            get {
                return index % 2 == 0;
            }
        }
        [SerializeField]
        GameObject _list;

        [SerializeField]
        GameObject _listsBase;

        [SerializeField]
        private TextMeshProUGUI label;

        [SerializeField]
        string _file;

        [SerializeField]
        string _name;

        [SerializeField]
        OnDrawEvent _OnDrawEvent;

        /// <summary>
        /// Copies created by DrawPullDown, kept so DestroyPullDown can remove them.
        /// </summary>
        List< GameObject > _lists = new List<GameObject>();

        [System.Serializable]
        public class OnDrawEvent : UnityEvent<int>
        { };

        void Awake()
        {
            values = new string[_count];
            for (int i = 0; i < values.Length; i++)
            {
                values[i] = _name + i;
            }
        }

        // Start is called before the first frame update
        void Start()
        {
            _target.GetComponent<ButtonExpander>().AddClick(OnOpenValue);
            // The template row stays inactive; only its copies are shown, and the list starts
            // closed.
            _list.SetActive(false);
            _listsBase.SetActive(false);

            DrawUpdate();
        }

        public void DrawUpdate()
        {
            label.text = TextResource.Get(_file, values[index]);
        }

        public void SetIndex(int n)
        {
            index = n;
            if (index >= max)
            {
                index = max - 1;
            }
            DrawUpdate();
        }

        public void OnShiftValue(ButtonEventData e)
        {
            index++;
            if (index >= max) { index = 0; }
            DrawUpdate();
            if (_OnDrawEvent != null)
            {
                _OnDrawEvent.Invoke(index);
            }
        }

        public void OnPrevValue(ButtonEventData e)
        {
            index--;
            if (index < 0) { index = max - 1; }
            DrawUpdate();
            if (_OnDrawEvent != null)
            {
                _OnDrawEvent.Invoke(index);
            }
        }

        /// <summary>
        /// buttonIndex was set to the row position in DrawPullDown, so the clicked row becomes the
        /// selection directly.
        /// </summary>
        public void OnSetValue(ButtonEventData e)
        {
            index = e.buttonIndex;
            DrawUpdate();
            if (_OnDrawEvent != null)
            {
                _OnDrawEvent.Invoke(index);
            }

            DestroyPullDown();
        }

        public void OnOpenValue(ButtonEventData e)
        {
            // The list's active flag tells whether the pull-down is open, because DrawPullDown
            // activates it and DestroyPullDown deactivates it.
            if(_list.activeSelf)
            {
                DestroyPullDown();
            } else
            {
                DrawPullDown();
            }
        }

        public void DrawPullDown()
        {
            // Clearing first stops repeated opens from stacking extra sets of rows.
            DestroyPullDown();
            _list.SetActive(true);
            RectTransform basetrans =  _listsBase.GetComponent<RectTransform>();
            Vector2  sp = basetrans.anchoredPosition;
            Vector2 delta = basetrans.sizeDelta;
            for (int i = 0; i < _count; i++)
            {
                GameObject row = Instantiate(_listsBase, _list.transform);
                row.name = "value_" + i;
                // Rows stack downward one template height apart: a template at y 0 that is 40 high
                // puts row 2 at y -80.
                row.GetComponent<RectTransform>().anchoredPosition = new Vector2(sp.x, sp.y - delta.y * i);
                ButtonExpander e = row.GetComponent<ButtonExpander>();
                // Each row shows the same text the label would show for that index.
                e.MLabelTarget.text = TextResource.Get(_file, values[i]);
                e.AddClick(OnSetValue);
                e.buttonIndex = i;
                row.SetActive(true);
                _lists.Add(row);
            }
        }
        public void DestroyPullDown()
        {
            for (int i = 0; i < _lists.Count; i++)
            {
                if (_lists[i] != null)
                {
                    // Unity destroys the objects at the end of the frame, but the list is cleared
                    // now, so the next open starts empty.
                    Destroy(_lists[i]);
                }
            }
            _lists.Clear();
            _list.SetActive(false);
        }
    }
}
