/*
 * Runs a persistent, single-instance flow through a node graph, loading Unity scenes as nodes are
 * entered. Nodes are loaded one file at a time from RootManagerDatas. The current, next and
 * previous positions, the exit name and the visited list live in the shared save set reached
 * through _saves. StartProcess runs StartProcessLoop in a coroutine with a mode: 0 runs init
 * events, 1 enters the current node, 2 leaves it through an exit, and 99 jumps to a debug node.
 * Each step may recurse with another mode, and node and scene event objects called by name can
 * pick an exit or redirect the flow. InitRootManager must run first, because it supplies the event
 * objects, the data and the start node.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.Serialization.Json;
using Newtonsoft.Json;
using Ionic.Zlib;
using UnityEngine.UI;
using UnityEngine;
using TMPro;
using CoreSystem.SoundManager;
using DG.Tweening;
using UnityEngine.SceneManagement;
using NCalc;

namespace CoreSystem.RootManager {
	public class RootManager : MonoBehaviour {
		/// <summary>
		/// Set to true when StartProcessLoop first runs; nothing here resets it.
		/// </summary>
		public static bool isStart = false;
		public static bool isDummyData = false;

		public static readonly string titleSceneName = "TitleScene";

		/// <summary>
		/// Nodes of the file in backupFile, replaced with GetNodeDataSave's result whenever the
		/// current file changes; the loop stops with an error if that result is null.
		/// </summary>
		private NodeDataSave _nodedatas = new NodeDataSave();
		public NodeDataSave nodedatas {
			get { return _nodedatas; }
		}
		/// <summary>
		/// Taken from the first RootManagerDatas given to InitRootManager; while it is non-null,
		/// later inits keep it and do not reset the position.
		/// </summary>
		private NodeSystemDataSave _nodesystemdatas;
		public NodeSystemDataSave nodesystemdatas {
			get { return _nodesystemdatas; }
		}
		private RootManagerDatas _rootManagerDatas;
		public RootManagerDatas rootManagerDatas {
			get { return _rootManagerDatas; }
		}
		/// <summary>
		/// Name of the file whose nodes are in _nodedatas, so that re-entering on the same file
		/// skips reloading.
		/// </summary>
		private string backupFile = "";

		// ===============================================================
		// セーブデータのポインター
		// ===============================================================
		private RootManagerSaveSet _saves
		{
			// Null when no GameDataSaveSet instance exists; node processing dereferences it
			// unchecked, so the save set must exist first.
			get {
				if( GameDataSaveSet.Instance == null )
					return null;
				return GameDataSaveSet.Instance.rootManagerSaveSet;
			}
		}

		/// <summary>
		/// Called first by EventCallsInner and EventCallsNcalc; its result is passed as the running
		/// result to the objects in _nodeEvents.
		/// </summary>
		private EventClassBase _nodeEvent;
		public EventClassBase NodeEvent
		{
			get{ return _nodeEvent; }
		}
		private HashSet<EventClassBase> _nodeEvents;
		public HashSet<EventClassBase> NodeEvents
		{
			get{ return _nodeEvents; }
		}
		/// <summary>
		/// Receives Setinitialize, OnNodePreEvent and the per-scene-type event function named in
		/// _sceneTypes.
		/// </summary>
		private EventClassBase _sceneEvent;
		public EventClassBase SceneEvent
		{
			get{ return _sceneEvent; }
		}

		/// <summary>
		/// Maps a node's sceneType to its scene file and event function name; filled by
		/// AddNodeType, with key 0 as a "-" entry that has no file.
		/// </summary>
		private Dictionary<int, NodeType> _sceneTypes = new Dictionary<int, NodeType>();

		/// <summary>
		/// Current StartProcessExec coroutine; starting a new one stops the old one, so only one
		/// pending step exists.
		/// </summary>
		private Coroutine 	_task;

        public int mode;

		/// <summary>
		/// Set by the first Awake; any later copy destroys its own GameObject.
		/// </summary>
		public static RootManager Instance
		{
			get { return _instance; }
		}
		private static RootManager _instance = null;

		/// <summary>
		/// Filled from the node just before its scene loads and exposed through GetBgmSetting.
		/// </summary>
		public class BgmSetting {
			public bool		bgmStop		= false;
			public string	bgmMain		= "";
			public bool		bgmRestor	= false;
			public float	bgmFadeIn	= 0.5f;
			public float	bgmFadeOut	= 0.5f;
		}
		private BgmSetting _BgmSetting	= new BgmSetting();
		public BgmSetting GetBgmSetting()
		{ return _BgmSetting; }

		// ルートデータを読む
		public RootManagerDatas ReadData( string fn ) {
			RootManagerDatas rt		= null;
			// A missing Resources asset yields null instead of an exception.
			TextAsset sv			= Resources.Load<TextAsset>(fn);
			if( sv != null )
				rt = BinaryLoad.JsonToObject<RootManagerDatas>( sv.text );
			CDebug.Logx(CDEnum.ROOT, "ReadData({0}) = {1}", fn, rt);
			return rt;
		}

		public class RootManagerControl {
			public bool eventSkip;
			public int Result;
			public RootManagerControl() {
				eventSkip = false;
				Result = 0;
			}
		}

		private void Awake()
		{
			// Keeps exactly one manager across scene loads: the first survives through
			// DontDestroyOnLoad and duplicates remove themselves.
			if(_instance != null) {
				Destroy(this.gameObject);
				return;
			}

			_instance = this;
			DontDestroyOnLoad(this.gameObject);
			CDebug.Logx(CDEnum.ROOT, "RootManager.Standby");
		}

		private void Start() { }

		// ===============================================================
		// ノード移動共通化 
		// ===============================================================

		public void RootManagerLog()
		{
			CDebug.Logx(CDEnum.ROOT, "RootManager.GUID = {0}/{1}", _saves.currentNode.guid, _saves.currentNode.file);
		}

		/// <summary>
		/// スタート
		/// </summary>
		/// <param name="sv">ノードデータ</param>
		/// <param name="nod">ノードイベント</param>
		/// <param name="sce">シーンごとのイベント</param>
		/// <param name="nods">Triggerでスタート</param>
		public void StartRootManager( RootManagerDatas sv, EventClassBase nod, EventClassBase sce, HashSet<EventClassBase> nods )
		{
			// Mode 0 runs the start node's init events, then recurses into mode 1 to enter it.
			InitRootManager( sv, nod, sce, nods );
			StartProcess( 0 );
		}

		public void InitRootManager( RootManagerDatas sv, EventClassBase nod, EventClassBase sce, HashSet<EventClassBase> nods )
		{
			// シーンのリスト
			AddNodeType(_sceneTypes);

			// セーブデータ
			_nodeEvent		= nod;
			_sceneEvent		= sce;
			_nodeEvents		= nods;

			_rootManagerDatas = sv;
			// Only the first call adopts nodeSystem and places the position at guid "init" in the
			// start file; later calls keep both.
			if( _nodesystemdatas == null ) {
				_nodesystemdatas = _rootManagerDatas.nodeSystem;
				_saves.nextNode.Reset();
				_saves.currentNode.Set("init", _nodesystemdatas.startNode);
				CDebug.Logx(CDEnum.ROOT, "RootManager.currentNode.GUID = {0} file = {1}", _saves.currentNode.guid, _saves.currentNode.file);
				RootManagerLog();
			}

			// A saved position without a file falls back to the start file, but keeps its guid.
			if( string.IsNullOrEmpty(_saves.currentNode.file) ) {
				_saves.currentNode.file = _nodesystemdatas.startNode;
				CDebug.Logx(CDEnum.ROOT, "RootManager.currentNode.GUID = {0} file = {1}", _saves.currentNode.guid, _saves.currentNode.file);
				RootManagerLog();
			}

			GameDatas.Instance.SaveloadUserCheckAll();
		}

		// シーンのスタックのタイプ
		private void AddNodeType(Dictionary<int, NodeType> nt)
		{
			// Rebuilt on each init by reflecting over DefaultRootClass's own members, with one
			// entry per RootManagerSceneTypeAttribute, keyed by its Index and named after the
			// member; Dictionary.Add throws if an Index repeats or equals 0.
			nt.Clear();
			nt.Add(0,new NodeType("-", "", ""));
			Type t = typeof(DefaultRootClass);
			foreach (MemberInfo mi in t.GetMembers(BindingFlags.DeclaredOnly | BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)) {
				foreach (var v in mi.GetCustomAttributes(typeof(RootManagerSceneTypeAttribute), false)) {
					var obj = (RootManagerSceneTypeAttribute)v;
					nt.Add(obj.Index, new NodeType(obj.Types, mi.Name, obj.Files));
				}
			}
		}

		/// <summary>
		/// Looks only in the loaded node file; an unknown guid yields "".
		/// </summary>
		public string GetGuidToName(string guid) {
			RootManagerDataNode Data = _nodedatas?.FindNodesGuid(guid);
			if(Data != null ) {
				return Data.Name;
			}
			return "";
		}

		public void StartProcess() { StartProcess(1); }
		/// <summary>
		/// The parameterless overload uses mode 1, which enters the current node.
		/// </summary>
		public void StartProcess(int n) {
			if (_task != null)
				StopCoroutine(_task);
			_task = StartCoroutine(StartProcessExec(n));
		}
		public IEnumerator StartProcessExec(int n) {
			var mo = CoreModalControl.Instance;
			// Only mode 2, leaving a node, waits until the CoreModalControl modal reaches End; the
			// other modes run at once in the coroutine.
			if (mo != null && n == 2) {
				yield return new WaitWhile(() => mo.ModalState != CoreModalControl.State.End);
			}
			StartProcessLoop(n);
			_task = null;
		}
		/// <summary>
		/// Stops a pending step so it cannot run after the manager is destroyed.
		/// </summary>
		public void OnDestroy() {
			if (_task != null)
				StopCoroutine(_task);
		}
		/// <summary>
		/// 処理を進める
		/// </summary>
		private void StartProcessLoop(int mode)
		{
			// Handles one step for the current node and often recurses with the next mode, so one
			// call can walk through several nodes; every branch that moves updates prevNode and
			// currentNode before recursing.
			CDebug.Logx(CDEnum.ROOT, "RootManager.StartProcess({0}) = {1}/{2} ({3})", mode, _saves.currentNode.file, GetGuidToName(_saves.currentNode.guid), _saves.currentNode.guid);
			RootManagerLog();

			isStart = true;

			// Reloads only when the file changes; an empty file keeps the previous nodes.
			if (backupFile.IsEmpty() || backupFile != _saves.currentNode.file ) {
				if (!string.IsNullOrEmpty(_saves.currentNode.file)) {
					backupFile = _saves.currentNode.file;
					// ノードのデータを読み込み
					_nodedatas = _rootManagerDatas.GetNodeDataSave(backupFile);
				}
			}

			// 読み込んだノードのデータがない時
			if (_nodedatas == null) {
				Debug.LogError("RootManagerDataNode.file = {0}".Params(_saves.currentNode.file));
				return;
			}

			// ノードデータの読み出し
			RootManagerDataNode nd = _nodedatas.FindNodesGuid(_saves.currentNode.guid);
		
			// ないときは何もしない
			if (nd == null) {
				Debug.LogError("RootManagerDataNode.guid = {0}".Params(_saves.currentNode.guid));
				return;
			}

			// A node of mode type 12 follows its default guid, for up to 99 hops; a chain still on
			// type 12 after that carries on with that node.
			for(int x = 0; x < 99; x++) {
				// ランダムノード
				if (nd != null && nd.nodeModeType == 12) {
					_saves.currentNode.guid = nd.GetDefaultGuid("");
					nd = _nodedatas.FindNodesGuid(_saves.currentNode.guid);
				RootManagerLog();
				} else
				break;
			}



			// A hop to a guid missing from the file leaves nd null and ends the step.
			if (nd == null)
				return;

			CDebug.Logx(CDEnum.ROOT, "RootManager.Start = {0}/{1} ({2})", _saves.currentNode.file, nd.Name, _saves.currentNode.guid);

				// Mode 0 marks the node visited and sets status 1, the name and the scene. A
				// saveTitle of 0 leaves SaveName as it is. Init events go to _nodeEvent only,
				// while nodePreEvent also reaches every object in _nodeEvents.
				if (mode == 0) {
				// イニシャルイベント
				// ノードの状態ステータスを更新する
				SetIsNode();

				_saves.status = 1;
				_saves.NodeName = nd.Name;
				_saves.loadSceneName	= nd.sceneName;
				// ノードのタグを更新する
				if(nd.saveTitle != 0)
					_saves.SaveName	= _nodesystemdatas.saveTitle[nd.saveTitle];

				EventCallsInner( "OnNodeInitEvent", nd, EventClassBase.EventType.Init, false );
				EventCallsNcalc( nd.nodePreEvent, nd, EventClassBase.EventType.Init, true );
				StartProcessLoop( 1 );

			} else
			if (mode == 1) {


				// ここからノードが移動する

				// ＢＧＭを停止
				SoundManager5.Instance.StopSoundAll();

				// ノードの状態ステータスを更新する
				SetIsNode();

				// Mode 1 has already stopped all sounds and marked the node visited; status 3
				// marks the node as being entered.
				_saves.status = 3;
				if(nd.saveTitle != 0)
					_saves.SaveName = _nodesystemdatas.saveTitle[nd.saveTitle];
				// ここ大事
				_saves.NodeName = nd.Name;
				// The default next guid is computed from the previous one; OnEndNode keeps it
				// unless an exit name or overflag overrides it.
				_saves.nextNode.guid	= nd.GetDefaultGuid(_saves.nextNode.guid);
				_saves.nextNode.file	= _saves.currentNode.file;

				CDebug.Logx(CDEnum.ROOT, "RootManager.InNode {0}({1}) --> {2}.{3}", _saves.prevNode.file, _saves.prevNode.guid, _saves.currentNode.file, _saves.currentNode.guid);

				// ノードに入った時のイベントタグを呼ぶ
				int tagEventResult = EventCallsInner( "OnTagEventPre", nd, EventClassBase.EventType.Tag, false );

				// A disabled node leaves through its skipNode exit, and mode 2 still runs its post
				// events; a positive tag result n picks exit n-1 instead.
				if(!nd.nodeEnable) {

					// 有効に出来ない時はスキップする
					_saves.over = nd.outNode[nd.skipNode].name;
					StartProcessLoop(2);

				} else
				if(tagEventResult > 0) {
					// イベントの結果で出口を決める
					_saves.over = nd.outNode[tagEventResult -1].name;
					// Example: a tag result of 2 sets over to outNode[1].name before leaving.
					StartProcessLoop(2);

				} else
				if (nd.nodeModeType == (int)NodeModeTypes.Init) {
					// 初期化ノード
					_sceneEvent.CallEventFunction( "Setinitialize", new System.Object[] { _saves, nd, EventClassBase.EventType.Scene, -1 } );
					// A sceneOption must parse as an int node id, or int.Parse throws; that node
					// in the start file becomes current, and without an option the node is left
					// normally.
					if(!string.IsNullOrEmpty(nd.sceneOption)) {
						string guid = _nodedatas.FindGuid(int.Parse(nd.sceneOption));
						_saves.nextNode.Set( guid, _nodesystemdatas.startNode );
						_saves.prevNode.Set( _saves.currentNode );
						_saves.currentNode.Set( _saves.nextNode );

						StartProcessLoop(1);

					} else {
						StartProcessLoop(2);
					}


				} else
				if (nd.nodeModeType == (int)NodeModeTypes.toEnd) {
					// ノード前処理
					// nodePreEventを確認
					EventCallsInner( "OnNodePreEvent", nd, EventClassBase.EventType.Pre, false );
					EventCallsNcalc( nd.nodePreEvent, nd, EventClassBase.EventType.Pre, true );

					// エンドタイトル
					_saves.nextNode.Set("end", _nodesystemdatas.startNode);
					// Moves to guid "end" in the start file, keeping the old node as prevNode.
					_saves.prevNode.Set(_saves.currentNode);
					_saves.currentNode.Set(_saves.nextNode);
					StartProcessLoop(1);

				} else
				if (nd.nodeModeType == (int)NodeModeTypes.toTitle) {
					// ノード前処理
					// nodePreEventを確認
					EventCallsInner( "OnNodePreEvent", nd, EventClassBase.EventType.Pre, false );
					EventCallsNcalc( nd.nodePreEvent, nd, EventClassBase.EventType.Pre, true );

					// タイトル
					_saves.nextNode.Set("title", _nodesystemdatas.startNode);
					// Same as the end branch, but with guid "title".
					_saves.prevNode.Set(_saves.currentNode);
					_saves.currentNode.Set(_saves.nextNode);
					StartProcessLoop(1);
				} else
				if (nd.nodeModeType == (int)NodeModeTypes.goSub) {		//　サブ・スタートするときはここ
													// サブルーチン
													// + ファイルの指定と最初のノードの指定
													// + 戻る場所の指定
					CDebug.Logx(CDEnum.ROOT, "RootManager.SubNext {0}({1}) --> {2}(0)", _saves.currentNode.file, _saves.currentNode.guid, nd.subFile);
					// Saves the return point under the sub file's name, then enters guid "start"
					// of that file; calling the same file again before it returns overwrites that
					// point.
					EventCallsInner( "OnNodePreEvent", nd, EventClassBase.EventType.Pre, false );
					EventCallsNcalc( nd.nodePreEvent, nd, EventClassBase.EventType.Pre, true );

					// わかれる先を指示して戻り先
					_saves.recallList[nd.subFile] = new RootManagerSaveSet.isNodeData(_saves.currentNode);
					// 移動先を指示
					_saves.currentNode.Set("start",nd.subFile);
					StartProcessLoop(1);


				} else
				if (nd.nodeModeType == (int)NodeModeTypes.subEnd) {		// ☆サブルーチンの最後はここ
					// Restores and removes the saved caller, then mode 2 leaves the caller; its
					// goSub branch there resets nextNode to the caller's default exit. Without a
					// saved point, the sub-end node itself is left.
					if(string.IsNullOrEmpty(_saves.currentNode.file))
						return;
					if(_saves.recallList.ContainsKey(_saves.currentNode.file)) {
						var data	= _saves.recallList[_saves.currentNode.file];
						CDebug.Logx(CDEnum.ROOT, "RootManager.SubRetrun {0}({1}) --> {2}({3})", _saves.currentNode.file, _saves.currentNode.guid, data.file, data.guid);
						_saves.recallList.Remove(_saves.currentNode.file);
						_saves.currentNode.Set(data);
					}
					StartProcessLoop(2);

				} else {
					// Set when the node will not load a scene here and should be left instead.
					bool isChanged	= false;

					// 飛ばさないときは、バックグラウンド種別。
					if (_sceneTypes.ContainsKey(nd.sceneType)) {
						_saves.loadSceneName = _sceneTypes[nd.sceneType].Files;
					}

					// nodeSceneは常に実行　SCENE_PRE
					_sceneEvent.CallEventFunction( "OnNodePreEvent", new System.Object[] { _saves, nd, EventClassBase.EventType.Scene, -1 } );

					// ノード前処理(OnNodePreEventなどで書く)
					// nodePreEventを確認
					int e	= -1;
					int e2	= -1;
					// e keeps the last result that is not -1, so nodePreEvent wins over
					// OnNodePreEvent. Example: OnNodePreEvent returns 2 and nodePreEvent returns
					// -1, so e is 2 and the node is left in mode 2.
					e2 = EventCallsInner( "OnNodePreEvent", nd, EventClassBase.EventType.Pre, false );
					e = (e2 != -1) ? e2 : e;
					e2 = EventCallsNcalc( nd.nodePreEvent, nd, EventClassBase.EventType.Pre, true );
					e = (e2 != -1) ? e2 : e;

						//	１．ここで終了
						//	２．出口へ移動
						//	３．ノードを再移動
						if (e == 1) {
							isChanged = true;
							return;
						} else if (e == 2) {
							StartProcessLoop(2);
						} else if (e == 3) {
							isChanged = true;
							StartProcessLoop(1);
							return;
						} else {
						// 通常スタート

							if (_sceneTypes.ContainsKey(nd.sceneType)) {
								// The type's scene file is used, or "" when sceneType is not in
								// the table.
								_saves.loadSceneName = _sceneTypes[nd.sceneType].Files;
							} else {
								_saves.loadSceneName = "";
							}
							// ここでシーンを強制する
							if (!string.IsNullOrEmpty(nd.sceneName) && nd.sceneName != "-") {
								// A sceneName other than empty or "-" overrides the type's file.
								_saves.loadSceneName = nd.sceneName;
							}
							CDebug.Logx(CDEnum.ROOT, "RootManager.loadSceneName = [{0}]", _saves.loadSceneName);

							// ロードシーンが指定されていない時は移動しない
							if (string.IsNullOrEmpty(_saves.loadSceneName)) {
								isChanged = true;
							} else {
								// ノードに入った時のシーンイベントを呼ぶ
								if (_sceneTypes.ContainsKey(nd.sceneType) && !string.IsNullOrEmpty(_sceneTypes[nd.sceneType].Events)) {
									// A result n > 0 picks exit n-1 instead of loading; for
									// example, 1 selects outNode[0]. Null or values of 0 and below
									// go on to load.
									System.Object sceneEventResult = _sceneEvent.CallEventFunction( _sceneTypes[nd.sceneType].Events, new System.Object[] { _saves, nd, EventClassBase.EventType.Scene, -1 } );
									// eventResult は -1 0...
									if (sceneEventResult != null && (int)sceneEventResult > 0) {
										int revent = ((int)sceneEventResult) -1;
										isChanged = true;
										_saves.over = nd.outNode[revent].name;
									}
								}
							}

							if (!isChanged) {
								// ロードシーンが指定されていない時はここで抜ける
								if (string.IsNullOrEmpty(_saves.loadSceneName)) {
									return;
								}

								// MainBgm gets the musicaudio/ prefix only when it contains no
								// slash.
								_BgmSetting.bgmStop		= nd.stopBgm;
								_BgmSetting.bgmMain		= addPath(nd.MainBgm, "musicaudio/");
								_BgmSetting.bgmRestor	= nd.restorBgm;
								_BgmSetting.bgmFadeIn	= nd.fadeInBgm;
								_BgmSetting.bgmFadeOut	= nd.fadeOutBgm;

								// シーン読み込み
								FirstLoadScene( _saves.loadSceneName );

							}
						}

						// A node that does not load is left only if it has exits; otherwise the
						// flow stops on it.
						if (isChanged) {
							// ノード後処理へ移動
							if (0 < nd.outNode.Count) {
								StartProcessLoop(2);
							} else {
								return;
							}
						}

				}

			} else if (mode == 2) {
					// ノード終了
					// ここから出口へ移動

					// SubNextでコールしていたら、先頭を0にして置く
					if (nd.nodeModeType == (int)NodeModeTypes.goSub) {
						// A goSub node reached again after its sub returns leaves through its
						// default exit in its own file.
						_saves.nextNode.guid	= nd.GetDefaultGuid("");
						_saves.nextNode.file	= _saves.currentNode.file;
					}

					// 1 means the position moved and the next node is entered; -1 means there were
					// no exits, which ends the chain.
					int res = OnEndNode(nd, true);

					if( res >= 0 )
						StartProcessLoop( res );

			} else if (mode == 99) {
					// ノードスタート
					_saves.status	= 1;
					// Debug jump: runs nodePreEvent as End, sets the guid from node id
					// _saves.debug, resets debug to -1 and enters that node.
					_saves.NodeName = nd.Name;
					_saves.loadSceneName = nd.sceneName;
					_saves.SaveName = _nodesystemdatas.saveTitle[nd.saveTitle];
					EventCallsNcalc( nd.nodePreEvent, nd, EventClassBase.EventType.End, true );

					_saves.currentNode.guid = _nodedatas.FindGuid(_saves.debug);
					_saves.debug = -1;
					StartProcessLoop( 1 );
				}
			}


		/// <summary>
		/// シーン読み込み
		/// </summary>
		/// <param name="s">シーン名</param>
		private void FirstLoadScene( string s )
		{
			// tweenを殺しておく
			DOTween.KillAll();
			// All DOTween tweens are killed before the Single-mode load replaces the scene.
			CDebug.Logx(CDEnum.ROOT, "RootManager.SceneManager.LoadScene = {0}", _saves.loadSceneName);

			CDebug.Logx(CDEnum.ROOT, "RootManager.FirstLoadScene = {0}/{1} ({2})", _saves.currentNode.file, GetGuidToName(_saves.currentNode.guid), _saves.currentNode.guid);
			// 読み込み開始
			StartCoroutine(DelayLoadScene(s));
		}

		private IEnumerator DelayLoadScene(string s)
		{
			// Loads after the current frame finishes; Single mode unloads other scenes, while this
			// object survives.
			yield return new WaitForEndOfFrame();
			SceneManager.LoadScene( s, LoadSceneMode.Single );
		}

		/// <summary>
		/// Asynchronous load of _saves.loadSceneName, logging once it completes.
		/// </summary>
		private IEnumerator LoadScene(string s) {
			//ロード
			yield return SceneManager.LoadSceneAsync( _saves.loadSceneName, LoadSceneMode.Single );
			CDebug.Logx(CDEnum.ROOT, "RootManager.SceneManager.LoadSceneAsync = {0}", _saves.loadSceneName);
		}

		/// <summary>
		/// Leaving a node: status 5, then, when ev is true, the tag post hook, nodePostEvent and
		/// OnNodePostEvent run in that order.
		/// </summary>
		private int OnEndNode( RootManagerDataNode nd, bool ev ) {
			if (0 < nd.outNode.Count) {
				_saves.status = 5;
				CDebug.Logx(CDEnum.ROOT, "RootManager.OnEndNode {0} = {1}", nd.flagType, _saves.over);
				// ノードを飛ばす場合はイベントを飛ばす
				if (ev) {
					EventCallsInner( "OnTagEventPost", nd, EventClassBase.EventType.Tag, false );
					EventCallsNcalc( nd.nodePostEvent, nd, EventClassBase.EventType.Post, true );
					EventCallsInner( "OnNodePostEvent", nd, EventClassBase.EventType.Post, false );
				}

					CDebug.Logx(CDEnum.ROOT, "RootManager.OnEndNode {0} = {1}", nd.flagType, _saves.over);

				// A positive flagType reads overflag[flagType-1] instead of over; for example,
				// flagType 2 uses overflag[1]. A non-empty name is resolved among this node's
				// exits.
				if (0 < nd.flagType) {
					if(!string.IsNullOrEmpty(_saves.overflag[ nd.flagType -1 ])) {
							_saves.nextNode.guid = nd.GetNodeGuid( _saves.overflag[ nd.flagType -1 ] );
					}
				} else {
					if(!string.IsNullOrEmpty(_saves.over)) {
							_saves.nextNode.guid = nd.GetNodeGuid( _saves.over );
					}
				}
				// over survives only when overthrow is set, so the same name can pick the next
				// node's exit.
				if( nd.overthrow == false )
						_saves.over = "";

							CDebug.Logx(CDEnum.ROOT, "RootManager.Next {0}/{1} -> {2}/{3} ({4})", _saves.currentNode.file, nd.Name, _saves.nextNode.file, GetGuidToName(_saves.nextNode.guid), _saves.nextNode.guid);
					// Shifts the position: current becomes previous and next becomes current.
					_saves.prevNode.Set( _saves.currentNode );
					_saves.currentNode.Set( _saves.nextNode );
					RootManagerLog();

				GameDatas.isLoaded = false;

				return 1;
			}
				// A node with no exits sets status 6 and stops the flow.
				_saves.status = 6;
			return -1;
		}


		/// <summary>
		/// イベントコールまとめて
		/// </summary>
		private int EventCallsInner( string sv, RootManagerDataNode nd, EventClassBase.EventType tp, bool sb ) {
			// Calls _nodeEvent and, when sb is true, each object in _nodeEvents, passing the
			// running result as the fourth argument. Each non-null return is cast to int and
			// replaces it, so the last responder wins and -1 means no answer.
			int eventResult = -1;
			System.Object res		= _nodeEvent.CallEventFunction( sv, new System.Object[] { _saves, nd, tp, eventResult } );
			eventResult = (res != null) ? (int)res : eventResult;
			if(sb)
			foreach(EventClassBase s in _nodeEvents) {
				res		= s.CallEventFunction( sv, new System.Object[] { _saves, nd, tp, eventResult } );
				eventResult = (res != null) ? (int)res : eventResult;
			}
			return eventResult;
		}

		/// <summary>
		/// For each option containing '@', calls the function named by the text before the first
		/// '@' (for example, "Foo@x" calls Foo), chaining results as in EventCallsInner.
		/// </summary>
		private int EventCalls(RootManagerDataNode nd, EventClassBase.EventType tp, bool sb ) {
			int eventResult = -1;
			foreach(string d in nd.options) {
				if(d.IndexOf('@') != -1) {
					string[] a = d.Split('@');

					System.Object ep		= _nodeEvent.CallEventFunction(a[0], new System.Object[] { _saves, nd, tp, eventResult } );
					eventResult = (ep != null) ? (int)ep : eventResult;
					if(sb)
					foreach(EventClassBase s in _nodeEvents) {
						System.Object ep2		= s.CallEventFunction(a[0], new System.Object[] { _saves, nd, tp, eventResult } );
						eventResult = (ep2 != null) ? (int)ep2 : eventResult;
					}
				}
			}
			return eventResult;
		}

		/// <summary>
		/// イベントコールまとめてN-Calc
		/// </summary>
		private int EventCallsNcalc(string ev, RootManagerDataNode nd, EventClassBase.EventType tp, bool sb )
		{
			// ev is a ';'-separated list. Trailing semicolons are trimmed, and empty entries or
			// entries containing '#' are skipped; for example, "A;#B;C;" runs A, then C. Results
			// chain as in EventCallsInner.
			int eventResult = -1;

			if( ev.IsEmpty() )							return eventResult;

			ev = ev.TrimEnd(';');

			if( ev.IsEmpty() )							return eventResult;

			string[] elist = ev.Split(';');

			foreach( string sv in elist ) {
				if( sv.IsEmpty())						continue;
				if( sv.IndexOf('#') != -1)				continue;

				System.Object ep = _nodeEvent.CallFunction( sv, new System.Object[] { _saves, nd, tp, eventResult } );
				eventResult = (ep != null) ? (int)ep : eventResult;
				if(sb) {
					foreach(EventClassBase s in _nodeEvents) {
						System.Object ep2	= s.CallFunction( sv, new System.Object[] { _saves, nd, tp, eventResult } );
						eventResult = (ep2 != null) ? (int)ep2 : eventResult;
					}
				}
			}

			return eventResult;
		}

		/// <summary>
		/// biginLoadscene end 
		/// </summary>
		/// <returns></returns>
		private IEnumerator loadStart()
		{
			//ロード完了した際にシーンをアクティブにしない設定
			AsyncOperation async = SceneManager.LoadSceneAsync( _saves.loadSceneName );
				// With activation off, progress stops at 0.9; after that, one real-time second
				// passes before activation is allowed.
				async.allowSceneActivation = false;
			// ロード完了にはならないロード中扱いのままとなる。
			while (async.progress < 0.9f) { yield return new WaitForEndOfFrame(); }
			yield return new WaitForSecondsRealtime(1);
				async.allowSceneActivation = true;
			yield return null;
		}

		/// <summary>
		/// Empty input gives "". Example: ("theme","musicaudio/") gives "musicaudio/theme", while
		/// "bgm/theme" stays as is.
		/// </summary>
		private string addPath(string dat, string pt)
		{
			string res = "";
			if (!string.IsNullOrEmpty( dat )) {
					res = dat;
					if (!res.Contains("/"))
						res = pt + res;
				}
			return res;
		}
			// 現在のノードの状態を更新。
			public void SetIsNode() {
				// Adds the current file and guid pair to isNodes once; a pair that matches both
				// fields is not added again.
				_saves.addInit();

				RootManagerSaveSet.isNodeData fd = _saves.isNodes.Find( (RootManagerSaveSet.isNodeData a) => {
					return (a.file == _saves.currentNode.file && a.guid == _saves.currentNode.guid)
						;
				} );
				if (fd != null) return;

				_saves.isNodes.Add( new RootManagerSaveSet.isNodeData( _saves.currentNode ) );
			}

		//	===============================================================
		// ノード操作共通化
		//	===============================================================

		/// <summary>
		/// IDからGUIDを取得
		/// </summary>
		/// <param name="s">ノードID</param>
		public static string GetIdToGuid(int s) {
			// Looks only in the loaded node file; Instance must exist.
			return Instance.nodedatas.FindGuid(s);
		}

		/// <summary>
		/// 名前からGUIDを取得
		/// </summary>
		/// <param name="s">ノード名</param>
		public static string GetNameToGuid(string s) {
			return Instance.nodedatas.FindGuid(s);
		}

		public RootManagerDataNode GetCurrentNode() {
			return _nodedatas.FindNodesGuid( _saves.currentNode.guid );
		}


		public bool IsOutNode(string s) {
			RootManagerDataNode nd = GetCurrentNode();
			CDebug.Logx(CDEnum.ROOT, "RootManager.IsOutNode({0}) = {1}", s, nd.IsOutNode(s));
			return nd.IsOutNode(s);
		}


		/// <summary>
		/// 最初のノードから移動する
		/// </summary>
		public static void startRootNode() {
			Instance.StartProcess(1);
		}

		// ===============================================================
		// ノードのイベントコールから呼ばれる関数
		// ===============================================================
		private void _GoNode() {
			// Leaves the current node with whatever over already holds, after any modal closes.
			CDebug.Logx(CDEnum.ROOT, "RootManager._GoNode");
			StartProcess(2);
		}
			/// <summary>
			/// These static wrappers do nothing when no manager exists.
			/// </summary>
			public static void GoNode() {
				if ( Instance != null ) {
					Instance._GoNode();
				}
			}
		private void _GoNode(string s) {
			CDebug.Logx(CDEnum.ROOT, "RootManager._GoNode = {0}", s);
			// The name set here is resolved among the current node's exits in OnEndNode.
			_saves.over = s;
			StartProcess(2);
		}
			public static void GoNode(string s) {
				if ( Instance != null ) {
					Instance._GoNode(s);
				}
			}

		private void _SetOverflag(int n, string s) {
			// Slot n is read by nodes whose flagType is n+1.
			_saves.overflag[n] = s;
		}
			public static void SetOverflag(int n, string s) {
				if ( Instance != null ) {
					Instance._SetOverflag(n, s);
				}
			}

		private void _SetOver(string s) {
			_saves.over = s;
		}
			public static void SetOver(string s) {
				if ( Instance != null ) {
					Instance._SetOver(s);
				}
			}

		/// <summary>
		/// Resolves a node id within the current file, then continues with the string overload.
		/// </summary>
		private void _GoNextNode(int n) { GoNextNode(nodesystemdatas.FindGuid(n, _saves.currentNode.file)); }
		public static void GoNextNode(int n) {
			if ( Instance != null ) {
				Instance._GoNextNode(n);
			}
		}

		private void _GoNextNode(string n) {
			GameDataSaveSet.SaveSet savesDisk	= GameDataSaveSet.Instance;
			RootManagerSaveSet saves	= savesDisk.rootManagerSaveSet;


			// Clearing over keeps this guid in OnEndNode, unless the node's flagType reads a
			// non-empty overflag.
			_saves.nextNode.guid = n;
			_saves.over = "";
			StartProcess(2);
		}
			public static void GoNextNode(string n) {
				if ( Instance != null ) {
					Instance._GoNextNode(n);
				}
			}

		// ===============================================================
		// ノードを移動する
		// ===============================================================
		public string GetFileGuid(int n,string s) {
			return nodesystemdatas.FindGuid(n, s);
		}
		public string GetFileGuid(string n,string s) {
			return nodesystemdatas.FindGuid(n, s);
		}

		private void _GoToNode(int n,string s) {
			GoToNodeGuid( GetFileGuid(n,s) , s );
		}
			public static void GoToNode(int n,string s) {
				if ( Instance != null ) {
					Instance._GoToNode(n, s);
				}
			}

		private void _GoToNode(string n,string s) {
			GoToNodeGuid( GetFileGuid(n, s), s );
		}
			public static void GoToNode(string n,string s) {
				if ( Instance != null ) {
					Instance._GoToNode(n, s);
				}
			}

		// どっちに飛ぶか
		public void GoToNodeGuid(string n,string s) {

			// An empty file or guid leaves that part of the position unchanged; the node is
			// entered in mode 1 without the current node's post events.
			if(!string.IsNullOrEmpty(s))
			{
				_saves.currentNode.file = s;
			}

			if(!string.IsNullOrEmpty(n))
			{
			_saves.currentNode.guid = n;
			}
			_saves.over = "";
			Instance.StartProcess(1);
		}

		/// <summary>
		/// Only moves the position and does not start processing; the id is resolved in the nodes
		/// currently in _nodedatas. The returned 3 matches the pre-event result that re-enters the
		/// current node.
		/// </summary>
		public int SetToRootNode(int n, string s) {
			if(!string.IsNullOrEmpty(s))
			{
				_saves.currentNode.file = s;
			}
			if (n > -1) {
				_saves.currentNode.guid = Instance.nodedatas.FindGuid(n);
			} 
			_saves.over = "";
			RootManagerLog();
			return 3;
		}

		// ノードを移動する
		private void _NextRootNode(string s) {
			// Only names the exit; the move happens at the next mode-2 step.
			_saves.over = s;
		}
			public static void NextRootNode(string s) {
				if ( Instance != null ) {
					Instance._NextRootNode(s);
				}
			}

		private void _GoToTitle() {
			// Enters guid "title" in the node system's root file.
			GoToNodeGuid("title", Instance._nodesystemdatas.rootFile);
		}
			public static void GoToTitle() {
				if ( Instance != null ) {
					Instance._GoToTitle();
				}
			}
	}
}
