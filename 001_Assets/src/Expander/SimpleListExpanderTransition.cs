/*
 * An invisible Selectable placed at an edge of a SimpleListExpander. When navigation lands on it,
 * it either scrolls the list one step or hands focus past the list, then moves the selection on at
 * the end of the frame. SetInit must run first, because OnSelect reads coreSimpleList.
 */
namespace CoreSystem.Expander
{
    using System.Collections;
    using UnityEngine;
    using UnityEngine.UI;
    using UnityEngine.EventSystems;
	
	//選択遷移オブジェクトの更新 （子オブジェクトの追従）
	//遷移用ボタン
	[AddComponentMenu("Core/Expander/List/SimpleListExpanderTransition")]
	[DisallowMultipleComponent]
	public class SimpleListExpanderTransition : Selectable {
		public SimpleListExpander.SelectDirect selectDirect;
		public SimpleListExpander coreSimpleList;
		
        void Update() {
        }
		
        /// <summary>
        /// Turns off this selectable's own visual transition and outgoing navigation, and binds it
        /// to list c.
        /// </summary>
        public void SetInit(SimpleListExpander c) {
            transition = Transition.None;
            Navigation n = new Navigation() { mode = Navigation.Mode.None };
            navigation = n;
            coreSimpleList = c;
        }
        
        public override void OnSelect(BaseEventData eventData) {
            // The default target is the list object itself, so selection goes back to the list
            // after a scroll or when no neighbour is set.
            GameObject next = coreSimpleList.gameObject;

            // Up scrolls with SetScroll(1) and down with SetScroll(-1), but only when the list is
            // not already at that edge.
            if(selectDirect == SimpleListExpander.SelectDirect.up) {
                if(coreSimpleList.IsStart == true) {
                    // 一番上にいれば移動処理無し
                    next = coreSimpleList.NavigationUp != null ? coreSimpleList.NavigationUp : next;
                } else {
                    // 一番上にいなければスクロール移動
                    coreSimpleList.SetScroll(1);
                }
			} else 
            if(selectDirect == SimpleListExpander.SelectDirect.down) {
                if(coreSimpleList.IsEnd == true) {
                    // 一番下にいれば移動処理無し
                    next = coreSimpleList.NavigationDown != null ? coreSimpleList.NavigationDown : next;
                } else {
                    // 一番下に行かなければスクロール移動
                    coreSimpleList.SetScroll(-1);
                }
            }
            // Focus is handed on after a scroll as well as at an edge.
            StartCoroutine(ThrowEventInvoke(next));
        }

        // 選択中は選び直せないので、フレームの終わりに次へ選択を移す
        IEnumerator ThrowEventInvoke(GameObject next) {
            yield return new WaitForEndOfFrame();
            EventSystem.current.SetSelectedGameObject(next);
        }
	}
}
