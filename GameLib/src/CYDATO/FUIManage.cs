/*
 * Base for every window in this UI layer: a subclass picks a panel layer through PanType and
 * builds its widgets in OnCreateUI, while CreateUI and DestoryUI run the shared lifecycle. Each
 * layer keeps one static current window, so opening a window destroys the previous one on that
 * layer, and closing a UI or main window also removes the layers above it. The close finishes when
 * the OnDestroy event hooked on the Center anchor calls OnWindowParentDestory, which clears
 * WindowParent and the flags. A window closed by the player can return to a window recorded by
 * SetJumpBackUI through DoJumpUi.
 */
namespace CYDATO
{
    using System;
    using System.Runtime.CompilerServices;
    using UnityEngine;

    public abstract class FUIManage
    {
        /// <summary>
        /// Root object of the window's panel; it is null before CreateUI and after the destroy
        /// event, and most members return early while it is null.
        /// </summary>
        protected GameObject WindowParent;
        protected Transform transform;
        protected UIPanel basePanel;
        /// <summary>
        /// Screen-covering collider added to every window that is not a main panel; it stays null
        /// for main-panel windows.
        /// </summary>
        public BoxCollider BoxCollider;
        protected bool isActive;
        /// <summary>
        /// Blocks re-entry into CreateUI while a window is being built, for example when a hook
        /// opens the same window again.
        /// </summary>
        protected bool isCreating;
        /// <summary>
        /// When true, the main camera is switched off once the opening animation finishes and is
        /// switched back on by DestoryUI.
        /// </summary>
        protected bool isCloseCamera;
        /// <summary>
        /// Window to return to when this one is closed by the player; it is cleared on every close
        /// of a UI or tips window, whether or not the jump ran.
        /// </summary>
        protected FUIManage mCloseJumpUI;
        /// <summary>
        /// Set when the player closes the window, as OnPressTipsBase does; only then does DestoryUI
        /// run the jump back.
        /// </summary>
        protected bool mIsPlayerClose;
        protected object mBackArg;
        /// <summary>
        /// The anchors are built lazily by the properties below, under WindowParent.
        /// </summary>
        private GameObject TopLeftAnchor;
        private GameObject LeftAnchor;
        private GameObject TopRightAnchor;
        private GameObject RightAnchor;
        private GameObject TopAnchor;
        private GameObject BottomLeftAnchor;
        private GameObject BottomAnchor;
        private GameObject BottomRightAnchor;
        private GameObject CenterAnchor;
        /// <summary>
        /// Current window per panel layer, shared by every subclass: CreateUI replaces and destroys
        /// the previous one, while DestoryUI and OnChangeScene clear the entries.
        /// </summary>
        public static FUIManage mLastUI;
        private static FUIManage mLastMain;
        private static FUIManage mLastTips;
        private static FUIManage mLastError;
        /// <summary>
        /// Runtime full type name of the subclass, used in logs, as the panel name passed to
        /// GetAPanel, and in the UIStory check in CreateUI.
        /// </summary>
        private string mUiName;

        public FUIManage()
        {
            this.isActive = false;
            this.isCreating = false;
            this.isCloseCamera = false;
            this.mCloseJumpUI = null;
            this.mIsPlayerClose = false;
            this.mBackArg = null;
            this.TopLeftAnchor = null;
            this.LeftAnchor = null;
            this.TopRightAnchor = null;
            this.RightAnchor = null;
            this.TopAnchor = null;
            this.BottomLeftAnchor = null;
            this.BottomAnchor = null;
            this.BottomRightAnchor = null;
            this.CenterAnchor = null;
            this.mUiName = "FUIManage";
            // GetType returns the runtime type even through base, so each subclass gets its own
            // name; a class UIFameHallTip outside any namespace gets UIFameHallTip.
            this.mUiName = base.GetType().FullName;
        }

        protected virtual void BeforeDestoryUI()
        {
        }

        /// <summary>
        /// Write-only switch for every BoxCollider under the window. GetComponentsInChildren
        /// without arguments skips inactive children, and nothing happens before CreateUI.
        /// </summary>
        public bool BoxEnable
        {
            set
            {
                if (this.WindowParent == null)
                {
                    return;
                }
                BoxCollider[] componentsInChildren = this.WindowParent.GetComponentsInChildren<BoxCollider>();
                foreach (BoxCollider collider in componentsInChildren)
                {
                    collider.enabled = value;
                }
            }
        }

        /// <summary>
        /// Frame the anchors are laid out against: the live screen scale for main panels and a
        /// fixed 1280 by 720 frame for every other layer.
        /// </summary>
        protected Vector3 MaxScale
        {
            get
            {
                if (this.PanType == FUITool.PanelType.MainPanel)
                {
                    return FUITool.GetScreenScal();
                }
                return new Vector3(1280f, 720f, 1f);
            }
        }

        protected abstract FUITool.PanelType PanType { get; }

        /// <summary>
        /// Each anchor property builds its anchor on first use and caches it; because a destroyed
        /// Unity object compares equal to null, a fresh anchor is built under the new WindowParent
        /// after a window is reopened.
        /// </summary>
        protected GameObject TopLeft
        {
            get
            {
                if (this.TopLeftAnchor == null)
                {
                    this.TopLeftAnchor = this.makeAnchor(UIAnchor.Side.TopLeft);
                }
                return this.TopLeftAnchor;
            }
        }

        protected GameObject Top
        {
            get
            {
                if (this.TopAnchor == null)
                {
                    this.TopAnchor = this.makeAnchor(UIAnchor.Side.Top);
                }
                return this.TopAnchor;
            }
        }

        protected GameObject TopRight
        {
            get
            {
                if (this.TopRightAnchor == null)
                {
                    this.TopRightAnchor = this.makeAnchor(UIAnchor.Side.TopRight);
                }
                return this.TopRightAnchor;
            }
        }

        protected GameObject Left
        {
            get
            {
                if (this.LeftAnchor == null)
                {
                    this.LeftAnchor = this.makeAnchor(UIAnchor.Side.Left);
                }
                return this.LeftAnchor;
            }
        }

        protected GameObject Center
        {
            get
            {
                if (this.CenterAnchor == null)
                {
                    this.CenterAnchor = this.makeAnchor(UIAnchor.Side.Center);
                }
                return this.CenterAnchor;
            }
        }

        protected GameObject Right
        {
            get
            {
                if (this.RightAnchor == null)
                {
                    this.RightAnchor = this.makeAnchor(UIAnchor.Side.Right);
                }
                return this.RightAnchor;
            }
        }

        protected GameObject BottomLeft
        {
            get
            {
                if (this.BottomLeftAnchor == null)
                {
                    this.BottomLeftAnchor = this.makeAnchor(UIAnchor.Side.BottomLeft);
                }
                return this.BottomLeftAnchor;
            }
        }

        protected GameObject Bottom
        {
            get
            {
                if (this.BottomAnchor == null)
                {
                    this.BottomAnchor = this.makeAnchor(UIAnchor.Side.Bottom);
                }
                return this.BottomAnchor;
            }
        }

        protected GameObject BottomRight
        {
            get
            {
                if (this.BottomRightAnchor == null)
                {
                    this.BottomRightAnchor = this.makeAnchor(UIAnchor.Side.BottomRight);
                }
                return this.BottomRightAnchor;
            }
        }

        /// <summary>
        /// Returns null before CreateUI, so an anchor read at that point yields null and the cache
        /// stays empty for a later try.
        /// </summary>
        private GameObject makeAnchor(UIAnchor.Side side)
        {
            if (this.WindowParent == null)
            {
                return null;
            }
            return FUITool.MakeAnchor(side, this.WindowParent, this.MaxScale);
        }

        /// <summary>
        /// Id of the opening animation; zero means none, which also makes GetBornPos place the
        /// window at the origin.
        /// </summary>
        protected virtual uint OnActiveTween()
        {
            return 0;
        }

        /// <summary>
        /// The camera switch waits for the end of the opening animation, so the camera stays on
        /// while the window animates in.
        /// </summary>
        private void OnActiveTweenDone(UITweener tween, object obj)
        {
            if (this.isCloseCamera)
            {
                INGUI.MainCamera.enabled = false;
            }
        }

        /// <summary>
        /// Moves obj over 0.3 seconds between pos and twice pos: val true slides in from pos*2 to
        /// pos, and val false slides out from pos to pos*2. For pos (100, 50, 0) and val true, the
        /// move starts at (200, 100, 0).
        /// </summary>
        protected void Tween(GameObject obj, Vector3 pos, bool val)
        {
            if (obj != null)
            {
                Vector3 from = pos;
                Vector3 to = pos;
                if (val)
                {
                    from = pos * 2f;
                }
                else
                {
                    to = pos * 2f;
                }
                UITweener.BeginTweenPosition(obj, from, to, true, null, null, 0.3f, UITweener.Method.EaseIn, UITweener.Style.Loop, 0f, false, 0);
            }
        }

        public virtual bool IsActive
        {
            get
            {
                return this.isActive;
            }
        }

        public virtual bool IsOpSound
        {
            get
            {
                return true;
            }
        }

        /// <summary>
        /// True once WindowParent is gone; Unity's null comparison also counts an object that has
        /// been destroyed.
        /// </summary>
        public virtual bool IsDestory()
        {
            return ((this.WindowParent == null) || (this.WindowParent.gameObject == null) || (this.WindowParent.gameObject.transform == null));
        }

        /// <summary>
        /// Returns at once when no window exists; otherwise WindowParent itself is cleared later by
        /// OnWindowParentDestory, not here.
        /// </summary>
        public virtual void DestoryUI()
        {
            Debug.Log("DestoryUI-Start:" + this.mUiName);
            if (this.WindowParent == null)
            {
                return;
            }
            // Undoes the camera switch made after the opening animation, even if that animation
            // never finished.
            if (this.isCloseCamera)
            {
                INGUI.MainCamera.enabled = true;
            }
            // isActive is cleared before BeforeDestoryUI, so a Refresh called from that hook does
            // nothing.
            this.isActive = false;
            this.BeforeDestoryUI();
            // Closing a layer removes the layers above it: a UI window also takes the tips layer,
            // and a main window takes the UI and tips layers. Tips and error windows remove only
            // their own layer.
            switch (this.PanType)
            {
                case FUITool.PanelType.UIPanel:
                    FUITool.DestoryPanel(FUITool.PanelType.UIPanel);
                    FUITool.DestoryPanel(FUITool.PanelType.TipsPanel);
                    mLastUI = null;
                    mLastTips = null;
                    // The jump back runs only for a player close, and the jump target is dropped
                    // right after either way, so it cannot fire twice.
                    if (this.mIsPlayerClose)
                    {
                        if (this.mCloseJumpUI != null)
                        {
                            Debug.Log("back ui form : " + this.UIName + " to : " + this.mCloseJumpUI.UIName);
                            this.mCloseJumpUI.DoJumpUi(this.mBackArg);
                        }
                    }
                    this.mIsPlayerClose = false;
                    this.mCloseJumpUI = null;
                    this.mBackArg = null;
                    FUITool.cydaToBase.UIPanelDestory();
                    break;

                case FUITool.PanelType.MainPanel:
                    FUITool.DestoryPanel(FUITool.PanelType.MainPanel);
                    FUITool.DestoryPanel(FUITool.PanelType.UIPanel);
                    FUITool.DestoryPanel(FUITool.PanelType.TipsPanel);
                    mLastMain = null;
                    mLastUI = null;
                    mLastTips = null;
                    break;

                case FUITool.PanelType.TipsPanel:
                    FUITool.DestoryPanel(FUITool.PanelType.TipsPanel);
                    mLastTips = null;
                    if (this.mIsPlayerClose)
                    {
                        if (this.mCloseJumpUI != null)
                        {
                            Debug.Log("back ui form : " + this.UIName + " to : " + this.mCloseJumpUI.UIName);
                            this.mCloseJumpUI.DoJumpUi(this.mBackArg);
                        }
                    }
                    this.mIsPlayerClose = false;
                    this.mCloseJumpUI = null;
                    this.mBackArg = null;
                    break;

                case FUITool.PanelType.ErrorPanel:
                    FUITool.DestoryPanel(FUITool.PanelType.ErrorPanel);
                    mLastError = null;
                    break;
            }
            // The close sound plays for every layer; IsOpSound is only read when a window opens.
            FUITool.cydaToBase.PlayVoice(110002);
        }

        public virtual void DoJumpUi(object arg)
        {
        }

        protected virtual void OnDestoryUI()
        {
        }

        /// <summary>
        /// Forgets the current windows without destroying them, so the next CreateUI on each layer
        /// does not try to close a window from the old scene.
        /// </summary>
        public static void OnChangeScene()
        {
            mLastUI = null;
            mLastMain = null;
            mLastTips = null;
            mLastError = null;
        }

        /// <summary>
        /// Records the window to return to and its argument, then opens this window.
        /// </summary>
        public void CreateUI(FUIManage jump_ui, object backArg = null)
        {
            this.SetJumpBackUI(jump_ui, backArg);
            this.CreateUI();
        }

        public void SetJumpBackUI(FUIManage jump_ui, object backArg = null)
        {
            this.mCloseJumpUI = jump_ui;
            this.mBackArg = backArg;
        }

        /// <summary>
        /// Opens the window on its layer. It closes the previous window of that layer, builds the
        /// panel and its collider and event hooks, calls OnCreateUI, and then runs the opening
        /// animation, a Refresh, the open sound and OnCreateDone in that order.
        /// </summary>
        public void CreateUI()
        {
            try
            {
                // A second call while building is ignored; isActive stays false until OnCreateUI
                // has run.
                if (!this.isCreating)
                {
                    this.isActive = false;
                    this.isCreating = true;
                    if (this.mCloseJumpUI == null)
                    {
                        Debug.Log("CreateUI:" + this.mUiName);
                    }
                    else
                    {
                        Debug.Log("CreateUI:" + this.mUiName + " BACK UI:" + this.mCloseJumpUI.mUiName);
                    }
                    GameObject mainBase = FUITool.MainBase;
                    switch (this.PanType)
                    {
                        case FUITool.PanelType.UIPanel:
                            // A UI window opens as not closed by the player, so a jump back needs
                            // that flag to be set again later.
                            this.mIsPlayerClose = false;
                            // The old UI window gets OnOtherUIOpen and is then destroyed. A
                            // current window whose full type name is exactly UIStory blocks every
                            // new UI window, and the new one is then not created at all.
                            if ((mLastUI != null) && (mLastUI.WindowParent != null))
                            {
                                if (mLastUI.mUiName == "UIStory")
                                {
                                    this.isCreating = false;
                                    return;
                                }
                                mLastUI.OnOtherUIOpen();
                                mLastUI.DestoryUI();
                            }
                            mLastUI = this;
                            FUITool.cydaToBase.UIPanelCreate();
                            mainBase = FUITool.UIBase;
                            break;

                        case FUITool.PanelType.MainPanel:
                            if ((mLastMain != null) && (mLastMain.WindowParent != null))
                            {
                                mLastMain.OnOtherUIOpen();
                                mLastMain.DestoryUI();
                            }
                            mLastMain = this;
                            mainBase = FUITool.MainBase;
                            break;

                        case FUITool.PanelType.TipsPanel:
                            if ((mLastTips != null) && (mLastTips.WindowParent != null))
                            {
                                mLastTips.OnOtherUIOpen();
                                mLastTips.DestoryUI();
                            }
                            mLastTips = this;
                            mainBase = FUITool.TipsBase;
                            break;

                        case FUITool.PanelType.ErrorPanel:
                            if ((mLastError != null) && (mLastError.WindowParent != null))
                            {
                                mLastError.OnOtherUIOpen();
                                mLastError.DestoryUI();
                            }
                            mLastError = this;
                            mainBase = FUITool.ErrorBase;
                            break;
                    }
                    // GetAPanel is given the layer's base object and the subclass name.
                    this.basePanel = FUITool.GetAPanel(mainBase, this.mUiName);
                    this.WindowParent = this.basePanel.gameObject;
                    this.transform = this.WindowParent.transform;
                    // The z coordinate is the PanType value, as GetBornPos sets it.
                    this.transform.localPosition = this.GetBornPos();
                    // The collider is three times the screen size in x and y and sits on the
                    // panel, so presses over the whole screen reach this window.
                    if (this.PanType != FUITool.PanelType.MainPanel)
                    {
                        Vector3 screenScal = FUITool.GetScreenScal();
                        this.BoxCollider = FUITool.AddCollider(this.WindowParent);
                        this.BoxCollider.size = new Vector3(screenScal.x * 3f, screenScal.y * 3f, 0f);
                    }
                    // Tips and error windows close when their background is released, through
                    // OnPressTipsBase.
                    if ((this.PanType == FUITool.PanelType.TipsPanel) || (this.PanType == FUITool.PanelType.ErrorPanel))
                    {
                        FUITool.AddEvent(this.WindowParent, FEventType.OnPress, new FEventHandle(this.OnPressTipsBase), null, null);
                    }
                    // Hooking OnDestroy on the Center anchor, a child of WindowParent, is how the
                    // class learns that the panel was destroyed; reading Center here also builds
                    // that anchor.
                    FUITool.AddEvent(this.Center, FEventType.OnDestroy, new FEventHandle(this.OnWindowParentDestory), null, null);
                    // OnCreateUI runs while isActive is still false, so a Refresh called inside it
                    // is skipped; Refresh runs once, after isActive is set.
                    this.OnCreateUI();
                    this.isActive = true;
                    this.isCreating = false;
                    FUITool.UIAnimation(this.transform, this.OnActiveTween(), new UITweener.OnFinished(this.OnActiveTweenDone), null);
                    this.Refresh();
                    if (this.IsOpSound)
                    {
                        FUITool.cydaToBase.PlayVoice(110001);
                    }
                    this.OnCreateDone();
                }
            }
            catch (Exception exception)
            {
                // Exceptions are logged and not rethrown; isCreating is reset only at the end of
                // the try block or by OnWindowParentDestory.
                Debug.LogError(exception.ToString());
            }
        }

        protected virtual void OnOtherUIOpen()
        {
        }

        protected virtual void OnCreateDone()
        {
        }

        protected abstract void OnCreateUI();

        /// <summary>
        /// isPress is the press state boxed as an object: null or false means release, which marks
        /// a player close so that DestoryUI runs the jump back.
        /// </summary>
        protected virtual void OnPressTipsBase(object obj, object arg, object isPress)
        {
            if ((isPress == null) || !((bool) isPress))
            {
                this.mIsPlayerClose = true;
                this.DestoryUI();
            }
        }

        /// <summary>
        /// Calls OnRefresh only for a built and active window; calls before CreateUI or after the
        /// destroy event do nothing.
        /// </summary>
        public void Refresh()
        {
            if (this.WindowParent == null)
            {
                return;
            }
            if (this.isActive)
            {
                this.OnRefresh();
            }
        }

        protected virtual void OnRefresh()
        {
        }

        /// <summary>
        /// Start position of the window: the point UiAnimationFromPos gives for the animation id
        /// when there is one and it returns a value, else the origin; z is the PanType value in
        /// both cases.
        /// </summary>
        private Vector3 GetBornPos()
        {
            if (this.OnActiveTween() != 0)
            {
                FVector2 vector = FUITool.cydaToBase.UiAnimationFromPos(this.OnActiveTween());
                if (vector != null)
                {
                    return new Vector3(vector.X, vector.Y, (float) this.PanType);
                }
            }
            return new Vector3(0f, 0f, (float) this.PanType);
        }

        /// <summary>
        /// Completes a close once Unity destroys the panel; clearing WindowParent makes IsDestory
        /// true, and later DestoryUI and Refresh calls return early.
        /// </summary>
        private void OnWindowParentDestory(object obj, object arg, object isPress)
        {
            Debug.Log("OnWindowParentDestory:" + this.mUiName);
            this.isActive = false;
            this.isCreating = false;
            this.OnDestoryUI();
            this.WindowParent = null;
            // Only UI-layer windows report the close through OnCloseAnyUi.
            if (this.PanType == FUITool.PanelType.UIPanel)
            {
                FUITool.cydaToBase.OnCloseAnyUi();
            }
        }

        public string UIName
        {
            get
            {
                return this.mUiName;
            }
        }
    }
}
