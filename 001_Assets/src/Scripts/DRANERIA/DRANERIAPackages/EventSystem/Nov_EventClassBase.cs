/*
 * Abstract base for event classes whose public methods are called by name. ExecEventFunction and
 * ExecFunction find a method by reflection and return its int result. ExecExecNcalc-style
 * evaluation happens in ExecNcalc, which evaluates an NCalc expression and routes its custom
 * function calls back to this object through NcalcFunction. Subclasses fill expression variables
 * in ParameterSetter before evaluation, and they receive Set(name, value) assignments through
 * ParameterGetter. GetClassData collects the types that carry a given attribute across all loaded
 * assemblies.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Linq;
//for ncalc
using NCalc;

namespace CoreSystem
{
    public abstract class EventClassBase
    {
        public const int NULL = 0;


        public const int NORMAL = 0;
        public const int SKIP = 1;
        public const int END = 2;

        public enum EventType
        {
            Pre,
            Post,
            Select,
            Init,
            Load,
            End,
            Scene,
            Tag,
        }


        public EventClassBase()
        {
        }

        public abstract object CallFunction(string name, object[] arg);
        public abstract object CallEventFunction(string name, object[] arg);


        public abstract void ParameterSetter(Dictionary<string, object> pam);
        public abstract void ParameterGetter(string name, object value);

        protected UserDataSet _userData { get => UserDataSetBase<UserDataSet>.Save; }
        protected SystemDataSet _systemData { get => SystemDataSet.Save; }

        public object Exec(string name)
        {
            string[] evento = name.TrimEnd(';').Split(';');
            string[] argArr = (name.TrimEnd(')').Split('(').ElementAtOrDefault(1) ?? "").Split(new[] { ',' }, StringSplitOptions.RemoveEmptyEntries);
            List<object> obj = new List<object>();
            for (int n = 0; n < argArr.Length; n++)
            {
                string v = argArr[n];
                if (v.Contains("\""))
                {//文字列
                    string p = v.TrimStart('"').TrimEnd('"');
                    obj.Add(p);
                }
                else if (v.Contains("f"))
                {//浮動小数
                    float p = float.Parse(v.Trim().TrimEnd('f'));
                    obj.Add(p);
                }
                else
                {//数値・ステータス
                    int p = int.Parse(v);
                    obj.Add(p);
                }
            }

            return null;
        }


        /// <summary>
        /// Returns -1 for a null, empty or "-" name, and also when the runtime type has no public
        /// method of that name. A found method must take no arguments and return int, because its
        /// result is unboxed as int. An overloaded name makes GetMethod throw.
        /// </summary>
        public int ExecEventFunction(string name)
        {
            int ret = -1;
            if (string.IsNullOrEmpty(name) || name == "-")
                return ret;

            MethodInfo mi = this.GetType().GetMethod(name);
            if (mi != null)
            {
                ret = (int)mi.Invoke(this, null);
                CDebug.Sys("EventClassBase.ExecEventFunction= {0} = {1}, {2}", name, ret, this.GetType());
            }
            return ret;
        }

        /// <summary>
        /// Works like ExecEventFunction, but passes option as the argument list and treats an empty
        /// array as no arguments. The count and types of option must match the target method's
        /// parameters.
        /// </summary>
        public int ExecFunction(string name, object[] option)
        {
            CDebug.Sys("EventClassBase.ExecFunction = {0}, {1}", name, this.GetType());
            int ret = -1;
            if (string.IsNullOrEmpty(name) || name == "-")
                return ret;

            MethodInfo mi = this.GetType().GetMethod(name);
            if (mi != null)
            {
                if (option.Length > 0)
                {
                    ret = (int)mi.Invoke(this, option);
                }
                else
                {
                    ret = (int)mi.Invoke(this, null);
                }
            }
            return ret;
        }

        /// <summary>
        /// Handler for NCalc custom function calls, attached in ExecNcalc. Each call either assigns
        /// a variable through Set or invokes the public method of the same name on this object.
        /// </summary>
        public void NcalcFunction(string name, FunctionArgs args)
        {
            CDebug.Sys("EventClassBase.NcalcFunction = {0}, {1}", name, this.GetType());
            args.Result = null;

            if (!string.IsNullOrEmpty(name))
            {
                if (name == "Set")
                {
                    // For Set, the first argument must evaluate to a string: Set('hp', 10) hands
                    // ("hp", 10) to ParameterGetter, and args.Result stays null.
                    string n = (string)args.Parameters[0].Evaluate();
                    object v = args.Parameters[1].Evaluate();
                    ParameterGetter(n, v);
                }
                else
                {
                    MethodInfo mi = this.GetType().GetMethod(name);
                    if (mi != null)
                    {
                        if (args.Parameters.Length > 0)
                        {
                            List<object> argList = new List<object>();
                            for (int i = 0; i < args.Parameters.Length; i++)
                            {
                                argList.Add(args.Parameters[i].Evaluate());
                            }
                            // Trailing arguments that are not given are padded with Type.Missing,
                            // so optional parameters take their defaults; for Heal(int a, int b =
                            // 5), the expression Heal(3) invokes Heal(3, 5).
                            argList.AddRange(mi.GetParameters().Skip(argList.Count).Select(p => Type.Missing));
                            args.Result = mi.Invoke(this, argList.ToArray());
                        }
                        else
                        {
                            // With no arguments, every parameter is Type.Missing, so the method
                            // must have no parameters or only optional ones.
                            args.Result = mi.Invoke(this, mi.GetParameters().Select(p => Type.Missing).ToArray());
                        }
                    }
                }
            }
            CDebug.Sys("EventClassBase.args.Result = {0}", args.Result);

            return;
        }

        public object ExecNcalc(string name)
        {
            object ret = null;
            if (StringExtensions.IsEmpty(name))
                return ret;
            CDebug.Sys("EventClassBase.ExecNcalc({0}) = {1}", this.GetType(), name);
            Expression e = new Expression(name);
            // Variables are handed over before Evaluate so the subclass can supply their values.
            if (e.Parameters != null)
                ParameterSetter(e.Parameters);
            e.EvaluateFunction += NcalcFunction;
            // Any evaluation error, including one thrown by an invoked method, is logged with
            // e.Error and turned into a null result.
            try
            {
                ret = e.Evaluate();
            }
            catch (Exception)
            {
                CDebug.Sys("EventClassBase.Error = {0}", e.Error);
                ret = null;
            }
            return ret;
        }


        //クラスの抽出
        public static List<Type> GetClassData(Type at)
        {
            // Scans every type in every loaded assembly, counting inherited attributes; the list
            // follows the order in which assemblies and types are enumerated.
            List<Type> list = new List<Type>();
            foreach (Assembly assembly in AppDomain.CurrentDomain.GetAssemblies())
            {
                foreach (Type t in assembly.GetTypes())
                {
                    if (t.GetCustomAttributes(at, true).Length > 0)
                    {
                        list.Add(t);
                    }

                }
            }
            CDebug.Sys("EventClassBase.Create EventClassBase instance = {0}", list.Count);
            return list;
        }
    }

}
