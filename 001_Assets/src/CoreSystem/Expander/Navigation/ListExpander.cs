/*
 * Recycles a fixed grid of prefab instances to show a long list inside a scrolling viewport.
 * CreatBuff builds _ColumnCount lines of _RowCount items and hands them to the IListExpander given
 * by SetInit. SetDataCount sizes the content for the data count, and SetDataUpper maps the scroll
 * offset to a first data index, repositions items and asks the IListExpander to redraw those whose
 * index changed. By default items move with _targetList and a spare line sits above the view. In
 * lockMode they stay under _targetRect and only their data shifts.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using UnityEngine.EventSystems;

namespace CoreSystem.Expander
{
	[DisallowMultipleComponent]
	public class ListExpander : SelectedEventExpander
	{
		[SerializeField]
		RectTransform _targetRect;
		[SerializeField]
		RectTransform _targetList;

		[SerializeField]
		GameObject _Prefab;

		[SerializeField]
		int _RowCount;
		[SerializeField]
		int _ColumnCount;
		[SerializeField]
		bool _DoubleSize;
		[SerializeField]
		bool _Inner;
		[SerializeField]
		bool _VaRev;
		[SerializeField]
		Vector2 _RectSize;

		/// <summary>
		/// Pooled items in grid order: item i sits at column i % _RowCount and buffer line i /
		/// _RowCount.
		/// </summary>
		[SerializeField]
		private List<GameObject> _buff;
		private IListExpander _ICoreList;
		/// <summary>
		/// ToArray returns a new array on every call.
		/// </summary>
		public GameObject[] buff {get{return _buff.ToArray();}}
		/// <summary>
		/// MaxCount is the data item count and MaxLine the lines it needs. viewLine and viewCount
		/// are the data line and data index shown by the first buffered item.
		/// </summary>
		[System.NonSerialized]
		public int MaxCount = 0;
		[System.NonSerialized]
		public int MaxLine = 0;

		[System.NonSerialized]
		public int viewCount = 0;
		[System.NonSerialized]
		public int viewLine = 0;

		/// <summary>
		/// Size of one item cell; every position, line index and scroll step below is a multiple of
		/// it.
		/// </summary>
		[SerializeField]
		Vector2 preSize = new Vector2();
		[SerializeField]
		bool lockMode = false;
		[SerializeField]
		GameObject _targetUp = null;
		[SerializeField]
		GameObject _targetDown = null;
		public enum SelectDirect {none = 0,up = 1,down = 2,left = 3,right = 4,fit = 5}

		void Update()
		{
		}

		/// <summary>
		/// Must be called before CreatBuff or SetDataCount do anything, since both return early
		/// while no IListExpander is set.
		/// </summary>
		public void SetInit(IListExpander o)
		{
			SetParent(o);
			CreatBuff();
		}

		public void SetParent(IListExpander o)
		{
			_ICoreList = o;
		}

		public void CreatBuff()
		{
			if (_ICoreList==null) {return;}
			ResetBuff();
			for(int i = 0; i< (_ColumnCount*_RowCount); i++)
			{
				var temp = Instantiate(_Prefab);
				// In lockMode items are parented to the fixed viewport rather than the scrolling
				// content, so they never move on screen.
				temp.transform.SetParent(lockMode?_targetRect:_targetList);
				temp.name = i.ToString();
				temp.GetComponent<RectTransform>().localScale = Vector3.one;

				var dr = temp.GetComponent<DrugExpander>();
				if (dr != null)
				{
					dr.SetPrentTarget(lockMode?_targetRect:_targetList);
				}

				if (lockMode)
				{
					var lrev = temp.AddComponent<ListExpanderReciever>();
					lrev.Set(this);
					lrev.listIndex = i;
				}
				else
				{
					var rev = temp.AddComponent<ListExpanderReciever>();
					rev.Set(this);
					rev.listIndex = i;

					// Directions decide what selecting an item scrolls: the first buffered line
					// moves back a line, the second realigns, and the last moves forward. With 3
					// lines of 4, items 0–3 get down, 4–7 fit and 8–11 up.
					if (i < _RowCount)
					{
						rev.selectDirection = SelectDirect.down;
					}

					if ((i >= _RowCount)&&(i < (_RowCount*2)))
					{
						rev.selectDirection = SelectDirect.fit;
					}
					else if (i >= ((_ColumnCount-1)*_RowCount))
					{
						rev.selectDirection = SelectDirect.up;
					}
				}

				_buff.Add(temp);
			}
			// Lets the IListExpander wire navigation between the new items.
			_ICoreList.OnSetNavigation(_buff);
		}

		/// <summary>
		/// Always parents to _targetList and places items with GetMatrixVector. It assigns no
		/// select directions, skips OnSetNavigation and does not check for an IListExpander.
		/// </summary>
		public void CreatBuffObjects()
		{
			ResetBuff();

			for(int i = 0; i< (_ColumnCount*_RowCount); i++)
			{
				var temp = Instantiate(_Prefab);
				temp.transform.SetParent(_targetList);
				temp.name = i.ToString();

				var rect = temp.GetComponent<RectTransform>();
				rect.localScale = Vector3.one;
				rect.anchoredPosition = GetMatrixVector(preSize,i,_RowCount);

				var rev = temp.AddComponent<ListExpanderReciever>();
				rev.Set(this);
				rev.listIndex = i;

				_buff.Add(temp);
			}
		}

		public bool IsUpperLimit
		{
			get {return 0 == viewLine;}
		}

		public bool IsDownerLimit
		{
			// Exact equality: true only when the last buffered line lands on the last data line.
			get {return (viewLine+_ColumnCount) == MaxLine;}
		}

		public bool IsDownerExtend
		{
			// True once the content is scrolled to or past its lowest position, content height
			// minus viewport height.
			get {return _targetList.anchoredPosition.y >= (_targetList.sizeDelta.y-_targetRect.sizeDelta.y);}
		}

		public void ResetBuff()
		{
			// Object.Destroy takes effect at the end of the frame, so the old items still exist
			// until then even though the list is emptied now.
			if (_buff==null)
			{
				_buff = new List<GameObject>();
			}

			for(int i = 0; i < _buff.Count;i++)
			{
				Destroy(_buff[i]);
			}
			_buff.Clear();
		}

		/// <summary>
		/// Destroys the current items, then keeps the caller's list itself as the buffer.
		/// </summary>
		public void SetListData(List<GameObject> v)
		{
			if (v == null) {return;}
			ResetBuff();
			_buff = v;
		}


		public void SetDataCount(int n)
		{
			if (_ICoreList==null) {return;}
			MaxCount = n;
			// Ceiling division: n = 7 with _RowCount = 3 gives 2 full lines plus 1, so MaxLine =
			// 3.
			MaxLine = n/_RowCount;
			if (n%_RowCount > 0)
			{
				MaxLine++;
			}

			_targetList.sizeDelta = GetMatrixSize(preSize,_RowCount,MaxLine);

			// With _VaRev, content taller than the viewport starts scrolled to its bottom, where
			// the reversed order places the first data items.
			if ((_VaRev)&&(_targetRect.sizeDelta.y < _targetList.sizeDelta.y))
			{
				var ppp = _targetList.anchoredPosition;
				ppp.y = _targetList.sizeDelta.y - _targetRect.sizeDelta.y;
				_targetList.anchoredPosition = ppp;
			}

			// Full forced refresh with the first line snapped to a cell boundary.
			SetDataUpper(true,true);
		}

		public void SetViewDatas(GameObject g,int v,bool bb)
		{
			if (g == null) {return;}
			// Reset first, so an out-of-range slot ends up unnamed with listIndex -1 and is drawn
			// as empty through OnSetDrawData(g, -1, false).
			g.name ="";
			var r = g.GetComponent<ListExpanderReciever>();
			r.listIndex = -1;

			if((v<MaxCount)&&(v>=0))
			{
				g.name = v.ToString();
				r.listIndex = v;
				_ICoreList.OnSetDrawData(g,v,bb);
			}
			else
			{
				_ICoreList.OnSetDrawData(g,-1,false);
			}
		}

		/// <summary>
		/// v snaps the first line to a multiple of preSize.y; bb forces every item to redraw even
		/// if its index is unchanged.
		/// </summary>
		public void SetDataUpper(bool v,bool bb)
		{
			var y = _targetList.anchoredPosition.y;
			y = y<0?0:y;
			var p =  -preSize.y+y;

			if (v)
			{
				p -= y%preSize.y;
			}

			if (lockMode)
			{
				// Lock mode rounds to the nearest line instead: y = 250 gives floor(300 / 100) =
				// 3.
				viewLine = (int)Mathf.Floor((y+(preSize.y/2))/preSize.y);
				viewCount = viewLine*_RowCount;
			}
			else
			{
				viewLine = (int)Mathf.Floor(y/preSize.y)-1;
				viewCount = viewLine*_RowCount;
			}

			for(int i = 0; i<_buff.Count;i++)
			{
				if (_buff[i] != null)
				{
					var ind = viewCount+i;
					var r = _buff[i].GetComponent<RectTransform>();

					if (lockMode)
					{
						r.anchoredPosition = GetPrePos(preSize,i,_RowCount,0);
					}
					else
					{
						r.anchoredPosition = GetPrePos(preSize,i,_RowCount,p);
					}

					// Reversed order. With MaxCount = 10 and viewCount = 0, item 0 shows data
					// index 9. With fewer data items than slots, the index counts down from the
					// buffer end, and indices at or past MaxCount draw empty.
					if (_VaRev)
					{
						if (MaxCount < _buff.Count)
						{
							ind = (_buff.Count-1)-i;
						}
						else
						{
							ind = (MaxCount-1)-(viewCount+i);
						}
					}


					var lrev = _buff[i].GetComponent<ListExpanderReciever>();
					// Only items whose data index changed are redrawn, unless bb forces it.
					if (((lrev != null)&&(lrev.listIndex != ind))||(bb))
					{
						SetViewDatas(_buff[i],ind,bb);
					}
				}
			}
			_ICoreList.OnSetNavigation(_buff);

			// After OnSetNavigation, passes _targetUp and _targetDown to
			// NavigationSetters.SideSetter for the Up and Down sides.
			if (lockMode)
			{
				NavigationSetters.SideSetter(_buff,_targetUp,PositionSide.Up,_RowCount);
				NavigationSetters.SideSetter(_buff,_targetDown,PositionSide.Down,_RowCount);
			}
		}

		/// <summary>
		/// Cell n in a grid z wide: column n % z and line n / z by integer division, laid out
		/// rightward and downward from -start.
		/// </summary>
		Vector2 GetPrePos(Vector2 g,int n,int z,float start)
		{
			float x = Mathf.Floor(n%z);
			float y = Mathf.Floor(n/z);

			return new Vector2(g.x*x,-start-(g.y*y));
		}

		/// <summary>
		/// Uses item _RowCount, the first of the second buffer line, as reference, so the buffer
		/// must hold more than _RowCount items. Example with preSize.y = 100: a reference item at
		/// anchored y -200 gives cposy = 200, so down sets the scroll to 100 and up to 300. fit
		/// snaps to it without refreshing data.
		/// </summary>
		public void SetDataUpperEvent(SelectDirect b)
		{
			Vector2 pos = _targetList.anchoredPosition;
			var cposy = -_buff[_RowCount].GetComponent<RectTransform>().anchoredPosition.y;
			var cposx = _buff[_RowCount].GetComponent<RectTransform>().anchoredPosition.x;
			switch (b)
			{
				case SelectDirect.up:
					// Scrolls forward only if at least one full cell of scroll remains below.
					if (pos.y <= (_targetList.sizeDelta.y - _targetRect.sizeDelta.y) - preSize.y)
					{
						pos.y = cposy + preSize.y;
					}
				break;

				case SelectDirect.down:
					
					if (preSize.y <= pos.y)
					{
						pos.y = cposy - preSize.y;
					}
				break;

				case SelectDirect.right:
					pos.x = cposx + preSize.x;
				break;

				case SelectDirect.left:
					pos.x = cposx - preSize.x;
				break;

				case SelectDirect.fit:
					pos.y = cposy;
					pos.x = cposx;
				break;
			}
			_targetList.anchoredPosition = pos;
			if (b != SelectDirect.fit)
			{
				SetDataUpper(false,false);
			}
		}

		/// <summary>
		/// Lock-mode scrolling: steps the content one cell, clamped between 0 and content height
		/// minus viewport height, then refreshes which data each fixed item shows.
		/// </summary>
		public void SetDataUpperLockEvent(SelectDirect b)
		{
			Vector2 pos = _targetList.anchoredPosition;
			var hi = (_targetList.sizeDelta.y - _targetRect.sizeDelta.y);
			switch (b)
			{
				case SelectDirect.up:
					pos.y -= preSize.y;
					pos.y = pos.y < 0?0:pos.y;
				break;
				case SelectDirect.down:
					pos.y += preSize.y;
					pos.y = pos.y>hi?hi:pos.y;
				break;
			}
			_targetList.anchoredPosition = pos;
			SetDataUpper(false,false);
		}

		/// <summary>
		/// Returns null when n is at or past the buffer size.
		/// </summary>
		public GameObject GetBuff(int n)
		{
			if (n < _buff.Count)
			{
				return _buff[n];
			}
			return null;
		}

		/// <summary>
		/// The Vector2 argument is ignored; the offset is re-read from _targetList.
		/// </summary>
		public void UpdatePositionActive(Vector2 v)
		{
			UpdatePosition();
		}

		public void UpdatePosition()
		{
			if (_targetRect!=null)
			{
				SetDataUpper(true,false);
			}
		}

		/// <summary>
		/// Compares target's world corners (0 bottom-left, 2 top-right) with _targetRect widened by
		/// margin c. f false tests overlap and f true full containment; db adds target's own width
		/// and height to the margin. Returns false when either rect is missing.
		/// </summary>
		public bool InRectTarget(RectTransform target,Vector2 c,bool f,bool db)
		{
			bool b = false;
			if ((target!=null)&&(_targetRect!=null))
			{
				Vector3[] v = new Vector3[4];
				target.GetWorldCorners(v);


				if (db)
				{
					c.x += (v[2].x - v[0].x);
					c.y += (v[2].y - v[0].y);
				}

				Vector3[] t = new Vector3[4];
				_targetRect.GetWorldCorners(t);

				if (!f)
				{
					b = (v[2].x >= (t[0].x-c.x))&&(v[0].x <= (t[2].x+c.x))&&(v[2].y >= (t[0].y-c.y))&&(v[0].y <= (t[2].y+c.y));
				}
				else
				{
					b = (v[0].x >= (t[0].x-c.x))&&(v[2].x <= (t[2].x+c.x))&&(v[0].y >= (t[0].y-c.y))&&(v[2].y <= (t[2].y+c.y));
				}
			}
			return b;
		}

		/// <summary>
		/// Works in content-local coordinates with y flipped to grow downward, so the item spans
		/// top to top + preSize.y and the viewport spans scroll y to y + view height. Example: a
		/// view 300 high at y 0 and an item at anchored y -350 (spanning 350–450) move the content
		/// to y 150.
		/// </summary>
		public void SetScreenFoucasRect(RectTransform target)
		{
			if ((target!=null)&&(_targetList!=null)&&(_targetRect!=null))
			{

				Vector2[] v = new Vector2[2];
				v[0].x = target.anchoredPosition.x;
				v[0].y = -target.anchoredPosition.y;
				v[1].x = target.anchoredPosition.x + preSize.x;
				v[1].y = -target.anchoredPosition.y + preSize.y;

				Vector2[] t = new Vector2[2];
				t[0].x = _targetList.anchoredPosition.x;
				t[0].y = _targetList.anchoredPosition.y;
				t[1].x = _targetList.anchoredPosition.x + _targetRect.sizeDelta.x;
				t[1].y = _targetList.anchoredPosition.y + _targetRect.sizeDelta.y;

				Vector3 topos = _targetList.anchoredPosition;
				topos.x = (v[1].x > t[1].x)?(topos.x - (v[1].x - t[1].x)):topos.x;
				topos.x = (v[0].x < t[0].x)?(topos.x + (t[0].x - v[0].x)):topos.x;
				topos.y = (v[1].y > t[1].y)?(topos.y + (v[1].y - t[1].y)):topos.y;
				topos.y = (v[0].y < t[0].y)?(topos.y - (t[0].y - v[0].y)):topos.y;

				_targetList.anchoredPosition = topos;
			}
		}

		/// <summary>
		/// World-space variant: moves the content transform by each edge's overflow, measured from
		/// the corners read before any move.
		/// </summary>
		public void SetScreenFoucas(RectTransform target)
		{
			if ((target!=null)&&(_targetList!=null)&&(_targetRect!=null))
			{
				Vector3[] v = new Vector3[4];
				target.GetWorldCorners(v);

				Vector3[] t = new Vector3[4];
				_targetRect.GetWorldCorners(t);


				Vector3 topos = _targetList.transform.position;
				topos.x = (v[2].x > t[2].x)?(topos.x - (v[2].x - t[2].x)):topos.x;
				topos.x = (v[0].x < t[0].x)?(topos.x + (t[0].x - v[0].x)):topos.x;
				topos.y = (v[2].y > t[2].y)?(topos.y - (v[2].y - t[2].y)):topos.y;
				topos.y = (v[0].y < t[0].y)?(topos.y + (t[0].y - v[0].y)):topos.y;

				_targetList.transform.position = topos;
			}
		}

		/// <summary>
		/// Uses the same snapped start as SetDataUpper. The cell size and the line and column are
		/// truncated to int before multiplying, so fractional cell sizes lose their fraction.
		/// </summary>
		public Vector2 GetMatrixVector(Vector2 g,int n,int z)
		{
			float start =  -preSize.y+_targetList.anchoredPosition.y - (_targetList.anchoredPosition.y % preSize.y);
			float x = n%z;
			float y = n/z;
			float xx = (int)g.x*(int)x;
			float yy = -(start+((int)g.y*(int)y));
			return new Vector2(xx,yy);
		}

		public Vector2 GetMatrixSize(Vector2 g,int x,int y)
		{
			return new Vector2(g.x*x,g.y*y);
		}

		/// <summary>
		/// Requires a ScrollRect on _targetRect; normalized 1 and 0 mean top-left. Selection goes
		/// to the first item in lockMode, otherwise to the first item of the second line, because
		/// the first line starts above the view.
		/// </summary>
		public void ResetListPosition()
		{
			MaxCount = 0;
			viewCount = 0;
			viewLine = 0;
			var sc = _targetRect.GetComponent<ScrollRect>();
			sc.verticalNormalizedPosition = 1;
			sc.horizontalNormalizedPosition = 0;

			if (lockMode)
			{
				if (_buff.Count > 0)
				{
					if (_buff[0] != null)
					{
						SetSelect(_buff[0].GetComponent<Selectable>());
					}
				}
			}
			else
			{
				if ((_RowCount < _buff.Count)&&(_buff[_RowCount] != null))
				{
					SetSelect(_buff[_RowCount].GetComponent<Selectable>());
				}
			}
		}

		/// <summary>
		/// Scrolls up one line unless the view is on the first line and navigation.selectOnUp is
		/// set, in which case nothing scrolls.
		/// </summary>
		public void OnReturnSelectUp()
		{
			if ((!IsUpperLimit)||(navigation.selectOnUp == null))
			{
				SetDataUpperLockEvent(SelectDirect.up);
			}
		}

		/// <summary>
		/// Mirror of the up case, using IsDownerLimit and navigation.selectOnDown.
		/// </summary>
		public void OnReturnSelectDown()
		{
			if ((!IsDownerLimit)||(navigation.selectOnDown == null))
			{
				SetDataUpperLockEvent(SelectDirect.down);
			}
		}
	}
}
