/*
 * Lays out FUIBase children in rows that fill from right to left, each row being an empty
 * "LineGameObject" created under the layout's own object. The public generic Add decides whether a
 * child starts a new row (no row yet, column limit reached, or width limit exceeded), optionally
 * splitting FUILabel text across rows, then passes the child to the private Add, which moves a
 * shared cursor and places it. Rows stack downward for Direction.Down and upward otherwise.
 * LocalScal measures the placed content, and the Pivot setter and GetAnchor use that size to shift
 * the layout or to place anchor objects on its box.
 */
using UnityEngine;
using System.Security;

namespace CYDATO
{
    public class FUIRightRowLayout : FUIBase
    {
        /// <summary>
        /// Container of the row being filled; null until the first child is added, which is what
        /// forces the first Add onto a new row.
        /// </summary>
        UnityEngine.GameObject lineGameobj;

        /// <summary>
        /// Cursor shared by both Add methods: x is the next right edge within the row (0 or
        /// negative, moving left), y is the center line of the current row.
        /// </summary>
        UnityEngine.Vector3 nextPos = new UnityEngine.Vector3(0, 0, 0);
        /// <summary>
        /// Height of the tallest child in the current row, used to keep the row's outer edge fixed
        /// and to space the next row.
        /// </summary>
        float lastRowMaxY = 0;
        /// <summary>
        /// Children in the current row; reset on each new row and checked against mColumns and
        /// before adding horizontal padding.
        /// </summary>
        int count = 0;


        UnityEngine.Vector2 mPadding;
        /// <summary>
        /// A value of 0 or less disables the column limit; the same holds for mMaxWidth and the
        /// width limit.
        /// </summary>
        int mColumns;
        float mMaxWidth;

        Direction mDirection;
        bool mSubLabel;


        /// <summary>
        /// Measures all widgets under the layout relative to its transform, scales the bounds by
        /// the local scale, and caches width and height in localScal with z fixed at 1.
        /// </summary>
        public override UnityEngine.Vector3 LocalScal
        {
            get
            {
                UnityEngine.Bounds b = NGUIMath.CalculateRelativeWidgetBounds(gameObj.transform);
                UnityEngine.Vector3 v3 = gameObj.transform.localScale;
                b.min = UnityEngine.Vector3.Scale(b.min, v3);
                b.max = UnityEngine.Vector3.Scale(b.max, v3);
                localScal = new UnityEngine.Vector3(b.max.x - b.min.x, b.max.y - b.min.y, 1);
                return this.localScal;
            }
        }

        public override UIWidget.Pivot Pivot
        {
            get { return pivot; }
            // Moves the whole layout object so the content box sits at a pivot-dependent offset
            // from the parent's origin; the content spans x from -width to 0 and, for Down, y from
            // -height to 0.
            set
            {
                // Without a layout object the pivot value is not stored either.
                if (gameObj == null)
                    return;
                pivot = value;
                // The size is re-measured on each assignment so the offset matches the current
                // content.
                localScal = LocalScal;
                // Example for Down with content 200 by 60: BottomLeft gives (200, 60), putting the
                // box corner at (-200, -60) onto the parent origin.
                if (mDirection == Direction.Down)
                {
                    switch (pivot)
                    {
                        case UIWidget.Pivot.Bottom:
                            gameObj.transform.localPosition = new UnityEngine.Vector3(localScal.x / 2f, localScal.y, 0);
                            break;
                        case UIWidget.Pivot.BottomLeft:
                            gameObj.transform.localPosition = new UnityEngine.Vector3(localScal.x, localScal.y, 0);
                            break;
                        case UIWidget.Pivot.BottomRight:
                            gameObj.transform.localPosition = new UnityEngine.Vector3(0, localScal.y, 0);
                            break;
                        case UIWidget.Pivot.TopLeft:
                            gameObj.transform.localPosition = new UnityEngine.Vector3(localScal.x / 2f, localScal.y / 2f, 0);
                            break;
                        case UIWidget.Pivot.Center:
                            gameObj.transform.localPosition = new UnityEngine.Vector3(localScal.x, localScal.y / 2f, 0);
                            break;
                        case UIWidget.Pivot.Right:
                            gameObj.transform.localPosition = new UnityEngine.Vector3(0, localScal.y / 2f, 0);
                            break;
                        case UIWidget.Pivot.TopRight:
                            gameObj.transform.localPosition = new UnityEngine.Vector3(localScal.x / 2f, 0, 0);
                            break;
                        case UIWidget.Pivot.Top:
                            gameObj.transform.localPosition = new UnityEngine.Vector3(localScal.x, 0, 0);
                            break;
                        case UIWidget.Pivot.Left:
                            gameObj.transform.localPosition = new UnityEngine.Vector3(0, 0, 0);
                            break;
                    }
                }
                else
                {
                    // For Up the content spans y from 0 to height, so the y offsets are 0 or
                    // negative instead of positive.
                    switch (pivot)
                    {
                        case UIWidget.Pivot.Bottom:
                            gameObj.transform.localPosition = new UnityEngine.Vector3(localScal.x / 2f, 0, 0);
                            break;
                        case UIWidget.Pivot.BottomLeft:
                            gameObj.transform.localPosition = new UnityEngine.Vector3(localScal.x, 0, 0);
                            break;
                        case UIWidget.Pivot.BottomRight:
                            gameObj.transform.localPosition = new UnityEngine.Vector3(0, 0, 0);
                            break;
                        case UIWidget.Pivot.TopLeft:
                            gameObj.transform.localPosition = new UnityEngine.Vector3(localScal.x / 2f, -localScal.y / 2f, 0);
                            break;
                        case UIWidget.Pivot.Center:
                            gameObj.transform.localPosition = new UnityEngine.Vector3(localScal.x, -localScal.y / 2f, 0);
                            break;
                        case UIWidget.Pivot.Right:
                            gameObj.transform.localPosition = new UnityEngine.Vector3(0, -localScal.y / 2f, 0);
                            break;
                        case UIWidget.Pivot.TopRight:
                            gameObj.transform.localPosition = new UnityEngine.Vector3(localScal.x / 2f, -localScal.y, 0);
                            break;
                        case UIWidget.Pivot.Top:
                            gameObj.transform.localPosition = new UnityEngine.Vector3(localScal.x, -localScal.y, 0);
                            break;
                        case UIWidget.Pivot.Left:
                            gameObj.transform.localPosition = new UnityEngine.Vector3(0, -localScal.y, 0);
                            break;
                    }
                }
            }

        }

        /// <summary>
        /// Returns a lazily created empty child placed on the content box, repositioned on every
        /// call because the content size may have changed since the last call.
        /// </summary>
        public override UnityEngine.GameObject GetAnchor(UIWidget.Pivot p)
        {
            // Anchor positions are in the layout's local space, where the content spans x from
            // -width to 0.
            localScal = LocalScal;
            if (mDirection == Direction.Down)
            {
                switch (p)
                {
                    case UIWidget.Pivot.Bottom:
                        if (Bottom == null)
                        {
                            Bottom = FUITool.AddEmptyObject(gameObj, "Bottom");
                        }
                        Bottom.transform.localPosition = new UnityEngine.Vector3(-localScal.x / 2f, -localScal.y, 0);
                        return Bottom;
                    case UIWidget.Pivot.BottomLeft:
                        if (BottomLeft == null)
                        {
                            BottomLeft = FUITool.AddEmptyObject(gameObj, "BottomLeft");
                        }
                        BottomLeft.transform.localPosition = new UnityEngine.Vector3(-localScal.x, -localScal.y, 0);
                        return BottomLeft;
                    case UIWidget.Pivot.BottomRight:
                        if (BottomRight == null)
                        {
                            BottomRight = FUITool.AddEmptyObject(gameObj, "BottomRight");
                        }
                        BottomRight.transform.localPosition = new UnityEngine.Vector3(0, -localScal.y, 0);
                        return BottomRight;
                    // Each case fills one cached anchor field; for example Pivot.TopLeft returns
                    // the object in the Center field, placed at the box center.
                    case UIWidget.Pivot.TopLeft:
                        if (Center == null)
                        {
                            Center = FUITool.AddEmptyObject(gameObj, "Center");
                        }
                        Center.transform.localPosition = new UnityEngine.Vector3(-localScal.x / 2f, -localScal.y / 2f, 0);
                        return Center;
                    case UIWidget.Pivot.Center:
                        if (Left == null)
                        {
                            Left = FUITool.AddEmptyObject(gameObj, "Left");
                        }
                        Left.transform.localPosition = new UnityEngine.Vector3(-localScal.x, -localScal.y / 2f, 0);
                        return Left;
                    case UIWidget.Pivot.Right:
                        if (Right == null)
                        {
                            Right = FUITool.AddEmptyObject(gameObj, "Right");
                        }
                        Right.transform.localPosition = new UnityEngine.Vector3(0, -localScal.y / 2f, 0);
                        return Right;
                    case UIWidget.Pivot.TopRight:
                        if (Top == null)
                        {
                            Top = FUITool.AddEmptyObject(gameObj, "Top");
                        }
                        Top.transform.localPosition = new UnityEngine.Vector3(-localScal.x / 2f, 0, 0);
                        return Top;
                    case UIWidget.Pivot.Top:
                        if (TopLeft == null)
                        {
                            TopLeft = FUITool.AddEmptyObject(gameObj, "TopLeft");
                        }
                        TopLeft.transform.localPosition = new UnityEngine.Vector3(-localScal.x, 0, 0);
                        return TopLeft;
                    case UIWidget.Pivot.Left:
                        if (TopRight == null)
                        {
                            TopRight = FUITool.AddEmptyObject(gameObj, "TopRight");
                        }
                        TopRight.transform.localPosition = new UnityEngine.Vector3(0, 0, 0);
                        return TopRight;
                }
            }
            else
            {
                // For Up the box lies above the origin, so the y offsets are 0 or positive.
                switch (p)
                {
                    case UIWidget.Pivot.Bottom:
                        if (Bottom == null)
                        {
                            Bottom = FUITool.AddEmptyObject(gameObj, "Bottom");
                        }
                        Bottom.transform.localPosition = new UnityEngine.Vector3(-localScal.x / 2f, 0, 0);
                        return Bottom;
                    case UIWidget.Pivot.BottomLeft:
                        if (BottomLeft == null)
                        {
                            BottomLeft = FUITool.AddEmptyObject(gameObj, "BottomLeft");
                        }
                        BottomLeft.transform.localPosition = new UnityEngine.Vector3(-localScal.x, 0, 0);
                        return BottomLeft;
                    case UIWidget.Pivot.BottomRight:
                        if (BottomRight == null)
                        {
                            BottomRight = FUITool.AddEmptyObject(gameObj, "BottomRight");
                        }
                        BottomRight.transform.localPosition = new UnityEngine.Vector3(0, 0, 0);
                        return BottomRight;
                    case UIWidget.Pivot.TopLeft:
                        if (Center == null)
                        {
                            Center = FUITool.AddEmptyObject(gameObj, "Center");
                        }
                        Center.transform.localPosition = new UnityEngine.Vector3(-localScal.x / 2f, localScal.y / 2f, 0);
                        return Center;
                    case UIWidget.Pivot.Center:
                        if (Left == null)
                        {
                            Left = FUITool.AddEmptyObject(gameObj, "Left");
                        }
                        Left.transform.localPosition = new UnityEngine.Vector3(-localScal.x, localScal.y / 2f, 0);
                        return Left;
                    case UIWidget.Pivot.Right:
                        if (Right == null)
                        {
                            Right = FUITool.AddEmptyObject(gameObj, "Right");
                        }
                        Right.transform.localPosition = new UnityEngine.Vector3(0, localScal.y / 2f, 0);
                        return Right;
                    case UIWidget.Pivot.TopRight:
                        if (Top == null)
                        {
                            Top = FUITool.AddEmptyObject(gameObj, "Top");
                        }
                        Top.transform.localPosition = new UnityEngine.Vector3(-localScal.x / 2f, localScal.y, 0);
                        return Top;
                    case UIWidget.Pivot.Top:
                        if (TopLeft == null)
                        {
                            TopLeft = FUITool.AddEmptyObject(gameObj, "TopLeft");
                        }
                        TopLeft.transform.localPosition = new UnityEngine.Vector3(-localScal.x, localScal.y, 0);
                        return TopLeft;
                    case UIWidget.Pivot.Left:
                        if (TopRight == null)
                        {
                            TopRight = FUITool.AddEmptyObject(gameObj, "TopRight");
                        }
                        TopRight.transform.localPosition = new UnityEngine.Vector3(0, localScal.y, 0);
                        return TopRight;
                }
            }
            // Reached only for a pivot value not listed in the switch.
            return null;
        }

        /// <summary>
        /// Creates the layout object under the parent at Pos; children are only placed later
        /// through Add.
        /// </summary>
        public FUIRightRowLayout(UnityEngine.GameObject parent, string layoutName,
            UnityEngine.Vector3 Pos, UnityEngine.Vector2 padding, 
            Direction direction = Direction.Up,
            bool subLabel = false,
            int columns = 0, float maxWidth = 0)
        {
            gameObj = FUITool.AddEmptyObject(parent, layoutName);
            gameObj.transform.localPosition = Pos;
            mPadding = padding;
            mColumns = columns;
            mMaxWidth = maxWidth;
            mSubLabel = subLabel;

            mDirection = direction;
            // The default pivot is stored directly, so the setter's repositioning does not run
            // here.
            if (mDirection == Direction.Down)
            {
                pivot = UIWidget.Pivot.Top;
            }
            else
                pivot = UIWidget.Pivot.BottomLeft;
            // Placeholder size until LocalScal is first read.
            localScal = UnityEngine.Vector3.one;
        }

        /// <summary>
        /// Chooses whether the child starts a new row, then places it; FUILabel children may be
        /// split across several rows when subLabel is set.
        /// </summary>
        public void Add<T>(T obj) where T : FUIBase
        {
            // A missing layout object or child object makes the call a no-op.
            if (gameObj == null || obj.GameObj == null)
                return;
            
            FUIBase areavalid = (FUIBase)obj;
            bool isNextLine = false;
            // A new row is forced whenever no row exists yet, which keeps the private Add from
            // using a null row container.
            if (lineGameobj == null)
            {
                isNextLine = true;
            }
            if (mColumns > 0 && count >= mColumns)
            {
                isNextLine = true;
            }

            // Row width used so far is -nextPos.x; example with max 300, used 250, padding 10,
            // child 60: 320 > 300, so the limit is hit.
            if (mMaxWidth > 0 && (-nextPos.x + mPadding.x + areavalid.LocalScal.x) > mMaxWidth)
            {


                // The check is on the generic type argument, so a label only qualifies when T
                // itself is FUILabel.
                if (mSubLabel && typeof(T) == typeof(FUILabel))
                {
                    // Room left is max width minus used width and padding; if it is under twice
                    // LabelScal.x, for example 30 against 40, the whole label moves to a new row.
                    if (mMaxWidth - (-nextPos.x + mPadding.x) < ((FUILabel)(object)areavalid).LabelScal.x * 2)
                    {
                        isNextLine = true;
                    }
                    else
                    {
                        // SubLabel receives the remaining room; the label passed in is then
                        // placed, and the label it returns, if any, is handled as overflow below.
                        FUILabel stemp = ((FUILabel)(object)areavalid).SubLabel(mMaxWidth - (-nextPos.x + mPadding.x));
                        // The first part stays on the current row unless a new row is required.
                        Add(isNextLine, areavalid);
                        if (stemp != null)
                        {
                            FUILabel lab = stemp;
                            FUILabel newLab = stemp;
                            do
                            {
                                if (lab == null)
                                    return;
                                // Overflow still wider than a full row is split again at
                                // mMaxWidth, each piece going on a row of its own, until a piece
                                // fits.
                                if (lab.LocalScal.x > mMaxWidth)
                                {
                                    newLab = lab.SubLabel(mMaxWidth);
                                    Add(true, lab);
                                    lab = newLab;
                                }
                                else
                                {
                                    // A last piece with empty text is dropped rather than opening
                                    // an empty row.
                                    if (!string.IsNullOrEmpty(lab.text))
                                    {
                                        Add(true, lab);
                                    }
                                    return;
                                }
                            } while (true);
                        }
                        return;
                    }
                }
                else
                {
                    // A child too wide for the row wraps only if the row already holds something,
                    // so a lone oversized child stays on its row.
                    if (count > 0 && mMaxWidth > 0)
                    {
                        isNextLine = true;
                    }
                }
            }

            Add(isNextLine, areavalid);
        }

        /// <summary>
        /// Places one child: opens a new row when asked, grows the current row when the child is
        /// taller, then puts the child's right edge at the cursor and moves the cursor left by its
        /// width.
        /// </summary>
        private void Add(bool isNextLine, FUIBase child)
        {
            if (mDirection == Direction.Down)
            {
                if (isNextLine)
                {
                    // Spacing is added only after an existing row, so the first row's top edge
                    // stays at y = 0.
                    if (lineGameobj != null)
                    {
                        nextPos.y -= mPadding.y;
                        nextPos.y -= (lastRowMaxY / 2);
                    }
                    // Example: first row height 40 has its center at -20; a next child of height
                    // 30 with padding 10 gives -20 - 10 - 20 - 15 = -65, so its top is 10 below
                    // the first row's bottom at -40.
                    nextPos.y -= (child.LocalScal.y / 2);
                    nextPos.x = 0;
                    // Each row gets a fresh container, and the row's y lives on that container, so
                    // children inside it use y = 0.
                    lineGameobj = FUITool.AddEmptyObject(gameObj, "LineGameObject");
                    lineGameobj.transform.localPosition = nextPos;
                    count = 0;
                    lastRowMaxY = child.LocalScal.y;
                }
                else
                {
                    // A taller child moves the row center by half the height gain so the row's top
                    // stays put; height 30 at -65 grown to 50 moves to -75, keeping the top at
                    // -50.
                    if (child.LocalScal.y > lastRowMaxY)
                    {
                        nextPos.y -= (child.LocalScal.y - lastRowMaxY) / 2;
                        lineGameobj.transform.localPosition = new Vector3(0, nextPos.y, 0);
                        lastRowMaxY = child.LocalScal.y;
                    }
                    // Horizontal padding goes only between children, never before the first one in
                    // a row.
                    if (count > 0)
                    {
                        nextPos.x -= mPadding.x;
                    }
                }
                // Reparenting happens before the pivot and position are set so that both apply
                // relative to the row.
                child.Parent = lineGameobj;

                child.Pivot = UIWidget.Pivot.Right;
                child.LocalPosition = new Vector3(nextPos.x, 0, child.LocalPosition.z);
                // The cursor ends at the child's left edge, ready for the next child or padding.
                nextPos.x -= child.LocalScal.x;
            }
            else
            {
                // Mirror of the Down branch with y increasing, so rows stack upward from y = 0.
                if (isNextLine)
                {
                    if (lineGameobj != null)
                    {
                        nextPos.y += mPadding.y;
                        nextPos.y += (lastRowMaxY / 2);
                    }
                    nextPos.y += (child.LocalScal.y / 2);
                    nextPos.x = 0;
                    lineGameobj = FUITool.AddEmptyObject(gameObj, "LineGameObject");
                    lineGameobj.transform.localPosition = nextPos;
                    count = 0;
                    lastRowMaxY = child.LocalScal.y;
                }
                else
                {
                    // Moves the row center up by half the height gain, keeping the row's bottom
                    // edge fixed.
                    if (child.LocalScal.y > lastRowMaxY)
                    {
                        nextPos.y += (child.LocalScal.y - lastRowMaxY) / 2;
                        lineGameobj.transform.localPosition = new Vector3(0, nextPos.y, 0);
                        lastRowMaxY = child.LocalScal.y;
                    }
                    if (count > 0)
                    {
                        nextPos.x -= mPadding.x;
                    }
                }
                // Children still fill right to left, the same as in the Down branch.
                child.Parent = lineGameobj;
                child.Pivot = UIWidget.Pivot.Right;
                child.LocalPosition = new Vector3(nextPos.x, 0, child.LocalPosition.z);
                nextPos.x -= child.LocalScal.x;

            }

            // Counts every placed child, including label pieces added on forced new rows.
            count++;
        }


    }
}
