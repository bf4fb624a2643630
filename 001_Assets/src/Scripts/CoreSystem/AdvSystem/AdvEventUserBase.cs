/*
 * Base for user event classes. A static scan of the executing assembly creates one instance of
 * each subclass. Each instance is driven through CallFunction or CallEventFunction, which unpack a
 * four-element argument array into protected fields and then dispatch by name through ExecNcalc or
 * ExecEventFunction. Subclass methods read those fields during the dispatched call, and can
 * forward jump reservations to RootManager through SetOver and SetOverFlag.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.Reflection;
using static CoreSystem.AdvSystem.ViewControlData;
using CoreSystem.RootManager;

namespace CoreSystem.AdvSystem
{
    //-----【メソッド追加・上書き前提】-----//
    public class AdvEventUserBase : EventClassBase
    {
        /// <summary>
        /// Entries already in li are kept, and one new instance per matching type is appended,
        /// built through its parameterless constructor.
        /// </summary>
        static public void GetAdvEvenUsertList(List<AdvEventUserBase> li)
        {
            //AdvEventUserBaseを継承しているクラスを生成して、リストに加える。

            var a = Assembly.GetExecutingAssembly().GetTypes();
            foreach (Type i in a)
            {

                // IsSubclassOf is false for a type compared with itself, so AdvEventUserBase is
                // skipped and only classes deriving from it directly or indirectly are created.
                if (!i.IsClass || !i.IsSubclassOf(typeof(AdvEventUserBase)))
                {
                    continue;
                }
                li.Add((AdvEventUserBase)Activator.CreateInstance(i));
            }

            // The logged number counts every type scanned in the assembly, not how many instances
            // were added.
            CDebug.Sys("GetAdvEvenUsertList= {0}", a.Length);

        }


        /// <summary>
        /// These four fields are overwritten on each call, so they only describe the invocation in
        /// progress.
        /// </summary>
        protected ViewControlRoot _cuts;
        protected ViewControlData _stage;
        protected int _select;
        protected EventClassBase.EventType _type;

        [Obsolete]
        protected DataFlagSet _Flg { get { return GameDataSaveSet.Instance.userControlDataSet.Flg; } }
        /// <summary>
        /// Reads the flag set from system save data, unlike the obsolete _Flg above, which reads it
        /// from the user control data.
        /// </summary>
        protected DataFlagSet _sFlg { get { return SystemDataSet.Save.Flg; } }

        public AdvEventUserBase() : base() { }


        public override object CallFunction(string name, object[] arg)
        {
            // arg must hold at least four entries in this order: a ViewControlRoot, a
            // ViewControlData, a boxed int and an EventType. Otherwise a cast or the index throws.
            _cuts = (ViewControlRoot)arg[0];
            _stage = (ViewControlData)arg[1];
            _select = (int)arg[2];
            _type = (EventType)arg[3];
            return ExecNcalc(name);
        }

        //---新しい関数はこちら-----//
        public override object CallEventFunction(string name, object[] arg)
        {
            _cuts = (ViewControlRoot)arg[0];
            _stage = (ViewControlData)arg[1];
            _select = (int)arg[2];
            _type = (EventType)arg[3];
            return ExecEventFunction(name);
        }




        /// <summary>
        /// 固有パラメーターの受け取りメソッド
        /// </summary>
        public override void ParameterSetter(Dictionary<string, object> pam)
        {

        }

        /// <summary>
        /// 固有パラメーターの受け渡しメソッド
        /// </summary>
        public override void ParameterGetter(string name, object value)
        {
        }

        /// <summary>
        /// Returns -1 in every case; nothing from RootManager.SetOver is passed back.
        /// </summary>
        public int SetOver(string m)
        {
            RootManager.RootManager.SetOver(m);
            return -1;
        }
        public int SetOverFlag(int n, string m)
        {
            RootManager.RootManager.SetOverflag(n, m);
            return -1;
        }



    }


}
