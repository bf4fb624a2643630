/*
 * One node of the route graph, in a form DataContract can serialize. It holds scene settings, BGM
 * handling, event names, options and a list of named outgoing links. Set returns most fields to
 * their defaults. The copy constructor rebuilds a node through setData, which copies the outNode
 * and options lists into new lists. The lookup methods turn a link name into a target guid,
 * falling back to the link named next.
 */
using System.Collections.Generic;
using System.Runtime.Serialization;


namespace CoreSystem.RootManager
{
    //ルートデータのノードクラス
    [DataContract]
    public class RootManagerDataNode
    {
        [DataMember]
        public int id;
        [DataMember]
        public int group;
        [DataMember]
        public string Name = "";
        [DataMember]
        public int saveTitle;
        [DataMember]
        public string Tags = "";

        [DataMember]
        public string sceneEvent = "";
        [DataMember]
        public string sceneName = "";
        [DataMember]
        public int sceneType;
        [DataMember]
        public int flagType;
        [DataMember]
        public bool overthrow;

        /// <summary>
        /// Outgoing links. The lookups below match on OutNodes.name and return OutNodes.guid.
        /// </summary>
        [DataMember]
        public List<OutNodes> outNode;
        [DataMember]
        public string sceneOption;
        [DataMember]
        public List<string> options;

        [DataMember]
        public string nodeEvent = "";
        [DataMember]
        public bool loadImage = false;
        [DataMember]
        public string loadImageFile = "";
        [DataMember]
        public string MainBgm = "";
        [DataMember]
        public float fadeInBgm = 0.5f;
        [DataMember]
        public float fadeOutBgm = 0.5f;
        [DataMember]
        public bool restorBgm = false;
        [DataMember]
        public bool stopBgm = false;
        [DataMember]
        public int nodeModeType;
        [DataMember]
        public bool skipScreen = false;
        [DataMember]
        public bool nodeEnable = true;
        [DataMember]
        public int skipNode = 0;
        [DataMember]
        public bool systemNode = false;
        [DataMember]
        public string? memo = "";
        [DataMember]
        public string? subFile = "";
        [DataMember]
        public string? nodePreEvent = "";
        [DataMember]
        public string? nodePostEvent = "";


        //------------------------------------------
        //僕が新しく追加したデータ
        [DataMember]
        public string guid = "";


        /// <summary>
        /// A default-built node has id 0 and an empty guid.
        /// </summary>
        public RootManagerDataNode()
        {
            Set(0, "");
        }

        public RootManagerDataNode(int id, string guid)
        {
            Set(id, guid);


        }

        public void Set(int id, string guid)
        {
            this.id = id;
            this.group = 0;
            Name = "";
            // New lists are created so that a reset node never shares its link or option list with
            // another node.
            outNode = new List<OutNodes>();
            saveTitle = 0;
            Tags = "";
            sceneEvent = "";
            sceneName = "";
            sceneType = SCENETYPE.none;
            flagType = 0;
            overthrow = false;
            options = new List<string>();
            sceneOption = "";
            nodeEvent = "";
            loadImage = false;
            loadImageFile = "";
            MainBgm = "";
            restorBgm = false;
            stopBgm = false;

            nodeModeType = 0;
            skipScreen = false;
            nodeEnable = true;
            skipNode = 0;
            systemNode = false;
            memo = "";
            subFile = "";
            nodePreEvent = "";
            nodePostEvent = "";

            this.guid = guid;
        }

        /// <summary>
        /// id and guid are copied here because setData leaves both alone. That lets setData replace
        /// a node's content without changing its identity.
        /// </summary>
        public RootManagerDataNode(RootManagerDataNode d)
        {
            id = d.id;
            guid = d.guid;
            setData(d);
        }

        /// <summary>
        /// Prefers the link named next, then the first link, and returns the caller's def only when
        /// there are no links. Example: links [a, next] give next's guid; links [a, b] give a's.
        /// </summary>
        public string GetDefaultGuid(string def = "")
        {
            if (outNode.Count > 0)
            {
                int n = outNode.FindIndex(a => a.name == "next");
                if (n != -1)
                {
                    def = outNode[n].guid;
                }
                else
                {
                    def = outNode[0].guid;
                }
            }
            return def;
        }

        /// <summary>
        /// Returns the named link, else next, else an empty string. A one-argument call binds to
        /// this overload, because C# prefers the candidate that needs no omitted optional
        /// parameter.
        /// </summary>
        public string GetNodeGuid(string name)
        {
            string guid = "";
            int n = outNode.FindIndex(a => a.name == name);
            if (n != -1)
            {
                //指定された該当あり
                guid = outNode[n].guid;

            }
            else
            {
                n = outNode.FindIndex(a => a.name == "next");
                if (n != -1)
                {
                    //nextを見つけた
                    guid = outNode[n].guid;
                }

            }
            CDebug.Logx(CDEnum.ROOT, $"GetNodeGuid({name}) = {guid}");
            return guid;
        }

        /// <summary>
        /// Three-step lookup: name, then def, then next, else an empty string. Example: with links
        /// [next, alt], a missing name and def "alt", the result is alt's guid even though next
        /// exists.
        /// </summary>
        public string GetNodeGuid(string name, string def = "")
        {
            string guid = "";
            // Logs every link before the lookup.
            foreach (var item in outNode)
            {
                CDebug.Logx(CDEnum.ROOT, $"GetNodeGuid({item.name}) = {item.guid}");
            }
            int n = outNode.FindIndex(a => a.name == name);
            if (n != -1)
            {
                //指定された該当あり
                guid = outNode[n].guid;

            }
            else
            {
                n = outNode.FindIndex(a => a.name == def);
                if (n != -1)
                {
                    //デフォルト名を見つけた
                    guid = outNode[n].guid;
                }
                else
                {

                    n = outNode.FindIndex(a => a.name == "next");
                    if (n != -1)
                    {
                        //nextを見つけた
                        guid = outNode[n].guid;
                    }
                }
            }
            return guid;
        }

        public bool IsOutNode(string name)
        {
            return outNode.Find(a => a.name == name) != null;
        }

        /// <summary>
        /// Copies everything except id and guid. Each link is cloned through the OutNodes copy
        /// constructor, and options goes into a new list, so later edits to d's lists do not reach
        /// this node. d and both of its lists are dereferenced, so they must be non-null.
        /// </summary>
        public void setData(RootManagerDataNode? d)
        {
            this.group = d.group;
            Name = d.Name;
            outNode = new List<OutNodes>();
            foreach (var item in d.outNode)
            {
                outNode.Add(new OutNodes(item));
            }
            saveTitle = d.saveTitle;
            Tags = d.Tags;
            sceneEvent = d.sceneEvent;
            sceneName = d.sceneName;
            sceneType = d.sceneType;
            flagType = d.flagType;
            overthrow = d.overthrow;
            options = new List<string>(d.options);
            sceneOption = d.sceneOption;
            nodeEvent = d.nodeEvent;
            loadImage = d.loadImage;
            loadImageFile = d.loadImageFile;
            MainBgm = d.MainBgm;
            fadeInBgm = d.fadeInBgm;
            fadeOutBgm = d.fadeOutBgm;
            restorBgm = d.restorBgm;
            stopBgm = d.stopBgm;
            nodeModeType = d.nodeModeType;
            skipScreen = d.skipScreen;
            nodeEnable = d.nodeEnable;
            skipNode = d.skipNode;
            systemNode = d.systemNode;
            memo = d.memo;
            subFile = d.subFile;
            nodePreEvent = d.nodePreEvent;
            nodePostEvent = d.nodePostEvent;

        }
    }
}
