/*
 * Boots the game from the first scene, running ahead of default-order scripts to set up logging,
 * frame rate, asset and sound managers and the language, then driving startup in a coroutine. When
 * _start is set, that coroutine fades out the logo cover, creates GameDatas if needed, initializes
 * user data, waits for Unity's cache, picks the asset storage mode, mounts assets and runs
 * ProcessInit. It then holds the logo for _logoTime, fades the cover back in, and hands off to the
 * RootManager with node data and event classes gathered by reflection. When no root is assigned,
 * it starts the modal controller instead.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Diagnostics;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using CoreSystem;
using CoreSystem.SoundManager;
using CoreSystem.RootManager;
using Debug = UnityEngine.Debug;

namespace CoreSystem
{
    /// <summary>
    /// パスの基本設定
    /// </summary>
    [AddComponentMenu("Core/GameStarter")]
    [DefaultExecutionOrder(-50)]
    public class GameStarter : CoreMonoBehaviour
    {
        [SerializeField, SetComponent("this")]
        private CoreModalControl _modal;
        [SerializeField]	RootManager.RootManager _root;
        [SerializeField]    bool _start;
        [SerializeField]    float _logoTime;
        [SerializeField]    Image _logoImage;
        [SerializeField]    CenterBar _timer;

        //　ログ出力を有効または無効にする
        [SerializeField]    bool _logout;

        /// <summary>
        /// Time.time when the logo fade-out ended; it stays 0 unless _start is set and a logo image
        /// exists, in which case the hold in Startup is measured from application start.
        /// </summary>
        float starttime;

        [SerializeField]
        private string _deflang="";

        [SerializeField]
        DummyDataSetBase _dummydatas = null;
        DummyMonitorSetBase[] _dummymonitors;
        static bool _dummydataFirst = true;

        private void OnDisable() {
        }
        private void OnDestroy() {
        }

        private void Awake() {
            CDebug.Sys("GameStarter.Awake");

            // アプリケーションデバッグフラグがオフの場合はログ出力を停止
            if (!Debug.isDebugBuild&&!_logout) {
                Debug.unityLogger.logEnabled = false;
            }
            FullScreenSet.Check();
            FullScreenSet.MaxFramerate();

            // Starts fully opaque black, so the screen stays covered until Startup fades this
            // image out.
            if (_logoImage != null) _logoImage.color = new Color(0f, 0f, 0f, 1f);

            AssetLoad.AddAssetLoad();
            SoundManager5.AddSoundManager();

            // 柔軟な言語設定が可能にするため、一番目に処理が呼び出されるこのクラスで言語モードの設定に関する情報を記述する

            CDebugSetting setting = CDebug.GetSetting();

            // 言語の指定がある場合は上書きを行う
            if (!string.IsNullOrEmpty(_deflang))
            {
                // A non-empty inspector language overwrites any stored choice on every launch;
                // otherwise "jp" is stored only when no language has been saved yet.
                PlayerPrefs.SetString("CoreSystem_LanguageMode", _deflang);
            }
            else if (!PlayerPrefs.HasKey("CoreSystem_LanguageMode")) 
            {
                PlayerPrefs.SetString("CoreSystem_LanguageMode", "jp");
            }

            Resources.UnloadUnusedAssets();

            if (_start && setting.DebugMenu && Debug.isDebugBuild)
            {
                /// デバッグ機能
                LoadScreen.AddLoadScreen();
            }
            // Reads the key back after the writes above, so text uses the inspector value, the
            // saved choice, or "jp", in that order.
            TextResource.Initialize(PlayerPrefs.GetString("CoreSystem_LanguageMode", "jp"));
        }

        /// <summary>
        /// ゲームロジック・ゲームスタート（初回起動）
        /// </summary>
        private void Start()
        {
            Screen.autorotateToPortrait = false;
            Screen.autorotateToLandscapeLeft = true;
            Screen.autorotateToLandscapeRight = true;
            Screen.autorotateToPortraitUpsideDown = false;
            Screen.orientation = ScreenOrientation.AutoRotation;

            // The extra second covers the one-second logo fade-out; for example, a _logoTime of 3
            // gives a 4-second timer.
            if (_timer!=null) _timer.Start(_logoTime+1.0f);
            AssetLoad.UnloadAssetDBProcesas();
            StartCoroutine(Startup());
        }
        /// <summary>
        /// 起動前の設定をして、起動後に呼ぶ
        /// </summary>
        IEnumerator Startup()
        {
            CDebug.Sys("GameStarter.Start");
            //StopWatch
            Stopwatch sw = new Stopwatch();
            sw.Start();

            if (_start) {
                // 起動画面
                if (_logoImage!=null) { 
                    // Fading the cover to alpha 0 over one second reveals the logo; the hold timer
                    // starts only once this completes.
                    yield return _logoImage.DOFade(0f, 1f).SetEase(Ease.Linear).WaitForCompletion();
                    starttime = Time.time;
                }

                // AutoStart 設定
                if (!GameDatas.IsInstance) {
                    CDebug.Sys("GameStarter.GameDatas.Instance");
                    var cores = new GameDataSystem(new SystemDataSet());
                    var datas = new GameDataValue(GameDataSaveSet.GetInstance());
                    GameDatas.GetInstance(cores, datas);
                    // Each yield return null puts one heavy step per frame, so no single frame
                    // carries all of startup.
                    yield return null;
                    CDebug.Sys("GameStarter.GameDatas.Instance = {0}ms".Yellow(), sw.ElapsedMilliseconds);
                }
                CDebug.Sys("GameStarter.GameDatas.userDataSet.Awake");
                GameDataSaveSet.GetInstance().datas.userDataSet.Awake();
                yield return null;
                CDebug.Sys("GameStarter.GameDatas.Instance.GameDatasInit");
                GameDatas.Instance.GameDatasInit();
                yield return null;
                // The asset storage mode is set only after Unity's cache reports ready.
                yield return new WaitWhile(() => Caching.ready == false);
                CDebug.Sys("GameStarter.Caching.ready = {0}".Params(Caching.ready));
                // ここでAssetBundle のアクセスモードを切り替える
                var coresetting = Resources.Load<CoreSystemSetting>("CoreSystemSetting");
                // Without a CoreSystemSetting resource, the storage mode falls back to false with
                // an empty URL.
                if (coresetting != null) { 
                    AssetLoad.SetStorageMode(coresetting.NetworkMode, coresetting.Url);
                    CDebug.Sys("GameStarter.SetStorageMode.NetworkMode = {0} Url = {1}", coresetting.NetworkMode, coresetting.Url);
                }
                else {
                    AssetLoad.SetStorageMode(false, "");
                    CDebug.Sys("GameStarter.SetStorageMode.Default");
                }

                CDebug.Sys("GameStarter.GameDatas.userDataSet.MoundAsset");
                // Yielding the mounting enumerator makes Unity run it to completion before
                // ProcessInit.
                yield return GameDataSaveSet.GetInstance().datas.userDataSet.MoundAsset();
                CDebug.Sys("GameStarter.GameDatas.userDataSet.Start");
                GameDatas.Instance.ProcessInit();
                CDebug.Sys("GameStarter.GameDatas.Ready");
            }

            // 起動画面
            if (_logoImage!=null) { 
                // Holds until _logoTime seconds have passed since starttime: if the fade ended at
                // 1.2 s and _logoTime is 3, this releases at 4.2 s. It then fades the cover back
                // to opaque over half a second.
                yield return new WaitWhile(() => Time.time - starttime < _logoTime);
                yield return _logoImage.DOFade(1f, 0.5f).SetEase(Ease.Linear).WaitForCompletion();
            }

            if (_root!=null) {
                CDebug.Sys("GameStarter.RootManager.Load");
                string nodebin = "nodedatas";
                RootManagerDatas nodedata;
                nodedata = RootManager.RootManager.Instance.ReadData(nodebin);
                CDebug.Sys("GameStarter.RootManager.Start");
                Type ty = null;
                ty = Type.GetType("CoreSystem.RootManager.DefaultNodeEventClass");
                RootManagerEvent t = null;
                // Uses the project's DefaultNodeEventClass when it can be found by name, otherwise
                // the base RootManagerEvent.
                if (ty != null) {
                    t = Activator.CreateInstance(ty) as RootManagerEvent;
                }
                else {
                    t = new RootManagerEvent();
                }
                _root.StartRootManager(nodedata, t, new DefaultRootClass(), SetClassData());
                FullScreenSet.ResetFramerate();
            }
            else {
                FullScreenSet.ResetFramerate();
                CoreModalControl.Instance.StartModal();
            }
            sw.Stop();
            CDebug.Sys("GameStarter.Time = {0}ms".Red(), sw.ElapsedMilliseconds);
        }

        private void Update()
        {
        }

        /// <summary>
        /// Each of these three coroutines repeats one step of Startup a frame later and then sets
        /// _waitainit.
        /// </summary>
        IEnumerator GameDatasIsInstance()
        {
            yield return null;
            if (!GameDatas.IsInstance) {
                CDebug.Sys("GameStarter.GameDatas.Instance");
                var cores = new GameDataSystem(new SystemDataSet());
                var datas = new GameDataValue(GameDataSaveSet.GetInstance());
                GameDatas.GetInstance(cores, datas);
            }
            _waitainit = true;
        }

        IEnumerator GameDatasIsInstanceAwake()
        {
            yield return null;
            CDebug.Sys("GameStarter.GameDatas.userDataSet.Awake");
            GameDataSaveSet.GetInstance().datas.userDataSet.Awake();
            _waitainit = true;
        }

        IEnumerator GameDatasIsInstanceGameDatasInit()
        {
            yield return null;
            CDebug.Sys("GameStarter.GameDatas.Instance.GameDatasInit");
            GameDatas.Instance.GameDatasInit();
            _waitainit = true;
        }

        bool _waitainit = false;

        /// <summary>
        /// Dummy Controller Update
        /// </summary>
        float _currentTime;

        /// <summary>
        /// One shared timer is advanced once per enabled monitor per call. When it passes one
        /// second, the monitor being checked gets UpdateCallBack and the timer resets. With one
        /// enabled monitor and 0.016 s frames, that is every 63rd call.
        /// </summary>
        void DummyCallUpdate()
        {
            if (_dummymonitors != null)
            {
                for (int j = 0; j < _dummymonitors.Length; j++) {
                    if (_dummymonitors[j].Enabled) {
                        _currentTime += Time.deltaTime;
                        if (_currentTime > 1.0f) {
                            _dummymonitors[j].UpdateCallBack();
                            _currentTime = 0;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// RootManagerEventAttribute が付いたクラスを全アセンブリから集めてインスタンス化する
        /// </summary>
        /// <returns></returns>
        public HashSet<EventClassBase> SetClassData()
        {
            // 使用クラスを配列に追加
            HashSet<EventClassBase> _eventDataArray = new HashSet<EventClassBase>();

            // Scans every type of every loaded assembly, counting inherited attributes. A marked
            // type must derive from EventClassBase and have a public parameterless constructor, or
            // the cast or the Activator call throws.
            foreach (Assembly assembly in AppDomain.CurrentDomain.GetAssemblies()) {
                foreach (Type type in assembly.GetTypes()) {
                    if (type.GetCustomAttributes(typeof(RootManagerEventAttribute), true).Length > 0) {
                        _eventDataArray.Add((EventClassBase)Activator.CreateInstance(type));
                    }
                }
            }
            CDebug.Sys(StringExtensions.Format("GameStarter.SetClassData = {0}", _eventDataArray.Count));
            return _eventDataArray;
        }

        /// <summary>
        /// 特定のインターフェースのインスタンスを取得
        /// </summary>
        /// <typeparam name="T">インターフェースのGenericType</typeparam>
        /// <returns>リスト</returns>
        public T[] FindObjectOfInterfaces<T>() where T : class
        {
            List<T> findObjects = new List<T>();
            // Only active, loaded MonoBehaviours are found, and each is kept when it is a T.
            foreach (MonoBehaviour i in FindObjectsOfType<MonoBehaviour>()) {
                if (i is T) {
                    findObjects.Add(i as T);
                }
            }
            return findObjects.ToArray();
        }
    }
}
