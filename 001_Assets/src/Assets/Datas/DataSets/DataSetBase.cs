/*
 * Provides a serializable list wrapper whose only data member is the private list. Also provides a
 * generic list base that caches one loaded instance per type pair in a static field filled through
 * AssetLoad.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using CoreSystem;
using System;

namespace DataSet
{
	using System.Runtime.Serialization;
	using System.Runtime.Serialization.Json;
	
	/// <summary>
	/// Only _data is a DataMember, so data contract serialization writes the list alone; the other
	/// members forward to List&lt;T&gt;.
	/// </summary>
	[DataContract]
	public class DataSetIndexer<T>
	{
		
		[DataMember]
		private List<T> _data = new List<T>();

		/// インデクサ
		public T this[int i]
		{
			get { return _data[i]; }
			set { _data[i] = value; }
		}

		public System.Collections.IEnumerator GetEnumerator ()
		{
			return _data.GetEnumerator ();
		}

		public int Count{
			get{
				return _data.Count;
			}
		}

		public void Add(T item)
		{
			_data.Add(item);
		}
		public void Remove(T item)
		{
			_data.Remove(item);
		}
		
		public T Find(Predicate<T> match)
		{
			return _data.Find(match);
		}
		public List<T> FindAll(Predicate<T> match)
		{
			return _data.FindAll(match);
		}
		public int FindIndex (Predicate<T> match)
		{
			return _data.FindIndex(match);
		}
		public int FindIndex (int startIndex, Predicate<T> match)
		{
			return _data.FindIndex(startIndex, match);
		}
		public int FindIndex (int startIndex, int count, Predicate<T> match)
		{
			return _data.FindIndex(startIndex, count, match);
		}
		public T FindLast (Predicate<T> match)
		{
			return _data.FindLast(match);
		}
		public int FindLastIndex(Predicate<T> match)
		{
			return _data.FindLastIndex(match);
		}
		public int FindLastIndex (int startIndex, Predicate<T> match)
		{
			return _data.FindLastIndex(startIndex, match);
		}
		public int FindLastIndex (int startIndex, int count, Predicate<T> match)
		{
			return _data.FindLastIndex(startIndex, count, match);
		}
		
	}

	public class LDDataSetBase<T,U> : List<U> where T : class where U : class
	{
		/// <summary>
		/// As a static field of a generic class, Instance is separate for each combination of T and
		/// U.
		/// </summary>
		public static T Instance = null;
		public static T ReadDataSet()
		{
			var r = Instance;
			if(r == null)
			{
				// Loads only when nothing is cached; a null result is stored back, so the next
				// call tries again.
				r = AssetLoad.ReadDataSet<T>();
			}
			Instance = r;
			return Instance;
		}
		public static T ReadDataSet(string file)
		{
			// Always loads the named file and replaces the cached instance.
			T r = AssetLoad.ReadDataSet<T>(file);
			Instance = r;
			return r;
		}
	}
	
}
