/*
 * Builds two singleton popup windows in code, each from widgets placed at fixed coordinates: a VIP
 * status screen and a screen for a finished trial. The status screen takes level, experience,
 * totals and per-page reward keys from the MVip singleton, and per-level text from CSV rows. It
 * shows two privilege pages side by side, and the arrow buttons page through them while keeping
 * the header's target level and needed-recharge label in step. Show builds the window only once
 * MVip reports it is initialised; otherwise it asks CVip for VIP data. The trial screen picks its
 * bottom button's text and action from the player's recharge total and level.
 */
using UnityEngine;
using CYDATO;
using Pivot = UIWidget.Pivot;

/// <summary>
/// UIVip
/// </summary>
public class UIVip : UISingleton<UIVip>
{
    /// <summary>
    /// Root panel under WindowParent; every status-screen widget except the test-button panel is
    /// parented under it.
    /// </summary>
    public FUIPanel mMainPanel = null;
    /// <summary>
    /// Zero-based page index shown in the left panel at creation: page p is labelled p+1 and reads
    /// the CSV description row p+1. It is public and OnDestoryUI does not reset it, so it carries
    /// over to the next opening.
    /// </summary>
    public uint mCurPage = 0;

    /// <summary>
    /// Page index driving the right-hand panel and the header target. OnCreateUI recomputes it and
    /// OnPageChange moves it; it is a uint, so every decrement is guarded against wrapping below
    /// zero.
    /// </summary>
    uint mRPage = 0;
    //tips
    public FUIPanel mRPanel = null;
    /// <summary>
    /// mRPanel and mLPanel hold the right and left privilege panels currently built, so
    /// RefreshVipInfo can destroy the old one before creating its replacement.
    /// </summary>
    public FUIPanel mLPanel = null;

    /// <summary>
    /// Header widgets for the next level and the recharge still needed. They are created only when
    /// the player is below max level, so OnPageChange skips the header update while they are null.
    /// </summary>
    UIFontSprite mFontVip = null;
    FUILabel mVipNeedRecharge = null;

    /// <summary>
    /// Holds the test button on its own panel outside mMainPanel, which is why OnDestoryUI destroys
    /// it explicitly.
    /// </summary>
    UIPanel m_buttonPanel = null;

    public void Show()
    {
        // Builds immediately only when VIP data is loaded; otherwise this call only sends the
        // VipInfo request and creates no window.
        if (LSingleton<MVip>.Instance.mInit)
            CreateUI();
        else
            LSingleton<CVip>.Instance.VipInfo(false);
    }

    protected override void OnCreateUI()
    {
        mMainPanel = new FUIPanel(WindowParent, "main", 5009);
        mMainPanel.LocalPosition = new Vector3(0, 0);
        mMainPanel.LocalScal = new Vector3(935, 640);
        FUIButton _closeBtn = new FUIButton(mMainPanel.GameObj, 3222, "");
        _closeBtn.LocalPosition = new Vector3(435, 280);
        _closeBtn.AddEvent(FEventType.OnPress, OnClose);

        new FUILabel(mMainPanel.GameObj, LSingleton<MCsv>.Instance.Str("VIPText1"), 12102315, new FVector2(0, 285));
        FUIPanel _up = new FUIPanel(mMainPanel.GameObj, "up", 5004);
        _up.LocalPosition = new Vector3(0, 165);
        _up.LocalScal = new Vector3(845, 150);
        FUISprite up_line = FUISprite.Create(_up.GameObj, 5006, new FVector2(0, 77));
        up_line.LocalScal = new Vector3(900, 15);

        // Shows the current actor's icon, looked up through UIMain from the role's actorId.
        FUIButton _photoBtn = new FUIButton(_up.GameObj, 12015, MainSingleton<UIMain>.Instance.GetActorCsvIcon(LSingleton<MRole>.Instance.eActor.actorId), string.Empty);
        _photoBtn.BackSprite.LocalScal = new Vector3(86, 86);
        _photoBtn.MiddleSprite.LocalScal = new Vector3(70, 70);
        _photoBtn.MiddleSprite.LocalPosition = new Vector3(0, 2.5f);
        _photoBtn.LocalPosition = new Vector3(-370, 20);
        new FUILabel(_up.GameObj, LSingleton<MCsv>.Instance.Str("VIPText2"), 10101815, new FVector2(-305, 38), Pivot.TOPLEFT);
        FUISprite.Create(_up.GameObj, 15010, new FVector2(-132, 37.5f));
        UIFontSprite vipLv = new UIFontSprite(_up.GameObj, LSingleton<MVip>.Instance.mLv.ToString(), EFontSpriteStyle.Common, EFrontSprite.None, 0);
        vipLv.LocalPosition = new Vector3(-95, 37);
        FUIPanel t_expPan = new FUIPanel(_up.GameObj, "exp", 15011);
        t_expPan.LocalScal = new Vector3(245, 77);
        t_expPan.LocalPosition = new Vector3(-200, -25);
        FUISprite minuteSp = FUISprite.Create(t_expPan.GameObj, 3023, new FVector2(-80, 13));
        minuteSp.LocalScal = new Vector3(36, 37);
        // Shows "exp/nextExp" as raw numbers, e.g. "300/1000"; the filled bar below then shows
        // 300/1000 = 0.3 of its width.
        new FUILabel(t_expPan.GameObj, string.Format("{0}/{1}", LSingleton<MVip>.Instance.mExp, LSingleton<MVip>.Instance.mNextExp), 10102315, new FVector2(-55, 13), Pivot.TOPLEFT);
        FUISprite t_pgress_b = FUISprite.Create(t_expPan.GameObj, 1013, new FVector2(0, -13));
        LUtil.UseVariable(t_pgress_b);
        FUISprite t_pgress_u = FUISprite.Create(t_expPan.GameObj, 1014, new FVector2(0, -13));
        // The top sprite is a horizontally filled sprite drawn over the background bar, so the
        // fill amount alone sets the visible progress.
        t_pgress_u.Type = UIBasicSprite.Type.Filled;
        t_pgress_u.FillDirection = UIBasicSprite.FillDirection.Horizontal;
        t_pgress_u.FillAmount = (float)LSingleton<MVip>.Instance.mExp / (float)LSingleton<MVip>.Instance.mNextExp;

        // The next-level target, remaining recharge and total are built only below max level; at
        // max level mFontVip and mVipNeedRecharge are left unset.
        if (LSingleton<MVip>.Instance.mLv != LSingleton<MVip>.Instance.mMaxLv)
        {
            FUISprite chargeSp = FUISprite.Create(_up.GameObj, 9089, new FVector2(-20, 16));
            chargeSp.LocalPosition = new Vector3(0, 0);
            new FUILabel(_up.GameObj, LSingleton<MCsv>.Instance.Str("VIPText3"), 10101815, new FVector2(35, 37), Pivot.TOPLEFT);
            FUISprite.Create(_up.GameObj, 15010, new FVector2(155, 37));
            // Starts the target at one level above the current one; OnPageChange later rewrites it
            // to follow the page being viewed.
            mFontVip = new UIFontSprite(_up.GameObj, (LSingleton<MVip>.Instance.mLv + 1).ToString(), EFontSpriteStyle.Common, EFrontSprite.None, 0);
            mFontVip.LocalPosition = new Vector3(192, 37);
            new FUILabel(_up.GameObj, LSingleton<MCsv>.Instance.Str("VIPText4"), 10101815, new FVector2(35, 0), Pivot.TOPLEFT);
            FUISprite minuteSp2 = FUISprite.Create(_up.GameObj, 3023, new FVector2(138, -3));
            minuteSp2.LocalScal = new Vector3(36, 37);
            // Remaining recharge is nextExp minus exp, e.g. 1000 - 300 shows 700.
            mVipNeedRecharge = new FUILabel(_up.GameObj, (LSingleton<MVip>.Instance.mNextExp - LSingleton<MVip>.Instance.mExp).ToString(), 10102315, new FVector2(164, -2.5f), Pivot.TOPLEFT);
            new FUILabel(_up.GameObj, LSingleton<MCsv>.Instance.Str("VIPText5"), 10101815, new FVector2(35, -40), Pivot.TOPLEFT);
            FUISprite minuteSp3 = FUISprite.Create(_up.GameObj, 3023, new FVector2(138, -42));
            minuteSp3.LocalScal = new Vector3(36, 37);
            new FUILabel(_up.GameObj, LSingleton<MVip>.Instance.mTotal.ToString(), 10102315, new FVector2(164, -40), Pivot.TOPLEFT);
        }
        FUIButton _chargeBtn = new FUIButton(_up.GameObj, 3073, LSingleton<MCsv>.Instance.Str("VIPText6"), 11102315);
        _chargeBtn.LocalPosition = new Vector3(-20, -37);
        _chargeBtn.LocalScal = new Vector3(95, 55, 1);
        _chargeBtn.AddEvent(FEventType.OnPress, OnGoRecharge);

        // This button raises PageDir.Left (step back), and the one below raises PageDir.Right. The
        // position of this one is set at the end of OnCreateUI, depending on which page is shown
        // first.
        FUIButton _rightBtn = new FUIButton(mMainPanel.GameObj, 3062, "");
        _rightBtn.LocalScal = new Vector3(30, 36);
        // The colliders are enlarged by 40 in each axis so the small arrow sprites are easier to
        // hit.
        _rightBtn.BoxCollider.size += new Vector3(40, 40);
        _rightBtn.AddEvent(FEventType.OnPress, OnPageChange, PageDir.Left);

        FUIButton _leftBtn = new FUIButton(mMainPanel.GameObj, 3063, "");
        _leftBtn.LocalScal = new Vector3(30, 36);
        _leftBtn.LocalPosition = new Vector3(428, -107);
        _leftBtn.BoxCollider.size += new Vector3(40, 40);
        _leftBtn.AddEvent(FEventType.OnPress, OnPageChange, PageDir.Right);

        //礼包
        FUIButton vipGiftBtn = new FUIButton(mMainPanel.GameObj, 3072, LSingleton<MCsv>.Instance.Str("vipgift"), 11102315);
        vipGiftBtn.SetVector2Pos(329, 196);
        vipGiftBtn.LocalScal = new Vector3(136, 65, 1);
        // The gift and shop buttons use OnClick, unlike the OnPress handlers, so their handlers
        // take no bool check.
        vipGiftBtn.AddEvent(FEventType.OnClick, OnClickVipGift, null);

        //商店
        FUIButton vipShopBtn = new FUIButton(mMainPanel.GameObj, 3072, LSingleton<MCsv>.Instance.Str("Shop_Type4"), 11102315);
        vipShopBtn.SetVector2Pos(330, 128);
        vipShopBtn.LocalScal = new Vector3(136, 65, 1);
        vipShopBtn.AddEvent(FEventType.OnClick, OnClickVipShop, null);

        // The test button appears only when MVip allows trying VIP. It goes on a panel from
        // FUITool placed at depth PanType - 100.
        if (LSingleton<MVip>.Instance.IsCanTestVip)
        {
            m_buttonPanel = FUITool.GetAPanel(FUITool.PanelBase, "Button");
            m_buttonPanel.transform.localPosition = new Vector3(0, 0, (int)PanType - 100);
            FUIButton vipTest = new FUIButton(m_buttonPanel.transform.gameObject, 3072, LSingleton<MCsv>.Instance.Str("VIPTest"), 11102315);
            vipTest.LocalPosition = new Vector3(0, -250, 0);
            vipTest.AddEvent(FEventType.OnPress, OnTestVip);
        }

        // The left panel always shows mCurPage; the branches below decide which page the right
        // panel starts on.
        RefreshVipInfo(mCurPage, true);

        // At page 0 the right panel shows page 1 but mRPage stays 0. For a level-0 player
        // OnPageChange then clamps it to 1, so the first paging press keeps the pair at pages 0
        // and 1.
        if (mCurPage == 0)
        {
            mRPage = mCurPage;
            RefreshVipInfo(1, false);
            _rightBtn.SetVector2Pos(-428, -107);
        }
        else
        {
            // The right panel starts one page ahead unless that reaches mMaxLv, e.g. with mMaxLv
            // 15, mCurPage 3 gives 4 but mCurPage 14 gives 15 >= 15, so it stays 14.
            mRPage = mCurPage + 1;
            if (mRPage >= LSingleton<MVip>.Instance.mMaxLv)
                mRPage = mCurPage;
            RefreshVipInfo(mRPage , false);
            _rightBtn.SetVector2Pos(12, -107);
        }
    }

    /// <summary>
    /// On a true backargs this only plays the button animation. On false it sends the trial request
    /// and closes the window.
    /// </summary>
    private void OnTestVip(object obj, object args, object backargs)
    {
        FUIButton tellBtn = (FUIButton)obj;
        bool ret = (bool)backargs;

        if (ret)
        {
            FUITool.UIAnimation(tellBtn.transform);
        }
        else
        {
            LSingleton<CVip>.Instance.TasteVip();
            DestoryUI();
        }
    }

    public void OnClickVipGift(object obj, object args, object backargs)
    {
        // Closes this window first, then selects activity entry 11 and requests the activity
        // panel.
        DestoryUI();
        UIActivity.Instance.ChooseId = 11;
        CActivity.Instance.ReqActivity(EActivityPanelType.Activity);
    }

    public void OnClickVipShop(object obj, object args, object backargs)
    {
        // Closes this window and then requests the VIP shop list.
        DestoryUI();
        LSingleton<CShop>.Instance.ReqGet(MShop.Type.Vip);
    }

    /// <summary>
    /// PageChange
    /// </summary>
    /// <param name="obj"></param>
    /// <param name="args"></param>
    /// <param name="backargs"></param>
    public void OnPageChange(object obj, object args, object backargs)
    {
        // Acts only when backargs is true, the opposite of OnClose, which acts on false.
        bool ret = (bool)backargs;
        if (!ret)
            return;

        PageDir pd = (PageDir)args;
        switch (pd)
        {
            case PageDir.Left:
                // Steps back one page, flooring at 0 so the uint cannot wrap.
                mRPage = mRPage == 0 ? 0 : mRPage - 1;
                break;
            case PageDir.Right:
                // Stepping right returns early, without refreshing anything, once the next page
                // would reach mMaxLv. It also advances only if mShowReward has an entry for that
                // page; otherwise it falls through and redraws the same page.
                if (mRPage + 1 >= LSingleton<MVip>.Instance.mMaxLv)
                    return;
                if (LSingleton<MVip>.Instance.mShowReward.ContainsKey(mRPage + 1))
                    mRPage++;
                break;
            default:
                break;
        }
        //Res
        if (mRPanel != null && mRPanel.GameObj != null)
        {
            // For a level-0 player both panels move together, showing mRPage-1 on the left and
            // mRPage on the right, with mRPage held at least 1. For other players only the right
            // panel is rebuilt.
            if (LSingleton<MVip>.Instance.mLv == 0)
            {
                if (mRPage <= 1)
                    mRPage = 1;
                RefreshVipInfo(mRPage - 1, true);
                RefreshVipInfo(mRPage, false);
            }
            else
                RefreshVipInfo(mRPage, false);

        }

        // Keeps the header in step with the page being viewed; this runs only when the player is
        // below max level, because the two widgets exist only then.
        if (mFontVip != null && mVipNeedRecharge != null)
        {
            if (LSingleton<MVip>.Instance.mLv == 0)
            {
                // Level-0 case: the target shows mRPage and the need comes from CSV row mRPage-1.
                // E.g. mRPage 2, row 1 exp 500, mExp 120 shows "2" and 380. If the row is missing,
                // the old need text stays.
                if (mRPage <= 1)
                    mRPage = 1;
                //需要充值
                mFontVip.Content = mRPage.ToString();
                ECsvVip vi;
                if (LSingleton<MCsv>.Instance.TryGetValue(mRPage - 1, out vi))
                {
                    mVipNeedRecharge.text = (vi.exp - LSingleton<MVip>.Instance.mExp).ToString();
                }
            }
            else
            {
                // For other levels, a page past the current level shows level mRPage+1, with the
                // need taken from CSV row mRPage. E.g. mLv 3, mRPage 5 shows 6. A page at or below
                // the current level (mRPage 1 with mLv 3) shows level 3 and need "0".
                if (mRPage + 1 > LSingleton<MVip>.Instance.mLv)
                {
                    mFontVip.Content = (mRPage + 1).ToString();
                    ECsvVip vi;
                    if (LSingleton<MCsv>.Instance.TryGetValue(mRPage, out vi))
                    {
                        mVipNeedRecharge.text = (vi.exp - LSingleton<MVip>.Instance.mExp).ToString();
                    }
                }
                else
                {
                    mFontVip.Content = LSingleton<MVip>.Instance.mLv.ToString();
                    mVipNeedRecharge.text = "0";
                }
            }
        }
    }

    /// <summary>
    /// 刷新特权信息
    /// </summary>
    /// <param name="page"></param>
    /// <param name="isLeftPanel"></param>
    void RefreshVipInfo(uint page, bool isLeftPanel = false)
    {
        // Rebuilds one side's privilege page: destroys that side's previous panel immediately,
        // creates a new one (x -220 for left, 220 for right), and stores it back into mLPanel or
        // mRPanel.
        FUIPanel _p = null;
        if (!isLeftPanel)
        {
            if (mRPanel != null && mRPanel.GameObj != null)
                GameObject.DestroyImmediate(mRPanel.GameObj);
            _p = new FUIPanel(mMainPanel.GameObj, "pan", 5004);
            _p.LocalPosition = new Vector3(isLeftPanel ? -220 : 220, -107);
            _p.LocalScal = new Vector3(420, 370);
            mRPanel = _p;
        }
        else
        {            
            if (mLPanel != null && mLPanel.GameObj != null)
                GameObject.DestroyImmediate(mLPanel.GameObj);
            _p = new FUIPanel(mMainPanel.GameObj, "pan", 5004);
            _p.LocalPosition = new Vector3(isLeftPanel ? -220 : 220, -107);
            _p.LocalScal = new Vector3(420, 370);
            mLPanel = _p;
        }

        FUISprite up_line = FUISprite.Create(_p.GameObj, 5006, new FVector2(0, 188));
        up_line.LocalScal = new Vector3(400, 15);

        new FUILabel(_p.GameObj, LSingleton<MCsv>.Instance.Str("VIPText7"), 11101715, new FVector2(-18, 153));
        // The page number is shown as page+1. Its measured width is used to place the following
        // text right after the number, so multi-digit numbers do not overlap it.
        FUILabel vipIndex = new FUILabel(_p.GameObj, (page + 1).ToString(), 11101715, new FVector2(5, 154), Pivot.TOPLEFT);
        Vector3 vipIndexSca = FUITool.GetObjScal(vipIndex.transform.gameObject);
        Vector3 quanxian = vipIndex.LocalPosition + new Vector3(vipIndexSca.x, 0);
        new FUILabel(_p.GameObj, LSingleton<MCsv>.Instance.Str("VIPText8"), 11101715, new FVector2(quanxian.x, 154), Pivot.TOPLEFT);

        // Reads the reward entry for this page; the value itself is not used further in this
        // method.
        MVip.Detail vp = LSingleton<MVip>.Instance.mShowReward[page];

        GameObject _scrollGroup = FUITool.AddEmptyObject(_p.GameObj, "privilege");
        FUIScrollGroup _privilegeGroup = new FUIScrollGroup(_scrollGroup, new Vector2(-200, 117), new Vector4(205, -136, 420, 305), new Vector2(5, 5), FUIScrollGroup.STYLE.VERTICLE, true);

        FVector2 pos = new FVector2(0, 0);
        // Descriptions come from CSV row page+1, fields depict1 to depict15. Empty fields are
        // skipped, and only added lines move the next one down 35 units, so fields 1 and 3 alone
        // sit at y 0 and -35.
        ECsvVipdepict showDic = LSingleton<MCsv>.Instance.Get<ECsvVipdepict>(page + 1);
        for (int i = 1; i <= 15; i++)
        {
            string content = showDic["depict" + i].ToString();

            if (string.IsNullOrEmpty(content)) continue;

            FUILabel _privilege = new FUILabel(_privilegeGroup.GameObj, content, 10102315, pos, Pivot.TOPLEFT);
            pos += new FVector2(0, -35);
            _privilegeGroup.AddObject(_privilege.transform.gameObject);
        }
    }

    /// <summary>
    /// 领取
    /// </summary>
    /// <param name="obj"></param>
    /// <param name="args"></param>
    /// <param name="backargs"></param>
    public void OnFetchReward(object obj, object args, object backargs)
    {
        bool ret = (bool)backargs;
        if (!ret)
            return;
        // Only 0 (recharge request) and 1 (activity entry 11) do anything; any other value is
        // ignored.
        uint desType = (uint)args; // 0:充值协议 1:跳转活动栏
        if (desType == 0)
        {
            LSingleton<CShop>.Instance.ReqGetRecharge();
        }
        else if (desType == 1)
        {
            UIActivity.Instance.ChooseId = 11;
            CActivity.Instance.ReqActivity(EActivityPanelType.Activity);
        }
    }

    /// <summary>
    /// 直接充值
    /// </summary>
    /// <param name="obj"></param>
    /// <param name="args"></param>
    /// <param name="backargs"></param>
    public void OnGoRecharge(object obj, object args, object backargs)
    {
        bool ret = (bool)backargs;
        if (!ret)
            return;
        // Acts on a true backargs by requesting the recharge list; the VIP window stays open.
        LSingleton<CShop>.Instance.ReqGetRecharge();
    }

    /// <summary>
    /// 奖品详细信息
    /// </summary>
    /// <param name="obj"></param>
    /// <param name="args"></param>
    /// <param name="backargs"></param>
    public void OnDetail(object obj, object args, object backargs)
    {
        bool ret = (bool)backargs;
        if (!ret)
            return;

        uint id = (uint)args;

        // The item id must be set before CreateUI so the tips window builds for that item.
        UIHerosoulMarketTips.Instance.mItemid = id;
        UIHerosoulMarketTips.Instance.CreateUI();
    }

    protected override void OnDestoryUI()
    {
        // Only drops the panel references here, except for the test panel, which sits outside this
        // window's hierarchy and is destroyed explicitly.
        mMainPanel = null;
        mRPanel = null;
        mLPanel = null;
        if (m_buttonPanel != null)
        {
            GameObject.Destroy(m_buttonPanel.gameObject);
        }
        m_buttonPanel = null;
    }

    public void OnClose(object obj, object args, object backargs)
    {
        // Acts only when backargs is false, the opposite of the OnPress handlers that require
        // true.
        bool ret = (bool)backargs;
        if (ret)
            return;
        DestoryUI();
    }

    /// <summary>
    /// Value passed as args to OnPageChange; Left steps back a page and Right steps forward.
    /// </summary>
    public enum PageDir
    {
        Left = 0,
        Right = 1,
    }
     

    public enum Privilege
    {
        physical = 1,
        train = 2,
        maxInitPack = 3,
        practise = 4, 
        multiPractise = 5,
        qualifyScore = 6,
        expRate = 7,
        goldRate = 8,
        qualifyFreeCD = 9,
        qualifyBuyCount = 10,
        friendLimited = 11,    //好友上限
    }
}

/// <summary>
/// 体验卡结束
/// </summary>
public class UIVipTasteEnd : UISingleton<UIVipTasteEnd>
{
    private FUIPanel mMainPanel = null;

    protected override void OnCreateUI()
    {
        // Builds a fixed layout from CSV strings: four feature cards, a middle text row, two
        // labelled icons and one action button. A soft-clipped picture area is added on the left.
        mMainPanel = new FUIPanel(WindowParent, "main", 5009);
        mMainPanel.LocalPosition = new Vector3(0, 0);
        mMainPanel.LocalScal = new Vector3(935, 600);
        FUIButton _closeBtn = new FUIButton(mMainPanel.GameObj, 3222, "");
        _closeBtn.LocalPosition = new Vector3(435, 260);
        _closeBtn.AddEvent(FEventType.OnPress, OnClose);


        new FUILabel(mMainPanel.GameObj, LSingleton<MCsv>.Instance.Str("VIPText1"), 12102315, new FVector2(0, 265));

        // Only the x positions of the four header labels differ between the English and other
        // layouts; the strings come from the same CSV keys.
        if (SConfig.IsEN())
        {
            new FUILabel(mMainPanel.GameObj, LSingleton<MCsv>.Instance.Str("VIPTaste1"), 15102315, new FVector2(-389, 198));  //未获得
            new FUILabel(mMainPanel.GameObj, LSingleton<MCsv>.Instance.Str("VIPTaste2"), 12101415, new FVector2(-278, 202));  //橙将体验
            new FUILabel(mMainPanel.GameObj, LSingleton<MCsv>.Instance.Str("VIPTaste3"), 15102315, new FVector2(-144, 198));  //玩家进度
            new FUILabel(mMainPanel.GameObj, LSingleton<MCsv>.Instance.Str("VIPTaste4"), 12101315, new FVector2(-63, 202));  //已达成
        } else
        {
            new FUILabel(mMainPanel.GameObj, LSingleton<MCsv>.Instance.Str("VIPTaste1"), 15102315, new FVector2(-374, 198));  //未获得
            new FUILabel(mMainPanel.GameObj, LSingleton<MCsv>.Instance.Str("VIPTaste2"), 12101415, new FVector2(-300, 202));  //橙将体验
            new FUILabel(mMainPanel.GameObj, LSingleton<MCsv>.Instance.Str("VIPTaste3"), 15102315, new FVector2(-192, 198));  //玩家进度
            new FUILabel(mMainPanel.GameObj, LSingleton<MCsv>.Instance.Str("VIPTaste4"), 12101315, new FVector2(-80, 202));  //已达成
        }
        //bg
        FUIButton heroBg = new FUIButton(mMainPanel.GameObj, 1047, 1405005, LSingleton<MCsv>.Instance.Str("VIPTaste5"));
        // Scales the hero icon to 0.7 of its size. The next two cards are scaled from this
        // already-reduced hero icon, not from their own.
        heroBg.MiddleSprite.LocalScal = new Vector3(heroBg.MiddleSprite.LocalScal.x * 0.7f, heroBg.MiddleSprite.LocalScal.y * 0.7f);
        heroBg.LocalPosition = new Vector3(15, 170);
        new FUILabel(heroBg.GameObj, LSingleton<MCsv>.Instance.Str("VIPTaste6"), 18102315, new FVector2(0, -80)).MaxWidth = 65;
        FUIButton skillBg = new FUIButton(mMainPanel.GameObj, 1047, 1680006, LSingleton<MCsv>.Instance.Str("VIPTaste7"));
        skillBg.MiddleSprite.LocalScal = new Vector3(heroBg.MiddleSprite.LocalScal.x * 0.8f, heroBg.MiddleSprite.LocalScal.y * 0.8f);
        skillBg.LocalPosition = new Vector3(135, 170);
        new FUILabel(skillBg.GameObj, LSingleton<MCsv>.Instance.Str("VIPTaste8"), 18102315, new FVector2(0, -65));
        new FUILabel(skillBg.GameObj, LSingleton<MCsv>.Instance.Str("VIPTaste9"), 18102315, new FVector2(0, -90));
        FUIButton warehouseBg = new FUIButton(mMainPanel.GameObj, 1047, 1704001, LSingleton<MCsv>.Instance.Str("VIPTaste10"));
        warehouseBg.LocalPosition = new Vector3(255, 170);
        new FUILabel(warehouseBg.GameObj, LSingleton<MCsv>.Instance.Str("VIPTaste11"), 18102315, new FVector2(0, -65));
        new FUILabel(warehouseBg.GameObj, LSingleton<MCsv>.Instance.Str("VIPTaste12"), 18102315, new FVector2(0, -90));
        FUIButton talentBg = new FUIButton(mMainPanel.GameObj, 1047, 15003, LSingleton<MCsv>.Instance.Str("VIPTaste13"));
        talentBg.MiddleSprite.LocalScal = new Vector3(heroBg.MiddleSprite.LocalScal.x * 0.8f, heroBg.MiddleSprite.LocalScal.y * 0.8f);
        talentBg.LocalPosition = new Vector3(375, 170);
        new FUILabel(talentBg.GameObj, LSingleton<MCsv>.Instance.Str("VIPTaste14"), 18102315, new FVector2(0, -65));
        new FUILabel(talentBg.GameObj, LSingleton<MCsv>.Instance.Str("VIPTaste15"), 18102315, new FVector2(0, -90));

        //middle
        FUIPanel tasteMiddle = new FUIPanel(mMainPanel.GameObj, "middle", 3059);
        tasteMiddle.LocalScal = new Vector3(500, 55);
        tasteMiddle.LocalPosition = new Vector3(200, 20);
        new FUILabel(tasteMiddle.GameObj, LSingleton<MCsv>.Instance.Str("VIPTaste16"), 10101715, new FVector2(-85, 0));
        new FUILabel(tasteMiddle.GameObj, LSingleton<MCsv>.Instance.Str("VIPTaste17"), 12101415, new FVector2(20, 0));
        new FUILabel(tasteMiddle.GameObj, LSingleton<MCsv>.Instance.Str("VIPTaste18"), 10101715, new FVector2(85, 0));

        FUIButton _cancelBtn = new FUIButton(mMainPanel.GameObj, 1405005, LSingleton<MCsv>.Instance.Str("VIPTaste19"), 10102315);
        _cancelBtn.BackSprite.LocalScal = new Vector3(_cancelBtn.BackSprite.LocalScal.x * 0.9f, _cancelBtn.BackSprite.LocalScal.y * 0.9f);
        // Moves the label below the icon, so these two read as captioned pictures rather than
        // plain buttons.
        _cancelBtn.Label.LocalPosition = new Vector3(0, -61);
        _cancelBtn.LocalPosition = new Vector3(47, -109);

        FUIButton _okBtn = new FUIButton(mMainPanel.GameObj, 1406001, LSingleton<MCsv>.Instance.Str("VIPTaste22"), 10102315);
        _okBtn.BackSprite.LocalScal = new Vector3(_okBtn.BackSprite.LocalScal.x * 0.9f, _okBtn.BackSprite.LocalScal.y * 0.9f);
        _okBtn.Label.LocalPosition = new Vector3(0, -61);
        _okBtn.LocalPosition = new Vector3(200, -109);

        string okBtnSp;
        FEventHandle okBtnEvent = null;
        // A non-zero recharge total gives VIPTaste24 and OnGoVip. With no recharge, a level below
        // 15 gives VIPTaste25 and OnGoVip, and any other level gives VIPTaste26 and just closes.
        if (LSingleton<MVip>.Instance.mTotal != 0)
        {
            okBtnEvent = OnGoVip;
            okBtnSp = LSingleton<MCsv>.Instance.Str("VIPTaste24");
        }
        else
        {
            if (LSingleton<MVip>.Instance.mLv < 15)
            {
                okBtnSp = LSingleton<MCsv>.Instance.Str("VIPTaste25");
                okBtnEvent = OnGoVip;
            }
            else
            {
                okBtnSp = LSingleton<MCsv>.Instance.Str("VIPTaste26");
                okBtnEvent = OnClose;
            }
        }

        //button
        FUIButton _getBtn = new FUIButton(mMainPanel.GameObj, 3074, okBtnSp, 11102315);
        _getBtn.LocalPosition = new Vector3(200, -240);
        // Every branch above assigns a handler, so the button always gets an OnPress event.
        if (okBtnEvent != null)
            _getBtn.AddEvent(FEventType.OnPress, okBtnEvent);
        

        //show pic
        GameObject left = FUITool.AddEmptyObject(mMainPanel.GameObj, "left");
        // The left picture sits in its own soft-clipped panel, so only the clip rectangle shows,
        // with 10 and 30 units of fade at the edges.
        UIPanel clipPanel = left.AddComponent<UIPanel>();
        clipPanel.clipping = UIDrawCall.Clipping.SoftClip;
        clipPanel.clipRange = new Vector4(-250, -30, 375, 470);
        clipPanel.clipSoftness = new Vector2(10, 30);
        uint shopGril = (uint)LSingleton<MCsv>.Instance.Cost(MCsv.Cost_ShopGril);
        // The picture is added only when the MCsv.Cost_ShopGril cost value equals 1.
        if (shopGril == 1)
        {
            FUISprite leftShopGril = FUISprite.Create(clipPanel.transform.gameObject, 3225, new FVector2(-240, -125));
            leftShopGril.LocalScal = new Vector3(416, 646);
        }
    }

    private void OnGoVip(object obj, object args, object backargs)
    {
        var ret = (bool)backargs;
        if (!ret)
            return;

        // Requests VIP info again, the same request Show sends when data is not loaded; this
        // window is not closed here.
        LSingleton<CVip>.Instance.VipInfo(false);
    }

    /// <summary>
    /// Nothing extra to release: mMainPanel is not cleared here, and OnCreateUI replaces it on the
    /// next build.
    /// </summary>
    protected override void OnDestoryUI()
    {
        
    }

    public void OnClose(object obj, object args, object backargs)
    {
        // Like the status window's close, this acts only on a false backargs.
        bool ret = (bool)backargs;
        if (ret)
            return;
        DestoryUI();
    }
    
}
