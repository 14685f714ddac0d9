/*
 * Assembles an NGUI slider from three caller-supplied sprites: the empty track, the filled
 * foreground and a draggable thumb. They are drawn in that order on consecutive depths under a new
 * object. The track and fill are left-pivoted, so the slider's own origin sits at its left edge.
 * The constructor and the Pivot setter therefore shift by half the measured width, and GetAnchor
 * measures anchor positions from that left edge. The size comes from widget bounds at construction
 * time and is stored in localScal.
 */
using UnityEngine;

namespace CYDATO
{
    /// <summary>
    /// 滑块UI组件类
    /// </summary>
    public class FUISlider : FUIBase
    {
        private FUISprite front;
        private FUISprite back;
        private FUISprite thb;
        private UISlider uiSlider;
        /// <summary>
        /// 前部分
        /// </summary>
        public FUISprite Front
        {
            get
            {
                return front;
            }
        }
        /// <summary>
        /// 后部分
        /// </summary>
        public FUISprite Back
        {
            get
            {
                return back;
            }
        }
        /// <summary>
        /// 滑块
        /// </summary>
        public FUISprite Thumb
        {
            get
            {
                return thb;
            }
        }
        /// <summary>
        /// 底层组件
        /// </summary>
        public UISlider SliderCom
        {
            get
            {
                return uiSlider;
            }
        }
        /// <summary>
        /// 设置心轴
        /// </summary>
        public override UIWidget.Pivot Pivot
        {
            get
            {
                return pivot;
            }
            // Does nothing until the slider object exists. PivotOffset's x is moved left by half
            // the width: for width 200 it moves 100 left. z is preserved.
            set
            {
                if (gameObj == null)
                    return;
                pivot = value;
                float keepZ = gameObj.transform.localPosition.z;
                Vector3 pos = FUIBase.PivotOffset(pivot, LocalScal);
                gameObj.transform.localPosition = new Vector3(pos.x - LocalScal.x / 2.0f, pos.y, keepZ);
            }
        }

        /// <summary>
        /// Each anchor is created on first request and reused afterwards, but repositioned on every
        /// call from the current localScal. x runs from 0 at the left edge to the full width, and y
        /// is plus or minus half the height. For size 200x20, Top is at (100,10) and BottomRight at
        /// (200,-10). Unhandled pivots return null.
        /// </summary>
        public override GameObject GetAnchor(UIWidget.Pivot p)
        {
            switch (p)
            {
                case UIWidget.Pivot.Bottom:
                    if (Bottom == null)
                        Bottom = FUITool.AddEmptyObject(gameObj, "Bottom");
                    Bottom.transform.localPosition = new Vector3(localScal.x / 2.0f, -localScal.y / 2.0f, 0.0f);
                    return Bottom;
                case UIWidget.Pivot.BottomLeft:
                    if (BottomLeft == null)
                        BottomLeft = FUITool.AddEmptyObject(gameObj, "BottomLeft");
                    BottomLeft.transform.localPosition = new Vector3(0.0f, -localScal.y / 2.0f, 0.0f);
                    return BottomLeft;
                case UIWidget.Pivot.BottomRight:
                    if (BottomRight == null)
                        BottomRight = FUITool.AddEmptyObject(gameObj, "BottomRight");
                    BottomRight.transform.localPosition = new Vector3(localScal.x, -localScal.y / 2.0f, 0.0f);
                    return BottomRight;
                case UIWidget.Pivot.Center:
                    if (Center == null)
                        Center = FUITool.AddEmptyObject(gameObj, "Center");
                    Center.transform.localPosition = new Vector3(localScal.x / 2.0f, 0.0f, 0.0f);
                    return Center;
                case UIWidget.Pivot.Left:
                    if (Left == null)
                        Left = FUITool.AddEmptyObject(gameObj, "Left");
                    Left.transform.localPosition = Vector3.zero;
                    return Left;
                case UIWidget.Pivot.Right:
                    if (Right == null)
                        Right = FUITool.AddEmptyObject(gameObj, "Right");
                    Right.transform.localPosition = new Vector3(localScal.x, 0.0f, 0.0f);
                    return Right;
                case UIWidget.Pivot.Top:
                    if (Top == null)
                        Top = FUITool.AddEmptyObject(gameObj, "Top");
                    Top.transform.localPosition = new Vector3(localScal.x / 2.0f, localScal.y / 2.0f, 0.0f);
                    return Top;
                case UIWidget.Pivot.TopLeft:
                    if (TopLeft == null)
                        TopLeft = FUITool.AddEmptyObject(gameObj, "TopLeft");
                    TopLeft.transform.localPosition = new Vector3(0.0f, localScal.y / 2.0f, 0.0f);
                    return TopLeft;
                case UIWidget.Pivot.TopRight:
                    if (TopRight == null)
                        TopRight = FUITool.AddEmptyObject(gameObj, "TopRight");
                    TopRight.transform.localPosition = new Vector3(localScal.x, localScal.y / 2.0f, 0.0f);
                    return TopRight;
                default:
                    return null;
            }
        }
        /// <summary>
        /// 构造一个slider组件
        /// </summary>
        /// <param name="go"></param>
        /// <param name="localPos"></param>
        /// <param name="emptySprite">未填充部分精灵</param>
        /// <param name="fullSprite">已填充部分精灵</param>
        /// <param name="thumbSprite">滑块精灵</param>
        public FUISlider(GameObject go,Vector2 localPos, FUISprite emptySprite, FUISprite fullSprite, FUISprite thumbSprite,float initValue=1.0f)
        {
            // Computed before the new object is added; track, fill and thumb then take depth,
            // depth+1 and depth+2, so the thumb draws on top.
            int depth = NGUITools.CalculateNextDepth(go);
            gameObj = FUITool.AddEmptyObject(go, "new slider");
            
            emptySprite.Parent = gameObj;
            emptySprite.Depth = depth;
            // A left pivot makes the fill grow rightward from the origin as the slider value
            // changes.
            emptySprite.Pivot = UIWidget.Pivot.Left;
            back = emptySprite;

            fullSprite.Parent = gameObj;
            fullSprite.Depth = depth + 1;
            fullSprite.Pivot = UIWidget.Pivot.Left;
            front = fullSprite;
            
            AddCollider();
            uiSlider = gameObj.AddComponent<UISlider>();
            uiSlider.foreground = front.transform;
           

            thumbSprite.Parent = gameObj;
            thumbSprite.Depth = depth + 2;
            thb = thumbSprite;
            // Gives the thumb its own collider so presses on it reach the slider.
            FUITool.AddCollider(thb.Sprite.gameObject);
            uiSlider.thumb = thb.transform;
            // The default of 1.0 starts the slider full.
            uiSlider.sliderValue = initValue;

            // Bounds cover all child widgets and are scaled by the object's own localScale, so
            // localScal holds the scaled width and height with z fixed at 1.
            Bounds bounds = NGUIMath.CalculateRelativeWidgetBounds(gameObj.transform);
            Vector3 scaleTmp = gameObj.transform.localScale;
            bounds.min = Vector3.Scale(bounds.min, scaleTmp);
            bounds.max = Vector3.Scale(bounds.max, scaleTmp);
            localScal = new Vector3(bounds.size.x, bounds.size.y, 1.0f);
            pivot = UIWidget.Pivot.Center;

            // localPos is treated as the slider's center: with localPos (50,0) and width 200, the
            // left-edge origin lands at (-50,0).
            gameObj.transform.localPosition = (Vector3)localPos + new Vector3(-LocalScal.x / 2.0f, 0.0f, 0.0f);
        }
    }
}
