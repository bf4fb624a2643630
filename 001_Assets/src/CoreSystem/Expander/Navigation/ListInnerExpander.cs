/*
 * Keeps a selected element visible by moving its parent block inside the grandparent viewport.
 * Start caches both rects, so a selection before Start does nothing. On select, the block's world
 * position shifts by each edge's overflow. For example, a right edge at 520 against a viewport
 * edge at 500 moves the block 20 left.
 */
using UnityEngine;
using UnityEngine.EventSystems;

namespace CoreSystem.Expander
{
	[DisallowMultipleComponent]
	[RequireComponent(typeof(RectTransform))]
	public class ListInnerExpander : MonoBehaviour,ISelectHandler
	{
		RectTransform _parent;
		RectTransform _block;
		RectTransform _target;
		void Start()
		{
			_block = gameObject.transform.parent.GetComponent<RectTransform>();
			_parent = _block.transform.parent.GetComponent<RectTransform>();
			_target = GetComponent<RectTransform>();	
		}

		void Update()
		{
		}

		public void OnSelect(BaseEventData eventData)
		{
			SetScreenFoucas();
		}

		public void SetScreenFoucas()
		{
			if ((_block!=null)&&(_parent!=null))
			{
				Vector3[] v = new Vector3[4];
				this.GetComponent<RectTransform>().GetWorldCorners(v);

				Vector3[] t = new Vector3[4];
				_parent.GetWorldCorners(t);


				Vector3 topos = _block.transform.position;
				topos.x = (v[2].x > t[2].x)?(topos.x - (v[2].x - t[2].x)):topos.x;
				topos.x = (v[0].x < t[0].x)?(topos.x + (t[0].x - v[0].x)):topos.x;
				topos.y = (v[2].y > t[2].y)?(topos.y - (v[2].y - t[2].y)):topos.y;
				topos.y = (v[0].y < t[0].y)?(topos.y + (t[0].y - v[0].y)):topos.y;

				_block.transform.position = topos;
			}
		}
	}
}
