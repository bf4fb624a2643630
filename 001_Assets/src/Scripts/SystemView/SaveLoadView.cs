/*
 * Runs the save/load screen: a panel that animates in and out, a live play-time readout, eleven
 * slot buttons and a detail box. SetInit picks the mode before OnShowMotion runs. OnShowMotion
 * fills the slots, titles the screen and, if SetSnapEnable(true) was called, first captures a
 * screenshot; OnHideMotion reverses the animation. Slot 0 always shows entry 0 and the other ten
 * show the current page, while OnPageMove switches pages and redraws.
 */
using DG.Tweening;

public class SaveLoadView : ViewBase {
    [UnityEngine.SerializeField]
    [CoreSystem.SetComponent("this")]
    private SaveLoadControl _saveLoadControl;

    [UnityEngine.SerializeField]
    [CoreSystem.SetComponent("Panel/InfoBack/Info")]
    private SaveloadInfoHandler _saveloadInfoHandler;

    private bool _snapEnable;

    [UnityEngine.SerializeField]
    [CoreSystem.SetComponent("Panel/ListPanel/saveload_{0}", 11)]
    private UnityEngine.GameObject[] _pageButtons;

    [UnityEngine.SerializeField]
    [CoreSystem.SetComponent("Panel")]
    private UnityEngine.GameObject Panel;

    [UnityEngine.SerializeField]
    [CoreSystem.SetComponent("Panel/InfoBack/NowPlayTimes")]
    private TMPro.TextMeshProUGUI _playTimeText;

    [UnityEngine.SerializeField]
    [CoreSystem.SetComponent("Panel/InfoBack/TitleText")]
    private TMPro.TextMeshProUGUI _titleText;

    [UnityEngine.SerializeField]
    [CoreSystem.SetComponent("Panel/ListPanel/Tab/ButtonP{0}", 11)]
    private CoreSystem.Expander.ButtonExpander[] ButtonP;

    /// <summary>
    /// Latest capture from snapScreen, downscaled to 320x180 and exposed through shot.
    /// </summary>
    private UnityEngine.Texture2D m_shot;

    private SaveLoadControl.ModeType m_mode;

    /// <summary>
    /// Shared entry list: index 0 is the quick save, and page p slot i reads index p*10+i.
    /// </summary>
    private CoreSystem.GameDatas.SaveLoadAttach[] dataList => CoreSystem.GameDatas.Instance.savedataList;

    public UnityEngine.GameObject[] pageButtons => _pageButtons;

    public UnityEngine.Texture2D shot {
        get {
            return m_shot;
        }
    }

    public override void ResetControlComponents() {
        SetControlComponents();
    }

    public override void SetControlComponents() {
    }

    private void Awake() {
        IsShow = false;
        Panel.SetActive(false);
    }

    private void Start() {
    }

    private void Update() {
        if (Panel.gameObject.activeSelf) {
            // Ticks since this session started plus play time stored earlier, both counted in 100
            // ns ticks.
            long nowTime = System.DateTime.Now.Ticks - CoreSystem.GameDatas.startPlayTimes.Ticks + CoreSystem.GameDatas.gamePlayTimes;
            System.TimeSpan timeSpan = new System.TimeSpan(nowTime);
            // Days fold into hours, so 1 day 2 h 3 min 4 s shows as 26:03:04.
            _playTimeText.text = $"プレイ時間 {timeSpan.Days * 24 + timeSpan.Hours}:{timeSpan.Minutes:00}:{timeSpan.Seconds:00}";
        }
    }

    public void SetExecButtom(int i, int n) {
        _ = dataList[n];
    }

    /// <summary>
    /// -1 clears the detail box to an empty slot 0; any other n shows entry n.
    /// </summary>
    public void SetInfoPanel(int n) {
        if (n == -1) {
            _saveloadInfoHandler.SetData(new object[3] { 0, null, false });
        } else {
            _saveloadInfoHandler.SetData(new object[3] { n, dataList[n], false });
        }
    }

    public void SetPanelActive(bool b) {
        Panel.SetActive(b);
    }

    public void SetSnapEnable(bool b) {
        _snapEnable = b;
    }

    public void SnapScreenCall() {
        StartCoroutine(snapScreen());
    }

    public System.Collections.IEnumerator OnShowMotion() {
        DrawUpdate();
        _saveloadInfoHandler.SetData(new object[3] { 0, null, false });
        // A mode outside these three cases keeps the previous title.
        switch (m_mode) {
            case SaveLoadControl.ModeType.Save: {
                _titleText.text = "セーブ";
                break;
            }
            case SaveLoadControl.ModeType.HandSave: {
                _titleText.text = "引継ぎ用セーブ";
                break;
            }
            case SaveLoadControl.ModeType.Load: {
                _titleText.text = "ロード";
                break;
            }
        }
        yield return ShowMotion();
    }

    private System.Collections.IEnumerator ShowMotion() {
        IsShow = true;
        // Capturing before the panel is activated keeps this panel out of the screenshot.
        if (_snapEnable) {
            yield return snapScreen();
        }
        Panel.SetActive(true);
        UnityEngine.RectTransform
            t = Panel.GetComponent<UnityEngine.RectTransform>();
        t.anchoredPosition = UnityEngine.Vector2.zero;
        // Starts 5% oversized and transparent, then shrinks to 1 over 0.4 s and fades in over 0.2
        // s.
        t.localScale = (UnityEngine.Vector3)new UnityEngine.Vector2(1.05f, 1.05f);
        canvasGroup.alpha = 0;
        t.DOScale(1, 0.4f).SetEase(DG.Tweening.Ease.OutCubic);
        canvasGroup.DOFade(1, 0.2f).SetEase(DG.Tweening.Ease.Linear);
        // Real-time wait, unaffected by time scale, matching the 0.4 s scale tween.
        yield return new UnityEngine.WaitForSecondsRealtime(0.4f);
        for (int i = 0; i < 11; i++) {
            // The tab of the page on display is disabled; the others stay clickable.
            ButtonP[i].interactable = (CoreSystem.OptionSaveSet.Save.currentUserPage != i);
        }
        DrawUpdate();
    }

    public System.Collections.IEnumerator OnHideMotion() {
        yield return HideMotion();
    }

    private System.Collections.IEnumerator HideMotion() {
        IsShow = false;
        UnityEngine.RectTransform
          t = Panel.GetComponent<UnityEngine.RectTransform>();
        t.anchoredPosition = new UnityEngine.Vector2(0, 0);
        t.localScale = UnityEngine.Vector3.one;
        t.DOScale(new UnityEngine.Vector2(1.05f, 1.05f), 0.2f).SetEase(DG.Tweening.Ease.InCubic);
        canvasGroup.DOFade(0, 0.2f).SetEase(DG.Tweening.Ease.Linear);
        // The 0.3 s real-time wait lets the 0.2 s tweens finish before the panel is moved
        // off-screen and deactivated.
        yield return new UnityEngine.WaitForSecondsRealtime(0.3f);
        t.anchoredPosition = new UnityEngine.Vector2(-1280, 0);
        Panel.SetActive(false);
        yield break;
    }

    private System.Collections.IEnumerator SaveSystemDatas() {
        CoreSystem.GameDatas.Instance.SaveSystemDatas();
        yield break;
    }

    public void OnPageMove(int n) {
        // The page is kept in the option data, so DrawUpdate and later openings use it.
        CoreSystem.OptionSaveSet.Save.currentUserPage = n;
        for (int i = 0; i < 11; i++) {
            ButtonP[i].interactable = (n != i);
        }
        DrawUpdate();
    }

    public System.Collections.IEnumerator snapScreen() {
        // ReadPixels needs the finished frame, so the capture waits for the end of this frame.
        yield return new UnityEngine.WaitForEndOfFrame();
        UnityEngine.Debug.Log($"Screen= {UnityEngine.Screen.width}x{UnityEngine.Screen.height}");
        m_shot = new UnityEngine.Texture2D(UnityEngine.Screen.width, UnityEngine.Screen.height, UnityEngine.TextureFormat.RGB24, false);
        m_shot.ReadPixels(new UnityEngine.Rect(0, 0, UnityEngine.Screen.width, UnityEngine.Screen.height), 0, 0, false);
        // Scales the full-screen capture in place to 320x180 for slot thumbnails.
        CoreSystem.TextureScale.Bilinear(m_shot, 320, 180);
        UnityEngine.Debug.Log($"m_shot= {m_shot.width}x{m_shot.height}");
        UnityEngine.Debug.Log("set snapImage=" + m_shot);
    }

    /// <summary>
    /// Call before OnShowMotion, which uses the mode for the title and hands it to every slot.
    /// </summary>
    public void SetInit(SaveLoadControl.ModeType t) {
        m_mode = t;
    }

    public override void SetInitialize(object obj) {
    }

    /// <summary>
    /// Each slot receives {slot number, entry or null, new flag, mode}; only the entry equal to
    /// newUserNo is flagged, and slot 0 never is.
    /// </summary>
    public override void DrawUpdate() {
        SaveloadButtonHandler slbh;
        if (dataList[0] != null) {
            slbh = _pageButtons[0].GetComponent<SaveloadButtonHandler>();
            slbh.SetData(new object[4] { 0, dataList[0], false, m_mode });
        } else {
            slbh = _pageButtons[0].GetComponent<SaveloadButtonHandler>();
            slbh.SetData(new object[4] { 0, null, false, m_mode });
        }
        for (int i = 1; i < 11; i++) {
            // Page 2, button 3 maps to entry 23; with the eleven page tabs (0 to 10), entries up
            // to index 110 are read.
            int n = CoreSystem.OptionSaveSet.Save.currentUserPage * 10 + i;
            slbh = _pageButtons[i].GetComponent<SaveloadButtonHandler>();
            if (dataList[n] != null) {
                slbh.SetData(new object[4]
                {
          n,
          dataList[n],
          (CoreSystem.OptionSaveSet.Save.newUserNo == n),
          m_mode
                });
            } else {
                slbh.SetData(new object[4] { n, null, false, m_mode });
            }
        }
    }
}
