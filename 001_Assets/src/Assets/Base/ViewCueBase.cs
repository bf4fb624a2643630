using DG.Tweening;
using UnityEngine;
using UnityEngine.Events;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;

/// <summary>
/// ビュー基底
/// </summary>
public abstract class ViewCueBase : ViewBase
{
	/// <summary>
	/// キューリスト
	/// </summary>
	private Queue<string> _cueList;
	public Queue<string> cueList {
		get {
			if (_cueList == null) {
				_cueList = new Queue<string>();
			}
			return _cueList;
		}
	}

	/// <summary>
	/// キューの実行判定
	/// </summary>
	private bool _isCueExec = false;
	public bool isCueExec {
		get {
			return _isCueExec;
		}
	}

	/// <summary>
	/// 待機カウンター
	/// </summary>
	private float _waitCounter = 0;
	
	/// <summary>
	/// キューの実行カウンター
	/// </summary>
	private int _callCounter = 0;
	
	/// <summary>
	/// キューのタグカウンター
	/// </summary>
	private int _tagCounter = 0;

	/// <summary>
	/// キューの実行完了コールバック
	/// </summary>
	public UnityAction callback;

	private bool _isWait = false;

	private bool _isStandBy = true;

	/// <summary>
	/// 待機状態
	/// </summary>
	/// <value><c>true</c> if is stand by; otherwise, <c>false</c>.</value>
	public bool isStandBy {
		get {
			return _isStandBy;
		}
		set {
			_isStandBy = value;
		}
	}

	/// <summary>
	/// キュー呼び出し
	/// 拡張
	/// </summary>
	/// <param name="tag">Tag.</param>
	public virtual void OnExecCue (string[] tag)
	{
		// 派生先で実装
	}

	/// <summary>
	/// Awake this instance.
	/// </summary>
	private void Awake()
	{
	}

	/// <summary>
	/// Start this instance.
	/// </summary>
	private void Start()
	{
	}

	/// <summary>
	/// A derived class must call this from its own update, because this class's Update is empty.
	/// </summary>
	protected void UpdateCall ()
	{
		if (_isCueExec && _isStandBy) {
			ExecCueUpdate ();
		}
	}

	/// <summary>
	/// Update this instance.
	/// </summary>
	private void Update()
	{
	}

	/// <summary>
	/// Lates the update.
	/// </summary>
	private void LateUpdate()
	{
	}

	/// <summary>
	/// Fixeds the update.
	/// </summary>
	private void FixedUpdate()
	{
	}

	/// <summary>
	/// キューリセット
	/// </summary>
	public void ResetCue()
	{
		CDebug.Sys("ViewBase.ResetCue");
		cueList.Clear ();
		_isCueExec = false;
		_waitCounter = 0;
		_callCounter = 0;
	}
	
	/// <summary>
	/// キュー追加
	/// </summary>
	/// <param name="s">S.</param>
	public void AddCue(string s)
	{
		CDebug.Sys("ViewBase.AddCue= " + s);
		cueList.Enqueue(s);
	}

	/// <summary>
	/// キュー追加
	/// </summary>
	/// <param name="str">String.</param>
	public void AddCue(string[] str)
	{
		foreach (string s in str) {
			AddCue (s);
		}
	}
	
	/// <summary>
	/// キュー実行
	/// </summary>
	/// <param name="cb">Cb.</param>
	public void ExecCue(UnityAction cb)
	{
		callback = cb;
		_isCueExec = true;
		CDebug.Sys(("ViewBase.ExecCue({0}) = {1} _isCueExec = {2} _isStandBy = {3}").Params(cueList.Count, cb, _isCueExec, _isStandBy).Magenta());
	}

	/// <summary>
	/// キュー実行
	/// </summary>
	public void ExecCue ()
	{
		ExecCue (null);
	}

	/// <summary>
	/// キュー終了
	/// </summary>
	protected void ExecCueStopEnd()
	{
		CDebug.Sys("ViewBase." + this.gameObject.name + ".ExecCueUpdate.End= " + callback);
		_isCueExec = false;
		// The queue is cleared before the callback runs, so the callback can add cues and call
		// ExecCue again.
		ResetCue();
		if (callback != null) {
			callback ();
		}
		// Set after the callback, so the state ends as StandBy even if the callback started a new
		// run.
		_isState = ViewStatus.StandBy;
	}

	/// <summary>
	/// キュータグ解析
	/// </summary>
	/// <returns>The parse.</returns>
	/// <param name="s">S.</param>
	protected string[] GetParse(string s) {
 		// Arguments are separated by single spaces, so two spaces in a row produce an empty
 		// argument.
 		string[] sp = s.Split(SplitToken);
		// Holds at most 30 tokens; a longer cue throws. Unused slots stay null, which is why
		// arguments are tested with IsNullOrEmpty. For example, "wait 1.5" gives ["wait", "1.5",
		// null, ...].
		string[] ret = new string[30];
		for (int i = 0; i < sp.Length; i++) {
			if (sp[i] != null) {
				ret[i] = sp[i].Trim ();
			}
		}
		return ret;
	}

	/// <summary>
	/// トークン
	/// </summary>
	protected char SplitToken = ' ';
	
	/// <summary>
	/// 拡張可能タグの呼び出し
	/// </summary>
	/// <returns><c>true</c>, if tag was executed, <c>false</c> otherwise.</returns>
	/// <param name="cl">Cue list.</param>
	protected virtual bool ExecTagPrimitive (Queue<string> cl)
	{
		var s = GetParse (cl.Dequeue ());
		CDebug.Sys (("ViewBase.{0}.ExecCueUpdate.tag = {1}").Params (this.gameObject.name, s [0]).Magenta ());

		switch (s [0]) {
		case "stop":
			ExecCueStopEnd ();
			return true;
		case "wait":
			if (!string.IsNullOrEmpty (s [1])) {
				// Invariant culture makes "1.5" parse the same on every device locale; text that
				// is not a number throws FormatException.
				_waitCounter = float.Parse (s [1], CultureInfo.InvariantCulture);
				_isWait = false;
				_isState = ViewStatus.Wait;
				CDebug.Sys ("ViewBase.wait= " + _callCounter + " time= " + _waitCounter);
			}
			return true;
		case "pause":
			if (!string.IsNullOrEmpty (s [1])) {
				_waitCounter = float.Parse (s [1], CultureInfo.InvariantCulture);
				_isWait = true;
				_isState = ViewStatus.Wait;
				CDebug.Sys ("ViewBase.pause= " + _callCounter + " time= " + _waitCounter);
			}
			return true;
		case "waitTagReset":
			ResetTagSynchronized ();
			CDebug.Sys ("ViewBase.waitTagReset= " + _tagCounter + " time= " + _waitCounter);
			return true;
		case "waitTag":
			// -2 marks a wait that is released by the tag counter rather than by time.
			_waitCounter = -2;
			_isState = ViewStatus.Wait;
			CDebug.Sys ("ViewBase.waitTag= " + _tagCounter + " time= " + _waitCounter);
			return true;
		case "waitunlock":
			if (!string.IsNullOrEmpty(s [1])) {
				if(s[1] == "pause") {
					_waitCounter = -1;
				} else {
					_waitCounter = float.Parse (s [1], CultureInfo.InvariantCulture);
				}
			}
			_isWait = true;
			_isState = ViewStatus.Wait;
			CDebug.Sys ("ViewBase.waitTime= " + _callCounter + " time= " + _waitCounter);
			return true;
		case "waitTime":
			float time = string.IsNullOrEmpty (s [1]) ? 0 : float.Parse (s [1], CultureInfo.InvariantCulture);
			_waitCounter = time;
			_isState = ViewStatus.Wait;
			CDebug.Sys ("ViewBase.waitTime= " + _callCounter + " time= " + _waitCounter);
			return true;
		case "Lock":
		case "lock":
			CoreModalControl.Instance.SetLock (false);
			return true;
		case "unLock":
		case "unlock":
			CoreModalControl.Instance.setLock(true, s[1]);
			return true;
		default:
			OnExecCue(s);
			break;
		}
		return false;
	}

	/// <summary>
	/// コルーチン実行開始
	/// </summary>
	/// <returns>The coroutine synchronized.</returns>
	/// <param name="e">The enumerator.</param>
	protected Coroutine StartCoroutineSynchronized(IEnumerator e)
	{
		CDebug.Sys("StartCoroutineSynchronized= " + e);
		return StartCoroutine (CoroutineSynchronized(e));
	}
	
	/// <summary>
	/// コルーチン管理
	/// パラレル実行の実行終了判定
	/// </summary>
	/// <returns>The synchronized.</returns>
	private IEnumerator CoroutineSynchronized(IEnumerator e)
	{
		// The counter is raised before the first step of the coroutine, so the queue is held from
		// the same frame.
		StartSynchronized ();
		yield return e;
		EndSynchronized ();
	}

	/// <summary>
	/// キュー同期実行リセット
	/// </summary>
	public void ResetSynchronized ()
	{
		_callCounter = 0;
		CDebug.Sys ("ResetSynchronized= " + _callCounter);
	}
	
	/// <summary>
	/// コルーチン開始呼び出し
	/// </summary>
	/// <returns>The synchronized.</returns>
	public int StartSynchronized()
	{
		CDebug.Sys ("StartSynchronized= " + _callCounter);
		return ++_callCounter;
	}
	
	/// <summary>
	/// コルーチン終了呼び出し
	/// </summary>
	/// <returns>The synchronized.</returns>
	public int EndSynchronized()
	{
		CDebug.Sys ("EndSynchronized= " + _callCounter);
		if (_callCounter <= 0) {
			return 0;
		}
		// Returns the count before it is decreased and never goes below 0. For example, 2 returns
		// 2 and leaves 1.
		return _callCounter--;
	}

	/// <summary>
	/// タグ用同期実行用リセット
	/// </summary>
	public void ResetTagSynchronized ()
	{
		_tagCounter = 0;
		CDebug.Sys ("ResetTagSynchronized= " + _tagCounter);
	}
	
	/// <summary>
	/// プロセス開始通知
	/// </summary>
	/// <returns>The synchronized.</returns>
	public int StartTagSynchronized()
	{
		CDebug.Sys ("StartTagSynchronized= " + _tagCounter);
		return ++_tagCounter;
	}
	
	/// <summary>
	/// プロセス終了通知
	/// </summary>
	/// <returns>The synchronized.</returns>
	public int EndTagSynchronized()
	{
		CDebug.Sys ("EndTagSynchronized= " + _tagCounter);
		if (_tagCounter <= 0) {
			return 0;
		}
		return _tagCounter--;
	}

	/// <summary>
	/// 待機解除
	/// </summary>
	public void WaitReleaser ()
	{
		if (_isState == ViewStatus.Wait) {
			_isWait = false;
			_waitCounter = 0;
			_callCounter = 0;
		}
	}

	/// <summary>
	/// キュー更新
	/// </summary>
	protected void ExecCueUpdate()
	{
		// Nothing advances while coroutines started through StartCoroutineSynchronized are still
		// running; this check comes before any wait handling.
		if (_callCounter > 0) {
			return;
		}

		// A "waitTag" wait (-2) ends once every StartTagSynchronized has been matched by
		// EndTagSynchronized, so the counter must reach exactly 0.
		if (_waitCounter == -2 && _tagCounter == 0) {
			_waitCounter = 0;
		}

		// 動作待ち
		if (_waitCounter < 0) {
			return;
		}

		// ウェイト処理時は時間経過
		if (_waitCounter > 0) {
			// Counts down by frame time and stops at 0, so the next cue runs on a later frame. For
			// example, 0.5 at 60 fps takes about 30 frames.
			_waitCounter -= Time.deltaTime;
			if (_waitCounter < 0) {
				_waitCounter = 0;
			}
			return;
		}

		// 処理が無い場合は終了
		if (!(cueList.Count > 0)) {
			ExecCueStopEnd ();
			return;
		}

		CDebug.Sys (("ViewBase.{0}.ExecCueUpdate = {1}").Params (this.gameObject.name, cueList.Count).Magenta ());

		_isState = ViewStatus.Processing;
		_callCounter = 0;
		_waitCounter = 0;
		_isWait = false;

		// Built-in tags return true and end this frame's processing; tags handled by OnExecCue
		// return false, so a run of them executes in one frame.
		while (cueList.Count > 0) {
			if (ExecTagPrimitive (cueList)) {
				return;
			}
		}
	}
}
