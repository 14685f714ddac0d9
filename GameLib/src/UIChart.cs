/*
 * Builds a table-like chart of widgets under a root object, using data supplied through LineData.
 * Optional parts are the background with row stripes, column separators, a selection highlight and
 * a title row, followed by one panel per content row. Columns run left to right from x = 20 using
 * each column's width, and rows step down by lineHeight_. Clicking a row moves the highlight and
 * forwards to the source's OnClickLine, while button cells forward their line, column and line
 * object to OnButton. Any exception thrown during Create is logged, and widgets made before it
 * stay in place.
 */
using System;
using CYDATO;
using UnityEngine;


public class UIChart
{
    public struct CreateParam
    {
        public GameObject RootObject;
        public LineData LineDataInterface;
        public Vector2 ChartTopLeftPosition;
        public Vector2 ChartSize;
        public bool HasTitle;
        public bool HasLineAndBackground;
        public bool HasTopThreeSprite;
    }

    /// <summary>
    /// Content reports through isButton whether a cell should be drawn as a button, and FontID
    /// returning 0 selects the per-row default font.
    /// </summary>
    public interface LineData
    {
        int GetColumnCount();
        int GetMaxLineCount();
        int GetContentLineCount();
        string TitleContent(int column);
        int FontID(int row, int column);
        string Content(int lineIndex, int column, out bool isButton);
        object LineObject(int lineIndex);
        int GetColumnWidth(int column);

        OnClickLine GetOnLineClick();
        OnButton GetOnButton();
    }

    public delegate void OnClickLine(int lineIndex, GameObject linePanel, object o);
    public delegate void OnButton(int lineIndex, int columeIndex, object o);

    public void Create(CreateParam cp)
    {
        try
        {
            float fullWidth = 0;
            int i;
            for (i = 0; i < cp.LineDataInterface.GetColumnCount(); i++)
            {
                fullWidth += cp.LineDataInterface.GetColumnWidth(i);
            }
            GameObject root = FUITool.AddEmptyObject(cp.RootObject, "chart root");
            root.transform.localPosition = new Vector3(cp.ChartTopLeftPosition.x, cp.ChartTopLeftPosition.y);
            if (cp.HasLineAndBackground)
            {
                FUI.SpriteWithId(root, 5004, UIWidget.Pivot.Top, new FVector4(cp.ChartSize.x, cp.ChartSize.y, 0, 0));
                const float lineBackGroundXOffset = 8;
                // With a title, the value becomes -20 - 53 = -73; without one it stays -20.
                lineBackGroundStart_ = -20;
                if (cp.HasTitle) lineBackGroundStart_ -= lineHeight_;
                float lineBackGroundWidth = cp.ChartSize.x - lineBackGroundXOffset * 2;
                FUI.SpriteWithId(root, 5002, UIWidget.Pivot.Top, new FVector4(lineBackGroundWidth, 159, lineBackGroundXOffset, lineBackGroundStart_));

                // Stripes start at row 4 and are drawn on even rows only. For example, row 4 with
                // a title sits at -73 - 4 × 53 = -285.
                for (i = 4; i < cp.LineDataInterface.GetMaxLineCount(); i++)
                {
                    if (i % 2 == 0)
                    {
                        FUI.SpriteWithId(root, 10053, UIWidget.Pivot.Top, new FVector4(lineBackGroundWidth, lineHeight_, lineBackGroundXOffset, lineBackGroundStart_ - i * lineHeight_));
                    }
                }

                // The highlight exists only when backgrounds are on, and it stays hidden until a
                // row is clicked.
                chooseSprite_ = FUI.SpriteWithId(root, 10042, UIWidget.Pivot.Top, new FVector4(lineBackGroundWidth, lineHeight_, lineBackGroundXOffset, 0));
                chooseSprite_.Active = false;

                //竖线
                float vertialXOffset = 20;
                // A separator follows every column except the last. For example, widths of 100 and
                // 150 put separators at x = 120 and x = 270.
                for (i = 0; i < cp.LineDataInterface.GetColumnCount() - 1; i++)
                {
                    vertialXOffset += cp.LineDataInterface.GetColumnWidth(i);
                    FUI.SpriteWithId(root, 14010, UIWidget.Pivot.TopRight, new FVector4(2, cp.ChartSize.y - lineBackGroundXOffset * 2, vertialXOffset, -lineBackGroundXOffset));
                }
            }

            // The first row's vertical centre is -(20 + 26.5) = -46.5.
            float contentTopYPosFrist = -(20 + lineHeight_ / 2);
            if (cp.HasTitle)
            {
                FUIPanel titlePanel = FUI.NoSpritePanel(root, "title", new FVector4(1, 1, 0, 0));
                //写标题
                float titleStartX = 20;
                for (i = 0; i < cp.LineDataInterface.GetColumnCount(); i++)
                {
                    int w = cp.LineDataInterface.GetColumnWidth(i);
                    // Each label is centred in its column, and w / 2 is integer division, so a
                    // width of 101 gives an offset of 50.
                    FUI.Label(titlePanel.GameObj, cp.LineDataInterface.TitleContent(i), 11101715, UIWidget.Pivot.TopLeft, new FVector2(titleStartX + w / 2, contentTopYPosFrist));
                    titleStartX += w;
                }
            }

            float lineContentTopYPos = contentTopYPosFrist;
            // With a title, content rows start one row lower, at -99.5.
            if (cp.HasTitle) lineContentTopYPos -= lineHeight_;

            onClick_ = cp.LineDataInterface.GetOnLineClick();
            onButton_ = cp.LineDataInterface.GetOnButton();

            // Draws as many rows as min(GetMaxLineCount, GetContentLineCount).
            for (int l = System.Math.Min(cp.LineDataInterface.GetMaxLineCount(), cp.LineDataInterface.GetContentLineCount()), count = 0; count < l; count++)
            {
                FUIPanel onePanel = FUI.NoSpritePanel(root, count.ToString(), new FVector4(1, 1, 0, lineContentTopYPos - count * lineHeight_));
                float startXPos = 20;
                for (int j = 0; j < cp.LineDataInterface.GetColumnCount(); j++)
                {
                    int fid = getFontID(count, j, cp.LineDataInterface, false);
                    int w = cp.LineDataInterface.GetColumnWidth(j);
                    string content;
                    bool isButton = false;
                    content = cp.LineDataInterface.Content(count, j, out isButton);

                    // A button cell falls back to a plain label when the source supplies no button
                    // callback.
                    if (isButton && onButton_ != null)
                    {
                        FUIButton fb = new FUIButton(onePanel.GameObj, 3072, content, fid);
                        fb.LocalPosition = new Vector2(startXPos + w / 2, 0);
                        fb.LocalScal = new Vector2(w - 4, lineHeight_ - 4);
                        ButtonArg ba = new ButtonArg();
                        ba.LineIndex = count;
                        ba.ColumnIndex = j;
                        ba.LineObject = cp.LineDataInterface.LineObject(count);

                        fb.AddEvent(FEventType.OnClick, onClickButton, ba);
                    }
                    else
                    {
                        FUI.Label(onePanel.GameObj, content, fid, UIWidget.Pivot.TopLeft, new FVector2(startXPos + w / 2, 0));
                        // The rank badge appears only in column 0 of the first three rows, and
                        // only when that cell is a label.
                        if (cp.HasTopThreeSprite && j == 0 && count < 3)
                        {
                            FUI.SpriteWithId(onePanel.GameObj, rankAtlas_[count], UIWidget.Pivot.Center, null);
                        }
                    }

                    startXPos += w;
                }

                // Rows are clickable only when a line callback exists. Each collider spans the
                // full chart width and one row height.
                if (null != onClick_)
                {
                    BoxCollider right = onePanel.AddCollider();
                    right.size = new Vector3(cp.ChartSize.x, lineHeight_, 0);
                    LineArg la = new LineArg();
                    la.LineIndex = count;
                    la.LineObject = cp.LineDataInterface.LineObject(count);
                    la.LinePanel = onePanel.GameObj;
                    onePanel.AddEvent(FEventType.OnClick, onClickLine, la);
                }
            }
        }
        catch (Exception e)
        {
            LUtil.LogError(e.ToString());
        }
    }

    /// <summary>
    /// Moves the highlight to the clicked row, keeping its x position, then calls the source's line
    /// callback.
    /// </summary>
    private void onClickLine(object ReceiveObj, object Arguments, object backArg)
    {
        if (Arguments != null)
        {
            LineArg la = (LineArg)Arguments;
            if (la != null)
            {
                if (chooseSprite_ != null)
                {
                    chooseSprite_.Active = true;
                    chooseSprite_.SetVector2Pos(chooseSprite_.LocalPosition.x, lineBackGroundStart_ - la.LineIndex * lineHeight_);
                }

                if (null != onClick_) onClick_(la.LineIndex, la.LinePanel, la.LineObject);
            }
        }
    }

    private void onClickButton(object ReceiveObj, object Arguments, object backArg)
    {
        if (Arguments != null)
        {
            ButtonArg ba = (ButtonArg)Arguments;
            if (ba != null)
            {
                if (null != onButton_) onButton_(ba.LineIndex, ba.ColumnIndex, ba.LineObject);
            }
        }
    }

    /// <summary>
    /// Filled for each row in Create and returned as Arguments when that row is clicked.
    /// </summary>
    private class LineArg
    {
        public int LineIndex;
        public object LineObject;
        public GameObject LinePanel;
    }

    private class ButtonArg
    {
        public int LineIndex;
        public int ColumnIndex;
        public object LineObject;
    }

    /// <summary>
    /// Stays null unless Create drew backgrounds, and in that case clicks only forward to the
    /// callback.
    /// </summary>
    private FUISprite chooseSprite_ = null;
    private float lineBackGroundStart_ = 0;

    private OnClickLine onClick_ = null;
    private OnButton onButton_ = null;
   /// <summary>
   /// Badge sprite IDs for ranks 0 to 2, indexed by row.
   /// </summary>
   private static readonly int[] rankAtlas_ = 
   {
       10076,
       10077,
       10078
   };

    /// <summary>
    /// Row pitch shared by stripes, row panels, highlight placement, button height and collider
    /// height.
    /// </summary>
    private const float lineHeight_ = 53;

    /// <summary>
    /// Rows 0, 1 and 2 each get their own font, and every later row shares one.
    /// </summary>
    private static int getFontIDByRow(int row, bool indicateSelf)
    {
        if (indicateSelf) return 10101015;
        switch (row)
        {
            case 0: return 10101415;
            case 1: return 10102415;
            case 2: return 10101815;
            default: return 10102315;
        }
    }

    /// <summary>
    /// A non-zero font ID from the source is used; 0 falls back to the per-row default.
    /// </summary>
    private static int getFontID(int row, int column, LineData lineData, bool p)
    {
        int fid = lineData.FontID(row, column);
        if (fid != 0) return fid;
        return getFontIDByRow(row, false);
    }
}
