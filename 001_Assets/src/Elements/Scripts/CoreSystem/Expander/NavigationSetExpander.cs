/*
 * Builds navigation for a group of Selectables from the ones currently active, kept in _select
 * order, and hands them to NavigationSetters according to _selectSide. Vertical and Horizontal
 * make one call with the two loop ends, and Matrix makes two calls with _row and the serialized
 * _navigation. Awake applies this once, and SetNavigation can be rerun after entries are shown or
 * hidden.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

namespace CoreSystem.Expander
{
    [DisallowMultipleComponent()]
    public class NavigationSetExpander : MonoBehaviour
    {
        public enum PositionSides
        {
            Vertical = 0,
            Horizontal = 1,
            Matrix = 2,
        }

        [SerializeField]
        private PositionSides _selectSide = PositionSides.Horizontal;

        [SerializeField]
        private Selectable[] _select;

        [SerializeField]
        private bool _loop;

        [SerializeField]
        private int _row;

        [SerializeField]
        private Navigation _navigation;

        void Awake()
        {
            SetNavigation();
        }

        public void SetNavigation()
        {
            // Counts the whole array, inactive entries included, so two inactive Selectables still
            // reach the setters, with an empty list.
            if (_select.Length > 1)
            {
                // With _loop set, loopIn is the last active entry and loopOut the first; for
                // example, [A, B(inactive), C] gives loopIn C and loopOut A. Without _loop both
                // are null.
                var loopIn = _loop ? System.Array.FindLast(_select, s => s.gameObject.activeSelf) : null;
                var loopOut = _loop ? System.Array.Find(_select, s => s.gameObject.activeSelf) : null;
                List<Selectable> selects = new List<Selectable>();
                foreach (var s in _select)
                {
                    if (s.gameObject.activeSelf)
                    {
                        selects.Add(s);
                    }
                }
                switch (_selectSide)
                {
                    case PositionSides.Vertical:
                        NavigationSetters.VerticalSetter(selects, loopIn, loopOut);
                        break;
                    case PositionSides.Horizontal:
                        NavigationSetters.HorizontalSetter(selects, loopIn, loopOut);
                        break;
                    case PositionSides.Matrix:
                        NavigationSetters.SetterSelectable(selects, _row);
                        NavigationSetters.SideSetterSelectable(selects, _navigation, false);
                        break;
                }
            }
        }
    }
}
