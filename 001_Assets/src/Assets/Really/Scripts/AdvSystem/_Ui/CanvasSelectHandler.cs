/*
 * Shows up to seven choice buttons as a modal and reports the chosen index to the adventure data
 * model. A caller clears the buttons with SelectReset, fills each choice with SetSelect and then
 * opens the modal; a button counts as a choice exactly while its label is enabled. ShowMotion
 * fades in the backdrop and the enabled buttons one after another. A click stores the index in
 * _selectNum and asks the modal controller to close. HideMotion then fades out, passes the index
 * to onSelected and resets it to -1.
 */
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using CoreSystem.Expander;
using CoreSystem;

namespace CoreSystem.AdvSystem
{
    public class CanvasSelectHandler : ControlBase , IModalStartDelay
    {
        #region フィールド

        [SetComponent("./AdvMain/AdvPlayer")]
        [SerializeField]
        AdventureDataModel _advDataModel;

        [SerializeField]
        string _helpImage="";

        /// <summary>
        /// -1 means no choice has been made yet; HideMotion resets it after each delivery.
        /// </summary>
        int _selectNum = -1;

        [SerializeField, SetComponent("BackPanel/Panel/selectButton{0}", size: 7)]
        ButtonExpander[] selectButton;

        [SerializeField, SetComponent("BackPanel")]
        GameObject m_BackPanel;

        [SetComponent("BackPanel/ControlButton/SkipButton")]
        public ButtonExpander SkipButton;

        [SetComponent("BackPanel/ControlButton/AutoButton")]
        public ButtonExpander AutoButton;

        [SetComponent("BackPanel/ControlButton/JumpButton")]
        public ButtonExpander JumpButton;

        #endregion

        private void Awake()
        {
        }
        void Start()
        {
            // The backdrop starts hidden and no button is highlighted.
            m_BackPanel.SetActive(false);
            for (int cnt = 0; cnt < selectButton.Length; cnt++)
            {
                selectButton[cnt].SetSwapSprite(false);
            }
        }
        void Update()
        {
        }

		/// <summary>
		/// 選択肢表示のリセット
		/// </summary>
		public void SelectReset()
        {
            // Empties and disables every label. Since both motions treat a button as a choice only
            // while its label is enabled, this removes all choices.
            for (int i = 0; i < selectButton.Length; i++)
            {
                TextMeshProUGUI tm = selectButton[i].MLabelTarget;
                tm.text = "";
                tm.enabled = false;
                selectButton[i].gameObject.SetActive(false);
            }
        }

        /// <summary>
        /// 選択肢表示
        /// </summary>
        /// <param name="j"></param>
        /// <param name="tx"></param>
        /// <param name="co"></param>
        public void SetSelect(int j, string tx, Color co)
        {
            // j must be a valid button index (0 to 6 for seven buttons); enabling the label is
            // what turns the button into a choice.
            TextMeshProUGUI tm = selectButton[j].MLabelTarget;
            tm.text = tx;
            tm.enabled = true;
            tm.color = co;
        }

		/// <summary>
		/// 表示
		/// </summary>
		/// <param name="en"></param>
		public void SelectShow(bool en)
        {
            // With en true the show animation plays. With false the object is activated but parked
            // at y 720 with every button hidden.
            gameObject.SetActive(true);
            if (en)
            {
                StartCoroutine(ShowMotion());
            }
            else
            {
                transform.localPosition = new Vector3(0, 720, 0);
                for (int i = 0; i < selectButton.Length; i++)
                {
                    selectButton[i].gameObject.SetActive(false);
                }
            }
        }

        /// <summary>
        /// 選択肢結果
        /// </summary>
        /// <param name="n"></param>
        public void onSelected(int n)
        {
            // Both result setters store the index and then request closing; OnClose runs
            // HideMotion with the stored index.
            _selectNum = n;
            CoreModalControl.Instance.RestorModal(gameObject,false);
        }

        public void OnSelected(ButtonEventData e)
        {
            _selectNum = e.buttonIndex;
            CoreModalControl.Instance.RestorModal(gameObject, false);
        }

        /// <summary>
        /// 選択開始
        /// </summary>
        public void OnSelect(ButtonEventData e)
        {
            // Swaps the sprite only on the button that raised the event, so exactly one button
            // looks highlighted.
            for (int cnt = 0; cnt < selectButton.Length; cnt++)
            {
                selectButton[cnt].SetSwapSprite(e.buttonIndex == cnt);
            }
        }

        /// <summary>
        /// 非表示
        /// </summary>
        /// <param name="en"></param>
        public void SelectHide(int en)
        {
            StartCoroutine(HideMotion(en));
        }



        #region モーション

        /// <summary>
        /// The backdrop fades from alpha 0 to 0.5 over 0.5 s. Each enabled button fades in over 0.2
        /// s, delayed by 0.1 s times its order, and focus goes to the first enabled button.
        /// </summary>
        IEnumerator ShowMotion()
        {
            IsShow = true;
            m_BackPanel.SetActive(true);
            m_BackPanel.transform.localPosition = new Vector3(0, 0, 0);
            CoreModalControl.Instance.SetLock(false);
            m_BackPanel.GetComponent<UnityEngine.UI.Image>().color = new Color(0, 0, 0, 0);
            m_BackPanel.GetComponent<UnityEngine.UI.Image>()
                .DOFade(0.5f, 0.5f).SetEase(Ease.Linear);

            int num = 0;
            float wtButton = 0;
            GameObject selectTarget = null;
            for (int cnt = 0; cnt < selectButton.Length; cnt++)
            {
                if (selectButton[cnt].MLabelTarget.enabled)
                {
                    selectButton[cnt].gameObject.SetActive(true);
                    CanvasGroup cg = selectButton[cnt].GetComponent<CanvasGroup>();
                    cg.alpha = 0;
                    cg.DOFade(1f, 0.2f).SetDelay(0.1f * num)
                        .SetEase(Ease.Linear);
                    wtButton += 0.1f;
                    num++;

                    if (selectTarget == null)
                    {
                        selectTarget = selectButton[cnt].gameObject;
                    }
                }
                else
                {
                    selectButton[cnt].gameObject.SetActive(false);
                }
            }

            // Realtime wait, so Time.timeScale has no effect. With 3 choices it lasts 0.3 + 0.3 =
            // 0.6 s, after the last fade (start 0.2 s, end 0.4 s) has finished.
            yield return new WaitForSecondsRealtime(0.3f + 0.1f * num);
            OnUnlockInputFirst(selectTarget);
        }

        IEnumerator HideMotion(int en)
        {
            // The chosen button fades out after a 0.3 s delay, while the other choices drop
            // straight to alpha 0.
            CoreModalControl.Instance.SetLock(false);
            m_BackPanel.GetComponent<UnityEngine.UI.Image>()
                .DOFade(0, 0.5f).SetEase(Ease.Linear);
            for (int cnt = 0; cnt < selectButton.Length; cnt++)
            {
                if (selectButton[cnt].MLabelTarget.enabled)
                {
                    if (cnt == en)
                    {
                        selectButton[cnt].gameObject.SetActive(true);
                        CanvasGroup cg = selectButton[cnt].GetComponent<CanvasGroup>();
                        cg.DOFade(0f, 0.2f).SetDelay(0.3f)
                            .SetEase(Ease.Linear);
                    }
                    else
                    {
                        selectButton[cnt].gameObject.SetActive(true);
                        selectButton[cnt].GetComponent<CanvasGroup>().alpha = 0;
                    }
                }
            }

            // The 1.5 s realtime wait outlasts the 0.5 s backdrop fade and the chosen button's
            // fade, which ends at 0.5 s, before the result is delivered.
            yield return new WaitForSecondsRealtime(1.5f);
            // The result is delivered only after the animation. Clearing _selectNum stops a later
            // close from reporting the same choice again, and the backdrop is parked at (-1280,
            // 720).
            _advDataModel.onSelected(_selectNum);
            _selectNum = -1;
            m_BackPanel.SetActive(false);
            m_BackPanel.transform.localPosition = new Vector3(-1280, 720, 0);
            IsShow = false;
            OnUnlockInput();
        }

        /// <summary>
        /// モーダルウインドウを開く
        /// </summary>
        /// <returns></returns>
        public override IEnumerator OnOpen()
        {
            // If the choices are already shown, only input is unlocked.
            if (this.IsShow == false)
            {
                yield return this.ShowMotion();
            }
            else
            {
                OnUnlockInput();
            }
            yield break;
        }

        public override IEnumerator OnClose()
        {
            yield return this.HideMotion(this._selectNum);
        }

        #endregion

        public override void OnKeyUpdate()
        {
            // F4 or an upward scroll opens the log by pressing its button; F1 presses the button
            // at path uiInfo_bt_sque.
            if (Input.GetKeyDown(KeyCode.F4)|| Input.mouseScrollDelta.y > 0)
            {
                CoreModalControl.ExecuteEventClick("BackPanel/SystemButton/LogButton");
            }
            else if (Input.GetKeyDown( KeyCode.F1))
            {
                CoreModalControl.ExecuteEventClick("uiInfo_bt_sque");
            }
        }
        public override void OnRightClick()
        {
        }
        public override void OnClick()
        {
        }

        public void OnHelpManuScene(ButtonEventData ev)
        {
        }
    }
}
