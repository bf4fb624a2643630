/*
 * Field attribute that carries a group name, at most one per field; the code here only stores that
 * name.
 */
using System;

namespace CoreSystem.Expander
{
    /// <summary>
    /// インスペクター上でフィールドをまとめる見出し（実行時の効果は無い）
    /// </summary>
    [AttributeUsage(AttributeTargets.Field, AllowMultiple = false)]
    public class DisabledGroupAttribute : Attribute
    {
        public readonly string group;

        public DisabledGroupAttribute(string group)
        {
            this.group = group;
        }
    }
}
