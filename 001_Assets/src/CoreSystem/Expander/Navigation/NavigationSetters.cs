/*
 * Wires explicit keyboard and gamepad navigation between UI Selectables laid out as a row-major
 * grid or as a single line. SetterSelectable links each cell to its grid neighbours and sets the
 * edges to null, so it must run before SideSetter or SideSetterSelectable, which fill those edges
 * with outside targets. Navigation is a struct, so each method edits a copy and assigns it back;
 * otherwise the change would be lost.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace CoreSystem.Expander
{
	/// <summary>
	/// Selectable.navigation を明示指定(Explicit)で張る
	/// リストは左上から右へ並び、columns 個で次の行へ折り返す格子として扱う
	/// </summary>
	public static class NavigationSetters
	{
		/// <summary>
		/// GameObject のリストを Selectable のリストにする（持たない物は null のまま位置を保つ）
		/// </summary>
		public static List<Selectable> ToSelectable(List<GameObject> list)
		{
			List<Selectable> r = new List<Selectable>();
			foreach (GameObject g in list)
			{
				// Missing objects and objects without a Selectable stay as null entries, so
				// indices still match grid positions.
				r.Add(g != null ? g.GetComponent<Selectable>() : null);
			}
			return r;
		}

		/// <summary>
		/// 格子の上下左右を張る
		/// </summary>
		public static void SetterSelectable(List<GameObject> list, int columns)
		{
			SetterSelectable(ToSelectable(list), columns);
		}

		/// <summary>
		/// 格子の上下左右を張る。端は null（外側は SideSetter で張る）
		/// </summary>
		public static void SetterSelectable(List<Selectable> list, int columns)
		{
			int count = list.Count;
			for (int i = 0; i < count; i++)
			{
				Selectable s = list[i];
				if (s == null)
				{
					continue;
				}
				// With columns 3, index 4 is at row 1, column 1: up is 1, down 7, left 3 and right
				// 5.
				int col = i % columns;
				Navigation n = s.navigation;
				n.mode = Navigation.Mode.Explicit;
				n.selectOnUp = Get(list, i - columns);
				n.selectOnDown = Get(list, i + columns);
				// Left and right stop at row ends instead of wrapping into the next row. Up and
				// down go through Get, which gives null past either end of the list.
				n.selectOnLeft = col > 0 ? Get(list, i - 1) : null;
				n.selectOnRight = col < columns - 1 ? Get(list, i + 1) : null;
				s.navigation = n;
			}
		}

		/// <summary>
		/// 格子の端（side の側の行・列）を外側の target へつなぐ
		/// </summary>
		public static void SideSetter(List<GameObject> list, GameObject target, PositionSide side, int columns)
		{
			SideSetter(ToSelectable(list), target != null ? target.GetComponent<Selectable>() : null, side, columns);
		}

		/// <summary>
		/// 格子の端（side の側に隣の無い物）を外側の target へつなぐ
		/// </summary>
		public static void SideSetter(List<Selectable> list, Selectable target, PositionSide side, int columns)
		{
			int count = list.Count;
			for (int i = 0; i < count; i++)
			{
				Selectable s = list[i];
				if (s == null)
				{
					continue;
				}
				int col = i % columns;
				Navigation n = s.navigation;
				n.mode = Navigation.Mode.Explicit;
				switch (side)
				{
					case PositionSide.Up:
						// Only the first row, the indices below columns, points up to the target.
						if (i < columns) n.selectOnUp = target;
						break;
					case PositionSide.Down:
						// A cell counts as a bottom edge when nothing lies columns further on:
						// with 5 items in 3 columns, indices 2, 3 and 4 link down.
						if (i + columns >= count) n.selectOnDown = target;
						break;
					case PositionSide.Left:
						if (col == 0) n.selectOnLeft = target;
						break;
					case PositionSide.Right:
						// The last item also links right, because a short last row has no cell
						// after it.
						if (col == columns - 1 || i == count - 1) n.selectOnRight = target;
						break;
				}
				s.navigation = n;
			}
		}

		/// <summary>
		/// 縦一列に上下を張る。先頭の上は loopIn、末尾の下は loopOut（null ならそこで止まる）
		/// </summary>
		public static void VerticalSetter(List<Selectable> list, Selectable loopIn, Selectable loopOut)
		{
			LineSetter(list, loopIn, loopOut, true);
		}

		/// <summary>
		/// 横一列に左右を張る。先頭の左は loopIn、末尾の右は loopOut（null ならそこで止まる）
		/// </summary>
		public static void HorizontalSetter(List<Selectable> list, Selectable loopIn, Selectable loopOut)
		{
			LineSetter(list, loopIn, loopOut, false);
		}

		static void LineSetter(List<Selectable> list, Selectable loopIn, Selectable loopOut, bool vertical)
		{
			int count = list.Count;
			for (int i = 0; i < count; i++)
			{
				Navigation n = list[i].navigation;
				n.mode = Navigation.Mode.Explicit;
				// Ends connect to loopIn and loopOut; passing the last and first items there makes
				// the line wrap around.
				Selectable prev = i > 0 ? list[i - 1] : loopIn;
				Selectable next = i < count - 1 ? list[i + 1] : loopOut;
				if (vertical)
				{
					n.selectOnUp = prev;
					n.selectOnDown = next;
				}
				else
				{
					n.selectOnLeft = prev;
					n.selectOnRight = next;
				}
				list[i].navigation = n;
			}
		}

		/// <summary>
		/// 外側への接続：各要素の空いている方向（格子の端）に nav の接続先を入れる
		/// overwrite が true なら空いていない方向も nav の接続先で上書きする
		/// </summary>
		public static void SideSetterSelectable(List<Selectable> list, Navigation nav, bool overwrite)
		{
			foreach (Selectable s in list)
			{
				Navigation n = s.navigation;
				n.mode = Navigation.Mode.Explicit;
				// A direction is copied only where nav has a target, and then only into an empty
				// slot unless overwrite is set.
				if (nav.selectOnUp != null && (overwrite || n.selectOnUp == null)) n.selectOnUp = nav.selectOnUp;
				if (nav.selectOnDown != null && (overwrite || n.selectOnDown == null)) n.selectOnDown = nav.selectOnDown;
				if (nav.selectOnLeft != null && (overwrite || n.selectOnLeft == null)) n.selectOnLeft = nav.selectOnLeft;
				if (nav.selectOnRight != null && (overwrite || n.selectOnRight == null)) n.selectOnRight = nav.selectOnRight;
				s.navigation = n;
			}
		}

		static Selectable Get(List<Selectable> list, int i)
		{
			// Indices outside the list give null, which makes that direction an edge.
			return (i >= 0 && i < list.Count) ? list[i] : null;
		}
	}
}
