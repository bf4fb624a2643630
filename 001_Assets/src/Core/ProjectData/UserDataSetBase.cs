using System;
using System.Runtime.Serialization;

namespace CoreSystem
{
    /// <summary>
    /// 今使っているデータセットを静的に持つ（旧名 InstancedDataSet）
    /// </summary>
    [DataContract]
    public abstract class UserDataSetBase<T> where T : class, new()
    {
        [IgnoreDataMember]
        private static T _saveSet;

        [IgnoreDataMember]
        public static T Save { get { return _saveSet; } }

        public static T GetSaveSet()
        {
            _saveSet = _saveSet ?? Activator.CreateInstance<T>();
            return _saveSet;
        }

        public static void SetSaveSet(T o)
        {
            _saveSet = o;
        }
    }
}
