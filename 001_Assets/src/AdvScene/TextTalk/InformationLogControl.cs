/*
 * Shows queued text lines as a log that stacks downward and drops its oldest line. QueueDialog
 * enqueues text, and Update dequeues one line per frame while startCue is set and no removal is
 * running. Each line is instantiated under m_LogLines and animated by its own
 * InformationLogHandler. When the queue is empty, no line is sliding in (static moveLogs is 0) and
 * the oldest line has timed out, LogTimeOutMotion fades and removes it and shifts the rest up one
 * 24-unit row.
 */
using System.Collections.Generic;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using CoreSystem;

public class InformationLogControl : ComponentsBase
{

	//------------------------------------------------------------------------------------
	#region エディター設定データ

	// ログ情報
	[SerializeField]
    private GameObject m_LogLine;
	// ログライン
	[SerializeField]
    private GameObject m_LogLines;
	// ログ移動中カウント
	public static int moveLogs = 0;

	/// <summary>
	/// Passed to each new line to choose which side it slides in from.
	/// </summary>
	public bool isRight;

	#endregion

	//------------------------------------------------------------------------------------
	#region 内部データ

	// 表示中のログ
    private List<GameObject> Logs = new List<GameObject>();
	// ログ情報のタイムアウト時間
	public float TimeOut = 5;

	// 会話キュー情報
    public class DialogQueueData
    {
        public string text;
        public DialogQueueData(string t)
        {
            text = t;
        }
    }

    private Queue<DialogQueueData> DialogQueue = new Queue<DialogQueueData>();

	// 開始
	public bool startCue = true;

	#endregion

	//------------------------------------------------------------------------------------
	#region コンポーネント設定

	public override void ResetControlComponents(){
		SetControlComponents();
	}
	
	public override void SetControlComponents()
	{
		
	}

    #endregion

	//------------------------------------------------------------------------------------
	#region Unityイベント

	private void Awake()
	{
		IsShow = true;
		coroutine = null;
	}

	private void OnDestroy()
	{
	}

	private void Start()
	{
	}

	#endregion

	//------------------------------------------------------------------------------------
	#region イベントデータ

	public void ClearLog(){

		// Stops any removal in progress, destroys every line, and resets moveLogs because the
		// destroyed lines' coroutines can no longer decrement it.
		if (coroutine != null)
		{
			StopCoroutine(coroutine);
			isMotion = false;
		}
		coroutine = null;

		for (int i=0;i<Logs.Count;i++){
			Destroy(Logs[i]);
		}
		Logs.Clear();
		moveLogs = 0;

    }

    /// <summary>
    /// Drops pending text but leaves lines already on screen.
    /// </summary>
    public void ClearCue(){

		if (coroutine != null)
		{
			StopCoroutine(coroutine);
			isMotion = false;
		}
		coroutine = null;

		DialogQueue.Clear();

    }

	public void QueueDialog(string t)
	{
		DialogQueue.Enqueue(new DialogQueueData(t));
		Debug.Log("QueueDialog( " + IsShow.ToString() + "," + t + ")= " + DialogQueue.Count );
	}

	// ログ表示
    public void ShowDialog(DialogQueueData eq)
	{

		GameObject gobj = Instantiate(m_LogLine) as GameObject;
		gobj.transform.SetParent(m_LogLines.transform);
		gobj.name = "log" + Logs.Count;

		Logs.Add(gobj);

		InformationLogHandler dhl = gobj.GetComponent<InformationLogHandler>();
		dhl.isRight = isRight;
		dhl.TimeOut = TimeOut;
		// Logs.Count is taken after the Add, so the first line gets slot 1 (y -24) and the second
		// gets slot 2 (y -48).
		dhl.Show(eq,Logs.Count);

	}

	// ログタイムアウト
	public void LogTimeOut(){

		// Only the oldest line is checked; Update calls this only when Logs is non-empty.
		if (coroutine == null && Logs[0].GetComponent<InformationLogHandler>().isTimeOut){

			coroutine = LogTimeOutMotion();
			StartCoroutine(coroutine);

		}

	}

	private IEnumerator coroutine = null;

	// コルーチン
	private IEnumerator LogTimeOutMotion()
	{

		// Also returns early if a previous run was stopped mid-motion without clearing the flag.
		if (isMotion){
			yield break;
		}

		isMotion = true;

		if (Logs.Count>0)
			Logs[0].GetComponent<InformationLogHandler>().Hide();

		// The container slides up 24 units over 0.3 s while the oldest line fades over the same
		// time.
		m_LogLines.GetComponent<RectTransform>().DOAnchorPos(new Vector2(0,24),0.3f).SetEase(Ease.InQuad);
		yield return new WaitForSecondsSkip(0.3f);
		if (Logs.Count>0){
			Destroy(Logs[0]);
			Logs.RemoveAt(0);
		}
		// After the container snaps back, each remaining line moves up 24, so lines keep their
		// place on screen; a line at -48 moves to -24.
		m_LogLines.GetComponent<RectTransform>().anchoredPosition = new Vector2(0,0);

		int n = Logs.Count;
		for (int i=0;i<n;i++){
			Logs[i].GetComponent<InformationLogHandler>().SideDown();
		}

		coroutine = null;
		isMotion = false;

	}

	// キュー確認
	private void Update()
	{

		// Adds at most one line per frame and none while a removal is running.
		if (DialogQueue.Count>0 && startCue && coroutine == null){
			
			DialogQueueData eq = DialogQueue.Dequeue();
			ShowDialog(eq);

		} else {

			if (Logs.Count>0 && moveLogs == 0 && coroutine == null){
				LogTimeOut();
			}
			
		}

	}

	#endregion
}
