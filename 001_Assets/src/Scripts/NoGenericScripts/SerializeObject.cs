/*
 * Stores string-keyed values of type T as a list of name/value entries for serialization, and
 * mirrors them into a Dictionary for lookups. Every change and every deserialization rebuilds the
 * dictionary from the list.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;


namespace CoreSystem
{
    [Serializable()]
    public class DicSerializer<T>
    {
        [System.Serializable]
        private class DicList
        {
            public string name;
            public T value;
            public DicList()
            {
                name = "";
                value = default(T);
            }
        }
        private List<DicList> m_flg;
        //作成した辞書をインスペクタに表示させられないため入れておく
        [System.NonSerialized] private Dictionary<string, T> m_Dic;

        public int Count
        {
            get
            {
                // Counts list entries, which can be more than the dictionary holds if deserialized
                // data repeats a name.
                return m_flg.Count;
            }
        }
        public DicSerializer()
        {
            m_flg = new List<DicList>();
            DicUpdate();
        }
        [OnDeserialized]
        internal void OnDeserializedMethod(StreamingContext context)
        {
            DicUpdate();
        }

        public bool ContainsKey(string n)
        {
            return m_Dic.ContainsKey(n);
        }
        public bool ContainsValue(T n)
        {
            return m_Dic.ContainsValue(n);
        }

        public object this[string n]
        {
            // Setting removes the first entry with that name and appends a new one, which moves
            // the key to the end of the list; the value must be castable to T. Getting a key that
            // is not present throws KeyNotFoundException.
            set { Remove(n); m_flg.Add(new DicList { name = n, value = (T)value }); DicUpdate(); }
            get { return m_Dic[n]; }
        }


        public void Remove(string n)
        {
            DicList d = m_flg.Find(a => a.name.Equals(n));
            if (d != null)
            {
                m_flg.Remove(d);
            }

            DicUpdate();
        }

        //リストの内容を辞書に更新
        public void DicUpdate()
        {
            m_Dic = m_Dic ?? new Dictionary<string, T>();
            m_Dic.Clear();

            foreach (DicList n in m_flg)
            {
                // A later entry overwrites an earlier one with the same name.
                m_Dic[n.name] = n.value;
            }
        }
        public Dictionary<string, object> GetDic()
        {
            // Returns a new dictionary of boxed values, so editing it leaves the stored entries
            // unchanged.
            Dictionary<string, object> dic = new Dictionary<string, object>();
            foreach (DicList n in m_flg)
            {
                dic[n.name] = n.value;
            }

            return dic;
        }


    }

}
