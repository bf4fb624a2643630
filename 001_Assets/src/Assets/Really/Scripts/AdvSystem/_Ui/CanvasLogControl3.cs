/*
 * Keeps a backlog of the most recent message lines and shows it as a modal scrolling list. SetLog
 * inserts new entries at the front of a static list capped at lineMax. OnOpen hands a copy of the
 * list to the list expander, which calls OnSetDrawData for each row, and OnClose hides the panel
 * again. While the log is open, voice playback is stopped and voice-back and Atoms sounds are
 * muted; OnClose lifts the muting.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using CoreSystem.Expander;

namespace CoreSystem.AdvSystem
{
    using Expander;

    public class CanvasLogControl3 : ControlBase , IModalStartDelay
    {
        #region フィールド

        AdvDataControlUser controlData;

        [SerializeField, SetComponent("logObject")]
        private GameObject m_logObject;

        /// <summary>
        /// Static, so the backlog is shared by all instances and kept after this object is
        /// destroyed; index 0 is always the newest line.
        /// </summary>
        static List<LogControlData> backLog = new List<LogControlData>();
        [SerializeField]
        int lineMax = 50;

        public bool logWindowEnable = false;

        [SerializeField, SetComponent("logObject/ListPanel")]
        CoreSystem.Expander.SimpleListExpander _simpleListExpander;

        #endregion

        #region　初期化処理

        private void Awake()
        {
            this.m_logObject.SetActive(false);
        }
        void Start()
        {
        }
        void Update()
        {
        }

        /// <summary>
        /// ログに文章を足す
        /// </summary>
        /// <param name="tx"></param>
        /// <param name="ch"></param>
        public void SetLog(string nm, string tx, string vc, int ch)
        {
            // Empty text adds nothing, even with a name. A non-empty name is wrapped in 【】. With
            // lineMax 50, the 51st insert drops the oldest entry, which is the last one.
            if (!string.IsNullOrEmpty(tx))
            {
                if (!string.IsNullOrEmpty(nm))
                    nm = string.Format("【{0}】", nm);
                backLog.Insert(0, new LogControlData(nm, tx, vc, ch));
                if (backLog.Count > lineMax) backLog.RemoveAt(backLog.Count - 1);
            }
        }

        #endregion

        #region モーション制御

        // モーダルウインドウの表示/非表示を切り替える共通のインターフェイス

        //　表示行為
        public void Show()
        {
            // Only asks the modal controller to activate this object, and does nothing while the
            // log is already shown.
            if (this.IsShow)
                return;
            CoreModalControl.Instance.ActiveModal(gameObject);
        }
        //　表示が終わった時に呼び出す
        protected void ShowEnd()
        {
        }

        //　非表示行為
        public void Hide()
        {
            CoreModalControl.Instance.RestorModal(gameObject, false);
        }
        [System.Obsolete]
        protected void HideEnd()
        {
            rectTransform.anchoredPosition = new Vector2(1280, 720);
            logWindowEnable = false;
            m_logObject.SetActive(false);
            IsShow = false;
        }

        public override IEnumerator OnOpen()
        {
            // Only the first open fills the list; opening again while shown just unlocks input.
            // The entries are copied into a List<object> to match what SetDatas receives.
            if (this.IsShow == false)
            {
                IsShow = true;
                m_logObject.SetActive(true);

                soundManager.StopVoice();
                soundManager.MuteVoiceBack(true);
                soundManager.MuteAtoms(true);
                // Brings the panel to the origin; OnClose moves it back to (1280, 720).
                m_logObject.GetComponent<RectTransform>().anchoredPosition = new Vector2(0, 0);

                List<object> drawTmp = new List<object>();
                foreach (LogControlData i in backLog) drawTmp.Add(i);

                _simpleListExpander.SetDatas(drawTmp, true);

                OnUnlockInput();
            }
            else
            {
                OnUnlockInput();
            }
            yield break;
        }
        /// <summary>
        /// Resets every piece of state whether or not the log was shown, then restores voice-back
        /// and Atoms sound.
        /// </summary>
        public override IEnumerator OnClose()
        {
            soundManager.StopVoice();
            m_logObject.GetComponent<RectTransform>().anchoredPosition = new Vector2(1280, 720);
            logWindowEnable = false;
            m_logObject.SetActive(false);
            IsShow = false;

            soundManager.MuteVoiceBack(false);
            soundManager.MuteAtoms(false);
            yield break;
        }

        #endregion


        public override void OnKeyUpdate()
        {
            // F4 closes the log through the log button. A downward scroll closes it only when the
            // list is at its top line (viewLine 0).
            if (Input.GetKeyDown(KeyCode.F4))
            {
                OnRightClick();
            }
            else if (Input.mouseScrollDelta.y < 0)
            {
                if(this._simpleListExpander.viewLine == 0)
                    OnRightClick();
            }
        }
        public override void OnRightClick()
        {
            // Closing goes through a simulated click on the log button, so the button's own
            // handler runs.
            CoreModalControl.ExecuteEventClick("logObject/logButton");
        }
        public override void OnClick()
        {
        }

        /// <summary>
        /// 終了ボタン
        /// </summary>
        /// <param name="e"></param>
        public void OnCloseClick(ButtonEventData e)
        {
            CoreModalControl.Instance.RestorModal(gameObject, false);
        }

        /// <summary>
        /// リストイベント
        /// </summary>
        /// <param name="g"></param>
        /// <param name="n"></param>
        /// <param name="b"></param>
        public void OnSetDrawData(GameObject g, int n, bool b)
        {
            // n is the backlog index for this row; -1 means the row has no entry, and the row is
            // hidden.
            LogPanelHandler target = g.GetComponent<LogPanelHandler>();
            if (n != -1)
            {
                target.SetLogView(backLog[n]);
                target.SetActive(true);
            }
            else
            {
                target.SetActive(false);
            }
        }

        /// <summary>
        /// 入力の移譲設定
        /// </summary>
        /// <param name="g"></param>
        public void OnSetNavigation(List<GameObject> g)
        {
            NavigationSetters.SetterSelectable(g, 1);
        }

    }
}
