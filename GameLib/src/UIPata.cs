/*
 * Builds a singleton window with four tab buttons down the left side, a header of summary labels,
 * and one page object per PATA_PAGE, all parented to the window. Each tab passes its PATA_PAGE
 * value to _OnTab, which calls SetPage; SetPage moves the highlight sprite from the old tab to the
 * new one and shows only the chosen page. OnRefresh copies rank, level, pass time and the day's
 * best from the MPata singleton into the header, then refreshes only the current page. Destroying
 * the window resets the page and highlight state, so a later OnCreateUI can select the challenge
 * page again.
 */
using UnityEngine;

using CYDATO;
using FUIPivot = UIWidget.Pivot;

public class UIPata : UISingleton<UIPata>
{
    FUIButton[] mTabs = new FUIButton[4];

    /// <summary>
    /// SIZE stands for "no page selected yet", which lets the first SetPage call get past its
    /// equality guard.
    /// </summary>
    PATA_PAGE mCurPage = PATA_PAGE.SIZE;
    /// <summary>
    /// Indexed by PATA_PAGE; OnCreateUI fills every slot from CHALLENGE to TARGET_REWARD before any
    /// page is shown.
    /// </summary>
    UIPata_base[] mPages = new UIPata_base[(int)PATA_PAGE.SIZE];

    FUILabel mMyRank;
    FUILabel mHightestLayer;
    FUILabel mTime;
    FUILabel mDayHightest;

    /// <summary>
    /// Tab that currently shows the checkbox_2 sprite; SetPage sets it back to checkbox_1 when
    /// another tab is chosen.
    /// </summary>
    FUIButton mBtnLastPage;
    public void SetPage(PATA_PAGE page)
    {
        // Choosing the page already shown does nothing, so the page is not hidden and shown again.
        if (mCurPage == page)
            return;

        mCurPage = page;

        FUIButton btnTab = mTabs[(int)mCurPage];
        if (mBtnLastPage != null)
            mBtnLastPage.BackSprite.IconId = CommonTiledMapping.checkbox_1;
        mBtnLastPage = btnTab;
        btnTab.BackSprite.IconId = CommonTiledMapping.checkbox_2;

        // Only pages that are active are hidden; the chosen page is shown after the loop, whatever
        // its earlier state.
        for (int i = 0; i < (int)PATA_PAGE.SIZE; i++)
        {
            UIPata_base curpage = mPages[i];
            if (i != (int)page)
            {
                if(curpage.IsActive())
                    curpage.Show(false);
            }
        }

        UIPata_base basepage = mPages[(int)mCurPage];
        basepage.Show(true);
    }

    public UIPata_base GetPage(PATA_PAGE page)
    {
        UIPata_base retPage = null;

        retPage = mPages[(int)page];

        return retPage;
    }

    public PATA_PAGE GetCurPage()
    {
        return mCurPage;
    }

    public void Enable(bool isEnable)
    {
        // When the window is not active, the tabs and pages are left unchanged.
        if (!isActive)
            return;

        foreach (FUIButton tab in mTabs)
            tab.Enable = isEnable;

        // Only the current page is enabled or disabled; hidden pages keep whatever state they had.
        mPages[(int)mCurPage].Enable(isEnable);
    }

    protected override void OnCreateUI()
    {
        FUI.SpriteWithId(WindowParent, CommonTiledMapping.sprite_9, FUIPivot.Center, new FVector4(1207, 672, 0, 0));

        FUI.Label(WindowParent, MCsv.Instance.Str("pata_tab0"), 12102315,  FUIPivot.Center, new FVector2(0, 300));

        FUIButton btnClose = FUI.OneSpriteButtonWidthId(WindowParent, CommonTiledMapping.close, new FVector4(0, 0, 571, 296));
        btnClose.AddEvent(FEventType.OnClick, _OnClose);

        if (!SConfig.IsEN())
        {
            FUIButton btnReadme = FUI.OneSpriteButtonWidthId(WindowParent, CommonTiledMapping.button_small_rule, new FVector4(0, 0, -571, 296));
            btnReadme.AddEvent(FEventType.OnClick, _OnReadme);
        }

        // 我的排名
        FUI.Label(WindowParent, MCsv.Instance.Str("rank_main"), 10101815,  FUIPivot.BottomLeft, new FVector2(-317, 246));

        mMyRank = FUI.Label(WindowParent, MCsv.Instance.Str("pata_2"), FontSize.Content_Normal,  FUIPivot.Right, new FVector2(-317, 246));

        // 最高层数
        FUI.Label(WindowParent, MCsv.Instance.Str("highestlayer") + ":", 10101815,  FUIPivot.BottomLeft, new FVector2(-137, 246));

        mHightestLayer = FUI.Label(WindowParent, "0", FontSize.Content_Normal,  FUIPivot.Right, new FVector2(-137, 246));

        // 通关时间
        FUI.Label(WindowParent, MCsv.Instance.Str("passtime") + ":", 10101815,  FUIPivot.BottomLeft, new FVector2(26, 246));

        mTime = FUI.Label(WindowParent, "00" + MCsv.Instance.Str("min") + "00" + MCsv.Instance.Str("sec"), FontSize.Content_Normal,  FUIPivot.Right, new FVector2(26, 246));

        // 昨日最高纪录
        FUI.Label(WindowParent, MCsv.Instance.Str("pata_7") + " :", 10101815,  FUIPivot.Right, new FVector2(162, 246));

        mDayHightest = FUI.Label(WindowParent, CPata.MakeLevelDesc(LSingleton<MPata>.Instance.DayHightest), FontSize.Content_Normal,  FUIPivot.Right, new FVector2(354, 246));

        // 创建tab
        for (int i = 0; i < (int)PATA_PAGE.SIZE; i++)
        {
            // 挑战 < 排行 < 排行奖励 < 目标奖励
            mTabs[i] = new FUIButton(WindowParent, CommonTiledMapping.checkbox_1, MCsv.Instance.Str("pata_tab" + i), FontSize.CButtonBig);
            FUIButton tab = mTabs[i];
            tab.LocalScal = new Vector3(135, 67, 1);
            // Tabs stack downward 77 units apart, so tab 0 sits at y 164 and tab 3 at 164 - 3*77 =
            // -67.
            tab.SetVector2Pos(-505, 164 + i * -77);
            // The page value travels as Arguments, and _OnTab casts it back to PATA_PAGE.
            tab.AddEvent(FEventType.OnClick, _OnTab, ((PATA_PAGE)i));
        }

        mPages[(int)PATA_PAGE.CHALLENGE] = new UIPata_challenge(WindowParent);
        mPages[(int)PATA_PAGE.RANK] = new UIPata_rank(WindowParent);
        mPages[(int)PATA_PAGE.RANK_REWARD] = new UIPata_rankreward(WindowParent);
        mPages[(int)PATA_PAGE.TARGET_REWARD] = new UIPata_targetreward(WindowParent);

        // 默认是挑战界面
        SetPage(PATA_PAGE.CHALLENGE);
    }

    protected override void OnRefresh()
    {
        base.OnRefresh();
        mDayHightest.text = CPata.MakeLevelDesc(LSingleton<MPata>.Instance.DayHightest);
        mHightestLayer.text = LSingleton<MPata>.Instance.CurLevel.ToString();
        mTime.text = CPata.ConvertTimeToString(LSingleton<MPata>.Instance.PassTime);
        // A rank of zero or below shows the pata_2 text instead of a number, which is also the
        // label's starting text.
        if (LSingleton<MPata>.Instance.MyRank <= 0)
            mMyRank.text = MCsv.Instance.Str("pata_2");
        else
            mMyRank.text = LSingleton<MPata>.Instance.MyRank.ToString();

        // Null checks let a refresh that arrives before the pages exist update only the header.
        if (mPages == null)
            return;

        UIPata_base basepage = mPages[(int)mCurPage];
        if (basepage == null)
            return;

        basepage.Refresh();
    }

    void _OnClose(object ReceiveObj, object Arguments, object backArg)
    {
        mIsPlayerClose = true;
        DestoryUI();
    }

    protected override void OnDestoryUI()
    {
        base.OnDestoryUI();
        // Resetting to SIZE means SetPage(CHALLENGE) in a new OnCreateUI is not skipped. Clearing
        // the tab reference stops SetPage from changing the sprite of a button from the destroyed
        // window.
        mCurPage = PATA_PAGE.SIZE;
        mBtnLastPage = null;
    }

    void _OnReadme(object ReceiveObj, object Arguments, object backArg)
    {
        UnityEngine.Debug.Log("!! on click readme");
    }

    void _OnTab(object ReceiveObj, object Arguments, object backArg)
    {
        // Arguments holds the PATA_PAGE that was boxed when the tab's click event was added in
        // OnCreateUI.
        PATA_PAGE page = (PATA_PAGE)Arguments;

        SetPage(page);
    }
}
