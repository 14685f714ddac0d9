/*
 * Wraps one GameObject as an abstract NGUI widget and gives subclasses shared handling of its
 * transform, parenting, enabled look, colliders, events, pivot anchors and tweens. Subclasses
 * assign gameObj, and usually localScal, in their constructors. Until then, many members find
 * gameObj null and either do nothing or return a default. Enable, Collider and the color and alpha
 * tweens act on every matching component found under the object. Active and Destroy hand control
 * to handlers registered through AddEvent when any exist. GetAnchor builds child marker objects
 * lazily from localScal, so localScal must hold the size before anchors are requested.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
namespace CYDATO
{
    public abstract class FUIBase
    {
        /// <summary>
        /// Cached widget size, written by LocalScal or by subclasses. It starts at zero, so anchors
        /// and pivot offsets computed before it is set land at the origin.
        /// </summary>
        protected Vector3 localScal = Vector3.zero;
        protected GameObject gameObj;

        protected bool enable = true;
        /// <summary>
        /// Last pivot stored by the Pivot setter. It stays Center until Pivot is assigned.
        /// </summary>
        protected UIWidget.Pivot pivot = UIWidget.Pivot.Center;

        /// <summary>
        /// Filled on the first read of transform after gameObj exists.
        /// </summary>
        private UnityEngine.Transform tran;

        /// <summary>
        /// Returns null while gameObj is null. After the first successful read, the cached
        /// Transform is returned without checking gameObj again.
        /// </summary>
        public UnityEngine.Transform transform
        {
            get
            {
                if (tran == null && null != gameObj)
                    tran = gameObj.transform;

                return tran;
            }
        }
        /// <summary>
        /// Lazily built anchor markers returned by GetAnchor. Each field holds the marker at the
        /// place its name describes, and GetAnchor maps a pivot to the marker on the opposite side.
        /// </summary>
        protected GameObject TopLeft;
        protected GameObject Top;
        protected GameObject TopRight;

        protected GameObject Left;
        protected GameObject Center;
        protected GameObject Right;

        protected GameObject BottomLeft;
        protected GameObject Bottom;
        protected GameObject BottomRight;

        /// <summary>
        /// Reading assumes the object has a parent transform. Setting reparents under value, copies
        /// its layer and static flag, and zeroes local x and y while keeping z. The object is
        /// deactivated during the change and reactivated after it, so it ends active even if it was
        /// inactive before.
        /// </summary>
        public GameObject Parent
        {
            get
            {
                return transform.parent.gameObject;
            }
            set
            {
                if (gameObj != null)
                {
                    gameObj.SetActive(false);
                    transform.parent = value.transform;
                    gameObj.layer = value.layer;
                    gameObj.isStatic = value.isStatic;
                    transform.localPosition = new Vector3(0, 0, transform.localPosition.z);
                    gameObj.SetActive(true);
                }
            }
        }
        /// <summary>
        /// Instantiates a copy of the wrapped GameObject only. The result is a bare GameObject with
        /// no wrapper of this class around it.
        /// </summary>
        public GameObject Clone()
        {
            return UnityEngine.Object.Instantiate(gameObj) as GameObject;
        }
        /// <summary>
        /// Tints every child UISprite and UITexture with color and sets every child UILabel alpha
        /// to al. Enable passes white with 1 to enable and (0,1,1) with 0.6 to disable, and its
        /// getter reads these same values back.
        /// </summary>
        void setEnable(Color color, float al)
        {
            UISprite[] sps = gameObj.GetComponentsInChildren<UISprite>();
            foreach (UISprite s in sps)
            {
                s.color = color;
            }
            UITexture[] tex = gameObj.GetComponentsInChildren<UITexture>();
            foreach (UITexture t in tex)
            {
                t.color = color;
            }
            UILabel[] labes = gameObj.GetComponentsInChildren<UILabel>();
            foreach (UILabel l in labes)
            {
                l.alpha = al;
            }
        }
        /// <summary>
        /// The state is inferred from the first kind of component found, in this order. A
        /// BoxCollider's enabled flag wins. Otherwise a sprite whose red channel is below 0.001
        /// means disabled, then a texture tested the same way, then a label whose alpha is at or
        /// below 0.6. An object with none of these, or no object at all, reads as enabled.
        /// </summary>
        public bool Enable
        {
            get
            {
                if (gameObj != null)
                {

                    BoxCollider[] colider = gameObj.GetComponentsInChildren<BoxCollider>();
                    if (colider == null || colider.Length < 1)
                    {
                        UISprite[] sps = gameObj.GetComponentsInChildren<UISprite>();
                        if (sps == null || sps.Length < 1)
                        {
                            UITexture[] tex = gameObj.GetComponentsInChildren<UITexture>();
                            if (tex == null || tex.Length < 1)
                            {
                                UILabel[] labes = gameObj.GetComponentsInChildren<UILabel>();
                                if (labes == null || labes.Length < 1)
                                {
                                    return true;
                                }
                                else
                                {
                                    if (labes[0].alpha <= 0.6f)
                                        return false;
                                }
                            }
                            else
                            {
                                if (tex[0].color.r < 0.001f)
                                    return false;
                            }
                        }
                        else
                        {
                            if (sps[0].color.r < 0.001f)
                                return false;
                        }
                    }
                    else
                    {
                        return colider[0].enabled;
                    }
                    return true;
                }
                else
                    return true;
            }
            set
            {
                // Comparing with the inferred state first skips repeated work, so setting false
                // twice tints only once.
                if (Enable == value)
                    return;

                if (null == gameObj)
                    return;

                BoxCollider[] colider = gameObj.GetComponentsInChildren<BoxCollider>();

                // Enabling turns on every child collider and restores full white and alpha 1.
                if (value)
                {
                    if (colider != null)
                    {
                        foreach (BoxCollider b in colider)
                        {
                            b.enabled = true;
                        }
                    }
                    setEnable(new Color(1f, 1f, 1f), 1f);
                }
                else
                {
                    // Disabling turns off every collider and tints with red zeroed and labels at
                    // 0.6 alpha. These are exactly the values the getter tests when reporting
                    // false.
                    if (colider != null)
                    {
                        foreach (BoxCollider b in colider)
                        {
                            b.enabled = false;
                        }
                    }
                    //不显示状态
                    setEnable(new Color(0f, 1f, 1f), 0.6f);
                }
            }
        }
        public bool Static
        {
            get
            {
                if (gameObj != null)
                    return gameObj.isStatic;
                return false;
            }
            // Applies the flag to direct children only, not deeper descendants, and then to the
            // object itself.
            set
            {
                if (gameObj != null)
                {
                    Transform t = gameObj.transform;

                    for (int i = 0, c = t.childCount; i < c; ++i)
                    {
                        GameObject go = t.GetChild(i).gameObject;
                        go.isStatic = value;
                    }

                    // Save the local state
                    gameObj.isStatic = value;
                }
            }
        }
        public bool Active
        {
            get
            {
                if (gameObj == null)
                    return false;
                return gameObj.activeSelf;
            }
            // Activation always calls SetActive(true). Deactivation calls each OnUnActive handler
            // with this wrapper and its saved argument instead of hiding the object. The object is
            // hidden directly only when no handler is registered, so a handler must hide it itself
            // if that is wanted.
            set
            {
                if (gameObj == null)
                    return;

                if (value)
                {
                    gameObj.SetActive(true);
                }
                else
                {
                    if (unActiveList.Count > 0)
                    {
                        foreach (UnActiveType w in unActiveList)
                            w.onEvent(this, w.Arguments, null);
                    }
                    else
                    {
                        gameObj.SetActive(false);
                    }
                }
            }
        }
        /// <summary>
        /// Reads and writes only the object's own layer; children keep theirs.
        /// </summary>
        public int Layer
        {
            get
            {
                if (gameObj != null)
                    return gameObj.layer;
                return 0;
            }
            set
            {
                if (gameObj != null)
                    gameObj.layer = value;
            }
        }
        public GameObject GameObj { get { return gameObj; } }
        public GameObject gameObject { get { return gameObj; } }
        /// <summary>
        /// Registered OnBeforeDestory handlers replace the call to Object.Destroy. The object is
        /// destroyed here only when none are registered, so otherwise a handler must do it.
        /// </summary>
        public void Destroy()
        {
            if (destoryList.Count > 0)
            {
                foreach (UnActiveType w in destoryList)
                    w.onEvent(this, w.Arguments, null);
            }
            else
                UnityEngine.Object.Destroy(gameObj);
        }
        /// <summary>
        /// Pairs a handler with the argument given to AddEvent. The same struct serves both the
        /// deactivation list and the destroy list.
        /// </summary>
        protected struct UnActiveType
        {
            public FEventHandle onEvent;
            public object Arguments;
        }
        /// <summary>
        /// These lists are filled by AddEvent and read by Active and Destroy, and nothing here
        /// removes entries. Registering the same handler twice makes it run twice.
        /// </summary>
        protected List<UnActiveType> unActiveList = new List<UnActiveType>();
        protected List<UnActiveType> destoryList = new List<UnActiveType>();

        /// <summary>
        /// The getter returns zero without a transform. The setter adds value.x and value.y to the
        /// current position instead of replacing it, and ignores value.z. For example, (10,5,2)
        /// with value (3,4,9) becomes (13,9,2). SetVector2Pos places absolutely.
        /// </summary>
        public virtual Vector3 LocalPosition
        {
            get
            {
                if (transform == null)
                    return Vector3.zero;
                return transform.localPosition;
            }
            set
            {
                if (gameObj != null)
                    transform.localPosition += new Vector3(value.x, value.y);
            }
        }
        /// <summary>
        /// Sets x and y absolutely and keeps the current z.
        /// </summary>
        public virtual void SetVector2Pos(float x, float y)
        {
            if (gameObj != null)
                transform.localPosition = new Vector3(x, y, transform.localPosition.z);
        }
        /// <summary>
        /// Writes both the transform scale and the cached localScal. Without a transform the call
        /// is ignored and the cache stays unchanged.
        /// </summary>
        public virtual Vector3 LocalScal
        {
            get
            {
                return localScal;
            }
            set
            {
                if (transform == null)
                    return;
                transform.localScale = value;
                localScal = value;
            }
        }
        public string Name
        {
            get
            {
                if (gameObj != null)
                    return gameObj.name;
                return "";
            }
            set
            {
                if (gameObj != null)
                    gameObj.name = value;
            }
        }
        /// <summary>
        /// 获取物体碰撞盒，默认情况下只有自身附带一个碰撞盒
        /// </summary>
        public BoxCollider[] GetColliders()
        {
            // Requires gameObj to be set. The default GetComponentsInChildren overload skips
            // colliders on inactive children.
            return gameObj.GetComponentsInChildren<BoxCollider>();
        }
        /// <summary>
        /// 自身碰撞盒的属性（查询或赋值）
        /// </summary>
        public bool Collider
        {
            get
            {
                if (gameObj == null)
                    return false;
                else
                {
                    BoxCollider[] cs = GetColliders();
                    foreach (BoxCollider c in cs)
                    {
                        if (c.enabled)
                            return true;
                    }
                    return false;
                }
            }
            set
            {
                if (gameObj == null)
                    return;
                else
                {
                    BoxCollider[] cs = GetColliders();

                    if (value)
                    {
                        foreach (BoxCollider c in cs)
                        {
                            c.enabled = true;
                        }
                    }
                    else
                    {
                        foreach (BoxCollider c in cs)
                        {
                            c.enabled = false;
                        }
                    }
                }
            }
        }
        /// <summary>
        /// Returns null when there is no object.
        /// </summary>
        public virtual T AddComponent<T>() where T : Component
        {
            if (gameObj != null)
            {
                return gameObj.AddComponent<T>();
            }
            return default(T);
        }
        /// <summary>
        /// 添加一个碰撞响应盒
        /// </summary>
        public BoxCollider AddCollider()
        {
            return FUITool.AddCollider(gameObj);
        }
        /// <summary>
        /// 为自身添加响应事件（可手动传递参数）
        /// </summary>
        public virtual IFOnEvent AddEvent(FEventType type, FEventHandle function, object saveArg = null)
        {
            if (gameObj != null)
            {
                switch (type)
                {
                    case FEventType.OnUnActive:
                        UnActiveType u;
                        u.onEvent = function;
                        u.Arguments = saveArg;
                        unActiveList.Add(u);
                        break;
                    case FEventType.OnBeforeDestory:
                        UnActiveType d;
                        d.onEvent = function;
                        d.Arguments = saveArg;
                        destoryList.Add(d);
                        break;
                    default:
                        return FUITool.AddEvent(gameObj, type, function, saveArg, this);
                }
            }
            return null;
        }
        /// <summary>
        /// Setting stores the pivot and moves the object to PivotOffset for the cached size,
        /// replacing x and y rather than adding to them, and keeping z. For example, size (100,40)
        /// with TopLeft places the object at (50,20).
        /// </summary>
        public virtual UIWidget.Pivot Pivot
        {
            get
            {
                return pivot;
            }
            set
            {
                if (gameObj == null)
                    return;
                pivot = value;
                float z = transform.localPosition.z;
                Vector3 p = PivotOffset(pivot, LocalScal);
                transform.localPosition = new Vector3(
                    p.x, p.y, z);
            }
        }
        /// <summary>
        /// Defaults to this wrapper's own object and measures it through FUITool.GetObjScal.
        /// </summary>
        protected Vector3 getLocalScal(GameObject gameobj = null)
        {
            if (gameobj == null)
                gameobj = GameObj;
            return FUITool.GetObjScal(gameobj);
        }
        /// <summary>
        /// Returns the marker on the side opposite the pivot, created on first request at half the
        /// cached size. For example, with localScal (100,40) a TopLeft pivot yields BottomLeft at
        /// (-50,-20). Markers created here are not moved when the size changes later, and an
        /// unmatched pivot returns null.
        /// </summary>
        public virtual GameObject GetAnchor(UIWidget.Pivot p)
        {
            switch (p)
            {
                case UIWidget.Pivot.Top:
                    if (Bottom == null)
                    {
                        Bottom = FUITool.AddEmptyObject(gameObj, "Bottom");
                        Bottom.transform.localPosition = new Vector3(0f, -localScal.y / 2, 0f);
                    }
                    return Bottom;
                case UIWidget.Pivot.TopLeft:
                    if (BottomLeft == null)
                    {
                        BottomLeft = FUITool.AddEmptyObject(gameObj, "BottomLeft");
                        BottomLeft.transform.localPosition = new Vector3(-localScal.x / 2, -localScal.y / 2, 0f);
                    }
                    return BottomLeft;
                case UIWidget.Pivot.TopRight:
                    if (BottomRight == null)
                    {
                        BottomRight = FUITool.AddEmptyObject(gameObj, "BottomRight");
                        BottomRight.transform.localPosition = new Vector3(localScal.x / 2, -localScal.y / 2, 0f);
                    }
                    return BottomRight;
                case UIWidget.Pivot.Center:
                    if (Center == null)
                    {
                        Center = FUITool.AddEmptyObject(gameObj, "Center");
                        Center.transform.localPosition = Vector3.zero;
                    }
                    return Center;
                case UIWidget.Pivot.Left:
                    if (Left == null)
                    {
                        Left = FUITool.AddEmptyObject(gameObj, "Left");
                        Left.transform.localPosition = new Vector3(-localScal.x / 2, 0f, 0f);
                    }
                    return Left;
                case UIWidget.Pivot.Right:
                    if (Right == null)
                    {
                        Right = FUITool.AddEmptyObject(gameObj, "Right");
                        Right.transform.localPosition = new Vector3(localScal.x / 2, 0f, 0f);
                    }
                    return Right;
                case UIWidget.Pivot.Bottom:
                    if (Top == null)
                    {
                        Top = FUITool.AddEmptyObject(gameObj, "Top");
                        Top.transform.localPosition = new Vector3(0f, localScal.y / 2, 0f);
                    }
                    return Top;
                case UIWidget.Pivot.BottomLeft:
                    if (TopLeft == null)
                    {
                        TopLeft = FUITool.AddEmptyObject(gameObj, "TopLeft");
                        TopLeft.transform.localPosition = new Vector3(-localScal.x / 2, localScal.y / 2, 0f);
                    }
                    return TopLeft;
                case UIWidget.Pivot.BottomRight:
                    if (TopRight == null)
                    {
                        TopRight = FUITool.AddEmptyObject(gameObj, "TopRight");
                        TopRight.transform.localPosition = new Vector3(localScal.x / 2, localScal.y / 2, 0f);
                    }
                    return TopRight;
                default:
                    return null;
            }
        }
        /// <summary>
        /// Adds the component when it is missing, so this read can change the object. It returns
        /// null only when there is no object.
        /// </summary>
        public virtual T GetComponent<T>() where T : Component
        {
            if (gameObj == null)
                return default(T);

            T t = gameObj.GetComponent<T>();
            if (t == null)
                t = AddComponent<T>();
            return t;
        }
        /// <summary>
        /// 一个达到自身XY轴局部偏移量的向量，常用于移动自身的局部坐标中心。
        /// Z安装统一逻辑坐标赋值，如果不是同一个逻辑坐标则需要手动赋值
        /// </summary>
        public static Vector3 PivotOffset(UIWidget.Pivot pivot, Vector3 objSize)
        {
            switch (pivot)
            {
                case UIWidget.Pivot.Top:
                    return new Vector3(0, objSize.y / 2, 0);
                case UIWidget.Pivot.TopLeft:
                    return new Vector3(objSize.x / 2, objSize.y / 2, 0);
                case UIWidget.Pivot.TopRight:
                    return new Vector3(-objSize.x / 2, objSize.y / 2, 0);

                case UIWidget.Pivot.Center:
                    return Vector3.zero;
                case UIWidget.Pivot.Left:
                    return new Vector3(objSize.x / 2, 0, 0);
                case UIWidget.Pivot.Right:
                    return new Vector3(-objSize.x / 2, 0, 0);

                case UIWidget.Pivot.Bottom:
                    return new Vector3(0, -objSize.y / 2, 0);
                case UIWidget.Pivot.BottomLeft:
                    return new Vector3(objSize.x / 2, -objSize.y / 2, 0);
                case UIWidget.Pivot.BottomRight:
                    return new Vector3(-objSize.x / 2, -objSize.y / 2, 0);
                default:
                    return Vector3.zero;
            }
        }
        #region tween animate

        /// <summary>
        /// Tween completion callbacks taking a tweener and an argument, which they ignore. This one
        /// hides the object through NGUITools.
        /// </summary>
        public void OnTweenDisable(UITweener tweener, object arg)
        {
            NGUITools.SetActive(gameObj, false);
        }
        /// <summary>
        /// Re-enables every child collider through the Collider setter.
        /// </summary>
        public void OnTweenActiveCollider(UITweener tweener, object arg)
        {
            Collider = true;
        }
        public void OnTweenDestory(UITweener tweener, object arg)
        {
            UnityEngine.Object.Destroy(gameObj);
        }
        /// <summary>
        /// Starts a color tween on every child UIWidget from its current color. Only the last
        /// widget's tween gets onFinish, so the callback is attached once; with no widgets it is
        /// never attached. With zero or negative duration each tween is sampled at its end and
        /// disabled at once.
        /// </summary>
        public void TweenColor(Color to,
            float duration = 1f,
            float delay = 0f,
            UITweener.OnFinished onFinish = null,
             object argu = null,
            UITweener.Style style = UITweener.Style.Once)
        {
            UIWidget[] uis = gameObj.GetComponentsInChildren<UIWidget>();
            for (int i = 0; i < uis.Length;i++ )
            {
                UIWidget ui = uis[i];
                TweenColor tc = UITweener.Begin<TweenColor>(ui.gameObject, duration);
                tc.from = tc.color;
                tc.to = to;
                tc.delay = delay;
                tc.style = style;
                tc.arg = argu;
                if (i >= uis.Length - 1)
                    tc.onFinished = onFinish;
                else
                    tc.onFinished = null;
                if (duration <= 0f)
                {
                    tc.Sample(1f, true);
                    tc.enabled = false;
                }
            }
        }

        /// <summary>
        /// Same pattern as TweenColor, applied to the alpha of every child widget.
        /// </summary>
        public void TweenAlpha(float to = 1f,
            float duration = 1f,
            float delay = 0f,
            UITweener.OnFinished onFinish = null,
             object argu = null,
            UITweener.Style style = UITweener.Style.Once)
        {
            UIWidget[] uis = gameObj.GetComponentsInChildren<UIWidget>();
            for (int i = 0; i < uis.Length;i++ )
            {
                UIWidget ui = uis[i];
                TweenAlpha tc = UITweener.Begin<TweenAlpha>(ui.gameObject, duration);
                tc.from = tc.alpha;
                tc.to = to;
                tc.delay = delay;
                tc.style = style;
                if (i >= uis.Length - 1)
                    tc.onFinished = onFinish;
                else
                    tc.onFinished = null;
                tc.arg = argu;
                if (duration <= 0f)
                {
                    tc.Sample(1f, true);
                    tc.enabled = false;
                }
            }
        }
        /// <summary>
        /// Same pattern, applied to the volume of every child AudioSource.
        /// </summary>
        public void TweenVolume(float to = 1f,
            float duration = 1f,
            float delay = 0f,
            UITweener.OnFinished onFinish = null,
             object argu = null,
            UITweener.Style style = UITweener.Style.Once)
        {
            AudioSource[] uis = gameObj.GetComponentsInChildren<AudioSource>();
            for (int i = 0; i < uis.Length; i++)
            {
                AudioSource ui = uis[i];
                TweenVolume tc = UITweener.Begin<TweenVolume>(ui.gameObject, duration);
                tc.from = tc.volume;
                tc.to = to;
                tc.delay = delay;
                tc.style = style;
                if (i >= uis.Length - 1)
                    tc.onFinished = onFinish;
                else
                    tc.onFinished = null;
                tc.arg = argu;
                if (duration <= 0f)
                {
                    tc.Sample(1f, true);
                    tc.enabled = false;
                }
            }
        }
        /// <summary>
        /// One tween on the root object, starting from its current scale. The cached localScal is
        /// not updated by the tween.
        /// </summary>
        public void TweenScale(Vector3 to,
            float duration = 1f,
            float delay = 0f,
            UITweener.OnFinished onFinish = null,
             object argu = null,
            UITweener.Style style = UITweener.Style.Once)
        {
            TweenScale tc = UITweener.Begin<TweenScale>(gameObj, duration);
            tc.from = tc.scale;
            tc.to = to;
            tc.delay = delay;
            tc.onFinished = onFinish;
            tc.style = style;
            tc.arg = argu;
            if (duration <= 0f)
            {
                tc.Sample(1f, true);
                tc.enabled = false;
            }
        }
        /// <summary>
        /// One tween on the root object, starting from its current position.
        /// </summary>
        public void TweenPosition(Vector3 to,
            float duration = 1f,
            float delay = 0f,
            UITweener.OnFinished onFinish = null,
            object argu = null,
            UITweener.Style style = UITweener.Style.Once)
        {
            TweenPosition tc = UITweener.Begin<TweenPosition>(gameObj, duration);
            tc.from = tc.position;
            tc.to = to;
            tc.delay = delay;
            tc.onFinished = onFinish;
            tc.style = style;
            tc.arg = argu;
            if (duration <= 0f)
            {
                tc.Sample(1f, true);
                tc.enabled = false;
            }
        }
        /// <summary>
        /// Both ends are converted to Euler angles, so the tween runs between angle triples rather
        /// than between rotations.
        /// </summary>
        public void TweenRotation(Quaternion rot,
            float duration = 1f,
            float delay = 0f,
            UITweener.OnFinished onFinish = null,
             object argu = null,
            UITweener.Style style = UITweener.Style.Once)
        {
            TweenRotation tc = UITweener.Begin<TweenRotation>(gameObj, duration);
            tc.from = tc.rotation.eulerAngles;
            tc.to = rot.eulerAngles;
            tc.delay = delay;
            tc.onFinished = onFinish;
            tc.style = style;
            tc.arg = argu;
            if (duration <= 0f)
            {
                tc.Sample(1f, true);
                tc.enabled = false;
            }
        }
        /// <summary>
        /// Interpolates between two given transforms, and parentWhenFinished is passed through to
        /// the tweener unchanged.
        /// </summary>
        public void TweenTransform(Transform from, Transform to,
            float duration = 1f,
            float delay = 0f,
            bool parentWhenFinished = false,
            UITweener.OnFinished onFinish = null,
            object argu = null,
            UITweener.Style style = UITweener.Style.Once)
        {
            TweenTransform tc = UITweener.Begin<TweenTransform>(gameObj, duration);
            tc.from = from;
            tc.to = to;
            tc.delay = delay;
            tc.onFinished = onFinish;
            tc.style = style;
            tc.parentWhenFinished = parentWhenFinished;
            tc.arg = argu;
            if (duration <= 0f)
            {
                tc.Sample(1f, true);
                tc.enabled = false;
            }
        }
        #endregion
    }
}
