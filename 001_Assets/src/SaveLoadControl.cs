/*
 * Drives the save/load screen: a static OnShow records the mode and title flag and loads the
 * screen's scene, and the instance's OnOpen then builds the view, plays the slide-in and unlocks
 * input. Button 0 always shows save slot 0, and the other ten buttons show slots that depend on
 * the page; DrawUpdate fills them from the shared save list. Picking a slot queues a confirmation
 * dialog, and its callback hands the slot to the SaveLoadMode component to save, load or delete
 * it. The static mode, title and isLoad flags carry state across the scene load, and
 * _enableLoading keeps input locked while a load or delete runs.
 */
using System.Collections;
using CoreSystem.SoundManager;
using CoreSystem.Expander;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using CoreSystem;
using UnityEngine.Events;
using TMPro;
using DG.Tweening;

public class SaveLoadControl : ControlBase,IScrollHandler
{
    /// <summary>
    /// HandSave disables the return button and window closing; when the screen opens in this mode,
    /// it resets the root save set and uses a fixed thumbnail.
    /// </summary>
    public enum ModeType
    {
        Save,
        Load,
        HandSave
    }

    [SerializeField, SetComponent("SaveLoadMode")]
    SaveLoadMode _SaveLoadMode;
    /// <summary>
    /// Static so that the value set by OnShow before the scene loads is read by Start of the new
    /// instance.
    /// </summary>
    static ModeType _mode;
    /// <summary>
    /// When true, the home button is not interactable.
    /// </summary>
    static bool _isTitle;

    [SerializeField, SetComponent("Panel/InfoBack/Home")]
    Button _HomeButtom;
    [SerializeField, SetComponent("Panel/InfoBack/Return")]
    Button _ReturnButtom;
    [SerializeField]
    AudioClip _execAudio;


    /// <summary>
    /// Set while a load or delete is in progress; while it is true, OnOpen does not unlock input.
    /// </summary>
    static bool _enableLoading = false;

    [SerializeField]
    int _targetNumber = 1;

    static bool _lockMode = false;

    /// <summary>
    /// Prevents loading the scene twice; OnShow sets it and OnDestroy clears it.
    /// </summary>
    public static bool isLoad = false;

    CoreSystem.GameDatas.SaveLoadAttach[] dataList
    {
        get { return CoreSystem.GameDatas.Instance.savedataList; }
    }

    [SerializeField, SetComponent("Panel/InfoBack/Info")]
    SaveloadInfoHandler _saveloadInfoHandler;
    /// <summary>
    /// Eleven slot buttons: button 0 always shows save slot 0, and buttons 1 to 10 show the slots
    /// of the current page.
    /// </summary>
    [SerializeField, SetComponent("Panel/ListPanel/saveload_{0}",11)] 
    SaveloadButtonHandler[] _pageButtons;

    [SerializeField, SetComponent("Panel")]
    RectTransform _Panel;
    [SerializeField, SetComponent("Panel/InfoBack")]
    RectTransform _InfoBack;

    [SerializeField, SetComponent("Panel/InfoBack/NowPlayTimes")]
    TextMeshProUGUI _playTimeText;
    [SerializeField, SetComponent("Panel/InfoBack/TitleText")]
    TextMeshProUGUI _titleText;

    /// <summary>
    /// Eleven page tabs, one for each page from 0 to 10.
    /// </summary>
    [SerializeField, SetComponent("Panel/ListPanel/Tab/ButtonP{0}",11)]
    ButtonExpander[] ButtonP;
    public bool InfoEnable = true;

    bool _snapEnable = false;

    /// <summary>
    /// Uses the SaveLoadMode on the CoreSystem object instead of the serialized reference when that
    /// object exists, then applies the static mode, which also turns on the screenshot for the show
    /// animation.
    /// </summary>
    void Start()
    {
        var go = GameObject.Find("CoreSystem");

        if (go != null)
        {
            _SaveLoadMode = go.GetComponent<SaveLoadMode>();
        }
        _enableLoading = false;
        SetMode(_mode);
    }

    void Update()
    {
        if (IsShow)
        {
            // Ticks elapsed since startPlayTimes, plus the stored gamePlayTimes treated as ticks.
            var nowTime = System.DateTime.Now.Ticks - GameDatas.startPlayTimes.Ticks + GameDatas.gamePlayTimes;
            System.TimeSpan ts = new System.TimeSpan(nowTime);
            // Hours do not wrap at 24: one day, two hours, three minutes and four seconds shows as
            // 26:03:04.
            _playTimeText.text = "{0}:{1:00}:{2:00}".Params(ts.Days * 24 + ts.Hours, ts.Minutes, ts.Seconds);
        }
    }

    public void SetMode(ModeType md)
    {
        _mode = md;
        SetSnapEnable(true);
    }

    public override IEnumerator OnOpen()
    {
        // Restores the saved page and the info for the remembered slot on every call, even when
        // the screen is already shown.
        int proc = OptionSaveSet.Save.GetSaveNumber(_targetNumber);
        PageMove(OptionSaveSet.Save.currentUserPage);
        SetInfoPanel(proc);

        _HomeButtom.interactable = !_isTitle;
        _ReturnButtom.interactable = _mode == ModeType.HandSave ? false : true;

        // Reopening a screen that is already visible only unlocks input, and not while a load or
        // delete is running.
        if (IsShow)
        {
            //既に表示中なら
            if (_enableLoading == false)
            {
                OnUnlockInput();
            }
        }
        else
        {
            _enableLoading = false;
            IsShow = true;
            // A hand-over save starts from the root node with a fixed title and reset user data,
            // and takes its thumbnail from a resource instead of the screen.
            if (_mode == ModeType.HandSave)
            {
                var rm = GameDataSaveSet.Instance.rootManagerSaveSet;
                rm.currentNode.guid = "start";
                rm.currentNode.file = "rootnode";
                rm.SaveName = TextResource.Get("system_saveload", "handtitle");
                rm.SaveSubName = "";
                UserDataSetBase<UserDataSet>.Save.OnDataReset();


                var path = "thumsave/thum_handover";
                var shot = AssetLoad.Resource<Texture2D>(path);
                _SaveLoadMode.shot = shot;
            }

            // Input is unlocked only after the show animation finishes; focus goes to the
            // remembered slot button, or to the default when _targetNumber is -1.
            yield return OnShowMotion();

            //初期位置の指定があるとき
            if (_targetNumber != -1) { OnUnlockInputFirst(_pageButtons[_targetNumber].gameObject); }
            else { OnUnlockInputFirst(); }
        }
    }

    public void OnCloseWindow(CoreSystem.Expander.ButtonEventData e)
    {
        // Closing is blocked in HandSave mode, matching the disabled return button.
        if (_mode == ModeType.HandSave) { return; }
        PlaySound(soundResources.Close);
        CoreModalControl.Instance.RestorModalUnloadScene(gameObject, "SaveloadScene");
    }

    /// <summary>
    /// Locks input first so nothing can be clicked during the fade-out, then hides the buttons and
    /// info and frees the screenshot texture.
    /// </summary>
    public override IEnumerator OnClose()
    {
        OnlockInput();

        IsShow = false;
        yield return HideMotion();


        for (int i = 0; i < _pageButtons.Length; i++)
        {
            _pageButtons[i].Hide();
        }

        _saveloadInfoHandler.Hide();

        _SaveLoadMode.DestroySnap();
    }

    void OnCloseEnd()
    {
        SetPanelActive(false);
    }

    /// <summary>
    /// Deletion needs two dialogs; the file and list entry are removed only in the second dialog's
    /// callback, which also clears _enableLoading and redraws.
    /// </summary>
    public void OnDeletSaveLoad(ButtonEventData ev)
    {
        OnSelected(ev);
        _targetNumber = ev.buttonIndex;
        int procNum = _targetNumber;
        int proc = OptionSaveSet.Save.GetSaveNumber(procNum);

        // Ignores drags and buttons other than the left one, although the slot has already been
        // selected above.
        if (ev.eventData.dragging == false && ev.eventData.button == PointerEventData.InputButton.Left)
        {
            Debug.Log("OnDeletSaveLoad= " + ev.selectTarget.name + " = " + procNum);

            DialogControl.QueueDialog(
              "",
              TextResource.Get("system_saveload", "dialog_clear"),
              delegate (bool b)
              {
                  if (b)
                  {
                      // Stops OnOpen from unlocking input until the deletion finishes.
                      _enableLoading = true;
                      DialogControl.QueueDialog(
                          "",
                          TextResource.Get("system_saveload", "dialog_cleared"),
                          delegate (bool d) { BinaryLoad.DeleteSaveUser(proc); GameDatas.Instance.savedataList[proc] = null; _enableLoading = false; DrawUpdate(); },//ok,
                          0f
                      );
                  }
              },
              DialogControl.Mode.YesNo
              );
        }
    }

    //クリックで情報表示を更新
    public void OnSelected(int n)
    {
        _targetNumber = n;
        int proc = OptionSaveSet.Save.GetSaveNumber(_targetNumber);
        SetInfoPanel(proc);
    }

    //クリックで情報表示を更新
    public void OnEnter(ButtonEventData ev)
    {
        _targetNumber = ev.buttonIndex;
        int proc = OptionSaveSet.Save.GetSaveNumber(_targetNumber);
        SetInfoPanel(proc);
    }

    //クリックで情報表示を更新
    public void OnSelected(ButtonEventData ev)
    {
        _targetNumber = ev.buttonIndex;
        int proc = OptionSaveSet.Save.GetSaveNumber(_targetNumber);
        SetInfoPanel(proc);
    }

    //セーブの処理
    public void OnSaveLoad(ButtonEventData ev)
    {
        // Selects the pressed slot first so the info shows it; procNum stays a button position
        // because UserSaveCallback and UserLoadCallback convert it to a save index themselves.
        OnSelected(ev);
        int procNum = _targetNumber;
        int proc = OptionSaveSet.Save.GetSaveNumber(procNum);
        Debug.Log("OnSaveLoad= " + _targetNumber + "/" + procNum);

        switch (_mode)
        {
            case ModeType.Save:
            case ModeType.HandSave:
                // Saving is allowed only into save indexes below 101, and higher indexes do
                // nothing; the prompt asks to overwrite when the slot already holds data.
                if (proc < 101)
                {
                    PlaySound(soundResources.Click);
                    //セーブロードする

                    string tx = dataList[proc] != null ? TextResource.Get("system_saveload", "dialog_overright") : TextResource.Get("system_saveload", "dialog_save");

                    DialogControl.QueueDialog("",
                              tx,
                              delegate (bool b)
                              {
                                  if (b)
                                  {
                                      PlaySound(_execAudio);
                                      _enableLoading = false;
                                      _SaveLoadMode.UserSaveCallback(procNum);
                                  }
                              },
                              DialogControl.Mode.YesNo
                              );
                }
                break;
            case ModeType.Load:
                // Loading an empty slot does nothing; a confirmed load stops all sound and keeps
                // input locked while the load coroutine runs.
                if (dataList[proc] != null)
                {
                    PlaySound(soundResources.Click);
                    //セーブロードする
                    DialogControl.QueueDialog("",
                              TextResource.Get("system_saveload", "dialog_load"),
                              delegate (bool b)
                              {
                                  if (b)
                                  {
                                      SoundManager5.Instance.StopAll();
                                      _enableLoading = true;
                                      StartCoroutine(_SaveLoadMode.UserLoadCallback(procNum));
                                  }
                              },
                              DialogControl.Mode.YesNo,
                              true
                              );
                }
                break;
        }
    }


    public void OnQuickLoad(ButtonEventData ev)
    {
        _SaveLoadMode.QuickLoadCall();
    }

    //ページ移動
    public void OnPageMove(int n)
    {
        // Wraps across the eleven pages 0 to 10: -1 becomes 10 and 11 becomes 0.
        if (n < 0)
        {
            n = 10;
        }
        if (n > 10)
        {
            n = 0;
        }

        OptionSaveSet.Save.currentUserPage = n;

        // The selected button position is kept, so the info now shows the slot at that position on
        // the new page.
        int proc = OptionSaveSet.Save.GetSaveNumber(_targetNumber);

        PageMove(OptionSaveSet.Save.currentUserPage);

        SetInfoPanel(proc);
    }

    //×10前ページ
    public void OnPageMoveCountSub(ButtonEventData e)
    {
        OnPageMove(OptionSaveSet.Save.currentUserPage - 1);
    }

    //×10次ページ
    public void OnPageMoveCountAdd(ButtonEventData e)
    {
        OnPageMove(OptionSaveSet.Save.currentUserPage + 1);
    }

    //タイトルに戻る
    public void OnTitleGobback(ButtonEventData e)
    {
        DialogControl.QueueDialog("",
            TextResource.Get("system_system", "dialog_title"),
            delegate (bool b)
            {
                if (b)
                {
                    PlaySound(_execAudio);
                    StartCoroutine(CoreModalControl.Instance.TitleGoback());
                }
            },
            DialogControl.Mode.YesNo,
            true
            );
    }

    //ゲームを終わる
    public void OnQuit(ButtonEventData e)
    {
        DialogControl.QuitDialog();
    }

    public override void OnKeyUpdate()
    {
    }


    public void OnScroll(PointerEventData eventData)
    {
        // Scrolling up presses the previous-page tab and scrolling down the next-page tab; zero
        // vertical scroll does nothing.
        if (eventData.scrollDelta.y > 0)
        {
            CoreModalControl.ExecuteEventClick("Panel/ListPanel/Tab/<<-");
        }
        else if (eventData.scrollDelta.y < 0)
        {
            CoreModalControl.ExecuteEventClick("Panel/ListPanel/Tab/->>");
        }
    }

    /// <summary>
    /// Jumps straight to a tab's page, without the wrapping that OnPageMove(int) does.
    /// </summary>
    public void OnPageMove(ButtonEventData e)
    {
        PageMove(e.buttonIndex);
    }

    /// <summary>
    /// Stores the mode and title flag in statics before the scene loads; any call made while isLoad
    /// is set is ignored.
    /// </summary>
    static public void OnShow(ModeType m, bool b)
    {
        if (isLoad == false)
        {
            isLoad = true;
            _mode = m;
            _isTitle = b;
            Debug.Log("OnShow = " + isLoad);
            CoreModalControl.Instance.LoadScene("SaveloadScene");
        }
    }

    static public void OnHide(GameObject o)
    {
        if (isLoad == true)
        {
            Debug.Log("OnShow = " + isLoad);
            CoreModalControl.Instance.RestorModalUnloadScene(o, "SaveloadScene");
        }
    }

    /// <summary>
    /// Lets OnShow load the scene again once this screen is gone.
    /// </summary>
    void OnDestroy()
    {
        isLoad = false;
    }

    //ボタン情報セットアップ
    public void SetInfoPanel(int n)
    {
        // -1 stands for no slot and is shown as slot 0 with no data.
        if (n == -1)
        {
            _saveloadInfoHandler.SetData(0, null, false);
        }
        else
        {
            _saveloadInfoHandler.SetData(n, dataList[n], false);
        }
    }

    public void SetPanelActive(bool b)
    {
        _Panel.gameObject.SetActive(b);
    }

    public void SetSnapEnable(bool b)
    {
        _snapEnable = b;
    }

    /// <summary>
    /// Fills the slots and clears the info, picks the title by mode, then runs the animation.
    /// </summary>
    public IEnumerator OnShowMotion()
    {
        DrawUpdate();
        _saveloadInfoHandler.SetData(0, null, false);
        switch (_mode)
        {
            case ModeType.Save:
                _titleText.text = TextResource.Get("system_saveload", "savetitle_label");
                break;
            case ModeType.HandSave:
                _titleText.text = TextResource.Get("system_saveload", "handtitle_label");
                break;
            case ModeType.Load:
                _titleText.text = TextResource.Get("system_saveload", "loadtitle_label");
                break;
        }

        yield return ShowMotion();
    }

    IEnumerator ShowMotion()
    {
        IsShow = true;

        // The screenshot for the save thumbnail is taken before the panel is activated.
        if (_snapEnable)
        {
            yield return _SaveLoadMode.SnapScreen();
        }

        _Panel.gameObject.SetActive(true);

        _Panel.anchoredPosition = Vector2.zero;
        _InfoBack.anchoredPosition = new Vector2(-50, 0);
        canvasGroup.alpha = 0;
        // The info part slides in from x -50 while the group fades in; the 0.4 s wait uses real
        // time, so it still passes when the time scale is zero.
        _InfoBack.DOAnchorPosX(0, 0.4f).SetEase(Ease.OutCubic);
        canvasGroup.DOFade(1, 0.2f).SetEase(Ease.Linear);
        //アニメーション終了まで待機
        yield return new WaitForSecondsRealtime(0.4f);


        // ボタンの有効状態更新
        for (int i = 0; i < 11; i++)
        {
            // Disables the tab for the current page.
            ButtonP[i].interactable = (OptionSaveSet.Save.currentUserPage != i);
        }
        //アニメーション終了後更新
        DrawUpdate();
    }

    IEnumerator HideMotion()
    {
        IsShow = false;
        _Panel.anchoredPosition = new Vector2(0, 0);
        _InfoBack.anchoredPosition = new Vector2(0, 0);
        // Slides and fades out over 0.2 s, waits 0.3 s, then moves the panel off-screen to x -1280
        // and deactivates it.
        _InfoBack.DOAnchorPosX(-50, 0.2f).SetEase(Ease.InCubic);
        canvasGroup.DOFade(0, 0.2f).SetEase(Ease.Linear);

        //アニメーション終了まで待機
        yield return new WaitForSecondsRealtime(0.3f);
        _Panel.anchoredPosition = new Vector2(-1280, 0);
        _Panel.gameObject.SetActive(false);

    }


    IEnumerator SaveSystemDatas()
    {
        GameDatas.Instance.SaveSystemDatas();
        yield break;
    }

    /// <summary>
    /// Sets the page without a range check, disables that page's tab and redraws the slots.
    /// </summary>
    public void PageMove(int n)
    {
        OptionSaveSet.Save.currentUserPage = n;

        // ボタンの有効状態更新
        for (int i = 0; i < 11; i++)
        {
            ButtonP[i].interactable = (n != i);
        }

        DrawUpdate();
    }

    public void DrawUpdate()
    {

        {
            // Button 0 always shows save slot 0, whatever the page, and never gets the new-save
            // mark.
            var sh = _pageButtons[0].GetComponent<SaveloadButtonHandler>();
            if (dataList[0] != null)
            {
                sh.SetData(0, dataList[0], false, _mode);
            }
            else
            {
                sh.SetData(0, null, false, _mode);
            }
        }

        /* load data set */
        for (int i = 1; i < 11; i++)
        {
            // Page 3, button 4 maps to index 34; page 10, button 10 maps to index 110, so this
            // reads up to index 110.
            int index = OptionSaveSet.Save.currentUserPage * 10 + i;

            var sh = _pageButtons[i].GetComponent<SaveloadButtonHandler>();
            if (dataList[index] != null)
            {
                // Marks the slot as the newest save when its index equals newUserNo.
                sh.SetData(index, dataList[index], OptionSaveSet.Save.newUserNo == index, _mode);
            }
            else
            {
                sh.SetData(index, null, false, _mode);
            }
        }
    }
}
