/*
 * Lays out the child transforms of one created GameObject as a grid. Cells fill left to right,
 * wrap after a set number of columns, and the whole block is centered on the table's origin. Cells
 * come from CreateCell or from the children scan, and each has a pivot kept in a parallel list at
 * the same index. Reposition measures each cell's NGUI widget bounds, places the cells and records
 * the overall size in LocalScale. It then lets an enclosing draggable panel, or else a panel, pull
 * the table into view. Per-cell pivots are applied by Reposition, and the table Pivot uses the
 * size from the latest one.
 */
using System.Collections.Generic;
using UnityEngine;

namespace CYDATO
{
    public class FUITable
    { 
        public UIWidget.Pivot Pivot
        {
            get { return m_pivot; }
            set
            {
                // The table is moved to the offset for this pivot and the current LocalScale. Set
                // it after Reposition, or the size used is stale or still zero.
                m_pivot = value;
                if (gameObj == null)
                    return;
                gameObj.transform.localPosition = FUIBase.PivotOffset(m_pivot, m_localScal);
            }
        }

        public Vector3 LocalScale
        {
            // Size of the laid-out block plus padding on both sides, from the last Reposition that
            // had cells. It stays zero until then.
            get { return m_localScal; }
        }

        private GameObject gameObj;
        /// <summary>
        /// Cells in layout order. mChildrenPivot holds the pivot for the cell at the same index,
        /// and every add to one list also adds to the other.
        /// </summary>
        private List<Transform> mChildren = new List<Transform>();
        private List<UIWidget.Pivot> mChildrenPivot = new List<UIWidget.Pivot>();
        /// <summary>
        /// Cells per line. At 0 there is no wrapping, so all cells sit in one line.
        /// </summary>
        private int columns;
        private Direction direction;
        private Vector2 padding;
        private bool sorted;
        private bool hideInactive=true;
        private bool keepWithinPanel=false;
        private UIPanel mPanel;
        private UIDraggablePanel mDrag;
        private Vector3 m_localScal;//局部缩放比例
        private UIWidget.Pivot m_pivot;

        public void SetCellOffset(int index, Vector3 offset)
        {
            // Indices outside the list are ignored. The offset is added to the current position,
            // which the next Reposition overwrites, so call this after it.
            if (mChildren.Count > index && index >= 0)
            {
                mChildren[index].localPosition += offset;
            }
        }

        public void SetCellPivot(int index, UIWidget.Pivot pivot)
        {
            if (mChildrenPivot.Count > index && index >= 0)
            {
                // The pivot is only stored here. Reposition applies it when it next lays the cell
                // out.
                mChildrenPivot[index] = pivot;
            }
        }
        public void SetRowCellPivot(int row,UIWidget.Pivot pivot)
        {
            if (row < 0) return;
            // A line holds cells row*columns up to row*columns+columns-1, so row 1 with 3 columns
            // covers cells 3, 4 and 5. With columns at 0 the range is empty and nothing changes.
            int first = row * columns;
            for (int index = first;index<first+columns;index++)
            {
                if (mChildrenPivot.Count > index)
                {
                    mChildrenPivot[index] = pivot;
                }
            }
        }

        public void SetColCellPivot(int col, UIWidget.Pivot pivot)
        {
            if (col < 0) return;
            // This visits every columns-th cell starting at col, which is one vertical column of
            // the grid. With columns at 0 the step is the cell count, so only cell col itself
            // changes.
            int step = columns > 0 ? columns : mChildrenPivot.Count;
            for (int index = col; index < mChildrenPivot.Count; index+=step)
            {
                mChildrenPivot[index] = pivot;
            }
        }

        public GameObject CreateCell
        {
            get
            {
                // Each read creates a new empty child named from the current count, so on an empty
                // table the third read gives cell_2. It adds a TopLeft pivot but does not
                // reposition, so call Reposition once the cell has content.
                GameObject go = FUITool.AddEmptyObject(gameObj, "cell_" + mChildren.Count);
                mChildren.Add(go.transform);
                mChildrenPivot.Add(UIWidget.Pivot.TopLeft);
                return go;
            }
        }

        public GameObject GameObj
        {
            get { return gameObj; }
        }
        
        public FUITable(GameObject parent, string tableName,Vector2 Padding,int Columns=0, Direction mDirection=Direction.Down, bool Sorted=false, bool HideInactive = true, bool KeepWithinPanel =false)
        {
            gameObj = FUITool.AddEmptyObject(parent, tableName);
            padding = Padding;
            columns = Columns;
            direction = mDirection;
            sorted = Sorted;
            hideInactive = HideInactive;
            keepWithinPanel = KeepWithinPanel;
            if (keepWithinPanel)
            {
                // The panels are looked up only here, and Reposition uses these two fields as
                // found at construction.
                mPanel = NGUITools.FindInParents<UIPanel>(gameObj);
                mDrag = NGUITools.FindInParents<UIDraggablePanel>(gameObj);
            }
            // No cells exist yet, so this call only runs the panel constraint step.
            Reposition();
        }

        public Vector3 LocalPosition
        {
            get
            {
                if (gameObj != null)
                    return gameObj.transform.localPosition;
                return Vector3.zero;
            }
            set
            {
                if (gameObj != null)
                    gameObj.transform.localPosition = value;
            }
        }
        /// <summary>
        /// Recalculate the position of all elements within the table.
        /// </summary>
        public void Reposition()
        {
            if (gameObj == null)
                return;
            Transform myTrans = gameObj.transform;
            // The layout reads mChildren directly, not the children property, so scene children
            // are placed only after children or CreateCell has filled the list.
            if (mChildren.Count > 0)
                RepositionVariableSize(mChildren);
            // A draggable panel takes precedence and refreshes its scrollbars and restricts itself
            // to bounds. The plain panel constraint runs only when no draggable panel was found.
            if (mDrag != null)
            {
                mDrag.UpdateScrollbars(true);
                mDrag.RestrictWithinBounds(true);
            }
            else if (mPanel != null) 
            {
                mPanel.ConstrainTargetToBounds(myTrans, true);
            }
        }
#region Function
        /// <summary>
        /// Names are compared as text, so cell_10 sorts before cell_2.
        /// </summary>
        public static int SortByName(Transform a, Transform b) { return string.Compare(a.name, b.name); }

        public List<Transform> children
        {
            get
            {
                if (gameObj == null)
                    return null;
                // Scans the scene only while the list is empty. Cells added with CreateCell stop
                // it, and scanned children get a TopLeft pivot each.
                if (mChildren.Count == 0)
                {
                    Transform myTrans = gameObj.transform;
                    mChildren.Clear();
                    for (int i = 0; i < myTrans.childCount; ++i)
                    {
                        Transform t = myTrans.GetChild(i);
                        // With hideInactive set, inactive children are skipped. Null entries are
                        // always skipped.
                        if (t && t.gameObject && (!hideInactive || NGUITools.GetActive(t.gameObject)))
                        {
                            mChildren.Add(t);
                            mChildrenPivot.Add(UIWidget.Pivot.TopLeft);
                        }
                    }
                    // Only the transform list is sorted. The pivots need no matching sort because
                    // each one added here is TopLeft.
                    if (sorted)
                        mChildren.Sort(SortByName);
                }
                return mChildren;
            }
        }

        private void RepositionVariableSize(List<Transform> children)
        {
            float x = 0f;
            float y = 0f;
            // cols is the number of lines and rows the number of slots per line, since r walks
            // across a line and c moves down. With 5 cells and 3 columns this gives cols 2 and
            // rows 3. With no wrapping it is one line of Count slots.
            int cols = columns > 0 ? children.Count / columns + 1 : 1;
            int rows = columns > 0 ? columns : children.Count;
            Bounds[,] bounds = new Bounds[cols, rows];
            Bounds[] rowbounds = new Bounds[rows];
            Bounds[] colbounds = new Bounds[cols];
            int c = 0;
            int r = 0;
            for (int i = 0, imax = children.Count; i < imax; ++i)
            {
                Transform t = children[i];
                // Bounds are relative to the cell and then scaled by its localScale, so a widget
                // spanning -10 to 10 on a cell scaled by 2 counts as -20 to 20.
                Bounds b = NGUIMath.CalculateRelativeWidgetBounds(t);
                Vector3 localScale = t.localScale;
                b.min = Vector3.Scale(b.min, localScale);
                b.max = Vector3.Scale(b.max, localScale);
                bounds[c, r] = b;

                // rowbounds[r] grows to hold every cell in slot r across all lines, and
                // colbounds[c] every cell in line c. Both start as default Bounds at the origin,
                // so the origin always stays inside them.
                rowbounds[r].Encapsulate(b);
                colbounds[c].Encapsulate(b);

                if (++r >= columns && columns > 0)
                {
                    r = 0;
                    ++c;
                }
            }
            float containerWidth = -padding.x;
            float containerHeight = -padding.y;
            // Width sums slot widths with padding between them, using all slots once a line was
            // filled and otherwise only the r used ones. Slot widths 100 and 60 with padding.x 10
            // give -10 + 110 + 70 = 170. For height, 5 cells in 2 columns end the loop at c 2 and
            // r 1, so three lines are summed.
            int maxColumn = c > 0 ? columns : r;
            for (int i = 0; i < maxColumn; i++)
            {
                containerWidth += rowbounds[i].size.x + padding.x;
            }
            // The clamp covers the empty case, where only the starting -padding remains.
            containerWidth = containerWidth < 0 ? 0 : containerWidth;
            // Full rows count, and so does a trailing partial row.
            int maxRow = r > 0 ? c + 1 : c;
            for (int i = 0; i < maxRow; i++)
            {
                containerHeight += colbounds[i].size.y + padding.y;
            }
            containerHeight = containerHeight < 0 ? 0 : containerHeight;
            r = 0;
            c = 0;
            for (int i = 0, imax = children.Count; i < imax; ++i)
            {
                Transform t = children[i];
                Bounds b = bounds[c, r];
                Bounds rowBound = rowbounds[r];
                Bounds colBound = colbounds[c];
                Vector3 pos = t.localPosition;
                // This and the next line reduce to x - containerWidth/2 - rowBound.min.x. The left
                // edge of every slot therefore lines up, and the block is centered horizontally on
                // the table.
                pos.x = x + b.extents.x - containerWidth / 2 - b.center.x;
                pos.x += b.min.x - rowBound.min.x;
                // With the next line, this puts the cell's top at containerHeight/2 - y. It then
                // lowers the cell by half of line height minus cell height, which centers it
                // vertically in its line.
                pos.y = -y - b.extents.y + containerHeight / 2 - b.center.y;
                pos.y += (b.max.y - b.min.y - colBound.max.y + colBound.min.y) * 0.5f;
                // x steps by the slot width, not the cell width, so narrower cells keep their
                // column aligned.
                x += rowBound.max.x - rowBound.min.x + padding.x;

                // vec is the spare width and height left in the cell's slot. It is passed with the
                // cell's pivot to FUIBase.PivotOffset, and the result is subtracted from the
                // centered position.
                Vector3 vec = new Vector3(rowBound.size.x - b.size.x, colBound.size.y - b.size.y, 0);
                t.localPosition = pos - FUIBase.PivotOffset(mChildrenPivot[i], vec);
                //方向设置为正下方
                if (++r >= columns && columns > 0)
                {
                    r = 0;
                    ++c;
                    x = 0f;
                    // The next line starts below the tallest cell of this line plus padding.y.
                    y += colBound.size.y + padding.y;
                }
            }
            // The stored size adds padding on both sides, so a width of 170 with padding.x 10
            // becomes 190.
            m_localScal = new Vector3(containerWidth + 2 * padding.x, containerHeight + 2 * padding.y, 0);
        }
#endregion
    }
}
