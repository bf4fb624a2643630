/*
 * Shows modal yes/no, confirm, info and quit dialogs one at a time from a static queue. The static
 * QueueDialog overloads find the instance through the scene object at CoreSystem/Dialog, enqueue a
 * DialogQueueData and set isDialog. Update then shows the backdrop and, when no dialog is up,
 * dequeues the next entry into ShowDialog. ShowDialog picks buttons and text by Mode, binds the
 * entry's callback to the callback event and activates the modal through CoreModalControl. A
 * button press invokes the event with true or false and calls Hide; OnClose then clears the
 * current entry and listeners so Update can show the next one, while Info dialogs answer
 * themselves through infoCallback.
 */
using System.Collections;
using System.Collections.Generic;

using CoreSystem;
using CoreSystem.Expander;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using DG.Tweening;

using TMPro;

/// <summary>
/// Event carrying the dialog answer: true from apply, false from cancel.
/// </summary>
public class UnityEventDialog : UnityEvent<bool> { }

public class DialogControl : ControlBase, IDialogControl
{
    /// <summary>
    /// One pending dialog request; time is read only for Info mode as the realtime delay in seconds
    /// before auto-hiding, and freez keeps the dialog on screen after apply.
    /// </summary>
    public class DialogQueueData
    {
        public string title = "";
        public string text = "";
        public UnityAction<bool> callback = null;
        public Mode mode = Mode.YesNo;
        public float time = 0f;
        public bool freez = false;
        public DialogQueueData() { }
        /// <summary>
        /// The short parameters map in order to title, text, callback, mode, time and freez.
        /// </summary>
        public DialogQueueData(string l, string t, UnityAction<bool> c, Mode m, float o, bool k)
        {
            this.title = l;
            this.text = t;
            this.callback = c;
            this.mode = m;
            this.time = o;
            this.freez = k;
        }
    }
    [SerializeField]
    [SetComponent("Panel")]
    private GameObject _Panel;

    [SerializeField]
    [SetComponent("Panel/Back")]
    private GameObject _Back;

    [SerializeField]
    [SetComponent("Panel/Frame")]
    private GameObject _Frame;

    [SerializeField]
    [SetComponent("Panel/Frame/Title")]
    private TextMeshProUGUI _Title;

    [SerializeField]
    [SetComponent("Panel/Frame/Text")]
    private TextMeshProUGUI _Text;

    [SerializeField]
    [SetComponent("Panel/Frame/yesButton")]
    private ButtonExpander _yesButton;

    [SerializeField]
    [SetComponent("Panel/Frame/noButton")]
    private ButtonExpander _noButton;

    /// <summary>
    /// Set to true just before Application.Quit runs from the quit dialog or OnQuitDialogDone, and
    /// back to false when the quit dialog is declined.
    /// </summary>
    public static bool Quiting = false;

    /// <summary>
    /// Searches the scene for the object at CoreSystem/Dialog on every access and returns its
    /// DialogControl, or null when that object is not found; nothing is cached.
    /// </summary>
    public static DialogControl Instance
    {
        get
        {
            DialogControl itr = null;
            GameObject d = GameObject.Find("CoreSystem/Dialog");
            if (d != null) { itr = d.GetComponent<DialogControl>(); }
            return itr;
        }
    }

    /// <summary>
    /// Holds only the listener for the dialog on screen; ShowDialog and OnClose clear it so an
    /// answer never reaches an earlier request.
    /// </summary>
    public UnityEventDialog callback = new UnityEventDialog();
    private Queue<DialogQueueData> DialogQueue = new Queue<DialogQueueData>();

    /// <summary>
    /// Entry currently on screen, or null between dialogs; Hide, ShowEnd, infoCallback and OnOpen
    /// read its mode and so expect it to be set.
    /// </summary>
    public DialogQueueData execQueue = null;
    //デフォルト値初期化
    private void Awake()
    {
        // Backdrop and panel start hidden with both rects at the anchor origin.
        _Back.SetActive(false);
        _Panel.SetActive(false);
        _Panel.GetComponent<RectTransform>().anchoredPosition = Vector2.zero;
        _Back.GetComponent<RectTransform>().anchoredPosition = Vector2.zero;
        IsShow = false;
        isDialog = false;
    }
    void Start()
    {
	}

    private void OnDestroy()
    {
    }

    /// <summary>
    /// True while any dialog is waiting or one is on screen.
    /// </summary>
    public bool CheckDialog()
    {
        return (DialogQueue.Count > 0 || IsShow);
    }

    //ダイアログキューの追加
    public static void QueueDialog(string title, string text, UnityAction<bool> callback, Mode mode)
    {
        // Raising isDialog is what makes Update start draining the queue.
        isDialog = true;
        Instance.DialogQueue.Enqueue(new DialogQueueData(title, text, callback, mode, 0f, false));
        CDebug.Logx(CDEnum.SCENE, "QueueDialog({0}) title= {1} text= {2} callback= {3} mode= {4}", Instance.DialogQueue.Count, title, text, callback, mode);
    }
    public static void QueueDialog(string title, string text, UnityAction<bool> callback, Mode mode, bool freez)
    {
        isDialog = true;
        Instance.DialogQueue.Enqueue(new DialogQueueData(title, text, callback, mode, 0f, freez));
        Debug.Log("QueueDialog({0}) title= {1} text= {2} callback= {3} mode= {4}".Params(Instance.DialogQueue.Count, title, text, callback, mode));
    }
    /// <summary>
    /// The timed overload always uses Info mode with no buttons: with time 2 the dialog answers
    /// true one frame after opening and hides about 2 realtime seconds later.
    /// </summary>
    public static void QueueDialog(string title, string text, UnityAction<bool> callback, float time)
    {
        isDialog = true;
        Instance.DialogQueue.Enqueue(new DialogQueueData(title, text, callback, Mode.Info, time, false));
        Debug.Log("QueueDialog({0}) title= {1} text= {2} callback= {3} time= {4}".Params(Instance.DialogQueue.Count, title, text, callback, time));
    }
    //ダイアログ表示
    private void ShowDialog(DialogQueueData eq)
    {
        _Panel.SetActive(true);
        execQueue = eq;
        IsShow = true;
        _yesButton.gameObject.SetActive(false);
        _noButton.gameObject.SetActive(false);
        // Both buttons are hidden first so each mode turns on only the ones it uses; Info shows
        // none.
        switch (execQueue.mode)
        {
            case Mode.YesNo:
            case Mode.YesNoLock:
                _yesButton.MLabelTarget.text = TextResource.Get("system_system", "yes_label");
                _noButton.MLabelTarget.text = TextResource.Get("system_system", "no_label");
                _yesButton.gameObject.SetActive(true);
                _noButton.gameObject.SetActive(true);
                ShowTextSetter(execQueue.title, execQueue.text);
                break;
            case Mode.Yes:
                _yesButton.MLabelTarget.text = TextResource.Get("system_system", "yes_label");
                _yesButton.gameObject.SetActive(true);
                ShowTextSetter(execQueue.title, execQueue.text);
                break;
            case Mode.Check:
                _noButton.MLabelTarget.text = TextResource.Get("system_system", "done_label");
                _noButton.gameObject.SetActive(true);
                ShowTextSetter(execQueue.title, execQueue.text);
                break;
            case Mode.Info:
                ShowTextSetter(execQueue.title, execQueue.text);
                break;
            // Quit mode replaces the queued callback with a handler that quits on yes and clears
            // Quiting on no, and takes its text from the text resource instead of the queued title
            // and text.
            case Mode.Quit:
                _yesButton.MLabelTarget.text = TextResource.Get("system_system", "yes_label");
                _noButton.MLabelTarget.text = TextResource.Get("system_system", "no_label");
                _yesButton.gameObject.SetActive(true);
                _noButton.gameObject.SetActive(true);
                execQueue.callback = (b) =>
                {
                    if (b)
                    {
                        Quiting = true;
                        Application.Quit();
                    }
                    else
                    {
                        Quiting = false;
                    }
                };
                _Title.text = "";
                _Text.text = TextResource.Get("system_system", "dialog_quit", true);
                break;
        }
        // Listeners of the previous dialog are dropped before the entry's callback is added; with
        // a null callback the event has no listener and the answer goes nowhere.
        callback.RemoveAllListeners();
        if (execQueue.callback != null)
        {
            callback.AddListener(execQueue.callback);
        }
        Debug.Log("showDialog( " + execQueue.text + "," + execQueue.callback + "," + execQueue.mode + " )");
        CoreModalControl.Instance.ActiveModal(gameObject);
    }
    //再描画
    public void Show()
    {
        CoreModalControl.Instance.ActiveModal(gameObject);
    }
    protected void ShowEnd()
    {
        if (execQueue.mode == Mode.Info)
        {
            StartCoroutine(infoCallback());
        }
    }
    /// <summary>
    /// Waits one frame, answers true, then waits time seconds of real time (unaffected by
    /// timeScale) when time is positive before hiding; with time 0 it hides at once after
    /// answering.
    /// </summary>
    IEnumerator infoCallback()
    {
        yield return null;
        callback.Invoke(true);
        if (execQueue.time > 0f)
        {
            yield return new WaitForSecondsRealtime(execQueue.time);
        }
        Hide(true);
        yield return null;
    }
    //ダイアログ非表示
    public void Hide(bool b)
    {
        // The condition groups as (b and YesNoLock) or queue not empty: input cancel is unlocked
        // after a confirmed locked dialog, or whenever more dialogs are waiting, before the modal
        // is restored.
        if (b && execQueue.mode == Mode.YesNoLock || DialogQueue.Count > 0){
            CoreModalControl.Instance.SetUnLockInputCancel();
        } 
        CoreModalControl.Instance.RestorModal(gameObject, false);
    }
    private void ShowTextSetter(string t, string v)
    {
        // Trailing semicolons are trimmed and the rest become line breaks, so "Line1;Line2;" shows
        // as two lines with no blank line after them.
        _Title.text = t.TrimEnd(';').Replace(';', '\n');
        _Text.text = v.TrimEnd(';').Replace(';', '\n');
    }
    public void OnApply(ButtonEventData e)
    {
        callback.Invoke(true);
        // With freez set the dialog is not hidden here; input is locked and the dialog stays on
        // screen after the callback.
        if (execQueue.freez)
        {
            OnlockInput();
        }else{
            Hide(true);
        }
    }
    public void OnCancel(ButtonEventData e)
    {
        callback.Invoke(false);
        Hide(false);
    }

    public static bool isDialog = false;

    /// <summary>
    /// Drives the queue: while isDialog is set and entries remain, the backdrop is shown and the
    /// next entry is dequeued only once IsShow is false again; an empty queue clears isDialog, and
    /// the backdrop then hides as soon as no dialog is showing.
    /// </summary>
    private void Update()
    {
        if (isDialog)
        {
            if (DialogQueue.Count > 0)
            {
                if (!_Back.activeSelf)
                {
                    _Back.SetActive(true);
                }
                if (!IsShow)
                {
                    // IsShow is set here as well as in ShowDialog; it keeps later frames from
                    // dequeuing again until OnClose clears it.
                    IsShow = true;
                    DialogQueueData eq = DialogQueue.Dequeue();
                    ShowDialog(eq);
                }
            }else{
                isDialog = false;
            }
        }else{
            if (!IsShow && _Back.activeSelf)
            {
                _Back.SetActive(false);
            }
        }
    }
    /// <summary>
    /// For Info mode the auto-answer and auto-hide run to completion before input is locked through
    /// CoreModalControl.SetLock.
    /// </summary>
    public override IEnumerator OnOpen()
    {
        IsShow = true;
        _Panel.gameObject.SetActive(true);
        if (execQueue.mode == Mode.Info)
        {
            yield return infoCallback();
        }
        CoreModalControl.Instance.SetLock(true);
    }
	
	IEnumerator ShowMotionNone()
	{
		IsShow = true;
		_Panel.GetComponent<RectTransform>().localScale = new Vector3(1.0f, 1.0f, 1.0f);
		_Back.GetComponent<RectTransform>().anchoredPosition = new Vector2(0f, 0f);
		GetComponent<CanvasGroup>().alpha = 1f;
		yield return null;
		if(execQueue.mode == Mode.Info){
			yield return infoCallback();
		}
	}
	
    /// <summary>
    /// Resets the per-dialog state so Update can show the next entry; isDialog stays set while
    /// entries remain so draining continues.
    /// </summary>
    public override IEnumerator OnClose()
    {
        IsShow = false;
        callback.RemoveAllListeners();
        execQueue = null;
        _Panel.SetActive(false);
        if (DialogQueue.Count == 0)
        {
            isDialog = false;
        }
        yield break;
    }
    public override void OnKeyUpdate()
    {
    }
    public override void OnRightClick()
    {
        // Right-click acts as a press of the no button, found through its scene path.
        CoreModalControl.ExecuteEventClick("Panel/Frame/noButton");
    }

    /// <summary>
    /// Values run YesNo 0, Check 1, Quit 2, Info 3, Yes 4, YesNoLock 5; YesNoLock differs from
    /// YesNo only in Hide, where a yes answer unlocks input cancel.
    /// </summary>
    public enum Mode
    {
        YesNo = 0,
        Check,
        Quit,
        Info,
        Yes,
        YesNoLock,
    }
    private void OnApplicationQuit()
    {
        // System data is saved on every application quit, including quits started from the dialog.
        GameDatas.Instance.SaveSystemDatas();
        Application.Quit();
    }
    public static void QuitDialog()
    {
        // Queues a quit dialog only when none is showing, CoreModalControl exists and its
        // isLockInput is true; the lambda passed here is replaced in ShowDialog by the Quit-mode
        // handler.
        if (!Instance.IsShow && CoreModalControl.Instance != null && CoreModalControl.Instance.isLockInput)
        {
            QueueDialog("", "", (b) => { if (b) { Application.Quit(); } }, Mode.Quit, true);
        }
    }

    public void OnQuitDialogDone()
    {
        // Quits directly without going through the dialog callback, marking Quiting first.
        Quiting = true;
        Application.Quit();
    }

}
