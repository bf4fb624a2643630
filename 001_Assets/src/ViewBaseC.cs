/*
 * Runs a queue of space-separated command strings for a view, driven from Update. After ExecCue,
 * ExecCueUpdate dequeues commands until one stops or waits, hands unknown tags to the subclass's
 * OnExecCue and counts each one as pending. Subclasses report finished work through
 * EndSynchronized; no further commands run while that count is above zero or while a timed or
 * paused wait is active. When the queue empties, the callback fires and the view returns to
 * StandBy.
 */
using System.Collections;
using System.Collections.Generic;
using System;
using System.Globalization;
using DG.Tweening;
using UnityEngine.UI;
using UnityEngine.Events;
using UnityEngine;
using CoreSystem;


/// <summary>
/// コルーチン管理版ゲーム用Viewクラス：レガシーなタイマー変数による刻む時間の制御による動作停止の不具合を修正。
/// また、描画用アップデートにおける、加算処理負担減。
/// </summary>
public abstract class ViewBaseC : ComponentsBase {
	// 画面の状態
	private ViewStatus m_isState;
	public enum ViewStatus{
		StandBy,Processing,Wait
	}

	public ViewStatus isState{get{return m_isState;}}

	// 所持しているキュー
	private Queue<string> m_cueList;
	public Queue<string> cueList{
		get{
			if(m_cueList == null){m_cueList = new Queue<string>();}
			return m_cueList;
		}
	}

	// キュー実行フラグ
	private bool m_isCueExec;
	public bool isCueExec{
		get{return m_isCueExec;}
	}
	// 待機時間
	private float m_waitCounter;
	// 実行中の処理数
	private int m_callCounter;
	// 描画や更新のせき止めフラグ
	private bool m_isStandBy = true;
	public bool isStandBy
    {
		get{return m_isStandBy;}
		set{m_isStandBy = value;}
	}
	// 実行キュー終了コールバック
	public UnityAction callback;
	// 現在実行中のコルーチン
	protected IEnumerator nowCoroutine;
	// 実行したコルーチンをとっておくリスト
	protected List<Coroutine> CoroutineList = new List<Coroutine>();


	void Awake(){}
	void Start(){}
	void Update(){
		// ExecCue sets the first flag; setting isStandBy to false pauses processing and keeps the
		// queue.
		if (m_isCueExec && m_isStandBy) {
			ExecCueUpdate ();
		}
	}
	void FixedUpdate(){}

	/**
	* @brief 初期化メソッド
	* @param obj イニシャライズデーター
	*/
	public abstract void SetInitialize(object obj);
	public void SetInitialize() {SetInitialize(null);}

	/**
	* @brief 描画用アップデートメソッド
	*/
	public abstract void DrawUpdate();

	[Obsolete("Update()を使ってください")]
	protected virtual void UpdateView(){}

	#region タグキューの制御

	// キューのリセット
	public void ResetCue(){
		Debug.Log("ViewBase.ResetCue");
		// Also drops any pending wait or call count; the callback and the state are left as they
		// are.
		cueList.Clear ();
		m_isCueExec = false;
		m_waitCounter = 0;
		m_callCounter = 0;
	}
	// 単体のキューの追加
	public void AddCue(string s)
	{
		Debug.Log("ViewBase.AddCue= "+s);
		cueList.Enqueue (s);
	}
	// 複数のキューの追加
	public void AddCue(string[] str)
	{
		foreach (string s in str) {
			AddCue (s);
		}
	}
	// キューの実行
	public void ExecCue(UnityAction cb){
		Debug.Log("ViewBase.ExecCue= " + cb);
		callback = cb;
		m_isCueExec = true;
	}

	/**
	  * @biref キューの実行：実行した後、何かしたい場合はオーバーロードメソッドでコールバック関数を登録してほしい
	 */
	public void ExecCue(){ExecCue(null);}

	#endregion


	#region コルーチンマネージャ君

	/**
	 * @biref ため込んだコルーチンを全て停止し、リストを空にする
	 */
	public void ResetCoroutineList()
	{
		foreach (Coroutine c in CoroutineList) {
			StopCoroutine (c);
		}
		CoroutineList.Clear ();
	}

	/**
	 * @biref リストにコルーチンを追加する
	 */
	public void AddCoroutineList(IEnumerator c)
	{
		// The coroutine handle is kept so that ResetCoroutineList can stop it before the next
		// batch.
		CoroutineList.Add(StartCoroutine (c));
	}

	#endregion


	#region 実行制御

	/**
	 * @biref 全てのアニメーションとキューの実行を停止する。※※注意！！このメソッドの使用後にはExecCueStopEndの実行が求められます。
	 */
	public void ExecCueStop(){
		// Stops every coroutine on this component, completes all DOTween tweens globally and
		// clears the queue, but leaves the state and the callback; ExecCueStopEnd must follow.
		StopAllCoroutines ();
		DOTween.CompleteAll (false);
		CoroutineList.Clear ();
		ResetCue ();
	}

	/**
	 * @biref キューの実行を終了し、コールバックを呼び出して待機状態に戻す。
	 */
	protected void ExecCueStopEnd(){
		Debug.Log("ViewBase." + gameObject.name+ ".ExecCueUpdate.End= "+ callback);
		// The queue is emptied before the callback runs, so commands that the callback queues and
		// starts are kept; StandBy is set after the callback.
		m_isCueExec = false;
		ResetCue ();
		if (callback != null) {
			callback.Invoke ();
		}
		m_isState = ViewStatus.StandBy;
	}

	public void ExecStop(){
		StopAllCoroutines ();
	}
	#endregion


	#region ユーティリティー

	/**
	 * @brief ExecCueUpdate()専用のキュー解析メソッド
	 * @param s 解析したい文字列、スペースでキューの文字列解析を実行する。
	 */
	protected string[] GetParse(string s){
		// Slots after the last token stay null, which the tag handlers check with IsNullOrEmpty;
		// "wait 1.5" gives r[0] "wait" and r[1] "1.5".
		var t = s.Split (' ');
		var r = new string[20];
		for (var i = 0; i < t.Length; i++) {
			if (t[i] != null) {r [i] = t [i].Trim ();}
		}
		return r;
	}

	/**
	 * @brief ExecCueUpdate()専用のタグチェッククラス：
	 * @param s キューの配列を指定
	 * @param d 判別したい文字列を指定
	 */
	protected bool TagCheck(string[] s,string d){
		return s[0].Equals (d);
	}

	/**
	  * @brief 継承クラス用のメソッド：些細な待機削減
	  */
	protected int OnSubCounter(){return m_callCounter--;}

	/**
	  * @brief コルーチンで実行された内容が終了した際に実行されるメソッド
	  */
	protected int EndSynchronized(){
		Debug.Log("EndSynchronized= "+  m_callCounter);
		// Returns the count before decrementing it: 2 returns 2 and leaves 1.
		return m_callCounter--;}

	public void WaitReleaser()
	{
		// Acts only in the Wait state with m_isWait set, which only waitunlock sets; it clears the
		// wait, including the -1 pause, and the call count, so the queue moves on at the next
		// Update.
		if (m_isState == ViewStatus.Wait && m_isWait) {
			m_isWait = false;
			m_waitCounter = 0;
			m_callCounter = 0;
		}
	}

	#endregion

	#region キューの巡回と実行

	/**
	 * @brief キューの実行の巡回の生成
	 */
	IEnumerator ExecCueUpdateLoop(){
		// Coroutine form of ExecCueUpdate: it only yields while timeScale is 0, waits out
		// m_waitCounter through WaitForSecondsSkip, and runs until startExecCueUpdateLoop is
		// false.
		if (m_isCueExec && m_isStandBy) {
			ExecCueUpdate ();
		}

		startExecCueUpdateLoop = true;
		while(startExecCueUpdateLoop)
		{
			if (Time.timeScale == 0) {
				yield return null;
			} else {
				if (m_isCueExec && m_isStandBy) {
					if (m_callCounter > 0) {
						yield return null;
						continue;
					}
					if (m_waitCounter == -1) {
						yield return null;
						continue;
					}
					if (m_waitCounter  > 0) {
						yield return new WaitForSecondsSkip(m_waitCounter);
					}else if (cueList.Count == 0) {
						ExecCueStopEnd ();
						yield return null;
						continue;
					}
					Debug.Log ("ViewBase." + gameObject.name + ".ExecCueUpdate= " + cueList.Count);
					m_isState = ViewStatus.Processing;
					ResetCoroutineList ();
					m_callCounter = 0;
					m_waitCounter = 0;
					// Here a true result only yields one frame; the inner loop keeps reading until
					// the queue is empty.
					while (cueList.Count > 0) {
						if (ExecTagPrimitive (cueList)) {
							yield return null;
						}
					}
				}
				yield return null;
			}
		}
	}

	protected void ExecCueUpdate(){
		if (m_callCounter > 0) {
			return;
		}

		// -1 is the pause set by "waitunlock pause"; only WaitReleaser or ResetCue clears it.
		if (m_waitCounter == -1) {
			return;
		}
		if (m_waitCounter > 0) {
			// Counts down by frame time and clamps at 0: 0.5 s left with a 0.02 s frame becomes
			// 0.48. The next command runs on the frame after the count reaches 0.
			m_waitCounter -= Time.deltaTime;
			if (m_waitCounter < 0) {
				m_waitCounter = 0;
			}
			return;
		} else if (cueList.Count == 0) {
			ExecCueStopEnd ();
			return;
		}
		Debug.Log ("ViewBase." + gameObject.name + ".ExecCueUpdate= " + cueList.Count);

		m_isState = ViewStatus.Processing;
		ResetCoroutineList ();
		m_callCounter = 0;
		m_waitCounter = 0;
		// Reads commands until one returns true or the queue empties. For "a", "b", "wait 1", it
		// runs a and b, then waits until both report through EndSynchronized, and then waits one
		// more second.
		while (cueList.Count > 0) {
			if (ExecTagPrimitive (cueList)) {
				return;
			}
		}
	}

	bool m_isWait;
	protected virtual bool ExecTagPrimitive(Queue<string> cl){
		var r = GetParse (cl.Dequeue ());
		Debug.Log("ViewBase."+gameObject.name+".ExecCueUpdate.tag= "+r[0]);
        switch (r [0]) {
		case "stop":
			ExecCueStopEnd ();
			return true;
		case "wait":
			if (!string.IsNullOrEmpty (r [1])) {
				// The invariant culture makes "1.5" mean one and a half seconds whatever the
				// device locale; a non-numeric argument throws FormatException.
				m_waitCounter = float.Parse (r [1], CultureInfo.InvariantCulture);
			}
			m_isState = ViewStatus.Wait;
			Debug.Log ("ViewBase.waitTime= " + (m_callCounter)+" time= "+m_waitCounter);
			return true;

		case "waitunlock":
			if (!string.IsNullOrEmpty (r [1])) {
				// "pause" sets the -1 sentinel, which blocks until WaitReleaser; a number waits
				// that many seconds, and WaitReleaser can cut that wait short.
				switch (r [1]) {
				case "pause":
					m_waitCounter = -1;
                    break;
				default:
					m_waitCounter = float.Parse (r [1], CultureInfo.InvariantCulture);
					break;
				}
			}
			m_isWait = true;
			m_isState = ViewStatus.Wait;
			Debug.Log ("ViewBase.waitTime= " + (m_callCounter)+" time= "+m_waitCounter);
			return true;
		case "waitTime":
			// Unlike wait, a missing argument explicitly sets the wait to 0.
			m_waitCounter = string.IsNullOrEmpty (r [1]) ? 0 : float.Parse (r [1], CultureInfo.InvariantCulture);
			m_isState = ViewStatus.Wait;
			Debug.Log ("ViewBase.waitTime= " + (m_callCounter)+" time= "+m_waitCounter);
			return true;
		case "Lock":
			CoreModalControl.Instance.SetLock (false);
			return true;
		case "unLock":
			CoreModalControl.Instance.setLock (true, r [1]);
			return true;
		default:
			OnExecCue (r);
			// Each such tag needs one later EndSynchronized or OnSubCounter call; until then
			// ExecCueUpdate runs no further commands.
			m_callCounter++;
			return false;

		}

	}
	public abstract void OnExecCue(string[] tag);

	/**
	 * @brief 描画内のアップデートを継続処理を実行するかどうか
	 */

	private bool startExecCueUpdateLoop;
	#endregion
}
