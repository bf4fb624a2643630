/*
 * Holds an inspector-assigned array of GameObjects with indexed access, and collects components
 * from them either as a filtered list or position by position.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using TMPro;

namespace CoreSystem.Expander
{
	[AddComponentMenu("Core/Value/ValueGameObjectListControl")]
	[DisallowMultipleComponent]
	public class ValueGameObjectListControl : MonoBehaviour
	{
		[SerializeField]
		private GameObject[] _block;

		public GameObject[] block{ get { return _block; } }

		public int Count { get{ return _block.Length; } }
		public GameObject this[int index]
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
		/// Blocks without a T are left out, so the list can be shorter than the array. The cast to
		/// UnityEngine's Object lets Unity's null check apply to destroyed or missing components.
		/// </summary>
		public List<T> GetList<T>(){
			var list = new List<T>();
			for( int i = 0; i < _block.Length; i++ ){
				var ret = _block[i].GetComponent<T>();
				if( (ret as Object) != null ) { list.Add( ret ); }
			}
			return list;
		}
		/// <summary>
		/// Unlike GetList, this keeps positions: the result has one slot per block, and a block
		/// without a ValueControl leaves its slot null.
		/// </summary>
		public ValueControl[] GetValueControl(){
			var list = new ValueControl[_block.Length];
			for( int i = 0; i < _block.Length; i++ ){
				var ret = _block[i].GetComponent<ValueControl>();
				if( ret != null ) { list[i] = ret; }
			}
			return list;
		}
	}
}
