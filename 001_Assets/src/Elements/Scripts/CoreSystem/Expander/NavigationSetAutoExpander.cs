/*
 * Rewires arrow navigation so that each active Selectable in _select skips over listed neighbours
 * that are inactive. For every active entry and each of the four directions, SetNavigation follows
 * the existing links through inactive members of _select and points that one link past them.
 * FindNavigation serves as the membership test, and GetNav and SetNav read and write one
 * direction. Awake runs the pass once, and SetNavigations can be called again after activation
 * changes.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

namespace CoreSystem.Expander
{
    [DisallowMultipleComponent()]
    public class NavigationSetAutoExpander : MonoBehaviour
    {
        [SerializeField]
        private Selectable[] _select;

        private enum Side
        {
            Up = 0,
            Down = 1,
            Left = 2,
            Right = 3,
        }

        void Awake()
        {
            SetNavigations();
        }

        public void SetNavigations()
        {
            foreach (var s in _select)
            {
                if (s.gameObject.activeSelf)
                {
                    SetNavigation(s, Side.Up);
                    SetNavigation(s, Side.Down);
                    SetNavigation(s, Side.Left);
                    SetNavigation(s, Side.Right);
                }
            }
        }

        /// <summary>
        /// Membership test: returns s itself when it appears in _select and null otherwise, so
        /// targets outside the list stop the walk in SetNavigation.
        /// </summary>
        private Selectable FindNavigation(Selectable s)
        {
            foreach (var s1 in _select)
            {
                if (s1 == s)
                {
                    return s1;
                }
            }
            return null;
        }

        private void SetNavigation(Selectable s, Side sd)
        {
            Selectable n = null;
            Selectable o = s;
            int slot = 0;
            // At most 10 hops. Example: A.up is B (listed, inactive) and B.up is C (active). The
            // first pass moves o to B, and the second finds C active and stops with slot 1, so
            // A.up becomes B.up, which is C. An unlisted target also ends the walk and can become
            // the new link.
            for (slot = 0; slot < 10; slot++)
            {
                n = FindNavigation(GetNav(o, sd));
                if (n == null || n.gameObject.activeSelf)
                {
                    break;
                }
                else
                {
                    o = n;
                }
            }
            // slot 0 means the first neighbour was active, unlisted or missing, so the link is
            // left as it was.
            if (slot > 0)
            {
                SetNav(s, GetNav(o, sd), sd);
            }
        }

        private Selectable GetNav(Selectable s, Side sd)
        {
            switch (sd)
            {
                case Side.Up:
                    return s.navigation.selectOnUp;

                case Side.Down:
                    return s.navigation.selectOnDown;

                case Side.Left:
                    return s.navigation.selectOnLeft;

                case Side.Right:
                    return s.navigation.selectOnRight;

                default:
                    return null;
            }
        }

        private void SetNav(Selectable s, Selectable d, Side sd)
        {
            // Navigation is a struct, so a copy is edited and then assigned back to the
            // Selectable.
            Navigation n = s.navigation;
            switch (sd)
            {
                case Side.Up:
                    n.selectOnUp = d;
                    break;

                case Side.Down:
                    n.selectOnDown = d;
                    break;

                case Side.Left:
                    n.selectOnLeft = d;
                    break;

                case Side.Right:
                    n.selectOnRight = d;
                    break;

                default:
                    break;
            }
            s.navigation = n;
        }
    }
}
