/*
 * Drives the adventure message window and its control bar from the shared adventure data model and
 * the global stage status. Every frame, Update copies the skip, auto and jump flags onto the UI
 * toggles, turning skip off whenever jump is on. It shows the click-wait mark only while the stage
 * waits for a click and auto mode is off. Showing and hiding switch the window, the control bar
 * and the window-on button together, and the public On... handlers act only in the clickWaits
 * status. A static caption string keeps the scene-jump text between calls to the ShowSceneJump
 * overloads.
 */
using CoreSystem.Expander;
using DG.Tweening;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace CoreSystem.AdvSystem
{
    public class AdventureUiControl : CoreMonoBehaviour
    {
        #region フィールド

        [SerializeField, SetComponent("./AdvMain/AdvPlayer")]
        private AdventureDataModel _advDataModel;

        [SerializeField, SetComponent("WindowHandler")]
        private WindowHandler _CanvasWindow;

        [SerializeField, SetComponent("FixEffect")]
        private RawImage _CanvasFixEffect;

        [SerializeField, SetComponent("CanvasUIHandler")]
        private CanvasUIHandler _CanvasUi;

        [SerializeField, SetComponent("AutoBar")]
        private Image _autoBar;

        [SerializeField, SetComponent("CanvasUIHandler/SystemButton/PageButton")]
        private GameObject _PageButton;

        [SerializeField, SetComponent("WindowOnButton")]
        private GameObject _WindowOnButton;

        [SerializeField, SetComponent("./FrontCanvas/SkipImage")]
        private GameObject sceneSkipPanel;

        [SerializeField, SetComponent("./FrontCanvas/SkipImage/TextInfo")]
        private TextMeshProUGUI sceneSkipInfo;

        public WindowHandler CanvasWindow => this._CanvasWindow;

        public RawImage CanvasFixEffect => this._CanvasFixEffect;

        public CanvasUIHandler CanvasUi => this._CanvasUi;

        /// <summary>
        /// Reads as 0 while the auto bar image is disabled, and writes are dropped in that state,
        /// so a caller cannot tell a disabled bar from an empty one.
        /// </summary>
        public float autoBarFillAmount
        {
            get
            {
                return
                    (this._autoBar.enabled)
                    ? (this._autoBar.fillAmount)
                    : 0.0f;
            }
            set
            {
                if (this._autoBar.enabled)
                    this._autoBar.fillAmount = value;
            }
        }

        public GameObject PageButton => this._PageButton;

        #endregion フィールド

        #region モノビヘイビア

        /// <summary>
        /// Both the window and the control bar start hidden; windowShow is what brings them back.
        /// </summary>
        private void Start()
        {
            this._CanvasWindow.gameObject.SetActive(false);
            this._CanvasUi.gameObject.SetActive(false);
        }

        private void Update()
        {
            // Jump mode wins over skip: skip is forced off before the toggles are refreshed, so
            // the skip check is never shown on together with the jump check.
            if (this._advDataModel.IsJumpMode)
                this._advDataModel.IsSkipMode = false;
            this._CanvasUi.SetSkipCheck(this._advDataModel.IsSkipMode);
            this._CanvasUi.SetAutoCheck(this._advDataModel.IsAutoMode);
            this._CanvasUi.SetJumpCheck(this._advDataModel.IsJumpMode);
            // The mark shows only when the stage status is clickWaits and auto mode is off,
            // because in auto mode the text moves on without a click.
            this._CanvasWindow.SetMark(GameDataSaveSet.Instance.advDataControlUser.stageStatus == AdvStageStatus.clickWaits && !this._advDataModel.IsAutoMode);
        }

        #endregion モノビヘイビア

        #region メソッド

        public bool IsWindowShow { get { return this._CanvasWindow.gameObject.activeSelf; } }

        /// <summary>
        /// Alpha is set to 1 first, so even a window that is already visible ends up opaque. With
        /// sk true the window appears at once. With false it starts at alpha 0, any running tween
        /// on the group is completed so it cannot fight the new fade, and then it fades to 1 over
        /// 0.2 s. Only the hidden-window branch also shows the control bar and hides the window-on
        /// button.
        /// </summary>
        public void windowShow(bool sk)
        {
            this._CanvasWindow.canvasGroup.alpha = 1f;
            if (!this._CanvasWindow.gameObject.activeSelf)
            {
                if (sk)
                {
                    this._CanvasWindow.gameObject.SetActive(true);
                }
                else
                {
                    this._CanvasWindow.canvasGroup.alpha = 0.0f;
                    this._CanvasWindow.canvasGroup.DOComplete(false);
                    this._CanvasWindow.gameObject.SetActive(true);
                    this._CanvasWindow.canvasGroup.DOFade(1f, 0.2f);
                }
                this._CanvasUi.gameObject.SetActive(true);
                this._WindowOnButton.SetActive(false);
            }
        }

        public void windowHide()
        {
            // Pending fades are completed before deactivation so that a half-run tween cannot
            // leave a stale alpha for the next show.
            this._CanvasWindow.canvasGroup.DOComplete(false);
            this._CanvasWindow.gameObject.SetActive(false);
            this._CanvasUi.gameObject.SetActive(false);
            this._WindowOnButton.SetActive(true);
        }

        /// <summary>
        /// Ignored unless the stage status is clickWaits; OnWindowHide below has the same guard.
        /// </summary>
        public void OnWindowShow()
        {
            if (GameDataSaveSet.Instance.advDataControlUser.stageStatus != AdvStageStatus.clickWaits)
                return;
            this.windowShow(false);
        }

        public void OnWindowHide()
        {
            if (GameDataSaveSet.Instance.advDataControlUser.stageStatus != AdvStageStatus.clickWaits)
                return;
            this.windowHide();
        }

        /// <summary>
        /// Does not call windowShow or windowHide directly. It simulates a click on the matching
        /// button by its path, so the same handlers run as for a mouse click. Outside clickWaits it
        /// does nothing.
        /// </summary>
        public void windowShowHide()
        {
            if (GameDataSaveSet.Instance.advDataControlUser.stageStatus != AdvStageStatus.clickWaits)
            {
            }
            else if (!this._CanvasWindow.isActiveAndEnabled)
                CoreModalControl.ExecuteEventClick("WindowOnButton");
            else
                CoreModalControl.ExecuteEventClick("CanvasUIHandler/SystemButton/WindowOffButton");
        }

        public void SetWindowAlpha(float al)
        {
            this._CanvasWindow.SetWindowAlpha(al);
        }

        /// <summary>
        /// The bool argument is not read; every call sets Wait mode.
        /// </summary>
        public void OnClickWait(bool b = true)
        {
            this._CanvasUi.SetModes(CanvasUIHandler.ModeType.Wait);
        }

        public void onClickSelectWait()
        {
            this._CanvasUi.SetModes(CanvasUIHandler.ModeType.Select);
        }

        public void NoneWaits()
        {
            this._CanvasUi.SetModes(CanvasUIHandler.ModeType.None);
        }

        public void onClickTextWait()
        {
            this._CanvasUi.SetModes(CanvasUIHandler.ModeType.Text);
        }

        /// <summary>
        /// True after any of the Wait, Select or Text setters, and false only after NoneWaits or
        /// while the mode is None.
        /// </summary>
        public bool GetClickButton()
        {
            return this._CanvasUi.mode != CanvasUIHandler.ModeType.None;
        }

        /// <summary>
        /// Static, so the caption is shared by all instances and kept after this object is
        /// destroyed.
        /// </summary>
        private static string _skiptitle = "";
        
        /// <summary>
        /// シーンジャンプの文言一致
        /// </summary>
        /// <param name="s"></param>
        public void ShowSceneJumpName(string s)
        {
            this.sceneSkipInfo.text = _skiptitle = s;
        }

        public void ShowSceneJump()
        {
            // Re-applies the last stored caption, i.e. whatever ShowSceneJumpName or the
            // two-argument overload stored most recently.
            this.sceneSkipInfo.text = _skiptitle;
            this.sceneSkipPanel.SetActive(true);
        }
        /// <summary>
        /// シーンジャンプ表示
        /// </summary>
        /// <param name="b"></param>
        public void ShowSceneJump(bool b)
        {
            // SetActive is skipped when the panel is already in the requested state.
            if (this.sceneSkipPanel.activeSelf == b)
                return;
            this.sceneSkipPanel.SetActive(b);
        }
        /// <summary>
        /// シーンジャンプ表示
        /// </summary>
        /// <param name="b"></param>
        public void ShowSceneJump(bool b, string s)
        {
            // The text is assigned only when the caption changes, and the panel only when its
            // state differs; the log line is written on every call.
            if (s != _skiptitle)
            {
                _skiptitle = s;
                this.sceneSkipInfo.text = _skiptitle;
            }
            if (this.sceneSkipPanel.activeSelf != b)
                this.sceneSkipPanel.SetActive(b);
            Debug.Log(StringExtensions.Tests("ShowSceneJump = {0}", new object[] { b }));
        }

        public void SetClear()
        {
            // Returns the fix-effect image to a blank state: hidden, with no texture and an
            // identity local transform. The window then clears its own content.
            this._CanvasFixEffect.enabled = false;
            this._CanvasFixEffect.texture = null;
            this._CanvasFixEffect.transform.localPosition = Vector3.zero;
            this._CanvasFixEffect.transform.localScale = Vector3.one;
            this._CanvasFixEffect.transform.localEulerAngles = Vector3.zero;
            this._CanvasWindow.SetClear();
        }

        #endregion メソッド
    }
}
