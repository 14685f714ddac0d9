/*
 * Lays out FUIBase elements left to right in rows under an empty container object. Each row is its
 * own empty child placed at the row's vertical centre, and rows stack downward from y = 0 or
 * upward, depending on Direction. The public Add decides whether an element starts a new row: for
 * the first element, when the column limit is reached, or when the maximum width is exceeded. When
 * label wrapping is on, it splits an over-wide FUILabel with SubLabel so the pieces fill the
 * current row and the rows after it; the private Add then places each element. Pivot and GetAnchor
 * read the current bounding size and assume the content's top-left (Down) or bottom-left (Up)
 * corner sits at the container's origin.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
#pragma warning disable CS0618
#pragma warning disable CS0626
#pragma warning disable CS0219
#pragma warning disable CS0414
#pragma warning disable UNT0014
#pragma warning disable CS0108
namespace CYDATO
{
    /// <summary>
    /// 左对齐
    /// </summary>
    public class FUILeftRowLayout:FUIBase
    {
        /// <summary>
        /// Measured on every read: the bounds of all widgets under the container, taken relative to
        /// it and scaled by its local scale, give the width and height, with z set to 1.
        /// </summary>
        public override Vector3 LocalScal
        {
            get
            {
                Bounds bounds = NGUIMath.CalculateRelativeWidgetBounds(gameObj.transform);
                Vector3 scal = gameObj.transform.localScale;
                bounds.min = Vector3.Scale(bounds.min, scal);
                bounds.max = Vector3.Scale(bounds.max, scal);
                localScal = new Vector3(bounds.max.x - bounds.min.x, bounds.max.y - bounds.min.y, 1);
                return localScal;
            }
        }
        /// <summary>
        /// x is the gap between elements in a row, y the gap between rows.
        /// </summary>
        private Vector2 mPadding;
        private List<FUIBase> mChilds = new List<FUIBase>();
        /// <summary>
        /// x is the right edge of the last element placed in the current row; y is the current
        /// row's centre line in container space.
        /// </summary>
        private Vector3 nextPos = new Vector3(0, 0, 0);//记录下一行位置
        /// <summary>
        /// Used to step past the previous row and to re-centre the row when a taller element joins
        /// it.
        /// </summary>
        private float lastRowMaxY = 0;//记录最后一行 元素高度最大值
        private int mColumns;//设置每行最大元素数
        private float mMaxWidth;//设置布局最大宽度
        /// <summary>
        /// Reset to 0 whenever a row starts, so it counts elements in the current row only.
        /// </summary>
        private int count = 0;//用于记录列数
        private Direction mDirection;//布局方向
        private bool mSubLabel;//是否添加label自动换行 如果元素为label
        public override UIWidget.Pivot Pivot
        {
            get
            {
                return pivot;
            }
            set
            {
                // Moves the container so the chosen point of its current bounds lands on the
                // parent's origin, replacing any earlier position, including the one given to the
                // constructor. The offsets use the size at the time of the call; later Add calls
                // do not move the container again.
                if (gameObj == null) return;
                pivot = value;
                localScal = LocalScal;
                // Down content spans x 0..w and y -h..0, so each pivot shifts the container by
                // minus that point; for example, a 200 x 100 layout set to Center is moved to
                // (-100, 50).
                if(mDirection==Direction.Down)
                { 
                    if (pivot == UIWidget.Pivot.Bottom)
                        gameObj.transform.localPosition = new Vector3(-localScal.x / 2, localScal.y, 0);
                    else if (pivot == UIWidget.Pivot.BottomLeft)
                        gameObj.transform.localPosition = new Vector3(0, localScal.y, 0);
                    else if (pivot == UIWidget.Pivot.BottomRight)
                        gameObj.transform.localPosition = new Vector3(-localScal.x, localScal.y, 0);
                    else if (pivot == UIWidget.Pivot.Center)
                        gameObj.transform.localPosition = new Vector3(-localScal.x / 2, localScal.y / 2, 0);
                    else if (pivot == UIWidget.Pivot.Left)
                        gameObj.transform.localPosition = new Vector3(0, localScal.y / 2, 0);
                    else if (pivot == UIWidget.Pivot.Right)
                        gameObj.transform.localPosition = new Vector3(-localScal.x, localScal.y / 2, 0);
                    else if (pivot == UIWidget.Pivot.Top)
                        gameObj.transform.localPosition = new Vector3(-localScal.x / 2, 0, 0);
                    else if (pivot == UIWidget.Pivot.TopLeft)
                        gameObj.transform.localPosition = Vector3.zero;
                    else if (pivot == UIWidget.Pivot.TopRight)
                        gameObj.transform.localPosition = new Vector3(-localScal.x, 0, 0);
                }
                else
                {
                    // Up content spans y 0..h, so the bottom pivots need no vertical shift and the
                    // top pivots move down by h.
                    if (pivot == UIWidget.Pivot.Bottom)
                        gameObj.transform.localPosition = new Vector3(-localScal.x / 2, 0, 0);
                    else if (pivot == UIWidget.Pivot.BottomLeft)
                        gameObj.transform.localPosition = new Vector3(0, 0, 0);
                    else if (pivot == UIWidget.Pivot.BottomRight)
                        gameObj.transform.localPosition = new Vector3(-localScal.x, 0, 0);
                    else if (pivot == UIWidget.Pivot.Center)
                        gameObj.transform.localPosition = new Vector3(-localScal.x / 2, -localScal.y / 2, 0);
                    else if (pivot == UIWidget.Pivot.Left)
                        gameObj.transform.localPosition = new Vector3(0, -localScal.y / 2, 0);
                    else if (pivot == UIWidget.Pivot.Right)
                        gameObj.transform.localPosition = new Vector3(-localScal.x, -localScal.y / 2, 0);
                    else if (pivot == UIWidget.Pivot.Top)
                        gameObj.transform.localPosition = new Vector3(-localScal.x / 2, -localScal.y, 0);
                    else if (pivot == UIWidget.Pivot.TopLeft)
                        gameObj.transform.localPosition = new Vector3(0, -localScal.y, 0);
                    else if (pivot == UIWidget.Pivot.TopRight)
                        gameObj.transform.localPosition = new Vector3(-localScal.x, -localScal.y, 0);
                }
            }
        }
        /// <summary>
        /// Returns a named empty child at the requested point of the current bounds. It is created
        /// on first request and moved on every call so it follows the present size; any other pivot
        /// value returns null.
        /// </summary>
        public override GameObject GetAnchor(UIWidget.Pivot p)
        {
            localScal = LocalScal;
            // In Down the content lies below the origin, so anchor y runs from 0 at the top to -h
            // at the bottom.
            if(mDirection==Direction.Down)
            {
                if (p == UIWidget.Pivot.Top)
                {
                    if (Top == null) Top = FUITool.AddEmptyObject(gameObj, "Top");
                    Top.transform.localPosition = new Vector3(localScal.x / 2, 0, 0);
                    return Top;
                }
                else if (p == UIWidget.Pivot.TopLeft)
                {
                    if (TopLeft == null) TopLeft = FUITool.AddEmptyObject(gameObj, "TopLeft");
                    TopLeft.transform.localPosition = Vector3.zero;
                    return TopLeft;
                }
                else if (p == UIWidget.Pivot.TopRight)
                {
                    if (TopRight == null) TopRight = FUITool.AddEmptyObject(gameObj, "TopRight");
                    TopRight.transform.localPosition = new Vector3(localScal.x, 0, 0);
                    return TopRight;
                }
                else if (p == UIWidget.Pivot.Center)
                {
                    if (Center == null) Center = FUITool.AddEmptyObject(gameObj, "Center");
                    Center.transform.localPosition = new Vector3(localScal.x / 2, -localScal.y / 2, 0);
                    return Center;
                }
                else if (p == UIWidget.Pivot.Left)
                {
                    if (Left == null) Left = FUITool.AddEmptyObject(gameObj, "Left");
                    Left.transform.localPosition = new Vector3(0, -localScal.y / 2, 0);
                    return Left;
                }
                else if (p == UIWidget.Pivot.Right)
                {
                    if (Right == null) Right = FUITool.AddEmptyObject(gameObj, "Right");
                    Right.transform.localPosition = new Vector3(localScal.x, -localScal.y / 2, 0);
                    return Right;
                }
                else if (p == UIWidget.Pivot.Bottom)
                {
                    if (Bottom == null) Bottom = FUITool.AddEmptyObject(gameObj, "Bottom");
                    Bottom.transform.localPosition = new Vector3(localScal.x / 2, -localScal.y, 0);
                    return Bottom;
                }
                else if (p == UIWidget.Pivot.BottomLeft)
                {
                    if (BottomLeft == null) BottomLeft = FUITool.AddEmptyObject(gameObj, "BottomLeft");
                    BottomLeft.transform.localPosition = new Vector3(0, -localScal.y, 0);
                    return BottomLeft;
                }
                else if (p == UIWidget.Pivot.BottomRight)
                {
                    if (BottomRight == null) BottomRight = FUITool.AddEmptyObject(gameObj, "BottomRight");
                    BottomRight.transform.localPosition = new Vector3(localScal.x, -localScal.y, 0);
                    return BottomRight;
                }
            }
            else
            {
                // In Up the content lies above the origin, so anchor y runs from 0 at the bottom
                // to h at the top.
                if (p == UIWidget.Pivot.Top)
                {
                    if (Top == null) Top = FUITool.AddEmptyObject(gameObj, "Top");
                    Top.transform.localPosition = new Vector3(localScal.x / 2, localScal.y, 0);
                    return Top;
                }
                else if (p == UIWidget.Pivot.TopLeft)
                {
                    if (TopLeft == null) TopLeft = FUITool.AddEmptyObject(gameObj, "TopLeft");
                    TopLeft.transform.localPosition = new Vector3(0, localScal.y, 0);
                    return TopLeft;
                }
                else if (p == UIWidget.Pivot.TopRight)
                {
                    if (TopRight == null) TopRight = FUITool.AddEmptyObject(gameObj, "TopRight");
                    TopRight.transform.localPosition = new Vector3(localScal.x, localScal.y, 0);
                    return TopRight;
                }
                else if (p == UIWidget.Pivot.Center)
                {
                    if (Center == null) Center = FUITool.AddEmptyObject(gameObj, "Center");
                    Center.transform.localPosition = new Vector3(localScal.x / 2, localScal.y / 2, 0);
                    return Center;
                }
                else if (p == UIWidget.Pivot.Left)
                {
                    if (Left == null) Left = FUITool.AddEmptyObject(gameObj, "Left");
                    Left.transform.localPosition = new Vector3(0, localScal.y / 2, 0);
                    return Left;
                }
                else if (p == UIWidget.Pivot.Right)
                {
                    if (Right == null) Right = FUITool.AddEmptyObject(gameObj, "Right");
                    Right.transform.localPosition = new Vector3(localScal.x, localScal.y / 2, 0);
                    return Right;
                }
                else if (p == UIWidget.Pivot.Bottom)
                {
                    if (Bottom == null) Bottom = FUITool.AddEmptyObject(gameObj, "Bottom");
                    Bottom.transform.localPosition = new Vector3(localScal.x / 2, 0, 0);
                    return Bottom;
                }
                else if (p == UIWidget.Pivot.BottomLeft)
                {
                    if (BottomLeft == null) BottomLeft = FUITool.AddEmptyObject(gameObj, "BottomLeft");
                    BottomLeft.transform.localPosition = Vector3.zero;
                    return BottomLeft;
                }
                else if (p == UIWidget.Pivot.BottomRight)
                {
                    if (BottomRight == null) BottomRight = FUITool.AddEmptyObject(gameObj, "BottomRight");
                    BottomRight.transform.localPosition = new Vector3(localScal.x, 0, 0);
                    return BottomRight;
                }
            }
            return null;
        }
        
        /// <summary>
        /// Current row object; it stays null until the first Add, which forces a new row.
        /// </summary>
        private GameObject lineGameobj;//每行的GameObject
        /// <summary>
        /// 创建 行布局FUILeftRowLayout
        /// </summary>
        /// <param name="parent">父节点</param>
        /// <param name="layoutName">节点名</param>
        /// <param name="Pos">布局位置</param>
        /// <param name="padding">间隔</param>
        /// <param name="direction">排列方向 down up</param>
        /// <param name="subLabel">是否让label自动换行</param>
        /// <param name="columns">最大列数 约数 0为无限</param>
        /// <param name="maxWidth">最大宽度 0为无限</param>
        public FUILeftRowLayout(GameObject parent, string layoutName, Vector3 Pos, Vector2 padding, Direction direction = Direction.Up, bool subLabel = false, int columns = 0, float maxWidth = 0)
        {
            gameObj = FUITool.AddEmptyObject(parent, layoutName);
            gameObj.transform.localPosition = Pos;
            mPadding = padding;
            mColumns = columns;
            mMaxWidth = maxWidth;
            mSubLabel = subLabel;
            mDirection = direction;
            // The pivot that matches where the first row is placed is stored without moving the
            // container, so Pos stays in effect until Pivot is set.
            if(mDirection==Direction.Down)
            {
                pivot = UIWidget.Pivot.TopLeft;
            }
            else
            pivot = UIWidget.Pivot.BottomLeft;
            localScal = Vector3.one;
        }
        /// <summary>
        /// 添加元素
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="obj"></param>
        public void Add<T>(T obj) where T : FUIBase
        {
            // Nothing is added without a container, or when the element has no object.
            if (gameObj == null || obj.GameObj == null) return;
            FUIBase child = obj;
            bool isNextLine = false;
            if (lineGameobj== null)
            {
                isNextLine = true;
            }
            // The column limit counts elements in the current row only.
            if (mColumns > 0 && count >= mColumns)
            {
                isNextLine = true;
            }
            // The element overflows when its left edge after the gap plus its width passes
            // mMaxWidth; for example, x 200, gap 10 and width 120 against 300 overflows.
            if (mMaxWidth > 0 && nextPos.x + mPadding.x + child.LocalScal.x > mMaxWidth)
            {
                // The label is split only when wrapping is on and T is exactly FUILabel; a label
                // passed with T as FUIBase is not split. Otherwise an overflowing element wraps
                // only if the current row already has elements, so one wider than mMaxWidth stays
                // on an empty row.
                if (mSubLabel && typeof(T) == typeof(FUILabel))
                {
                    // When less than two full characters of room remain, the label moves to a new
                    // row whole.
                    if (mMaxWidth - (nextPos.x + mPadding.x) < ((FUILabel)(object)child).LabelScal.x * 2)
                    {
                        isNextLine = true;
                    }
                    else
                    {
                        // The label keeps the part that fits the remaining room and joins the
                        // current row, or a new one if an earlier check asked for it. The cut-off
                        // rest comes back as a new label.
                        FUILabel mOtherLabel = ((FUILabel)(object)child).SubLabel(mMaxWidth - (nextPos.x + mPadding.x));
                        Add(isNextLine, child);
                        if (mOtherLabel != null)
                        {
                            FUILabel childLabel = mOtherLabel;
                            FUILabel mOtherLabel2 = mOtherLabel;
                            // Each remaining piece starts a new row. A piece whose measured width
                            // exceeds mMaxWidth is cut again at the full width; the loop ends when
                            // a piece fits, and that last piece is added unless it is empty.
                            while(true)
                            {
                                if (childLabel == null) return;
                                if (childLabel.LocalScal.x > mMaxWidth)
                                {
                                    mOtherLabel2 = childLabel.SubLabel(mMaxWidth);
                                    Add(true, childLabel);
                                    childLabel = mOtherLabel2;
                                }
                                else
                                {
                                    if (!string.IsNullOrEmpty(childLabel.text))
                                    {
                                        Add(true, childLabel);
                                    }
                                    return;
                                }
                            }
                        }
                        return;
                    }
                }
                else
                    if (count > 0)
                    isNextLine = true;
            }
            Add(isNextLine, child);
        }
        /// <summary>
        /// 清除所有元素
        /// </summary>
        public void Clear()
        {
            // Destroys each element's object immediately, then resets the cursor, the row height
            // and the column count.
            foreach (FUIBase item in mChilds)
                UnityEngine.Object.DestroyImmediate(item.GameObj);
            mChilds.Clear();
            nextPos = new Vector3(0, 0, 0);
            lastRowMaxY = 0;
            count = 0;
        }
        
        /// <summary>
        /// 添加元素 isNextLine为真时另起一行
        /// </summary>
        /// <param name="isNextLine"></param>
        /// <param name="child"></param>
        void Add(bool isNextLine, FUIBase child)
        {
            // Down rows move to negative y. A new row steps from the previous row's centre by half
            // that row's height, the gap, and half the new element's height. For example, with gap
            // 5, a first element of height 30 gives centre -15, and a next row of height 20 gives
            // -15 - 5 - 15 - 10 = -45.
            if(mDirection==Direction.Down)
            {
                if (isNextLine)
                {
                    if (lineGameobj != null)
                    {
                        nextPos.y -= mPadding.y;
                        nextPos.y -= lastRowMaxY / 2;
                    }
                    nextPos.y -= child.LocalScal.y / 2;
                    nextPos.x = 0;
                    lineGameobj = FUITool.AddEmptyObject(gameObj, "LineGameObject");
                    lineGameobj.transform.localPosition = nextPos;
                    count = 0;
                    lastRowMaxY = child.LocalScal.y;
                }
                else
                {
                    // A taller element shifts the row centre down by half the extra height, so the
                    // row's top edge stays where it was, and the row object moves with it.
                    if (child.LocalScal.y > lastRowMaxY)
                    {
                        nextPos.y -= (child.LocalScal.y - lastRowMaxY) / 2;
                        lineGameobj.transform.localPosition = new Vector3(0, nextPos.y, 0);
                        lastRowMaxY = child.LocalScal.y;
                    }
                    // The horizontal gap goes only between elements, never before the first one in
                    // a row.
                    if (count > 0)
                        nextPos.x += mPadding.x;
                }
                // The Left pivot puts the element's left edge at nextPos.x and its vertical middle
                // on the row's centre line, keeping its own z.
                child.Parent = lineGameobj;
                child.Pivot = UIWidget.Pivot.Left;
                child.LocalPosition = new Vector3(nextPos.x, 0, child.LocalPosition.z);
                // nextPos.x now marks this element's right edge, ready for the next one.
                nextPos.x += child.LocalScal.x;
            }
            else
            {
                // Mirror of the Down case: rows move to positive y, and a taller element shifts
                // the centre up so the row's bottom edge stays put.
                if (isNextLine)
                {
                    if (lineGameobj != null)
                    {
                        nextPos.y += mPadding.y;
                        nextPos.y += lastRowMaxY / 2;
                    }
                    nextPos.y += child.LocalScal.y / 2;
                    nextPos.x = 0;
                    lineGameobj = FUITool.AddEmptyObject(gameObj, "LineGameObject");
                    lineGameobj.transform.localPosition = nextPos;
                    count = 0;
                    lastRowMaxY = child.LocalScal.y;
                }
                else
                {
                    if (child.LocalScal.y > lastRowMaxY)
                    {
                        nextPos.y += (child.LocalScal.y - lastRowMaxY) / 2;
                        lineGameobj.transform.localPosition = new Vector3(0, nextPos.y, 0);
                        lastRowMaxY = child.LocalScal.y;
                    }
                    if (count > 0)
                        nextPos.x += mPadding.x;
                }
                child.Parent = lineGameobj;
                child.Pivot = UIWidget.Pivot.Left;
                child.LocalPosition = new Vector3(nextPos.x, 0, child.LocalPosition.z);
                nextPos.x += child.LocalScal.x;
            }
            // Counted in the current row and recorded so that Clear can destroy it.
            count++;
            mChilds.Add(child);
        }
    }
}
