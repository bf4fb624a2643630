/*
 * Keeps one load and debug overlay alive across scenes. The first instance becomes the static
 * singleton, later copies destroy themselves, and AddLoadScreen builds one from a Resources prefab
 * when none exists. The instance captures Unity log messages into a static list capped at _lines
 * entries and shows them newest first when the log view is toggled on. It also shows a frame-rate
 * reading about every half second and fills its debug buttons from DebugSwitchFunction, refreshing
 * the titles after each button runs its event.
 */
using System.Collections.Generic;
using System.Resources;
using TMPro;
using UnityEngine;

namespace CoreSystem
{
    /// <summary>
    /// ロードスクリーン
    /// </summary>
    public class LoadScreen:MonoBehaviour
    {
        private static LoadScreen _instance = null;

        [SerializeField]
        GameObject _enableButtons;

        bool _enableButton = true;

        bool _showSwitch = false;
        bool _showlog = false;
         
        [SerializeField]
        int _lines = 40;

        [SerializeField]
        TMPro.TextMeshProUGUI _logtext;

        [SerializeField]
        GameObject _panel;

        int frameCount;
        float elapsedTime;
        double frameRate;

        [SerializeField]
        TMPro.TextMeshProUGUI _fpstext;

        [SerializeField]
        GameObject _backbutton;

        private static List<string> _logs = new List<string>();

        [SerializeField]
        GameObject[] _buttons;
        [SerializeField]
        TMPro.TextMeshProUGUI[] _buttonstxt;

        DebugSwitchFunction _dm;
 
        private void Awake()
        {
            // A second copy removes itself, so the first keeps the log list and the log
            // subscription.
            if (_instance != null)
            {
                Destroy(this.gameObject);
                return;
            }
            if (this.gameObject.activeSelf)
            {
                _instance = this;
                DontDestroyOnLoad(this.gameObject);
                // Unsubscribed in OnDestroy, so a destroyed instance stops receiving log
                // callbacks.
                Application.logMessageReceived += OnLogMessage;

                DrawLogs();
                _dm = DebugSwitchFunction.Instance;
                CDebug.Sys("LoadScreen.Standby");
            }
        }

        private void OnDestroy()
        {
            Application.logMessageReceived -= OnLogMessage;
        }

        private void Start()
        {
            SetDebugEvent();
        }

        private void Update()
        {
            if (_enableButton)
            {
                frameCount++;
                elapsedTime += Time.deltaTime;

                // Averages over windows of just over half a second: 31 frames in 0.52 s gives
                // 59.615..., which is shown as 59.6.
                if (elapsedTime > 0.5f)
                {
                    frameRate = System.Math.Round(frameCount / elapsedTime, 1, System.MidpointRounding.AwayFromZero);
                    frameCount = 0;
                    elapsedTime = 0.0f;

                    _fpstext.text = frameRate.ToString();
                }
            }
        }

        /// <summary>
        /// 読み込みチェック
        /// </summary>
        public static void AddLoadScreen()
 		{
            if (_instance == null)
            {
                // Instantiate runs the prefab's Awake, which sets _instance, so IsLoaded is true
                // once this returns if the prefab is active.
                GameObject obj = GameObject.Instantiate(Resources.Load<GameObject>("LoadScreenSPrefab"));
                obj.name = "LoadScreen";
            }
        }

        public static bool IsLoaded
		{
            get {
                if (_instance != null)
                {
                    return true;
                }
                else
				{
                    return false;
                }			
            }
        }

        /// <summary>
        /// デバッグ表示セット
        /// </summary>
        public void SetDebugEvent()
        {
            List<DebugSwitchFunction.Methodtlists> dlist = _dm.GetMethodtlist();

            // _buttons must hold at least as many entries as _buttonstxt; slots beyond the list
            // count are hidden.
            for (int i = 0; i < _buttonstxt.Length; i++)
            {
                if (i < dlist.Count)
                {
                    _buttons[i].SetActive(true);
                    _buttonstxt[i].text = dlist[i].Title;
                }
                else
                {
                    _buttons[i].SetActive(false);
                }
            }
        }

        public void OnDebugEvent(int n)
        {
            _dm.EventCall(n);
            // Re-reads the list after the event so that the button titles match what
            // DebugSwitchFunction returns now.
            SetDebugEvent();
       }
        
        public void LogOutShow()
        {
            _showlog =!_showlog;
            DrawLogs();
        }

        public void SwitchOutShow()
        {
            _showSwitch=!_showSwitch;
            DrawLogs();
        }

        /// <summary>
        /// ログを捕捉して表示
        /// </summary>
        /// <param name="i_logText">ログテキスト</param>
        /// <param name="i_stackTrace">スタックトレース</param>
        /// <param name="i_type">ログタイプ</param>
        private void OnLogMessage(string i_logText, string i_stackTrace, LogType i_type)
        {
            // ウォーニングは拾わない
            if (i_type != LogType.Warning)
            {
                // 時分秒取得
                var time = System.DateTime.Now.ToLongTimeString();
                var log_text = string.Format("[{0}] {1}", time, i_logText);
                AddLog(log_text);
            }

            // Redraws even when the message was a skipped warning.
            DrawLogs();
        }

        public void DrawLogs()
        {
            // The panel stays visible while either view is toggled on.
            _panel.SetActive( _showSwitch || _showlog);
            DrawLog();
        }

        public void AddLog(string txt)
        {
            // Drops the oldest entry first, so the static list never grows past _lines; for
            // example, with 40 entries a new one removes index 0.
            if (_logs.Count >= _lines)
            {
                _logs.RemoveAt(0);
            }
            _logs.Add(txt);
        }
        
        public void DrawLog()
        {
            _backbutton.SetActive(_showSwitch);
            _logtext.gameObject.SetActive(_showlog);
            if (_showlog)
            {
                if (_logtext != null)
                {
                    _logtext.text = "";
                    // Walks backwards so that the newest line is at the top.
                    for (int i = _logs.Count - 1; i >= 0; i--)
                    {
                        _logtext.text += _logs[i] + System.Environment.NewLine;
                    }

                }
            }
        }
    }
}
