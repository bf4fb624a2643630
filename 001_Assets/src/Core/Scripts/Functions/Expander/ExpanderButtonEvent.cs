/*
 * Defines serializable UnityEvent types so their listeners can be set in the inspector;
 * IndependenceBase uses the ButtonEventData event for all of its callbacks.
 */
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine;

namespace CoreSystem.Expander
{
    [System.Serializable]
    public class ExpanderButtonEvent : UnityEvent<ButtonEventData>
    {
        /// <summary>
        /// GetPersistentEventCount counts only listeners set in the inspector, so this stays false
        /// when listeners were added only with AddListener.
        /// </summary>
        public bool IsEvent
        {
            get
            {
                return GetPersistentEventCount() > 0;
            }
        }
    }

    [System.Serializable]
    public class ExpanderDataButtonEvent : UnityEvent<ExpanderData>
    {
        public bool IsEvent
        {
            get
            {
                return GetPersistentEventCount() > 0;
            }
        }
    }

    [System.Serializable]
    public class ExpanderRightButtonEvent : UnityEvent<PointerEventData>
    {
    }
}
