/*
 * Holds the ButtonExpanders that registered themselves in their Awake. Given an index, it marks as
 * checked the ones whose buttonIndex equals it and clears the check on all the rest.
 */
using System.Collections.Generic;
using UnityEngine;

namespace CoreSystem.Expander{
    [AddComponentMenu("Core/Expander/Button/ButtonExpanderGroup")]
    public class ButtonExpanderGroup : MonoBehaviour
    {
        List<ButtonExpander> Lists = new List<ButtonExpander>();

        public void Add(ButtonExpander o) { Lists.Add(o); }
        public void UpdateCheck(int n)
        {
            foreach (ButtonExpander o in Lists){
                o.SetActiveCheck((o.buttonIndex == n) ? true : false);
            }
        }
        /// <summary>
        /// Same as UpdateCheck, for event wiring; the index comes from the ButtonEventData.
        /// </summary>
        public void OnUpdateCheck(ButtonEventData e)
        {
            foreach (ButtonExpander o in Lists)
            {
                o.SetActiveCheck(o.buttonIndex == e.buttonIndex);
            }
        }
    }
}
