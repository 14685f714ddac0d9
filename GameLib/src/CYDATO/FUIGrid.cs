/*
 * Lays out the children of a "grid" object in fixed-size cells, in rows or columns. Reposition
 * walks the children either in hierarchy order or sorted by name, skipping inactive ones when
 * hideInactive is set. It places each at a cell offset while keeping its z, then refreshes the
 * scrollbars of any UIDraggablePanel found above the grid at construction. The constructor calls
 * it while the grid is still empty, so children added later are placed only by another Reposition
 * call.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

namespace CYDATO
{
	public class FUIGrid
	{
		public enum Arrangement { Horizontal, Vertical, }
		private GameObject gameObj;
		private Arrangement arrangement;
		/// <summary>
		/// Cells per row (Horizontal) or per column (Vertical); zero or less keeps everything on
		/// one line.
		/// </summary>
		private int maxPerLine;
		private float cellWidth;
		private float cellHeight;
		private bool sorted;
		private bool hideInactive;
		private UIDraggablePanel drag;

		public GameObject GameObj
		{
			get { return gameObj; }
		}

		public Vector3 LocalPosition
		{
			get { if (gameObj != null) return gameObj.transform.localPosition; else return Vector3.zero; }
			set { if (gameObj != null) gameObj.transform.localPosition = value; }
		}

		public FUIGrid(GameObject Parent, float CellWidth = 200, float CellHeight = 200, int MaxPerLine = 0, Arrangement Arrangement = Arrangement.Horizontal, bool Sorted = false, bool HideInactive = true)
		{
			gameObj = FUITool.AddEmptyObject(Parent, "grid");
			this.arrangement = Arrangement;
			this.maxPerLine = MaxPerLine;
			this.cellWidth = CellWidth;
			this.cellHeight = CellHeight;
			this.sorted = Sorted;
			this.hideInactive = HideInactive;
			// The panel is looked up once, so a grid reparented later keeps refreshing the panel
			// found here.
			this.drag = NGUITools.FindInParents<UIDraggablePanel>(gameObj);

			Reposition();
		}

		/// <summary>
		/// Culture-aware text comparison, not numeric: "item10" sorts before "item2".
		/// </summary>
		public static int SortByName(Transform a, Transform b) { return string.Compare(a.name, b.name); }

		public void Reposition()
		{
			if (gameObj == null)
				return;

			Transform t = gameObj.transform;
			int x = 0, y = 0;
			if (sorted)
			{ 
				List<Transform> list = new List<Transform>();

				for (int i = 0; i < t.childCount; i++)
				{
					Transform child = t.GetChild(i);

					if (child && (!hideInactive || NGUITools.GetActive(child.gameObject)))
					{
						list.Add(child);
					}
				}
				list.Sort(SortByName);

				for (int i = 0; i < list.Count; i++)
				{
					Transform trans = list[i];
					if (!NGUITools.GetActive(trans.gameObject) && hideInactive) continue;
					float depth = trans.localPosition.z;
					// Horizontal uses x as column and y as row, with rows going down; Vertical
					// swaps them. With maxPerLine 3 and 200x200 cells, the fourth child gets x =
					// 0, y = 1, so (0, -200) horizontally and (200, 0) vertically.
					trans.localPosition = (arrangement == Arrangement.Horizontal) ? new Vector3(cellWidth * x, -cellHeight * y, depth) : new Vector3(cellWidth * y, -cellHeight * x, depth);

					if (++x >= maxPerLine && maxPerLine > 0)
					{
						x = 0;
						++y;
					}
				}
			}
			else
			{
				// Unsorted layout follows the order of the children in the hierarchy.
				for (int i = 0; i < t.childCount; i++)
				{
					Transform trans = t.GetChild(i);

					if (!NGUITools.GetActive(trans.gameObject) && hideInactive) continue;

					float depth = trans.localPosition.z;
					trans.localPosition = (arrangement == Arrangement.Horizontal) ? new Vector3(cellWidth * x, -cellHeight * y, depth) : new Vector3(cellWidth * y, -cellHeight * x, depth);

					if (++x >= maxPerLine && maxPerLine > 0)
					{
						x = 0;
						++y;
					}
				}
			}

			if (drag != null) drag.UpdateScrollbars(true);
		}
	}
}
