/*
 * Builds the game-side lookup for one node file. The constructor turns the editor's saved node
 * list into a dictionary keyed by each node's guid, and the Find methods answer queries by guid,
 * numeric id or name. The static using lets the nested NodeSave type be written here without
 * qualification. Guid lookups hit the dictionary directly, while id and name lookups scan every
 * value.
 */
using System.Collections.Generic;
using System.Runtime.Serialization;
using static CoreSystem.RootManager.NodeEditDataSave;

/**
 * ノードエディタにおける現在の全ノードの情報を保持する。
 * 
 * ゲーム内データに渡すためのセーブ用データ
 * 
 * 20200203
 * 
 * NodeEditData.csに所属
 * 
 * 
 */



namespace CoreSystem.RootManager {
    [DataContract]
    public class NodeDataSave {
        /// <summary>
        /// 各ノードの情報
        /// </summary>
        [DataMember]
        public Dictionary<string, RootManagerDataNode> nodes;

        [DataMember]
        public bool subNode;


        /// <summary>
        /// コンストラクタ
        /// </summary>
        public NodeDataSave() {
            nodes = new Dictionary<string, RootManagerDataNode>();
            subNode = false;
        }

        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="d"></param>
        public NodeDataSave(NodeEditDataSave d) {
            subNode = d.subNode;
            nodes = new Dictionary<string, RootManagerDataNode>();

            foreach (NodeSave n in d.nodes) {
                // Add throws ArgumentException if two saved nodes share a guid, so the source list
                // must hold unique guids.
                nodes.Add(n.data.guid, new RootManagerDataNode(n.data));
            }
        }

        /// <summary>
        /// 検索
        /// </summary>
        /// <param name="id"></param>
        /// <returns></returns>
        public RootManagerDataNode FindNodes(int id) {

            RootManagerDataNode node = null;

            // This is a linear scan. If several nodes share the id, the first one the dictionary
            // enumerates wins, and null comes back when none match.
            foreach (var item in nodes.Values) {
                if (item.id == id) {
                    node = item;
                    break;
                }
            }
            return node;
        }


        /// <summary>
        /// グローバルIDで検索
        /// </summary>
        /// <param name="guid"></param>
        /// <returns></returns>
        public RootManagerDataNode FindNodesGuid(string guid) {
            // Returns null for an unknown guid instead of throwing as the indexer would.
            return nodes.ContainsKey(guid) ? nodes[guid] : null;
        }

        /// <summary>
        /// GUID探し。
        /// </summary>
        /// <param name="id"></param>
        /// <returns></returns>
        public string FindGuid(int id) {
            // An empty string, not null, means no node had this id; the name overload below works
            // the same way.
            string ret = "";


            foreach (var item in nodes.Values) {
                if (item.id == id) {
                    ret = item.guid;
                    break;
                }
            }

            return ret;
        }


        /// <summary>
        /// GUID探し。
        /// </summary>
        /// <param name="name"></param>
        /// <returns></returns>
        public string FindGuid(string name) {
            string ret = "";

            foreach (var item in nodes.Values) {
                if (item.Name == name) {
                    ret = item.guid;
                    break;
                }
            }

            return ret;
        }
    }
}
