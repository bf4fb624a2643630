/*
 * Attached by SimpleListBaseExpander to each slot in its pool. When the event system selects the
 * slot, it hands itself to the owner's OnSelect, which reads Index to update the selection.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace CoreSystem.Expander
{
    /// <summary>
    /// スクロールリスト要素のスクリプト
    /// 割り当てられたオブジェクトにSet(SimpleListBaseExpander parent)
    /// 要素が選択された時にSimpleListBaseExpander.OnSelectに自身とともに戻る
    /// </summary>
    /// 

    [AddComponentMenu("Core/Expander/List/SimpleListBaseExpanderReciever")]
    [DisallowMultipleComponent]
    public class SimpleListBaseExpanderReciever : MonoBehaviour, ISelectHandler, IEventSystemHandler
    {
        SimpleListBaseExpander _reciever;
        /// <summary>
        /// listIndex is rewritten on every redraw to the data index the slot shows. Index stays the
        /// fixed slot position given at creation.
        /// </summary>
        public int listIndex = -1;
        public int Index = -1;

        public void Set(SimpleListBaseExpander o)
        {
            _reciever = o;
        }

        public void OnSelect(BaseEventData eventData)
        {
            // Does nothing until Set has supplied the owner.
            if (_reciever != null)
            {
                var s = this.GetComponent<Selectable>();
                _reciever.OnSelect(this);
            }
        }

        Selectable GetSelectDirection(Selectable s)
        {
            if (s == null)
            {
                return null;
            }
            else
            {
                return s;
            }
        }
    }

}
