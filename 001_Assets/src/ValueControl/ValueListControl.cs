/*
 * Holds an inspector-assigned array of ValueControl components with indexed access, plus a helper
 * that gathers another component type from each of them.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using TMPro;

namespace CoreSystem.Expander
{
	[AddComponentMenu("Core/Value/ValueListControl")]
	[DisallowMultipleComponent]
	public class ValueListControl : MonoBehaviour
	{
		[SerializeField]
		private ValueControl[] _block;

		public ValueControl[] block{ get { return _block; } }

		public int Count { get{ return _block.Length; } }
		public ValueControl this[int index]
		{
			get { return _block[index]; }
		}
		void Awake()
		{
		}
						// Use this for initialization
		void Start ()
		{
		}

		public void DrawUpdate()
		{
		}
		/// <summary>
		/// Entries without a T are skipped, so positions in the result need not match positions in
		/// block.
		/// </summary>
		public List<T> GetList<T>(){
			var list = new List<T>();
			for( int i = 0; i < _block.Length; i++ ){
				var ret = _block[i].GetComponent<T>();
				if( (ret as Object) != null ) { list.Add( ret ); }
			}
			return list;
		}
	}
}
