/*
 * Route-manager state that goes into a save. It holds the current, next and previous node
 * positions, a list of node entries, a recall dictionary, and reservation strings for jumps.
 * isNodeData identifies a position by script file and node guid plus a counter, and stores file
 * names without directory or extension. The constructor fills every field so a fresh set has no
 * null members, and addInit recreates isNodes when it is null.
 */
using System.IO;
using System.Collections.Generic;
using System.Runtime.Serialization;
using CoreSystem.AdvSystem;

namespace CoreSystem.RootManager
{
    //ルート管理 データセーブクラス
    [DataContract]
    public class RootManagerSaveSet
    {
        //------【セーブ・ロードで使用】-------//

        [DataMember]
        public string NodeName;          //  現在のノード名
        [DataMember]
        public int loadmode;        //  ロードモード
        [DataMember]
        public int status;
        [DataMember]
        public string loadSceneName;
        [DataMember]
        public string SaveName;
        [DataMember]
        public string SaveSubName;
        [DataMember]
        public string over;         //  予約ジャンプ先フラグ
        [DataMember]
        public string[] overflag;   //  記録フラグ

        [DataMember]
        public int snapNode;        //  ノードスナップショット
        [DataMember]
        public int debug;   //デバッグフラグ
        [DataMember]
        public List<isNodeData> isNodes;

        [DataMember]
        public isNodeData currentNode;

        [DataMember]
        public isNodeData nextNode;

        [DataMember]
        public isNodeData prevNode;

        [DataMember]
        public Dictionary<string, isNodeData> recallList;//  呼び出しリスト

        public RootManagerSaveSet()
        {
            NodeName = "";
            loadmode = 0;
            status = 0;
            loadSceneName = "";
            SaveName = "";
            SaveSubName = "";
            over = "";
            // Four empty reservation slots.
            overflag = new string[] { "", "", "", "" };
            snapNode = -1;
            debug = -1;
            isNodes = new List<isNodeData>();
            // The arguments are guid first and file second, so this starts at guid start with an
            // empty file.
            currentNode = new isNodeData("start", "");
            nextNode = new isNodeData();
            prevNode = new isNodeData();
            recallList = new Dictionary<string, isNodeData>();
        }
        public void addInit()
        {
            // Replaces the list only when it is null; existing entries are kept.
            isNodes ??= new List<isNodeData>();
        }


        [DataContract]
        public class isNodeData
        {
            [DataMember]
            public string file;
            [DataMember]
            public string guid;
            [DataMember]
            public int count;

            public isNodeData()
            {
                Reset();
            }

            public isNodeData(isNodeData d)
            {
                Set(d);
            }
            public isNodeData(string d, string f)
            {
                Set(d, f);
            }

            public void Reset()
            {
                file = "";
                // A reset entry uses guid init, which differs from the start guid of a fresh
                // currentNode.
                guid = "init";
                count = 0;
            }

            public void Set(isNodeData d)
            {
                // Stored file names lose their path and extension, so scripts/ch1.bin becomes ch1.
                file = System.IO.Path.GetFileNameWithoutExtension(d.file);
                guid = d.guid;
                count = d.count;
            }
            /// <summary>
            /// Changes the guid and zeroes the count but keeps the file.
            /// </summary>
            public void Set(string d)
            {
                guid = d;
                count = 0;
            }
            public void Set(string d, string f)
            {
                file = System.IO.Path.GetFileNameWithoutExtension(f);
                guid = d;
                count = 0;
            }

            /// <summary>
            /// Matching ignores count, so entries with the same file and guid match whatever their
            /// counts.
            /// </summary>
            public bool Contains(isNodeData d)
            {
                return (file == d.file && this.guid == d.guid);
            }
        }

        public enum NodeType
        {
            id = 0,
            name = 0,
        }
    }
}
