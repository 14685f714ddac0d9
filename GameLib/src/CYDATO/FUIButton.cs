/*
 * Builds a button from up to three stacked sprites (back, middle, front) and an optional label
 * under one empty GameObject, and keeps their depth, size and collider in step. Every constructor
 * except the bare one goes through init. init first lets a registered style handler fill some
 * layers, then fills the remaining layers from the sprite ids in order. It then creates the label,
 * assigns depths starting at the parent's next free depth, and adds the collider last. Depth,
 * LocalScal and Text push their changes to the layers that are present, with the back sprite
 * lowest and the label highest.
 */
using UnityEngine;
namespace CYDATO
{
    public class FUIButton : FUIBase
    {
        /// <summary>
        /// Each layer may be null, and any subset can be present.
        /// </summary>
        protected FUISprite mfrontSprite;
        protected FUISprite mmiddleSprite;
        protected FUISprite mbackSprite;
        protected FUILabel mlabel;

        /// <summary>
        /// Set only by the constructors. Later AddCollider calls from the style setters, Text or
        /// LocalScal do not update it.
        /// </summary>
        protected BoxCollider mboxCollider;
        public UIButtonScale ButtomScale;
        public BoxCollider BoxCollider { get { return mboxCollider; } }
        #region 设置或获取成分
        public UIFont Font
        {
            get
            {
                if (mlabel != null)
                    return mlabel.Font;
                return null;
            }
            set
            {
                if (mlabel != null)
                    mlabel.Font = value;
            }
        }
        public FUISprite FrontSprite { get { return mfrontSprite; } }
        /// <summary>
        /// Replaces the reference without creating or destroying any sprite object, then calls
        /// AddCollider. The other single-layer setters behave the same way.
        /// </summary>
        public void setFrontOnlyStyle(FUISprite value)
        {
            mfrontSprite = value;
            AddCollider();
        }
        public FUISprite MiddleSprite { get { return mmiddleSprite; } }
        public void setMiddleOnlyStyle(FUISprite value)
        {
            mmiddleSprite = value;
            AddCollider();
        }
        public FUISprite BackSprite { get { return mbackSprite; } }
        public void setBottomOnlyStyle(FUISprite value)
        {
            mbackSprite = value;
            AddCollider();
        }
        /// <summary>
        /// The first present layer, checked front, then middle, then back; null when there are
        /// none. BottomSprite checks them in the reverse order.
        /// </summary>
        public FUISprite TopSprite
        {
            get
            {
                if (FrontSprite != null)
                    return mfrontSprite;
                else if (MiddleSprite != null)
                    return MiddleSprite;
                else if (BackSprite != null)
                    return BackSprite;
                else return null;
            }
        }
        public FUISprite BottomSprite
        {
            get
            {
                if (BackSprite != null)
                    return BackSprite;
                else if (MiddleSprite != null)
                    return MiddleSprite;
                else if (FrontSprite != null)
                    return mfrontSprite;
                else return null;
            }
        }
        public FUILabel Label { get { return mlabel; } }
        public void setLabelOnlyStyle(FUILabel value)
        {
            mlabel = value;
            AddCollider();
        }
        public string Text
        {
            get
            {
                if (mlabel != null)
                    return mlabel.text;
                return string.Empty;
            }
            // Does nothing without a label. When there is a label but no sprites, the cached size
            // is taken from the label and the collider is added again.
            set
            {
                if (mlabel != null)
                {
                    mlabel.text = value;

                    if (mbackSprite == null && mmiddleSprite == null && mfrontSprite == null)
                    {
                        localScal = Label.LocalScal;
                        AddCollider();
                    }
                }

            }
        }
        /// <summary>
        /// The getter returns the depth of the lowest present layer, in the order back, middle,
        /// front, label, and 0 with none. The setter numbers the present layers consecutively from
        /// value; for example, 5 with only a back sprite and a label gives back 5 and label 6.
        /// </summary>
        public int Depth
        {
            get
            {
                if (mbackSprite != null)
                {
                    return mbackSprite.Depth;
                }
                else if (mmiddleSprite != null)
                {
                    return mmiddleSprite.Depth;
                }
                else if (mfrontSprite != null)
                {
                    return mfrontSprite.Depth;
                }
                else if (mlabel != null)
                {
                    return mlabel.Depth;

                }
                return 0;
            }
            set
            {
                int def = value;

                if (mbackSprite != null)
                {
                    mbackSprite.Depth = def;
                    ++def;
                }
                if (mmiddleSprite != null)
                {
                    mmiddleSprite.Depth = def;
                    ++def;
                }
                if (mfrontSprite != null)
                {
                    
                        mfrontSprite.Depth = def;
                        ++def;
                }
                if (mlabel != null)
                {
                    mlabel.Depth = def;

                }

            }
        }
        /// <summary>
        /// Unlike the base class, this does not touch the transform scale. It resizes each sprite,
        /// moves the anchor markers that already exist to the new half-size positions, and calls
        /// AddCollider again. The label keeps its size.
        /// </summary>
        public override Vector3 LocalScal
        {
            get
            {
                return localScal;
            }
            set
            {
                localScal = value;
                if (mbackSprite != null)
                {
                    mbackSprite.LocalScal = localScal;
                }
                if (mmiddleSprite != null)
                {
                    mmiddleSprite.LocalScal = localScal;
                }
                if (mfrontSprite != null)
                {
                    mfrontSprite.LocalScal = localScal;
                }
                if (Bottom != null)
                    Bottom.transform.localPosition = new Vector3(0f, -localScal.y / 2, 0f);
                if (BottomLeft != null)
                    BottomLeft.transform.localPosition = new Vector3(-localScal.x / 2, -localScal.y / 2, 0f);
                if (BottomRight != null)
                    BottomRight.transform.localPosition = new Vector3(localScal.x / 2, -localScal.y / 2, 0f);
                if (Center != null)
                    Center.transform.localPosition = Vector3.zero;
                if (Left != null)
                    Left.transform.localPosition = new Vector3(-localScal.x / 2, 0f, 0f);
                if (Right != null)
                    Right.transform.localPosition = new Vector3(localScal.x / 2, 0f, 0f);
                if (Top != null)
                    Top.transform.localPosition = new Vector3(0f, localScal.y / 2, 0f);
                if (TopLeft != null)
                    TopLeft.transform.localPosition = new Vector3(-localScal.x / 2, localScal.y / 2, 0f);
                if (TopRight != null)
                    TopRight.transform.localPosition = new Vector3(localScal.x / 2, localScal.y / 2, 0f);
                AddCollider();
            }
        }
        #endregion
        /// <summary>
        /// Ids of zero or less are skipped. The style handler runs before the ids are used, so the
        /// ids fill only the layers it left empty, in order. If the style set only the back sprite,
        /// backSpriteId becomes the middle and middleSpriteId the front. If all three layers
        /// already exist, backSpriteId only changes the front sprite's icon.
        /// </summary>
        void init(GameObject parent, FButtonStyles style,
            int backSpriteId, int middleSpriteId, int topSpriteId, string text, int fontId)
        {
            // The next depth is read from the parent before the new child exists.
            int d = NGUITools.CalculateNextDepth(parent);

            gameObj = FUITool.AddEmptyObject(parent,
                style + "_" + backSpriteId + "_" + middleSpriteId + "_" + topSpriteId);

            if (style != FButtonStyles.None)
            {
                // Handlers are looked up by the enum's integer value, and a null entry leaves all
                // layers to the ids.
                FUIStyleButtons.StyleHandle btn = FUIStyleButtons.ButtonList[(int)style];
                if (btn != null)
                    btn(this);
            }
            if (mbackSprite == null)
            {
                if (backSpriteId > 0)
                {
                    mbackSprite = FUISprite.Create(gameObj, backSpriteId, UIWidget.Pivot.Center, null);
                }
                if (middleSpriteId > 0)
                {
                    mmiddleSprite = FUISprite.Create(gameObj, middleSpriteId, UIWidget.Pivot.Center, null);
                }
                if (topSpriteId > 0)
                {
                    mfrontSprite = FUISprite.Create(gameObj, topSpriteId, UIWidget.Pivot.Center, null);
                }
            }
            else if (mmiddleSprite == null)
            {
                if (backSpriteId > 0)
                {
                    mmiddleSprite = FUISprite.Create(gameObj, backSpriteId, UIWidget.Pivot.Center, null);
                }
                if (middleSpriteId > 0)
                {
                    mfrontSprite = FUISprite.Create(gameObj, middleSpriteId, UIWidget.Pivot.Center, null);
                }
            }
            else if (mfrontSprite == null)
            {
                if (backSpriteId > 0)
                {
                    mfrontSprite = FUISprite.Create(gameObj, backSpriteId, UIWidget.Pivot.Center, null);
                }
            }
            else
            {
                if (backSpriteId > 0)
                {
                    mfrontSprite.IconId = backSpriteId;
                }
            }
            // An existing label, for example one made by the style, just receives the text.
            // Otherwise a label is created only when fontId is positive, and it is raised 3 units
            // above its default position.
            if (!string.IsNullOrEmpty(text))
            {
                if (mlabel != null)
                {
                    mlabel.text = text;
                }
                else
                {
                    if (fontId > 0)
                    {
                        mlabel = new FUILabel(gameObj, text, fontId, UIWidget.Pivot.Center, null);
                        mlabel.LocalPosition = new Vector3(mlabel.LocalPosition.x,
                            mlabel.LocalPosition.y + 3, mlabel.LocalPosition.z);
                    }
                }
            }
            // Depth, size and collider are set only after every layer exists, so all of them are
            // covered; the size is measured from the built object.
            Depth = d;
            localScal = getLocalScal(gameObj);
            mboxCollider = AddCollider();
        }
        /// <summary>
        /// Creates an empty button with no layers, so the Depth setter changes nothing and
        /// localScal stays zero.
        /// </summary>
        public FUIButton(GameObject parent)
        {
            int d = NGUITools.CalculateNextDepth(parent);

            gameObj = FUITool.AddEmptyObject(parent,
                "new button");
             
            Depth = d;
            mboxCollider = AddCollider();
        }
        public FUIButton(GameObject parent, int backSpriteId,
            string text = "", int fontId = -1)
        {
            init(parent, FButtonStyles.None, backSpriteId,
                -1, -1, text, fontId);
        }

        /// <summary>
        /// Creates a label-only button. fontId must be positive for a label to appear.
        /// </summary>
        public FUIButton(GameObject parent,
             string text, int fontId)
        {
            init(parent, FButtonStyles.None, -1,
                -1, -1, text, fontId);
        }
        public FUIButton(GameObject parent, int backSpriteId, int middleSpriteId,
             string text = "", int fontId = -1)
        {
            init(parent, FButtonStyles.None, backSpriteId,
                middleSpriteId, -1, text, fontId);
        }
        public FUIButton(GameObject parent,
            int backSpriteId, int middleSpriteId, int topSpriteId,
 string text = "", int fontId = -1)
        {
            init(parent, FButtonStyles.None, backSpriteId,
                middleSpriteId, topSpriteId, text, fontId);
        }
        /// <summary>
        /// The single id is passed as the back id, so it fills the first layer the style left
        /// empty.
        /// </summary>
        public FUIButton(GameObject parent, FButtonStyles style,
            int topSpriteId,
 string text = "", int fontId = -1)
        {
            init(parent, style, topSpriteId,
                -1, -1, text, fontId);
        }

        public FUIButton(GameObject parent, FButtonStyles style,
            string text = "", int fontId = -1)
        {
            init(parent, style, -1,
                -1, -1, text, fontId);
        }
        /// <summary>
        /// middleSpriteId and topSpriteId are passed as init's back and middle ids, so they fill
        /// the next two layers left empty by the style.
        /// </summary>
        public FUIButton(GameObject parent, FButtonStyles style, int middleSpriteId, int topSpriteId,
            string text = "", int fontId = -1)
        {
            init(parent, style, middleSpriteId,
                topSpriteId, -1, text, fontId);
        }
    }
}
