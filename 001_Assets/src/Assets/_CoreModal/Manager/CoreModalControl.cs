/*
 * Runs a stack of modal UI screens and turns every open, close and scene change into a coroutine
 * step on one queue. StartModal (called after Awake) registers the ICoreModalControl objects of
 * the active scene in _controlList, sets up background music in MainLoop, then starts
 * ModalUpdaterEvent. That loop runs queued steps one at a time, and only while ModalState is
 * Standby; each step sets Standby again when it ends. Opening pushes a modal onto _modalStack and
 * makes it active. Closing pops entries, closes them and reopens the one left on top. A scene or
 * node change clears _startCue, which ends the loop, and the loop's tail then performs the change.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using CoreSystem;
using CoreSystem.Expander;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

/// @brief CoreModalControl
public class CoreModalControl : MonoBehaviour
{
    /// <summary>
    /// Modals that may be opened; ActiveModal and switchModal ignore any object not in this list,
    /// and it is rebuilt by StartModal and emptied when the queue loop ends.
    /// </summary>
    private List<GameObject>	_controlList	= new List<GameObject>();
    /// <summary>
    /// The top entry is the most recently opened modal; RestorModal unwinds it from the top down.
    /// </summary>
    private Stack<GameObject>	_modalStack		= new Stack<GameObject>();	/// <モーダルスタック*/
	private Stack<GameObject>	_modalButton	= new Stack<GameObject>();	/// <ボタンスタック*/
	/// <summary>
	/// FIFO of pending steps; a step that never sets ModalState back to Standby stops every later
	/// step from running.
	/// </summary>
	private Queue<CueModals>	_modalCue		= new Queue<CueModals>();	/// <実行キュー*/
    /// <summary>
    /// Copied into _LockInput in Awake, so it decides whether Update dispatches modal keys before
    /// any SetLock call.
    /// </summary>
    public bool startLockInput = true;	///入力初期値ロック状態
    public bool focusActive = true;

    //基本画面サイズ[px]
    [UnityEngine.SerializeField]
    private Vector2 m_ScreenSize = new Vector2(1280f, 720f);

    /// <summary>
    /// Gates all of Update; set true once MainLoop has finished its setup, and set false when
    /// RestorModal empties the stack.
    /// </summary>
    public bool IsStartInput;
    /// <summary>
    /// The queue loop dequeues only in Standby; once it exits, the switch at its end acts on
    /// LoadScene, AsyncLoadScene, GoNode, GoToNode, GoToNodeName and GoToTitle, and ignores the
    /// other states.
    /// </summary>
    public enum State {
		Start,
		Setting,
		Standby,
		modeling,
		Open,
		Close,
		OpenClose,
		Execute,
		PreOpen,
		CloseAdd,
		Action,
		LoadScene,
		LoadSceneAdd,
		UnLoadScene,
		Quit,
		Dequeue,
		GoNode,
		GoToNode,
		GoToNodeName,
		GoToTitle,
		End,
		Null,
        AsyncLoadScene,
	}

	State _State = State.Start;

    /// <summary>
    /// Runs GameObject.Find("CoreSystem") on every access without caching, and returns null if that
    /// object or its component is missing.
    /// </summary>
    public static CoreModalControl Instance {
        get{
			CoreModalControl obj = null;
			GameObject o = GameObject.Find("CoreSystem");
			if (o != null){
				obj = o.GetComponent<CoreModalControl>();
			}
			return obj;
        }
    }
	/// <summary>
	/// Static, so it outlives this component and lets RestorModalGoSceneReturn go back to the scene
	/// that was left.
	/// </summary>
	private static string _prevScene = "";
	
	//キュー情報
	public class CueModals{
		public string id;
		public GameObject obj;
		public IEnumerator action;
		public CueModals(GameObject o, IEnumerator a, string i){
			obj = o;
			action = a;
			if (string.IsNullOrEmpty(i)){
				id = Guid.NewGuid().ToString();
			}else{
				id = i;
			}
		}
   }
	
	/// <summary>
	/// RestorModal assigns _State directly and skips this setter's log line.
	/// </summary>
	public State ModalState{
		get	{ return	_State; }
		set	{
			_State = value;
			CDebug.Logx(CDEnum.MOD, "CoreModalControl.ModalState = {0}", _State.ToString());
		}
   }
   #region GET
   [UnityEngine.SerializeField]
	private EventSystem _EventSystemTarget;
   public EventSystem EventSystemTarget
   {
		get { return _EventSystemTarget; }
   }

	[UnityEngine.SerializeField]
	private GameObject _avtiveGameObject = null;
	private ICoreModalControl _avtiveControlBase = null;
	/// <summary>
	/// The setter caches the object's ICoreModalControl; all input dispatch and Open/Close calls go
	/// through that cache, and null clears both fields.
	/// </summary>
	public GameObject avtiveGameObject
	{
		get { return _avtiveGameObject; }
		set
		{
			if (value != null) {
				_avtiveGameObject		= value;
				_avtiveControlBase =
					avtiveGameObject.GetComponent<ICoreModalControl>();
			} else {
				_avtiveGameObject		= null;
				_avtiveControlBase	= null;
			}
		}
   }
   /// <summary>
   /// These properties return snapshot arrays; for the stack, ToArray lists the top entry first.
   /// </summary>
   public GameObject[]	controlList{
		get	{
			return	_controlList.ToArray();
		}
	}
	public GameObject[]	modalStack{
		get	{
			return	_modalStack.ToArray();
		}
	}
	public GameObject[]	modalButton{
		get	{
			return	_modalButton.ToArray();
		}
	}
	// UI.GraphicRaycasterをスタック
	public GameObject[] GetRaycastList(){
		// Collects the GameObjects of the GraphicRaycasters that the ControlBase on the topmost
		// modal reports; returns an empty array if the stack is empty, the top is null, or it has
		// no ControlBase.
		GameObject[] array = new GameObject[0];
		if (_modalStack.Count > 0) {
			GameObject o = _modalStack.Peek();
			if (o != null) {
				ControlBase b = o.GetComponent<ControlBase>();
				if (b != null) {
					UnityEngine.UI.GraphicRaycaster[] r =
						b.GetRaycastList();
					int n = r.Length;
					if (n > 0){
						array = new GameObject[n];
						for(int i = 0; i < n; i++){
							array[i] = r[i].gameObject;
						}
					}
				}
			}
		}
		return	array;
   }
	public CueModals[]	modalCue{
		get	{
			return	_modalCue.ToArray();
		}
	}
	public bool	isLockInput{
		get	{
			return	_LockInput;
		}
	}
	public bool	isInputLockInput{
		get	{
			return	_InputLockInput;
		}
	}
	/// <summary>
	/// キャッシュ前回選択オブジェクト
	/// </summary>
	public GameObject	backupSelectTarget	{
		get	{
			return	ExpanderEventBase.backupSelectTarget;
		}
	}
	///<summary>
	///解像度対応目的プロパティ
	///</summary>
	private void SetCanvasScaler(){
		// Every CanvasScaler found is switched to scale with screen size against m_ScreenSize
		// (1280x720 by default) in Expand mode, so one layout serves all resolutions.
		CanvasScaler[] cas =
			UnityEngine.Object.FindObjectsOfType<CanvasScaler>();
		for(int i = 0; i < cas.Length; i++){
			cas[i].uiScaleMode = CanvasScaler.ScaleMode.ScaleWithScreenSize;
			cas[i].referenceResolution = m_ScreenSize;
			cas[i].screenMatchMode = CanvasScaler.ScreenMatchMode.Expand;
		}
   }
   #endregion	//GET
   #region START

	/// <summary>
	/// EventSystemTarget must be assigned in the inspector or this throws; navigation events are
	/// turned off, and IModalStartDelay components stay disabled until MainLoop enables them again.
	/// </summary>
	private void	Awake(){
        //マルチタッチの設定
        Input.multiTouchEnabled = _multiTouchEnabled;
		ModalState = State.Start;
		CDebug.Logx(CDEnum.MOD, "CoreModalControl.Awake");
		_LockInput = startLockInput;
		_modalStack.Clear();
		EventSystemTarget.sendNavigationEvents = false;
		WaitForSecondsSkip.ResetWaitForSecondsCounter();
		EnabledDelayList(false);
   }

	/// <summary>
	/// Stops the queue loop so its steps do not run on a destroyed controller.
	/// </summary>
	private void OnDestroy()
	{
		if (_task != null){
			StopCoroutine(_task);
		}
		CDebug.Logx(CDEnum.MOD, "OnDestroy");
	}
	
	
	/// <summary>
	/// Matches by name against every currently loaded scene.
	/// </summary>
	private bool ContainsScene(string sceneName)
	{
		for (int i = 0; i < SceneManager.sceneCount; i++) {
			if (SceneManager.GetSceneAt (i).name == sceneName) {
				return true;
			}
		}
		return false;
	}
	
	
	[UnityEngine.SerializeField]
	private bool _multiTouchEnabled;
	public string startGameObject;
	public string[] addSceneList;
	[UnityEngine.SerializeField]
	private GameObject _defaultHelpPrefab;
	public GameObject HelpObject;
	/// <summary>
	/// Handle of the running ModalUpdaterEvent, kept so StartModal and OnDestroy can stop it.
	/// </summary>
	private Coroutine _task;
	private Coroutine _taskcue;
	
	private void	Start(){
   }
	/// <summary>
	/// モーダルシステムのスタート
	/// Bootから起動している必要がある
	/// </summary>
	public void StartModal(){
		//リストアップ
		_controlList.Clear();
		// Re-registration happens before the old loop is stopped and MainLoop starts again; the
		// MainLoop coroutine itself is not stored.
		FindObjectOfInterfacesGameObjects(_controlList);
		if (_task != null){
			StopCoroutine(_task);
		}
		StartCoroutine(MainLoop());
	}
	
	/// <summary>
	/// BGM rules come from RootManager: with bgmStop the music fades out and this waits the fade
	/// time; otherwise bgmMain's bundle is mounted and its clip played, with a third argument of 2
	/// when bgmRestor is set and 0 when it is not.
	/// </summary>
	IEnumerator MainLoop(){
	   ModalState = State.Setting;
	   CDebug.Logx(CDEnum.MOD, "CoreModalControl.Start");
	   if (CoreSystem.RootManager.RootManager.Instance != null){
	   //root指定のBGM処理
		   CoreSystem.RootManager.RootManager.BgmSetting	bg = CoreSystem.RootManager.RootManager.Instance.GetBgmSetting();
		   if (bg.bgmStop){
			   CoreSystem.SoundManager.SoundManager5.Instance.StopBgm(bg.bgmFadeOut);
			   yield return	new	WaitForSeconds(bg.bgmFadeOut);
		   }else	if (!string.IsNullOrEmpty(bg.bgmMain)){
		   //main bgmのロード
			   yield return AssetLoad.AssetBundleMount(bg.bgmMain);
			   AudioClip	clip = AssetLoad.LoadToUnMount<AudioClip>(bg.bgmMain);
			   if (clip != null){
				   CoreSystem.SoundManager.SoundManager5.Instance.PlayBgm(
					   clip,
					   bg.bgmMain,
					   (bg.bgmRestor? 2:0),
					   bg.bgmFadeOut);
			   }
		   }
		   bg.bgmStop = false;
	   }
	   CDebug.Logx(CDEnum.MOD, "CoreModalControl.Stanby");
	   IsStartInput = true;
		_startCue = true;
		yield return new WaitForEndOfFrame();
		_task = StartCoroutine(ModalUpdaterEvent());
		EnabledDelayList(true);
   }

	/// <summary>
	/// Polling variant of the loop: it starts the next step as an independent coroutine and does
	/// not wait for it, so only the Standby gate keeps steps apart.
	/// </summary>
	public void ModalUpdater(){
		if (_startCue
			&& _modalCue.Count > 0
			&& ModalState == State.Standby){
			ModalState = State.Dequeue;
			CDebug.Logx(CDEnum.MOD, "CoreModalControl.ModalUpdater = {0}", _modalCue.Count);
			StartCoroutine(_modalCue.Dequeue().action);
		}
   }
   
	/// <summary>
	/// Because it yields the dequeued enumerator, each step runs to its end before the next check.
	/// The loop ends when _startCue goes false, normally through EndModalEvent or ModalLoadScene.
	/// </summary>
	public IEnumerator ModalUpdaterEvent(){
		while(_startCue){
			if (_modalCue.Count > 0
				&& ModalState == State.Standby){
				ModalState = State.Dequeue;
				CDebug.Logx(CDEnum.MOD, "CoreModalControl.ModalUpdater = {0}", _modalCue.Count);
				yield return _modalCue.Dequeue().action;
			}else{
				yield return null;
			}
		}
		// The next scene registers its own modals, so this scene's stack and list are dropped
		// before its pre-mounted bundles are unloaded.
		_modalStack.Clear();
	   	_controlList.Clear();
		yield return PreMountUnLoad();
		CDebug.Logx(CDEnum.MOD, "CoreModalControl._prevScene = {0} -> _nextScene = {1}", _prevScene, _nextScene);
		// Example: RestorModalGoScene("Menu") queues a close for each open modal, then
		// EndModalEvent(LoadScene); once that runs, the loop exits and this case loads "Menu".
		switch(ModalState){
		   case State.LoadScene:
			   CDebug.Logx(CDEnum.MOD, "CoreModalControl.LoadSceneEvent = {0}",_modalStack.Count);
			   yield return SceneManager.LoadSceneAsync(_nextScene);
			   break;
		   case State.AsyncLoadScene:
			   CDebug.Logx(CDEnum.MOD, "CoreModalControl.LoadSceneEvent = {0}",_modalStack.Count);
			   // AsyncScene was started earlier with activation held back; releasing it lets that
			   // load complete.
			   AsyncScene.allowSceneActivation = true;
			   break;
		   case State.GoNode:
			   CDebug.Logx(CDEnum.MOD, "CoreModalControl.GoNodeEvent = {0}",_modalStack.Count);
			   CoreSystem.RootManager.RootManager.GoNode(_nextScene);
			   break;
		   case State.GoToNode:
			   CDebug.Logx(CDEnum.MOD, "CoreModalControl.GoToNodeEvent = {0}",_modalStack.Count);
			   CoreSystem.RootManager.RootManager.GoToNode(_nextNode, _nextScene);
			   break;
		   case State.GoToNodeName:
			   CDebug.Logx(CDEnum.MOD, "CoreModalControl.GoToNodeNameEvent = {0}",_modalStack.Count);
			   CoreSystem.RootManager.RootManager.GoToNode(_nextNodeName, _nextScene);
			   break;
		   case State.GoToTitle:
			   CDebug.Logx(CDEnum.MOD, "CoreModalControl.GoToTitleEvent = {0}",_modalStack.Count);
			   CoreSystem.RootManager.RootManager.GoToTitle();
			   break;
		   case State.LoadSceneAdd:
			   break;
		   case State.UnLoadScene:
			   break;
		   case State.Quit:
			   break;
		   case State.Dequeue:
			   break;
	   }
	   // End means no queue loop is running; StartModal must be called again before modals can
	   // open.
	   ModalState = State.End;
   }

   //型（任意のインターフェイス）から一循してそのオブジェクトを探す
   //常時Findされると鬼重だから
   //やめて欲しい
   public	T[]	FindObjectOfInterfaces<T>() where T : class
	{
		// Scans every active Component in loaded scenes and keeps those that implement T; heavy,
		// so not for every frame.
		var interfaces = new List<T>();
		foreach(Component c in UnityEngine.Object.FindObjectsOfType<Component>()) {
			T i = c as T;
			if (i != null) {
				interfaces.Add(i);
			}
		}
		return interfaces.ToArray();
	}
   
	//MonoBehaviour版
	// とりあえず全部それっぽいものは全部ひっかける
	public	T[]	FindObjectOfInterfaces2<T>() where T : class
	{
		// Same scan limited to MonoBehaviours.
		var interfaces = new List<T>();
		foreach(MonoBehaviour c in UnityEngine.Object.FindObjectsOfType<MonoBehaviour>()) {
			T i = c as T;
			if (i != null) {
				interfaces.Add(i);
			}
		}
		return interfaces.ToArray();
	}
   
	//コアシステム用
	public	T[]	FindObjectOfInterfacesCore<T>() where T : class
	{
		// Takes at most one match per GameObject, the first that GetComponent<T> returns.
		var interfaces = new List<T>();
		foreach(GameObject c in
			UnityEngine.Object.FindObjectsOfType(typeof(GameObject))) {
			T i = c.GetComponent<T>();
			if (i != null) {
				interfaces.Add(i);
			}
		}
		return interfaces.ToArray();
	}

	/// <summary>
	/// Only objects in the active scene are taken; the Contains check skips duplicates, and
	/// raycasts are disabled so a modal takes no clicks until SetLock(true) after opening.
	/// </summary>
	public void FindObjectOfInterfacesGameObjects(List<GameObject> list){
		foreach(GameObject c in UnityEngine.Object.FindObjectsOfType(typeof(GameObject))) {
			//スタートシーンから上がってくるものはそれだけを登録する
			if (c.scene == SceneManager.GetActiveScene()){
				ICoreModalControl mod = c.GetComponent<ICoreModalControl>();
				if (mod != null && !list.Contains(c)) {
					list.Add(c);
					mod.SetRaycastEnabled(false);
					CDebug.Logx(CDEnum.MOD, "CoreModalControl.ICoreModalControl = {0}", c.name);
				}
			}
		}
   }
  
	/// シーンを指定して登録する場合
	/// プログラミング指定で追加する処理
	public void AddFindObjectOfInterfacesGameObjects(List<GameObject> list, string sc){
		// Same as the method above, but filtered by scene name, for scenes loaded additively.
		foreach(GameObject c in UnityEngine.Object.FindObjectsOfType(typeof(GameObject))) {
			//指定シーンのものだけを登録する
			if (c.scene.name == sc){
				ICoreModalControl mod = c.GetComponent<ICoreModalControl>();
				if (mod != null && !list.Contains(c)) {
					list.Add(c);
					mod.SetRaycastEnabled(false);
					CDebug.Logx(CDEnum.MOD, "CoreModalControl.ICoreModalControl = {0}", c.name);
				}
			}
		}
   	}

	/// <summary>
	/// イベント実行系
	/// </summary>
	public static PointerEventData	GetPointerEventData(){
		// -1 matches no case in the switch below, so the button is left at its default.
		return	GetPointerEventData(-1);
	}
	/// <summary>
	/// Only 0, 1 and 2 map to Left, Right and Middle.
	/// </summary>
	public static PointerEventData	GetPointerEventData(int n){
		PointerEventData p = new PointerEventData(EventSystem.current);
		switch(n){
			case 0: p.button = PointerEventData.InputButton.Left; break;
			case 1: p.button = PointerEventData.InputButton.Right; break;
			case 2: p.button = PointerEventData.InputButton.Middle; break;
		}
		return	p;
	}
	public static PointerEventData	GetPointerEventDataLeft(){
		PointerEventData p = new PointerEventData(EventSystem.current);
		p.button = PointerEventData.InputButton.Left;
		return	p;
	}
	public void	ExecuteClick(GameObject o)
	{
		ExecuteEventClick(o);
	}
	public void	ExecuteEnter(GameObject o)
	{
		ExecuteEventEnter(o);
	}

	public void EventSubmit(GameObject o)
	{
		ExecuteEventSubmit(o);
	}

	/// <summary>
	/// Looks the object up by name; a name not found gives null, and then false.
	/// </summary>
	public static bool ExecuteEventClick(string s)
	{
		GameObject o = GameObject.Find(s);
		return	ExecuteEventClick(o, 0);
	}
	public static bool ExecuteEventClick(string s, int n)
	{
		GameObject o = GameObject.Find(s);
		return	ExecuteEventClick(o, n);
	}
	public static bool ExecuteEventClick(GameObject s)
	{
		return	ExecuteEventClick(s, 0);
	}
	/// <summary>
	/// Returns what ExecuteEvents.Execute returns, which reports whether a click handler was found.
	/// </summary>
	public static bool ExecuteEventClick(GameObject g, int n)
	{
		if (g != null) {
			return ExecuteEvents.Execute(g,
				GetPointerEventData(n), ExecuteEvents.pointerClickHandler);
		}
		return false;
	}
	
	public static bool ExecuteEventEnter(GameObject g)
	{
		if (g != null) {
			return ExecuteEvents.Execute(g,
				GetPointerEventData(0), ExecuteEvents.pointerEnterHandler);
		}
		return false;
	}
	public static bool ExecuteEventSelect(GameObject g)
	{
		if (g != null) {
			return ExecuteEvents.Execute(g,
				GetPointerEventData(0), ExecuteEvents.selectHandler);
		}
		return false;
	}

	/// <summary>
	/// Submit is sent with null event data.
	/// </summary>
	public static bool ExecuteEventSubmit(GameObject g)
	{
		if (g != null) {
			return ExecuteEvents.Execute(g, null, ExecuteEvents.submitHandler);
		}
		return false;
	}

	public void SetSelectFind(string s)
	{
		GameObject obj = GameObject.Find(s);
		if (obj) {
			SetSelect(obj);
		}
	}
   
	public void ClearSelect()
	{
		_EventSystemTarget.SetSelectedGameObject(null, null);
	}

	/// <summary>
	/// Skips a null or destroyed object and one that is already selected, so no repeat select
	/// events fire.
	/// </summary>
	public void SetSelect(GameObject obj)
	{
        //やや高速化
        if (obj && _EventSystemTarget.currentSelectedGameObject != obj) {
            _EventSystemTarget.SetSelectedGameObject(obj);
		}
	}
	public void SetSelectString(string str)
	{
		GameObject obj = GameObject.Find(str);
		SetSelect(obj);
	}

	public GameObject GetSelected()
	{
		return _EventSystemTarget.currentSelectedGameObject;
	}

	public bool IsSelected(GameObject g)
	{
		return	_EventSystemTarget.currentSelectedGameObject == g;
	}

	public GameObject SelectedGameObject
	{
		get { return _EventSystemTarget.currentSelectedGameObject; }
	}
	#endregion	//EVENT
	bool _paused = false;

   #region UPDATE
	/// <summary>
	/// Any key, a downward scroll, or the start of the first touch calls OnClick unless
	/// _InputLockInput is set, even when _LockInput is false. Modal keys need _LockInput and
	/// Standby: Escape without Ctrl, E or a mouse button opens the quit dialog, a right click with
	/// no other button held calls OnRightClick, and otherwise OnKeyUpdate runs every frame.
	/// </summary>
	void Update(){
		if (IsStartInput) {
			bool f = (Input.touchCount > 0) && (Input.GetTouch(0).phase == TouchPhase.Began);
			if (((Input.anyKeyDown) || (Input.mouseScrollDelta.y < 0) || f)
				&& !_InputLockInput) {
				//入力セットコール
				CallClick();
				//リフレッシュ
				WaitForSecondsSkip.ResetWaitForSecondsCounter();
			}
			//モーダル
			if (_LockInput && ModalState == State.Standby) {
				//終了の規定動作
				if ((Input.GetKeyDown(KeyCode.Escape))
					&& !Input.GetKey(KeyCode.LeftControl) //LeftControl
					&& !Input.GetKey(KeyCode.RightControl) //RightControl
					&& !Input.GetKey(KeyCode.E) 
					&& !Input.GetMouseButton(0)
					&& !Input.GetMouseButton(1)
					&& !Input.GetMouseButton(2)
				) {
					DialogControl.QuitDialog();
				} else if (!Input.GetMouseButton (0)
							&& Input.GetMouseButtonDown (1)
							&& !Input.GetMouseButton (2)) {
					///右クリック動作の規定
					CallRightClick();
				} else
				if (!_InputLockInput)
					CallKeyUpdate();
			}
		}
	}

	void OnApplicationFocus( bool focusStatus ) {
        _paused = !focusStatus;
    }
	#endregion	//UPDATE
   #region MODALCONTROL
    /// <summary>
    /// 入力ロック関数
    /// </summary>
	public void	SetLockAlt(){
		// Turns off the whole EventSystem, not just the modal's raycasts; a later SetLock(true)
		// turns it on again.
		EventSystemTarget.enabled = false;
		SetLock(false);
   }
	
	/// <summary>
	/// A pending cancel swallows exactly one SetLock(true): SetUnLockInputCancel(); SetLock(true)
	/// clears the flag and the lock stays false, and the next SetLock(true) applies. SetLock(false)
	/// is always applied.
	/// </summary>
	public void	SetLock(bool b){
		//入力キャンセルの指定がある場合
		//受付しない
		if (_UnLockInputCancel && b){
			_UnLockInputCancel = false;
			return;
		}
		_LockInput = b;
		if (_avtiveControlBase != null){
			_avtiveControlBase.SetRaycastEnabled(_LockInput);
		}
		if (_LockInput){
			EventSystemTarget.enabled = true;
		}
   }

	/// <summary>
	/// A swallowed unlock here also skips the selection.
	/// </summary>
	public void	SetLock(bool b, GameObject obj){
		if (_UnLockInputCancel && b){
			_UnLockInputCancel = false;
			return;
		}
		SetLock(b);
		if (obj != null){
			SetSelect(obj);
		}
   }

	public void	setLock(bool b, string str){
		if (_UnLockInputCancel && b){
			_UnLockInputCancel = false;
			return;
		}
		SetLock(b);
		if (!string.IsNullOrEmpty(str)){
			SetSelectFind(str);
		}
	}

	public bool	GetLock(){
	   return	_LockInput;
	}
	
	/// <summary>
	/// Only stored and returned here; nothing in this class reads it.
	/// </summary>
	bool	_masterLockInput = false;
	public void	SetMasterLock(bool b){
	   _masterLockInput = b;
	}
	
	public bool	GetMasterLock(){
		return	_masterLockInput;
	}
	
	/// <summary>
	/// _LockInput true lets Update dispatch modal keys and enables the active modal's raycasts;
	/// _InputLockInput true blocks OnClick and OnKeyUpdate.
	/// </summary>
	bool	_LockInput;
	bool	_InputLockInput;
	bool	_UnLockInputCancel  = false;
	/// <summary>
	/// 入力受付関数
	/// </summary>
	/// <param name="b">If set to <c>true</c> b.</param>
	public void SetInputLockInput(bool b){
		// Independent of SetLock: it only decides whether clicks and per-frame key updates reach
		// the active modal.
		_InputLockInput = b;
	}
	
	/// <summary>
	/// ロック解除のユーザー指定
	/// </summary>
	public void	SetUnLockInputCancel(){
		// Arms the one-shot cancel that SetLock and its overloads use up on their next unlock.
		_UnLockInputCancel = true;
	}
   #endregion	//MODALCONTROL

   #region MODAL

	public bool IsActive(GameObject obj){
		return	avtiveGameObject == obj;
	}
	
	public bool	IsActiveInput(GameObject obj){
		return	avtiveGameObject == obj && _LockInput;
   }

	/// <summary>
	/// Compares names, so a different active object with the same name as the registered one also
	/// counts as active.
	/// </summary>
	public bool IsActive(string str){
		GameObject obj =
			_controlList.FirstOrDefault(a => a.name == str);
		return obj != null && avtiveGameObject != null && avtiveGameObject.name == obj.name;
	}

	//クリック
	public void	ActiveModal(GameObject obj){
		// Overloads that take names resolve them through GetModal, which searches only registered
		// modals.
		ActiveModal(obj, null);
	}
	
	public void	ActiveModal(string s){
		ActiveModal(GetModal(s), null);
	}
	
	public void	ActiveModal(string s, GameObject o){
		ActiveModal(GetModal(s), o);
	}
	
	public void	ActiveModal(string s, string o){
		ActiveModal(GetModal(s), GetModal(o));
	}
	
	/// <summary>
	/// Input is locked out while the open step waits in the queue. Standby is forced even when
	/// nothing was queued, which lets the queue loop run.
	/// </summary>
	public void	ActiveModal(GameObject obj, GameObject robj){
		//キューにモーダルが存在せず
		//リストにオブジェクトが存在している場合
		if (!IsModalCueAny(obj) && _controlList.Contains(obj)){
			SetLock(false);
			_modalCue.Enqueue(new CueModals(obj, ActiveModalExec(obj, robj), ""));
		}
		ModalState = State.Standby;
   }
	
	//キュー一致チェック
	public bool	IsModalCueAny(GameObject obj){
		// Steps queued with a null obj, such as scene loads, never match a real modal.
		foreach(CueModals c in _modalCue){
			if (c.obj == obj){
				return	true;
			}
		}
		return	false;
   }

	/// <summary>
	/// Pushes the modal and sets it active in one statement, waits a frame, resets input axes so
	/// the press that opened it is not read again, then awaits OnOpen. The lock cleared by
	/// ActiveModal is not restored here.
	/// </summary>
	IEnumerator ActiveModalExec(GameObject obj, GameObject robj){
		ModalState = State.Open;
		CDebug.Logx(CDEnum.MOD, "CoreModalControl.Start = {0}",_modalStack.Count);
		_modalStack.Push(avtiveGameObject = obj);
		yield return	new	WaitForEndOfFrame();
        //リセット
        Input.ResetInputAxes();
        CDebug.Logx(CDEnum.MOD, "CoreModalControl.Opened.Start = {0}", _avtiveControlBase);
		yield	return	_avtiveControlBase.OnOpen();
		CDebug.Logx(CDEnum.MOD, "CoreModalControl.ActiveModal.Opened = {0}", _avtiveControlBase);
		ModalState = State.Standby;
   }
   #endregion //MODAL

   #region RESTORMODAL
	/// <summary>
	/// Shared with the queue loop's final switch, which reads it after the loop exits.
	/// </summary>
	string _nextScene = "";
	string _nextNodeName = "";
	//戻る
	public void	RestorModalGoSceneReturn(){
		// Swaps the two scenes: with _prevScene "A" and current scene "B", the next scene becomes
		// "A" and _prevScene becomes "B".
		_nextScene = _prevScene;
		_prevScene = SceneManager.GetActiveScene().name;
		RestorModal(null, EndModalEvent(State.LoadScene));
   }
	
	public void	RestorModalGoScene(string scene){
		_prevScene = SceneManager.GetActiveScene().name;
		_nextScene = scene;
		RestorModal(null, EndModalEvent(State.LoadScene));
   }
   
	/// <summary>
	/// Set by the Async methods and released in the AsyncLoadScene case of the queue loop.
	/// </summary>
	private AsyncOperation AsyncScene;
	/// <summary>
	/// Loading starts at once with activation held, so the scene loads while the close steps run.
	/// </summary>
	public void	RestorModalGoSceneAsync(string scene){
		_prevScene = SceneManager.GetActiveScene().name;
		_nextScene = scene;
		AsyncScene = SceneManager.LoadSceneAsync(_nextScene);
		AsyncScene.allowSceneActivation = false;
		RestorModal(null, EndModalEvent(State.AsyncLoadScene));
   }
	//事前ロード実行
	public void	RestorModalGoSceneAsyncPre(string scene){
		// Only starts the held load; the Post method must follow, since it relies on AsyncScene
		// being set here.
		_prevScene = SceneManager.GetActiveScene().name;
		_nextScene = scene;
		AsyncScene = SceneManager.LoadSceneAsync(_nextScene);
		AsyncScene.allowSceneActivation = false;
   }
	//実体化処理
	public void	RestorModalGoSceneAsyncPost(string scene){
		// Queues the closes and the release of the load started by the Pre method.
		RestorModal(null, EndModalEvent(State.AsyncLoadScene));
   }
   
	public void	RestorModalGoNode(string scene = "next"){
		_prevScene = SceneManager.GetActiveScene().name;
		_nextScene = scene;
		RestorModal(null, EndModalEvent(State.GoNode));
	}

	int _nextNode;
	public void RestorModalGoToNode(int node, string file){
		_prevScene = SceneManager.GetActiveScene().name;
		_nextNode = node;
		_nextScene = file;
		RestorModal(null, EndModalEvent(State.GoToNode));
   }

	public void RestorModalGoToNodeName(string node, string file){
		_nextNodeName = node;
		_nextScene = file;

		RestorModal(null, EndModalEvent(State.GoToNodeName));
   }

	public void RestorModalGoToTitle(){
		RestorModal(null, EndModalEvent(State.GoToTitle));
	}

	/// <summary>
	/// Queued last, so the modals close first. It leaves ModalState off Standby and clears
	/// _startCue, so nothing more is dequeued and the loop exits on its next check.
	/// </summary>
	IEnumerator	EndModalEvent(State stat){
		ModalState = stat;
		_startCue = false;
	   yield	break;
   }
	
	/// <summary>
	/// True while the queue loop should keep running; set by MainLoop and cleared by transition
	/// requests.
	/// </summary>
	bool _startCue = false;
	/// <summary>
	///シーン切り替え
	///非同期読込
	/// </summary>
	public void ModalLoadScene(string scene){
		// Not queued: the loop exits at its next check and no close steps run for open modals.
		_prevScene = SceneManager.GetActiveScene().name;
		_nextScene = scene;
		ModalState = State.LoadScene;
		_startCue = false;
	}

	public void ModalGoNode(string scene = "next"){
		_prevScene = SceneManager.GetActiveScene().name;
		_nextScene = scene;
		ModalState = State.GoNode;
		_startCue = false;
   }

	public void	ModalGoNode(int node, string file){
		_nextNode = node;
		_nextScene = file;
		ModalState = State.GoToNode;
		_startCue = false;
	}
	
	public void	RestorModal(){
		RestorModal(avtiveGameObject);
   }
   
	public void	RestorModal(string s){
		GameObject obj = GameObject.Find(s);
		RestorModal(obj);
   }

	public void	RestorModal(GameObject obj, bool b = false){
		if (b){
			SetUnLockInputCancel();
		}
		RestorModal(obj, null);
	}

	/// <summary>
	/// Pops from the top and queues a close for each popped entry, passing the entry below it. A
	/// null obj closes everything. Example: stack A,B,C with C on top and obj B queues close C,
	/// close B, then reopen A, leaving A. If obj is not both registered and stacked, nothing is
	/// queued, but the lock is still cleared. enu runs after the closes.
	/// </summary>
	public void	RestorModal(GameObject obj, IEnumerator enu){
		SetLock(false);
		if (obj == null || (_controlList.Contains(obj) && _modalStack.Contains(obj))){
			while(_modalStack.Count > 0){
				GameObject o = _modalStack.Pop();
				GameObject r = _modalStack.Count > 0 ? _modalStack.Peek() : null;
				_modalCue.Enqueue(new CueModals(o, RestorModalExec(o, r), ""));
				if (_modalStack.Count > 0 && o == obj){
					_modalCue.Enqueue(new CueModals(r,ReactiveModalExec(r, null), ""));
					CDebug.Logx(CDEnum.MOD, "CoreModalControl.RestorModal.add = {0}",_modalStack.Count);
					break;
				}
			}
			if (enu != null){
				_modalCue.Enqueue(new CueModals(null, enu, ""));
			}
			if (_modalStack.Count == 0){
				IsStartInput = false;
			}
		}
		_State = State.Standby;
	}

	//一緒に払う
	IEnumerator	ReleaseExec(){
		_modalStack.Clear();
		_controlList.Clear();
		CDebug.Logx(CDEnum.MOD, "CoreModalControl.ReleaseExec.End");
		yield	break;
	}

	//一緒に払う
	IEnumerator	RestorModalExec(GameObject obj, GameObject robj){
		// The entry below gets OnPreOpen with the closing object first; the closing object is then
		// made active so OnClose reaches it, and it stays active until the next open.
		ModalState = State.Close;
		SetLock(false);
		CDebug.Logx(CDEnum.MOD, "CoreModalControl.RestorModalExec.Start = {0}", obj.name);
		if (robj != null){
			robj.GetComponent<ICoreModalControl>().OnPreOpen(obj);
		}
		avtiveGameObject = obj;
		if (_avtiveControlBase != null){
			yield	return	_avtiveControlBase.OnClose();
		}
		yield	return	new	WaitForEndOfFrame();
		CDebug.Logx(CDEnum.MOD, "CoreModalControl.RestorModalExec.End = {0}", _avtiveControlBase);
		ModalState = State.Standby;
	}

	/// <summary>
	/// The modal is already on the stack, so it is made active and opened again without a push.
	/// </summary>
	IEnumerator	ReactiveModalExec(GameObject obj, GameObject robj){
		ModalState = State.Open;
		CDebug.Logx(CDEnum.MOD, "CoreModalControl.ReactiveModalExec.Start = {0}/{1} = {2}", obj.name, robj, _modalStack.Count);
		avtiveGameObject = obj;
		yield	return	_avtiveControlBase.OnOpen();
		CDebug.Logx(CDEnum.MOD, "CoreModalControl.ReactiveModalExec.End = {0} = {1}", avtiveGameObject.name, _modalStack.Count);
		ModalState = State.Standby;
   }
   
   
	public void	switchModal(string s){
		GameObject obj = GameObject.Find(s);
		switchModal(obj, null);
   }
	
	public void	switchModal(GameObject obj){
		switchModal(obj, null);
   }
	
	/// <summary>
	/// Replaces the top entry with obj: close the popped top, then open obj. Unlike ActiveModal, it
	/// neither clears the lock nor sets the state.
	/// </summary>
	public void	switchModal(GameObject obj, GameObject robj){
		//リストにオブジェクトが存在している場合
		if (_controlList.Contains(obj)){
			GameObject o = _modalStack.Count > 0 ? _modalStack.Pop() : null;
			GameObject r = _modalStack.Count > 0 ? _modalStack.Peek() : null;
			if (o != null) _modalCue.Enqueue(new CueModals(o, RestorModalExec(o, r), ""));
			_modalCue.Enqueue(new CueModals(obj, ActiveModalExec(obj, robj), ""));
		}
   }
	
	/// <summary>
	/// モーダルへの処理送信終了を通知
	/// </summary>
	public void SetStandby(){
		// Lets the queue loop dequeue its next step.
		ModalState = State.Standby;
		CDebug.Logx(CDEnum.MOD, "CoreModalControl.SendWaitUnlocked = {0}", _State);
   }

	public bool IsStandby{
		get	{
			return ModalState == State.Standby;
		}
	}
	
	/// <summary>
	/// Only the stack is cleared; the queue, the list and the active object are left as they are.
	/// </summary>
	public void resetModal(){
		_modalStack.Clear();
		CDebug.Logx(CDEnum.MOD, "CoreModalControl.resetModal = {0}",_modalStack.Count);
	}
	
	/// <summary>
	/// obj must have a GraphicRaycaster, which is disabled until the modal is unlocked.
	/// </summary>
	public void addModal(GameObject obj){
		if (!_controlList.Contains(obj)) {
			_controlList.Add(obj);
			obj.GetComponent<GraphicRaycaster>().enabled = false;
			CDebug.Logx(CDEnum.MOD, "CoreModalControl.addModal({0}) = {1}",obj, _controlList.Count);
		}
   }
	
	public void delModal(GameObject obj){
		if (_controlList.Contains(obj)) {
            _controlList.Remove(obj);
			CDebug.Logx(CDEnum.MOD, "CoreModalControl.delModal({0}) = {1}",obj, _controlList.Count);
		}
   }
   /// <summary>
   /// Exact name match among registered modals only; returns null if none match.
   /// </summary>
   public GameObject	GetModal(string str){
        GameObject	g = _controlList.Find(
			delegate(GameObject a) { return a.name.Equals(str); }
		);
		CDebug.Logx(CDEnum.MOD, "CoreModalControl.GetModal = {0} => {1}", str, g);
		return		g;
   }

   public T	GetModal<T>(string str) {
        GameObject	g = _controlList.FirstOrDefault(
			delegate(GameObject a) { return a.name.Equals(str); }
		);
		T		v = default(T);
		CDebug.Logx(CDEnum.MOD, "CoreModalControl.GetModal = {0} => {1}", str, g);
		if (g != null) {
			v = g.GetComponent<T>();
		}
		return		v;
   }

	public void	CallOpen(string str){
        GameObject	g = _controlList.FirstOrDefault(
			delegate(GameObject a) { return a.name.Equals(str); }
		);
		//モーダルを起動する
        if (g != null) {
			ActiveModal(g);
			CDebug.Logx(CDEnum.MOD, "CoreModalControl.CallOpen = {0}", g);
        }
	}
	
	/// <summary>
	/// Passes false, so no unlock cancel is armed.
	/// </summary>
	public void	CallClose(string str){
        GameObject	g = _controlList.FirstOrDefault(
			delegate(GameObject a) { return a.name.Equals(str); }
		);
		//モーダルを閉じる
        if (g != null) {
			RestorModal(g, false);
			CDebug.Logx(CDEnum.MOD, "CoreModalControl.CallClose = {0}", g);
        }
	}
	
   /// <summary>
   /// The three Call methods forward Update's input to the cached control and do nothing when no
   /// modal is active.
   /// </summary>
   private void CallKeyUpdate()
	{
        if (_avtiveControlBase != null){
            _avtiveControlBase.OnKeyUpdate();
        }
	}
	
	private void	CallRightClick(){
		if (_avtiveControlBase != null){
			_avtiveControlBase.OnRightClick();
		}
		CDebug.Logx(CDEnum.MOD, "CoreModalControl.CallRightClick = {0}",_modalStack.Count);
	}
	
	private void CallClick(){
        if (_avtiveControlBase != null) {
			_avtiveControlBase.OnClick();
        }
	}
	
	public ICoreModalControl	GetAvtiveControl(){
		return	_avtiveControlBase;
	}
	
	public void	CallUpdateDrawEvent(){
		ICoreModalControl m = GetAvtiveControl();
		if (m != null){
			m.CallUpdateDrawEvent();
		}
   }
   
	public static void CheckPause()
	{
		CheckPause("");
	}

	public static void CheckPause(string s)
	{
	}
	#endregion //RESTORMODAL
   #region SCENE

	/// <summary>
	/// Each IModalStartDelay found must be a MonoBehaviour for the foreach cast; Awake disables
	/// them and MainLoop enables them, so they wait for the modal system.
	/// </summary>
	public void	EnabledDelayList(bool b) {
		foreach(GameObject c in UnityEngine.Object.FindObjectsOfType<GameObject>()) {		
			foreach(MonoBehaviour m in c.GetComponents<IModalStartDelay>()) {
				m.enabled = b;
				CDebug.Logx(CDEnum.MOD, "CoreModalControl.EnabledDelayList({0})= {1}",m.GetType().Name, m.enabled);
			}
		}
	}
	public void	EnabledDelayList() {
		CDebug.Logx(CDEnum.MOD, "CoreModalControl.EnabledDelayList.Start");
		EnabledDelayList(true);
	}

	/// <summary>
	/// シーン呼び出し
	/// </summary>
	public void LoadScene(string nm){
		// Queued with a null obj, so IsModalCueAny never reports it as a duplicate.
		CDebug.Logx(CDEnum.MOD, "CoreModalControl.LoadScene = {0}",nm);
		_modalCue.Enqueue(new CueModals(null, AddLoadSceneEnum(nm), ""));
	}

	/// <summary>
	/// After the additive load, the scene must hold a root object named like the scene and carrying
	/// ICoreModalControl; that object is registered and its open step is queued behind whatever is
	/// already waiting.
	/// </summary>
	IEnumerator AddLoadSceneEnum(string nm){
		ModalState = State.LoadSceneAdd;
		yield return	SceneManager.LoadSceneAsync(nm, LoadSceneMode.Additive);
		//リストアップ
		GameObject o = GameObject.Find(nm);
		if (o != null){
			_controlList.Add(o);
			// GetComponent must find an ICoreModalControl here, or the call on its result fails.
			o.GetComponent<ICoreModalControl>().SetRaycastEnabled(false);
			CDebug.Logx(CDEnum.MOD, "CoreModalControl.LoadOptionSceneEnum.activeModal = {0}", nm);
			_modalCue.Enqueue(new CueModals(o, ActiveModalExec(o, null), ""));
		}
		ModalState = State.Standby;
	}

	/// <summary>
	/// Unregisters and unloads only when an object named like the scene is found; otherwise it just
	/// sets Standby again.
	/// </summary>
	public IEnumerator UnloadSceneEnum(string nm){
		ModalState = State.UnLoadScene;
		GameObject o = GameObject.Find(nm);
		if (o != null){
			CDebug.Logx(CDEnum.MOD, "CoreModalControl.UnloadScene = {0}", o.name);
			_controlList.Remove(o);
			yield return	SceneManager.UnloadSceneAsync(nm);
		}
		ModalState = State.Standby;
	}

	/// <summary>
	/// 戻る処理
	/// </summary>
	public void	RestorModalUnloadScene(GameObject obj, string nm){
		// The unload is passed as enu, so it runs after the close steps.
		RestorModal(obj, UnloadSceneEnum(nm));
	}
	#endregion	//SCENE

   #region MODALENUM
	/// <summary>
	/// タイトル戻る処理
	/// </summary>
	public IEnumerator TitleGoback()
	{
		// Plays the FrontView close motion with 0.4 and 0 when that object exists, then requests
		// node "Title" in "rootnode".
		GameObject go = GameObject.Find("CoreSystem/FrontView");
		if (go != null){
			FrontView fv = go.GetComponent<FrontView>();
			yield return fv.CloseMotion(0.4f, 0);
		}
		RestorModalGoToNodeName("Title", "rootnode");
   	}

	/// <summary>
	/// プレマウント読込
	/// </summary>
	/// <returns></returns>
	public IEnumerator	PreMountLoad(){
		// Mounts each bundle listed in the AssetBundlePreMount resource one after another, waiting
		// for each.
		CDebug.Logx(CDEnum.MOD, "CoreModalControl.PreMountLoad", "");
		AssetBundlePreMountObject abp = Resources.Load<AssetBundlePreMountObject>("AssetBundlePreMount");
		for(int i = 0; i < abp.mount.Length; i++){
			yield return	AssetLoad.AssetBundleMount(abp.mount[i]);
		}
   }

	/// <summary>
	/// アンマウント
	/// </summary>
	/// <returns></returns>
	public IEnumerator	PreMountUnLoad(){
		// Called by the queue loop before a transition; every listed bundle is unmounted in the
		// same frame.
		CDebug.Logx(CDEnum.MOD, "CoreModalControl.PreMountUnLoad", "");
		AssetBundlePreMountObject abp = Resources.Load<AssetBundlePreMountObject>("AssetBundlePreMount");
		for(int i = 0; i < abp.mount.Length; i++){
			AssetLoad.AssetBundleUnMount(abp.mount[i], false);
		}
		yield	break;
   }
}
#endregion	//MODALENUM
