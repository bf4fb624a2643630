/*
 * Plays a scripted adventure scene as a Unity coroutine. It loads a scenario file from an asset
 * bundle into cutdata, then takes its cuts in index order. For each cut it applies the background,
 * characters, camera, effects, sound and text, then waits for a click, the auto timer, a choice or
 * skip before moving on. UpdateMainLoop is the only dispatcher; input handlers such as OnNext,
 * OnCutNext and onSelected only change _mainLoopStatus or controlData, and the dispatcher acts on
 * that on its next pass. Progress lives in controlData (filename, indexNum, pending jump label and
 * file, call stack), so jumps and returns are made by editing those fields and letting CutsNext
 * read them again.
 */
using System.Collections;
using System.Collections.Generic;

using System.IO;
using UnityEngine;
using UnityEngine.UI;

using DG.Tweening;
using TMPro;

namespace CoreSystem.AdvSystem
{
	/// <summary>
	/// アドベンチャーモードのゲームのデータ管理クラス。
	/// </summary>
	public class AdventureDataModel : CoreMonoBehaviour
	{
		/// <summary>
		/// States read by UpdateMainLoop. start loads the file, cut runs CutsNext, next stops
		/// tweens and advances, standby waits for input or the auto timer, and end leaves the loop.
		/// execute and pre have no case, so the loop only yields each frame while in them.
		/// </summary>
		public enum MainLoopStatus
		{
			start,
			cut,
			next,
			execute,
			end,
			standby,
			pre,
		}

		/// <summary>
		/// Returns null when no save set exists; the rest of the class dereferences controlData
		/// directly, so it needs GameDataSaveSet.Instance to be present.
		/// </summary>
		public AdvDataControlUser controlData
		{
			get
			{
				if(GameDataSaveSet.Instance==null)return null;
				return GameDataSaveSet.Instance.advDataControlUser;
			}
		}

		/// <summary>
		/// Both getters read through the static save holders on every access instead of caching, so
		/// they follow whichever save object is current.
		/// </summary>
		public AdvDataControlSystem systemData { get { return SystemDataSet.Save.advDataControl; } }

		public AdvOptionDataSet options { get{return OptionSaveSet.Save.advOption; } }

		[SetComponentAttribute("./FaceCamera")]
		public FaceCameraHandler FaceCamera;
		/// <summary>
		/// These handlers are forwarded from _advDataControl, so they work only once that
		/// serialized reference is assigned.
		/// </summary>
		public BackStageHandler BackStage { get { return _advDataControl.BackStage; } }
		public CharsStageHandler CharsStage { get { return _advDataControl.CharsStage; } }
		public MainCameraHandler MainCamera { get { return _advDataControl.MainCamera; } }
		public AdventureUiControl UiBase { get { return _advDataControl.UiBase; } }
		/// <summary>
		/// Rebuilt by GetAdvEvenUsertList. Every event name is sent to each entry in list order.
		/// </summary>
		private List<AdvEventUserBase> _advEventUsers = new List<AdvEventUserBase>();
		/// <summary>
		/// Overlay used for cut transitions. snapScreen2 copies the back image into its render
		/// texture, and execTransScene then wipes it away through the material's _Range value.
		/// </summary>
		[SerializeField]
		[SetComponentAttribute("./AdvMain/Stage/FrontRawImage")]
		private MaterialHandler _fontRawTexture = null;
		[SerializeField]
		[SetComponentAttribute("./AdvMain/Stage/BackRawImage")]
		private RawImage _backRawTexture = null;

		/// <summary>
		/// Fade layer. InitProcess sets it by mode, and initFixImageScene and execFixImageScene
		/// animate its _Range value.
		/// </summary>
		[SerializeField]
		[SetComponentAttribute("./AdvMain/Stage/FadeRawImage")]
		private MaterialHandler _FixImage = null;

		public bool editmode = false;

		//要求保有参数类
		[System.NonSerialized]
		public ViewControlData stage = null;

		/// <summary>
		/// Replaced only when ScenarioLoad finds the asset. If loading fails, the previous file's
		/// cuts stay in place.
		/// </summary>
		[System.NonSerialized]
		public ViewControlRoot cutdata = null;

		/// <summary>
		/// True while execViewTxt or execViewSelector fill the window; execSceneView skips
		/// execViewTxt while it is set.
		/// </summary>
		public bool isTextView = false;

		/// <summary>
		/// Holds only the enabled choices of the current cut, in order. onSelected indexes it by
		/// on-screen position, not by choice id.
		/// </summary>
		[System.NonSerialized]
		public List<ViewSelectData> enableSelectors = null;

		/// <summary>
		/// Last non-empty fileTag seen. It is kept across cuts with no tag, so sceneSkipCheck
		/// always gets the most recent tag.
		/// </summary>
		private string _tagBuff = "";

		/// <summary>
		/// When true, a cut with no text does not advance by itself. The loop stays in execute
		/// until OnCutNext or another caller changes the status.
		/// </summary>
		public static bool stepMode = false;

		private AdvEventUserBase _advEventUser = null;

		/// <summary>
		/// Deadline on the realtimeSinceStartup clock for auto mode, or 0 after a reset. While
		/// _autoModeIsVoice is true, standby waits for the voice to finish before checking this
		/// deadline.
		/// </summary>
		private float _autoModeExecTime = 0;
		public bool _autoModeIsVoice = false;

		[SerializeField]
		[SetComponentAttribute("./AdvMain")]
		private AdventureDataControl _advDataControl = null;

		public bool TextReadMode=false;

		/// <summary>
		/// Return value of SetReadLog for the cut just visited. It drives TestSkipMode and the
		/// read-text colour.
		/// </summary>
		private bool _logSetter = false;
		[SerializeField]
		private bool _jumpStop = false;
		/// <summary>
		/// IsSkipMode and IsAutoMode are recomputed for every cut in CutsNext from the lock flags
		/// in controlData, so setting them directly lasts only until the next cut.
		/// </summary>
		public bool IsSkipMode = false;
		public bool IsAutoMode = false;
		public bool IsJumpMode = false;
		public bool IsJumpingMode = false;

		/// <summary>
		/// When set, CutsStart mounts every character file listed by xmlbase instead of only the
		/// ones named in cutdata.assets.
		/// </summary>
		[SerializeField]
		private bool _AllPreLoad = false;

		CoreSystem.AdvSystem.Events.AdvEvents _AdvEvents;

		public MainLoopStatus LoopStatus { get { return _mainLoopStatus; } }
		/// <summary>
		/// Starts at end so nothing is dispatched before OnStartAvg sets start.
		/// </summary>
		private MainLoopStatus _mainLoopStatus = MainLoopStatus.end;

		/// <summary>
		/// Creates the dispatcher used by CutsStart for file load events, and clears the mode flags
		/// before any loop runs.
		/// </summary>
		private void Awake()
		{
			_AdvEvents = new CoreSystem.AdvSystem.Events.AdvEvents();
			//初期化処理呼び出し
			IsSkipMode = false;
			IsAutoMode = false;
			IsJumpMode = false;
			CDebug.Logx(CDEnum.ADV, "AdventureDataModel.Awake");
		}
		/// <summary>
		/// Needs controlData to be non-null here; it releases the save lock only if the save data
		/// reports it is loaded.
		/// </summary>
		private void Start()
		{
			//開始時、セーブデータ参照開放
			if(controlData.isLoaded)controlData.SetLockRelease();
			CDebug.Logx(CDEnum.ADV, "AdventureDataModel.Start");
		}

		private void Update()
		{
		}

		/// <summary>
		/// Stops the main loop so it cannot touch stage objects after destruction.
		/// </summary>
		public void OnDestroy()
		{
			if (_task != null) StopCoroutine(_task);
		}

		/// <summary>
		/// In every mode except simple, the fade layer starts opaque black over the stage. In
		/// simple mode it is clear and disabled.
		/// </summary>
		public void InitProcess()
		{
			if(controlData.advMode!=AdvMode.simple)
			{
				_FixImage.image.color = Color.black;
				_FixImage.targetEnabled = true;
			}
			else
			{
				_FixImage.image.color = Color.clear;
				_FixImage.targetEnabled = false;
			}
		}

		/// <summary>
		/// Any loop still running is stopped first, so only one coroutine ever drives
		/// _mainLoopStatus.
		/// </summary>
		public void OnStartAvg()
		{
			CDebug.Logx(CDEnum.ADV, "AdventureDataModel.OnStartAvg.jumplabel = " + controlData.jumplabel);
			GetAdvEvenUsertList();
			for (int i = 0; i < _advEventUsers.Count; i++)
			{
				CDebug.Logx(CDEnum.ADV, "AdventureDataModel.OnStartAvg._advEventUsers(" + i + ") = " + _advEventUsers[i].GetType().Name);
			}

			_mainLoopStatus = MainLoopStatus.start;

			if(_task!=null)StopCoroutine(_task);
			_task = StartCoroutine(UpdateMainLoop());
		}

		/// <summary>
		/// Clear runs first so a restart does not add users twice. The base instance always comes
		/// first, and the static call then appends further users.
		/// </summary>
		public void GetAdvEvenUsertList()
		{

			_advEventUsers.Clear();
			_advEventUsers.Add(new AdvEventUserBase());

			AdvEventUserBase.GetAdvEvenUsertList(_advEventUsers);

		}

		//----------

		private Coroutine _task;

		public bool CutStandby = false;

		/// <summary>
		/// Runs one state per frame. Each case sets execute before yielding into a long step, so
		/// that step is not started again; the step or a later input handler sets the next state.
		/// After end, RestorModalGoNode reads stage, so at least one cut must have been drawn.
		/// </summary>
		private IEnumerator UpdateMainLoop()
		{
			while (_mainLoopStatus!=MainLoopStatus.end)
			{
				switch (_mainLoopStatus)
				{
					case MainLoopStatus.start:
						CoreModalControl.Instance.SetLock(false);
						_mainLoopStatus = MainLoopStatus.execute;
						if(controlData.RecollectionMode==false)
						{
							// && binds tighter than ||. For example, sceneSkipS 0, sceneSkipH 1
							// and sceneJump true gives true. The earlier lock value is also kept
							// if it was already true.
							controlData.LockJumpButton = ((options.sceneSkipS > 0) || (options.sceneSkipH > 0)) && options.sceneJump || controlData.LockJumpButton;
						}
						else
						{
							controlData.LockJumpButton = false;
						}
						IsJumpMode = controlData.LockJumpButton;
						// If RootManager.isStart is false, jump mode is cleared whatever the
						// options say.
						if (CoreSystem.RootManager.RootManager.isStart)
						{
							IsJumpMode = controlData.LockJumpButton;
						}
						else
						{
							controlData.LockJumpButton = false;
							IsJumpMode = false;
						}
						// CutsStart loads the file named in controlData.filename, then cut hands
						// over to CutsNext on the next frame.
						yield return CutsStart();
						CutStandby = true;
						_mainLoopStatus = MainLoopStatus.cut;
						break;
					case MainLoopStatus.cut:
						CoreModalControl.Instance.SetLock(false);
						// While the jump button lock stays on, jump mode is restored before each
						// cut, even after other code has cleared the flag.
						if (IsJumpMode == false && controlData.LockJumpButton == true) IsJumpMode = true;
						_mainLoopStatus = MainLoopStatus.execute;
						// CutsNext sets the following state itself, or leaves it to execSceneView.
						yield return CutsNext();
						break;
					case MainLoopStatus.next:
						_mainLoopStatus = MainLoopStatus.execute;
						GoNext();
						break;
					case MainLoopStatus.standby:
						// Only auto mode waiting on a click advances from here; manual play waits
						// for OnNext. Bar example: deadline 10.0, now 8.5 and autoModeTime 3 give
						// 1 - 1.5/3 = 0.5.
						if (controlData.stageStatus==AdvStageStatus.clickWaits && IsAutoMode)
						{
							if (_autoModeIsVoice)
							{
								if (!CoreSystem.SoundManager.SoundManager5.Instance.IsVoicePlay()) _autoModeIsVoice = false;
							}
							else
							{
								UiBase.autoBarFillAmount = 1f - (_autoModeExecTime - Time.realtimeSinceStartup) / options.autoModeTime;
								if (Time.realtimeSinceStartup >= _autoModeExecTime)
								{
									OnResetAutoMode();
									_mainLoopStatus = MainLoopStatus.next;
								}
							}

						}
						break;
				}
				yield return null;
			}
			CoreModalControl.Instance.RestorModalGoNode(stage.jumpOtption);
		}

		void GoNext()
		{
			// With move actions off it calls stopTweenNext on every background sprite, character
			// sprite and the camera; with them on it calls stopTween. OnCutsEnd then advances the
			// index in either case.
			if(options.MoveActionEnable==false)
			{
				for (int i = 0; i < BackStage.bgSprites.Length; i++)
				{
					BackStage.bgSprites[i].stopTweenNext();
				}
				for (int i = 0; i < CharsStage.Sprites.Length; i++)
				{
					CharsStage.Sprites[i].stopTweenNext();
				}
				MainCamera.moveControl.stopTweenNext();
			}
			else
			{
				for (int i = 0; i < BackStage.bgSprites.Length; i++)
				{
					BackStage.bgSprites[i].stopTween();
				}
				for (int i = 0; i < CharsStage.Sprites.Length; i++)
				{
					CharsStage.Sprites[i].stopTween();
				}
				MainCamera.moveControl.stopTween();



			}
			OnCutsEnd();
		}

		/// <summary>
		/// Does not check bounds; CutsNext detects when indexNum reaches the cut count and ends or
		/// returns.
		/// </summary>
		public void OnCutsEnd()
		{
			controlData.indexNum++;
			_mainLoopStatus = MainLoopStatus.cut;
		}

		//scenario[Path/Json]ファイルをJsonByGameSave(data)に読み込み

		public IEnumerator ScenarioLoad(string fn)
		{

			// A language suffix is added only when the name has no underscore and the stored
			// language is neither empty nor "jp". For example, "ch01" with "en" loads
			// "scenario/ch01_en", while "ch01_en" stays as it is.
			if (PlayerPrefs.HasKey("CoreSystem_LanguageMode"))
			{
				string l = PlayerPrefs.GetString("CoreSystem_LanguageMode");

				if (fn.IndexOf("_") == -1)
				{
					if (l != null && l != "" && l != "jp")
					{
						fn = string.Format("{0}_{1}", fn, l);
					}

				}
			}

			string f = "scenario/" + fn;

			yield return AssetLoad.AssetBundleMount(f);

			// If the asset is missing, cutdata keeps its old value, and CutsStart's null check
			// only catches the very first load.
			TextAsset d = AssetLoad.LoadToUnMount<TextAsset>(f);
			if (d != null)
			{

				cutdata = BinaryLoad.JsonToObject<ViewControlRoot>(d.text);

			}
		}

		private IEnumerator CutsStart()
		{
			// All voice, ambience and sound are stopped before a new file so nothing carries over
			// from the previous one.
			CDebug.Logx(CDEnum.ADV, "AdventureDataModel.CutsStart");
			CoreSystem.SoundManager.SoundManager5.Instance.StopVoice();
			CoreSystem.SoundManager.SoundManager5.Instance.StopAtoms();
			CoreSystem.SoundManager.SoundManager5.Instance.StopSound();

			if (options.skipModeScene && IsSkipMode) OnSkipFalse(false);

			// With the label "scene", no file is loaded and the current cutdata is used as it is.
			if (controlData.jumplabel != "scene")
			{
				CDebug.Logx(CDEnum.ADV, "AdventureDataModel.ScenarioLoad = " + controlData.filename);
				yield return ScenarioLoad(controlData.filename);

				//ロードシナリオが存在していたら
				if (cutdata != null)
				{
					CDebug.Logx(CDEnum.ADV, "AdventureDataModel.StartIndex = " + controlData.indexNum);
					// Clamps a saved index that lies past the end. With index 15 and 10 cuts,
					// playback resumes at cut 9.
					controlData.indexMax = cutdata.Count;

					if (controlData.indexNum >= controlData.indexMax)
					{
						controlData.indexNum = controlData.indexMax - 1;
					}

					//ファイルロード時のイベントハンドル追加のイベント

					_AdvEvents.OnLoadEvent(this);

					if (string.IsNullOrEmpty(cutdata.fileEvent) == false)
					{
						CDebug.Logx(CDEnum.ADV, "AdventureDataModel.OnLoadEvent = " + cutdata.fileEvent);
						// "a;b;" trims to "a;b" and splits into "a" and "b". Each name is sent to
						// every user with Load type and select value -1.
						string[] evf = cutdata.fileEvent.TrimEnd(';').Split(';');
						for (int i = 0; i < evf.Length; i++)
						{
							foreach (AdvEventUserBase item in _advEventUsers)
							{
								item.CallFunction(evf[i], new object[] { cutdata,null, -1, EventClassBase.EventType.Load });
							}
						}
					}

					//使用するテクスチャを事前にロード

					if (_AllPreLoad)
					{
						List<string> cl = controlData.xmlbase.GetAllCharFile();
						for (int i = 0; i < cl.Count; i++)
						{
							yield return AssetLoad.AssetBundleMount(cl[i]);
						}
					}
					else
					{
						// Only asset entries that contain "char" are used, and only the part
						// before '@' is kept. "c1@face" and "c1@body" mount "c1" once.
						List<string> cl = new List<string>();
						for (int i = 0; i < cutdata.assets.Count; i++)
						{
							if(cutdata.assets[i].Contains("char"))
							{
								string[] s = cutdata.assets[i].Split('@');
								if(cl.Contains(s[0])==false)
								{
									cl.Add(s[0]);
								}
							}
						}
						for (int i = 0; i < cl.Count; i++)
						{
							yield return AssetLoad.AssetBundleMount(cl[i]);
						}
					}
				}

			}
		}

		public bool TestSkipMode()
		{
			// True only when options.skipModeType is off and the last SetReadLog call returned
			// false.
			return !options.skipModeType && !_logSetter;
		}

		/// <summary>
		/// Does nothing while skip or jump is active. It sets the skip lock so CutsNext turns skip
		/// on from the next cut, and if the game is waiting on a click it advances at once. It
		/// always returns true.
		/// </summary>
		public bool OnSkipMode()
		{
			if (!IsSkipMode && !IsJumpMode)
			{
				textCounterEnable = false;
				controlData.LockSkipButton = true;
				if(controlData.stageStatus==AdvStageStatus.clickWaits)
				{
					controlData.stageStatus = AdvStageStatus.clickSkip;
					_mainLoopStatus = MainLoopStatus.next;
				}
			}
			return true;
		}

		public void OnSkipStop()
		{
			// Clears only the lock; IsSkipMode stays on until CutsNext recomputes it for the next
			// cut.
			if (IsSkipMode)
			{
				controlData.LockSkipButton = false;
			}
		}

		private void OnSkipFalse(bool b)
		{
			// Every caller in this class passes false, so it turns skip off along with its lock.
			controlData.LockSkipButton = b;
			IsSkipMode = b;
		}

		public void OnResetAutoMode()
		{
			_autoModeExecTime = 0;
			_autoModeIsVoice = false;

		}

		public void OnAutoModeStop()
		{
			// Clears the auto lock, flag and timers, then restores the click-wait indicator for
			// manual play.
			if (IsAutoMode)
			{
				controlData.LockAutoButton = false;
				IsAutoMode = false;
				OnResetAutoMode();
				UiBase.OnClickWait(true);
			}
		}

		public void OnSceneJumpStart()
		{
			// Sets the jump lock; the cut case of UpdateMainLoop turns IsJumpMode on from it.
			// OnNext moves on only if the loop is in standby.
			controlData.LockSkipControl = false;
			controlData.LockJumpButton = true;
			OnNext();
		}

		public void OnSceneJumpStop()
		{
			controlData.LockJumpButton = false;
			IsJumpMode = false;
		}

		public void OnNext()
		{
			// Clicks during drawing are ignored because advancing happens only from standby.
			if(_mainLoopStatus==MainLoopStatus.standby)_mainLoopStatus = MainLoopStatus.next;
		}

		public void OnCutNext()
		{
			// Finishes any running text tweens, then forces the cut state from any state. indexNum
			// is not advanced, so the cut at the current index is processed again.
			UiBase.CanvasWindow.CanvasText.DOComplete();
			_mainLoopStatus = MainLoopStatus.cut;
		}

		/// <summary>
		/// アドベンチャーパートのインデックスのオーバーライド
		/// </summary>

		public int executeEvent(ViewCallbackEventData ev, EventClassBase.EventType tp, int sel)
		{
			// Default result is -1. For non-select calls, a testMode of 0 or more is returned
			// without calling anything. Otherwise each ';'-separated name is sent to every user
			// with (cutdata, stage, sel, tp), and the last non-null return, cast to int, wins.
			// Names "f;g" with users A and B run A.f, B.f, A.g, B.g.
			int result = -1;
			if (tp != EventClassBase.EventType.Select && ev.testMode > -1) result = ev.testMode;
			else if (!string.IsNullOrEmpty(stage.preEvent.func))
			{
				CDebug.Logx(CDEnum.ADV, "AdventureDataModel.executeEvent({0}[{1}]) = {2}", ev.func, ev.option, result);
				// For selections, testMode replaces the chosen id passed to the handlers.
				if (tp == EventClassBase.EventType.Select && ev.testMode > -1) sel = ev.testMode;
				string[] evf = ev.func.TrimEnd(';').Split(';');
				for (int i = 0; i < evf.Length; i++)
				{
					foreach (AdvEventUserBase item in _advEventUsers)
					{
						object o = item.CallFunction(evf[i], new object[] { cutdata,stage, sel, tp });
						result = ((o == null) ? result : (int)o);
					}
				}
			}
			return result;
		}

		public int seekLabelIndex(string l)
		{
			return cutdata.seekLabelIndexD(l);
		}
		//-----------------

		public IEnumerator CutsNext()
		{
			// Records how the scan ended. standby leaves execSceneView's status in place, start
			// means a file jump, and end means QUIT.
			MainLoopStatus stack = MainLoopStatus.standby;

			// Scans from indexNum until a cut has to be drawn or the file runs out. Cuts that are
			// not drawn are passed one per frame.
			while (cutdata.Count>controlData.indexNum)
			{
				if (options.VoiceCutEnable) CoreSystem.SoundManager.SoundManager5.Instance.StopVoice();
				CDebug.Logx(CDEnum.ADV, "AdventureDataModel.CutsNext = " + controlData.indexNum + "/" + cutdata.count);

				if (controlData.jumplabel != "QUIT")
				{
					//サブルーチンコール
					if (stage != null)
					{
						// stage here still holds the previous cut. Call pushes the current file,
						// index and IsCall state. Return pops them only when the call stack is
						// enabled. controlCall is reset so neither action repeats.
						if (stage.controlCall == (int)ViewControlData.ControlCalls.Call)
						{
							controlData.stackCall(controlData.filename, controlData.indexNum, controlData.IsCall);
							controlData.IsCall = true;
						}
						else
						{
							if (controlData.IsEnableCallStack)
							{
								if (stage.controlCall == (int)ViewControlData.ControlCalls.Return)
								{
									AdvDataControlUser.CALLSTACKS cs = controlData.returnCall();
									controlData.jumpfile = cs.file;
									controlData.indexNum = cs.index;
									controlData.IsCall = cs.isCall;
								}
							}
						}
						stage.controlCall = (int)ViewControlData.ControlCalls.StandBy;
					}
					//ジャンプ処理
					if (!string.IsNullOrEmpty(controlData.jumpfile))
					{
						// A file jump takes priority over a label. Any pending label is kept and
						// is resolved after UpdateMainLoop reloads the file through start.
						controlData.filename = controlData.jumpfile;
						controlData.jumpfile = "";
						stack = MainLoopStatus.start;
						break;
					}
					else
					{
						if (!string.IsNullOrEmpty(controlData.jumplabel))
						{
							// The label is resolved to an index, and the check below ends the file
							// if that index is at or past the cut count.
							controlData.indexNum = seekLabelIndex(controlData.jumplabel);
							controlData.jumplabel = "";
						}
					}
					// ラベルジャンプがかかっていた場合はここでラベルからの継続処理又は終了処理に入る。
					if (cutdata.Count <= controlData.indexNum)
					{
						break;
					}
					//割り込み処理系

					if (controlData.LockSkipButton)
					{
						// Skip state is rebuilt for every cut. The skip button lock turns it on;
						// otherwise LockSkipControl decides. Jump mode then overrides skip.
						IsSkipMode = true;
					}
					else
					{
						IsSkipMode = controlData.LockSkipControl;
					}
					if (IsJumpMode) IsSkipMode = false;
					//強制スキップ処理がかかっている場合、該当インデックスが来たら解除する
					if (controlData.LockSkipAuto > 0)
					{
						// Forced skip runs until the index reaches LockSkipAuto. With LockSkipAuto
						// 12, cuts up to 11 are skipped, and at 12 the value resets to -1 and skip
						// turns off.
						if (controlData.indexNum < controlData.LockSkipAuto)
						{
							IsSkipMode = true;
						}
						else
						{
							controlData.LockSkipAuto = -1;
							IsSkipMode = false;
						}
					}

					//スキップ時には表示を行わないための切断

					if (IsSkipMode)
					{
						// Sound is cut while skipping so nothing from passed cuts keeps playing.
						CoreSystem.SoundManager.SoundManager5.Instance.StopVoice();
						CoreSystem.SoundManager.SoundManager5.Instance.StopVoiceBack();
						CoreSystem.SoundManager.SoundManager5.Instance.StopAtoms();
						CoreSystem.SoundManager.SoundManager5.Instance.StopSound();
					}

					if (!IsSkipMode)
					{
						// Auto follows its lock only when not skipping, so skipping keeps the
						// previous auto value.
						IsAutoMode = controlData.LockAutoButton;
					}

					textCounterEnable = false;

					// Loads this cut into stage, sets pending jumps and subtitle, may turn skip or
					// jump off, and returns whether the cut is drawn.
					bool flg = CheckDrawViewData();

					// シーンスキップタグが存在する場合いったん抜ける

					if (stage!=null && stage.fileTag.IndexOf("saveTagControl;") != -1)
					{
						CDebug.Logx(CDEnum.ADV, "AdventureDataModel.saveTagControl;");
						systemData.sceneSkipSave(stage.fileTag, options);
						controlData.SetSceneLog(stage.fileTag);
					}

					//既読取得
					_logSetter = systemData.SetReadLog(controlData.filename, controlData.indexNum);

					if (flg)
					{
						yield return null;//一度ディレイ挟まないとUIAPIが遅延する
						// The break keeps stack at standby, so whatever execSceneView set stays as
						// the loop state.
						yield return execSceneView();
						break;
					}
					else
					{
						// A cut that is not drawn moves straight to the next index. Any label it
						// set is resolved at the top of the next pass.
						controlData.indexNum++;
						yield return null;
					}
				}
				else
				{
					controlData.jumplabel = "";
					stack = MainLoopStatus.end;
					break;
				}
			}
			//最後まで読み込んだ場合の処理（ファイル移動時は移動先で判定）
			if (stack != MainLoopStatus.start && cutdata.Count <= controlData.indexNum)
			{
				// At the end of a called file, the caller's file, index and call flag are popped
				// and play restarts there through start; otherwise the scene ends.
				if (controlData.IsCall == true)
				{
					AdvDataControlUser.CALLSTACKS cs = controlData.returnCall();
					controlData.jumpfile = "";
					controlData.filename = cs.file;
					controlData.indexNum = cs.index;
					controlData.IsCall = cs.isCall;
					_mainLoopStatus = MainLoopStatus.start;
				}
				else
				{
					controlData.jumplabel = "";
					_mainLoopStatus = MainLoopStatus.end;
					//ここで終了しているときはもう動かさない。
				}

			}
			else
			{
				// A file jump or QUIT sets its state here. standby means the state set during
				// drawing stands.
				if(stack!=MainLoopStatus.standby)
				{
					_mainLoopStatus = stack;
				}


			}
			// The scene name label appears whenever the last checked cut set a subtitle.
			var log = GameDataSaveSet.Instance.rootManagerSaveSet;
			if (log.SaveSubName!="")
			{
				UiBase.ShowSceneJumpName(log.SaveName + " " + log.SaveSubName);
			}
			 
		}


		private IEnumerator execSceneView()
		{
			//選択肢のネゴシエート
			if (stage.select_enable == false)
			{
				UiBase.CanvasWindow.SetText("","");
			}

			_FixImage.targetEnabled = false;
			_fontRawTexture.targetEnabled = false;

			UiBase.CanvasFixEffect.enabled = false;

			UiBase.NoneWaits();

			yield return snapScreen2();

			if (stage.effect.fix_enable)
			{
				yield return initFixImageScene();
			}

			yield return SetViewDataStage(IsSkipMode);

			// The transition runs only when enabled, not skipping and with move actions on.
			// Otherwise the overlay is hidden at once.
			if (stage.effect.transfx_enabled && !IsSkipMode && options.MoveActionEnable)
			{
				yield return execTransScene();

			}
			else
			{
				execTransSceneEnd();
			}

			if (stage.effect.fix_enable && !IsSkipMode && options.MoveActionEnable)
			{
				execFixImageScene();
			}

			if (!IsSkipMode)
			{
				yield return execSoundPlay(options.MoveActionEnable);
			}

			// Movement tweens and the pre-wait happen only when animating, so skipped cuts take no
			// extra time.
			if (!IsSkipMode && options.MoveActionEnable)
			{
				execMovePlay();
				yield return new WaitForSecondsRealtime(stage.preWait);
			}

			yield return new WaitForEndOfFrame();


			if (stage.select_enable)
			{
				//選択肢処理
				execViewSelector();
				CDebug.Logx(CDEnum.ADV, "AdventureDataModel.controlData.stageStatus = " + controlData.stageStatus);
				UiBase.onClickSelectWait();
			}
			else
			{
				// A cut with no window or an empty first text advances with no wait, unless
				// stepMode holds it.
				if (stage.window_enable == false || string.IsNullOrEmpty(stage.window.GetText(0)))
				{
					if (stepMode == false)
					{
						_mainLoopStatus = MainLoopStatus.next;
					}
					yield break;
				}

				UiBase.onClickTextWait();

				if (!isTextView) yield return execViewTxt(IsSkipMode);

				//上記処理がスキップの場合、以下の処理に入る

				if (IsSkipMode || controlData.LockSkipControl)
				{
					// Skip, or the skip control lock, moves straight on after the text is placed.
					controlData.stageStatus = AdvStageStatus.clickSkip;
					_mainLoopStatus = MainLoopStatus.next;
					yield break;
				}
				else
				{
					// Example: autoModeTime 2.5 at realtime 100.0 sets the deadline to 102.5,
					// which the standby case checks.
					if (IsAutoMode) _autoModeExecTime = Time.realtimeSinceStartup + options.autoModeTime;
					// The modal lock holds while waiting for a click; the start and cut cases
					// release it.
					CoreModalControl.Instance.SetLock(true);
					controlData.stageStatus = AdvStageStatus.clickWaits;
					UiBase.OnClickWait(!(IsAutoMode));
				}
			}
			_mainLoopStatus = MainLoopStatus.standby;
		}

		public void onSelected(int n)
		{
			// n is a position in enableSelectors, and -1 is ignored. The log records the choice
			// id. A jump from the choice replaces the cut's jump only when it is non-empty.
			// preEvent then runs as Select with the id, and OnCutsEnd advances.
			if (n != -1)
			{
				if (enableSelectors[n] != null)
				{
					systemData.SetSelectLog(
						controlData.filename,
						controlData.indexNum,
						enableSelectors[n].id
					);
					_advDataControl.CanvasSelect.SelectShow(false);
					if (!string.IsNullOrEmpty(enableSelectors[n].jumplabel))
					{
						controlData.jumplabel = enableSelectors[n].jumplabel;
					}
					if (!string.IsNullOrEmpty(enableSelectors[n].jumpfile))
					{
						controlData.jumpfile = enableSelectors[n].jumpfile;
					}
					if (stage.preEvent != null)
					{
						executeEvent(stage.preEvent, EventClassBase.EventType.Select, enableSelectors[n].id);
					}
					OnCutsEnd();

				}
			}
		}

		/// <summary>
		/// シーンの転送
		/// </summary>
		private bool CheckDrawViewData()
		{
			// stage becomes the cut at indexNum. The return value is the inverse of controlCut.
			// The subtitle and jump targets are copied from the cut.
			controlData.stageStatus = AdvStageStatus.CheckDrawViewData;
			stage = cutdata.cuts[controlData.indexNum];


			if (string.IsNullOrEmpty(stage.fileTag) == false)
			{

				if(_tagBuff!=stage.fileTag)
				{
					_tagBuff = stage.fileTag;
				}

			}

			bool flg = !stage.controlCut;

			GameDataSaveSet.Instance.rootManagerSaveSet.SaveSubName = stage.subTitle;

			controlData.jumplabel = stage.jumplabel;
			controlData.jumpfile = stage.jumpfile;

			if (stage.preEvent != null)
			{
				// A preEvent result picks a label by index. With result 1 and labels ["a","b"],
				// jumplabel becomes "b". A result of -1 or one out of range keeps the cut's own
				// label.
				int n = executeEvent(stage.preEvent, EventClassBase.EventType.Pre, -1);
				if (n > -1 && n < stage.preEvent.label.Count)
				{
					controlData.jumplabel = stage.preEvent.label[n];
				}
			}

			if (!string.IsNullOrEmpty(controlData.jumplabel)) CDebug.Logx(CDEnum.ADV, "AdventureDataModel.setViewDataExec.controlData.jumplabel = " + controlData.jumplabel);


			//未読スキップ判定
			if (IsJumpMode && !IsAutoMode)
			{
				//未読判定処理
				if (!GameDataSaveSet.Instance.advDataControlUser.RecollectionMode && !controlData.LockJump && systemData.sceneSkipCheck(_tagBuff, options, controlData.filename, controlData.indexNum))
				{
					//判定後スキップを止める
					OnSkipFalse(false);
					// When sceneSkipCheck passes, skip is turned off. A non-choice cut is then not
					// drawn: all sound stops and the scene-jump banner is shown. A choice cut is
					// still drawn, so the player can choose.
					if (!stage.select_enable)
					{
						var SAVE = GameDataSaveSet.Instance.rootManagerSaveSet;
						string txt="";
						if(SAVE.SaveSubName!="")txt = SAVE.SaveName + " " + SAVE.SaveSubName;
						flg = false;
						CoreSystem.SoundManager.SoundManager5.Instance.StopAll();
						UiBase.ShowSceneJump(true, txt);
						IsJumpingMode = true;
						controlData.stageStatus = AdvStageStatus.sceneSkip;

					}
					else
					{
						UiBase.ShowSceneJump(false, "");
						IsJumpingMode = false;
					}
				}
				else
				{
					// If the check fails, both skip and jump mode end and the banner is hidden.
					UiBase.ShowSceneJump(false, "");
					IsJumpingMode = false;
					//判定後スキップを止める
					OnSkipFalse(false);
					OnSceneJumpStop();
				}
			}
			else if (options.skipModeSelect&& stage.select_enable && IsSkipMode)
			{
				// With skipModeSelect on, skip stops at the first cut that has choices.
				OnSkipFalse(false);
			}
			else
			{
				// An unread cut stops skip unless skipModeType is set. This read comes before
				// CutsNext calls SetReadLog for this index.
				if (systemData.GetReadLog(controlData.filename, controlData.indexNum)==false && options.skipModeType==false && IsSkipMode)
				{
					//未読フラグが立ってたらスキップを止める
					OnSkipFalse(false);
				}

			}
			

			return flg;
		}

		private IEnumerator SetViewDataStage(bool skip)
		{
			// skp is true when skipping or when move actions are off, and handlers then set final
			// positions at once instead of animating.
			controlData.stageStatus = AdvStageStatus.SetViewDataStage;

			bool skp = (skip || options.MoveActionEnable == false) ? true : false;

			//ステージセット


			if (stage != null)
			{
				// A background whose path contains any savedImageDir entry is logged by its file
				// name without extension. For example, "bg/cg/ev01.png" with dir "cg/" logs
				// "ev01".
				for (int i = 0; i < stage.bgimage.Count; i++)
				{
					for (int n = 0; n < options.savedImageDir.Length; n++)
					{
						if (stage.bgimage[i].image.IndexOf(options.savedImageDir[n]) != -1)
						{
							systemData.SetImageLog(Path.GetFileNameWithoutExtension(stage.bgimage[i].image));
							break;
						}
					}
				}

				// The background is set first, and the loop waits for it. Sub sprites, character
				// setup and main sprites follow.
				yield return BackStage.IESetBGSprite(stage.bgimage, false, skp);
				CharsStage.SetSubSprite(stage.subimage, false, skp);

				controlData.xmlbase.CharSetting(stage.mainimage);
				CharsStage.SetSprite(stage.mainimage, false, skp);

				// While skipping, the camera is placed directly; otherwise it is updated toward
				// the cut's position.
				if (skp)
				{
					MainCamera.moveControl.setData2Transform(stage.camrrapos);
				}
				else
				{
					MainCamera.moveControl.updateCam2Transform(stage.camrrapos);
				}


				if (stage.effect.cam_efx.enable == true)
				{
					MainCamera.SetCameraEfx(stage.effect);
				}
				else
				{
					MainCamera.SetCameraEfx(null);
				}

				if (stage.window != null) {
					if (stage.window.faceeffect != null)
					{
						// With sync on, the face camera copies the main camera effect and its
						// enabled state.
						if (stage.window.faceeffect.sync)
						{
							stage.window.faceeffect.enable = stage.effect.cam_efx.enable;
							FaceCamera.SetCameraEfx(stage.effect.cam_efx);
						}
						else
						{
							if (stage.window.faceeffect.enable)
							{
								//有効な時しか同期されない実装
								FaceCamera.SetCameraEfx(stage.window.faceeffect);
							}
							else
							{
								FaceCamera.SetCameraEfx(null);
							}
						}
					}
					else
					{
						FaceCamera.SetCameraEfx(null);
					}
				}


				if (stage.effect.fixdis_enabled == true)
				{
					MainCamera.SetEfx(stage.effect);

				}
				else
				{
					MainCamera.SetEfx(null);
				}

				if (stage.window != null) {
					if (stage.window.faceimage_enable)
					{
						controlData.xmlbase.CharFaceSetting(stage.window.face, true);
						controlData.xmlbase.CharFacePosSetting(stage.window.face);
						UiBase.CanvasWindow.SetAutoFaceImage(stage.window);
					}
					UiBase.CanvasWindow.SetFaceImageEnable(stage.window.faceimage_enable);

					if (stage.window_enable)
					{
						UiBase.SetWindowAlpha(options.windowAlpha);
						UiBase.windowShow(skip);
						UiBase.CanvasWindow.SetWindowImage(stage.window.windowimage);
					}
					else
					{
						UiBase.windowHide();
					}
				}
				else
				{
					UiBase.windowHide();
				}
			}

			// An empty BGM file stops music after its delay. A different file is mounted and
			// played, with fade 0 when skipping and 0.3 otherwise, and restor selecting mode 2.
			// The same file keeps playing.
			if (stage.audio.bgm != null)
			{
				if (string.IsNullOrEmpty(stage.audio.bgm.file))
				{
					CoreSystem.SoundManager.SoundManager5.Instance.StopBgm(stage.audio.bgm.delay);
				}
				else
				{
					if (!string.IsNullOrEmpty(stage.audio.bgm.file) && CoreSystem.SoundManager.SoundManager5.Instance.bgm.file != stage.audio.bgm.file)
					{
						string f = stage.audio.bgm.file;

						yield return AssetLoad.AssetBundleMount(f);

						AudioClip bgm = AssetLoad.LoadToUnMount<AudioClip>(f);
						if (bgm != null)
						{
							CoreSystem.SoundManager.SoundManager5.Instance.PlayBgm(bgm, stage.audio.bgm.file, (stage.audio.bgm.restor) ? 2 : 0, (skip) ? 0.0f : 0.3f);
						}
					}
				}
			}

			//Bgmの記録
			if (stage.audio.bgm != null && !string.IsNullOrEmpty(stage.audio.bgm.file))
			{
				// The BGM log is written even when the track was already playing.
				systemData.SetBgmLog(stage.audio.bgm.file);
			}

			if (stage.audio.voicestop) CoreSystem.SoundManager.SoundManager5.Instance.StopVoice();
			if (stage.audio.soundstop) CoreSystem.SoundManager.SoundManager5.Instance.StopSound();
		}

		/// <summary>
		/// Set while text is being revealed. OnSkipMode and CutsNext clear it, which ends the
		/// reveal loop early.
		/// </summary>
		public bool textCounterEnable = false;

		private IEnumerator execViewTxt(bool skip)
		{
			controlData.stageStatus = AdvStageStatus.execViewTxt;
			isTextView = true;
			if (stage.window_enable == true)
			{
				// Name and text are resolved through xmlbase by the window tag; GetTxtId selects
				// which text variant is shown.
				string name = controlData.xmlbase.NameSetting(stage.window.tag,stage.window.name);
				string texts = stage.window.GetText(controlData.xmlbase.GetTxtId(stage.window.tag));

				UiBase.CanvasWindow.CanvasText.fontSize = (float)stage.window.textsize;
				UiBase.CanvasWindow.CanvasText.text = "";

				UiBase.CanvasWindow.SetName(name);
				UiBase.CanvasWindow.SetNamePlateImage(0);

				// With skipModeColor on, read text is drawn in _tagdColor.
				if (_logSetter == true)
				{
					if (options.skipModeColor)
					{
						UiBase.CanvasWindow.SetColor(_tagdColor);
					}
					else
					{
						UiBase.CanvasWindow.SetColor(Color.white);
					}

				}
				else
				{
					UiBase.CanvasWindow.SetColor(Color.white);
				}

				string v = "";
				int vc = -1;
				if(stage.audio.voice!=null && !string.IsNullOrEmpty( stage.audio.voice.file ))
				{
					v = stage.audio.voice.file;
					vc = stage.audio.voice.channel;
				}

				// The backlog gets the text before the ';' to newline step, along with the voice
				// file and channel.
				_advDataControl.AdvCanvasLogHandler.SetLog(name, texts, v, vc);

				if (texts.Length > 0)
				{
					//XMLでは;は改行
					texts = texts.Replace(";", "\n");
				}

				_autoModeIsVoice = false;

				if (!skip && stage.audio.voice != null && !string.IsNullOrEmpty( stage.audio.voice.file))
				{
					CoreSystem.SoundManager.SoundManager5.Instance.StopVoice();
					if(stage.audio.voiceback!=null && stage.audio.voiceback.tag!="")
					{

						// Background voice is muted when its tag matches the voice tag or is
						// "all".
						bool flgm = ( (stage.audio.voice.tag == stage.audio.voiceback.tag )|| (stage.audio.voiceback.tag=="all"));

						CoreSystem.SoundManager.SoundManager5.Instance.MuteVoiceBack(flgm);

					}

					controlData.xmlbase.CharVoiceSetting(stage.audio.voice);

					// A voice is loaded only when GetVolPlayVoice allows its channel.
					// _autoModeIsVoice then makes auto mode wait for it.
					if (CoreSystem.SoundManager.SoundManager5.Instance.GetVolPlayVoice(stage.audio.voice.channel))
					{
						string f = stage.audio.voice.file;

						yield return AssetLoad.AssetBundleMount(f);

						AudioClip voice = AssetLoad.Load<AudioClip>(f);

						CoreSystem.SoundManager.SoundManager5.Instance.PlayVoice(voice, stage.audio.voice.file, true, stage.audio.voice.channel);
						_autoModeIsVoice = true;
						// This voice uses Load and then an explicit unmount after PlayVoice,
						// instead of LoadToUnMount.
						AssetLoad.AssetBundleUnMount(f, false);

						yield return null;
					}
				}
				if (!skip && options.textSpeeds > 0)
				{
					// With textSpeeds 5, each character takes 0.033333335 × 0.5 ≈ 0.0167 s, so 60
					// characters take about 1 s. A speed of 0 shows all the text at once.
					float ac = 0.033333335f * (options.textSpeeds * 0.1f);
					float tm = texts.Length * ac;

					UiBase.CanvasWindow.CanvasText.text = texts;
					float wtm = 0;
					UiBase.CanvasWindow.CanvasText.maxVisibleCharacters = 0;

					textCounterEnable = true;

					while (wtm < tm && textCounterEnable)
					{
						// The visible count grows in proportion to elapsed time; halfway through
						// 60 characters, 30 are shown.
						UiBase.CanvasWindow.CanvasText.maxVisibleCharacters = Mathf.FloorToInt(texts.Length * (wtm / tm));
						wtm +=Time.deltaTime;
						yield return null;
					}

					UiBase.CanvasWindow.CanvasText.text = texts;
					UiBase.CanvasWindow.CanvasText.maxVisibleCharacters = 256;
					textCounterEnable = false;
				}
				else
				{
					UiBase.CanvasWindow.CanvasText.text = texts;
					UiBase.CanvasWindow.CanvasText.maxVisibleCharacters = 256;

					yield return null;
				}
				isTextView = false;
			}
			else
			{
				UiBase.windowHide();
				isTextView = false;
			}
		}
		/// <summary>
		/// _tagdColor marks read text, and _selectColor marks choices picked before.
		/// </summary>
		[SerializeField]
		private Color _tagdColor = Color.white;
		[SerializeField]
		private Color _selectColor = Color.white;
		/// <summary>
		/// 選択肢
		/// </summary>
		private void execViewSelector()
		{
			// Fills the window with the cut's texts and builds the choice buttons. onSelected
			// finishes the step.
			controlData.stageStatus = AdvStageStatus.execViewSelector;
			isTextView = true;

			UiBase.windowShow(false);

			UiBase.CanvasWindow.SetTexts(stage.window, controlData.xmlbase.GetTxtId(stage.window.tag));

			if (_logSetter == true)
			{
				if (options.skipModeColor)
				{
					UiBase.CanvasWindow.SetColor(_tagdColor);
				}
				else
				{
					UiBase.CanvasWindow.SetColor(Color.white);
				}

			}
			else
			{
				UiBase.CanvasWindow.SetColor(Color.white);
			}

			//選択肢表示

			if (enableSelectors == null)
			{
				enableSelectors = new List<ViewSelectData>();
			}
			else
			{
				enableSelectors.Clear();
			}
			// Null or disabled choices are dropped, so positions shift. With [A disabled, B],
			// button 0 is B.
			for (int i = 0; i < stage.select.Count; i++)
			{
				if (stage.select[i] != null && stage.select[i].enable)
				{
					enableSelectors.Add(stage.select[i]);
				}
			}

			_advDataControl.CanvasSelect.SelectReset();

			for (int i = 0; i < enableSelectors.Count; i++)
			{
				// Choices picked before at this file and index get _selectColor.
				bool flg= systemData.GetSelectLog(controlData.filename, controlData.indexNum, enableSelectors[i].id);
				_advDataControl.CanvasSelect.SetSelect(i, enableSelectors[i].text, (flg)?_selectColor : Color.white);
			}
			CoreModalControl.Instance.ActiveModal(_advDataControl.CanvasSelect.gameObject);

			isTextView = false;

		}

		private IEnumerator execAnimePlay()
		{
			// Stops all three animations, then plays each named clip. anime_wait 1, 2 or 3 waits
			// for the camera, background or sprite clip length; any other value waits 0.
			controlData.stageStatus = AdvStageStatus.execAnimePlay;
			Animation camAnim = MainCamera.gameObject.GetComponent<Animation>();
			Animation bgAnim = BackStage.gameObject.GetComponent<Animation>();
			Animation spAnim = CharsStage.gameObject.GetComponent<Animation>();

			//処理前に止める
			camAnim.Stop();
			bgAnim.Stop();
			spAnim.Stop();


			if (!string.IsNullOrEmpty(stage.anime.camera_anime)
				|| !string.IsNullOrEmpty(stage.anime.bg_anime)
				|| !string.IsNullOrEmpty(stage.anime.sprite_anime))
			{

				if (!string.IsNullOrEmpty(stage.anime.camera_anime))
				{
					if (camAnim.isPlaying == false)
					{
						camAnim.Play(stage.anime.camera_anime);
					}
				}
				if (!string.IsNullOrEmpty(stage.anime.bg_anime))
				{
					if (bgAnim.isPlaying == false)
					{
						bgAnim.Play(stage.anime.bg_anime);
					}

				}
				if (!string.IsNullOrEmpty(stage.anime.sprite_anime))
				{
					if (spAnim.isPlaying == false)
					{
						spAnim.Play(stage.anime.sprite_anime);
					}

				}

				if (stage.anime.anime_wait > 0)
				{
					float wtm = 0;


					switch (stage.anime.anime_wait)
					{
						case 1:
							wtm = camAnim[stage.anime.camera_anime].clip.length;
							break;
						case 2:
							wtm = bgAnim[stage.anime.bg_anime].clip.length;
							break;
						case 3:
							wtm = spAnim[stage.anime.sprite_anime].clip.length;

							break;
						default:
							wtm = 0;
							break;
					}
					yield return new WaitForSecondsRealtime(wtm);
				}
			}
		}

		/// <summary>
		/// 移動パラメータを起動
		/// </summary>
		private void execMovePlay()
		{
			// A tween starts only when the first move entry has a time above 0. Sprites are looked
			// up by vi.id, not list position.
			controlData.stageStatus = AdvStageStatus.execMovePlay;
			for (int i = 0; i < stage.bgimage.Count; i++)
			{
				ViewImageData vi = stage.bgimage[i];
				if (vi != null)
				{
					if (stage.bgimage[i].moveData.Count>0 && vi.moveData[0].moveTime > 0.0f)
					{
						BackStage.bgSprites[vi.id].setMoveTween(vi);
					}
				}
			}

			for (int i = 0; i < stage.mainimage.Count; i++)
			{
				if (stage.mainimage[i] != null
					&& stage.mainimage[i].moveData.Count>0
					)
				{
					ViewImageData vi = stage.mainimage[i];
					if (vi.moveData[0].moveTime > 0.0f)
					{
						CharsStage.Sprites[vi.id].setMoveTween(vi);
						CharsStage.Sprites[vi.id].moveChild.setColorTween(vi);
					}
				}
			}

			if (stage.camrrapos.moveData != null
				&& stage.camrrapos.moveData.Count > 0
				&& stage.camrrapos.moveData[0].moveTime > 0.0f)
			{
				MainCamera.moveControl.setCamMoveTween(stage.camrrapos);
				CDebug.Logx(CDEnum.ADV, "AdventureDataModel.stage.camrrapos.moveData.Count = " + stage.camrrapos.moveData.Count);
			}

		}

		private IEnumerator execSoundPlay(bool s)
		{
			// s is the move-action option. When it is false, only sounds with delay 0 play. Each
			// sound uses a channel named "sfx" plus its list position.
			controlData.stageStatus = AdvStageStatus.execSoundPlay;
			for (int i = 0; i < stage.audio.sound.Count; i++)
			{
				if (string.IsNullOrEmpty(stage.audio.sound[i].file) == false)
				{
					if (s || stage.audio.sound[i].delay == 0)
					{
						string f = stage.audio.sound[i].file;

						yield return AssetLoad.AssetBundleMount(f);

						AudioClip se = AssetLoad.LoadToUnMount<AudioClip>(f);
						CoreSystem.SoundManager.SoundManager5.Instance.PlaySound("sfx" + i, se, stage.audio.sound[i].delay);
					}
				}
			}
			if (stage.audio.systemsound != null && string.IsNullOrEmpty(stage.audio.systemsound.file) == false)
			{
				if (s || stage.audio.systemsound.delay == 0)
				{

					string f = stage.audio.systemsound.file;

					yield return AssetLoad.AssetBundleMount(f);

					AudioClip se = AssetLoad.LoadToUnMount<AudioClip>(f);
					CoreSystem.SoundManager.SoundManager5.Instance.PlaySystem("system", se, stage.audio.systemsound.delay);
				}
			}

			// With no atoms file the ambience channel is stopped, so it lasts only while cuts keep
			// naming it.
			if (stage.audio.atoms != null && string.IsNullOrEmpty(stage.audio.atoms.file) == false)
			{
				string f = stage.audio.atoms.file;

				yield return AssetLoad.AssetBundleMount(f);
				AudioClip se = AssetLoad.LoadToUnMount<AudioClip>(f);
				CoreSystem.SoundManager.SoundManager5.Instance.PlayAtoms(se);
			}
			else
			{
				CoreSystem.SoundManager.SoundManager5.Instance.StopAtoms();
			}
			//バックボイスがかかってる場合
			if (stage.audio.voiceback != null && options.backVoiceEnable == true && string.IsNullOrEmpty(stage.audio.voiceback.file) == false)
			{
				//ポイント：モードオン時はボイスを止めて背後で鳴らす。

				CoreSystem.SoundManager.SoundManager5.Instance.StopVoice();

				string f = stage.audio.voiceback.file;

				yield return AssetLoad.AssetBundleMount(f);

				AudioClip vb = AssetLoad.LoadToUnMount<AudioClip>(f);

				CoreSystem.SoundManager.SoundManager5.Instance.PlayVoiceBack(vb);
				CoreSystem.SoundManager.SoundManager5.Instance.MuteVoiceBack(false);
			}
			else
			{
				CoreSystem.SoundManager.SoundManager5.Instance.StopVoiceBack();
			}


		}

		private void execTransSceneEnd()
		{
			// Hides the overlay and leaves it opaque black for the next use.
			_fontRawTexture.targetEnabled = false;
			_fontRawTexture.rawimage.color = new Color(0.0f, 0.0f, 0.0f, 1.0f);
		}

		private IEnumerator execTransSceneLoad()
		{


			// Fades an opaque black overlay to clear linearly over 1 s, waits that long, then
			// hides it.
			controlData.stageStatus = AdvStageStatus.execTransScene;
			_fontRawTexture.rawimage.color = new Color(0.0f, 0.0f, 0.0f, 1.0f);
			_fontRawTexture.targetEnabled = true;
			_fontRawTexture.rawimage.DOFade(0, 1).SetEase(Ease.Linear);
			yield return new WaitForSecondsRealtime(1.0f);

			execTransSceneEnd();
		}

		private IEnumerator execTransScene()
		{
			// The overlay's _Range goes from 0 to 1 over transfx_time, shaped by the mask texture
			// if one is named.
			controlData.stageStatus = AdvStageStatus.execTransScene;
			_fontRawTexture.rawimage.color = new Color(1.0f, 1.0f, 1.0f, 1.0f);
			_fontRawTexture.material.SetFloat("_Range", 0);
			if (!string.IsNullOrEmpty(stage.effect.transfx_mask))
			{
				string f = "maskimage@" + stage.effect.transfx_mask;

				yield return AssetLoad.AssetBundleMount(f);

				Texture2D m = AssetLoad.LoadToUnMount<Texture2D>(f);
				_fontRawTexture.material.SetTexture("_MaskTex", m);

			}
			else
			{
				_fontRawTexture.material.SetTexture("_MaskTex", null);
			}
			_fontRawTexture.targetEnabled = true;
			_fontRawTexture.material.DOFloat(1, "_Range", stage.effect.transfx_time);
			yield return new WaitForSecondsRealtime(stage.effect.transfx_time);

			execTransSceneEnd();
		}

		private IEnumerator initFixImageScene()
		{

			// The starting _Range is 0 when fix_alpha is non-zero and 1 otherwise;
			// execFixImageScene tweens toward the other end.
			Color fc = stage.effect.fix_color.ToColor();

			_FixImage.image.color = fc;

			float a = (stage.effect.fix_alpha != 0) ? 0.0f : 1.0f;

			_FixImage.material.SetFloat("_Range", a);

			if (!string.IsNullOrEmpty(stage.effect.fix_mask))
			{
				string f = "maskimage@" + stage.effect.fix_mask;

				yield return AssetLoad.AssetBundleMount(f);

				Texture2D m = AssetLoad.LoadToUnMount<Texture2D>(f);
				_FixImage.material.SetTexture("_MaskTex", m);
			}
			else
			{
				_FixImage.material.SetTexture("_MaskTex", null);
			}

			if (!string.IsNullOrEmpty(stage.effect.fix_image))
			{
				string f = "maskimage@" + stage.effect.fix_image;

				yield return AssetLoad.AssetBundleMount(f);

				Texture2D m = AssetLoad.LoadToUnMount<Texture2D>(f);
				// The sprite covers the whole texture with a centred pivot.
				_FixImage.image.sprite = Sprite.Create(m, new Rect(0, 0, m.width, m.height), new Vector2(0.5f, 0.5f));
			}
			else
			{
				_FixImage.image.sprite = null;
			}
			_FixImage.targetEnabled = true;
		}

		private void execFixImageScene()
		{

			// Inverts the start value. With fix_alpha 1 the start is 0, so the tween goes to 1
			// after fix_delay.
			float a = (stage.effect.fix_alpha != 0) ? 0.0f : 1.0f;
			if (a == 1)
			{
				a = (0);
			}
			else
			{
				a = (1);
			}

			_FixImage.material.DOFloat(a, "_Range", stage.effect.fix_time).SetDelay(stage.effect.fix_delay);
		}

		private IEnumerator snapScreen()
		{
			// Copies the back image only when the cut names no fixeffect, then shows the overlay
			// opaque.
			controlData.stageStatus = AdvStageStatus.snapScreen;

			if (string.IsNullOrEmpty(stage.effect.fixeffect))
			{
				Graphics.Blit(_backRawTexture.texture, (RenderTexture)_fontRawTexture.rawimage.texture);
			}
			


			_fontRawTexture.rawimage.color = new Color(1.0f, 1.0f, 1.0f, 1.0f);
			_fontRawTexture.targetEnabled = true;

			yield break;

		}

		private IEnumerator snapScreen2()
		{
			controlData.stageStatus = AdvStageStatus.snapScreen;
			


			// Waits for the end of the frame so the back image holds the finished previous frame.
			// The overlay texture must be a RenderTexture for the cast.
			yield return new WaitForEndOfFrame();
			Graphics.Blit(_backRawTexture.texture, (RenderTexture)_fontRawTexture.rawimage.texture);
			_fontRawTexture.rawimage.color = new Color(1.0f, 1.0f, 1.0f, 1.0f);
			_fontRawTexture.material.SetFloat("_Range", 0);
			_fontRawTexture.targetEnabled = true;

		}

	}
}
