/*
 * Base for route event classes: both entry points unpack the same fixed argument layout into
 * protected fields and then dispatch by name. These fields are per-instance state that each call
 * overwrites, so a handler must read them during its own call. They give it the save set, the
 * current data node, the event type, the default return value, the node's tags and its scene
 * options split on semicolons.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
namespace CoreSystem.RootManager
{
    public class RootManagerEventBase : EventClassBase
    {
        protected RootManagerSaveSet _savenode;
        protected RootManagerDataNode _node;
        protected EventClassBase.EventType _type;
        protected string _tag;
        protected string[] _option;
        protected int _return;
        [Obsolete]
        protected DataFlagSet _Flg
        {
            get { return GameDataSaveSet.Instance.userControlDataSet.Flg; }
        }
        /// <summary>
        /// System-wide flags read from the system save.
        /// </summary>
        protected DataFlagSet _sFlg
        {
            get { return SystemDataSet.Save.Flg; }
        }


        public override void ParameterSetter(Dictionary<string, object> pam)
        {
        }

        public override void ParameterGetter(string name, object value)
        {
        }

        //シーンイベント呼び出し
        public override object CallFunction(string name, object[] arg)
        {
            // arg must hold at least four items in this order: save set, data node, event type,
            // and a boxed int default return value. A shorter array throws, and so does any item
            // of the wrong type.
            _savenode = (RootManagerSaveSet)arg[0];
            _node = (RootManagerDataNode)arg[1];
            _type = (EventClassBase.EventType)arg[2];
            _return = (int)arg[3];
            _option = null;
            if (_node!=null)
            {
                // When _node is null, _tag is not reset and keeps the previous call's value.
                _tag = _node.Tags;
            }
            if (_node != null && !string.IsNullOrEmpty(_node.sceneOption))
            {
                // Trailing semicolons are trimmed first, so "a;b;" gives ["a","b"]; an empty
                // segment inside, as in "a;;b", still yields an empty entry.
                _option = _node.sceneOption.TrimEnd(';').Split(';');
            }
            object ret = ExecNcalc(name);
            if (ret == null)
            {
                return null;
            }
            return ret;
        }

        //イベント呼び出し
        public override object CallEventFunction(string name, object[] arg)
        {
            _savenode = (RootManagerSaveSet)arg[0];
            _node = (RootManagerDataNode)arg[1];
            _type = (EventClassBase.EventType)arg[2];
            _return = (int)arg[3];
           _option = null; 
            if (_node!=null)
            {
                _tag = _node.Tags;
            }
            if (_node != null && !string.IsNullOrEmpty(_node.sceneOption))
            {
                _option = _node.sceneOption.TrimEnd(';').Split(';');
            }
            object ret = ExecEventFunction(name);
            if (ret == null)
            {
                return null;
            }
            return ret;
        }
    }
}
