/*
 * Carries the details of one button interaction to listeners of the expander events: the source
 * object, a drop target, the pointer event, the button's index and the attached ExpanderData
 * components. Every constructor calls Clear first, so any field a constructor does not set keeps
 * its cleared value.
 */
using UnityEngine;
using UnityEngine.EventSystems;

namespace CoreSystem.Expander
{
    public class ButtonEventData
    {
        public GameObject selectTarget;
        public GameObject selectTargetDrop;
        public PointerEventData eventData;
        public ExpanderData[] expanderData;
        /// <summary>
        /// A value of -1 means no index was given, and Clear restores it.
        /// </summary>
        public int buttonIndex = -1;

        public ButtonEventData()
        {
            Clear();
        }

        public ButtonEventData(int o)
        {
            Clear();
            buttonIndex = o;
        }

        public ButtonEventData(GameObject target)
        {
            Clear();
            selectTarget = target;
        }

        public ButtonEventData(GameObject target, int o)
        {
            Clear();
            selectTarget = target;
            buttonIndex = o;
        }

        /// <summary>
        /// A null target leaves the cleared values, so selectTarget is null and buttonIndex is -1.
        /// </summary>
        public ButtonEventData(ExpanderEventBase target)
        {
            Clear();
            if (target != null)
            {
                selectTarget = target.gameObject;
                buttonIndex = target.buttonIndex;
            }
        }

        public ButtonEventData(GameObject target, GameObject droptarget, PointerEventData ev, int o, ExpanderData[] ex = null)
        {
            Clear();
            selectTarget = target;
            selectTargetDrop = droptarget;
            eventData = ev;
            buttonIndex = o;
            expanderData = ex;
        }

        public void Clear()
        {
            selectTarget = null;
            selectTargetDrop = null;
            eventData = null;
            buttonIndex = -1;
            expanderData = null;
        }
    }
}
