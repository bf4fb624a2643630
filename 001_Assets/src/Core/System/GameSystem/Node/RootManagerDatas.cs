/*
 * Bundles everything the game-side manager loads: one NodeSystemDataSave for project settings and
 * one NodeDataSave per node file, keyed by the file name it was read from.
 */
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace CoreSystem.RootManager {

    /// <summary>
    /// ゲーム側のマネージャーにロードさせる用の全情報クラス
    /// 
    /// Jsonシリアライズ化
    /// </summary>
    [DataContract]
    public class RootManagerDatas {
        [DataMember]
        public NodeSystemDataSave nodeSystem;
        [DataMember]
        public Dictionary<string, NodeDataSave> nodeData;


        /// <summary>
        /// nodeSystem stays null until SetNodeEditSystemData is called; only the file map is
        /// created here.
        /// </summary>
        public RootManagerDatas() {
            nodeData = new Dictionary<string, NodeDataSave>();
        }


        /// <summary>
        /// ノードセーブデータセット
        /// </summary>
        /// <param name="nd"></param>
        public void SetNodeEditSystemData(NodeSystemDataSave nd) {
            nodeSystem = nd;
        }

        /// <summary>
        /// ノードデータ追加
        /// 
        /// 読み込んだファイル名をキーにしている。ファイル名で呼び出す方式になった。
        /// </summary>
        /// <param name="nm"></param>
        /// <param name="nd"></param>
        public void AddNodeDataSave(string nm, NodeDataSave nd) {
            // The indexer overwrites any existing entry for the same file name instead of throwing
            // as Add would.
            nodeData[nm] = nd;
        }

        /// <summary>
        /// ノードセーブデータ取得
        /// 
        /// 読み込んだファイル名をキーにしている。ファイル名で呼び出す方式になった。
        /// </summary>
        /// <param name="nm"></param>
        /// <returns></returns>
        public NodeDataSave GetNodeDataSave(string nm) {
            // Null is returned for an unknown file name; a null name throws ArgumentNullException.
            return nodeData.ContainsKey(nm) ? nodeData[nm] : null;
        }

        /// <summary>
        /// ノードに登録されているシーン名検索
        /// </summary>
        /// <returns></returns>
        public string[] GetAllScene() {
            var ssbl = new List<string>();
            return ssbl.ToArray();
        }
    }
}
