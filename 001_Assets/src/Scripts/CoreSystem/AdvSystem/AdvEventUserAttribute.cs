/*
 * Declares two marker attributes. One can only be placed on classes. The other marks methods with
 * a mark string and an optional file string, which is set to an empty string when the one-argument
 * constructor is used.
 */
using System;

namespace CoreSystem.AdvSystem
{
    [AttributeUsage(AttributeTargets.Class)]
    public class AdvEventUserClassAttribute : Attribute
    {

        public AdvEventUserClassAttribute()
        : base()
        {
        }
    }

    /// <summary>
    /// ノード側がEventUserBaseの用意したメソッドを指定する属性。
    /// </summary>
    [AttributeUsage(AttributeTargets.Method)]
    public class AdvEventUserMethodAttribute : Attribute
    {
        public string file;
        public string mark;
        public AdvEventUserMethodAttribute(string mark) : base()
        {
            this.file = "";
            this.mark = mark;
        }
        public AdvEventUserMethodAttribute(string file, string mark) : base()
        {
            this.file = file;
            this.mark = mark;
        }
    }
}
