/*
 * Acts as a selectable hub for a group of registered Selectables, tracking which member is current
 * and raising _OnSelect with that member's GameObject and button index. Members register through
 * AddSelect and report their own selection through SetSelect, which also records the member in the
 * static _backendSelects table under this expander's instance ID. When the expander itself is
 * selected, OnSelect restores that record into SelectSelectable and syncs SelectIndex. Members can
 * also be stepped through by navigation direction or by receiver index, and the ButtonExpander
 * components among them can be checked, swapped or invoked as a group.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using UnityEngine.EventSystems;

namespace CoreSystem.Expander
{
    [AddComponentMenu("Core/Expander/Navigation/SelectedEventExpander")]
    [DisallowMultipleComponent()]
    public class SelectedEventExpander : Selectable
    {
        [SerializeField]
        protected ExpanderButtonEvent _OnSelect;

        [SerializeField]
        private bool _selectOnce;

        /// <summary>
        /// Registered members are kept in a HashSet, so adding the same Selectable twice keeps one
        /// entry, and iteration order is not guaranteed to follow registration order.
        /// </summary>
        private HashSet<Selectable> _selectLists = new HashSet<Selectable>();
        /// <summary>
        /// Cache of ButtonExpander components on members, filled only by GetBttonGroup(bool);
        /// ResetButtonGroup and SetButtonGroup read this cache rather than the live member set.
        /// </summary>
        private HashSet<ButtonExpander> _ButtonLists = new HashSet<ButtonExpander>();

        /// <summary>
        /// The member currently treated as selected. SetSelect(PositionSide), SetSelectSLeft and
        /// SetSelectSRight read its navigation, so it must be set before they are called.
        /// </summary>
        public Selectable SelectSelectable;

        /// <summary>
        /// Preferred direction consulted first by ScanNavigation.
        /// </summary>
        protected PositionSide _IsDefault;

        public int SelectButtonIndex = 0;

        public int SelectIndex = 0;

        public Selectable SelectToggleGroup = null;

        public ExpanderButtonEvent OnSelectEvent
        {
            get
            {
                return _OnSelect;
            }
        }

        public void AddSelect(Selectable s)
        {
            _selectLists.Add(s);
        }


        public override void OnSelect(BaseEventData eventData)
        {
            base.OnSelect(eventData);
            // Restores the member last recorded for this expander, or keeps the current value if
            // nothing usable is stored. It then copies that member's recieverIndex into
            // SelectIndex so that index stepping continues from it.
            SelectSelectable = GetSelectObjectBack(SelectSelectable);
            if (SelectSelectable != null)
            {
                var sr = SelectSelectable.GetComponent<SelectedEventReciever>();
                if (sr != null)
                {
                    SelectIndex = sr.recieverIndex;
                }
            }
        }

        public void SetSelect(GameObject s)
        {
            SetSelect(s.GetComponent<Selectable>());
        }

        public void SetSelect(Selectable s)
        {
            // Keyed by GetInstanceID, so each expander owns one entry in the shared table, and
            // each call overwrites it.
            _backendSelects[this.GetInstanceID()] = s;
            SelectSelectable = s;
            SelectedEvent(SelectSelectable);
        }

        public Selectable GetSelectObjectBack(Selectable s)
        {
            Selectable selectable = s;
            if (_backendSelects.ContainsKey(this.GetInstanceID()))
            {
                var rs = _backendSelects[this.GetInstanceID()];
                // Unity's overloaded null comparison also treats a destroyed stored Selectable as
                // null, so the argument is returned in that case.
                selectable = rs != null ? rs : s;
            }
            return selectable;
        }

        public Selectable GetSelectObjectBack()
        {
            return GetSelectObjectBack(null);
        }

        /// <summary>
        /// Static, so one table is shared by every SelectedEventExpander, holding the last member
        /// set on each expander, keyed by instance ID.
        /// </summary>
        public static Dictionary<int,Selectable> _backendSelects = new Dictionary<int, Selectable>();

        public void SetSelect()
        {
            SelectedEvent(SelectSelectable);
        }

        public void SetSelect(PositionSide p)
        {
            // Steps one link along the current member's navigation in direction p. If there is no
            // neighbour in that direction, the member stays where it is, and the event fires in
            // both cases.
            switch (p)
            {
                case PositionSide.Up:
                    SelectSelectable = SelectSelectable.navigation.selectOnUp != null ? SelectSelectable.navigation.selectOnUp : SelectSelectable;
                    break;
                case PositionSide.Down:
                    SelectSelectable = SelectSelectable.navigation.selectOnDown != null ? SelectSelectable.navigation.selectOnDown : SelectSelectable;
                    break;
                case PositionSide.Left:
                    SelectSelectable = SelectSelectable.navigation.selectOnLeft != null ? SelectSelectable.navigation.selectOnLeft : SelectSelectable;
                    break;
                case PositionSide.Right:
                    SelectSelectable = SelectSelectable.navigation.selectOnRight != null ? SelectSelectable.navigation.selectOnRight : SelectSelectable;
                    break;
            }
            SelectedEvent(SelectSelectable);
        }

        public void SetSelectFoucs(PositionSide p)
        {
        }

        /// <summary>
        /// Returns the neighbour in the _IsDefault direction, or otherwise the first non-null link
        /// in the order Up, Down, Left, Right. Returns null when this expander has no navigation
        /// links.
        /// </summary>
        protected Selectable ScanNavigation()
        {
            Selectable p = null;
            switch (_IsDefault)
            {
                case PositionSide.Up:
                    p = this.navigation.selectOnUp;
                    break;
                case PositionSide.Down:
                    p = this.navigation.selectOnDown;
                    break;
                case PositionSide.Left:
                    p = this.navigation.selectOnLeft;
                    break;
                case PositionSide.Right:
                    p = this.navigation.selectOnRight;
                    break;
            }

            if (p == null)
            {
                if (this.navigation.selectOnUp != null)
                {
                    p = this.navigation.selectOnUp;
                }
                else if (this.navigation.selectOnDown != null)
                {
                    p = this.navigation.selectOnDown;
                }
                else if (this.navigation.selectOnLeft != null)
                {
                    p = this.navigation.selectOnLeft;
                }
                else if (this.navigation.selectOnRight != null)
                {
                    p = this.navigation.selectOnRight;
                }
            }
            return p;
        }

        protected void SelectedEvent(Selectable s)
        {
            // Fires only when the event is enabled and there is a target. The target must carry an
            // ExpanderEventBase component, whose buttonIndex is passed along.
            if (_OnSelect.IsEvent && s != null)
            {
                ButtonEventData n = new ButtonEventData();
                n.selectTarget = s.gameObject;
                n.buttonIndex = s.GetComponent<ExpanderEventBase>().buttonIndex;
                _OnSelect.Invoke(n);
            }
        }

        public void SetSelectSelectable(Selectable s)
        {
            SelectSelectable = s;
        }

        public void SetSelectSelectable(GameObject s)
        {
            SelectSelectable = s.GetComponent<Selectable>();
        }

        /// <summary>
        /// Moves left only if a neighbour exists. It then raises the event and runs that
        /// neighbour's click through its ICallButtonEvent component, which the neighbour must have.
        /// </summary>
        public void SetSelectSLeft()
        {
            var p = SelectSelectable.navigation.selectOnLeft;
            if (p != null)
            {
                SelectSelectable = p;
                SelectedEvent(SelectSelectable);
                p.GetComponent<ICallButtonEvent>().ExecuteClick();
            }
        }

        public void SetSelectIndexAdd()
        {
            SetSelectIndex(SelectIndex + 1);
        }

        public void SetSelectIndexSub()
        {
            SetSelectIndex(SelectIndex - 1);
        }

        /// <summary>
        /// In effect this clamps the index to 0..max. With three members max is 2, so 3 becomes 2
        /// and -1 becomes 0. With no members the result is 0.
        /// </summary>
        public void SetSelectIndex(int n)
        {
            SelectIndex = n;
            var max = _selectLists.Count - 1;
            SelectIndex = SelectIndex > max ? max : SelectIndex;
            SelectIndex = SelectIndex < 0 ? 0 : SelectIndex;

            SelectIndex = SelectIndex > max ? 0 : SelectIndex;
            SelectIndex = SelectIndex < 0 ? max : SelectIndex;

            // Picks the first member whose SelectedEventReciever has the matching recieverIndex
            // and fires the event. Each member checked must carry that component, and nothing
            // changes if no index matches.
            foreach (var n1 in _selectLists)
            {
                if (n1 != null && n1.GetComponent<SelectedEventReciever>().recieverIndex == SelectIndex)
                {
                    SelectSelectable = n1;
                    SelectedEvent(SelectSelectable);
                    return;
                }
            }
        }

        /// <summary>
        /// Looks a member up by GameObject name. With duplicate names, the one returned depends on
        /// set iteration order.
        /// </summary>
        public Selectable FindSelect(string s)
        {
            foreach (var n1 in _selectLists)
            {
                if (n1 != null && n1.gameObject.name == s)
                {
                    return n1;
                }
            }
            return null;
        }

        public void OnSelectIndexAdd()
        {
            OnSetSelectIndex(SelectIndex + 1);
        }

        public void OnSelectIndexSub()
        {
            OnSetSelectIndex(SelectIndex - 1);
        }

        /// <summary>
        /// Uses the same clamping and lookup as SetSelectIndex, but only moves SelectSelectable
        /// without raising _OnSelect.
        /// </summary>
        public void OnSetSelectIndex(int n)
        {
            SelectIndex = n;
            var max = _selectLists.Count - 1;
            SelectIndex = SelectIndex > max ? max : SelectIndex;
            SelectIndex = SelectIndex < 0 ? 0 : SelectIndex;

            SelectIndex = SelectIndex > max ? 0 : SelectIndex;
            SelectIndex = SelectIndex < 0 ? max : SelectIndex;

            foreach (var n1 in _selectLists)
            {
                if (n1 != null && n1.GetComponent<SelectedEventReciever>().recieverIndex == SelectIndex)
                {
                    SelectSelectable = n1;
                    return;
                }
            }
        }

        public void SetSelectSRight()
        {
            var p = SelectSelectable.navigation.selectOnRight;
            if (p != null)
            {
                SelectSelectable = p;
                SelectedEvent(SelectSelectable);
                p.GetComponent<ICallButtonEvent>().ExecuteClick();
            }
        }

        public bool IsFocusButton(GameObject ob)
        {
            foreach (var v in _selectLists)
            {
                if (v.gameObject == ob)
                {
                    return true;
                }
            }
            return false;
        }

        public List<GameObject> GetToggleGroup()
        {
            List<GameObject> p = new List<GameObject>();
            foreach (var v in _selectLists)
            {
                p.Add(v.gameObject);
            }
            return p;
        }

        public void ResetButtonGroup()
        {
            foreach (var v in _ButtonLists)
            {
                v.SetActiveCheck(false);
            }
        }

        /// <summary>
        /// Marks the cached ButtonExpander whose buttonIndex equals s and unmarks the rest. Call
        /// GetBttonGroup(bool) first, because an empty cache leaves nothing to update.
        /// </summary>
        public void SetButtonGroup(int s)
        {
            SelectButtonIndex = s;
            foreach (var v in _ButtonLists)
            {
                v.SetActiveCheck(v.buttonIndex == SelectButtonIndex);
            }
        }

        public void GetBttonGroup(bool b)
        {
            // Rebuilds only when the cache is empty or b forces it, so members added after a fill
            // appear only after a forced rebuild.
            if (_ButtonLists.Count == 0 | b)
            {
                _ButtonLists.Clear();
                foreach (var v in _selectLists)
                {
                    var n = v.GetComponent<ButtonExpander>();
                    if (n != null)
                    {
                        _ButtonLists.Add(n);
                    }
                }
            }
        }

        public List<ButtonExpander> GetBttonGroup()
        {
            List<ButtonExpander> p = new List<ButtonExpander>();
            foreach (var v in _selectLists)
            {
                var n = v.GetComponent<ButtonExpander>();
                if (n != null)
                {
                    p.Add(n);
                }
            }
            return p;
        }

        public void InvokeButtonGroup(Action<ButtonExpander> ac)
        {
            foreach (var v in _selectLists)
            {
                var n = v.GetComponent<ButtonExpander>();
                if (n != null)
                {
                    ac.Invoke(n);
                }
            }
        }

        /// <summary>
        /// Unlike SetButtonGroup, this reads ButtonExpander components from the live member set on
        /// each call and leaves SelectButtonIndex unchanged.
        /// </summary>
        public void SetButtonGroupActiveCheck(int s)
        {
            foreach (var v in _selectLists)
            {
                var n = v.GetComponent<ButtonExpander>();
                if (n != null)
                {
                    n.SetActiveCheck(n.buttonIndex == s);
                }
            }
        }

        /// <summary>
        /// Applies the same matching rule as SetButtonGroupActiveCheck, but through SetSwapSprite.
        /// </summary>
        public void SetButtonGroupActiveCheckSwapSprite(int s)
        {
            foreach (var v in _selectLists)
            {
                var n = v.GetComponent<ButtonExpander>();
                if (n != null)
                {
                    n.SetSwapSprite(n.buttonIndex == s);
                }
            }
        }
    }
}
