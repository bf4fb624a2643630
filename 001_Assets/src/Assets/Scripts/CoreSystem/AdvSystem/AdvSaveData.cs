/*
 * ADVシステム用のデータ保存用クラス
 * 
 */
using System;
using System.Xml.Serialization; 
using System.Collections.Generic; 
using System.IO;
using System.Linq;

using System.Runtime.Serialization;

#region Control

namespace CoreSystem.AdvSystem
{
    /// <summary>
    /// Each entry carries five-slot arrays (tag, filenameNext, indexNext, selectText) preset to
    /// empty strings or zeros, so slots 0 to 4 can be read without a null check on a freshly built
    /// object. If the data is read back with DataContractSerializer, constructors and field
    /// initializers are skipped, so members missing from the stored data come back null.
    /// </summary>
    [DataContract]
	public class AdvDataControlIndexer
	{
        [DataContract]
		public class IndexList
		{
            [DataMember]
            public string[] tag = new string[] { "", "", "", "", "" };
                           
            [DataMember]
			public string filename = "";
            [DataMember]
			public string[] filenameNext = new string[] { "", "", "", "", "" };

            [DataMember]
            public int[] indexNext = new int[5];

            [DataMember]
			public string saveName = "";

            [DataMember]
            public string invokeText = "";

            [DataMember]
            public string invokeTextOpt = "";

            [DataMember]
            public string[] selectText = new string[] { "", "", "", "", "" };
        }

		[DataMember]
		public string name = "";
		[DataMember]
		public string commment = "";

        [DataMember]
		public List<IndexList> indexList;

		/// <summary>
		/// The list is created before clearIndexer runs because clearIndexer calls Clear on it;
		/// swapping these two lines would throw a NullReferenceException.
		/// </summary>
		public AdvDataControlIndexer()
		{
			indexList = new List<IndexList>();
			clearIndexer();
		}

		/// <summary>
		/// Resets name and comment and empties the list in place, so any other reference to the
		/// same list sees it become empty.
		/// </summary>
		public void clearIndexer()
		{
			name = "";
			commment = "";
			indexList.Clear();
		}
	}

    //--------------------------------------------------

    [DataContract]
	public class AdvDataControlSystem
	{
        [DataMember]
        public HashSet<string> bgmLog;
        [DataMember]
        public HashSet<string> imageLog;
        /// <summary>
        /// Maps a scenario file name to a set of keys. Read lines are stored as the bare index
        /// ("12") and choices as "index_selection" ("12_1"), and both kinds share one set per file.
        /// </summary>
        [DataMember]
        public Dictionary<string, HashSet<string>> txtLog;
        [DataMember]
        public HashSet<string> scenarioLog;

        // 既読/スキップ
        public AdvDataControlSystem()
		{
			bgmLog = new HashSet<string>();
			imageLog = new HashSet<string>();
			txtLog = new Dictionary<string, HashSet<string>>();
            scenarioLog = new HashSet<string>();
        }

        /// <summary>
        /// Deep copy: every set, including each inner set of txtLog, is rebuilt, so changing the
        /// copy never changes d. It throws if d or any of its collections is null.
        /// </summary>
        public AdvDataControlSystem(AdvDataControlSystem d)
        {
            bgmLog = new HashSet<string>();
            foreach (string str in d.bgmLog)
            {
                bgmLog.Add(str);
            }
            imageLog = new HashSet<string>();
            foreach (string str in d.imageLog)
            {
                imageLog.Add(str);
            }
            txtLog = new Dictionary<string, HashSet<string>>();
            foreach (KeyValuePair<string, HashSet<string>> pair in d.txtLog)
            {
                HashSet<string> nl = new HashSet<string>();
                foreach (string str in pair.Value)
                {
                    nl.Add(str);
                }
                txtLog.Add(pair.Key, nl);
            }
            scenarioLog = new HashSet<string>();
            foreach (string str in d.scenarioLog)
            {
                scenarioLog.Add(str);
            }
        }

        // TXTログ/書き込み
        public bool SetLogExec(string fn, string str)
        {
            // Returns true only when the pair was already recorded; on first sight it records it
            // and returns false. For example, SetLogExec("a", "3") gives false the first time and
            // true the second time.
            if (!txtLog.ContainsKey(fn))
            {
                txtLog.Add(fn, new HashSet<string>());
                txtLog[fn].Add(str);
                return false;
            }
            else if (!txtLog[fn].Contains(str))
            {
                txtLog[fn].Add(str);
                return false;
            }
            return true;
        }

        // TXTログ/取り出し
        public bool GetLogExec(string fn, string str)
        {
            // Read-only counterpart of SetLogExec; it returns false when the file has no set yet,
            // without creating one.
            if (!txtLog.ContainsKey(fn))
            {
                return false;
            }
            if (!txtLog[fn].Contains(str))
            {
                return false;
            }
            return true;
        }

        //--------------------

        // 強制読み込み設定
        public bool SetReadLog(string fn, int idx)
        {
            // A null or empty file name records nothing and reports "not seen". The index is
            // stored as its decimal text, so 7 becomes "7".
            if (string.IsNullOrEmpty(fn))
            {
                return false;
            }
            return SetLogExec(fn, string.Format("{0}", idx));
        }

        // 強制読み込みチェック
        public bool GetReadLog(string fn, int idx)
        {
            if (string.IsNullOrEmpty(fn))
            {
                return false;
            }
            // 要素が0の場合すり抜ける
            if (txtLog.Count == 0)
            {
                return false;
            }
            // The key is built the same way as in SetReadLog, so a line stored with SetReadLog(fn,
            // 7) is found by GetReadLog(fn, 7).
            return GetLogExec(fn, string.Format("{0}", idx));
        }

        // ログデータ消去
        public void ClearReadLog()
        {
            // Also erases every choice record, because choices are kept in the same txtLog.
            txtLog.Clear();
        }

        // リードログ件数取得
        public int GetReadLogCount()
        {
            // 要素が0の場合すり抜ける
            if (txtLog.Count == 0)
            {
                return 0;
            }
            // Counts files that have any entry, not lines. Three read lines in "a" plus one choice
            // in "b" give 2.
            return txtLog.Count;
        }

        //--------------------

        // 選択肢記録
        public bool SetSelectLog(string fn, int idx, int sel)
        {
            if (string.IsNullOrEmpty(fn))
            {
                return false;
            }
            // Idx 12 with choice 1 becomes "12_1". The underscore keeps these keys apart from
            // read-line keys such as "121".
            string str = string.Format("{0}_{1}", idx, sel);
            return SetLogExec(fn, str);
        }

        // 選択肢確認
        public bool GetSelectLog(string fn, int idx, int sel)
        {
            if (string.IsNullOrEmpty(fn))
            {
                return false;
            }
            // 要素が0の場合すり抜ける
            if (txtLog.Count == 0)
            {
                return false;
            }
            string str = string.Format("{0}_{1}", idx, sel);
            return GetLogExec(fn, str);
        }

        //-------------------

        // 設定用
        public bool SetSceneLog(string fn)
        {
            if (string.IsNullOrEmpty(fn))
            {
                return false;
            }
            // Same convention as SetLogExec: true means the label was already present. A new
            // label, or an empty name, gives false.
            if (!scenarioLog.Contains(fn))
            {
                scenarioLog.Add(fn);
                return false;
            }
            return true;
        }

        // 当たり判定、取得用
        public bool GetSceneLogCheck(string fn)
        {
            if (string.IsNullOrEmpty(fn))
            {
                return false;
            }
            // Exact-match lookup; GetSceneLogCheck and CheckSceneLog give the same answer for the
            // same input.
            return scenarioLog.Contains(fn);
        }

        // 当たり判定
        public bool CheckSceneLog(string fn)
        {
            if (string.IsNullOrEmpty(fn))
            {
                return false;
            }
            return scenarioLog.Contains(fn);
        }

        // 当たり判定、一致チェック
        public bool CheckSceneLog2(string fn)
        {
            if (string.IsNullOrEmpty(fn))
            {
                return false;
            }
            // Substring match rather than exact match: fn "S01" is found in a stored "S01_2".
            // string.IndexOf(string) compares using the current culture.
            return (scenarioLog.Where(a => a.IndexOf(fn) != -1).Count() > 0);
        }

        // 当たり判定、一致チェック
        public bool CheckSceneLog2(string[] fn)
        {
            // True when any non-empty element is a substring of any recorded label. A null array,
            // an empty array, or one with only empty elements gives false.
            bool sw = false;
            if (fn != null)
            {
                if (fn.Length > 0)
                {
                    bool _sw = false;
                    for (int i = 0; i < fn.Length; i++)
                    {
                        if (!string.IsNullOrEmpty(fn[i]))
                        {
                            // The results are OR-ed over every element with no early exit. Count()
                            // evaluates the lambda at once, so capturing i inside the loop is
                            // harmless here.
                            _sw |= (scenarioLog.Where(a => a.IndexOf(fn[i]) != -1).Count() > 0);
                        }
                    }
                    sw = _sw;
                }
            }
            return sw;
        }

        //-------------------

        // 消去
        public void RemoveSceneLog(string fn)
        {
            if (string.IsNullOrEmpty(fn))
            {
                return;
            }
            // Only an exact label is removed; substring matches stay.
            scenarioLog.Remove(fn);
        }

        // クリア
        public void ClearSceneLog()
        {
            scenarioLog.Clear();
        }

        //-------------------

        // 設定用
        public bool SetImageLog(string fn)
        {
            if (string.IsNullOrEmpty(fn))
            {
                return false;
            }
            // Images are stored without directory or extension, so "bg/room01.png" and
            // "room01.jpg" both become "room01" and count as one entry.
            fn = Path.GetFileNameWithoutExtension(fn);

            if (!imageLog.Contains(fn))
            {
                imageLog.Add(fn);
                return false;
            }
            return true;
        }

        // 当たり判定
        public bool CheckImageLog(string fn)
        {
            if (string.IsNullOrEmpty(fn))
            {
                return false;
            }
            fn = Path.GetFileNameWithoutExtension(fn);
            return imageLog.Contains(fn);
        }

        // 画像パス部分一致
        public bool CheckImageLog2(string fn)
        {
            if (string.IsNullOrEmpty(fn))
            {
                return false;
            }

            fn = Path.GetFileNameWithoutExtension(fn);
            // Substring test on the stripped name: "room" matches a stored "room01".
            return imageLog.Any(a => a.IndexOf(fn) != -1);
        }

        // 取り出し
        public List<string> GetImageLog2(string fn)
        {
            // Returns null for a null or empty fn, and otherwise a new list that may be empty.
            // Callers must tell the two cases apart. The order follows HashSet enumeration and is
            // not defined.
            List<string> l = null;
            if (!string.IsNullOrEmpty(fn))
            {
                fn = Path.GetFileNameWithoutExtension(fn);
                var m = imageLog.Where(a => a.IndexOf(fn) != -1);
                l = new List<string>();
                foreach (var i in m)
                {
                    l.Add(i);
                }
                return l;
            }
            return l;
        }

        // 件数取得
        public int GetImageLogCount(string fn)
        {
            if (string.IsNullOrEmpty(fn))
            {
                return 0;
            }
            fn = Path.GetFileNameWithoutExtension(fn);
            // Counts stored names that contain the stripped fn, so one short fn can count several
            // images.
            return imageLog.Where(a => a.IndexOf(fn) != -1).Count();
        }

        // 件数取得/カバー検索
        public int GetImageLogCount2(List<string> paths)
        {
            // Counts paths that match at least one stored name, each path at most once, and skips
            // empty entries. With ["a/room01.png", "", "x.png"] and imageLog {"room01"} the result
            // is 1. A null list throws at paths.Count.
            int o = 0;
            if (paths.Count > 0)
            {
                for (int i = 0; i < paths.Count; i++)
                {
                    if (!string.IsNullOrEmpty(paths[i]))
                    {
                        string fn = Path.GetFileNameWithoutExtension(paths[i]);
                        if (imageLog.Any(a => a.IndexOf(fn) != -1))
                        {
                            o++;
                        }
                    }
                }
            }
            return o;
        }

        // 消去
        public void RemoveImageLog(string fn)
        {
            if (string.IsNullOrEmpty(fn))
            {
                return;
            }
            fn = Path.GetFileNameWithoutExtension(fn);
            imageLog.Remove(fn);
        }

        //-------------------

        // 設定用
        public bool SetBgmLog(string fn)
        {
            if (string.IsNullOrEmpty(fn))
            {
                return false;
            }
            // The literal "stop" is rejected before the extension is stripped. A path such as
            // "bgm/stop.ogg" still passes this test and is stored as "stop".
            if (fn == "stop")
            {
                return false;
            }

            fn = Path.GetFileNameWithoutExtension(fn);
            if (!bgmLog.Contains(fn))
            {
                bgmLog.Add(fn);
                return false;
            }
            return true;
        }

        // 当たり判定
        public bool CheckBgmLog(string fn)
        {
            if (string.IsNullOrEmpty(fn))
            {
                return false;
            }
            fn = Path.GetFileNameWithoutExtension(fn);
            return bgmLog.Contains(fn);
        }

        // 消去
        public void RemoveBgmLog(string fn)
        {
            // The name is stripped the same way as in SetBgmLog, so a full path removes the stored
            // short name.
            fn = Path.GetFileNameWithoutExtension(fn);
            bgmLog.Remove(fn);
        }

        //-------------------

        public bool sceneSkipCheck(string tg, AdvOptionDataSet op)
		{
			// tg is a ';'-separated label list, with trailing separators trimmed first: "S01;H02;"
			// becomes ["S01", "H02"]. tag is set when any label contains sceneSkipTag and
			// sceneSkipT is on. An empty sceneSkipTag matches every label, because IndexOf("")
			// returns 0. A null tg throws.
			bool sw = false;
			tg = tg.TrimEnd(';');
			string[] ss = tg.Split(';');
			
			bool tag = false;
            for (int i = 0; i < ss.Length; i++)
            {
                if (ss[i].IndexOf(op.sceneSkipTag) != -1 && op.sceneSkipT)
                {
                    tag = true;
                }
            }

			// For each label the S test comes first, and the H test only runs when the S marker is
			// absent. In each branch a setting of 0 never skips, 1 always skips, and above 1 skips
			// only when the exact label is in scenarioLog. In the H branch a set tag blocks the
			// skip. sw only ever turns true.
			for (int i = 0; i < ss.Length; i++)
			{
				if(ss[i].IndexOf(op.sceneSkipSaveS) != -1){
					if(op.sceneSkipS > 0)
					{
						if(op.sceneSkipS > 1)
						{
							if(CheckSceneLog(ss[i]))
							{
								sw = true;
							}
						}else{
							sw = true;
						}
					}
				}else
				if(ss[i].IndexOf(op.sceneSkipSaveH) != -1){
					if(op.sceneSkipH > 0)
					{
						if(op.sceneSkipH > 1)
						{
							if(CheckSceneLog(ss[i]) && !tag)
							{
								sw = true;
							}
						}else if(!tag)
						{
							sw = true;
						}
					}
				}
			}
			UnityEngine.Debug.Log("sceneSkipCheck("+tg+")= "+sw.ToString());
			return sw;
		}

		// ラベル内をチェックして、その中にフラグが一つでも立ってたら飛ばす
		public bool sceneSkipCheck(string tg, AdvOptionDataSet op, string fn, int idx, bool sp = false)
		{
			// Same label parsing as the overload above, but the settings have other meanings and
			// the read state of line idx in file fn is used instead of scenarioLog. Settings other
			// than 1 or 2 leave sw unchanged.
			bool sw = false;
			tg = tg.TrimEnd(';');
			string[] ss = tg.Split(';');
			
			bool tag = false;
			for (int i = 0; i < ss.Length; i++)
			{
				if(ss[i].IndexOf(op.sceneSkipTag) != -1 && op.sceneSkipT){
					tag = true;
				}
			}
			
			for (int i = 0; i < ss.Length; i++)
			{
				if(ss[i].IndexOf(op.sceneSkipSaveS) != -1){
					// S branch: setting 1 skips only if line idx of fn was already read, and
					// setting 2 always skips.
					if(op.sceneSkipS == 1)
					{
						// 既読だけ
						sw |= GetReadLog(fn, idx);
					}
					else if(op.sceneSkipS == 2)
					{
						// 選択肢のみ
						sw = true;
					}
				}else
				if(ss[i].IndexOf(op.sceneSkipSaveH) != -1){
					// H branch: setting 1 checks the read state when no tag is set and skips
					// outright when the tag is set. Setting 2 skips only when no tag is set, and
					// never checks the read state.
					if(op.sceneSkipH == 1)
					{
						if(!tag)
						{
							sw |= GetReadLog(fn, idx);
						}else{
							// 選択肢のみ
							sw = true;
						}
					}
					else if(op.sceneSkipH == 2)
					{
						if(!tag)
						{
							sw = true;
						}
					}
				}
			}
			return sw;
		}

		//-------------------

		public bool sceneSkipSave(string tgs, AdvOptionDataSet op)
		{
			// Records every non-empty label that contains the S or H marker. Empty parts from a
			// trailing ';' are skipped. The result reflects only the last recorded label: with S01
			// already seen and S02 new, "S01;S02" returns false.
			bool sw = false;
			string[] ss = tgs.Split(';');
			foreach(string tg in ss)
			{
				if(!string.IsNullOrEmpty(tg))
				{
					if(tg.IndexOf(op.sceneSkipSaveS) != -1 || tg.IndexOf(op.sceneSkipSaveH) != -1){
						sw = SetSceneLog(tg);
					}
				}
			}
			return sw;
		}
	}

    //--------------------------------------------------

    [DataContract]
	public class AdvDataControlUser
	{
		#region call inner
		/// <summary>
		/// One saved return point in the call stack: scenario file, line index, and a call flag.
		/// </summary>
		[DataContract]
		public class CALLSTACKS
		{
            [DataMember]
            public string file;
            [DataMember]
            public int index;
            [DataMember]
            public bool isCall;

            public CALLSTACKS()
			{
				file = "";
				index = 0;
				isCall = false;
			}
			public CALLSTACKS(CALLSTACKS c)
			{
				file = c.file;
				index = c.index;
				isCall = c.isCall;
			}
			public CALLSTACKS(string s, int n, bool c)
			{
				file = s;
				index = n;
				isCall = c;
			}
		}
		#endregion

		//--------------------

		[DataMember]
		public int indexNum = 0;
        [DataMember]
        public int indexMax = 0;

		[DataMember]
		public string filename = "";

		[DataMember]
		public string jumpfile = "";
		[DataMember]
		public string jumplabel = "";

		[DataMember]
		public bool onLoaded;

		[DataMember]
		public bool indexerMode;
		[DataMember]
		public AdvDataControlIndexer indexerData;

		[DataMember]
		public ViewControlData stage;

		// ロード要素
		[DataMember]
		public Dictionary<string, string> scenarioLog;

        // <Xml.ext> 読み込みWEBGLパス
        [DataMember]
        public XmlDataBase xmlbase;

		// ロックコントロール用 //

		[IgnoreDataMember]
		public bool LockSkipButton = false;
		[IgnoreDataMember]
		public bool LockSkipControl = false;
		/// <summary>
		/// These lock flags are excluded from saved data. With DataContractSerializer they come
		/// back as type defaults after loading, so LockSkipAuto would be 0 rather than -1.
		/// </summary>
		[IgnoreDataMember]
		public int LockSkipAuto = -1;
		[IgnoreDataMember]
		public bool LockAutoButton = false;
		[IgnoreDataMember]
		public bool LockJumpButton = false;
		[IgnoreDataMember]
		public bool LockSaveLoad = false;
		[IgnoreDataMember]
		public bool LockSkip = false;
		[IgnoreDataMember]
		public bool LockJump = false;

		// コールスタック

		[DataMember]
		public List<CALLSTACKS> callStack;

		//-------------------

		[DataMember]
		public bool IsCall = false;

		//-------------------

        [IgnoreDataMember]
        public bool isLoaded = false;

        /// <summary>
        /// Runtime-only state that is not saved. CanvasUIHandler.Start reads advMode and
        /// RecollectionMode to decide whether the save and load buttons are enabled.
        /// </summary>
        [IgnoreDataMember]
        public bool RecollectionMode = false;

        [IgnoreDataMember]
        public AdvMode advMode = AdvMode.normal;
        [IgnoreDataMember]
        public AdvStageStatus stageStatus = AdvStageStatus.start;

        //-------------------

        public AdvDataControlUser()
		{
			// Sets every member explicitly. onLoaded is left at false and stage at null, so stage
			// must be assigned before it is used.
			indexNum = 0;
            indexMax = 0;
			
			filename = "";
			jumpfile = "";
			jumplabel = "";
			
			indexerMode = false;
			indexerData = new AdvDataControlIndexer();

			scenarioLog = new Dictionary<string, string>();
			callStack = new List<CALLSTACKS>();
			IsCall = false;

			LockSkipButton = false;
			LockSkipControl = false;
			LockSkipAuto = -1;
			LockAutoButton = false;
			LockJumpButton = false;
			LockSaveLoad = false;
			LockSkip = false;
			LockJump = false;

			isLoaded = false;
            RecollectionMode = false;

            advMode = AdvMode.normal;
            stageStatus = AdvStageStatus.start;
            xmlbase = new XmlDataBase();
        }

		/// <summary>
		/// Releases only the four button and control locks. LockSkipAuto, LockSaveLoad, LockSkip
		/// and LockJump keep their values.
		/// </summary>
		public void SetLockRelease()
		{
			LockSkipButton = false;
			LockSkipControl = false;
			LockAutoButton = false;
			LockJumpButton = false;

			CDebug.Logx(CDEnum.ADV, "AdvDataControlUser.SetLockRelease");
		}

		//-------------------

		// シーンログ
		public bool SetSceneLog(string fn)
		{
			// Returns true when the label is newly added and false when it was already present.
			// This is the opposite of AdvDataControlSystem.SetSceneLog, so check which one a
			// caller uses. The dictionary is used as a set, with key and value equal.
			if (string.IsNullOrEmpty(fn))
			{
				return false;
			}
			if(!scenarioLog.ContainsKey(fn))
			{
				scenarioLog[fn] = fn;
				return true;
			}
			return false;
		}
        
		//
		public bool GetSceneLog(string fn)
		{
			if (string.IsNullOrEmpty(fn))
			{
				return false;
			}
			return scenarioLog.ContainsKey(fn);
		}

		// シーンログ
		public bool CheckSceneLog(string fn)
		{
			if (string.IsNullOrEmpty(fn))
			{
				return false;
			}
			return scenarioLog.ContainsKey(fn);
		}
        
        // シーンログ
		public void RemoveSceneLog(string fn)
		{
			if (string.IsNullOrEmpty(fn))
			{
				return;
			}
			// The presence check keeps the early return explicit; Dictionary.Remove also returns
			// false for a missing key without throwing.
			if(!scenarioLog.ContainsKey(fn))
			{
				return;
			}
			scenarioLog.Remove(fn);
		}

        public void ClearSceneLog()
        {
            scenarioLog.Clear();
        }

        //-------------------

        //
        public void stackCall(string s, int n, bool c)
		{
			// The test runs before the add, so the stack holds at most 11 entries. At a count of
			// 11, the oldest entry is dropped and the new one brings it back to 11.
			if(callStack.Count > 10)
			{
				callStack.RemoveAt(0);
			}
			callStack.Add( new CALLSTACKS(s,n,c) );
			UnityEngine.Debug.Log("stackCall.callStack= "+callStack.Count);
		}
		
		//
		public CALLSTACKS returnCall()
		{
			// Pops the most recent entry (last in, first out). On an empty stack it throws
			// ArgumentOutOfRangeException, so check IsEnableCallStack first.
			CALLSTACKS c = callStack[callStack.Count-1];
			callStack.RemoveAt(callStack.Count-1);
			UnityEngine.Debug.Log("returnCall.callStack= "+c.file+"/"+c.index+"/"+callStack.Count);
			return c;
		}

		//
		public bool IsEnableCallStack{
			get{
				return callStack.Count>0;
			}
		}
	}
}
#endregion
