/*
 * Runs a four-tab spirit window (reel draws, merging, advancing and a catalogue view) plus a
 * combine-set list, all drawn under one main panel. Show or DoJumpUi store the opening tab and
 * create the window. OnCreateUI builds the tab bar, and a tab switch calls OnPageChange, which
 * destroys every page root and builds the chosen page. mStartPage doubles as the current tab and
 * is read by CreatePackage and ShowMerge, while mHerosoulSelection is the spirit list shared by
 * the merge and advance pages. Requests go out through CHerosoul, and methods such as ReelResult,
 * MergedOK and AdvanceRefresh redraw parts of a page later.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using CYDATO;
using SoulProtocol;

/// <summary>
/// Each page keeps its own root GameObject field (mReelRoot, mReelResultRoot, mMergeRoot,
/// mAdvanceRoot, mViewRoot, mCombineRoot), so a tab switch can drop a whole page and all its
/// children with one DestroyImmediate call.
/// </summary>
public class UIHerosoulEx : UISingleton<UIHerosoulEx>
{
    /// <summary>
    /// advance and lvlup index the two slots of mFx, and end equals the slot count, so it is not a
    /// usable slot itself.
    /// </summary>
    public enum FxType
    {
        advance = 0,
        lvlup = 1,
        end = 2,
    }
    /// <summary>
    /// Font ids indexed by star minus one, so a 1-star spirit uses FONTS[0]. ReelResult and
    /// ChangePage read it this way for spirit names.
    /// </summary>
    public static int[] FONTS { get { return UIHerosoulSelection.FONTS; } }
    /// <summary>
    /// Values equal the tab indices of mLabelPage, in the order of the four tab texts built in
    /// OnCreateUI, so they convert directly to and from the int passed to Chacge and received by
    /// OnPageChange.
    /// </summary>
    public enum Page
    {
        REEL = 0,
        MERGE = 1,
        ADVANCE = 2,
        VIEW = 3
    }
    public enum ReelObj
    {
        CommonCost = 0,
        MindCost = 1
    }
    /// <summary>
    /// Parent of every page root, sized 1280 by 720. It is set in OnCreateUI and nulled on destroy,
    /// and ShowCombine and ReelResult return early while it or its GameObject is missing.
    /// </summary>
    FUIPanel mMainPanel = null;
    UILabelPage mLabelPage = null;
    /// <summary>
    /// Holds the tab to open with before the window is created and the visible tab afterwards,
    /// because OnPageChange overwrites it on every switch.
    /// </summary>
    Page mStartPage = Page.REEL;
    /// <summary>
    /// True from OnCreateUI until OnDestoryUI. ShowReel does nothing while it is false, so reel
    /// redraws requested while the window is closed are dropped.
    /// </summary>
    public bool mOpening = false;

    /// <summary>
    /// Scrollable spirit list on the right side of the merge and advance pages. It is rebuilt
    /// through CreatePackage and cleared when the window is destroyed.
    /// </summary>
    UIHerosoulSelection mHerosoulSelection = new UIHerosoulSelection();

    /// <summary>
    /// Holds at most one effect handle per FxType. SpawnFx replaces a slot, and BeforeDestoryUI
    /// releases both slots.
    /// </summary>
    AssetHandler[] mFx = new AssetHandler[2];

    protected override uint OnActiveTween()
    {
        return 12;
    }

    /// <summary>
    /// arg is unboxed as a Page, so it must box a Page or its underlying int. Any other type throws
    /// on the cast before the window is created.
    /// </summary>
    public override void DoJumpUi(object arg)
    {
        mStartPage = (Page)arg;
        CreateUI();
    }

    /// <summary>
    /// The tab is stored first because CreateUI leads to OnCreateUI, which opens on mStartPage.
    /// backUi and backArg are passed straight to CreateUI.
    /// </summary>
    public void Show(Page page = Page.REEL, FUIManage backUi = null, object backArg = null)
    {
        mStartPage = page;
        CreateUI(backUi, backArg);
    }

    //
    // Create/Destory all about the UI Life Circle
    //
    protected override void OnCreateUI()
    {
        // Set before any page is built, since the tab switch at the end of this method may run
        // ShowReel, which returns early while mOpening is false.
        mOpening = true;
        //gameobject
        mMainPanel = FUI.NoSpritePanel(Center, "base boj", new FVector4(1280, 720, 0, 0));

        CreateUiFrame();

        //label page
        string[] args = new[]{
            LSingleton<MCsv>.Instance.Str("herosoul_text14"),
            LSingleton<MCsv>.Instance.Str("partner_table_4"),
            LSingleton<MCsv>.Instance.Str("partner_table_5"),
            LSingleton<MCsv>.Instance.Str("herosoul_text15")
        };

        // The tab bar reports the chosen tab index to OnPageChange and is also given OnClose. The
        // tab order follows args, which matches the Page values.
        mLabelPage = new UILabelPage();
        mLabelPage.Create(mMainPanel.GameObj, args, OnPageChange, OnClose);

        //UIResource
        new UIRes(this.WindowParent, new[]{UIRes.EN_RES_TYPE.STARSOUL, UIRes.EN_RES_TYPE.DIA}, new Vector2(300, 317));

        // Switching the tab here runs OnPageChange, which builds the starting page.
        mLabelPage.Chacge((int)mStartPage);
    }

    protected override void OnDestoryUI()
    {
        // The next open starts on the reel page unless Show or DoJumpUi says otherwise.
        mStartPage = Page.REEL;
        mOpening = false;
        mMainPanel = null;
        mLabelPage = null;
        // mReelButtons is emptied so a later reel request cannot try to disable buttons that
        // belonged to this closed window.
        mReelButtons.Clear();
        mHerosoulAddExp.Clear();
        mCheckBtnOne = null;
        mCheckBtnTwo = null;
        mCheckBtnThree = null;
        // mCombineDegree goes back to 0. ShowCombine sets it to -1 before its first ChangeCombine
        // anyway, so the combine list still draws on the next open.
        mCombineDegree = 0;
        mCombineText = null;
        mCombineGroup = null;
        mViewPanel = null;

        // Other systems are told this UI closed.
        LSingleton<CTrigger>.Instance.Trigger(ETriggerType.CloseUi, 6, null);

        // The shared spirit list is cleared last, after the close trigger has fired.
        mHerosoulSelection.Clear();
    }

    void OnPageChange(int index)
    {
        // Every page root is checked, not only the previous tab's, because ReelResult can leave
        // mReelResultRoot in place of mReelRoot and the combine list has a root of its own. Child
        // objects such as mAdvanceLeft and mViewObj are destroyed with their parents, and Unity's
        // null comparison then reports them as null.
        if (mReelRoot != null)
        {
            GameObject.DestroyImmediate(mReelRoot);
            mReelRoot = null;
        }
        if (mReelResultRoot != null)
        {
            GameObject.DestroyImmediate(mReelResultRoot);
            mReelResultRoot = null;
        }
        if (mViewRoot != null)
        {
            GameObject.DestroyImmediate(mViewRoot);
            mViewRoot = null;
        }
        if (mCombineRoot != null)
        {
            GameObject.DestroyImmediate(mCombineRoot);
            mCombineRoot = null;
        }
        if (mMergeRoot != null)
        {
            GameObject.DestroyImmediate(mMergeRoot);
            mMergeRoot = null;
        }
        if (mAdvanceRoot != null)
        {
            GameObject.DestroyImmediate(mAdvanceRoot);
            mAdvanceRoot = null;
        }

        // mStartPage is updated before building, because ShowMerge and CreatePackage read it.
        mStartPage = (Page)index;
        // An index outside 0 to 3 only tears down the old page and builds nothing, while
        // mStartPage still takes the cast value.
        switch ((Page)index)
        {
            case Page.REEL:
                {
                    ShowReel();
                    break;
                }
            case Page.MERGE:
                {
                    ShowMerge();
                    break;
                }
            case Page.ADVANCE:
                {
                    ShowAdvance();
                    break;
                }
            case Page.VIEW:
                {
                    ShowView();
                    break;
                }
        }
    }

    /// <summary>
    /// backargs must be a boxed bool, or the cast throws before any animation or close happens.
    /// </summary>
    public void OnClose(object obj, object args, object backargs)
    {
        // Press-down only plays the button animation, and closing happens on release.
        if ((bool)backargs)
        {
            FUIButton tempButton = (FUIButton)obj;
            FUITool.UIAnimation(tempButton.transform, 7);
            return;
        }
        // This marks the close as player initiated before teardown.
        mIsPlayerClose = true;
        DestoryUI();
    }

    /// <summary>
    /// Acts on release only. args is an attribute row id, which callers build as template id * 100
    /// + 1, so template 1003 opens the tips for row 100301.
    /// </summary>
    public void OnSoulTips(object obj, object args, object backargs)
    {
        if ((bool)backargs) return;
        int templateID = (int)args;
        TipsSingleton<UIHerosoulTips>.Instance.Show(templateID);
    }

    protected override void BeforeDestoryUI()
    {
        //never move this code to OnDestoryUI,the function depend on the ui is not destroy
        foreach (EActor actor in mActors)
            AssetManager<ActorManager>.Instance.ReqDespawn(actor);

        // The list is emptied once its actors are despawned, so ChangePage cannot despawn the same
        // actors a second time.
        mActors.Clear();

        // Both effect slots are despawned immediately.
        AssetManager<FxManager>.Instance.ReqDespawnArray(mFx, 0f);
    }

    #region 英灵选择(包含提升包含分解)
    /// <summary>
    /// Forwards UIHerosoulSelection.mHerosoulFonts unchanged.
    /// </summary>
    public static int[] mHerosoulFonts { get{ return UIHerosoulSelection.mHerosoulFonts; } }

    /// <summary>
    /// Builds the spirit list under root at x 293, opposite the left panels at x -293 used by the
    /// merge and advance pages. handle receives the clicked Soul as args, canshow is MergeFilter on
    /// the merge page and null on the advance page, and restoreScroll is passed through unchanged.
    /// </summary>
    public void CreatePackage(GameObject root, bool restoreScroll, FEventHandle handle, UIHerosoulSelection.ShowButtonFilter canshow)
    {
        var param = new UIHerosoulSelection.CreateParam();
        param.ButtonHandler = handle;
        param.ShowButtonFilter = canshow;
        param.RootObject = root;
        // Multi selection is used only on the merge page.
        param.MultiSelection = mStartPage == Page.MERGE;
        // When the list's star filter changes, OnChangePOP is called, which clears the merge
        // selection and the quick-select marks.
        param.OnChangeStarFilter = OnChangePOP;
        param.Parent = this;
        param.RestoreScroll = restoreScroll;
        param.PanelPos = new Vector3(293, -36);
        mHerosoulSelection.Create(param);
    }

    /// <summary>
    /// Jumps to the reel tab, and Chacge then runs OnPageChange, which tears down this page.
    /// backargs is not checked, so it runs on every event it is bound to.
    /// </summary>
    public void OnGoUIHerosoul(object obj, object args, object backargs)
    {
        mLabelPage.Chacge((int)Page.REEL);
    }
    #endregion


    #region 特效相关

    /// <summary>
    /// 播放UI特效
    /// </summary>
    /// <param name="pos">显示位置(中心位置为(0,0,1)）</param>
    /// <param name="id">特效ID</param>
    /// <param name="fxtype">特效下标，0进化，1升级</param>
    public void SpawnFx(Vector3 pos, uint id, FxType fxtype)
    {
        // Each effect type keeps one slot, so a new spawn replaces the old one.
        if (mFx[(int)fxtype] != null)
        {
            // The old effect is despawned with no delay before the new handle is stored, so the
            // slot never holds two effects.
            AssetManager<FxManager>.Instance.ReqDespawn(mFx[(int)fxtype], 0.0f);
            mFx[(int)fxtype] = null;
        }

        // Effects are spawned at z -10 under the main panel.
        mFx[(int)fxtype] = AssetManager<FxManager>.Instance.ReqEasySpawn(id,
            new Vector3(pos.x, pos.y, -10),
            Vector3.zero,
                mMainPanel.transform);

    }
    #endregion
    #region 之前的
    //
    // Control about the UI show
    //

    public Page GetCurPage()
    {
        // Despite the field name, once the window is open OnPageChange keeps this value equal to
        // the visible tab.
        return mStartPage;
    }

    #region advance

    /// <summary>
    /// Root of the advance page, a child of the main panel, destroyed by OnPageChange on any tab
    /// switch.
    /// </summary>
    public GameObject mAdvanceRoot = null;
    /// <summary>
    /// Left-side container under mAdvanceRoot, replaced by every AdvanceSelect call.
    /// </summary>
    public GameObject mAdvanceLeft = null;

    public void ShowAdvance()
    {
        if (mAdvanceRoot != null)
            GameObject.DestroyImmediate(mAdvanceRoot);
        mAdvanceRoot = FUITool.AddEmptyObject(mMainPanel.GameObj, "advance");

        // No filter is given, and because mStartPage is ADVANCE here the list uses single
        // selection. Clicks go to OnAdvanceSelect with the clicked spirit.
        CreatePackage(mAdvanceRoot, false, OnAdvanceSelect, null);

        if (mAdvanceLeft != null)
            GameObject.DestroyImmediate(mAdvanceLeft);
        mAdvanceLeft = FUITool.AddEmptyObject(mAdvanceRoot, "left");

        // Empty left frame shown until a spirit is chosen. AdvanceSelect destroys mAdvanceLeft,
        // and this panel with it, before drawing the real content.
        FUIPanel tempPanel = new FUIPanel(mAdvanceLeft, "advance", 5004);
        tempPanel.LocalScal = new Vector3(560, 540);
        tempPanel.LocalPosition = new Vector3(-293, -36);

        // A FirstSoulPos of 0 is treated as nothing to preselect, so the empty frame stays.
        if (mHerosoulSelection.FirstSoulPos != 0)
            AdvanceSelect(mHerosoulSelection.FirstSoulPos);
    }

    /// <summary>
    /// args is the Soul handed over by the spirit list, and only its package position is used.
    /// </summary>
    public void OnAdvanceSelect(object obj, object args, object backargs)
    {
        Soul soul = (Soul)args;
        AdvanceSelect(soul.pos);
    }

    //进化显示选择
    public void AdvanceSelect(int index)
    {
        // The left side is rebuilt from scratch, so a new selection replaces the previous panel
        // instead of stacking on it.
        if (mAdvanceLeft != null)
            GameObject.DestroyImmediate(mAdvanceLeft);
        mAdvanceLeft = FUITool.AddEmptyObject(mAdvanceRoot, "left");

        Soul tempSoul;
        // A position missing from the package leaves an empty left container and logs the position
        // instead of drawing anything.
        if (!LSingleton<MHerosoul>.Instance.mSoulPackage.TryGetValue(index, out tempSoul))
        {
            //Error
            LUtil.LogError("AdvanceSelect Null:" + index, false);
            return;
        }

        // Current stage row, keyed by tempSoul.id. The next stage is the row right after it.
        ECsvRoleAttr tempRoleAttr = LSingleton<MCsv>.Instance.Get<ECsvRoleAttr>((uint)tempSoul.id);
        // The next stage is looked up as id + 1. A null row means there is no further stage, so
        // only the current column is drawn and no materials or button appear.
        ECsvRoleAttr tempRoleAttrAfter = LSingleton<MCsv>.Instance.Get<ECsvRoleAttr>((uint)(tempSoul.id + 1));



        FUIPanel attrPanel = new FUIPanel(mAdvanceLeft, "advance", 5004);
        attrPanel.LocalScal = new Vector3(560, 540);
        attrPanel.LocalPosition = new Vector3(-293, -36);

        new FUILabel(attrPanel.GameObj, LSingleton<MCsv>.Instance.Str("PartnerAdvance1"), 11101715,
                     new FVector2(-170, 216), UIWidget.Pivot.TopLeft);
        // Both headers use the same format string with stage and stage + 1, so a spirit at stage 2
        // shows 2 on the left and 3 on the right, even when no next stage exists.
        new FUILabel(attrPanel.GameObj, string.Format(LSingleton<MCsv>.Instance.Str("PartnerAdvance3"), tempSoul.GetStage()), 11102315,
                     new FVector2(-120, 216), UIWidget.Pivot.Center);
        new FUILabel(attrPanel.GameObj, LSingleton<MCsv>.Instance.Str("PartnerAdvance2"), 11101715,
                     new FVector2(125, 216), UIWidget.Pivot.TopLeft);
        new FUILabel(attrPanel.GameObj, string.Format(LSingleton<MCsv>.Instance.Str("PartnerAdvance3"), tempSoul.GetStage() + 1), 11102315,
                     new FVector2(174, 216), UIWidget.Pivot.Center);

        // Cursor for the attribute rows: pos[0] is x and pos[1] is y, starting at (-160, 160) for
        // the current column.
        float[] pos = new float[] { -160, 160 };

        // Row 0 is the level limit. Rows 1 to 5 are looked up by the name of SCommon.AttrEx cast
        // from the row index, so those enum names must match the table column names.
        string[] tempText = new string[6]{
            LSingleton<MCsv>.Instance.Str("PartnerAdvance4"),
            LSingleton<MCsv>.Instance.Str("PartnerAdvance5"),
            LSingleton<MCsv>.Instance.Str("PartnerAdvance6"),
            LSingleton<MCsv>.Instance.Str("PartnerAdvance7"),
            LSingleton<MCsv>.Instance.Str("PartnerAdvance8"),
            LSingleton<MCsv>.Instance.Str("PartnerAdvance9"),
        };

        // One column when there is no next stage, two otherwise.
        int num = tempRoleAttrAfter != null ? 2 : 1;

        for (int j = 0; j < num; ++j)
        {
            // Six rows spaced 35 apart run from y 160 down to y -15 before the cursor resets for
            // the next column.
            for (int i = 0; i < tempText.Length; ++i)
            {
                new FUILabel(attrPanel.GameObj, tempText[i], 10101815,
                             new FVector2(pos[0], pos[1]), UIWidget.Pivot.Right);

                int val = 0;

                int color = 0;

                // j 0 is the current column, drawn from tempRoleAttr at the spirit's level. j 1 is
                // the next stage, drawn from tempRoleAttrAfter at level + 1.
                if (j == 0)
                {
                    color = 10102315;
                    if (i == 0)
                        val = tempRoleAttr.Lvl_limit;
                    else
                    {
                        var attr0 = tempRoleAttr[((SCommon.AttrEx)i).ToString()].ToFloat();
                        var step = tempRoleAttr[((SCommon.AttrEx)i).ToString() + "_step"].ToFloat();
                        // The shown value is base + step * level. The "after" column below uses
                        // level + 1.
                        val = (int)(attr0 + step * tempSoul.level);
                    }
                }
                else
                {
                    color = 10101015;
                    if (i == 0)
                        val = tempRoleAttrAfter.Lvl_limit;
                    else
                    {
                        var attr1 = tempRoleAttrAfter[((SCommon.AttrEx)i).ToString()].ToFloat();
                        var step = tempRoleAttrAfter[((SCommon.AttrEx)i).ToString() + "_step"].ToFloat();
                        // With a next-stage base of 200, a step of 15 and a spirit at level 4,
                        // this shows (int)(200 + 15 * 5) = 275. Any fraction is dropped by the
                        // cast.
                        val = (int)(attr1 + step * (tempSoul.level + 1));
                    }
                }


                new FUILabel(attrPanel.GameObj, val.ToString(), color,
                             new FVector2(pos[0] + 15, pos[1]), UIWidget.Pivot.Center);

                pos[1] -= 35;
            }

            // The second column starts at x 135 back at the top row.
            pos[0] = 135;
            pos[1] = 160;
        }

        // Drawn between the two columns, at x -10, and only when the second column exists.
        if (tempRoleAttrAfter != null)
            FUISprite.Create(attrPanel.GameObj, 9089, new FVector2(-10, 98), UIWidget.Pivot.TopLeft);
        //line
        var line = FUISprite.Create(attrPanel.GameObj, 5008, new FVector2(0, -50), UIWidget.Pivot.TopLeft);
        // Thin divider 500 wide at y -50, separating the attributes from the material area below
        // it.
        line.LocalScal = new Vector3(500, 4);


        if (tempRoleAttrAfter != null)
        {
            new FUILabel(attrPanel.GameObj, LSingleton<MCsv>.Instance.Str("PartnerAdvance10"), 10101815,
                         new FVector2(-117, -90), UIWidget.Pivot.Right);
            // The material row id is built from star and stage. For star 3 at stage 2 it is 60000
            // + 300 + 2 = 60302.
            int mapid = 60000 + tempSoul.star * 100 + tempSoul.GetStage();

            // Every star and stage that has a next stage needs a row here, since its m_count and
            // columns are read directly.
            ECsvMakingUse tempMakingUse = LSingleton<MCsv>.Instance.Get<ECsvMakingUse>((uint)mapid);

            var currentpos = new Vector3(-80, -90);
            // m_count says how many numbered pairs m1/m_value1, m2/m_value2 and so on are filled.
            // Each pair is an item id and the amount the advance needs.
            for (int i = 0; i < tempMakingUse.m_count; ++i)
            {
                int materialID = tempMakingUse["m" + (i + 1).ToString()].ToInt();

                int materialnum = tempMakingUse["m_value" + (i + 1).ToString()].ToInt();

                ECsvItem tempItem = LSingleton<MCsv>.Instance.Get<ECsvItem>((uint)materialID);

                // Owned count of the item, shown against the required amount as (owned/required).
                int have = LSingleton<CPackage>.Instance.GetItemNum(materialID);

                // One font colour when enough is owned and another when short. The gold label
                // below uses the same pair.
                int color = have >= materialnum ? 10111010 : 10111310;

                var materialpanel = new FUIPanel(attrPanel.GameObj,
                                                                "materialPanel" + i,
                                                                tempItem.icon);

                materialpanel.LocalPosition = currentpos;
                materialpanel.LocalScal = new Vector3(55, 55);

                var collider = materialpanel.AddCollider();
                collider.size = new Vector3(80, 68, 0);
                // Pressing a material opens item tracking for its id, and this window and the
                // current page are passed along with it.
                materialpanel.AddEvent(FEventType.OnPress, LSingleton<CTrackItem>.Instance.OnTrackIitemPress,
                    new CTrackItem.TrackArg((uint)materialID, this, mStartPage));

                new FUILabel(materialpanel.GameObj, "(" + have.ToString() + "/" + materialnum.ToString() + ")",
                                            color, new FVector2(40, 0), UIWidget.Pivot.Center);
                // Materials are laid out two per row. After the 2nd item, cur is 1 and the next
                // row starts at y = -90 - 54 = -144.
                if ((i + 1) % 2 == 0)
                {
                    int cur = (i + 1) / 2;

                    currentpos = new Vector3(-80, -90 - cur * 54);
                }
                else
                {
                    // The first item of a row sits at x -80 and the second at x 100. After the
                    // second, the row branch above moves down 54.
                    currentpos += new Vector3(180, 0);
                }
            }

            // Gold needed for the advance, compared with the player's current gold for the label
            // colour.
            int needmoney = tempMakingUse.res_value;

            int color1 = LSingleton<MRole>.Instance.eEconomy.gold >= needmoney ? 10111010 : 10111310;

            // The gold icon takes whichever slot follows the last material.
            var icon = new FUIPanel(attrPanel.GameObj, "gold", 3022);
            icon.LocalPosition = currentpos;
            icon.LocalScal = new Vector3(40, 42);

            new FUILabel(icon.GameObj, "(" + LSingleton<MRole>.Instance.eEconomy.gold.ToString() + "/" + needmoney.ToString() + ")",
                         color1, new FVector2(40, 0), UIWidget.Pivot.Center);

            FUIButton btn = new FUIButton(attrPanel.GameObj, 3072,
                                          LSingleton<MCsv>.Instance.Str("SoulAdvance"), 11102315);
            btn.LocalPosition = new Vector3(0, -210);

            // The spirit's package position is passed, and OnAdvance acts only when backargs is
            // true.
            btn.AddEvent(FEventType.OnPress, OnAdvance, tempSoul.pos);
        }
    }

    /// <summary>
    /// args is the package position bound in AdvanceSelect. Unlike the reel and merge handlers,
    /// this one sends its request on the true value.
    /// </summary>
    public void OnAdvance(object obj, object args, object backargs)
    {
        if (!(bool)backargs) return;
        LSingleton<CHerosoul>.Instance.SoulAdvance((int)args);
    }

    /// <summary>
    /// Redraws only the left panel for pos. The spirit list on the right is not rebuilt.
    /// </summary>
    public void AdvanceRefresh(int pos)
    {
        AdvanceSelect(pos);
    }
    #endregion


    #region combine
    //合成
    public void ShowCombine()
    {
        // Returns while the window is not built, so nothing is drawn into a destroyed panel.
        if (mMainPanel == null || mMainPanel.GameObj == null)
            return;

        if (mCombineRoot != null)
            GameObject.DestroyImmediate(mCombineRoot);

        // Called on each build, before the list is drawn from GetCombine or GetDoneCombine.
        LSingleton<CHerosoul>.Instance.SoulCombine();

        mCombineRoot = FUITool.AddEmptyObject(mMainPanel.GameObj, "reel");

        // The frame, the header strip and the footer strip use the same sizes and positions as
        // ShowReel, ReelResult and ShowView.
        FUIPanel commonPanel = new FUIPanel(mCombineRoot, "common", 5003);
        commonPanel.LocalScal = new Vector3(1200, 602, 0);
        commonPanel.LocalPosition = new Vector3(0, -43, 0);

        FUISprite backsprite = FUISprite.Create(commonPanel.GetAnchor(UIWidget.Pivot.TopRight), 5005, null, UIWidget.Pivot.TopLeft);
        backsprite.LocalScal = new Vector3(commonPanel.LocalScal.x - 20, 46);
        backsprite.LocalPosition = new Vector3(0, -22, 0);

        FUISprite backsprite1 = FUISprite.Create(commonPanel.GetAnchor(UIWidget.Pivot.Bottom), 5007, null);
        backsprite1.LocalScal = new Vector3(commonPanel.LocalScal.x - 20, 37);
        backsprite1.LocalPosition = new Vector3(0, 15);

        //总根
        FUIPanel combinePanel = new FUIPanel(commonPanel.GameObj, "combineinner", 5004);
        combinePanel.LocalPosition = new Vector3(0, 8);
        combinePanel.LocalScal = new Vector3(1150, 540);

        // Dropdown button that picks the difficulty tab. Its label shows the chosen tab name in
        // that tab's colour.
        FUIButton tempButton = new FUIButton(combinePanel.GameObj, 9083, 3065, "");
        tempButton.MiddleSprite.LocalPosition = new Vector3(75, 0);
        tempButton.LocalPosition = new Vector3(355, 232);

        new FUILabel(tempButton.GameObj, LSingleton<MCsv>.Instance.Str("herosoul_record10") + ":", 11101715,
                     new FVector2(-165, 0), UIWidget.Pivot.TopLeft);

        mCombineText = new FUILabel(tempButton.GameObj, mCombineTexts[0], mCombineFonts[0],
               new FVector2(-40, 0), UIWidget.Pivot.TopLeft);

        // The list opens downward, and each item calls OnChangeCombine.
        FUIPop tempPop = new FUIPop(tempButton, 3057, 3058, -1, 185, OnChangeCombine, Direction.Down);
        tempPop.LocalPosition = new Vector3(-5, -34, -300);

        for (int i = 0; i < mCombineTexts.Length; ++i)
        {
            // Each item's name is its index as text, which OnChangeCombine converts back to an
            // int.
            tempPop.AddButton(i.ToString(), 3058, new FVector2(175, 60), -1,
                              mCombineTexts[i], mCombineFonts[i]);
        }

        // Scroll area for the set panels. ChangeCombine clears it and refills it on every tab
        // change.
        mCombineGroup = new FUIScrollGroup(combinePanel.GetAnchor(UIWidget.Pivot.TopLeft),
                                           new Vector2(-285.0001f, 475),
                                           new Vector4(267.28f, -500, 1117.56f, 440),
                                           new Vector2(5, 5), FUIScrollGroup.STYLE.VERTICLE, true);

        // -1 makes sure ChangeCombine(0) is not skipped by the same-index check.
        mCombineDegree = -1;
        ChangeCombine(0);
    }

    public void OnChangeCombine(string index, FUIButton selectButton)
    {
        // The index comes from the button name, set to "0" through "4" in ShowCombine. The string
        // argument is not read.
        int intindex = Convert.ToInt32(selectButton.Name);

        ChangeCombine(intindex);
    }

    public void ChangeCombine(int index)
    {
        // Reselecting the current tab keeps the list as it is.
        if (index == mCombineDegree)
            return;

        // The bracketed hex prefix colours the text and [-] closes the colour.
        mCombineText.text = mCombineFontsColor[index] + mCombineTexts[index] + "[-]";

        mCombineDegree = index;

        mCombineGroup.Clear();

        // Panels go down from y -385 in steps of 167, so the third panel sits at -385 - 2 * 167 =
        // -719.
        float posy = -385;

        Dictionary<int, List<int>> doneCombine = null;

        // Index 4 is the completed tab; otherwise difficulty is tab index + 1.
        if (index == 4)
            doneCombine = LSingleton<CHerosoul>.Instance.GetDoneCombine();
        else
            doneCombine = LSingleton<CHerosoul>.Instance.GetCombine(mCombineDegree + 1);

        // Keys are set ids, and each value lists the template ids of that set which
        // DrawCombinePanel treats as owned.
        foreach (var key in doneCombine.Keys)
        {
            ECsvSoulGroup tempSoulGroup = LSingleton<MCsv>.Instance.Get<ECsvSoulGroup>((uint)key);

            var tempPanel = new FUIPanel(mCombineGroup.GameObj, "combinePanel", 5004);

            DrawCombinePanel(key, doneCombine[key], tempPanel,
                             new Vector3(280, posy), new Vector3(1010, 125));

            mCombineGroup.AddObject(tempPanel.GameObj);

            posy -= 167;
        }
    }

    /// <summary>
    /// Combine page root. OnPageChange destroys it, and ShowCombine replaces it.
    /// </summary>
    private GameObject mCombineRoot = null;

    /// <summary>
    /// Tab shown in the combine list: 0 to 3 are difficulties 1 to 4 and 4 is the completed tab. -1
    /// forces the next ChangeCombine to draw.
    /// </summary>
    private int mCombineDegree = 0;
    private FUILabel mCombineText = null;
    FUIScrollGroup mCombineGroup = null;

    /// <summary>
    /// Five entries indexed by tab. The first four also serve as difficulty names at difficulty -
    /// 1. The strings are read from the table when this object is constructed.
    /// </summary>
    string[] mCombineTexts = new string[]{
          LSingleton<MCsv>.Instance.Str("common"),
          LSingleton<MCsv>.Instance.Str("middle"),
          LSingleton<MCsv>.Instance.Str("advance"),
          LSingleton<MCsv>.Instance.Str("rare"),
          LSingleton<MCsv>.Instance.Str("herosoul_record9")
    };
    /// <summary>
    /// Font ids, one per tab, in the same order as mCombineTexts.
    /// </summary>
    int[] mCombineFonts = new int[]{
        11101015,
        11101115,
        11101215,
        11101315,
        11102315,
    };

    /// <summary>
    /// Colour tags, one per tab in the same order, that ChangeCombine puts before the dropdown
    /// label.
    /// </summary>
    string[] mCombineFontsColor = new string[]{
        "[52fe9c]",
        "[49f4fe]",
        "[e368ff]",
        "[fe1e1c]",
        "[ffffff]",
    };

    /// <summary>
    /// Draws one set row: each member icon, a completion mark when all members are owned, the set
    /// name, its rune skill and up to three attribute bonuses. id is the set row id, and ids holds
    /// the owned members.
    /// </summary>
    public void DrawCombinePanel(int id, IList<int> ids, FUIPanel panel, Vector3 pos, Vector3 scal)
    {
        // Indexed by difficulty - 1, so the set's difficulty must be between 1 and 4.
        int[] starFont = new int[]{
            10101115,
            10101115,
            10101215,
            10101315,
        };
        panel.LocalScal = scal; panel.LocalPosition = pos;

        string name = "";
        //量表
        ECsvSoulGroup tempSoulGroup = LSingleton<MCsv>.Instance.Get<ECsvSoulGroup>((uint)id) as ECsvSoulGroup;

        name = tempSoulGroup.Name;

        int degree = tempSoulGroup.difficulty;

        // Difficulty runs from 1 to 4 and indexes these arrays minus one.
        string groupnameandsoul = name + "(" + mCombineTexts[degree - 1] + ")";

        LUtil.UseVariable(groupnameandsoul);

        // Text shown when the set has no rune, that is when Rune is 0.
        string skillname = "无";
        if (tempSoulGroup.Rune != 0)
        {
            skillname = LSingleton<MCsv>.Instance.Get<ECsvSkill>((uint)tempSoulGroup.Rune).title;
        }

        // JSON array of member template ids, drawn in this order.
        LitJson.JsonData soulIDs = tempSoulGroup.Group;

        // Icons start at x -430 and step 110 to the right, so the fifth icon sits at x -430 + 4 *
        // 110 = 10.
        float currentpos = -430;

        for (int i = 0; i < soulIDs.Count; ++i)
        {
            int templateID = soulIDs[i].ToInt32();
            bool have = false;

            // Linear search of the owned list for this member.
            foreach (var towerid in ids)
                if (templateID == towerid)
                    have = true;

            // Template ids are also actor row ids here, and the icon comes from that row.
            int icoid = LSingleton<MCsv>.Instance.Get<ECsvActor>((uint)templateID).ico;

            FUISprite tempsoul = null;
            if (have)
            {
                tempsoul = FUISprite.Create(panel.GameObj, icoid, new FVector2(currentpos, 0), UIWidget.Pivot.TopLeft);
            }
            else
            {
                tempsoul = FUISprite.Create(panel.GameObj, icoid, new FVector2(currentpos, 0), UIWidget.Pivot.TopLeft);
                tempsoul.Color = new Color(0, 1, 1);
            }
            // A collider is added so the icon receives the press that opens the tips.
            tempsoul.AddCollider();
            // Tips take the first-level attribute id, templateID * 100 + 1.
            tempsoul.AddEvent(FEventType.OnPress, OnSoulTips, templateID * 100 + 1);
            currentpos += 110;
        }

        // The set counts as complete when the owned count equals the set size.
        if (soulIDs.Count == ids.Count)
        {
            //完成证明
            FUISprite hookimage = FUISprite.Create(panel.GetAnchor(UIWidget.Pivot.Center), 9079, UIWidget.Pivot.Center);
        }

        // Set name in the font chosen for its difficulty.
        new FUILabel(panel.GameObj, name + ":", starFont[degree - 1],
                     new FVector2(-500, 90), UIWidget.Pivot.Center);

        new FUILabel(panel.GameObj, LSingleton<MCsv>.Instance.Str("herosoul_record11") + ":", 10101715, new FVector2(180, 35),
                     UIWidget.Pivot.Center);

        // Rune skill row, laid out left to right at (340, 0).
        FUILeftRowLayout skillLayout = new FUILeftRowLayout(panel.GameObj, "skillLayout", Vector3.zero, Vector2.zero);

        skillLayout.Add<FUILabel>(new FUILabel(panel.GameObj, LSingleton<MCsv>.Instance.Str("skill_wushuang_rune") + ":",
                                               10101815));
        skillLayout.Add<FUILabel>(new FUILabel(panel.GameObj, skillname, 10102315));

        skillLayout.Pivot = UIWidget.Pivot.TopLeft;

        skillLayout.LocalPosition = new Vector3(340, 0);

        // Bonus row with 10-unit spacing, placed under the skill row at (340, -30).
        FUILeftRowLayout attrLayout = new FUILeftRowLayout(panel.GameObj, "attrLayout", Vector3.zero, new Vector2(10, 10));

        for (int i = 1; i <= 3; ++i)
        {
            // Columns b_type1 to b_type3 hold an SCommon.Attr value and b_value1 to b_value3 the
            // amount.
            int type = tempSoulGroup["b_type" + i.ToString()].ToInt();
            int valueadd = tempSoulGroup["b_value" + i.ToString()].ToInt();

            // Bonus slots with a zero type or zero value are not shown.
            if (type != 0 && valueadd != 0)
            {
                // The label text is looked up by the enum name of the attribute.
                attrLayout.Add<FUILabel>(new FUILabel(panel.GameObj,
                                                      LSingleton<MCsv>.Instance.Str(((SCommon.Attr)type).ToString()),
                                                      10101815));

                attrLayout.Add<FUILabel>(new FUILabel(panel.GameObj, valueadd.ToString(), 10102315));
            }
        }

        attrLayout.Pivot = UIWidget.Pivot.TopLeft;
        attrLayout.LocalPosition = new Vector3(340, -30);
    }
    #endregion

    #region 一键图鉴合成
    /// <summary>
    /// Merge page root. It is non-null only while the merge page is built, which several merge
    /// handlers test before acting.
    /// </summary>
    GameObject mMergeRoot = null;

    /// <summary>
    /// Quick-select toggles for blue, purple and all. An active TopSprite marks the chosen one.
    /// </summary>
    FUIButton mCheckBtnOne = null;
    FUIButton mCheckBtnTwo = null;
    FUIButton mCheckBtnThree = null;

    /// <summary>
    /// Left merge panel: the main spirit slot, the experience preview and the merge button.
    /// </summary>
    UIHerosoulAddExp mHerosoulAddExp = new UIHerosoulAddExp();

    /// <summary>
    /// Null means no main spirit is chosen. The next spirit clicked in the list then becomes the
    /// main one.
    /// </summary>
    public Soul MainSoul { get{ return mHerosoulAddExp.MainSoul;} }
    
    /// <summary>
    /// Sums the merge experience of the selected spirits and hands the total to the preview. Any
    /// exception inside is logged, and the preview keeps its last value.
    /// </summary>
    void calculateLeftUIAddExp(IEnumerable<int> soulSelection)
    {
        try
        {
            int cnt = 0;
            int totalexp = 0;
            if (soulSelection != null)
            {
                // Both table dictionaries are fetched once before the loop instead of once per
                // spirit.
                Dictionary<uint, ECsvBase> expMap = LSingleton<MCsv>.Instance.GetDict<ECsvExpLvl>();
                Dictionary<uint, ECsvBase> soulMap = LSingleton<MCsv>.Instance.GetDict<ECsvRoleAttr>();
                foreach (int pos in soulSelection)
                {
                    //left side
                    if (pos < 0) continue;
                    cnt++;

                    // The indexer throws for a position that is not in the package. The catch
                    // below then logs it and skips CalculateNewExp, so the preview is not updated.
                    Soul tempSoul = LSingleton<MHerosoul>.Instance.mSoulPackage[pos];
                    var tempRoleAttr = (ECsvRoleAttr)soulMap[(uint)tempSoul.id];

                    int E_C0 = tempRoleAttr.merge_exp;

                    int E_C1 = 0;
                    // A 3-star spirit at level 4 adds the pet3_exp values of exp rows 1, 2 and 3.
                    if (tempSoul.level > 1)
                    {
                        // This sums the experience for levels 1 up to level-1 from the column for
                        // this star, so a level 1 spirit adds nothing.
                        for (int j = 1;j<tempSoul.level ; j++)//存储了So.E对应star从基础等级到当前等级所有需要的经验
                        {
                            string startKey = String.Format("pet{0}_exp", tempSoul.star.ToString());

                            // A missing level key throws here rather than returning null. The null
                            // checks below only cover a row that exists but has no value for this
                            // star.
                            ECsvExpLvl nextGradeData = (ECsvExpLvl)expMap[(uint)j];

                            // A missing row or value stops the sum early and keeps what was added
                            // so far.
                            if (nextGradeData == null)
                            {
                                break;
                            }

                            if (nextGradeData[@startKey] == null)
                            {
                                break;
                            }

                            E_C1 += nextGradeData[@startKey].ToInt();
                        }
                    }

                    // Merge experience per fodder spirit is its merge_exp plus half of everything
                    // it has earned. With merge_exp 100, 400 exp summed over its past levels and
                    // 50 current exp, it gives 100 + (int)(0.5 * 450) = 325.
                    totalexp += E_C0 + (int)(0.5 * (E_C1 + tempSoul.exp));
                }
            }

            // A null selection still runs this with 0, which resets the preview to the main spirit
            // alone.
            mHerosoulAddExp.CalculateNewExp(totalexp);
        }
        catch (Exception e)
        {
            LUtil.LogError(e.ToString(), false);
        }
    }

    /// <summary>
    /// A non-null soul becomes the main spirit, the preview restarts from zero added experience,
    /// and the list is rebuilt so MergeFilter now leaves this spirit out. Null goes to
    /// onSetMainSoulNull.
    /// </summary>
    void setMainSoul(Soul value)
    {
        if (value != null)
        {
            mHerosoulAddExp.SetSoul(value);
            calculateLeftUIAddExp(null);
            NewRightPanel(true);
        }
        else
        {
            this.onSetMainSoulNull();
        }
    }
    /// <summary>
    /// Does nothing outside the merge page. Otherwise it empties the main slot, the selection and
    /// the quick-select marks, then rebuilds the list with restoreScroll true.
    /// </summary>
    void onSetMainSoulNull()
    {
        if (mMergeRoot != null)
        {
            mHerosoulAddExp.SetSoul(null);
            CleanChoose();
            NewRightPanel(true);
        }
    }

    /// <summary>
    /// Runs when the list's star filter changes, and does nothing outside the merge page.
    /// </summary>
    public void OnChangePOP()
    {
        if (mMergeRoot != null)
        {
            CleanChoose();
        }
    }

    /// <summary>
    /// Needs the three quick-select buttons created in ShowMerge. It ends by recomputing the
    /// preview for an empty selection, which adds zero experience.
    /// </summary>
    void CleanChoose()
    {
        mHerosoulSelection.ClearSelection();
        mCheckBtnOne.TopSprite.Active = false;
        mCheckBtnTwo.TopSprite.Active = false;
        mCheckBtnThree.TopSprite.Active = false;
        OnChooseChange();
    }

    void OnChooseChange()
    {
        calculateLeftUIAddExp(mHerosoulSelection.GetSelection());
    }

    /// <summary>
    /// The left panel is created before the quick-select buttons because they are placed under its
    /// Root. The spirit list is built last.
    /// </summary>
    public void ShowMerge()
    {
        // This only builds while the window exists and the merge page is current.
        if (WindowParent == null || mStartPage != UIHerosoulEx.Page.MERGE)
            return;
        if (mMergeRoot != null)
            GameObject.DestroyImmediate(mMergeRoot);

        mMergeRoot = FUITool.AddEmptyObject(mMainPanel.GameObj, "merge");

        // A long press or click on the main spirit goes to OnTakeDown, and the confirm button goes
        // to OnMerge.
        var param = new UIHerosoulAddExp.CreateParam();
        param.RootObject = mMergeRoot;
        param.OnMainSoulButtonLongAndClick = OnTakeDown;
        param.OnSure = OnMerge;
        param.Parent = this;
        param.ButtonText = LSingleton<MCsv>.Instance.Str("SoulMerge");
        param.PanelPos = new Vector3(-293, -36);
        mHerosoulAddExp.Create(param);

        // The three toggles use the same sprites and differ only in height (-20, -80, -140) and in
        // the CheckType that OnCheckOne receives.
        mCheckBtnOne = FUI.TwoSpriteButtonWidthId(mHerosoulAddExp.Root,
            3141,
            3138,
            new FVector4(0, 0, -110, -20));
        FUI.Label(mCheckBtnOne.GameObj, LSingleton<MCsv>.Instance.Str("herosoul_choose1"), 10102315,
            UIWidget.Pivot.Center, new FVector2(30, 0));
        mCheckBtnOne.AddCollider();
        mCheckBtnOne.TopSprite.Active = false;
        mCheckBtnOne.AddEvent(FEventType.OnClick, OnCheckOne, CheckType.Blue);

        mCheckBtnTwo = FUI.TwoSpriteButtonWidthId(mHerosoulAddExp.Root,
            3141, 
            3138,
            new FVector4(0, 0, -110, - 80));
        FUI.Label(mCheckBtnTwo.GameObj, LSingleton<MCsv>.Instance.Str("herosoul_choose2"), 10102315,
            UIWidget.Pivot.Center, new FVector2(30, 0));
        mCheckBtnTwo.AddCollider();
        mCheckBtnTwo.TopSprite.Active = false;
        mCheckBtnTwo.AddEvent(FEventType.OnClick, OnCheckOne, CheckType.Purple);

        mCheckBtnThree = FUI.TwoSpriteButtonWidthId(mHerosoulAddExp.Root,
            3141, 3138, new FVector4(0, 0, -110, -140));
        FUI.Label(mCheckBtnThree.GameObj, LSingleton<MCsv>.Instance.Str("herosoul_choose3"), 10102315,
            UIWidget.Pivot.Center, new FVector2(30, 0));
        mCheckBtnThree.AddCollider();
        mCheckBtnThree.TopSprite.Active = false;
        mCheckBtnThree.AddEvent(FEventType.OnClick, OnCheckOne, CheckType.All);

        // The first build keeps the scroll position unchanged.
        NewRightPanel(false); //第一次不应该重置
    }

    /// <summary>
    /// Rebuilds the list with MergeFilter, so the main spirit and equipped spirits are left out as
    /// fodder.
    /// </summary>
    void NewRightPanel(bool restoreScoll)
    {
        CreatePackage(mMergeRoot, restoreScoll, OnMergeSelect, MergeFilter);
    }

    /// <summary>
    /// Boxed into each toggle's click event and cast back in OnCheckOne.
    /// </summary>
    private enum CheckType
    {
        Blue = 0,
        Purple = 1,
        All = 2
    }

    /// <summary>
    /// Each toggle works as on and off. Clicking the active one clears everything, and clicking
    /// another turns it on, turns the others off and selects again from an empty selection.
    /// </summary>
    void OnCheckOne(object obj, object args, object n)
    {
        // Quick select needs a main spirit, because the filter depends on it.
        if (MainSoul == null)
        {
            LSingleton<UIErrorTips>.Instance.CreateMessageWindow(LSingleton<MCsv>.Instance.Str("herosoul_choose_tips"), true);
            return;
        }
        
        switch ((CheckType)args)
        {
            case CheckType.Blue:
                if (mCheckBtnOne.TopSprite.Active)
                {
                    mCheckBtnOne.TopSprite.Active = false;
                    CleanChoose();
                }
                else
                {
                    mCheckBtnOne.TopSprite.Active = true;
                    mCheckBtnTwo.TopSprite.Active = false;
                    mCheckBtnThree.TopSprite.Active = false;
                    // Each quick select replaces the selection rather than adding to it.
                    mHerosoulSelection.ClearSelection();
                    // Candidates come from FiltedSoul, the list as currently filtered, rather than
                    // from the whole package.
                    foreach (var soul in mHerosoulSelection.FiltedSoul)
                    {
                        // Blue selects spirits below 3 stars, purple below 4, and all selects
                        // every filtered spirit.
                        if (soul.star < 3)
                        {
                            mHerosoulSelection.Select(soul.pos);
                        }
                    }
                    this.OnChooseChange();
                }
                break;
            case CheckType.Purple:
                if (mCheckBtnTwo.TopSprite.Active)
                {
                    mCheckBtnTwo.TopSprite.Active = false;
                    CleanChoose();
                }
                else
                {
                    mCheckBtnOne.TopSprite.Active = false;
                    mCheckBtnTwo.TopSprite.Active = true;
                    mCheckBtnThree.TopSprite.Active = false;
                    mHerosoulSelection.ClearSelection();
                    foreach (var soul in mHerosoulSelection.FiltedSoul)
                    {
                        if (soul.star < 4)
                        {
                            mHerosoulSelection.Select(soul.pos);
                        }
                    }
                    this.OnChooseChange();
                }
                break;
            case CheckType.All:
                if (mCheckBtnThree.TopSprite.Active)
                {
                    mCheckBtnThree.TopSprite.Active = false;
                    CleanChoose();
                }
                else
                {
                    mCheckBtnOne.TopSprite.Active = false;
                    mCheckBtnTwo.TopSprite.Active = false;
                    mCheckBtnThree.TopSprite.Active = true;
                    mHerosoulSelection.ClearSelection();

                    foreach (var soul in mHerosoulSelection.FiltedSoul)
                    {
                        mHerosoulSelection.Select(soul.pos);
                    }                    
                    
                    this.OnChooseChange();
                }
                break;
        }
    }

    /// <summary>
    /// args is the Soul from the list, and only its position is passed on.
    /// </summary>
    public void OnMergeSelect(object obj, object args, object backargs)
    {
        Soul soul = (Soul)args;
        mergeSelect(soul.pos);
    }

    /// <summary>
    /// Ignored when the merge page is not built. An exception, such as a position missing from the
    /// package, is logged instead of thrown.
    /// </summary>
    void mergeSelect(int pos)
    {
        if (mMergeRoot==null)
        {
            return;
        }

        try
        {
            if ( MainSoul == null)
            {
                // The first pick becomes the main spirit. Later picks only update the experience
                // preview.
                setMainSoul(LSingleton<MHerosoul>.Instance.mSoulPackage[pos]);
            }
            else //Update leftSideAddExp
            {
                //选中的id列表
                OnChooseChange();
            }
        }
        catch (Exception e)
        {
            LUtil.LogError(e.ToString(), false);
        }
    }

    /// <summary>
    /// Checks run in order: no main spirit, then any fodder of 4 stars or more, then an empty
    /// selection. Only a selection with none of these merges at once.
    /// </summary>
    public void OnMerge(object obj, object args, object backargs)
    {
        if (MainSoul == null)
        {
            LSingleton<UIErrorTips>.Instance.CreateMessageWindow(LSingleton<MCsv>.Instance.Str("PartnerMerge2"), true);
            return;
        }

        //check if have item can merge
        int cnt = 0;
        // cnt counts selected spirits until a 4-star one ends the method.
        foreach (int pos in mHerosoulSelection.GetSelection())
        {
            cnt++;

            // A selected position missing from the package throws here. The null check below only
            // covers a null entry.
            var selectSoul = LSingleton<MHerosoul>.Instance.mSoulPackage[pos];
            //level advance need to destroy
            if (selectSoul != null)
            {
                // Any fodder of 4 stars or more asks for confirmation first, and the merge runs
                // from the hint callback.
                if (selectSoul.star >= 4)
                {
                    CYDATO.ErrorSingleton<UIHintWindow>.Instance.CreateHintWindow
                        (LSingleton<MCsv>.Instance.Str("MergeTips"), this.OnSureMerge, null, null,
                         "",
                         "",
                         "", NoMoreTipType.Herosoul_Marge);

                         return;
                }
            }
        }

        // Only reached when no 4-star fodder was found, so cnt is the full selection size.
        if (cnt <= 0)
        {
            LSingleton<UIErrorTips>.Instance.CreateMessageWindow(LSingleton<MCsv>.Instance.Str("PartnerMerge3"), true);
            return;
        }

        // false matches the confirm value OnSureMerge expects.
        OnSureMerge(null,null,false);

        return;
    }

    /// <summary>
    /// Confirmation arrives as false, the same value OnMerge passes directly. True does nothing.
    /// </summary>
    void OnSureMerge(object obj, object args, object backargs)
    {
        if (!(bool)backargs)
        {
            // A 0 return means the request went out; the button stays disabled until the result.
            if (LSingleton<CHerosoul>.Instance.SoulMerge(MainSoul.pos, mHerosoulSelection.GetSelection()) == 0)
            {
                mHerosoulAddExp.SaveOldSoulDataDisableButton();
            }
        }
    }

    /// <summary>
    /// backargs is a LongAndClickType here, not a bool. TimeOut, and any type not listed, leaves
    /// the main spirit in place.
    /// </summary>
    public void OnTakeDown(object obj, object args, object backargs)
    {
        if (MainSoul == null) return;
        // Releasing the main spirit button removes it, unless a tips window is open.
        LongAndClickType type = (LongAndClickType)backargs; 
        switch (type)
        {
            case LongAndClickType.TimeOut:
                break;
            case LongAndClickType.Up://restore,and finish
                if (!TipsSingleton<UIHerosoulTips>.Instance.IsActive)
                {
                    setMainSoul(null);
                }
                break;
        }
    }

    /// <summary>
    /// With the main spirit at position 5, position 5 is rejected and an equipped spirit at
    /// position 8 is rejected. While no main spirit is set, every position passes.
    /// </summary>
    public bool MergeFilter(int pos)
    {
        if (MainSoul != null)
        {
            // The main spirit and equipped spirits cannot be fodder.
            if (MainSoul.pos == pos) return false;
            // Uses the indexer, so once a main spirit exists pos must be in the package.
            Soul soul = LSingleton<MHerosoul>.Instance.mSoulPackage[pos];
            if (soul.isPutOn) return false;
        }

        return true;
    }

    /// <summary>
    /// pos is taken as the merged spirit's position. It becomes the main spirit again, and the
    /// merge effect plays.
    /// </summary>
    public void MergedOK(int pos)
    {
        // A merge result arriving after the UI closed is ignored.
        if (!IsActive)
            return;

        // The old main spirit is cleared first so mergeSelect sets pos as the new main spirit.
        onSetMainSoulNull();
        mergeSelect(pos);

        mHerosoulAddExp.SpawnMergeEffect();
    }

    #endregion

    #region reel
    /// <summary>
    /// Reel page root, and the result root that ReelResult shows in its place.
    /// </summary>
    GameObject mReelRoot = null;
    GameObject mReelResultRoot = null;
    /// <summary>
    /// Every pull button of the current reel page. They are disabled together when a pull request
    /// is sent.
    /// </summary>
    List<FUIButton> mReelButtons = new List<FUIButton>();

    /// <summary>
    /// Chapter spirit card on the left of the reel page. The model holder is replaced by each
    /// RefreshChapter.
    /// </summary>
    GameObject goChapterSoul = null;
    GameObject goChapterSoulModel = null;
    GameObject goChapterSoulCover = null;
    FUIButton btnChapterSoulL = null;
    FUIButton btnChapterSoulR = null;
    FUIButton btnChapterSoulExchange = null;
    FUILabel lbChapterSoulStarSoulNeed = null;
    UIFontSprite lbChapterSoulForce = null;
    FUILabel lbChapterSoulName = null;
    FUILabel lbChapterSoulLevelNotPass = null;
    FUISprite sprChapterSoulSoulNeed = null;
    /// <summary>
    /// Index into MHerosoul.mChapterSoulShow and the id of the shown entry. An id of 0 means
    /// nothing is shown.
    /// </summary>
    int mChapterSoulIndex = 0;
    uint mChapterSoulID = 0;

    //抽取
    public void ShowReel()
    {
        // The guide flag is read before the early return so each rebuild uses its current value.
        bool isNewGuildSoulReel = LSingleton<UINewbieGuide>.Instance.isGuildToSoulReel;

        // Buttons from an earlier build must not be disabled by a later reel.
        mReelButtons.Clear();

        // mOpening is set in OnCreateUI and cleared on destroy, so calls that arrive while the UI
        // is closed do nothing.
        if (!mOpening)
            return;
        // Soul info is requested only until mInit is set, while chapter info is requested on every
        // build.
        if (!LSingleton<CHerosoul>.Instance.mInit)
            LSingleton<CHerosoul>.Instance.ReqSoulInfo();

        LSingleton<CHerosoul>.Instance.ReqChapterInfo();

        // The currency totals show "0" until soul info has arrived.
        string[] costs = new string[2] { "0", "0" };
        if (LSingleton<CHerosoul>.Instance.mInit)
        {
            costs[0] = string.Format("{0}", LSingleton<MRole>.Instance.eEconomy.common);
            costs[1] = string.Format("{0}", LSingleton<MRole>.Instance.eEconomy.mind);
        }

        // Both the previous reel page and any result page are dropped before rebuilding.
        if (mReelResultRoot != null)
            GameObject.DestroyImmediate(mReelResultRoot);

        if (mReelRoot != null)
            GameObject.DestroyImmediate(mReelRoot);

        mReelRoot = FUITool.AddEmptyObject(mMainPanel.GameObj, "reel");

        FUIPanel commonPanel = new FUIPanel(mReelRoot, "common", 5003);
        commonPanel.LocalScal = new Vector3(1200, 602, 0);
        commonPanel.LocalPosition = new Vector3(0, -43, 0);

        FUISprite backsprite = FUISprite.Create(
            commonPanel.GetAnchor(UIWidget.Pivot.TopRight), 
            5005, 
            null, UIWidget.Pivot.TopLeft);
        backsprite.LocalScal = new Vector3(commonPanel.LocalScal.x - 20, 46);
        backsprite.LocalPosition = new Vector3(0, -22, 0);

        FUISprite backsprite1 = FUISprite.Create(commonPanel.GetAnchor(UIWidget.Pivot.Bottom), 5007, null);
        backsprite1.LocalScal = new Vector3(commonPanel.LocalScal.x - 20, 37);
        backsprite1.LocalPosition = new Vector3(0, 15);

        FUISprite backsprite2 = FUISprite.Create(commonPanel.GetAnchor(UIWidget.Pivot.TopLeft), 5004, new FVector2(164, 9.2f), UIWidget.Pivot.TopLeft);
        backsprite2.LocalScal = new Vector3(824, 560, 1);

        // The left column sits at (-38, 38). After the first pass the cursor moves to (362, 38).
        Vector3 pos = new Vector3(-38, 38);

        // Every array here is indexed by i: 0 for the common reel and 1 for the mind reel.
        int[] imageidarray = new int[] { 9060, 9061 };
        int[] titlecolorarray = new int[] { 11102315, 11101415 };

        int[] costidarray = new int[] { 
            3072, 
            3074 
        };
        int[] buttonidarray = new int[] { 
            3076, 
            3071
        };

        string[] titletexts = new string[] { LSingleton<MCsv>.Instance.Str("herosoul_text1"),
                                                LSingleton<MCsv>.Instance.Str("herosoul_text2")};
        // Reel-currency handlers. The diamond handlers below ask for confirmation before calling
        // them.
        FEventHandle[] eventhandles = new FEventHandle[] { OnReel, OnMindReel };

        FEventHandle[] diamondeventhandles = new FEventHandle[] { OnDiamondTipsCommon,OnDiamondTipsMind };

        for (int i = 0; i < 2; ++i)
        {
            FUIPanel basepanel = new FUIPanel(commonPanel.GameObj, "reel" + i,
                                              new Vector3(560, 540, 1));
            basepanel.LocalPosition = pos;

            FUIPanel tempPanel = new FUIPanel(basepanel.GameObj, "bk", 9059);
            tempPanel.LocalPosition = new Vector3(0, 60);
            tempPanel.LocalScal = new Vector3(330, 350);

            FUISprite image = FUISprite.Create(tempPanel.GameObj, imageidarray[i], new FVector2(0, -26), 
                UIWidget.Pivot.TopLeft);
            image.LocalScal = new Vector3(236,236);

            FUILabel title = new FUILabel(tempPanel.GameObj, titletexts[i], titlecolorarray[i],
                                          new FVector2(0, 145), UIWidget.Pivot.TopLeft);

            FUIButton button = new FUIButton(tempPanel.GameObj,
                                             1053,
                                             buttonidarray[i],
                                             costs[i],
                                             10102315);
            button.LocalPosition = new Vector3(0, -195);
            button.Label.Pivot = UIWidget.Pivot.Center;
            button.Label.LocalPosition = new Vector3(5, 0);
            button.MiddleSprite.LocalPosition = new Vector3(-20, 0);

            // Reel row id is mReelMask * 10 + reel type, where type 1 is common and type 2 is
            // mind.
            ECsvSoulReel tempSoulReel = LSingleton<MCsv>.Instance.Get<ECsvSoulReel>((uint)(LSingleton<MHerosoul>.Instance.mReelMask * 10 + i + 1));

            // Number of pulls the player can pay for with reel currency for this type.
            uint maxmulti = LSingleton<CHerosoul>.Instance.GetReelMaxCount((MHerosoul.ReelType)(i + 1));

            int currentcost = tempSoulReel.cost;

            //是否打折
            bool bDiscount = false;
            // Only the mind reel (type 2) can be discounted by the running event.
            if ((i + 1) == 2)
            {
                // Only an event that is in progress and has info can change the price or add a
                // note.
                var act = LSingleton<MDynamicAct>.Instance.Get(EDynamicActType.MindSoul_Reel);
                if (act != null && act.state == EDynamicActState.Progress
                    && act.info != null)
                {
                    if (act.jsonOfInfo.Contains("discount"))
                    {
                        bDiscount = true;
                        // The discount replaces the table cost, so the diamond price text and the
                        // tens count below both use it.
                        currentcost = act.jsonOfInfo["discount"].ToInt32();
                    }
                    if (act.jsonOfInfo.Contains("content"))
                    {
                        new FUILabel(tempPanel.GameObj, ((object)act.jsonOfInfo["content"]).ToString(), 10102315,
                            new FVector2(0, -350), UIWidget.Pivot.TopLeft);
                    }
                }
            }

            // maxmulti 0 means the player cannot pay with reel currency, so the diamond icon and
            // diamond cost are used.
            int resbuttonid = maxmulti == 0 ? 3023 : costidarray[i];
            string costtext = maxmulti == 0 ? currentcost.ToString() : LSingleton<MHerosoul>.Instance.GetCost((MHerosoul.ReelType)(i + 1)).ToString();
            if (bDiscount)
            {
                // The undiscounted table cost is appended so both prices show.
                costtext =costtext
                    + "[10101715](" +  LSingleton<MCsv>.Instance.Str("herosoul_text20") + tempSoulReel.cost.ToString() + ")[-]";
            }
            FUIButton once = new FUIButton(tempPanel.GameObj,
                                             resbuttonid,
                                             LSingleton<MCsv>.Instance.Str("herosoul_text13"),
                                             10101815);
            once.LocalPosition = new Vector3(0, -250);
            once.Label.LocalPosition = new Vector3(-60, 0);
            once.BackSprite.LocalPosition = new Vector3(38.5f, 0);
            // The diamond icon is resized to 37 by 40 on the diamond path.
            if (maxmulti==0)    once.BackSprite.LocalScal = new Vector3(37, 40);
            new FUILabel(once.GameObj, costtext,
                                             10102315, new FVector2(60, 0), UIWidget.Pivot.Center);

            FUISprite.Create(basepanel.GameObj, 5008,
                              new FVector2(0, -161), UIWidget.Pivot.TopLeft).LocalScal = new Vector3(320, 4);

            // Before soul info has arrived, only a single diamond pull is offered.
            if (!LSingleton<CHerosoul>.Instance.mInit)
            {
                FUIButton tempButton = new FUIButton(tempPanel.GameObj,
                                             3075,
                                             costidarray[i],
                                             3023, "");
                tempButton.LocalPosition = new Vector3(0, -309);
                tempButton.FrontSprite.LocalScal = new Vector3(37, 40);
                tempButton.MiddleSprite.LocalScal = new Vector3(174, 68, 1);
                tempButton.FrontSprite.LocalPosition = new Vector3(-58, 0);
                tempButton.BackSprite.LocalScal = new Vector3(174, 68, 1);
                new FUILabel(tempButton.GameObj, string.Format(LSingleton<MCsv>.Instance.Str("herosoul_text4"), 1), 11102315,
                                                new FVector2(-40, 1), UIWidget.Pivot.Center);
                tempButton.AddEvent(FEventType.OnPress, diamondeventhandles[i], 1);
                mReelButtons.Add(tempButton);
            }
            else
            {
                // With no reel currency, tens is how many pulls the diamonds cover at currentcost,
                // which already includes any discount.
                if (maxmulti == 0)//团结之力 花费钻石
                {
                    //单次的那个按钮消失，不能再转
                    var tens = LSingleton<CHerosoul>.Instance.GetReelMaxCountWithDiamond((MHerosoul.ReelType)(i + 1), currentcost);

                    // tens 0 and tens 1 both get a single diamond button, so a click with too few
                    // diamonds goes to the money check in the tips handler.
                    if (tens == 0) //没办法单抽
                    {
                        FUIButton tempButton = new FUIButton(tempPanel.GameObj,
                                            3075,
                                            costidarray[i],
                                            3023, "");

                        tempButton.LocalPosition = new Vector3(0, -309);
                        tempButton.FrontSprite.LocalScal = new Vector3(37, 40);
                        tempButton.FrontSprite.LocalPosition = new Vector3(-58, 0);
                        tempButton.MiddleSprite.LocalScal = new Vector3(174, 68, 1);
                        tempButton.BackSprite.LocalScal = new Vector3(174, 68, 1);
                        new FUILabel(tempButton.GameObj, string.Format(LSingleton<MCsv>.Instance.Str("herosoul_text4"), 1), 11102315,
                                                        new FVector2(-40, 1), UIWidget.Pivot.Center);

                        tempButton.AddEvent(FEventType.OnPress, diamondeventhandles[i], 1);

                        mReelButtons.Add(tempButton);
                    }
                    else if (tens == 1) //钻石刚够单抽
                    {
                        FUIButton tempButton = new FUIButton(tempPanel.GameObj,
                                            3075, 
                                            costidarray[i],
                                            3023, "");
                        tempButton.LocalPosition = new Vector3(0, -309);
                        tempButton.FrontSprite.LocalScal = new Vector3(37, 40);
                        tempButton.FrontSprite.LocalPosition = new Vector3(-58, 0);
                        tempButton.MiddleSprite.LocalScal = new Vector3(174, 68, 1);
                        tempButton.BackSprite.LocalScal = new Vector3(174, 68, 1);
                        new FUILabel(tempButton.GameObj, string.Format(LSingleton<MCsv>.Instance.Str("herosoul_text4"), 1), 11102315,
                                                        new FVector2(-40, 1), UIWidget.Pivot.Center);

                        tempButton.AddEvent(FEventType.OnPress, diamondeventhandles[i], 1);

                        mReelButtons.Add(tempButton);
                    }
                    else //够十连
                    {
                        // Multi pulls are capped at 10.
                        if (tens >= 10)
                            tens = 10;
                        // During the spirit reel guide only the single pull is offered, centred.
                        // Otherwise it moves left to x -99 to make room for the multi pull.
                        FUIButton tempButton = new FUIButton(tempPanel.GameObj,
                                            3075,  costidarray[i],
                                     3023, "");
                        
                        //new guide 
                        if (isNewGuildSoulReel)
                        {
                            tempButton.LocalPosition = new Vector3(0, -309);
                        }
                        else
                        {
                            tempButton.LocalPosition = new Vector3(-99, -309);
                        }

                        tempButton.FrontSprite.LocalScal = new Vector3(37, 40);
                        tempButton.FrontSprite.LocalPosition = new Vector3(-58, 0);

                        tempButton.MiddleSprite.LocalScal = new Vector3(174, 68, 1);
                        tempButton.BackSprite.LocalScal = new Vector3(174, 68, 1);

                        new FUILabel(tempButton.GameObj, string.Format(LSingleton<MCsv>.Instance.Str("herosoul_text4"), 1), 11102315,
                                                        new FVector2(-40, 1), UIWidget.Pivot.Center);

                        tempButton.AddEvent(FEventType.OnPress, diamondeventhandles[i], 1);

                        mReelButtons.Add(tempButton);

                        //new guild
                        if (!isNewGuildSoulReel)
                        {
                            // With diamonds for 25 pulls, the buttons offer 1 and 10, and the tips
                            // handler receives 10 as the count.
                            FUIButton tempButton1 = new FUIButton(tempPanel.GameObj,
                                                3075, costidarray[i],
                                         3023, "");
                            tempButton1.LocalPosition = new Vector3(93, -309);
                            tempButton1.FrontSprite.LocalScal = new Vector3(37, 40);
                            tempButton1.FrontSprite.LocalPosition = new Vector3(-58, 0);
                            tempButton1.MiddleSprite.LocalScal = new Vector3(174, 68, 1);
                            tempButton1.BackSprite.LocalScal = new Vector3(174, 68, 1);
                            new FUILabel(tempButton1.GameObj, string.Format(LSingleton<MCsv>.Instance.Str("herosoul_text4"), tens), 11102315,
                                                            new FVector2(-40, 1), UIWidget.Pivot.Center);

                            tempButton1.AddEvent(FEventType.OnPress, diamondeventhandles[i], (int)tens);

                            mReelButtons.Add(tempButton1);
                        }
                    }
                }
                else if (maxmulti == 1)
                {
                    // Reel currency for exactly one pull gives one centred button.
                    FUIButton one = new FUIButton(tempPanel.GameObj,
                                            3075, 
                                            costidarray[i],
                                            buttonidarray[i], "");
                    one.LocalPosition = new Vector3(0, -309);
                    one.FrontSprite.LocalPosition = new Vector3(-58, 0);
                    one.MiddleSprite.LocalScal = new Vector3(174, 68, 1);
                    one.BackSprite.LocalScal = new Vector3(174, 68, 1);
                    
                    new FUILabel(one.GameObj, string.Format(LSingleton<MCsv>.Instance.Str("herosoul_text4"), 1), 11102315,
                                 new FVector2(-40, 1), UIWidget.Pivot.Center);
                    
                    // args is the pull count, which OnReel and OnMindReel pass on to SoulReel.
                    one.AddEvent(FEventType.OnPress, eventhandles[i], 1);
                    mReelButtons.Add(one);
                }
                else
                {
                    // Capped at 10, matching the diamond path.
                    if (maxmulti >=10)
                        maxmulti = 10;
                    FUIButton single = new FUIButton(tempPanel.GameObj,
                                            3075,
                                            costidarray[i],
                                            buttonidarray[i], "");
                    //new guide
                    if (isNewGuildSoulReel)
                    {
                        single.LocalPosition = new Vector3(0, -309);
                    }
                    else
                    {
                        single.LocalPosition = new Vector3(-99, -309);
                    }

                    single.FrontSprite.LocalPosition = new Vector3(-58, 0);
                    single.MiddleSprite.LocalScal = new Vector3(174, 68, 1);
                    single.BackSprite.LocalScal = new Vector3(174, 68, 1);
                    
                    new FUILabel(single.GameObj, string.Format(LSingleton<MCsv>.Instance.Str("herosoul_text4"), 1), 11102315,
                                 new FVector2(-40, 1), UIWidget.Pivot.Center);
                    
                    single.AddEvent(FEventType.OnPress, eventhandles[i], 1);
                    
                    mReelButtons.Add(single);

                    //new guild
                    if (!isNewGuildSoulReel)
                    {
                        // With reel currency for 7 pulls, the buttons offer 1 and 7.
                        FUIButton multi = new FUIButton(tempPanel.GameObj,
                                                3075,
                                                costidarray[i],
                                                buttonidarray[i], "");
                        multi.LocalPosition = new Vector3(93, -309);
                        multi.FrontSprite.LocalPosition = new Vector3(-58, 0);
                        multi.MiddleSprite.LocalScal = new Vector3(174, 68, 1);
                        multi.BackSprite.LocalScal = new Vector3(174, 68, 1);
                        
                        new FUILabel(multi.GameObj, string.Format(LSingleton<MCsv>.Instance.Str("herosoul_text4"), maxmulti), 11102315,
                                     new FVector2(-40, 1), UIWidget.Pivot.Center);
                        
                        multi.AddEvent(FEventType.OnPress, eventhandles[i], (int)maxmulti);   
                        mReelButtons.Add(multi);
                    }
                }
            }   
            // The cursor moves to the right column for the mind reel.
            pos = new Vector3(362, 38);
        }

        #region 卡片池

        // Chapter spirit card at (-425, 11). Its controls sit on the cover panel, and the model
        // goes under goChapterSoulModel.
        goChapterSoul = FUITool.AddEmptyObject(commonPanel.GameObj, "chapter soul");
        goChapterSoul.transform.localPosition = new Vector2(-425, 11);
        FUISprite sprBackGround = FUISprite.Create(goChapterSoul, 5004, null);
        sprBackGround.LocalScal = new Vector3(321, 560);

        goChapterSoulCover = FUITool.GetAPanel(goChapterSoul, "cover").gameObject;
        goChapterSoulCover.transform.localPosition = new Vector3(0, 0, -400);
        btnChapterSoulL = FUI.OneSpriteButtonWidthId(goChapterSoulCover, 3062, new FVector4(0, 0, -158, 54));
        btnChapterSoulL.AddEvent(FEventType.OnClick, OnClickChapterSoulLeft);
        // Both arrows start hidden, and RefreshChapter shows them when there are other entries to
        // move to.
        btnChapterSoulL.Active = false;

        btnChapterSoulR = FUI.OneSpriteButtonWidthId(goChapterSoulCover, 3063, new FVector4(0, 0, 152, 54));
        btnChapterSoulR.AddEvent(FEventType.OnClick, OnClickChapterSoulRight);
        btnChapterSoulR.Active = false;

        sprChapterSoulSoulNeed = FUISprite.Create(goChapterSoulCover, SCommon.MoneyIcon(SCommon.Money.starsoul), new FVector2(-55, -163), UIWidget.Pivot.TopLeft);
        lbChapterSoulStarSoulNeed = new FUILabel(goChapterSoulCover, "", 11102315, new FVector2(-35, -163), UIWidget.Pivot.Center);
        lbChapterSoulLevelNotPass = new FUILabel(goChapterSoulCover, "", 10111310, new FVector2(0, -163), UIWidget.Pivot.TopLeft);
        // Hidden until RefreshChapter finds that the stage is not cleared.
        lbChapterSoulLevelNotPass.Active = false;
        // English text is drawn at a fixed scale of 16 by 20.
        if (SConfig.IsEN())
            lbChapterSoulLevelNotPass.LocalScal = new Vector3(16, 20);

        btnChapterSoulExchange = new FUIButton(goChapterSoulCover, 3072, LSingleton<MCsv>.Instance.Str("cs_exchange"), 11102315);
        btnChapterSoulExchange.SetVector2Pos(0, -222);
        btnChapterSoulExchange.BackSprite.LocalScal = new Vector3(174, 68, 1);
        btnChapterSoulExchange.Label.SetVector2Pos(20, 0);
        FUISprite.Create(btnChapterSoulExchange.GameObj, SCommon.MoneyIcon(SCommon.Money.starsoul), new FVector2(-40, 0), UIWidget.Pivot.TopLeft);
        btnChapterSoulExchange.AddEvent(FEventType.OnClick, OnClickChapterSoulExchange);

        FUISprite sprForceBack = FUISprite.Create(goChapterSoulCover, 2064, new FVector2(0, -108), UIWidget.Pivot.TopLeft);
        sprForceBack.LocalScal = new Vector3(336, 49, 1);
        FUISprite sprForceIcon = FUISprite.Create(goChapterSoulCover, 1052, new FVector2(-48, -108), UIWidget.Pivot.TopLeft);
        lbChapterSoulForce = new UIFontSprite(goChapterSoulCover, "0", EFontSpriteStyle.Hurt, EFrontSprite.None, 0f);
        lbChapterSoulForce.Pivot = UIWidget.Pivot.Center;
        lbChapterSoulForce.SetVector2Pos(0, -108);

        FUISprite sprNamgBk = FUISprite.Create(goChapterSoulCover, 3059, new FVector2(0, 252), UIWidget.Pivot.TopLeft);
        sprNamgBk.LocalScal = new Vector3(300, 38);

        lbChapterSoulName = new FUILabel(goChapterSoulCover, "", 11102315);
        lbChapterSoulName.SetVector2Pos(0, 252);

        FUIButton btnCheck = new FUIButton(goChapterSoulCover, 10052, "");
        btnCheck.SetVector2Pos(74, 252);
        btnCheck.LocalScal = new Vector3(40, 40);
        // The collider is enlarged to 200 by 318 and shifted, so a press over much of the card
        // opens the tips.
        btnCheck.BoxCollider.size = new Vector3(200, 318, btnCheck.BoxCollider.size.z);
        btnCheck.BoxCollider.center = new Vector3(-75, -135, btnCheck.BoxCollider.center.z);
        btnCheck.AddEvent(FEventType.OnClick, OnClickChapterSoulCheck);

        // Shows the first entry. Arrow clicks then move the index.
        RefreshChapter();

        #endregion
    }

    /// <summary>
    /// The tips use the first-level row, id * 100 + 1.
    /// </summary>
    void OnClickChapterSoulCheck(object Obj, object arg, object isPress)
    {
        if (mChapterSoulID != 0)
        {
            TipsSingleton<UIHerosoulTips>.Instance.Show((int)mChapterSoulID * 100 + 1);
        }
    }

    /// <summary>
    /// The index may go below 0 here. The clamp in RefreshChapter handles it.
    /// </summary>
    void OnClickChapterSoulLeft(object Obj, object arg, object isPress)
    {
        RefreshChapter(mChapterSoulIndex - 1);
    }

    void OnClickChapterSoulRight(object Obj, object arg, object isPress)
    {
        RefreshChapter(mChapterSoulIndex + 1);
    }

    /// <summary>
    /// Sends the exchange for the shown id, which is 0 when nothing is shown.
    /// </summary>
    void OnClickChapterSoulExchange(object Obj, object arg, object isPress)
    {
        LSingleton<CHerosoul>.Instance.ChapterExchange(mChapterSoulID);
    }

    /// <summary>
    /// Chooses the entry, fills the cover texts, spawns the model and sets the arrows and the
    /// exchange button. With three entries and index 3, the index clamps to 2, the right arrow
    /// hides and the left arrow shows.
    /// </summary>
    public void RefreshChapter(int index = 0)
    {
        // Each refresh replaces the model holder, so only one model is shown.
        if (goChapterSoulModel != null && goChapterSoulModel.transform != null)
            GameObject.DestroyImmediate(goChapterSoulModel);
        goChapterSoulModel = FUITool.AddEmptyObject(goChapterSoul, "model");
        // Zero means nothing to show, and the check handler ignores it.
        mChapterSoulID = 0;
        if (LSingleton<MHerosoul>.Instance.mChapterSoulShow.Count > 0)
        {
            // The index is clamped to the list, so the arrow handlers can pass index - 1 or index
            // + 1 without bounds checks.
            if (index >= LSingleton<MHerosoul>.Instance.mChapterSoulShow.Count)
                index = LSingleton<MHerosoul>.Instance.mChapterSoulShow.Count - 1;
            if (index < 0)
                index = 0;
            mChapterSoulIndex = index;
            mChapterSoulID = LSingleton<MHerosoul>.Instance.mChapterSoulShow[index];
        }
        else
        {
            // With no chapter list from the server, the first entry the table dictionary yields is
            // shown.
            Dictionary<uint, ECsvBase> d = LSingleton<MCsv>.Instance.GetDict<ECsvChapterSoul>();
            foreach (var pair in d)
            {
                mChapterSoulID = pair.Key;
                break;
            }
        }
        if (mChapterSoulID != 0)
        {
            // True when the id is in mChapterSoulBuy, which the texts below treat as exchangeable.
            bool isBuy = false;
            ECsvChapterSoul cs = null;
            if (LSingleton<MCsv>.Instance.TryGetValue<ECsvChapterSoul>(mChapterSoulID, out cs) && cs != null)
            {
                foreach (uint id in LSingleton<MHerosoul>.Instance.mChapterSoulBuy)
                {
                    if (id == mChapterSoulID)
                    {
                        isBuy = true;
                        break;
                    }
                }
                // Not yet exchangeable: the uncleared stage name is shown instead of the starsoul
                // price.
                if (!isBuy)
                {
                    ECsvScene scene = null;
                    // The scene id is the instance id divided by 10.
                    if (LSingleton<MCsv>.Instance.TryGetValue<ECsvScene>(cs.InstanceID_buy / 10, out scene) && scene != null)
                    {
                        lbChapterSoulLevelNotPass.Active = true;
                        ECsvInstance ins = null;
                        if (LSingleton<MCsv>.Instance.TryGetValue<ECsvInstance>(cs.InstanceID_buy, out ins))
                        {
                            string tmpName = scene.name;
                            // Appends the localized difficulty name. Other degrees add nothing.
                            if (ins.degree == EStageDegree.Common)
                            {
                                tmpName += "("+LSingleton<MCsv>.Instance.Str("common")+")";
                            }
                            else if (ins.degree == EStageDegree.Hard)
                            {
                                tmpName += "("+LSingleton<MCsv>.Instance.Str("hard")+")";
                            }
                            else if (ins.degree == EStageDegree.Elite)
                            {
                                tmpName += "("+LSingleton<MCsv>.Instance.Str("elite")+")";
                            }
                            // The chapter and the stage name fill the cs_exchange_level_notpass
                            // text.
                            lbChapterSoulLevelNotPass.text = LSingleton<MCsv>.Instance.Str("cs_exchange_level_notpass", cs.Chapter, tmpName);
                        }
                        
                        sprChapterSoulSoulNeed.Active = false;
                        lbChapterSoulStarSoulNeed.Active = false;
                    }
                }
                else
                {
                    lbChapterSoulLevelNotPass.Active = false;
                    sprChapterSoulSoulNeed.Active = true;
                    lbChapterSoulStarSoulNeed.Active = true;
                    // Price in starsoul, followed by the cs_exchangeable text in another colour.
                    lbChapterSoulStarSoulNeed.text = cs.StarSoul.ToString() + "[10101815]" + LSingleton<MCsv>.Instance.Str("cs_exchangeable") + "[-]";
                }
                // The model is spawned under the holder, so the next refresh destroys it together
                // with the holder.
                EActor Modelactor = new EActor(mChapterSoulID, true);
                AssetManager<ActorManager>.Instance.UISpawn(Modelactor, goChapterSoulModel.transform,
                    new Vector2(0, -109),
                    new Vector3(0, 145, 0));

                #region 名字
                ECsvActor ar = null;
                // The name and the combat power need the actor row for cs.id. Without it both keep
                // their previous text.
                if (LSingleton<MCsv>.Instance.TryGetValue<ECsvActor>(cs.id, out ar) && ar != null)
                {
                    int stars = 0;
                    ECsvRoleAttr ra = null;
                    // The star comes from the first-level attribute row at id * 100 + 1, and stays
                    // 0 if that row is missing.
                    if (LSingleton<MCsv>.Instance.TryGetValue<ECsvRoleAttr>(mChapterSoulID * 100 + 1, out ra))
                        stars = ra.star;
                    int color = SCommon.StarSoulColor(stars);
                    lbChapterSoulName.text = "[" + color + "]" + ar.title + "[-]";
                    lbChapterSoulForce.Content = LSingleton<CHerosoul>.Instance.GetCombat((int)mChapterSoulID * 100 + 1, 0).ToString();
                }
                #endregion
            }

            // Arrow visibility uses the clamped index and also applies to the fallback entry.
            if (index >= LSingleton<MHerosoul>.Instance.mChapterSoulShow.Count - 1)
                btnChapterSoulR.Active = false;
            else
                btnChapterSoulR.Active = true;
            // With no server list, Count is 0, so the right test is index >= -1 and the left test
            // is index < 1, which hides both arrows for the fallback entry.
            if (index < 1)
                btnChapterSoulL.Active = false;
            else
                btnChapterSoulL.Active = true;

            #region button
            // True when the id is in mChapterSoulHaveBuy.
            bool haveBuy = false;
            foreach (uint id in LSingleton<MHerosoul>.Instance.mChapterSoulHaveBuy)
            {
                if (id == mChapterSoulID)
                {
                    haveBuy = true;
                    break;
                }
            }
            // The exchange button is enabled only when the stage is cleared and the spirit has not
            // been bought yet.
            btnChapterSoulExchange.Enable = (haveBuy ? false : isBuy);
            // If already bought, the button is disabled and shows the have-bought text. If not
            // bought and the stage is cleared, it is enabled. If not bought and not cleared, it is
            // disabled.
            btnChapterSoulExchange.Text = (haveBuy ? LSingleton<MCsv>.Instance.Str("cs_exchange_have_buy"):LSingleton<MCsv>.Instance.Str("cs_exchange"));
            #endregion
        }
    }

    //request info没有回来前锁住
    public void EnableExchangeButton(bool isEnable)
    {
        // The button exists only once the reel page has been built.
        if (btnChapterSoulExchange!=null)
            btnChapterSoulExchange.Enable = isEnable;
    }

    public void ChapterSoulBuySuccess()
    {
        // The button is used without a null check, so the reel page must have been built.
        btnChapterSoulExchange.Enable = false;
        btnChapterSoulExchange.Text = LSingleton<MCsv>.Instance.Str("cs_exchange_have_buy");
    }

    /// <summary>
    /// Replaces the reel page with the result grid. Nothing happens if the window is not built.
    /// </summary>
    public void ReelResult(List<SoulReelMsg.Soul> souls)
    {
        if (mMainPanel == null || mMainPanel.GameObj == null)
            return;

        if (mReelRoot != null)
            GameObject.DestroyImmediate(mReelRoot);

        if (mReelResultRoot != null)
            GameObject.DestroyImmediate(mReelResultRoot);

        mReelResultRoot = FUITool.AddEmptyObject(mMainPanel.GameObj, "result");

        FUIPanel commonPanel = new FUIPanel(mReelResultRoot, "common", 5003);
        commonPanel.LocalScal = new Vector3(1200, 602, 0);
        commonPanel.LocalPosition = new Vector3(0, -43, 0);

        FUISprite backsprite = FUISprite.Create(commonPanel.GetAnchor(UIWidget.Pivot.TopRight), 5005, null, UIWidget.Pivot.TopLeft);
        backsprite.LocalScal = new Vector3(commonPanel.LocalScal.x - 20, 46);
        backsprite.LocalPosition = new Vector3(0, -22, 0);

        FUISprite backsprite1 = FUISprite.Create(commonPanel.GetAnchor(UIWidget.Pivot.Bottom), 5007, null);
        backsprite1.LocalScal = new Vector3(commonPanel.LocalScal.x - 20, 37);
        backsprite1.LocalPosition = new Vector3(0, 15);

        FUIPanel tempPanel = new FUIPanel(commonPanel.GameObj, "result", 5004);
        tempPanel.LocalScal = new Vector3(1150, 540);
        tempPanel.LocalPosition = new Vector3(0, 10);

        FUISprite image = FUISprite.Create(tempPanel.GetAnchor(UIWidget.Pivot.TopRight), 5006, null);
        image.LocalScal = new Vector3(tempPanel.LocalScal.x - 20, 15);

        // Header showing how many spirits were received.
        new FUILabel(tempPanel.GameObj, string.Format(LSingleton<MCsv>.Instance.Str("herosoul_text5"), souls.Count), 11101715,
            new FVector2(0, 230), UIWidget.Pivot.TopLeft);

        //重抽
        FUIButton reel = new FUIButton(tempPanel.GameObj,
                                       3075,
                                       3072,
                                       2071, "");
        reel.LocalPosition = new Vector3(420, -210);
        reel.FrontSprite.LocalPosition = new Vector3(-58, 0);

        new FUILabel(reel.GameObj, LSingleton<MCsv>.Instance.Str("herosoul_text6"), 11102315, new FVector2(15, 1), UIWidget.Pivot.TopLeft);

        // Rebuilds the reel page on release.
        reel.AddEvent(FEventType.OnPress, OnReturnReel);

        FUIButton minder = new FUIButton(tempPanel.GameObj, 
                                         3075,
                                         3072,
                                         2072, "");
        minder.LocalPosition = new Vector3(-420, -210);
        minder.FrontSprite.LocalPosition = new Vector3(-58, 0);

        new FUILabel(minder.GameObj, LSingleton<MCsv>.Instance.Str("herosoul_text7"), 11102315, new FVector2(15, 1), UIWidget.Pivot.TopLeft);
        // When the partner function is locked, the button stays visible but disabled.
        if (!LSingleton<MTask>.Instance.FuncIsOpen(EFunction.Partner))
            minder.Enable = false;
        else
            minder.AddEvent(FEventType.OnPress, OnGoPackage);

        Vector3 pos = new Vector3(-435, 115);

        int index = 0;
        foreach (var soulmsg in souls)
        {
            // soulmsg.id is a role attribute row id. Dividing it by 100 gives the actor row, so
            // 100301 maps to 1003.
            ECsvRoleAttr tempCsv = LSingleton<MCsv>.Instance.Get<ECsvRoleAttr>((uint)soulmsg.id);
            // The actor id is the role attribute id divided by 100.
            ECsvActor tempActor = (ECsvActor)LSingleton<MCsv>.Instance.Get<ECsvActor>((uint)soulmsg.id / 100);

            // The name uses the font for the spirit's star, with star 1 at FONTS[0].
            FUIButton sendButton = new FUIButton(tempPanel.GameObj, 5004, tempActor.ico,
                                                 tempActor.title, FONTS[tempCsv.star - 1]);
            sendButton.BackSprite.LocalScal = new Vector3(165, 175);
            sendButton.MiddleSprite.LocalPosition = new Vector3(0, 20);
            sendButton.Label.LocalPosition = new Vector3(0, -55);
            sendButton.LocalPosition = pos;

            // The tips open with the spirit's package position.
            sendButton.AddEvent(FEventType.OnPress, OnSoulInfo, soulmsg.pos);

            FUISprite imageStars = FUISprite.Create(sendButton.GetAnchor(UIWidget.Pivot.TopRight), 5006, null);
            imageStars.LocalScal = new Vector3(sendButton.BackSprite.LocalScal.x - 20, 15);
            imageStars.LocalPosition = new Vector3(0, 40);

            // Five results per row. After the fifth, the next row starts at y -70.
            if ((index + 1) % 5 == 0)
                pos = new Vector3(-435, -70);
            else
                pos += new Vector3(220, 0);
            index++;
        }
    }

    /// <summary>
    /// Opens on press-down with the package position, and -1 as the second argument.
    /// </summary>
    public void OnSoulInfo(object obj, object args, object backargs)
    {
        if (!(bool)backargs) return;
        int soulpos = (int)args;
        TipsSingleton<UIHerosoulTips>.Instance.ShowWithIndex(soulpos, -1);
    }

    /// <summary>
    /// Runs on press-down and only opens a confirmation. args is the pull count, the price is the
    /// common reel cost times that count, and confirming calls OnReel with the same count. A cost
    /// of 20 and 10 pulls asks for 200 diamonds.
    /// </summary>
    public void OnDiamondTipsCommon(object obj, object args, object backargs)
    {
        if (!(bool)backargs) return;
        int tens = (int)args;
        //calculate needcost
        ECsvSoulReel tempSoulReel = LSingleton<MCsv>.Instance.Get<ECsvSoulReel>((uint)(LSingleton<MHerosoul>.Instance.mReelMask * 10 + 1));

        // Total diamonds are the common reel cost times the pull count.
        int cost = tempSoulReel.cost * tens;

        // With too few diamonds, no confirmation opens.
        if (!SCommon.MoneyCostEnough(SCommon.Money.diamond, cost))
        {
            return;
        }

        ErrorSingleton<UIHintWindow>.Instance.CreateHintWindow(
            string.Format(LSingleton<MCsv>.Instance.Str("herosoul_tips3"), cost, tens),
            this.OnReel, tens, null, "", "", "", NoMoreTipType.Herosoul_Reel);
        return;
    }

    /// <summary>
    /// Same flow as OnDiamondTipsCommon for the mind reel, with OnMindReel as the confirm handler.
    /// </summary>
    public void OnDiamondTipsMind(object obj, object args, object backargs)
    {
        if (!(bool)backargs) return;
        int tens = (int)args;
        //calculate needcost
        int cost = 0;

        bool bDiscount = false;

        var act = LSingleton<MDynamicAct>.Instance.Get(EDynamicActType.MindSoul_Reel);
        if (act != null && act.state == EDynamicActState.Progress
            && act.info != null)
        {
            if (act.jsonOfInfo.Contains("discount"))
            {
                bDiscount = true;
                // The discount is a price per pull, so it is multiplied by the count.
                cost = act.jsonOfInfo["discount"].ToInt32() * tens;
            }
        }

        // Without a running discount, the mind reel table cost is used.
        if (!bDiscount)
        {
            ECsvSoulReel tempSoulReel = LSingleton<MCsv>.Instance.Get<ECsvSoulReel>((uint)(LSingleton<MHerosoul>.Instance.mReelMask * 10 + 2));

            // A table cost of 30 and 10 pulls give 300. A running discount of 25 would have given
            // 250.
            cost = tempSoulReel.cost * tens;

        }

        if (!SCommon.MoneyCostEnough(SCommon.Money.diamond, cost))
        {
            return;
        }

        ErrorSingleton<UIHintWindow>.Instance.CreateHintWindow(
            string.Format(LSingleton<MCsv>.Instance.Str("herosoul_tips3"), cost, tens), 
            this.OnMindReel, tens, null, "", "", "", NoMoreTipType.Herosoul_Reel);
        return;
    }

    /// <summary>
    /// Common reel request, type 1, with the pull count from args.
    /// </summary>
    public void OnReel(object obj, object args, object backargs)
    {
        // The hint window confirms with false here. A true value, also the button press-down, is
        // ignored.
        if ((bool)backargs) return;
        int reeltype = (int)args;

        //disable buttons
        if (LSingleton<CHerosoul>.Instance.SoulReel(1, reeltype) == 0)
        {
            // After a request that returns 0, all reel buttons are disabled. They come back only
            // when the page is rebuilt.
            foreach (FUIButton button in mReelButtons)
            {
                button.Enable = false;
            }
            return;
        }
    }

    /// <summary>
    /// Mind reel request, type 2, with the same flow as OnReel.
    /// </summary>
    public void OnMindReel(object obj, object args, object backargs)
    {
        if ((bool)backargs) return;
        int reeltype = (int)args;

        //disable buttons
        if (LSingleton<CHerosoul>.Instance.SoulReel(2, reeltype) == 0)
        {
            foreach (FUIButton button in mReelButtons)
            {
                button.Enable = false;
            }
            return;
        }
    }

    /// <summary>
    /// Acts on release and rebuilds the reel page, which also drops the result root.
    /// </summary>
    public void OnReturnReel(object obj, object args, object backargs)
    {
        if ((bool)backargs) return;
        ShowReel();
    }

    /// <summary>
    /// On release, opens the partner window on its partner page. A locked function shows a message
    /// instead.
    /// </summary>
    public void OnGoPackage(object obj, object args, object backargs)
    {
        if ((bool)backargs) return;
        if (!LSingleton<MTask>.Instance.FuncIsOpen(EFunction.Partner))
        {
            LSingleton<UIErrorTips>.Instance.CreateMessageWindow(LSingleton<MCsv>.Instance.Str("PartnerHerosoul12"), true);
            return;
        }
        UISingleton<UIPartner>.Instance.Show(UIPartner.Page.PARTNER);
    }
    #endregion

    #region view
    /// <summary>
    /// View page root, and the per-page content object under mViewPanel.
    /// </summary>
    GameObject mViewRoot = null;
    GameObject mViewObj = null;

    FUIPanel mViewPanel = null;

    /// <summary>
    /// The five tab buttons, stored as objects and cast back in ChangeView.
    /// </summary>
    object[] mTab = new object[5];

    public void ShowView()
    {
        if (mViewRoot != null)
            GameObject.DestroyImmediate(mViewRoot);

        mViewRoot = FUITool.AddEmptyObject(mMainPanel.GameObj, "view");

        FUIPanel commonPanel = new FUIPanel(mViewRoot, "common", 5003);
        commonPanel.LocalScal = new Vector3(1200, 602, 0);
        commonPanel.LocalPosition = new Vector3(0, -43, 0);

        FUISprite backsprite = FUISprite.Create(commonPanel.GetAnchor(UIWidget.Pivot.TopRight), 5005, null, UIWidget.Pivot.TopLeft);
        backsprite.LocalScal = new Vector3(commonPanel.LocalScal.x - 20, 46);
        backsprite.LocalPosition = new Vector3(0, -22, 0);

        FUISprite backsprite1 = FUISprite.Create(commonPanel.GetAnchor(UIWidget.Pivot.Bottom), 5007, null);
        backsprite1.LocalScal = new Vector3(commonPanel.LocalScal.x - 20, 37);
        backsprite1.LocalPosition = new Vector3(0, 15);

        mViewPanel = new FUIPanel(commonPanel.GameObj, "viewinner", 5004);
        mViewPanel.LocalPosition = new Vector3(0, -10);
        mViewPanel.LocalScal = new Vector3(1150, 480);

        string[] tabtexts = new string[]{LSingleton<MCsv>.Instance.Str("PartnerHerosoul2"),
            LSingleton<MCsv>.Instance.Str("PartnerHerosoul3"),LSingleton<MCsv>.Instance.Str("PartnerHerosoul4"),
            LSingleton<MCsv>.Instance.Str("PartnerHerosoul5"),LSingleton<MCsv>.Instance.Str("PartnerHerosoul6")};
        Vector3 pos = new Vector3(-450, 261);
        // Five tabs 103 apart from x -450. Their middle sprite marks the selected tab.
        for (int i = 0; i < 5; ++i)
        {
            FUIButton tempButton = new FUIButton(mViewPanel.GameObj, 6027,
                                                 3021,
                                                 tabtexts[i],
                                                 11102315);
            tempButton.LocalPosition = pos;
            tempButton.MiddleSprite.Active = false;
            pos += new Vector3(103, 0);

            // The tab index is the event argument and also the view index given to GetViewSoul.
            tempButton.AddEvent(FEventType.OnPress, OnChangeView, i);
            mTab[i] = tempButton;
        }

        // Opens on the first tab at page 0.
        ChangeView(0);
    }

    public void OnChangeView(object obj, object args, object backargs)
    {
        if (!(bool)backargs) return;
        int index = (int)args;

        ChangeView(index);
    }

    /// <summary>
    /// Highlights the chosen tab and always starts that tab on page 0.
    /// </summary>
    public void ChangeView(int index)
    {
        for (int i = 0; i < mTab.Length; ++i)
        {
            FUIButton button = (FUIButton)mTab[i];
            if (index == i)
                button.MiddleSprite.Active = true;
            else
                button.MiddleSprite.Active = false;
        }
        ChangePage(index, 0);
    }

    public void OnChangePage(object obj, object args, object backargs)
    {
        if (!(bool)backargs) return;
        int index = (int)args;
        // Page arguments are packed as view * 100 + page, so 304 decodes to view 3, page 4. This
        // holds only while page stays below 100.
        int view = index / 100;
        int page = index - view * 100;
        ChangePage(view, page);
    }

    /// <summary>
    /// Despawns the previous models, replaces mViewObj, then draws the page returned by
    /// GetViewSoul(index, page).
    /// </summary>
    public void ChangePage(int index, int page)
    {
        // Actors from the previous page must be despawned before their parent object is destroyed.
        foreach (var actor in mActors)
        {
            EActor a = actor;
            AssetManager<ActorManager>.Instance.ReqDespawn(a);
        }
        mActors.Clear();

        if (mViewObj != null)
            GameObject.DestroyImmediate(mViewObj);

        mViewObj = FUITool.AddEmptyObject(mViewPanel.GameObj, "obj");

        int counttemp = 0;

        // counttemp receives the index of the last page.
        List<int> viewsoul = LSingleton<CHerosoul>.Instance.GetViewSoul(index, page, out counttemp);
        // An empty list leaves the view empty, without arrows or a page label.
        if (viewsoul == null || viewsoul.Count == 0)
            return;

        //pre button and next button
        if (page == 0)
        {
            // With counttemp 2 the pages are 0, 1 and 2: page 0 enables only next, page 2 only
            // previous, and page 1 both. When counttemp is 0, both arrows on page 0 are disabled.
            FUIButton next = new FUIButton(mViewObj, 3063, "");
            next.LocalPosition = new Vector3(100, -240);
            if (counttemp > 0)
                next.AddEvent(FEventType.OnPress, OnChangePage, index * 100 + page + 1);
            else
                next.Enable = false;
            FUIButton pre = new FUIButton(mViewObj, 3062, "");
            pre.LocalPosition = new Vector3(-100, -240);
            pre.Enable = false;
        }
        else if (page == counttemp)
        {
            FUIButton next = new FUIButton(mViewObj, 3063, "");
            next.LocalPosition = new Vector3(100, -240);
            next.Enable = false;
            FUIButton pre = new FUIButton(mViewObj, 3062, "");
            pre.LocalPosition = new Vector3(-100, -240);
            pre.AddEvent(FEventType.OnPress, OnChangePage, index * 100 + page - 1);
        }
        else
        {
            FUIButton next = new FUIButton(mViewObj, 3063, "");
            next.LocalPosition = new Vector3(100, -240);
            next.AddEvent(FEventType.OnPress, OnChangePage, index * 100 + page + 1);
            FUIButton pre = new FUIButton(mViewObj, 3062, "");
            pre.LocalPosition = new Vector3(-100, -240);
            pre.AddEvent(FEventType.OnPress, OnChangePage, index * 100 + page - 1);
        }
        // pos lays out icon buttons, and prePos lays out model stages.
        Vector3 pos = new Vector3(-430, 90);
        Vector3 prePos = new Vector3(-400, 0);
        int indexTemp = 0;
        foreach (int templateID in viewsoul)
        {
            // Tabs 3 and 4 show models on stages, three across; the lower tabs show icon buttons,
            // four per row.
            if (index > 2)
            {
                int tempTemplateIDTemp = templateID * 100 + 1;
                ECsvRoleAttr tempCarRoleAttr = LSingleton<MCsv>.Instance.Get<ECsvRoleAttr>((uint)tempTemplateIDTemp);
                ECsvActor tempActorTemp = LSingleton<MCsv>.Instance.Get<ECsvActor>((uint)templateID);

                FUIPanel stagePanel = new FUIPanel(mViewObj, "stage", 13003);
                stagePanel.LocalScal = new Vector3(225, 385);
                stagePanel.LocalPosition = prePos;
                stagePanel.AddCollider();
                // Pressing a stage opens the tips for the first-level row.
                stagePanel.AddEvent(FEventType.OnPress, OnSoulTips, tempTemplateIDTemp);

                // name
                FUIPanel namePanel = new FUIPanel(stagePanel.GameObj, "name", 3059);
                namePanel.LocalPosition = new Vector3(0, -205);
                namePanel.LocalScal = new Vector3(280, 56);
                new FUILabel(namePanel.GameObj, tempActorTemp.title, FONTS[tempCarRoleAttr.star - 1], new FVector2(0, 0),
                             UIWidget.Pivot.TopLeft);

                //model
                EActor Modelactor = new EActor((uint)templateID, false);

                AssetManager<ActorManager>.Instance.UISpawn(Modelactor, stagePanel.transform,
                    new Vector2(-0.68f, -150));

                // Spawned actors are kept so ChangePage and BeforeDestoryUI can despawn them.
                mActors.Add(Modelactor);

                // Model tabs place stages at x -400, 0 and 400.
                prePos += new Vector3(400, 0);
            }
            else
            {
                int tempTemplateIDTemp = templateID * 100 + 1;
                ECsvRoleAttr tempCarRoleAttr = LSingleton<MCsv>.Instance.Get<ECsvRoleAttr>((uint)tempTemplateIDTemp);
                // (templateID * 100 + 1) / 100 gives templateID back, so the actor row is the
                // template id itself.
                ECsvActor tempActorTemp = LSingleton<MCsv>.Instance.Get<ECsvActor>((uint)tempTemplateIDTemp / 100);

                FUIButton button = new FUIButton(mViewObj, 5004, tempActorTemp.ico, tempActorTemp.title,
                                                 FONTS[tempCarRoleAttr.star - 1]);
                button.BackSprite.LocalScal = new Vector3(165, 175);
                button.MiddleSprite.LocalPosition = new Vector3(0, 20);
                button.Label.LocalPosition = new Vector3(0, -55);
                button.LocalPosition = pos;

                button.AddEvent(FEventType.OnPress, OnSoulTips, tempTemplateIDTemp);

                FUISprite imageStars = FUISprite.Create(button.GetAnchor(UIWidget.Pivot.TopRight), 5006, null);
                imageStars.LocalScal = new Vector3(button.BackSprite.LocalScal.x - 20, 15);
                imageStars.LocalPosition = new Vector3(0, 40);

                // Buttons sit at x -430, -140, 150 and 440. After the fourth, the next row starts
                // at (-430, -95).
                if ((indexTemp + 1) % 4 == 0)
                    pos = new Vector3(-430, -95);
                else
                    pos += new Vector3(290, 0);
            }
            indexTemp++;
        }
        // counttemp is the index of the last page, so both numbers are shown one-based.
        new FUILabel(mViewObj, string.Format("{0}/{1}",page + 1 , counttemp + 1), 10102315,
            new FVector2(0, -235), UIWidget.Pivot.TopLeft);
    }

    #endregion

    /// <summary>
    /// Models spawned for the view page. ChangePage and BeforeDestoryUI despawn them.
    /// </summary>
    List<EActor> mActors = new List<EActor>();
    #endregion
}
