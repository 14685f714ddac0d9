/*
 * Builds a modal tip showing VIP badge levels, reading badge rows from MCsv by the level in
 * MVip.Instance.mBadgeLv. UIVipBadge picks one of three layouts: no row for the current level, the
 * last level, or current plus next level with an action button. The button either opens UIVip, or
 * asks for confirmation through a hint window before DoActive checks the diamond cost and calls
 * CVip. UIVipBadgeOther draws a single badge for a level passed to Show. Each OnCreateUI keeps its
 * spawned effect handles in fields so that BeforeDestoryUI can despawn them.
 */
using UnityEngine;
using CYDATO;

public class UIVipBadge : TipsSingleton<UIVipBadge> 
{
    private FUIPanel mBasePanel = null;
    /// <summary>
    /// Level compared against the next badge level when choosing the button and the privilege text
    /// style; it is public and nothing here assigns it, so callers set it before the UI is created.
    /// </summary>
    public uint realLv = 0;
    /// <summary>
    /// Effect handle for the first badge; it is set in every layout, and BeforeDestoryUI despawns
    /// it.
    /// </summary>
    AssetHandler mFxAssert1 = null;
    /// <summary>
    /// Effect handle for the second badge; only the current-plus-next layout sets it, so it may
    /// stay null.
    /// </summary>
    AssetHandler mFxAssert2 = null;

    protected override void OnCreateUI()
    {
        FUITool.AddEvent(WindowParent, FEventType.OnPress, OnPressDestory);
        Vector2 v2 = FUITool.GetScreenScal();
        FUISprite backSprite = FUI.SpriteWithId(Center, 5010, UIWidget.Pivot.TopLeft, new FVector4(v2.x, v2.y, 0, 0));
        backSprite.Alpha = 0.7f;

        mBasePanel = new FUIPanel(Center, "tipsPanel", 5016);
        mBasePanel.LocalScal = new Vector3(370, 250);
        mBasePanel.LocalPosition = new Vector3(0, 0, 0);
        mBasePanel.AddCollider();

        // The next-level row decides the layout: a null cvsCur gives the first branch, a null
        // cvsNext gives the last-level branch, and otherwise both rows are shown.
        ECsvVipBadge cvsCur = MCsv.Instance.Get<ECsvVipBadge>(MVip.Instance.mBadgeLv);
        ECsvVipBadge cvsNext = MCsv.Instance.Get<ECsvVipBadge>(MVip.Instance.mBadgeLv + 1);
        if (cvsCur == null)
        {
            // With no row for the current level, row 1 is shown with the "vipbadge1" text;
            // VIPBADGE is indexed by level minus one, so level 1 uses index 0.
            ECsvVipBadge cvs = MCsv.Instance.Get<ECsvVipBadge>(1);
            FUIButton badge = new FUIButton(mBasePanel.GameObj, 6050, UIBaseSystem.VIPBADGE[0], "");
            badge.BackSprite.Active = false;
            badge.LocalPosition = new Vector3(-97, 54, 0);
            mFxAssert1 = AssetManager<FxManager>.Instance.ReqEasySpawn(62, new Vector3(0, 0, -3), Vector3.zero, badge.transform, null, null);

            new FUILabel(badge.GameObj, cvs.desc,11101715, new FVector2(51, 16), UIWidget.Pivot.Center);
            new FUILabel(badge.GameObj, MCsv.Instance.Str("vipbadge1"), 10102015, new FVector2(180, 16), UIWidget.Pivot.Center);
            
            // The attribute id is cast to SCommon.Attr, and its enum name is the string key for
            // the label; the float value is truncated, so 12.7 shows as +12.
            SCommon.Attr attr = (SCommon.Attr)cvs["attr0"].ToInt();
            int value = (int)cvs["value0"].ToFloat();
            new FUILabel(badge.GameObj, MCsv.Instance.Str(attr.ToString()) + " : [10102315]+" + value.ToString() + "[-]", 10101815, new FVector2(50, -28), UIWidget.Pivot.Center);
            CYDATO.FUISprite.Create(badge.GameObj, 5008, new FVector2(100, -56), UIWidget.Pivot.TopLeft).LocalScal = new Vector3(300, 7, 0);
            //vip特权
            new FUILabel(mBasePanel.GameObj, MCsv.Instance.Str("vipbadge3") + " :", 10102015, new FVector2(-120, -35), UIWidget.Pivot.Center);
            new FUILabel(mBasePanel.GameObj, cvs.c1_desc, 10102015, new FVector2(-120, -74), UIWidget.Pivot.Center);
        }
        else if (cvsNext == null)
        {
            // This fetches the same row as cvsCur; because there is no next row, only the current
            // badge and the "vipbadge4" text are shown.
            ECsvVipBadge cvs = MCsv.Instance.Get<ECsvVipBadge>(MVip.Instance.mBadgeLv);
            FUIButton badge = new FUIButton(mBasePanel.GameObj, 6050, UIBaseSystem.VIPBADGE[MVip.Instance.mBadgeLv - 1], "");
            badge.BackSprite.Active = false;
            badge.LocalPosition = new Vector3(-97, 54, 0);
            mFxAssert1 = AssetManager<FxManager>.Instance.ReqEasySpawn(62, new Vector3(0, 0, -3), Vector3.zero, badge.transform, null, null);

            new FUILabel(badge.GameObj, cvs.desc, 11101715, new FVector2(51, 16), UIWidget.Pivot.Center);
            new FUILabel(badge.GameObj, MCsv.Instance.Str("vipbadge2"), 10101015, new FVector2(180, 16), UIWidget.Pivot.Center);

            SCommon.Attr attr = (SCommon.Attr)cvs["attr0"].ToInt();
            int value = (int)cvs["value0"].ToFloat();
            new FUILabel(badge.GameObj, MCsv.Instance.Str(attr.ToString()) + " : [10102315]+" + value.ToString() + "[-]", 10101815, new FVector2(50, -28), UIWidget.Pivot.Center);
            CYDATO.FUISprite.Create(badge.GameObj, 5008, new FVector2(100, -56), UIWidget.Pivot.TopLeft).LocalScal = new Vector3(300, 7, 0);

            //vip特权
            new FUILabel(mBasePanel.GameObj, MCsv.Instance.Str("vipbadge4"), 10102015, new FVector2(-120, -52), UIWidget.Pivot.Center).MaxWidth = 250;
        }
        else
        {
            // The panel is made taller (460 instead of 250) to fit two badge blocks, a privilege
            // section and a button.
            mBasePanel.LocalScal = new Vector3(370, 460);
            FUIButton badge1 = new FUIButton(mBasePanel.GameObj, 6050, UIBaseSystem.VIPBADGE[MVip.Instance.mBadgeLv - 1], "");
            badge1.BackSprite.Active = false;
            badge1.LocalPosition = new Vector3(-102, 165, 0);
            mFxAssert1 = AssetManager<FxManager>.Instance.ReqEasySpawn(62, new Vector3(0, 0, -3), Vector3.zero, badge1.transform, null, null);

            new FUILabel(badge1.GameObj, cvsCur.desc, 11101715, new FVector2(51, 16), UIWidget.Pivot.Center);//vip当前等级描述
            new FUILabel(badge1.GameObj, MCsv.Instance.Str("vipbadge2"), 10101015, new FVector2(180, 16), UIWidget.Pivot.Center);//以获得标签

            SCommon.Attr attr1 = (SCommon.Attr)cvsCur["attr0"].ToInt();
            int value1 = (int)cvsCur["value0"].ToFloat();
            new FUILabel(badge1.GameObj, MCsv.Instance.Str(attr1.ToString()) + " : [10102315]+" + value1.ToString() + "[-]", 10101815, new FVector2(50, -28), UIWidget.Pivot.Center);//属性加成
            CYDATO.FUISprite.Create(mBasePanel.GameObj, 5008, new FVector2(0, 108), UIWidget.Pivot.TopLeft).LocalScal = new Vector3(300, 7, 0);

            // VIPBADGE[mBadgeLv] is the sprite for the next level, because the index is level
            // minus one; for example, mBadgeLv 2 shows index 1 above and index 2 here.
            FUIButton badge2 = new FUIButton(mBasePanel.GameObj, 6050, UIBaseSystem.VIPBADGE[MVip.Instance.mBadgeLv], "");
            badge2.BackSprite.Active = false;
            badge2.LocalPosition = new Vector3(-102, 60, 0);
            mFxAssert2 = AssetManager<FxManager>.Instance.ReqEasySpawn(62, new Vector3(0, 0, -3), Vector3.zero, badge2.transform, null, null);

            new FUILabel(badge2.GameObj, cvsNext.desc, 11101715, new FVector2(51, 16), UIWidget.Pivot.Center);
            new FUILabel(badge2.GameObj, MCsv.Instance.Str("vipbadge1"), 10102015, new FVector2(180, 16), UIWidget.Pivot.Center);

            SCommon.Attr attr2 = (SCommon.Attr)cvsNext["attr0"].ToInt();
            int value2 = (int)cvsNext["value0"].ToFloat();
            new FUILabel(badge2.GameObj, MCsv.Instance.Str(attr2.ToString()) + " : [10102315]+" + value2.ToString() + "[-]", 10101815, new FVector2(50, -28), UIWidget.Pivot.Center);

            //vip特权
            new FUILabel(mBasePanel.GameObj, MCsv.Instance.Str("vipbadge3") + " :", 10102015, new FVector2(-135, -8), UIWidget.Pivot.Center);
            // The next level's privilege text uses one style code when the next level is above
            // realLv and the other when it is reachable; this is the same test the button choice
            // below uses.
            if (MVip.Instance.mBadgeLv + 1 > realLv) new FUILabel(mBasePanel.GameObj, cvsNext.c1_desc, 10102015, new FVector2(-135, -44), UIWidget.Pivot.Center);
            else new FUILabel(mBasePanel.GameObj, cvsNext.c1_desc, 10101015, new FVector2(-135, -44), UIWidget.Pivot.Center);
            //额外vip特权描述
            new FUILabel(mBasePanel.GameObj, cvsNext.c2_desc, 10102015, new FVector2(-135, -80), UIWidget.Pivot.Center);
            CYDATO.FUISprite.Create(mBasePanel.GameObj, 5008, new FVector2(0, -109), UIWidget.Pivot.TopLeft).LocalScal = new Vector3(300, 7, 0);
            //激活按钮
            if (((MVip.Instance.mBadgeLv + 1) > realLv))
            {
                // This case applies when the next level is above realLv, for example mBadgeLv 2
                // and realLv 2 (3 > 2); the button opens the VIP window instead of activating
                // anything.
                FUIButton btnActive = new FUIButton(mBasePanel.GameObj, 3074, MCsv.Instance.Str("VIPTaste24"), 11102315);
                btnActive.LocalPosition = new Vector3(0, -166, 0);
                btnActive.AddEvent(FEventType.OnClick, OnVip);
            }
            else if (!MVip.Instance.mBadge.ContainsKey(MVip.Instance.mBadgeLv + 1) || MVip.Instance.mBadge[MVip.Instance.mBadgeLv + 1] == 0)
            {
                // The activate button appears only when the next level is reachable and mBadge has
                // no entry for it or its value is 0; if the entry is nonzero, no button is
                // created. The next level id is passed as the event argument.
                FUIButton btnActive = new FUIButton(mBasePanel.GameObj, 3074, MCsv.Instance.Str("vipbadge5"), 11102315);
                btnActive.LocalPosition = new Vector3(0, -166, 0);
                btnActive.AddEvent(FEventType.OnClick, OnActiveBadge, MVip.Instance.mBadgeLv + 1);
            }
        }
    }

    /// <summary>
    /// Both effect handles are returned before the UI is torn down; the null checks cover layouts
    /// that never spawned a second effect.
    /// </summary>
    protected override void BeforeDestoryUI()
    {
        if (mFxAssert1 != null)
        {
            AssetManager<FxManager>.Instance.ReqDespawn(mFxAssert1, 0);
        }
        if (mFxAssert2 != null)
        {
            AssetManager<FxManager>.Instance.ReqDespawn(mFxAssert2, 0);
        }
    }

    protected override void OnDestoryUI()
    {
    }

    void OnPressDestory(object obj, object args, object backargs)
    {
    }

    void OnVip(object obj, object args, object backargs)
    {
        UIVip.Instance.Show();
    }

    void OnActiveBadge(object obj, object args, object backargs)
    {
        // args carries the uint level id registered on the activate button; the cast fails if any
        // other type is passed.
        uint id = (uint)args;
        ECsvVipBadge cvs = MCsv.Instance.Get<ECsvVipBadge>(id);
        //激活勋章提示窗口
        ErrorSingleton<UIHintWindow>.Instance.CreateHintWindow( string.Format(MCsv.Instance.Str("vipbadge6"),cvs.c2), DoActive, id);
    }
    /// <summary>
    /// This is the hint window callback: backargs is the user's choice and args is the id passed to
    /// CreateHintWindow. The row's c2 is both the cost shown in the prompt and the diamond amount
    /// checked here.
    /// </summary>
    void DoActive(object obj, object args, object backargs)
    {
        if ((bool)backargs == false) return;
        uint id = (uint)args;
        ECsvVipBadge cvs = MCsv.Instance.Get<ECsvVipBadge>(id);
        // If diamonds are not enough, this returns before any request is made, so CVip is only
        // called when the cost check passes.
        if (!SCommon.MoneyCostEnough(SCommon.Money.diamond, cvs.c2))
        {
            return;
        }
        CVip.Instance.ActiveVipBadge(id);
    }



}

public class UIVipBadgeOther : TipsSingleton<UIVipBadgeOther> 
{
    /// <summary>
    /// The level must be stored before CreateUI, because OnCreateUI reads vipBadgelv to pick the
    /// row.
    /// </summary>
    public void Show (uint lv)
    {
        vipBadgelv = lv;
        CreateUI();
    }
    FUIPanel mBasePanel = null;
    uint vipBadgelv = 0;
    /// <summary>
    /// This is the only effect handle for this window; BeforeDestoryUI despawns it.
    /// </summary>
    AssetHandler mFxAssert = null;

    protected override void OnCreateUI()
    {
        FUITool.AddEvent(WindowParent, FEventType.OnPress, OnPressDestory);
        Vector2 v2 = FUITool.GetScreenScal();
        FUISprite backSprite = FUI.SpriteWithId(Center, 5010, UIWidget.Pivot.TopLeft, new FVector4(v2.x, v2.y, 0, 0));
        backSprite.Alpha = 0.7f;
        mBasePanel = new FUIPanel(Center, "tipsPanel", 5016);
        mBasePanel.LocalScal = new Vector3(370, 250);
        mBasePanel.LocalPosition = new Vector3(0, 0, 0);
        mBasePanel.AddCollider();
        // Level 0 means no badge is held: the row for level 1 is shown with the "vipbadge1" text,
        // and any other level shows its own row with the "vipbadge2" text.
        bool hasbadge=true;
        if (vipBadgelv == 0) hasbadge=false;
        string badgestr = hasbadge ? MCsv.Instance.Str("vipbadge2") : MCsv.Instance.Str("vipbadge1");
        int badgecolor = hasbadge ? 10101015 : 10102015;
        // The value substituted for 0 keeps the VIPBADGE index at lv - 1 from underflowing; for
        // example, vipBadgelv 0 gives lv 1 and index 0, and vipBadgelv 4 gives index 3.
        uint lv = hasbadge ? vipBadgelv : 1;
        ECsvVipBadge cvs = MCsv.Instance.Get<ECsvVipBadge>(lv);
        FUIButton badge = new FUIButton(mBasePanel.GameObj, 6050, UIBaseSystem.VIPBADGE[lv - 1], "");
        badge.BackSprite.Active = false;
        badge.LocalPosition = new Vector3(0, 55, 0);
        mFxAssert = AssetManager<FxManager>.Instance.ReqEasySpawn(62, new Vector3(0, 0, -3), Vector3.zero, badge.transform,null,null);

        new FUILabel(badge.GameObj, cvs.desc, 11101715, new FVector2(-84, -63), UIWidget.Pivot.Center);
        new FUILabel(badge.GameObj, badgestr, badgecolor, new FVector2(44, -63), UIWidget.Pivot.Center);

        SCommon.Attr attr = (SCommon.Attr)cvs["attr0"].ToInt();
        // As in UIVipBadge, the attribute value is truncated to an integer before display.
        int value = (int)cvs["value0"].ToFloat();
        new FUILabel(badge.GameObj, MCsv.Instance.Str(attr.ToString()) + " : [10102315]+" + value.ToString() + "[-]", 10101815, new FVector2(-83, -105), UIWidget.Pivot.Center);
    }

    /// <summary>
    /// This releases the badge effect spawned in OnCreateUI, if one was created.
    /// </summary>
    protected override void BeforeDestoryUI()
    {
        if (mFxAssert != null)
        {
            AssetManager<FxManager>.Instance.ReqDespawn(mFxAssert, 0);
        }
    }

    protected override void OnDestoryUI()
    {
    }

    void OnPressDestory(object obj, object args, object backargs)
    {
    }
}
