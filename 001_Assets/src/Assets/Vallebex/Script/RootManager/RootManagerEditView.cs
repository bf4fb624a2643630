/*
 * Node is the editor's view of one route node: it wraps a RootManagerDataNode and adds a canvas
 * position, a group box size and the guids of the nodes inside the group. Outgoing links live in
 * data.outNode as guids, and TargetNodesUpdate turns them into Node references through the owning
 * NodeEditData, so it must run after the outputs change. ConnectTo and ConnectToNull do this
 * themselves. The Rect helpers lay out the head, the output rows and the group box, all scaled by
 * the factor pf.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;

namespace CoreSystem.RootManager
{
    public class Node
    {
        public Vector2 position;
        /// <summary>
        /// Fixed size in unscaled units: 128 is the node width and 15 the height of one row.
        /// </summary>
        public Vector2 nodeRect { get { return new Vector2(128, 15); } }
        private NodeEditData _nodeedit;
        public RootManagerDataNode data;
        public List<Node> TargetNodesList = new List<Node>();

        public Vector2 groupSize;
        public List<string> groupGuidList;
        public string groupGuid;

        public Node(float x, float y, RootManagerDataNode da, NodeEditData ow)
        {
            this.data = da;
            this.position = new Vector2(x, y);
            this._nodeedit = ow;
            this.groupSize = new Vector2(200, 200);
            this.groupGuidList = new List<string>();
            this.groupGuid = "";
        }
        /// <summary>
        /// Deep-copies the data and the group guid list but keeps the same owner. TargetNodesList
        /// starts empty until TargetNodesUpdate runs.
        /// </summary>
        public Node(Node nd)
        {
            this.data = new RootManagerDataNode(nd.data);
            this.position = new Vector2(nd.position.x, nd.position.y);
            this._nodeedit = nd._nodeedit;
            this.groupSize = new Vector2(nd.groupSize.x, nd.groupSize.y);
            this.groupGuidList = new List<string>(nd.groupGuidList);
            this.groupGuid = nd.groupGuid;
        }
        private int lockDrug;
        public Vector2 Position
        {
            get { return position; }
            set { position = value; }

        }
        public List<Node> TargetNodes()
        {
            return TargetNodesList;
        }
        /// <summary>
        /// An output whose guid is empty or unknown adds a null entry, so this list keeps the same
        /// indices as data.outNode.
        /// </summary>
        public void TargetNodesUpdate()
        {
            TargetNodesList.Clear();
            foreach (OutNodes o in data.outNode)
            {
                Node nd = _nodeedit.FindNodes(o.guid);
                TargetNodesList.Add(nd);
            }
        }
        /// <summary>
        /// Adds this node's guid to every group whose box strictly contains this node's top-left
        /// point, and removes it from every group that does not. With a group at (100,100) sized
        /// 200x200, a node at (150,250) joins, but one at (300,150) sits on the edge and is
        /// removed.
        /// </summary>
        public void SetGroupTargetNodesUpdate()
        {
            foreach (Node n in _nodeedit.nodes)
            {
                if (n.data.nodeModeType == (int)NodeModeTypes.Goups)
                {
                    if (n.position.x < this.position.x && this.position.x < n.position.x + n.groupSize.x && 
                        n.position.y < this.position.y && this.position.y < n.position.y + n.groupSize.y)
                    {
                        if (!n.groupGuidList.Contains(data.guid))
                        {
                            n.groupGuidList.Add(data.guid);
                        }
                    }
                    else
                    {
                        if (n.groupGuidList.Contains(data.guid))
                        {
                            n.groupGuidList.Remove(data.guid);
                        }
                    }
                }
            }
        }
        public int FindThisNodesIndex(Node n)
        {
            return data.outNode.FindIndex(a => a.guid == n.data.guid);
        }
        public bool TargetCheck(string n)
        {
            return data.outNode.FindIndex(a => a.guid == n) == -1 ? false : true;
        }
        /// <summary>
        /// An index inside the range relinks that output and keeps its label. Any n at or past
        /// Count appends one "next" output at the end, not at position n.
        /// </summary>
        public void ConnectTo(Node target, int n)
        {
            if (n < data.outNode.Count)
            {
                data.outNode[n].guid = target.data.guid;
            }
            else
            {
                data.outNode.Add(new OutNodes("next", target.data.guid));
            }
            TargetNodesUpdate();
        }
        /// <summary>
        /// Adds an output with label nm that points nowhere yet.
        /// </summary>
        public void ConnectToNull(string nm)
        {
            data.outNode.Add(new OutNodes(nm, ""));
            TargetNodesUpdate();
        }

        /// <summary>
        /// Row n sits n+1 rows below the head. At position (10,20) with n=0 and pf=1 the rect
        /// starts at y=35, and hf scales only the height.
        /// </summary>
        public Rect getValusTarget(int n, bool b, float pf, float hf)
        {
            return new Rect(position.x * pf, (position.y + nodeRect.y * (n + 1)) * pf, nodeRect.x * pf, nodeRect.y * hf * pf);
        }

        public Rect getHeadRect(float pf)
        {
            return new Rect(position.x * pf, (position.y) * pf, nodeRect.x * pf, nodeRect.y * pf);
        }

        public Rect getWindowHeadRect(float pf)
        {
            return new Rect(position.x * pf, (position.y) * pf, nodeRect.x * pf, (nodeRect.y + 20) * pf);
        }

        public Rect getWindowRectValusTarget(float pf)
        {
            return getWindowRectValusTarget(data.outNode.Count, pf);
        }
        public Rect getWindowRectValusTarget(int n, float pf)
        {
            // The height is 30, plus 15 per output, plus 11; two outputs give 71 at pf 1.
            return new Rect(position.x * pf, (position.y) * pf, nodeRect.x * pf, (30 + nodeRect.y * n + 11) * pf);
        }

        public static Rect getWindowValusTarget(Node nd, int n, float pf)
        {
            // A negative n gives the label rect just under the title at y+21; otherwise it gives
            // output row n, offset as in getValusTarget.
            float y = n < 0 ? (nd.position.y + 21) * pf : (nd.position.y + 21 + nd.nodeRect.y * (n + 1)) * pf;
            return new Rect((nd.position.x + 4) * pf, y, nd.nodeRect.x * pf, 13 * pf);
        }

        public static Rect getWindowBlankValusTarget(Node nd, int n, float pf)
        {
            // A 6-unit-high strip 4 units below each row, inset 5 units on each side.
            return new Rect((nd.position.x + 5) * pf, (nd.position.y + 25 + nd.nodeRect.y * (n + 1)) * pf, (nd.nodeRect.x - 10) * pf, 6 * pf);
        }

        #region onGUI
        public Rect getHeadRectBlank(float pf)
        {
            return new Rect(position.x * pf, (position.y) * pf, 18 * pf, 18 * pf);
        }
        public Rect getHeadRectGrp(float pf)
        {
            return new Rect(position.x * pf, (position.y) * pf, groupSize.x * pf, groupSize.y * pf);
        }
        /// <summary>
        /// With b true, a 16x16 square in the group box's bottom-right corner; with b false, a
        /// 64x16 strip along its top-left.
        /// </summary>
        public Rect getHeadRectGrpHandle(float pf, bool b)
        {
            if (b)
            {
                return new Rect((position.x + (groupSize.x - 16)) * pf, (position.y + (groupSize.y - 16)) * pf, 16 * pf, 16 * pf);
            }
            else
            {
                return new Rect((position.x) * pf, (position.y) * pf, 16 * 4 * pf, 16 * pf);
            }
        }
        #endregion
        /// <summary>
        /// The box is turned back to unscaled units by dividing by pf, after subtracting xwh from
        /// its size. It is tested against the node's full window rect, or the group box for group
        /// nodes, with strict overlap, so rects that only touch at an edge do not count.
        /// </summary>
        public bool testBoxRect(Vector2 xy, Rect wh, Vector2 xwh, float pf)
        {
            float sw = (wh.width - xwh.x) / pf;
            float sh = (wh.height - xwh.y) / pf;
            float mx = xy.x / pf;
            float my = xy.y / pf;
            Rect nr = getWindowRectValusTarget(data.outNode.Count, 1f);
            if (data.nodeModeType == (int)NodeModeTypes.Goups)
            {
                nr = getHeadRectGrp(1f);
            }
            if ((nr.x + nr.width > mx) && (nr.x < mx + sw) && (nr.y + nr.height > my) && (nr.y < my + sh))
            {
                return true;
            }
            return false;
        }
        /// <summary>
        /// Only the first output pointing at n is blanked, and its slot stays, so the indices of
        /// the outputs after it do not shift.
        /// </summary>
        public void delTargets(Node n)
        {
            int i = data.outNode.FindIndex(a => a.guid == n.data.guid);
            if (i != -1)
            {
                data.outNode[i].guid="";
            }
        }

        /// <summary>
        /// Per axis, returns 0 when adding the offset would take the position below 0, and the
        /// offset itself otherwise; with x at 5 and an offset of -10 the x result is 0.
        /// </summary>
        private Vector2 GetAddPsition(Node n, Vector2 ad)
        {
            return new Vector2(n.Position.x + ad.x < 0 ? 0 : ad.x,
                               n.Position.y + ad.y < 0 ? 0 : ad.y);
        }

        public void OnGUI(float pf)
        {
        }
    }
}
