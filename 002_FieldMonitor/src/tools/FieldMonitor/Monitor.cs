/*
 * Declares a marker attribute that carries no data and can go on classes, properties and fields.
 */
using System;

namespace FieldMonitor
{
    [AttributeUsage(AttributeTargets.Class | AttributeTargets.Property | AttributeTargets.Field)]
    public class Monitor : Attribute
    {
        public Monitor()
        {
        }
    }
}
