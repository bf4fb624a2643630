/*
 * Route-flow event handlers that the root manager calls by name through the base class's
 * CallFunction and CallEventFunction. Before any handler runs, the base fills _savenode, _node,
 * _tag and _return from the call's arguments. The handlers read those fields and redirect the flow
 * by writing the next node's guid, and sometimes its file, into _savenode.nextNode. Most return
 * _return unchanged, 1 after a forced jump, or -1 when there is no current node or save set.
 */
using System;
using System.IO;
using UnityEngine;
using UnityEngine.SceneManagement;
namespace CoreSystem.RootManager
{
    public class RootManagerEvent : RootManagerEventBase
    {
        public RootManagerEvent()
        {
        }

        //初期化.
        public virtual void InitializationSystemFlags(DataFlagSet Flg, SystemDataSet dat)
        {
        }
        //初期化.
        public virtual void InitializationUserFlags(DataFlagSet Flg, UserDataSet dat)
        {
         }
        //初期化.
        public virtual void ClearUserFlags()
        {
        }

        /*　ND：逐次ノード　
         *ND-init　各シーン　最初の処理 
         *ND-pre  シーン初期 
         *ND-post シーン終了 */

        //ND-init.
        public virtual int OnNodeInitEvent()
        {
            // Returns -1 unless a subclass overrides it; the same holds for the pre and post node
            // hooks below.
            return -1;
        }
        //ND-pre.
        public virtual int OnNodePreEvent()
        {
            return -1;
        }
        //ND-post .
        public virtual int OnNodePostEvent()
        {
            return -1;
        }
        /*　TG：実行されるかで使い分ける。
         * TG-Pre  Nodeデータ読み込み、
         * TG-Post 他設定 */

        //pre Tag イベント.
        public virtual int OnTagEventPre()
        {
            return 0;
        }
        //post Tag イベント
        public virtual int OnTagEventPost()
        {
            // In recollection mode the end tag depends on the extra mode: ALL and H look for
            // "EoS;", ETC looks for "EoE;". A match sends flow to "rootnode" in "special" and
            // returns 1; any other mode falls through to the general tags.
            if (GameDataSaveSet.Instance.advDataControlUser.RecollectionMode)
            {
                if (ExtraScene.ExtraControl.Extramode == ExtraScene.ExtraMode.ALL)
                {
                    if (IsTags(_tag, "EoS;"))
                    {
                        SetGoNode("special", "rootnode");
                        return 1;
                    }
                }
                else if (ExtraScene.ExtraControl.Extramode == ExtraScene.ExtraMode.H)
                {
                    if (IsTags(_tag, "EoS;"))
                    {
                        SetGoNode("special", "rootnode");
                        return 1;
                    }
                }
                else if (ExtraScene.ExtraControl.Extramode == ExtraScene.ExtraMode.ETC)
                {
                    if (IsTags(_tag, "EoE;"))
                    {
                        SetGoNode("special", "rootnode");
                        return 1;
                    }
                }
            }

            // Returns 1 without touching the next node.
            if (IsTags(_tag, "startJump;"))
            {
                return 1;
            }
            if (IsTags(_tag, "returnEnd;"))
            {
                // Jumps by guid to the node named "SubEnd".
                SetGoNodeGuid(RootManager.GetNameToGuid("SubEnd"));
                return 1;
            }
            // With no matching tag, the caller's return value comes back unchanged.
            return _return;
        }

        //連続系
        //ND
        public int SetSelectGoNode(string name,string def="next")
        {
            // Picks the target guid from the current node's output labelled name, using def as the
            // fallback label. Returns -1 and changes nothing if either the save set or the node is
            // missing.
            if (_savenode != null && _node != null)
            {
                _savenode.nextNode.guid = _node.GetNodeGuid(name, def);
                Debug.Log(string.Format("SetGoNode({0})= {1} ({2})", name, RootManager.Instance.GetGuidToName(_savenode.nextNode.guid), _savenode.nextNode.guid));
                return _return;
            }
            else
            {
                return -1;
            }
        }
        //タグ
        public int SetGoNode(int id) {
            return SetGoNode(id, "");
        }
        public int SetGoNode(int id,string fn) {
            if (_savenode != null && _node != null)
            {
                Debug.Log("SetGoNode(" + id + ")= " + id);
                // The file is stored only when fn is given, without its directory or extension, so
                // "dir/scene01.txt" is stored as "scene01".
                _savenode.nextNode.guid = RootManager.Instance.GetFileGuid(id, fn);
                if (fn != "") {
                    _savenode.nextNode.file = Path.GetFileNameWithoutExtension(fn);
                }
                return _return;
            }
            else
            {
                return -1;
            }
        }
        public int SetGoNode(string name) {
            return SetGoNode(name, "");
        }
        public int SetGoNode(string name,string fn) {
            if (_savenode != null && _node != null)
            {
                
                Debug.Log("SetGoNode(" + name + ")= " + RootManager.Instance.GetFileGuid(name, fn));
                // Resets over to empty before setting the target; the id overload leaves over
                // unchanged.
                _savenode.over = "";
                _savenode.nextNode.guid = RootManager.Instance.GetFileGuid(name, fn);
                if (fn != "") {
                    _savenode.nextNode.file = Path.GetFileNameWithoutExtension(fn);
                }
                return _return;
            }
            else
            {
                return -1;
            }
        }
        public int SetGoNodeGuid(string name) {
            return SetGoNodeGuid(name, "");
        }
        public int SetGoNodeGuid(string name,string fn) {
            if (_savenode != null && _node != null)
            {
                Debug.Log("SetGoNode(" + name + ")= " + name);
                _savenode.over = "";
                // The string is stored as the guid directly, with no name lookup.
                _savenode.nextNode.guid = name;
                if (fn != "") {
                    _savenode.nextNode.file = Path.GetFileNameWithoutExtension(fn);
                }
                return _return;
            }
            else
            {
                return -1;
            }
        }


        /// <summary>
        /// Plain substring test, so a tag matches anywhere in the string. tag must not be null, or
        /// IndexOf throws.
        /// </summary>
        public bool IsTags(string tag, string t)
        {
            return !(tag.IndexOf(t) == -1);
        }

        /// <summary>
        /// arg is indexed by the debug level. With level 1 and three strings, arg[1] names the
        /// output to follow and 1 is returned; if the level is not below the argument count,
        /// nothing changes.
        /// </summary>
        public int SetDebugRoot(object[] arg)
        {
            if (GameDatas.debugLevel < arg.Length)
            {
                string str = (string)arg[GameDatas.debugLevel];
                _savenode.nextNode.guid = _node.GetNodeGuid(str);
                return 1;
            }
            return _return;
        }
        /// <summary>
        /// Jumps by id and returns 1 only in recollection mode; otherwise it returns _return and
        /// leaves flow alone.
        /// </summary>
        public int ReturnRc(int ix)
        {
            if (GameDataSaveSet.Instance.advDataControlUser.RecollectionMode)
            {
                SetGoNode(ix);
                return 1;
            }
            return _return;
        }

        public int SetSceneMode(string s)
        {
            // Only the exact string "true" turns recollection mode on; "True" or any other text
            // turns it off.
            GameDataSaveSet.Instance.advDataControlUser.RecollectionMode = (s == "true") ? true : false;
            return _return;
        }
        /// <summary>
        /// Points the current node at ExtraScene in recollection mode and returns 0 in every case.
        /// </summary>
        public int OnExtraSetup()
        {
            if (GameDataSaveSet.Instance.advDataControlUser.RecollectionMode)
            {
                _node.sceneName = "ExtraScene";
            }
            return 0;
        }
    }
}
