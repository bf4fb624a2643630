/*
 * Holds the editor's project-wide settings: start node names, name lists, the sflg and ssflg
 * arrays, version info, file names, screenSize and NodeDB, which is a flat index of every node
 * across files. SetNodeDB rebuilds that index from the per-file edit saves. The FindGuid overloads
 * resolve an id or name within a named file to a guid. Set pulls values from another instance, and
 * GetNodeSystemData produces the separate NodeSystemDataSave that the game loads.
 */
using Newtonsoft.Json;
using System.Collections.Generic;
using System.Runtime.Serialization;
/**
 * 
 * ノードエディタにおけるシステム設定データ
 * 
 * 20200203
 * 
 * NodeEditData.csに所属
 * 
 * 
 */

namespace CoreSystem.RootManager {
    [DataContract]
    public class NodeEditSystemData {
        /// <summary>
        /// 初期開始ノード
        /// </summary>
        [DataMember]
        public string startNode;

        /// <summary>
        /// 初期開始ノードの名前？
        /// </summary>
        [DataMember]
        public string startRootNode;

        /// <summary>
        /// セーブ用フラグ名
        /// </summary>
        [DataMember]
        public List<string> saveTitle;

        /// <summary>
        /// 選択肢名
        /// </summary>
        [DataMember]
        public List<string> selectNames;

        /// <summary>
        /// イベントで使用するクラス型
        /// </summary>
        [DataMember]
        public List<string> eventClass;

        /// <summary>
        /// 数値フラグ
        /// </summary>
        [DataMember]
        public int[] sflg;

        /// <summary>
        /// 文字フラグ
        /// </summary>
        [DataMember]
        public string[] ssflg;

        /// <summary>
        /// ゲームのバージョン情報
        /// </summary>
        [DataMember]
        public GameVersions gameVersions;


        /// <summary>
        /// ルートファイル名
        /// </summary>
        [DataMember]
        public string rootFile;

        /// <summary>
        /// サブファイル名
        /// </summary>
        [DataMember]
        public List<string> subFile;

        [DataMember]
        public int[] screenSize;


        /// <summary>
        /// ファイルごとのノードデータベース
        /// </summary>
        [DataMember]
        public HashSet<DNodeBDatas> NodeDB;

        /// <summary>
        /// コンストラクタ
        /// </summary>
        public NodeEditSystemData() {
            // Set never touches either start name, and only startNode reaches the game copy.
            startNode = "rootnode";
            startRootNode = "nodedatas";

            saveTitle = new List<string>();
            selectNames = new List<string>();
            eventClass = new List<string>();
            NodeDB = new HashSet<DNodeBDatas>();

            //セーブに直接使わないかもしれないから、IgnoreDataMember外しておく

            sflg = new int[20];
            // Set and GetNodeSystemData copy exactly sflg.Length and ssflg.Length entries, 20 and
            // 10 here, so these sizes decide how many flags pass through.
            ssflg = new string[10];

            gameVersions = new GameVersions();
            rootFile = "";
            subFile = new List<string>();

            screenSize = new int[2];

            screenSize[0] = 10000;
            screenSize[1] = 10000;
        }

        /// <summary>
        /// セット
        /// </summary>
        /// <param name="d"></param>
        public void Set(NodeEditSystemData d) {
            // The lists and NodeDB are cleared and refilled rather than replaced, so any other
            // holder of these collections sees the new contents. startNode, startRootNode,
            // rootFile and subFile are left as they were.
            saveTitle.Clear();
            foreach (string item in d.saveTitle) {
                saveTitle.Add(item);
            }

            selectNames.Clear();
            foreach (string item in d.selectNames) {
                selectNames.Add(item);
            }

            eventClass.Clear();
            foreach (string item in d.eventClass) {
                eventClass.Add(item);
            }

            // Reads d's arrays up to this instance's lengths. d.sflg needs at least 20 and d.ssflg
            // at least 10 entries, or IndexOutOfRangeException is thrown; extra entries are
            // ignored. screenSize likewise needs two.
            for (int i = 0; i < sflg.Length; i++) {
                sflg[i] = d.sflg[i];
            }

            for (int i = 0; i < ssflg.Length; i++) {
                ssflg[i] = d.ssflg[i];
            }

            gameVersions.Set(d.gameVersions);

            screenSize[0] = d.screenSize[0];
            screenSize[1] = d.screenSize[1];

            NodeDB.Clear();
            foreach (var item in d.NodeDB) {
                // Each entry goes through DNodeBDatas' copy constructor, so this set shares no
                // entry objects with d.
                NodeDB.Add(new DNodeBDatas(item));
            }
        }



        /// <summary>
        /// GUID検索
        /// </summary>
        /// <param name="id"></param>
        /// <param name="file"></param>
        /// <returns></returns>
        public string FindGuid(int id, string file) {
            string ret = "";
            // This is a linear scan in which both id and file must match. An empty string means no
            // entry did.
            foreach (DNodeBDatas item in NodeDB) {
                if (item.id == id && item.file == file) {
                    ret = item.guid;
                    break;
                }
            }
            return ret;
        }

        /// <summary>
        /// GUID検索
        /// </summary>
        /// <param name="name"></param>
        /// <param name="file"></param>
        /// <returns></returns>
        public string FindGuid(string name, string file) {
            string ret = "";
            foreach (DNodeBDatas item in NodeDB) {
                if (item.name == name && item.file == file) {
                    ret = item.guid;
                    break;
                }
            }
            return ret;
        }

        /// <summary>
        /// ノードデータベースのセット
        /// </summary>
        /// <param name="d"></param>
        public void SetNodeDB(Dictionary<string, NodeEditDataSave> d) {
            // The index is rebuilt from scratch. Every saved node in every file yields one entry
            // with its guid, id, name and the file key. For example, id 3 in file "stage1" becomes
            // the entry that FindGuid(3, "stage1") finds.
            NodeDB.Clear();
            foreach (KeyValuePair<string, NodeEditDataSave> item in d) {
                foreach (NodeEditDataSave.NodeSave nd in item.Value.nodes) {
                    DNodeBDatas db = new DNodeBDatas();
                    db.guid = nd.data.guid;
                    db.id = nd.data.id;
                    db.name = nd.data.Name;
                    db.file = item.Key;
                    NodeDB.Add(db);
                }
            }
        }

        /// <summary>
        /// システムデータ取得。
        /// 
        /// ゲーム用のデータに変換。
        /// </summary>
        /// <returns></returns>
        public NodeSystemDataSave GetNodeSystemData() {
            NodeSystemDataSave ret = new NodeSystemDataSave();

            ret.startNode = startNode;
            ret.saveTitle = new List<string>(saveTitle);
            ret.selectNames = new List<string>(selectNames);
            ret.eventClass = new List<string>(eventClass);
            ret.NodeDB = new HashSet<DNodeBDatas>();
            foreach (var item in NodeDB) {
                ret.NodeDB.Add(new DNodeBDatas(item));
            }

            // The game copy's 50-slot default arrays are replaced with 20- and 10-slot arrays
            // filled from this instance, so the result's flag arrays have these lengths.
            ret.sflg = new int[20];
            for (int i = 0; i < ret.sflg.Length; i++) {
                ret.sflg[i] = sflg[i];
            }

            ret.ssflg = new string[10];
            for (int i = 0; i < ret.ssflg.Length; i++) {
                ret.ssflg[i] = ssflg[i];
            }

            // Versions go through the GameVersions copy constructor. startRootNode and screenSize
            // are not part of the game copy.
            ret.gameVersions = new GameVersions(gameVersions);
            ret.rootFile = rootFile;
            ret.subFile = new List<string>(subFile);

            return ret;
        }
    }

}
