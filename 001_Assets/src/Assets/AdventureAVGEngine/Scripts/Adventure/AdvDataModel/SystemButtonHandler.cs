/*
 * Exposes button callbacks for the adventure system menu and forwards each to AdventureControl
 * with the same ButtonEventData, except window hiding, which goes to AdventureUiControl. It keeps
 * no logic of its own, so both serialized references must be assigned or the handlers throw.
 */
using UnityEngine;
using UnityEngine.Events;
using CoreSystem.Expander;
using DG.Tweening;
namespace CoreSystem.AdvSystem
{
    /// <summary>
    /// システムボタン処理
    /// </summary> 
    public class SystemButtonHandler : CoreMonoBehaviour
    {
        /// <summary> ADVゲームメインコントロール機能へのアクセス </summary>
        [SerializeField]
        AdventureControl _control;
        /// <summary> ADVゲームUI表示アクセス </summary>
        [SerializeField]
        AdventureUiControl _ui;
        /// <summary>
        /// Start is called before the first frame update
        /// </summary>
        void Start()
        {
         }

        /// <summary>
        /// アップデート
        /// </summary>
        void Update()
        {

        }

        /// <summary>
        /// ADVゲームウインドウを隠す
        /// </summary>
        /// <param name="e">システムから送られるパラメータ機能</param>
        public void OnWindowHide(ButtonEventData e)
        {
            // The event data is not passed on here.
            _ui.OnWindowHide();
        }
        //============SystemMenu


        public void OnClick(ButtonEventData e)
        {
            // The save, load, quick save, quick load, option, log and help handlers below follow
            // the same pattern, passing e straight to _control.
            _control.OnClick(e);
        }

        public void OnSaveShow(ButtonEventData e)
        {
            _control.OnSaveShow(e);
        }
        public void OnLoadShow(ButtonEventData e)
        {
            _control.OnLoadShow(e);
        }
        public void OnQuickSave(ButtonEventData e)
        {
            _control.OnQuickSave(e);
        }
        public void OnQuickLoad(ButtonEventData e)
        {
            _control.OnQuickLoad(e);
        }

        public void OnOptionShow(ButtonEventData e)
        {
            _control.OnOptionShow(e);
        }
        public void OnLogShow(ButtonEventData e)
        {
            _control.OnLogShow(e);
        }
        public void OnLogShowSelect(ButtonEventData e)
        {
            _control.OnLogShowSelect(e);
        }

        public void OnHelpManuScene(ButtonEventData e)
        {
            _control.OnHelpManuScene(e);
        }


    }
}
