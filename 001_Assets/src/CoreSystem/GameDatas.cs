/*
 * Manages the game's save data as a single shared instance. It holds a system-data object (sflg)
 * and a per-playthrough data object (flg), resolves the save paths, and sends option, system and
 * user-slot saves and loads through them. A user-slot save passes flg a thumbnail byte array and
 * the UserSavedataAttach, then refreshes _savedataList, a 150-entry per-slot cache that the scan
 * methods also fill. Loading a slot reads its attachment back and restarts the play-time clock
 * (startPlayTimes, gamePlayTimes). GetInstance must run before Instance returns non-null, and
 * GameDatasInit loads or regenerates the system data.
 */
using UnityEngine;
using System.Collections.Generic;
using Ionic.Zlib;
using System.IO;
using System.Text;
using GameCore;
using System;
using System.Linq;
using CoreSystem;
using CoreSystem.RootManager;

namespace CoreSystem {
    public class GameDatas {
        /// <summary>
        /// Pairs a slot's attachment object with its thumbnail bytes; instances come back from
        /// flg's GetSaveDataAttach calls and are cached per slot in _savedataList.
        /// </summary>
        public class SaveLoadAttach {
            /// <summary>
            /// UserSavedataAttach
            /// </summary>
            public object datas;
            public byte[] image;
            public SaveLoadAttach(object d, byte[] i) {
                this.datas = d;
                this.image = i;
            }
        }
        /// <summary>
        /// Set only by GetInstance; Instance and IsInstance read it.
        /// </summary>
        private static GameDatas _instance;

        public OptionSaveSet optionflg = null;
        public IGameDataSystem sflg = null;
        public IGameDataValue flg = null;
        public string fileName = null;
        public string optionfileName = null;
        private Dictionary<string, object> _extData = null;
        /// <summary>
        /// Indexed by slot number, 0 to 149; entries stay null for slots never found by a scan or
        /// save.
        /// </summary>
        private SaveLoadAttach[] _savedataList;

        public Dictionary<string, object> extData { get { return _extData; } }
        public SaveLoadAttach[] savedataList{ get { return _savedataList; } }

        /// <summary>
        /// Set to true by LoadProcess, loadProcessStart and RecallProcess; no method in this class
        /// sets it back to false.
        /// </summary>
        public static bool isLoaded = false;
        //プレイを始めた(開始or再開)時刻.念の為
        public static DateTime startPlayTimes;
        //読み込んだ時点でのトータルプレイ時間.
        public static long gamePlayTimes;

        /// <summary>
        /// The getter first writes 0 when the key is absent, so the key exists after any read; the
        /// setter writes the value with no range check.
        /// </summary>
        public static int debugLevel { 
            get {
                string fl = "DummyDataEditorData_Name_debugLevel";
                if (!PlayerPrefs.HasKey(fl)) {
                    PlayerPrefs.SetInt(fl, 0);
                }
                return PlayerPrefs.GetInt(fl);
            }
            set {
                PlayerPrefs.SetInt("DummyDataEditorData_Name_debugLevel", value);
            }
        }
        /// <summary>
        /// Each read decodes a fresh array from the stored string, or stores and returns 24 false
        /// values when the key is missing, so changing an element of the returned array is never
        /// written back; use SetDebugSwitch instead.
        /// </summary>
        public static bool[] debugSwitch { 
            get {
                string fl = "DummyDataEditorData_Name_debugSwitchs";
                bool[] r = new bool[24];
                if (PlayerPrefs.HasKey(fl)) {
                    string sw = PlayerPrefs.GetString(fl);
                    r = sw.ToBools();
                } else {
                    PlayerPrefs.SetString(fl, r.SetBools());
                }
                return r;
            }
        }

        /// <summary>
        /// Read-modify-write of the whole stored string; n must index the decoded array (0 to 23
        /// when nothing was stored), or the assignment throws IndexOutOfRangeException.
        /// </summary>
        public static void SetDebugSwitch(int n, bool b) {
            string fl = "DummyDataEditorData_Name_debugSwitchs";
            bool[] r = new bool[24];
            if (PlayerPrefs.HasKey(fl)) {
                string sw = PlayerPrefs.GetString(fl);
                r = sw.ToBools();
            }
            r[n] = b;
            PlayerPrefs.SetString(fl, r.SetBools());
        }

        /// <summary>
        /// Same read-modify-write as SetDebugSwitch, but flips the value: a stored false at index 3
        /// is written back as true.
        /// </summary>
        public static void SetDebugSwitchReverse(int n) {
            string fl = "DummyDataEditorData_Name_debugSwitchs";
            bool[] r = new bool[24];
            if (PlayerPrefs.HasKey(fl)) {
                string sw = PlayerPrefs.GetString(fl);
                r = sw.ToBools();
            }
            r[n] = !r[n];
            PlayerPrefs.SetString(fl, r.SetBools());
        }
        ~GameDatas() {
            _instance = null;
        }

        /// <summary>
        /// Filled into flg before every user save and replaced from flg after loads, so it tracks
        /// the attachment of the current slot.
        /// </summary>
        private UserSavedataAttach _savedataAttach = new UserSavedataAttach();
        /// <summary>
        /// Slot threshold: slots 1 to 100 become the current user slot on save or load; slot 0 and
        /// slots above 100 are only written or read by path, e.g. n = 101 leaves the OptionSaveSet
        /// user fields unchanged.
        /// </summary>
        private int m_SaveDataAuto = 100;
        public string gameVersion = null;
        public string patchVersion = null; //パッチ環境用
        public string systemVersion = "2.7.0"; //パッチ環境用
        public string AppendVersion = "";

        /// <summary>
        /// Must be non-null before GetAppendToken iterates it; LoadAppendFile returns a list of
        /// this shape.
        /// </summary>
        public List<Dictionary<string, string>> appendDatas;

        public GameDatas(IGameDataSystem sfg, IGameDataValue fg) {
            _extData = new Dictionary<string, object>();
            // Resets every debug switch to false on each construction; debugSwitch is re-read on
            // each pass, so the bound is the length decoded from PlayerPrefs.
            for (var i = 0; i < GameDatas.debugSwitch.Length; i++) {
                GameDatas.SetDebugSwitch(i, false);
            }

            // fileName is the file that sflg loads from in GameDatasInit and saves to in
            // SaveFlagSystemDatas.
            fileName = BinaryLoad.GetSavePath("systemdata.dat");
            optionfileName = BinaryLoad.GetSavePath("system.dat");
            BinaryLoad.CreateSaveDirectory();

            // Constructing OptionSaveSet replaces the static OptionSaveSet.Save with a fresh
            // default set, so options must be loaded afterwards, as GameDatasInit does.
            optionflg = new OptionSaveSet();
            sflg = sfg;
            flg = fg;
            startPlayTimes = DateTime.Now;
            // 150 slots, matching the loop bound of both scan methods; saveloadUserCheckAdd
            // ignores indexes at or beyond this length.
            _savedataList = new SaveLoadAttach[150];

            VersionDatas versdata = new VersionDatas();
            gameVersion = versdata.GetVersion();
            // AppendVersion starts empty, so with append texts "A" and "B" it becomes "A B ".
            AppendVersion = versdata.GetAppendVersion(AppendVersion);
            CDebug.Logx(CDEnum.DATA, "GameDatas.Create instance");
        }
        public void SetSFlg(IGameDataSystem sfg) {
            sflg = sfg;
        }
        public void SetFlg(IGameDataValue fg) {
            flg = fg;
        }

        /// <summary>
        /// Returns the file's text from StreamingAssets, or an empty string when the file does not
        /// exist.
        /// </summary>
        public string LoadVersionFile(string file) {
            var dataPath = Application.streamingAssetsPath + "/" + file;
            if (File.Exists(dataPath)) {
                return File.ReadAllText(dataPath);
            }
            return "";
        }

        /// <summary>
        /// Scans every .txt file under the standalone data path, subfolders included, and keeps
        /// those whose name contains "append". Each non-empty line is split on ':', so "name:Extra"
        /// gives key "name" and value "Extra". Text after a second colon is dropped, a line with no
        /// colon throws IndexOutOfRangeException, and a repeated key in one file throws
        /// ArgumentException. One dictionary is made per file.
        /// </summary>
        public List<Dictionary<string, string>> LoadAppendFile() {
            List<Dictionary<string, string>> datas = new List<Dictionary<string, string>>();
            DirectoryInfo info = new DirectoryInfo(AssetLoad.StandaloneDataPath());
            FileInfo[] fileInfo = info.GetFiles("*.txt", SearchOption.AllDirectories);
            for (int i = 0; i < fileInfo.Length; i++) {
                if (fileInfo[i].Name.IndexOf("append") != -1) {
                    var data = new Dictionary<string, string>();
                    var texts = File.ReadAllLines(fileInfo[i].FullName);
                    foreach (var s in texts) {
                        if (!string.IsNullOrEmpty(s)) {
                            var col = s.Split(':');
                            data.Add(col[0], col[1]);
                        }
                    }
                    datas.Add(data);
                    CDebug.Logx(CDEnum.DATA, "GameDatas.LoadAppendFile({0}) = {1}", datas.Count, fileInfo[i].Name);
                }
            }
            return datas;
        }

        /// <summary>
        /// Collects the token's value from each append dictionary that has it, in list order;
        /// returns an empty array when none has it.
        /// </summary>
        public string[] GetAppendToken(string token) {
            var d = new List<string>();
            foreach (var data in appendDatas) {
                if (data.ContainsKey(token)) {
                    d.Add(data[token]);
                }
            }
            return d.ToArray();
        }

        /// <summary>
        /// パッチ環境用
        /// </summary>
        /// <returns></returns>
        public bool isPatch() {
            // True whenever patchVersion holds a non-empty string.
            return !string.IsNullOrEmpty(patchVersion);
        }
        
        public void GameDatasInit() {
            // Returns at once outside play mode, so nothing is loaded or written while editing.
            if (!UnityEngine.Application.isPlaying) {
                return;
            }
            // Options are read from PlayerPrefs under the same key that SaveFlagSystems writes.
            optionflg.LoadDataPf("GameSystemOptionDataSet");
            if (BinaryLoad.CheckData(fileName)) {
                try {
                    sflg.LoadData(fileName);
                    CDebug.Logx(CDEnum.DATA, "GameDatas.loadSystemdatas = {0}", sflg);
                }
                catch (System.Exception e) {
                    sflg.SaveData(fileName, false);
                    CDebug.Logx(CDEnum.DATA, "GameDatas.破損もしくは仕様差異のため再生成します.sflg = {0}", e);
                }
            }
            else {
                // No valid file yet, so the current sflg state is written to create it.
                sflg.SaveData(fileName, false);
                CDebug.Logx(CDEnum.DATA, "GameDatas.NewloadSystemdatas = {0}", sflg);
            }
        }

        public static GameDatas Instance {
            // Null until GetInstance has run.
            get { return _instance; }
        }
        
        public static bool IsInstance {
            get { return _instance != null; }
        }

        /// <summary>
        /// The arguments are used only on the first call; later calls return the existing instance
        /// unchanged, and SetSFlg and SetFlg swap the objects afterwards.
        /// </summary>
        public static GameDatas GetInstance(IGameDataSystem sfg, IGameDataValue fg) {
            if (_instance == null) {
                _instance = new GameDatas(sfg, fg);
            }
            return _instance;
        }
        
        /// <summary>
        /// Restarts flg and marks it as not loaded when an instance exists; returns null without
        /// doing anything otherwise.
        /// </summary>
        public static GameDatas GetInstanceStart() {
            if (_instance != null) {
                _instance.flg.Start();
                _instance.flg.Loaded(false);
            }
            return _instance;
        }
        
        /// <summary>
        /// Keyed by the type's short Name, so two types with the same name in different namespaces
        /// share one entry. Returns null when the key is absent or the stored value is not a
        /// List&lt;T&gt;.
        /// </summary>
        public List<T> GetExtDatas<T>() where T : class {
            var typeName = typeof(T).Name;
            if (_extData.ContainsKey(typeName)) {
                return _extData[typeName] as List<T>;
            }
            return null;
        }
        
        public void SetSystemInfo() {
            Resolution res = Screen.currentResolution;
            // systemInfo2 is rebuilt from the current device on each call, e.g. ending
            // "1920x1080@60Hz" on a 1920x1080 60 Hz screen.
            OptionSaveSet.Save.systemInfo2 = string.Format("Version {0} {1} {2} {3}/{4}MB {5}x{6}@{7}Hz",
                systemVersion,
                SystemInfo.operatingSystem,
                SystemInfo.graphicsDeviceType,
                SystemInfo.graphicsDeviceName,
                SystemInfo.graphicsMemorySize,
                res.width,
                res.height,
                res.refreshRate);
            // systemInfo is set only while empty, so it keeps the first description recorded.
            if (string.IsNullOrEmpty(OptionSaveSet.Save.systemInfo)) {
                OptionSaveSet.Save.systemInfo = OptionSaveSet.Save.systemInfo2;
            }
        }
        
        public void SaveFlagSystems() {
            SetSystemInfo();
            optionflg.SaveDataPf("GameSystemOptionDataSet", false);
        }

        public void SaveFlagSystemDatas() {
            sflg.SaveData(fileName, false);
        }

        /// <summary>
        /// Writes the options to PlayerPrefs first, then the system data file.
        /// </summary>
        public void SaveSystemDatas() {
            SaveFlagSystems();
            SaveFlagSystemDatas();
            CDebug.Logx(CDEnum.DATA, "GameDatas.saveSystemdatas= {0}/{1}", optionflg, sflg);
        }

        public void SaveOptionDatas() {
            SaveFlagSystems();
            CDebug.Logx(CDEnum.DATA, "GameDatas.saveSystemdatas = {0}", optionflg);
        }
        
        public void snapUserSavedatas() {
        }
        

        //サムネイル画像設定(int n, byte[] image) ありなし版
        public void SaveUserDatasCall(int n) {
            //n番目のセーブにする
            var file = "thumsave/autosaveimage_" + n.ToString();
            // The thumbnail resource path is built from the slot number, e.g. slot 3 gives
            // "thumsave/autosaveimage_3".
            SaveUserDatasCall(n, file);
        }

        public void SaveUserDatasCall(int n, string file) {
            // A missing resource returns null, and reading bytes from it then throws
            // NullReferenceException.
            var image = Resources.Load<TextAsset>(file);
            SaveUserDatas(n, image.bytes);
            // Runs after the slot is written so the cache takes flg's newest attachment;
            // SaveSystemDatas then persists the OptionSaveSet slot fields that SaveUserDatas
            // changed.
            saveloadUserCheckAdd(n);
            SaveSystemDatas();
        }

        public void SaveUserDatasCallTexture2D(int n, string file) {
            // A missing texture gives null, which SaveUserDatas(int, Texture2D) turns into a save
            // without an image.
            var image = Resources.Load<Texture2D>(file);
            SaveUserDatas(n, image);
            saveloadUserCheckAdd(n); //セーブした時点でキャッシュを行う
            SaveSystemDatas();
        }

        //あってもなくても必ず画像無し画像有りで作成させる
        public void SaveUserDatas(string path, Texture2D sp) {
            // A null texture still produces a save, with a null image.
            byte[] b = null;
            if (sp != null) {
                b = sp.EncodeToJPG();
            }
            // Runs on _savedataAttach before SetAttach passes that same object, together with the
            // image, to flg.
            flg.SetSaveInfomationData (_savedataAttach, false);
            // Tags the attachment with Application.productName, the same value that
            // CheckSaveUnique tests for.
            flg.SetAttach(Application.productName, _savedataAttach, b);
            flg.SaveData (path);
            CDebug.Sys("GameDatas.saveUserDatas = {0}", flg);
        }
        public void SaveUserDatas(int n, Texture2D sp) {
            byte[] b = null;
            if (sp != null) {
                b = sp.EncodeToJPG();
            }
            SaveUserDatas(n, b);
        }
        public void SaveUserDatas(int n, byte[] sp) {
            flg.SetSaveInfomationData (_savedataAttach, false);
            flg.SetAttach(Application.productName, _savedataAttach, sp);
            // Slot 0 and slots above 100 are written to their path only. Slots 1 to 100 also
            // become currentUserNo and newUserNo, e.g. n = 5 sets both to 5. These fields are
            // stored only when the options are saved later.
            if (n > m_SaveDataAuto || n == 0) {
                string file = BinaryLoad.GetSaveUserPath(n);
                flg.SaveData(file);
            }
            else {
                OptionSaveSet.Save.currentUserNo = n;
                OptionSaveSet.Save.currentUserName = BinaryLoad.GetSaveUserPath (OptionSaveSet.Save.currentUserNo);
                OptionSaveSet.Save.newUserNo = OptionSaveSet.Save.currentUserNo;
                flg.SaveData(OptionSaveSet.Save.currentUserName);
            }
            CDebug.Logx(CDEnum.DATA, "GameDatas.saveUserDatas = {0}", flg);
        }
        
        public void LoadUserDatas(string fn) {
            CDebug.Logx(CDEnum.DATA, "GameDatas.load = {0}",fn);
            // Does nothing when CheckData rejects the file; otherwise it loads flg, marks it
            // loaded and resets the play clock from the file's attachment, without touching the
            // current user fields.
            if (BinaryLoad.CheckData(fn)) {
                flg.LoadData(fn);
                flg.Loaded(true);
                SetUserDataAttach(fn);
                CDebug.Logx(CDEnum.DATA, "GameDatas.loadUserDatas = {0}:{1}", fn, flg);
            }
        }

        public void LoadUserDatas(int n) {
            string file = BinaryLoad.GetSaveUserPath(n);

            CDebug.Logx(CDEnum.DATA, "GameDatas.load = {0}", file);
            if (BinaryLoad.CheckData(file)) {
                // Only slots 1 to 100 become the current user, and newUserNo is left as it was,
                // unlike in SaveUserDatas.
                if (n != 0 && n <= m_SaveDataAuto) {
                    OptionSaveSet.Save.currentUserNo = n;
                    OptionSaveSet.Save.currentUserName = file;
                }
                flg.LoadData(file);
                flg.Loaded(true);
                SetUserDataAttach(file);
                CDebug.Logx(CDEnum.DATA, "GameDatas.loadUserDatas = {0} = {1}", file, flg);
            }
        }
        
        //UserSavedataAttachを最新化
        public void SetUserDataAttach() {
            // Takes the attachment from flg's data in memory rather than a file. The clock
            // restarts now and the stored total comes from playTime, so a playTime of 3600 sets
            // gamePlayTimes to 3600. The cast throws InvalidCastException if flg returns another
            // type.
            _savedataAttach = (UserSavedataAttach)flg.GetAttach();
            startPlayTimes = DateTime.Now;
            gamePlayTimes = _savedataAttach.playTime;
            CDebug.Logx(CDEnum.DATA, "GameDatas._savedataAttach.playTime = {0}", _savedataAttach.playTime);
            CDebug.Logx(CDEnum.DATA, "GameDatas.gamePlayTimes = {0}", gamePlayTimes);
            CDebug.Logx(CDEnum.DATA, "GameDatas.SetUserDataAttach = {0}", _savedataAttach);
        }
        public void SetUserDataAttach(string fn) {
            SaveLoadAttach attach = (SaveLoadAttach)flg.GetSaveDataAttach(fn);
            // When flg finds no attachment for the file, the previous attachment and play clock
            // are kept.
            if (attach == null) {
                return;
            }

            _savedataAttach = (UserSavedataAttach)attach.datas;
            startPlayTimes = DateTime.Now;
            //フラグから取得できる値を使う
            gamePlayTimes = _savedataAttach.playTime;
            CDebug.Logx(CDEnum.DATA, "GameDatas._savedataAttach.playTime = {0}", _savedataAttach.playTime);
            CDebug.Logx(CDEnum.DATA, "GameDatas.gamePlayTimes = {0}", gamePlayTimes);
            CDebug.Logx(CDEnum.DATA, "GameDatas.SetUserDataAttach = {0}", _savedataAttach);
        }
        public void SetUserDatasExec() {
            // Same refresh as SetUserDataAttach(), but skipped entirely when flg is null.
            if (flg != null) {
                _savedataAttach = (UserSavedataAttach)flg.GetAttach();
                //さらにこの時点から計測
                startPlayTimes = DateTime.Now;
                gamePlayTimes = _savedataAttach.playTime;
                CDebug.Logx(CDEnum.DATA, "GameDatas.flg = {0}", flg);
            }
        }
        
        public void saveUserDatasStor() {
            // Pairs with loadUserDatasRestor, which calls flg.Restor and marks the data loaded;
            // RecallProcess uses that restore path.
            flg.Stor();
            CDebug.Logx(CDEnum.DATA, "GameDatas.wightUserDatasStor");
        }
        public void loadUserDatasRestor() {
            flg.Restor();
            CDebug.Logx(CDEnum.DATA, "GameDatas.loadUserDatasRestor = {0}", flg);
            flg.Loaded(true);
        }
        
        public void SaveloadUserCheckAll() {
            // Chooses the PlayerPrefs scan or the file scan from BinaryLoad.PlayerPrefsMode.
            if (BinaryLoad.PlayerPrefsMode) {
                SaveloadUserCheckAllPlayerPrefs();
            } else {
                SaveloadUserCheckAllFile();
            }
        }

        public void SaveloadUserCheckAllFile() {
            var list = new Dictionary<string, string>();
            // Maps the name of each .dat file, searched recursively, to its full path; two files
            // with the same name in different subfolders make Add throw ArgumentException.
            DirectoryInfo info = new DirectoryInfo(BinaryLoad.GetSavePath());
            FileInfo[] fileInfo = info.GetFiles("*.dat", SearchOption.AllDirectories);
            for (int i = 0; i < fileInfo.Length; i++) {
                list.Add(fileInfo[i].Name, fileInfo[i].FullName);
            }

            CDebug.Logx(CDEnum.DATA, "GameDatas.SaveloadUserCheckAll = {0}", list.Count);
            // Slot i matches only the name "userdata{i}.dat", e.g. slot 7 gives userdata7.dat.
            // Slots with no file or a null attachment keep their previous cache entry.
            for (int i = 0; i < 150; i++) {
                string savekey = string.Format("userdata{0}.dat", i);
                if (list.ContainsKey(savekey)) {
                    var attach = (SaveLoadAttach)flg.GetSaveDataAttach(list[savekey]);
                    if (attach != null) {
                        _savedataList[i] = attach;
                    }
                }
            }
        }

        public void SaveloadUserCheckAllPlayerPrefs() {
            int max = 0;
            // Uses the slot path as the PlayerPrefs key; max counts the slots with a non-null
            // attachment and is only logged.
            for (int i = 0; i < 150; i++) {
                string filename = BinaryLoad.GetSaveUserPath(i);
                if (PlayerPrefs.HasKey(filename)) {
                    CDebug.Logx(CDEnum.DATA, "GameDatas.filename = {0}", filename);
                    var attach = (SaveLoadAttach)flg.GetSaveDataAttach(filename);
                    if (attach != null) {
                        _savedataList[i] = attach;
                        max++;
                    }
                }
            }
            CDebug.Logx(CDEnum.DATA, "GameDatas.SaveloadUserCheckAll = {0}", max);
        }

        public void saveloadUserCheckAdd(int i) {
            // Indexes at or beyond 150 are ignored, while a negative index throws
            // IndexOutOfRangeException.
            if (_savedataList.Length > i) {
                _savedataList[i] = (SaveLoadAttach)flg.GetSaveDataAttachNew();
            }
        }

        public void LoadProcess(int n) {
            // isLoaded is set even when LoadUserDatas skipped loading because the slot had no
            // valid data.
            LoadUserDatas(n);
            GameDatas.isLoaded = true;
            CoreModalControl.Instance.resetModal();
            RootManager.RootManager.Instance.StartProcess(1);
        }

        public void loadProcessStart() {
            // Same sequence as LoadProcess without loading a slot, and StartProcess is called
            // without an argument.
            GameDatas.isLoaded = true;
            CoreModalControl.Instance.resetModal();
            CDebug.Logx(CDEnum.DATA, "GameDatas.Started");
            RootManager.RootManager.Instance.StartProcess();
        }
        
        public void ProcessInit() {
            // Restarts flg, marks it as not loaded, then takes the attachment from the fresh
            // state, which resets gamePlayTimes to its playTime.
            flg.Start();
            flg.Loaded(false);
            SetUserDataAttach();
        }

        public void ProcessClearUserFlag() {
            flg.ClearFlags();
        }
        
        public void RecallProcess() {
            loadUserDatasRestor();
            GameDatas.isLoaded = true;
            CoreModalControl.Instance.resetModal();
            // The restart is skipped when no RootManager instance exists; the data is still
            // restored and marked loaded.
            if (RootManager.RootManager.Instance != null) {
                //ここから復帰
                RootManager.RootManager.Instance.StartProcess();
            }
        }

        public void init() {
        }

        public static T CloneObject<T>(T source) where T : class {
            try {
                // Deep-copies by writing source to memory with DataContractSerializer and reading
                // it back, so only members that serializer handles are copied.
                var serializer = new System.Runtime.Serialization.DataContractSerializer (typeof(T));
                using (var ms = new MemoryStream ()) {
                    serializer.WriteObject (ms, source);
                    // The stream must be rewound, or ReadObject would start reading at the end of
                    // the written data.
                    ms.Position = 0; 
                    return serializer.ReadObject (ms) as T;
                }
            }
            catch (System.Exception) {
                // Any serializer exception reaches the caller unchanged.
                throw;
            }
        }

        public bool CheckSaveUnique(string name) {
            // Exact, case-sensitive comparison with the product name.
            return name == Application.productName;
        }

    }
}
