/*
 * Runs the adventure screen. It links the UI, log, choice and save/load components and turns
 * button, key and wheel input into calls on the data model: advance, skip, auto and scene jump. It
 * also opens and closes the screen as a modal. Start initialises the data control and the model
 * before it registers the object with the modal manager. OnOpen mounts the select sounds, starts
 * playback and waits for the model's CutStandby before playing the front view's opening. A later
 * OnOpen while already shown only adjusts the scene jump and re-enables input. Many handlers check
 * lock flags on controlData, the saved game data, and on options, the saved settings, before they
 * act.
 */
namespace CoreSystem.AdvSystem
{
    using CoreSystem.Expander;
    using Ionic.Zlib;
    using System.Collections;
    using UnityEngine;
    using UnityEngine.Events;
    using UnityEngine.UI;

    /// <summary>
    /// 画面制御
    /// </summary>
    public class AdventureControl : ControlBase, IModalStartDelay
    {
        // コンポーネント
        [SerializeField, SetComponent("UiControl")]
        private AdventureUiControl _uiControl;

        // コンポーネント
        [SerializeField, SetComponent("CanvasLogControl3")]
        private CanvasLogControl3 _AdvCanvasLogHandler;

        // データ
        [SerializeField, SetComponent("SelectHandler")]
        private CanvasSelectHandler _CanvasSelect;

        /// <summary>
        /// ゲームデータ
        /// </summary>
        [SetComponent("AdvPlayer")]
        public AdventureDataModel advDataModel;

        /// <summary>
        /// ゲームデータ
        /// </summary>
        [SetComponent("this")]
        public AdventureDataControl advDataControl;

        // データ
        [SerializeField, SetComponent("./CoreSystem")]
        private SaveLoadMode _SaveLoadMode;

        // data
        public AdventureUiControl UiControl => _uiControl;

        // data
        public CanvasLogControl3 AdvCanvasLogHandler => _AdvCanvasLogHandler;

        // data
        public CanvasSelectHandler CanvasSelect => _CanvasSelect;

        /// <summary>画像クリックとマウスホイールのRaycaster</summary>
        [SetComponent("UiControl")]
        public GraphicRaycaster _GraphicRaycaster;

        /// <summary>キークリックのRaycaster</summary>
        [SerializeField, SetComponent("this")]
        private GraphicRaycaster _raycaster;

        private bool openSystem;

        /// <summary>
        /// AVG設定情報へのパス
        /// </summary>
        public AdvOptionDataSet options
        {
            // The value is read from the saved option set on every get, so changes made on the
            // option screen are seen here at once.
            get { return OptionSaveSet.Save.advOption; }
        }

        /// <summary>
        /// AVG制御情報
        /// </summary>
        public AdvDataControlUser controlData
        {
            // This returns null when no game data instance exists. Update and the button handlers
            // use the result directly, so the save set must exist before this screen receives
            // input.
            get { return GameDataSaveSet.Instance == null ? null : GameDataSaveSet.Instance.advDataControlUser; }
        }

        /// <summary>
        /// 開始
        /// </summary>
        private void Awake()
        {
            CDebug.Logx(CDEnum.ADV, "AdventureControl.Awake");
        }

        /// <summary>
        /// 開始
        /// </summary>
        private void Start()
        {
            // モーダル管理に登録
            advDataControl.InitProcess();
            // The data control is reset first: stage, characters, camera, UI and choice list are
            // cleared. The model is reset next. Registering with the modal manager comes only
            // after both.
            advDataModel.InitProcess();
            CoreModalControl.Instance.ActiveModal(gameObject);
        }

        /// <summary>
        /// 毎フレーム処理
        /// </summary>
        private void Update()
        {
            // Input here is handled only while the model is standing by at a cut and no choice
            // list is showing.
            if (advDataModel.CutStandby && !_CanvasSelect.IsShow)
            {
                if (!advDataModel.IsJumpMode)
                {
                    // The flag is reassigned every frame, so it stays true exactly while either
                    // Ctrl key is held and returns to false on release. During a scene jump it
                    // keeps its last value.
                    controlData.LockSkipControl = Input.GetKey(KeyCode.RightControl) || Input.GetKey(KeyCode.LeftControl);
                }
                // Any new key or mouse button press, including the Ctrl press that starts a hold,
                // cancels skip and auto mode and disables the text counter. So does a downward
                // wheel step.
                if (Input.anyKeyDown || Input.mouseScrollDelta.y < 0f)
                {
                    advDataModel.OnSkipStop();
                    advDataModel.OnAutoModeStop();
                    advDataModel.textCounterEnable = false;
                }
            }
        }

        /// <summary>
        /// 処理中断
        /// </summary>
        public override void StopPrtocess()
        {
            advDataModel.StopAllCoroutines();
            advDataModel.StopAllCoroutines();
        }

        /// <summary>
        /// クリック後移動
        /// </summary>
        public void OnClick(ButtonEventData e)
        {
            // OnlockInput runs on every click, even one the UI does not accept. The page advances
            // only when GetClickButton reports that a click is expected, and the UI leaves its
            // click-wait state before OnNext.
            OnlockInput();
            if (_uiControl.GetClickButton())
            {
                _uiControl.OnClickWait();
                advDataModel.OnNext();
            }
        }

        /// <summary>
        /// スキップ
        /// </summary>
        public void OnSkipMode(ButtonEventData e)
        {
            // Skip is requested only in avg mode, when LockSkip is clear and no scene jump is
            // running. It sets LockSkipButton and then advances with OnNext.
            if ((controlData.advMode == AdvMode.avg) && !controlData.LockSkip && !advDataModel.IsJumpMode)
            {
                controlData.LockSkipButton = true;
                advDataModel.OnNext();
            }
        }
        /// <summary>
        /// オートモード
        /// </summary>
        public void OnAutoMode(ButtonEventData e)
        {
            if (controlData.advMode == AdvMode.avg)
            {
                // Unlike skip, auto mode checks only that the mode is avg. Lock flags and jump
                // mode are not consulted.
                controlData.LockAutoButton = true;
                advDataModel.OnNext();
            }
        }
        /// <summary>
        /// シーンスキップ
        /// </summary>
        public void OnSceneJump(ButtonEventData e)
        {
            // With LockJump set, the button does nothing. In avg mode outside a jump, a jump
            // starts only if sceneSkipS or sceneSkipH is above zero, and it asks first through a
            // Yes/No dialog when skipDialog is on. Every other case stops the jump, including a
            // press during a running jump, so the button acts as a toggle.
            if (!controlData.LockJump)
            {
                if (controlData.advMode == AdvMode.avg && !advDataModel.IsJumpMode)
                {
                    if (options.sceneSkipS > 0 || options.sceneSkipH > 0)
                    {
                        if (OptionSaveSet.Save.defaultOption.skipDialog)
                        {
                            string caption = "";
                            string message = TextResource.Get("system_adv", "dialog_scenejump");
                            // The dialog is queued, and its callback starts the jump only on Yes.
                            // No leaves the state unchanged.
                            DialogControl.QueueDialog(caption, message, delegate (bool result)
                            {
                                if (result)
                                {
                                    advDataModel.OnSceneJumpStart();
                                }
                            }, DialogControl.Mode.YesNo);
                        }
                        else
                        {
                            advDataModel.OnSceneJumpStart();
                        }
                    }
                    else
                    {
                        advDataModel.OnSceneJumpStop();
                    }
                }
                else
                {
                    advDataModel.OnSceneJumpStop();
                }
            }
        }
        /// <summary>
        /// シーンスキップキャンセル
        /// </summary>
        public void OnSceneJumpCancel(ButtonEventData e)
        {
            // Cancelling is blocked by the same LockJump flag as starting.
            if (!controlData.LockJump)
            {
                advDataModel.OnSceneJumpStop();
            }
        }

        /// <summary>
        /// This is an inspector switch. When it is set, CheckSkipKey uses Q instead of either Ctrl
        /// key; _keySwapAuto swaps Alt for E in CheckAutoKey in the same way.
        /// </summary>
        [SerializeField]
        bool _keySwapAuto;

        [SerializeField]
        bool _keySwapSkip;

        /// <summary>
        /// This is true only on the frame the key goes down, not while it is held.
        /// </summary>
        public bool CheckSkipKey()
        {
            if (_keySwapSkip)
            {
                return Input.GetKeyDown(KeyCode.Q);
            }
            return Input.GetKeyDown(KeyCode.RightControl) || Input.GetKeyDown(KeyCode.LeftControl);
        }

        public bool CheckAutoKey()
        {
            if (_keySwapAuto)
            {
                return Input.GetKeyDown(KeyCode.E);
            }
            return Input.GetKeyDown(KeyCode.LeftAlt) || Input.GetKeyDown(KeyCode.RightAlt);
        }

        /// <summary>
        /// 開始
        /// </summary>
        public override IEnumerator OnOpen()
        {
            CDebug.Logx(CDEnum.ADV, "AdventureControl.OnOpen");
            // When _stimage is assigned, it is tinted blue while opening starts, green once OnOpen
            // ends and magenta on close, which shows the screen's state.
            if(_stimage != null)
            {
                _stimage.color = Color.blue;
            }
            // IsShow is set before the first yield, so an OnOpen during the start-up takes the
            // short branch instead of starting a second time.
            if (!IsShow)
            {
                // 設定
                IsShow = true;
                // Each select sound bundle is mounted in turn, and each mount finishes before the
                // next starts, so all of them are ready before playback begins.
                for (int i = 0; i < _advImageObject.selectSound.Length; i++)
                {
                    yield return AssetLoad.AssetBundleMount(_advImageObject.selectSound[i]);
                }
                // For a loaded save, the locks are released before OnStartAvg, and the view opens
                // with OpenMotion. A fresh start calls OpenFirst and waits one frame instead.
                if (controlData.isLoaded)
                {
                    controlData.SetLockRelease();
                }
                advDataModel.OnStartAvg();
                // This blocks until the model first reports CutStandby, so the view opens only
                // after the first content is ready.
                yield return new WaitWhile(() => !advDataModel.CutStandby);
                if (controlData.isLoaded)
                {
                    yield return _FrontView.OpenMotion();
                }
                else
                {
                    _FrontView.OpenFirst();
                    yield return null;
                }
                CDebug.Logx(CDEnum.ADV, "AdventureControl.OnOpen.End");
                // The flag is cleared after use, so the next full open is treated as a fresh start
                // unless a load sets it again.
                controlData.isLoaded = false;
            }
            else
            {
                // A repeated open stops a scene jump when both scene-skip options are zero;
                // otherwise a running jump carries on.
                if (options.sceneSkipS == 0 && options.sceneSkipH == 0)
                {
                    advDataModel.OnSceneJumpStop();
                }
                OnUnlockInput();
            }
            if(_stimage != null)
            {
                _stimage.color = Color.green;
            }
        }
        [SerializeField]
        private RawImage _stimage;

        /// <summary>
        /// 終了
        /// </summary>
        public override IEnumerator OnClose()
        {
            if(_stimage != null)
            {
                _stimage.color = Color.magenta;
            }
            // Clearing IsShow makes the next OnOpen do the full start-up again.
            IsShow = false;
            OnlockInput();
            yield break;
        }

        [SerializeField]
        AdvImageObject _advImageObject;
        private int inputcnt;

        /// <summary>
        /// The save and load screens open only when the log is hidden and LockSaveLoad is clear.
        /// They go through the static SaveLoadMode.OnShow, while quick save and quick load use the
        /// serialized _SaveLoadMode instance.
        /// </summary>
        public void OnSaveShow(ButtonEventData ev)
        {
            if (!_AdvCanvasLogHandler.IsShow && !controlData.LockSaveLoad)
            {
                OnlockInput();
                SaveLoadMode.OnShow(SaveLoadControl.ModeType.Save);
            }
        }

        public void OnLoadShow(ButtonEventData ev)
        {
            if (!_AdvCanvasLogHandler.IsShow && !controlData.LockSaveLoad)
            {
                OnlockInput();
                SaveLoadMode.OnShow(SaveLoadControl.ModeType.Load);
            }
        }

        public void OnQuickSave(ButtonEventData ev)
        {
            if (!_AdvCanvasLogHandler.IsShow && !controlData.LockSaveLoad)
            {
                OnlockInput();
                _SaveLoadMode.QuickSaveCall(true);
            }
        }

        /// <summary>
        /// Quick load also needs IsQuickLoadCall on the instance to be true.
        /// </summary>
        public void OnQuickLoad(ButtonEventData ev)
        {
            if (!_AdvCanvasLogHandler.IsShow && !controlData.LockSaveLoad && _SaveLoadMode.IsQuickLoadCall)
            {
                OnlockInput();
                _SaveLoadMode.QuickLoadCall();
            }
        }

        public void OnOptionShow(ButtonEventData ev)
        {
            // The option screen checks only whether the log is showing, not LockSaveLoad.
            if (!_AdvCanvasLogHandler.IsShow)
            {
                OnlockInput();
                OptionControl.OnShow();
            }
        }

        public void OnLogShow(ButtonEventData ev)
        {
            if (!_AdvCanvasLogHandler.IsShow)
            {
                OnlockInput();
                GameObject obj = _AdvCanvasLogHandler.gameObject;
                if (obj != null)
                {
                    // While a choice list is on screen (execViewSelector), the log modal gets the
                    // list's first choice as its second argument. Otherwise it gets the page
                    // button.
                    if (controlData.stageStatus == AdvStageStatus.execViewSelector)
                    {
                        CoreModalControl.Instance.ActiveModal(obj, _CanvasSelect.firstSelected);
                    }
                    else
                    {
                        CoreModalControl.Instance.ActiveModal(obj, _uiControl.PageButton);
                    }
                }
            }
        }
        /// <summary>
        /// The log opens as a modal with no second argument.
        /// </summary>
        public void OnLogShowSelect(ButtonEventData ev)
        {
            if (!_AdvCanvasLogHandler.IsShow)
            {
                OnlockInput();
                CoreModalControl.Instance.ActiveModal(_AdvCanvasLogHandler.gameObject);
            }

        }
        [SerializeField]
        string _helpImage = "";

        /// <summary>
        /// ヘルプシーンを。
        /// </summary>
        public void OnHelpManuScene(ButtonEventData ev)
        {
        }

        /// <summary>
        /// 押下
        /// </summary>
        public override void OnKeyUpdate()
        {
            // Shortcuts apply only while the model waits for a click and no jump, skip or jumping
            // mode is active. The else-if chain fires at most one action per frame, with earlier
            // branches winning. Most actions simulate a click on a named button, so that button's
            // own handler and checks run: middle click for skip, Enter for page, E or both mouse
            // buttons for auto, F4 or wheel up for log, Tab for jump. Space toggles the window,
            // and a downward wheel step advances.
            if (!advDataModel.IsJumpMode && !advDataModel.IsSkipMode && !advDataModel.IsJumpingMode && controlData.stageStatus == AdvStageStatus.clickWaits)
            {
                // A Ctrl press advances one page directly. Holding Ctrl is tracked separately in
                // Update.
                if (Input.GetKeyDown(KeyCode.RightControl) || Input.GetKeyDown(KeyCode.LeftControl))
                {
                    // CTRL
                    advDataModel.OnNext();
                }
                else if (Input.GetKeyDown(KeyCode.Mouse2))
                {
                    // 中クリック
                    CoreMonoBehaviour.ExecuteEventClick("CanvasUIHandler/ControlButton/SkipButton");
                }
                else if (Input.GetKeyDown(KeyCode.Return) || Input.GetKeyDown(KeyCode.KeypadEnter))
                {
                    // エンター
                    CoreMonoBehaviour.ExecuteEventClick("CanvasUIHandler/SystemButton/PageButton");
                }
                else if (((Input.GetKeyDown(KeyCode.Mouse0) && Input.GetKeyDown(KeyCode.Mouse1)) || Input.GetKeyDown(KeyCode.E)))
                {
                    // 左クリック + 右クリック
                    CoreMonoBehaviour.ExecuteEventClick("CanvasUIHandler/ControlButton/AutoButton");
                }
                else if (Input.GetKeyDown(KeyCode.F4) || Input.mouseScrollDelta.y > 0)
                {
                    // F4
                    CoreMonoBehaviour.ExecuteEventClick("CanvasUIHandler/SystemButton/LogButton");
                }
                else if (Input.GetKeyDown(KeyCode.Tab))
                {
                    // TAB
                    CoreMonoBehaviour.ExecuteEventClick("CanvasUIHandler/ControlButton/JumpButton");
                }
                else if (Input.GetKeyDown(KeyCode.Space))
                {
                    // 一旦UIを消す。
                    _uiControl.windowShowHide();
                }
                else if (Input.mouseScrollDelta.y < 0)
                {
                    // ホイール下
                    advDataModel.OnNext();
                }
                else if (Input.GetKeyDown(KeyCode.F1))
                {
                    // F1 clicks a button found by its name alone, not by a CanvasUIHandler path.
                    CoreMonoBehaviour.ExecuteEventClick("uiInfo_bt_que");
                }
            }
        }

        /// <summary>
        /// 右クリックの時
        /// </summary>
        public override void OnRightClick()
        {
            // Right click toggles the message window like Space in OnKeyUpdate, but without that
            // method's mode checks.
            _uiControl.windowShowHide();
        }

        /// <summary>
        /// クリックの時
        /// </summary>
        public override void OnClick()
        {
        }
    }
}
