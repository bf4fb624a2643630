/*
 * Collects every method tagged with CoreDebugEventSetAttribute from the classes in the
 * DebugSwitchFunctionSet namespace of the running assembly, and turns each one into a debug-menu
 * entry. The singleton is created lazily and scans once in its constructor. Callers read the list
 * and run an entry by index, after which the entry is queried again to refresh its title. The
 * attribute's flags pick the call shape: switch methods get (this, bool) and their return value
 * fills the title template, edit methods get (this, bool, string) and return the new string, and
 * plain methods get only this. The bool is true when running the action and false when only
 * reading the state for display.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

using CoreSystem;
namespace CoreSystem
{
    [AttributeUsage(AttributeTargets.Method)]
    public class CoreDebugEventSetAttribute : Attribute
    {
        public string Title;
        public bool Switch;
        public bool Edit;
        public CoreDebugEventSetAttribute(string Title, bool Switch = false, bool Edit = false)
        {
            this.Title = Title;
            this.Switch = Switch;
            this.Edit = Edit;
        }
    }

    public class DebugSwitchFunction
    {
        /// <summary>
        /// One entry per discovered method. Format keeps the attribute's Title as a template, Title
        /// is the text shown after each refresh, and Value carries the edit string passed into and
        /// returned from edit methods.
        /// </summary>
        public class Methodtlists
        {
            public string Title;
            public string Format;
            public string Name;
            public Type Class;
            public MethodInfo Method;
            public bool Switch;
            public bool Edit;
            public string Value = "";
        }

        private static DebugSwitchFunction _instace = null;
        /// <summary>
        /// Created on first access, and the constructor scans at once, so the first touch of
        /// Instance already runs every switch and edit method with false.
        /// </summary>
        public static DebugSwitchFunction Instance { get { if (_instace == null) { _instace = new DebugSwitchFunction(); } return _instace; } }
        private List<Methodtlists> _methodtlist = new List<Methodtlists>();
        public DebugSwitchFunction()
        {
            GetEventList();
        }
        public List<Methodtlists> GetMethodtlist()
        {
            return _methodtlist;
        }

        //リストのメソッドを実行
        public void EventCall(int i)
        {
            // Indexes at or past Count are ignored. After running, the entry is refreshed so its
            // title shows the new state.
            if (i < _methodtlist.Count)
            {
                EventCall(_methodtlist[i]);
                UpdateEventCall(_methodtlist[i]);
            }
        }

        /// <summary>
        /// リストのメソッドを実行
        /// </summary>
        public void EventCall(Methodtlists m)
        {
            // Switch is tested before Edit, so an entry with both flags is called as a switch. The
            // method's parameters must match that call shape or Invoke throws.
            if (m.Switch)
            {
                m.Method.Invoke(Target(m), new object[] { this, true });
            }
            else if (m.Edit)
            {
                var o = m.Method.Invoke(Target(m), new object[] { this, true, m.Value });
                m.Value = o.ToString();
            }
            else
            {
                m.Method.Invoke(Target(m), new object[] { this });
            }
        }

        // インスタンスメソッドはそのクラスのインスタンスで呼ぶ
        static object Target(Methodtlists m)
        {
            // A fresh instance of the declaring class is created on every call, so instance
            // methods keep no state between calls, and the class needs a public parameterless
            // constructor.
            return m.Method.IsStatic ? null : Activator.CreateInstance(m.Class);
        }

        /// <summary>
        /// 値を更新
        /// </summary>
        public void UpdateEventCall(Methodtlists m)
        {
            if (m.Switch)
            {
                var o = m.Method.Invoke(Target(m), new object[] { this, false });
                // Example: Format "BGM {0}" with a method returning true gives Title "BGM True".
                m.Title = string.Format(m.Format, o);
            }
            else if (m.Edit)
            {
                var o = m.Method.Invoke(Target(m), new object[] { this, false, m.Value });
                m.Value = o.ToString();
                m.Title = m.Format;
            }
            else
            {
                m.Title = m.Format;
            }
        }

        //追加関数のリストに格納
        public void GetEventList()
        {
            // Cleared first so that calling this again rebuilds the list instead of appending
            // duplicates.
            _methodtlist.Clear();
            string nspace = "DebugSwitchFunctionSet";
            foreach (var v in Assembly.GetExecutingAssembly().GetTypes().Where(a => a.IsClass && a.Namespace == nspace).ToArray())
            {
                // DeclaredOnly skips inherited methods; both static and instance public methods
                // are collected, and each is refreshed once before being added so its title is
                // filled from the start.
                foreach (var m in v.GetMethods(BindingFlags.DeclaredOnly | BindingFlags.Instance | BindingFlags.Public | BindingFlags.Static))
                {
                    var rs = m.GetCustomAttributes(typeof(CoreDebugEventSetAttribute), false);
                    if (rs.Length != 0)
                    {
                        CoreDebugEventSetAttribute r = rs[0] as CoreDebugEventSetAttribute;
                        Methodtlists tlist = new Methodtlists();
                        tlist.Format = r.Title;

                        tlist.Name = m.Name;
                        tlist.Method = m;
                        tlist.Class = v;
                        tlist.Switch = r.Switch;
                        tlist.Edit = r.Edit;
                        UpdateEventCall(tlist);
                        _methodtlist.Add(tlist);
                    }
                }
            }
        }
    }
}
