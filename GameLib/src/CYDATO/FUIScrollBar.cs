/*
 * Builds a scroll bar from two sprite wrappers: the constructor reparents both under a new empty
 * object, stacks their depths, attaches a UIScrollBar wired to their sprites, then measures and
 * caches the combined size. The bar's direction, read back from the component, chooses which
 * geometry the Pivot setter and GetAnchor use. A horizontal bar has its origin on its left edge
 * with height centred on it, and a vertical bar has its origin on its top edge with width centred
 * on it. All anchor positions come from the size cached at construction.
 */
using UnityEngine;
using System.Security;

namespace CYDATO
{
    /// <summary>
    /// Wraps an NGUI UIScrollBar built from a background sprite and a foreground sprite, both
    /// reparented under a new empty object.
    /// </summary>
    public class FUIScrollBar : FUIBase
    {

        /// <summary>
        /// The constructor sets both sprite fields; their Sprite widgets become the component's
        /// background and foreground.
        /// </summary>
        FUISprite bg;
        FUISprite fg;
        /// <summary>
        /// Set once in the constructor; its direction picks the branch in both Pivot and GetAnchor,
        /// so they must not run before construction finishes.
        /// </summary>
        UIScrollBar sb;

        /// <summary>
        /// These sprite wrappers were given to the constructor, which took them over as children.
        /// </summary>
        public FUISprite Back
        {
            get
            {
                return bg;
            }
        }
        /// <summary>
        /// The foreground sprite, whose depth is one above the background's.
        /// </summary>
        public FUISprite Front
        {
            get
            {
                return fg;
            }
        }

        /// <summary>
        /// Gives callers the component itself, for example to change bar size or value. Changing
        /// direction here switches the branch Pivot and GetAnchor take, but the cached size stays
        /// as measured.
        /// </summary>
        public UIScrollBar ScrollBarCom
        {
            get
            {
                return sb;
            }

        }

        /// <summary>
        /// Keeps the old z. The horizontal bar is shifted left by half its width and the vertical
        /// bar up by half its height, matching the offset applied in the constructor.
        /// </summary>
        public override UIWidget.Pivot Pivot
        {
            get { return pivot; }
            set
            {
                // Without a game object nothing moves and the pivot is not stored.
                if (gameObj == null)
                    return;
                pivot = value;
                // The old z is kept so that changing the pivot never alters depth along z.
                float oldz = gameObj.transform.localPosition.z;
                // The base offset for the pivot comes from PivotOffset using the size reported by
                // LocalScal.
                UnityEngine.Vector3 offset = PivotOffset(pivot, LocalScal);

                // Example: a horizontal bar 200 wide gets its x offset reduced by 100; a vertical
                // bar 200 tall gets its y offset raised by 100.
                if(sb.direction == UIScrollBar.Direction.Horizontal) gameObj.transform.localPosition = new UnityEngine.Vector3(offset.x - this.LocalScal.x / 2f, offset.y, oldz);
                else gameObj.transform.localPosition = new UnityEngine.Vector3(offset.x, offset.y + this.LocalScal.y / 2f, oldz);

            }

        }


        /// <summary>
        /// Uses the size cached in the constructor, not a fresh bounds reading. Anchors are created
        /// once and moved on each call; unmatched pivots return null.
        /// </summary>
        public override UnityEngine.GameObject GetAnchor(UIWidget.Pivot p)
        {
            // Horizontal content spans x from 0 to width and y from -height/2 to +height/2.
            // Example: 200 by 20 puts BottomRight at (200, -10) and Top at (100, 10).
            if(sb.direction == UIScrollBar.Direction.Horizontal)
            {
                // Each case creates its anchor once and then moves it on every call, so repeated
                // calls reuse the same child object.
                switch (p)
                {
                    case UIWidget.Pivot.Bottom:
                        if (Bottom == null)
                        {
                            Bottom = FUITool.AddEmptyObject(gameObj, "Bottom");
                        }
                        Bottom.transform.localPosition = new UnityEngine.Vector3(localScal.x / 2f, -localScal.y / 2f, 0);
                        return Bottom;
                    case UIWidget.Pivot.BottomLeft:
                        if (BottomLeft == null)
                        {
                            BottomLeft = FUITool.AddEmptyObject(gameObj, "BottomLeft");
                        }
                        BottomLeft.transform.localPosition = new UnityEngine.Vector3(0, -localScal.y / 2f, 0);
                        return BottomLeft;
                    case UIWidget.Pivot.BottomRight:
                        if (BottomRight == null)
                        {
                            BottomRight = FUITool.AddEmptyObject(gameObj, "BottomRight");
                        }
                        BottomRight.transform.localPosition = new UnityEngine.Vector3(localScal.x, -localScal.y / 2f, 0);
                        return BottomRight;
                    case UIWidget.Pivot.Center:
                        if (Center == null)
                        {
                            Center = FUITool.AddEmptyObject(gameObj, "Center");
                        }
                        Center.transform.localPosition = new UnityEngine.Vector3(localScal.x / 2f, 0, 0);
                        return Center;
                    case UIWidget.Pivot.Left:
                        if (Left == null)
                        {
                            Left = FUITool.AddEmptyObject(gameObj, "Left");
                        }
                        // The Left anchor sits at the origin because the horizontal bar's origin
                        // is its left edge, halfway up.
                        Left.transform.localPosition = UnityEngine.Vector3.zero;
                        return Left;
                    case UIWidget.Pivot.Right:
                        if (Right == null)
                        {
                            Right = FUITool.AddEmptyObject(gameObj, "Right");
                        }
                        Right.transform.localPosition = new UnityEngine.Vector3(localScal.x, 0, 0);
                        return Right;
                    case UIWidget.Pivot.Top:
                        if (Top == null)
                        {
                            Top = FUITool.AddEmptyObject(gameObj, "Top");
                        }
                        Top.transform.localPosition = new UnityEngine.Vector3(localScal.x / 2f, localScal.y / 2f, 0);
                        return Top;
                    case UIWidget.Pivot.TopLeft:
                        if (TopLeft == null)
                        {
                            TopLeft = FUITool.AddEmptyObject(gameObj, "TopLeft");
                        }
                        TopLeft.transform.localPosition = new UnityEngine.Vector3(0, localScal.y / 2f, 0);
                        return TopLeft;
                    case UIWidget.Pivot.TopRight:
                        if (TopRight == null)
                        {
                            TopRight = FUITool.AddEmptyObject(gameObj, "TopRight");
                        }
                        TopRight.transform.localPosition = new UnityEngine.Vector3(localScal.x, localScal.y / 2f, 0);
                        return TopRight;
                }
            }
            else
            {
                // Vertical content spans x from -width/2 to +width/2 and y from -height to 0.
                // Example: 20 by 200 puts Bottom at (0, -200) and Right at (10, -100).
                switch (p) 
                {
                    case UIWidget.Pivot.Bottom:
                        if (Bottom == null)
                        {
                            Bottom = FUITool.AddEmptyObject(gameObj, "Bottom");
                        }
                        Bottom.transform.localPosition = new UnityEngine.Vector3(0, -localScal.y, 0);
                        return Bottom;
                    case UIWidget.Pivot.BottomLeft:
                        if (BottomLeft == null)
                        {
                            BottomLeft = FUITool.AddEmptyObject(gameObj, "BottomLeft");
                        }
                        BottomLeft.transform.localPosition = new UnityEngine.Vector3(-localScal.x / 2f, -localScal.y, 0);
                        return BottomLeft;
                    case UIWidget.Pivot.BottomRight:
                        if (BottomRight == null)
                        {
                            BottomRight = FUITool.AddEmptyObject(gameObj, "BottomRight");
                        }
                        BottomRight.transform.localPosition = new UnityEngine.Vector3(localScal.x / 2f, -localScal.y, 0);
                        return BottomRight;
                    case UIWidget.Pivot.Center:
                        if (Center == null)
                        {
                            Center = FUITool.AddEmptyObject(gameObj, "Center");
                        }
                        Center.transform.localPosition = new UnityEngine.Vector3(0, -localScal.y / 2f, 0);
                        return Center;
                    case UIWidget.Pivot.Left:
                        if (Left == null)
                        {
                            Left = FUITool.AddEmptyObject(gameObj, "Left");
                        }
                        Left.transform.localPosition = new UnityEngine.Vector3(-localScal.x / 2f, -localScal.y / 2f, 0);
                        return Left;
                    case UIWidget.Pivot.Right:
                        if (Right == null)
                        {
                            Right = FUITool.AddEmptyObject(gameObj, "Right");
                        }
                        Right.transform.localPosition = new UnityEngine.Vector3(localScal.x / 2f, - localScal.y / 2f, 0);
                        return Right;
                    case UIWidget.Pivot.Top:
                        if (Top == null)
                        {
                            Top = FUITool.AddEmptyObject(gameObj, "Top");
                        }
                        // The Top anchor sits at the origin because the vertical bar's origin is
                        // its top edge, halfway across.
                        Top.transform.localPosition = UnityEngine.Vector3.zero;
                        return Top;
                    case UIWidget.Pivot.TopLeft:
                        if (TopLeft == null)
                        {
                            TopLeft = FUITool.AddEmptyObject(gameObj, "TopLeft");
                        }
                        TopLeft.transform.localPosition = new UnityEngine.Vector3(-localScal.x / 2f, 0, 0);
                        return TopLeft;
                    case UIWidget.Pivot.TopRight:
                        if (TopRight == null)
                        {
                            TopRight = FUITool.AddEmptyObject(gameObj, "TopRight");
                        }
                        TopRight.transform.localPosition = new UnityEngine.Vector3(localScal.x / 2f, 0, 0);
                        return TopRight;
                }
            }
            
            // Reached only for pivot values that neither switch lists.
            return null;
        }


        /// <summary>
        /// Takes over both sprite wrappers, reparenting them and overwriting their depths. The
        /// bar's direction is fixed here and decides which geometry every later call uses.
        /// </summary>
        public FUIScrollBar(UnityEngine.GameObject go, UnityEngine.Vector2 localPos,
            FUISprite backSprite, FUISprite ForegroundSprite, UIScrollBar.Direction direction = UIScrollBar.Direction.Horizontal, bool collider = true)
        {
            // Read before any child is added, so the background draws at the next free depth and
            // the foreground one level above it.
            int depth = NGUITools.CalculateNextDepth(go);
            // This new object becomes gameObj and holds the component and both sprites, so the
            // bounds measured below cover only them.
            gameObj = FUITool.AddEmptyObject(go, "new scrollBar");

            // Reparenting comes before depth assignment and before the bounds reading, so the
            // depths are set on sprites already under the bar.
            backSprite.Parent = this.gameObj;
            backSprite.Depth = depth;
            this.bg = backSprite;

            ForegroundSprite.Parent = this.gameObj;
            ForegroundSprite.Depth = depth + 1;
            this.fg = ForegroundSprite;

            // Direction is set before ForceUpdate so the foreground is sized along the correct
            // axis before measuring.
            sb = this.AddComponent<UIScrollBar>();
            sb.background = this.bg.Sprite;
            sb.foreground = this.fg.Sprite;
            sb.direction = direction;
            // Starting bar size and value. ForceUpdate applies them now so the bounds measured
            // below include the sized foreground.
            sb.barSize = 0.3f;
            sb.scrollValue = 0.3f;
            sb.ForceUpdate();
            // Colliders go on both sprites so either one can receive input.
            if (collider)
            {
                // Colliders are added to the sprites' own game objects rather than to the bar's
                // container.
                FUITool.AddCollider(bg.Sprite.gameObject);
                FUITool.AddCollider(fg.Sprite.gameObject);
            } 
            // Bounds are taken relative to the bar object across all child widgets. Example: at
            // scale 2, widget bounds of 0 to 100 by -5 to 5 give a cached size of 200 by 20.
            UnityEngine.Bounds b = NGUIMath.CalculateRelativeWidgetBounds(gameObj.transform);
            UnityEngine.Vector3 v3 = gameObj.transform.localScale;
            b.min = UnityEngine.Vector3.Scale(b.min, v3);
            b.max = UnityEngine.Vector3.Scale(b.max, v3);
            // b.size is taken after scaling, so the cached size includes this object's scale.
            localScal = new UnityEngine.Vector3(b.size.x, b.size.y, 1);
            // Stores the pivot field directly, without the setter's repositioning, because the
            // position is set just below.
            pivot = UIWidget.Pivot.TopLeft;
            // Offset by half the length along the bar's axis, so localPos refers to the bar's
            // middle rather than its origin.
            if (direction == UIScrollBar.Direction.Horizontal) gameObj.transform.localPosition = (UnityEngine.Vector3)localPos + new UnityEngine.Vector3(-LocalScal.x / 2f, 0, 0);
            else gameObj.transform.localPosition = (UnityEngine.Vector3)localPos + new UnityEngine.Vector3(0, LocalScal.y / 2f, 0);
        }
    }
}
