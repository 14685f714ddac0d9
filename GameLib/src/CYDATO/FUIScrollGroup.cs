/*
 * Builds an NGUI scrolling panel with soft clipping, drag momentum and an optional scroll bar, and
 * parents caller objects into it as scrollable content. The constructor creates the panel, a
 * draggable component, a disabled spring component and a box collider sized to the clip rectangle.
 * Drag release, spring finish, position change and button moves all call Fix, so the collider
 * keeps covering the visible clip area as the content scrolls. Objects passed to AddObject get
 * drag-forwarding components on their colliders, so presses on them also scroll the group. After a
 * drag, the clip range, position and collider center can be handed out and later reapplied through
 * CacheScrollGroupArg.
 */
using UnityEngine;
using System.Collections.Generic;

namespace CYDATO
{
    /// <summary>
    /// 卷动层(带裁剪区域, InControl滑动!)
    /// </summary>
    public class FUIScrollGroup : FUIBase
    {
        public const float COLLIDER_LAYER = 0.0f;

        /// <summary>
        /// Read only by AddObject's auto-scroll, which acts only for VERTICLE.
        /// </summary>
        private STYLE mStyle;

        private UIPanel mPanel;
        private UIDraggablePanel mDraggablePanel;
        private SpringPanel mSpringPanel;
        private UIScrollBar mScrollBar;

        public GameObject mColliderObject;
        private BoxCollider mCollider;

        /// <summary>
        /// mPos and mClipRange keep the construction-time position and clip rectangle. Clear,
        /// MoveToTop and MoveToButtom all reset relative to this home state.
        /// </summary>
        private Vector2 mPos;
        private Vector4 mClipRange;

        /// <summary>
        /// Holds only objects passed through AddObject, in insertion order. PopFront removes index
        /// 0, and Count reports the list size, not the number of child transforms.
        /// </summary>
        private List<GameObject> mElements = new List<GameObject>();

        /// <summary>
        /// 记录滚动图层参数
        /// 用于缓存图层到场景切换区
        /// </summary>
        private CacheScrollGroupArg mStoredArg = new CacheScrollGroupArg();
        /// <summary>
        /// Every call overwrites and returns the same mStoredArg instance. A caller that keeps the
        /// returned object will see its fields change on the next call or drag end, so copy them if
        /// an older snapshot must survive.
        /// </summary>
        public CacheScrollGroupArg GetScrollGroupArg()
        {
            mStoredArg.clipRange = mPanel.clipRange;
            mStoredArg.pos = transform.localPosition;
            mStoredArg.clidderCenter = mCollider.center;
            return mStoredArg;
        }
        /// <summary>
        /// A null argument is ignored. The z of the panel position and of the collider center are
        /// kept, so only the 2D scroll offset is restored; collider size is left as it is.
        /// </summary>
        public void SetScrollGroupArg(CacheScrollGroupArg arg)
        {
            if (arg == null)
            {
                return;
            }
            mPanel.clipRange = arg.clipRange;
            mPanel.transform.localPosition = new Vector3(arg.pos.x, arg.pos.y, mPanel.transform.localPosition.z);
            mCollider.center = new Vector3(arg.clidderCenter.x, arg.clidderCenter.y, mCollider.center.z);
        }

        /// <summary>
        /// Order matters here: the collider must exist before ClipRange is assigned, because that
        /// setter also resizes mCollider and would otherwise dereference null.
        /// </summary>
        public FUIScrollGroup(GameObject parentObj, Vector2 pos,
            Vector4 clipRange, Vector2 clipSoftness, FUIScrollGroup.STYLE style,bool _isRestrictWithinPanel=true)
            : base()
        {
            mPos = pos;
            mClipRange = clipRange;
            mStyle = style;
            mPanel = FUITool.GetAPanel(parentObj, "new scroll group");
            gameObj = mPanel.gameObject;
            // Home position from pos, with a fixed z of -1.
            gameObj.transform.localPosition = new Vector3(mPos.x, mPos.y, -1.0f);
            mPanel.clipping = UIDrawCall.Clipping.SoftClip;

            mDraggablePanel = gameObj.AddComponent<UIDraggablePanel>();
            // When the content already fits inside the clip area, dragging does nothing.
            mDraggablePanel.disableDragIfFits = true;
            mDraggablePanel.dragEffect = UIDraggablePanel.DragEffect.Momentum;
            mDraggablePanel.onDragFinished = OnDragFinish;

            mSpringPanel = gameObj.AddComponent<SpringPanel>();
            mSpringPanel.onFinished = OnSpringFinish;
            // Starts disabled; it only runs when the draggable panel turns it on to spring back,
            // and then reports through OnSpringFinish.
            mSpringPanel.enabled = false;

            mColliderObject = FUITool.AddEmptyObject(gameObj, "draggable collider");
            // The empty collider object carries a drag forwarder, so dragging over blank space
            // scrolls the panel and a release calls OnUp.
            UIDragPanelContents contentDrag = mColliderObject.AddComponent<UIDragPanelContents>();
            contentDrag.upCallBack = OnUp;
            mCollider = FUITool.AddCollider(mColliderObject);

            ClipRange = clipRange;
            ClipSoftNess = clipSoftness;

            // The style becomes the per-axis drag multiplier: HORIZONTAL gives (1,0), VERTICLE
            // gives (0,1), BOTH gives (1,1), and NONE or any other value gives zero, so no drag
            // moves the content.
            if (style == STYLE.HORIZONTAL)
                DragDirection = new Vector2(1.0f, 0.0f);
            else if (style == STYLE.VERTICLE)
                DragDirection = new Vector2(0.0f, 1.0f);
            else if (style == STYLE.BOTH)
                DragDirection = Vector2.one;
            else
                DragDirection = Vector2.zero;
            IsRestrictWithinPanel = _isRestrictWithinPanel;

            mDraggablePanel.onPosChange = this.OnPosChange;
        }

        public UIScrollBar Scrollbar
        {
            get
            {
                return mScrollBar;
            }
        }
        public UIDrawCall.Clipping Clipping
        {
            get
            {
                return mPanel.clipping;
            }
            set
            {
                mPanel.clipping = value;
            }
        }
        public Vector4 ClipRange
        {
            get
            {
                return mPanel.clipRange;
            }
            // Keeps the collider matching the clip rectangle. For example, clipRange
            // (0,-50,300,400) gives collider center (0,-50,z kept) and size (300,400,0).
            set
            {
                mPanel.clipRange = value;
                mCollider.center = new Vector3(mPanel.clipRange.x, mPanel.clipRange.y, mCollider.center.z);
                mCollider.size = new Vector3(mPanel.clipRange.z, mPanel.clipRange.w);
            }
        }
        public Vector2 ClipSoftNess
        {
            get
            {
                return mPanel.clipSoftness;
            }
            set
            {
                mPanel.clipSoftness = value;
            }
        }
        /// <summary>
        /// Backed by the draggable panel's scale, so this sets the drag axes rather than a
        /// transform scale.
        /// </summary>
        public Vector2 DragDirection
        {
            get
            {
                return mDraggablePanel.scale;
            }
            set
            {
                mDraggablePanel.scale = value;
            }
        }
        public UIDraggablePanel DraggablePanel
        {
            get
            {
                return mDraggablePanel;
            }
        }
        public bool IsCanDrag = true;
        private bool mIsAutoMoveToBottomWhenFull = false;
        /// <summary>
        /// Only AddObject reads this, and only for VERTICLE style while no drag is in progress.
        /// </summary>
        public bool IsAutoMoveToBottomWhenFull
        {
            get
            {
                return mIsAutoMoveToBottomWhenFull;
            }
            set
            {
                mIsAutoMoveToBottomWhenFull = value;
            }
        }
        /// <summary>
        /// 相对按钮控制时的移动速度
        /// </summary>
        public float RelativeButtonMoveSpeed = 10.0f;
        /// <summary>
        /// 子对象数量
        /// </summary>
        public int Count
        {
            get
            {
                return mElements.Count;
            }
        }
        /// <summary>
        /// 将滑动限制在panel中
        /// </summary>
        public bool IsRestrictWithinPanel
        {
            get
            {
                return mDraggablePanel.restrictWithinPanel;
            }
            set
            {
                mDraggablePanel.restrictWithinPanel = value;
            }
        }

        #region 挂接滚动条
        /// <summary>
        /// 挂接进度条，提供自动的长度调整
        /// </summary>
        /// <param name="bar"></param>
        public void ContainHorizontalScrollBar(UIScrollBar bar)
        {
            // Both attach methods store into the same mScrollBar, so Scrollbar returns whichever
            // bar was attached last.
            mDraggablePanel.horizontalScrollBar = bar;
            mScrollBar = bar;
        }
        public void ContainVerticleScrollBar(UIScrollBar bar)
        {
            mDraggablePanel.verticalScrollBar = bar;
            mScrollBar = bar;
        }
        #endregion

        #region can control by a relative button
        /// <summary>
        /// 将一个方向按钮与一个平面层相关联
        /// 使得进入拖动状态时能够收到方向控制
        /// </summary>
        /// <param name="btn"></param>
        /// <param name="direction"></param>
        public void ContainButton(FUIButton btn, Direction direction)
        {
            // The direction is boxed as the event argument and cast back to Direction in
            // OnRelativeButton.
            btn.AddEvent(FEventType.OnPress, OnRelativeButton, direction);
        }
        #endregion

        #region add remove object

        /// <summary>
        /// 这里加入的对象会自动挂在panel上
        /// 还可以取到一个方向的操作指针
        /// </summary>
        /// <param name="obj"></param>
        public void AddObject(GameObject obj)
        {
            obj.transform.parent = gameObj.transform;
            // The true argument includes inactive children, so colliders that are hidden now still
            // get drag forwarding and report releases through OnUp.
            BoxCollider[] cols = obj.GetComponentsInChildren<BoxCollider>(true);
            foreach (BoxCollider col in cols)
            {
                UIDragPanelContents tmpContent=col.gameObject.AddComponent<UIDragPanelContents>();
                tmpContent.upCallBack = this.OnUp;
            }
            mElements.Add(obj);
            // Bounds must be recalculated after parenting so the size check below includes the new
            // object.
            mDraggablePanel.RecalBounds();

            if (mIsAutoMoveToBottomWhenFull && (!mDraggablePanel.IsDraging()))
            {
                switch (mStyle)
                {
                    case STYLE.VERTICLE:
                        // With clip height 400 and content bounds 420, the content moves up by the
                        // new object's height plus 10. Other styles move nothing, but Fix still
                        // runs.
                        if (mDraggablePanel.bounds.size.y > mPanel.clipRange.w)
                        {
                            mDraggablePanel.MoveRelative(new Vector3(0.0f, FUITool.GetObjScal(obj).y + 10.0f, 0.0f));
                        }
                        break;

                }
                Fix();
            }
        }
        /// <summary>
        /// 弹出最顶端的小格
        /// </summary>
        public void PopFront()
        {
            // Requires at least one element; on an empty list mElements[0] throws
            // ArgumentOutOfRangeException. Position and collider are not reset here.
            GameObject.DestroyImmediate(mElements[0]);
            mElements.RemoveAt(0);
            mDraggablePanel.RecalBounds();
        }
        /// <summary>
        /// 删除所有内部对象
        /// </summary>
        public void Clear()
        {
            foreach (GameObject obj in mElements)
            {
                GameObject.DestroyImmediate(obj);
            }
            mElements.Clear();
            // After destroying every element, the panel returns to its home position and clip
            // rectangle, and Fix realigns the collider.
            gameObj.transform.localPosition = new Vector3(mPos.x, mPos.y, gameObj.transform.localPosition.z);
            mPanel.clipRange = mClipRange;
            Fix();
        }
        /// <summary>
        /// 取得其中的一个子节点
        /// </summary>
        /// <param name="name">子节点名称</param>
        /// <returns></returns>
        public GameObject GetElement(string name)
        {
            // Returns the first element with that name, or null when none matches.
            foreach (GameObject obj in mElements)
            {
                if (obj.name == name)
                {
                    return obj;
                }
            }
            return null;
        }
        /// <summary>
        /// 允许一个ui本体作为元素的子元素
        /// </summary>
        /// <param name="fuiObj">一个ui本体</param>
        /// <param name="toName">元素对象名字</param>
        public void Bind(FUIBase fuiObj, string toName)
        {
            // Only the first element with a matching name gets the child; if none matches, nothing
            // changes.
            foreach (GameObject obj in mElements)
            {
                if (obj.name == toName)
                {
                    fuiObj.Parent = obj;
                    break;
                }
            }
        }
        #endregion

        /// <summary>
        /// 将滚动条控制到显示最后一行
        /// </summary>
        public void MoveToButtom()
        {
            // deltaBound is the content height minus the clip height, plus 13. With content 600
            // and clip 400, delta is 213: the panel moves up 213 and the clip center moves down
            // 213, so the clip stays in place on screen while showing lower content. Content
            // shorter than the clip gives a negative delta.
            Bounds bounds = mDraggablePanel.bounds;
            float deltaBound = bounds.size.y - mClipRange.w+13.0f;
            gameObj.transform.localPosition = new Vector3(mPos.x, mPos.y + deltaBound, gameObj.transform.localPosition.z);
            mPanel.clipRange = new Vector4(mClipRange.x, mClipRange.y - deltaBound, mClipRange.z, mClipRange.w);
            Fix();
        }
        /// <summary>
        /// 将滚动条控制到显示开始一行
        /// </summary>
        public void MoveToTop()
        {
            // Restores the home position and the original clip rectangle.
            gameObj.transform.localPosition = new Vector3(mPos.x, mPos.y, gameObj.transform.localPosition.z);
            mPanel.clipRange = new Vector4(mClipRange.x, mClipRange.y, mClipRange.z, mClipRange.w);
            Fix();
        }


        /// <summary>
        /// Recenters and resizes the collider on the current clip range; the collider's z size
        /// becomes 0.
        /// </summary>
        private void Fix()
        {
            mCollider.center = new Vector3(mPanel.clipRange.x, mPanel.clipRange.y, mCollider.center.z);
            mCollider.size = new Vector3(mPanel.clipRange.z, mPanel.clipRange.w);
        }

        public delegate void OnDragFinishedDirection(Vector3 direction,float power);
        public OnDragFinishedDirection OnDragDirection;
        /// <summary>
        /// Power is drag distance over press duration. A 120-unit drag held for 0.4 s gives
        /// direction (LastPos-StartPos) normalized and power 300. With no movement, the direction
        /// is the zero vector.
        /// </summary>
        public void OnUp()
        {
            Fix();
            if (OnDragDirection != null) 
            {
                float time = Time.time - mDraggablePanel.StartPressTime;
                float distance = Vector3.Distance(mDraggablePanel.LastPos, mDraggablePanel.StartPos);
                Vector3 direction = Vector3.Normalize(mDraggablePanel.LastPos - mDraggablePanel.StartPos);

                float power = distance / time;
                OnDragDirection(direction,power);
            }
        }

        /// <summary>
        /// Only forwards the current scroll state to a listener that caches it.
        /// </summary>
        private void OnDragFinish()
        {
            if (OnToCacheScrollArg != null)
            {
                OnToCacheScrollArg(GetScrollGroupArg());
            }
        }

        public delegate void OnSpringFinished();
        public OnSpringFinished OnSpringEnd = null;
        public delegate void OnToCacheArg(CacheScrollGroupArg arg);
        /// <summary>
        /// 当滚动图层行为结束时,会发生从逻辑向场景图层移动缓存的事件
        /// </summary>
        public OnToCacheArg OnToCacheScrollArg = null;
        public void OnPosChange()
        {
            Fix();
        }
        public void OnSpringFinish()
        {
            Fix();
            if (OnSpringEnd != null)
                OnSpringEnd();
        }
        /// <summary>
        /// Arguments must be the boxed Direction registered by ContainButton, or the cast throws.
        /// After the move, RestrictWithinBounds pulls the content back inside limits, then the
        /// collider is realigned.
        /// </summary>
        public void OnRelativeButton(object ReceiveObj, object Arguments, object backArg)
        {
            switch ((Direction)Arguments)
            {
                case Direction.Up:
                    mDraggablePanel.MoveRelative(new Vector3(0.0f, RelativeButtonMoveSpeed));
                    break;
                case Direction.Down:
                    mDraggablePanel.MoveRelative(new Vector3(0.0f, -RelativeButtonMoveSpeed));
                    break;
                case Direction.Left:
                    mDraggablePanel.MoveRelative(new Vector3(-RelativeButtonMoveSpeed, 0.0f));
                    break;
                case Direction.Right:
                    mDraggablePanel.MoveRelative(new Vector3(RelativeButtonMoveSpeed, 0.0f));
                    break;
                default:
                    break;
            }
            mDraggablePanel.RestrictWithinBounds(true);
            Fix();
        }

        /// <summary>
        /// Mapped to drag axes in the constructor; only VERTICLE also enables auto-scroll in
        /// AddObject.
        /// </summary>
        public enum STYLE
        {
            NONE=0,
            HORIZONTAL=1,
            VERTICLE=2,
            BOTH=3,
        }
    }
}
