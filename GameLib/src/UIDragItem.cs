/// <summary>
/// Lays out buttons in a horizontal row inside a soft-clipped panel, keeping one selected button
/// centered at the origin and enlarged, with the others at scale 1 on either side. The constructor
/// creates the panel, AddItem appends buttons in order, and AddDone must follow the last AddItem.
/// AddDone fixes the count, adds a collider the size of the clip range, hooks press and drag, then
/// selects the initial button. A release with little accumulated drag is replayed as a click on the
/// item under the pointer, while a longer drag moves the selection one place. Every selection
/// change re-tweens all buttons through DoDrag and reports the centered button to the callback.
/// </summary>
public class UIDragItem
{
    /// <summary>
    /// Accumulated drag below this in both axes counts as a tap.
    /// </summary>
    const float isDragPoint = 5f;  //拖动的辨识点
    //滑动比例
    const float dragMax = 300f;
    public delegate void OnDragItem(CYDATO.FUIButton itemButton);
    OnDragItem mCurrentItemCall;

    private System.Collections.Generic.List<CYDATO.FUIButton> buttons;
    public UnityEngine.GameObject ItemBase;

    UnityEngine.Vector2 lastDelta = UnityEngine.Vector2.zero;
    private bool isStart = false;

    private int button_count = 0;
    private float CurrentScal;
    private float Offset;

    private float currentScalX = 0;

    private UnityEngine.Vector3 nextPos;

    private int lastDragIndex = 0;
    private UnityEngine.Vector3 ColliderScal;

    /// <summary>
    /// Duration passed to every position and scale tween.
    /// </summary>
    private float oneSetp = 0.2f;

    /// <summary>
    /// Registered on each item's click with that item's index, so a tap jumps straight to that
    /// item.
    /// </summary>
    private void OnItemPress(object obj, object arg, object isPress)
    {
        lastDragIndex = (int)arg;
        DoDrag();
    }

    /// <summary>
    /// With isInitCurrent it selects the middle item, such as index 2 of 5 or index 1 of 4;
    /// otherwise it selects initCurrent, which is expected to lie within 0 to count-1 when any item
    /// exists. The count is captured here, so items added by later AddItem calls are neither moved
    /// by DoDrag nor reachable by swiping.
    /// </summary>
    public void AddDone(bool isInitCurrent, int initCurrent = 0)
    {
        this.button_count = this.buttons.Count;
        UnityEngine.BoxCollider itemBaseCollider = CYDATO.FUITool.AddCollider(this.ItemBase);
        itemBaseCollider.size = this.ColliderScal;

        // The collider is centered on the panel's local position in x and y.
        UnityEngine.Vector3 center = itemBaseCollider.center;
        UnityEngine.Vector3 localPosition = this.ItemBase.transform.localPosition;
        center.x = localPosition.x;
        center.y = localPosition.y;
        itemBaseCollider.center = center;
        CYDATO.FUITool.AddEvent(this.ItemBase, CYDATO.FEventType.OnPress, this.OnPress);
        CYDATO.FUITool.AddEvent(this.ItemBase, CYDATO.FEventType.OnDrag, this.OnDrag);
        this.lastDragIndex = 0;

        if (isInitCurrent)
        {
            this.lastDragIndex = (this.button_count - 1) / 2;
        }
        else
        {
            this.lastDragIndex = initCurrent;
        }
        this.DoDrag();
    }

    /// <summary>
    /// Returns the index the item was added at. The first item sits at the origin at CurrentScal,
    /// and each later item goes to the right of the previous edge by one Offset gap plus half its
    /// width. Example: first item LocalScal.x 100, CurrentScal 1.2, Offset 20. Then currentScalX is
    /// 120, the edge sits at 60 + 4 = 64, and a 100-wide second item is centered at 64 + 20 + 50 =
    /// 134.
    /// </summary>
    public int AddItem(CYDATO.FUIButton Oneitem)
    {
        int itemIndex = this.buttons.Count;
        Oneitem.AddEvent(CYDATO.FEventType.OnClick, this.OnItemPress, itemIndex);

        if (itemIndex == 0)
        {
            Oneitem.transform.localPosition = UnityEngine.Vector3.zero;
            Oneitem.transform.localScale = new UnityEngine.Vector3(this.CurrentScal, this.CurrentScal, 1);


            currentScalX = Oneitem.LocalScal.x * CurrentScal;
            this.nextPos.x = currentScalX / 2;
            this.nextPos.x += this.Offset * (this.CurrentScal - 1);
        }
        else
        {
            this.nextPos.x += this.Offset;
            float objX = Oneitem.LocalScal.x / 2;
            this.nextPos.x += objX;
            Oneitem.transform.localPosition = this.nextPos;
            this.nextPos.x += objX;
        }

        this.buttons.Add(Oneitem);
        return itemIndex;
    }

    /// <summary>
    /// Sets the panel's soft clip from clipRange, and keeps clipRange's z and w as the collider
    /// size that AddDone uses later.
    /// </summary>
    public UIDragItem(UnityEngine.GameObject parent, UnityEngine.Vector3 localPos, UnityEngine.Vector4 clipRange, float currentScal, float offset, float clipSoftness, OnDragItem currentChangeCallBack = null)
    {
        this.lastDragIndex = 0;
        this.ColliderScal = new UnityEngine.Vector3(clipRange.z, clipRange.w, 0);
        this.mCurrentItemCall = currentChangeCallBack;
        this.buttons = new System.Collections.Generic.List<CYDATO.FUIButton>();
        this.CurrentScal = currentScal;
        this.Offset = offset;
        this.nextPos = new UnityEngine.Vector3(0, 0, 0);
        UIPanel itemBase = CYDATO.FUITool.GetAPanel(parent, "itemBase");
        this.ItemBase = itemBase.gameObject;
        UnityEngine.Transform transform = this.ItemBase.transform;
        transform.localPosition = localPos;
        itemBase.clipping = UIDrawCall.Clipping.SoftClip;
        itemBase.clipRange = clipRange;
        itemBase.clipSoftness = new UnityEngine.Vector2(clipSoftness, 0);
    }
    private void OnPress(object obj, object arg, object isPress)
    {
        // lastDelta is cleared on press so each gesture measures only its own movement.
        this.isStart = (bool)isPress;
        if (this.isStart)
        {
            this.lastDelta = UnityEngine.Vector3.zero;
        }
        else
        {
            if (UnityEngine.Mathf.Abs(this.lastDelta.x) < isDragPoint && UnityEngine.Mathf.Abs(this.lastDelta.y) < isDragPoint)
            {

                // On the tap path it casts a ray through the UI camera with its event mask and
                // range, and sends OnClick only to hit colliders whose parent is ItemBase, which
                // are the added items.
                UnityEngine.Ray ray = CYDATO.FUITool.Camera.ScreenPointToRay(UnityEngine.Input.mousePosition);
                int mask = CYDATO.FUITool.Camera.cullingMask & (int)CYDATO.FUITool.UICamera.eventReceiverMask;
                float range = (CYDATO.FUITool.UICamera.rangeDistance > 0f) ? CYDATO.FUITool.UICamera.rangeDistance : (CYDATO.FUITool.Camera.farClipPlane - CYDATO.FUITool.Camera.nearClipPlane);
                UnityEngine.RaycastHit[] hits = UnityEngine.Physics.RaycastAll(ray, range, mask);
                foreach (UnityEngine.RaycastHit ihit in hits)
                {
                    if (ihit.collider != null)
                    {
                        UnityEngine.GameObject hitCollider = ihit.collider.gameObject;
                        if (hitCollider != null&&hitCollider.transform.parent== this.ItemBase.transform)
                        {
                            UICamera.Notify(hitCollider, "OnClick", null); 
                        }
                    }
                }
            }
            else
            {

                // A positive x total (dragged right) selects the previous item. Any other total,
                // including a mostly vertical drag, selects the next item. At either end nothing
                // changes.
                if (this.lastDelta.x > 0)
                {
                    if (this.lastDragIndex > 0)
                    {
                        this.lastDragIndex--;
                        this.DoDrag();
                    }
                }
                else
                {
                    if (this.lastDragIndex < this.button_count - 1)
                    {
                        this.lastDragIndex++;
                        this.DoDrag();
                    }
                }
            }
        }
    }

    private void OnDrag(object obj, object arg, object d)
    {
        // Deltas add up only between press and release.
        if (this.isStart)
        {
            UnityEngine.Vector2 delta = (UnityEngine.Vector2)d;
            this.lastDelta = this.lastDelta + delta;
        }
    }

    /// <summary>
    /// The selected item tweens to the origin at CurrentScal. Its neighbors are laid out outward
    /// from the same gap that AddItem uses, currentScalX/2 plus Offset*CurrentScal, so with the
    /// first item selected they land on the AddItem positions (134 in that example). Nothing
    /// happens when no item was added.
    /// </summary>
    private void DoDrag()
    {
        if (this.button_count > 0)
        {
            CYDATO.FUIButton currentButton = this.buttons[this.lastDragIndex];

            currentButton.TweenPosition(UnityEngine.Vector3.zero, this.oneSetp, 0, null, null, UITweener.Style.Once);
            currentButton.TweenScale(new UnityEngine.Vector3(this.CurrentScal, this.CurrentScal, 1), this.oneSetp, 0, null, null, UITweener.Style.Once);

            UnityEngine.Vector3 nextPos = new UnityEngine.Vector3(-currentScalX / 2 - this.Offset * CurrentScal, 0, 0);
            for (int i = this.lastDragIndex - 1; i >= 0; i--)
            {
                nextPos.x -= this.buttons[i].LocalScal.x / 2;
                this.buttons[i].TweenPosition(nextPos, this.oneSetp, 0, null, null, UITweener.Style.Once);
                this.buttons[i].TweenScale(UnityEngine.Vector3.one, this.oneSetp, 0, null, null, UITweener.Style.Once);
                nextPos.x -= this.buttons[i].LocalScal.x / 2;
                nextPos.x -= this.Offset;
            }
            nextPos.x = currentScalX / 2 + this.Offset * CurrentScal;
            for (int i = this.lastDragIndex + 1; i < this.button_count; i++)
            {
                nextPos.x += this.buttons[i].LocalScal.x / 2;
                this.buttons[i].TweenPosition(nextPos, this.oneSetp, 0, null, null, UITweener.Style.Once);
                this.buttons[i].TweenScale(UnityEngine.Vector3.one, this.oneSetp, 0, null, null, UITweener.Style.Once);
                nextPos.x += this.buttons[i].LocalScal.x / 2;
                nextPos.x += this.Offset;
            }

            // The callback, if given, receives the newly centered button after the tweens start.
            if (this.mCurrentItemCall != null)
            {
                this.mCurrentItemCall(this.buttons[this.lastDragIndex]);
            }
        }

    }

}
