/*
 * Two attributes for route scripts: one for methods that records an index, a type string and a
 * file string, and one marker for classes, both read through reflection.
 */
using System;

namespace CoreSystem.RootManager
{
    [AttributeUsage(AttributeTargets.Method)]
    public class RootManagerSceneTypeAttribute : Attribute
    {
        public int Index { get; private set; }
        public string Types { get; private set; }
        public string Files { get; private set; }
        /// <summary>
        /// The arguments map in order: ix to Index, tp to Types, sc to Files.
        /// </summary>
        public RootManagerSceneTypeAttribute(int ix,string tp, string sc)
        {
            Index = ix;
            Types = tp;
            Files = sc;
        }
    }

    [AttributeUsage(AttributeTargets.Class)]
    public class RootManagerEventAttribute : Attribute
    {
        public RootManagerEventAttribute()
        {
        }
    }
}
