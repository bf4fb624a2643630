/*
 * Added by SimpleListExpander to each slot of its pool. When the event system selects the slot, it
 * reports itself to the owner's OnSelect and then hands its Selectable to the owner's
 * SelectedEventExpander. It also records which edge row it sits in.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace CoreSystem.Expander
{
    /// <summary>
    /// スクロールリスト要素のスクリプト
    /// 割り当てられたオブジェクトにSet(SimpleListExpander 親)
    /// 要素が選択された時にSimpleListExpander.OnSelectに自身とともに戻る
    /// </summary>
    /// 

    [AddComponentMenu("Core/Expander/List/SimpleListExpanderReciever")]
    [DisallowMultipleComponent]
    public class SimpleListExpanderReciever : MonoBehaviour, ISelectHandler, IEventSystemHandler
    {
        SimpleListExpander _reciever;
        /// <summary>
        /// listIndex follows the data index drawn into this slot. Index is the fixed slot position
        /// used by the owner's OnSelect.
        /// </summary>
        public int listIndex = -1;
        public int Index = -1;
        /// <summary>
        /// Set by CreatBuff from the slot's row: up for the top row, down for the bottom row, fit
        /// for rows between.
        /// </summary>
        public SimpleListExpander.SelectDirect selectDirection;

        public void Set(SimpleListExpander o)
        {
            _reciever = o;
        }

        public void OnSelect(BaseEventData eventData)
        {
            // Nothing happens until Set has given the slot its owner.
            if (_reciever != null)
            {
                var s = this.GetComponent<Selectable>();
                _reciever.OnSelect(this);
                // Runs after the owner has already updated _ListIndex and redrawn.
                _reciever.selectedEventExpander.SetSelect(s);
            }
        }

        /// <summary>
        /// Maps selectDirection to the matching navigation target of s. Fit and none give s itself,
        /// and a null s gives null.
        /// </summary>
        Selectable GetSelectDirection(Selectable s)
        {
            if (s == null)
            {
                return null;
            }
            else
            {
                switch (selectDirection)
                {
                    case SimpleListExpander.SelectDirect.up:
                        return (s.navigation.selectOnUp);
                    case SimpleListExpander.SelectDirect.down:
                        return (s.navigation.selectOnDown);
                    case SimpleListExpander.SelectDirect.left:
                        return (s.navigation.selectOnLeft);
                    case SimpleListExpander.SelectDirect.right:
                        return (s.navigation.selectOnRight);
                    default:
                        return s;
                }

            }
        }
    }

}
