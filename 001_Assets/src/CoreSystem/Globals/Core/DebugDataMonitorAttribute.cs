/*
 * Marker attribute for fields; it carries no data and its constructor does nothing.
 */
using System;

namespace CoreSystem
{
    [AttributeUsage(AttributeTargets.Field)]
    public class DebugDataMonitorAttribute : Attribute
    {
        public DebugDataMonitorAttribute()
        {;}
    }
}
