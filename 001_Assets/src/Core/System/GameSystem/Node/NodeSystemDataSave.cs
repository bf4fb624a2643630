/*
 * Holds the game-side copy of the editor's system settings, which
 * NodeEditSystemData.GetNodeSystemData produces and RootManagerDatas stores. It carries the start
 * node, name lists, flag arrays, version info, file names and the cross-file node index. Its two
 * FindGuid overloads resolve an id or name within a named file to that node's guid.
 */
using System.Collections.Generic;
using System.Runtime.Serialization;

/**
 * 
 * ノードエディタにおけるシステム設定データのセーブデータ
 * 
 * 20200203
 * 
 * NodeEditData.csに所属
 * 
 * 
 */

namespace CoreSystem.RootManager {
    [DataContract]
    public class NodeSystemDataSave {
        /// <summary>
        /// 初期開始ノード
        /// </summary>
        [DataMember]
        public string startNode;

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

        /// <summary>
        /// ファイルごとのノードデータベース
        /// </summary>
        [DataMember]
        public HashSet<DNodeBDatas> NodeDB;

        /// <summary>
        /// コンストラクタ
        /// </summary>
        public NodeSystemDataSave() {
            // Uses the same default start node as the editor settings; there is no startRootNode
            // or screenSize on this side.
            startNode = "rootnode";

            saveTitle = new List<string>();
            selectNames = new List<string>();
            eventClass = new List<string>();
            NodeDB = new HashSet<DNodeBDatas>();

            //セーブに直接使わないかもしれないから、IgnoreDataMember外しておく

            sflg = new int[50];
            // A newly built instance has 50 slots in each flag array, but GetNodeSystemData swaps
            // in arrays of 20 and 10. Code reading these arrays must go by Length.
            ssflg = new string[50];

            gameVersions = new GameVersions();
            rootFile = "";
            subFile = new List<string>();
        }

        /// <summary>
        /// GUID検索
        /// </summary>
        /// <param name="id"></param>
        /// <param name="file"></param>
        /// <returns></returns>
        public string FindGuid(int id, string file) {
            string ret = "";
            foreach (DNodeBDatas item in NodeDB) {
                // Both id and file must match, and the first match in the set's enumeration order
                // wins.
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
            // An empty string means no entry matched the name in that file.
            return ret;
        }


    }


}
