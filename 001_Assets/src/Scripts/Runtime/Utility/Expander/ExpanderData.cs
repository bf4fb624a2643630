/*
 * Attaches an arbitrary object payload to a GameObject so button events can pass it along as
 * ExpanderData. When _append points to another ExpanderData, reads go to that component (and on
 * down its own chain), while writes still land in the local field.
 */
using System;
using UnityEngine;

namespace CoreSystem.Expander
{
    [AddComponentMenu("Core/Expander/ExpanderData")]
    [DisallowMultipleComponent]
    public class ExpanderData : MonoBehaviour
    {
        public int index = -1;
        private System.Object _data;

        /// <summary>
        /// Checks only the local value, even when reads are redirected through _append.
        /// </summary>
        public bool IsNull => _data == null;

        [SerializeField] private ExpanderData _append;

        /// <summary>
        /// Reading follows _append when set, while writing always stores into the local _data, so
        /// with a chain a value written here is not what is read back.
        /// </summary>
        public object Data { get => _append == null ? _data : _append.Get(); set => _data = value; }

        public void Set(System.Object o)
        {
            _data = o;
        }

        public T Get<T>()
        {
            T t = default;
            // A mismatched type makes the cast throw InvalidCastException. A null payload gives
            // default(T), for example 0 for int.
            if (_append != null) t = _append.Get<T>();
            else if (_data != null) t = (T)_data;
            return t;
        }

        public System.Object Get() => _append == null ? _data : _append.Get();

        public void Clear()
        {
            _data = null;
        }

        /// <summary>
        /// Returns default(T) when the object is null or has no ExpanderData.
        /// </summary>
        public static T Get<T>(GameObject o)
        {
            T t = default;
            if (o != null)
            {
                ExpanderData ed = o.GetComponent<ExpanderData>();

                if (ed != null)
                {
                    t = ed.Get<T>();
                }
            }

            return t;
        }
    }
}
