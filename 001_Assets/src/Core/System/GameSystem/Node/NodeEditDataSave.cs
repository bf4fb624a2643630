/*
 * Flattens the editor's live node graph into a serializable snapshot. The constructor walks
 * NodeEditData's nodes and wraps each one in a NodeSave holding its position, data, group size and
 * group links, alongside the id counter and sub-node flag. The find methods search that list in
 * order with List.Find, by id, guid or name, and return the first match. NodeDataSave later turns
 * this snapshot into a guid-keyed dictionary, and NodeEditSystemData reads it to rebuild its node
 * database.
 */
using System.Collections.Generic;
using System.Runtime.Serialization;
using UnityEngine;

/**
 * 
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

 // ゲーム用に変更されているので注意
namespace CoreSystem.RootManager {

    [DataContract]
    public class NodeEditDataSave {
        /// <summary>
        /// IDの数値
        /// </summary>
        [DataMember]
        public int idcounter;

        /// <summary>
        /// 各ノードの情報
        /// </summary>
        [DataMember]
        public List<NodeSave> nodes;

        [DataMember]
        public bool subNode;



        /// <summary>
        /// ゲーム内用のノード。
        /// </summary>
        [DataContract]
        public class NodeSave {
            /// <summary>
            /// 位置
            /// </summary>
            [DataMember]
            public Position2D position;

            /// <summary>
            /// データ
            /// </summary>
            [DataMember]
            public RootManagerDataNode data;

            /// <summary>
            /// グループノードサイズ
            /// </summary>
            [DataMember]
            public Position2D groupSize;



            /// <summary>
            /// グループに含めるノードたち
            /// </summary>
            [DataMember]
            public List<string> groupGuidList;

            /// <summary>
            /// グループ
            /// </summary>
            [DataMember]
            public string groupGuid;

            /// <summary>
            /// コンストラクタ
            /// </summary>
            public NodeSave() {
                position = new Position2D();
                // A NodeSave built by this constructor has no data. Every find method dereferences
                // data on each entry it checks, so such an entry must be filled before any search
                // or it throws NullReferenceException.
                data = null;
                groupSize = new Position2D();

                groupGuidList = null;
                groupGuid = "";
            }

            /// <summary>
            /// コンストラクタ
            /// </summary>
            /// <param name="n"></param>
            public NodeSave(Node n) {
                // Position, data and group size are built as new objects from the node's values.
                // groupGuidList below is the node's own list reference, so later edits to the
                // node's group membership show through this snapshot.
                position = new Position2D(n.position);
                data = new RootManagerDataNode(n.data);
                groupSize = new Position2D(n.groupSize);

                groupGuidList = n.groupGuidList;
                groupGuid = n.groupGuid;
            }

        }




        /// <summary>
        /// コンストラクタ
        /// </summary>
        public NodeEditDataSave() {
            nodes = new List<NodeSave>();
            subNode = false;
        }

        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="d"></param>
        public NodeEditDataSave(NodeEditData d) {
            // idcounter is kept for the editor only; NodeDataSave's conversion does not carry it
            // over.
            idcounter = d.idcounter;
            subNode = d.subNode;
            nodes = new List<NodeSave>();

            foreach (Node n in d.nodes) {
                nodes.Add(new NodeSave(n));
            }

        }

        /// <summary>
        /// 検索
        /// </summary>
        /// <param name="id"></param>
        /// <returns></returns>
        public NodeSave findNodes(int id) {
            // List.Find checks entries in list order and returns null when nothing matches.
            return nodes.Find(
                delegate (NodeSave a) {
                    return (a.data.id == id);
                }
                );

        }


        /// <summary>
        /// グローバルIDで検索
        /// </summary>
        /// <param name="id"></param>
        /// <returns></returns>
        public NodeSave findNodesGuid(string id) {
            return nodes.Find(
                delegate (NodeSave a) {
                    return (a.data.guid == id);
                }
                );

        }

        /// <summary>
        /// GUID探し。
        /// </summary>
        /// <param name="id"></param>
        /// <returns></returns>
        public string findGuid(int id) {
            NodeSave ns = nodes.Find(
                delegate (NodeSave a) {
                    return (a.data.id == id);
                }
                );

            // Returns an empty string rather than null when no node has the id, the same as
            // NodeDataSave.FindGuid.
            return ns == null ? "" : ns.data.guid;
        }


        /// <summary>
        /// GUID探し。
        /// </summary>
        /// <param name="name"></param>
        /// <returns></returns>
        public string findGuid(string name) {
            NodeSave ns = nodes.Find(
                delegate (NodeSave a) {
                    return (a.data.Name == name);
                }
                );

            return ns == null ? "" : ns.data.guid;
        }


        /// <summary>
        /// グローバルIDでノードを返す
        /// </summary>
        /// <param name="guid"></param>
        /// <returns></returns>
        public RootManagerDataNode findNodeDatas(string guid) {
            NodeSave ns = nodes.Find(
                delegate (NodeSave a) {
                    return (a.data.guid == guid);
                }
                );

            // Unlike findNodesGuid, this returns only the node's data, or null for an unknown
            // guid.
            return ns == null ? null : ns.data;
        }
    }

}
