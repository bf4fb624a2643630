/*
 * Data contracts for the route node editor: small serializable records for rectangles, positions,
 * node types, brief node data and version numbers, plus NodeEditData, which owns the editor's node
 * graph. NodeEditData keeps the nodes list and a guid-keyed dictionary over the same nodes, and
 * every add, replace, remove and clear goes through its helpers so the two stay in step. Node ids
 * come from idcounter, which rises by one on each create or copy. SetNodeEditData rebuilds the
 * graph from saved data, and the selection list is kept apart from the node storage.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using System.Runtime.Serialization;


namespace CoreSystem.RootManager
{
    //エディター座標データ
    [DataContract]
    public class RectSerializer
    {
        /// <summary>
        /// x, y, w and h hold a Unity Rect's x, y, width and height as plain data members, so a
        /// rectangle can go through the DataContract serializer.
        /// </summary>
        [DataMember]
        public float x;
        [DataMember]
        public float y;
        [DataMember]
        public float w;
        [DataMember]
        public float h;

        public RectSerializer()
        {
            x = 0;
            y = 0;
            w = 0;
            h = 0;
        }
        public RectSerializer(float x, float y, float w, float h)
        {
            this.x = x;
            this.y = y;
            this.w = w;
            this.h = h;
        }
        //コピーコンストラクタ
        public RectSerializer(RectSerializer d)
        {
            x = d.x;
            y = d.y;
            w = d.w;
            h = d.h;
        }
        /// <summary>
        /// toRect rebuilds a Rect from the same four values, so converting a Rect in and back out
        /// gives an equal Rect.
        /// </summary>
        public RectSerializer(Rect d)
        {
            x = d.x;
            y = d.y;
            w = d.width;
            h = d.height;
        }
        public Rect toRect()
        {
            return new Rect(x, y, w, h);
        }
    }
    //エディター座標データ
    [DataContract]
    public class Position2D
    {
        /// <summary>
        /// Holds a 2D point as serializable fields. The Vector2 constructor copies both components,
        /// and the copy constructor yields an independent instance.
        /// </summary>
        [DataMember]
        public float x;
        [DataMember]
        public float y;

        public Position2D()
        {
            x = 0;
            y = 0;
        }
        public Position2D(float _x,float _y)
        {
            x = _x;
            y = _y;
        }
        //コピーコンストラクタ
        public Position2D(Position2D d)
        {
            x = d.x;
            y = d.y;
        }
        public Position2D(Vector2 d)
        {
            x = d.x;
            y = d.y;
        }
    }

    [DataContract]
    public class NodeType
    {
        /// <summary>
        /// The three strings default to empty rather than null, so a new instance can be compared
        /// or concatenated without null checks.
        /// </summary>
        [DataMember]
        public string Types;
        [DataMember]
        public string Events;
        [DataMember]
        public string Files;

        public NodeType()
        {
            Types = "";
            Events = "";
            Files = "";
        }
        public NodeType(string t, string e, string f)
        {
            Types = t;
            Events = e;
            Files = f;
        }
        //コピーコンストラクタ
        public NodeType(NodeType d)
        {
            Types = d.Types;
            Events = d.Events;
            Files = d.Files;
        }
    }

    [DataContract]
    public class DNodeBDatas
    {
        /// <summary>
        /// The default constructor sets id to -1 and the strings to empty.
        /// </summary>
        [DataMember]
        public string guid;
        [DataMember]
        public int id;
        [DataMember]
        public string name;
        [DataMember]
        public string file;

        public DNodeBDatas()
        {
            guid = "";
            id = -1;
            name = "";
            file = "";
        }
        //コピーコンストラクタ
        public DNodeBDatas(DNodeBDatas d)
        {
            guid = d.guid;
            id = d.id;
            name = d.name;
            file = d.file;
        }
        /// <summary>
        /// The parameter order is guid, file, id, name, which differs from the field order; a call
        /// must pass the file second.
        /// </summary>
        public DNodeBDatas(string g,string f, int  i, string n)
        {
            guid = g;
            id = i;
            name = n;
            file = f;
        }
    }


    [DataContract]
    public class GameVersions
    {
        /// <summary>
        /// A new instance starts at game version 0.0 and system version 2.0 with empty strings.
        /// </summary>
        [DataMember]
        public int gameMajor;
        [DataMember]
        public int gameMiner;
        [DataMember]
        public string gameString;
        [DataMember]
        public int systemMajor;
        [DataMember]
        public int systemMiner;
        [DataMember]
        public string  optionString;
                
        public GameVersions()
        {
            gameMajor = 0;
            gameMiner = 0;
            gameString = "";
            systemMajor = 2;
            systemMiner = 0;
            optionString = "";
        }

        public GameVersions(GameVersions d)
        {
            gameMajor = d.gameMajor;
            gameMiner = d.gameMiner;
            gameString = d.gameString;
            systemMajor = d.systemMajor;
            systemMiner = d.systemMiner;
            optionString = d.optionString;
        }

        /// <summary>
        /// Copies the same six fields as the copy constructor but into this existing instance, so
        /// every reference to it sees the new values.
        /// </summary>
        public void Set(GameVersions d)
        {
            gameMajor = d.gameMajor;
            gameMiner = d.gameMiner;
            gameString = d.gameString;
            systemMajor = d.systemMajor;
            systemMiner = d.systemMiner;
            optionString = d.optionString;
        }
    }

    [DataContract]
    public class NodeEditData
    {
        [DataMember]
        public string nodeName;
        [DataMember]
        public Node selection;
        [DataMember]
        public List<Node> tagetSelections;
        /// <summary>
        /// Starts at -1 in the constructor.
        /// </summary>
        [DataMember]
        public int connecting;
        /// <summary>
        /// The next id to hand out; nodeCreate and nodeCopy give it to the new node and then add
        /// one.
        /// </summary>
        [DataMember]
        public int idcounter;
        [DataMember]
        public List<Node> nodes;
        [DataMember]
        public bool viewMemo;
        [DataMember]
        public bool viewColor;
        [DataMember]
        public bool subNode;
        [DataMember]
        public int addCount;

        /// <summary>
        /// Index from guid to node over the same objects as nodes. It is not serialized, and it
        /// only stays correct while nodes is changed through AddNodes, RemoveNodes, SeNodes and
        /// ClearNodes.
        /// </summary>
        [IgnoreDataMember]
        private Dictionary<string, Node> _nodeDB;
        /// <summary>
        /// The first selected node, or null when nothing is selected.
        /// </summary>
        [IgnoreDataMember]
        public Node tagetSelection
        {
            get
            {
                if (tagetSelections.Count == 0)
                {
                    return null;
                }
                else
                {
                    return tagetSelections[0];
                }
            }
        }

        [IgnoreDataMember]
        public bool IsTagetSelections
        {
            get
            {
                return tagetSelections.Count > 0;
            }
        }
        [IgnoreDataMember]
        public bool IsTagetSelectionsOnes
        {
            get
            {
                return tagetSelections.Count == 1;
            }
        }
        //初期化子
        public NodeEditData()
        {
            this.nodeName = "";
            this.selection = null;
            this.tagetSelections = new List<Node>();
            this.connecting = -1;
            this.idcounter = 0;
            this.nodes = new List<Node>();
            this._nodeDB = new Dictionary<string, Node>();
            // _nodeDB must be created first because SeNodes clears it; here SeNodes only adopts
            // the empty list.
            SeNodes(nodes);
            this.subNode = false;
            this.addCount = 0;

            viewMemo = false;
            viewColor = false;
        }
        public void ClearTagetSelections()
        {
            tagetSelections.Clear();

        }
        public void SetTagetSelections(Node nd)
        {
            SetTagetSelections(nd, false);
        }
        /// <summary>
        /// With b false the selection is replaced by nd; with b true nd is added to it. A node that
        /// is already selected is not added twice, so selecting A, then B with b true, then A again
        /// with b true leaves [A, B].
        /// </summary>
        public void SetTagetSelections(Node nd,bool b)
        {
            if (!b)
            {
                tagetSelections.Clear();
            }
            if (!tagetSelections.Contains(nd))
            {
                tagetSelections.Add(nd);
            }
        }
        public bool ContainsTagetSelections(Node nd)
        {
            for (int i = 0; i < tagetSelections.Count; i++)
            {
                if (tagetSelections[i] == nd)
                {
                    return true;
                }
            }
            return false;
        }
        public Node nodeCreate(float x, float y, string nm, NodeEditSystemData s)
        {
            // Each new node gets a fresh guid, so AddNodes always appends it instead of replacing
            // an existing node.
            return nodeCreate(x, y, nm, Guid.NewGuid().ToString(), s);
        }
        public Node nodeCreate(float x, float y, string nm, string guid, NodeEditSystemData s)
        {
            // With idcounter at 5, the node gets id 5 and the counter becomes 6.
            RootManagerDataNode rn = new RootManagerDataNode(idcounter, guid);
            rn.Name = nm;

            Node node = new Node(x, y, rn, this);

            AddNodes(node);
            idcounter++;
            return node;
        }
        public Node nodeCopy(Node nd)
        {
            // The copy starts with the source's guid; a new id and guid are set before AddNodes,
            // which would otherwise replace the source node sharing that guid.
            Node node = new Node(nd);
            node.data.id = idcounter;
            node.data.guid = Guid.NewGuid().ToString();
            AddNodes(node);
            idcounter++;
            return node;
        }
        /// <summary>
        /// Finds the node with guid d and gives it a fresh data object with id i and name nm,
        /// keeping its position and group fields. Returns null and changes nothing when d is
        /// unknown.
        /// </summary>
        public Node nodeReset(int i, string d, string nm)
        {
            if (_nodeDB.ContainsKey(d))
            {
                Node node = _nodeDB[d];
                node.data = new RootManagerDataNode(i, d);
                node.data.Name = nm;
                return node;
            }
            else
            {
                return null;
            }
        }
        /// <summary>
        /// Every node first blanks any output pointing at nd, so no link is left aimed at the
        /// removed guid; then nd leaves both the list and the index. If the guid is not indexed,
        /// nothing changes, but the log line is still written.
        /// </summary>
        public void nodeDelete(Node nd)
        {
            string guid = nd.data.guid;
            if (_nodeDB.ContainsKey(guid))
            {
                foreach (Node node in nodes)
                {
                    node.delTargets(nd);
                }
                RemoveNodes(nd);
            }
            Debug.Log("Delete= " + guid);
        }

        public void ClearNodes()
        {
            nodes.Clear();
            _nodeDB.Clear();
        }

        /// <summary>
        /// Adopts the given list object itself as nodes and rebuilds the index from it; a duplicate
        /// guid in the list makes Dictionary.Add throw.
        /// </summary>
        public void SeNodes(List<Node> nd)
        {
            nodes = nd;
            _nodeDB.Clear();
            foreach (Node node in nodes)
            {
                _nodeDB.Add(node.data.guid, node);
            }
        }

        /// <summary>
        /// A node whose guid is already indexed replaces the old entry at the same list position;
        /// any other node is appended at the end.
        /// </summary>
        public void AddNodes(Node nd)
        {
            if (_nodeDB.ContainsKey(nd.data.guid))
            {
                int ix = nodes.FindIndex(a => a.data.guid == nd.data.guid);
                nodes[ix] = nd;
                _nodeDB[nd.data.guid] = nd;
            }
            else
            {
                nodes.Add(nd);
                _nodeDB.Add(nd.data.guid, nd);
            }
        }
        public void RemoveNodes(Node nd)
        {
            nodes.Remove(nd);
            _nodeDB.Remove(nd.data.guid);
        }

        public Node FindNodes(string guid)
        {
            if (_nodeDB.ContainsKey(guid))
            {
                return _nodeDB[guid];
            }
            else
            {
                return null;
            }
        }
        /// <summary>
        /// Scans the indexed nodes and returns the first with a matching id, or null; nothing here
        /// enforces unique ids.
        /// </summary>
        public Node FindNodes(int id)
        {
            foreach (Node node in _nodeDB.Values)
            {
                if (node.data.id == id)
                {
                    return node;
                }
            }
            return null;
        }
        /// <summary>
        /// A live view of the index's values that follows later adds and removes.
        /// </summary>
        public Dictionary<string, Node>.ValueCollection NodeValues
        {
            get { return _nodeDB.Values; }
        }

        /// <summary>
        /// Clears the current graph and rebuilds it from the save, restoring idcounter so later
        /// nodes keep counting from the saved value. Each saved data object becomes the new node's
        /// data as is, group guids are copied one by one, and groupSize keeps the 200x200 default
        /// from the Node constructor when the save holds none.
        /// </summary>
        public void SetNodeEditData(string nm, NodeEditDataSave d)
        {
            nodeName = nm;
            idcounter = d.idcounter;
            subNode = d.subNode;
            ClearNodes();
            foreach (NodeEditDataSave.NodeSave n in d.nodes)
            {
                Node nd = new Node(n.position.x, n.position.y, n.data, this);
                if (n.groupGuidList != null)
                {
                    foreach (string s in n.groupGuidList)
                    {
                        nd.groupGuidList.Add(s);
                    }
                }
                nd.groupGuid = n.groupGuid;
                if (n.groupSize != null)
                {
                    nd.groupSize = new Vector2(n.groupSize.x, n.groupSize.y);
                }
                AddNodes(nd);
            }
        }
    }
}
