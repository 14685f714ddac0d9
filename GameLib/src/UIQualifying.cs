/*
 * Runs a four-tab ranked-challenge window (main, charts, exchange, point) that sits on one base
 * panel and reads its data from MQualifying, CQualifying and MCsv. Every tab switch goes through
 * OnPageChange. It first tears down the outgoing tab's widgets and 3D actors, then calls that
 * tab's Show method. Show methods build the static frame and send a request through CQualifying.
 * The public Refresh and DoRefresh methods rebuild the data-driven parts from MQualifying and do
 * nothing when their tab's root object is absent. Actors spawned through ActorManager are held in
 * mActors, mCharts and mPointActor, and each must be despawned before its widgets are destroyed or
 * replaced.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using CYDATO;
using SoulProtocol;


/// <summary>
/// Singleton window whose fields are grouped per tab; a tab's widget references are only meaningful
/// while that tab is shown and are nulled or destroyed when it is left or the window closes.
/// </summary>
public class UIQualifying : CYDATO.UISingleton<UIQualifying>
{
    /// <summary>
    /// Tab identifiers; OnPageChange casts the label page index straight to this enum, so the order
    /// here must match the order of the labels array built in OnCreateUI.
    /// </summary>
    public enum Header
    {
        main,
        charts,
        exchange,
        point
    }

    #region ui global
    FUIPanel mBasePanel = null;
    /// <summary>
    /// Tab currently shown, as an int; OnPageChange reads it to know what to tear down before
    /// switching, and it starts at 0 (main).
    /// </summary>
    int mHeaderIndex = 0;
    /// <summary>
    /// Tab selected when the window is created; OnDestoryUI resets it to main, so it must be set
    /// again before each opening if another tab is wanted.
    /// </summary>
    public Header mStartIndex = Header.main;
    UILabelPage mLabelPage = null;
    #endregion

    #region charts
    FUIPanel mChartsPanel = null;
    FUIScrollGroup mChartsRankGroup = null;
    FUILabel mChartsShowRank = null;
    FUILabel mChartsSelfRank = null;
    /// <summary>
    /// Maps a 1-based chart rank to its row button so OnRankSelect can switch the highlight between
    /// rows; rebuilt in RefreshCharts.
    /// </summary>
    Dictionary<uint, object> mChartsCachedObj = new Dictionary<uint, object>();
    /// <summary>
    /// Rank of the selected chart row; 0 means no row is selected and no highlight has to be turned
    /// off.
    /// </summary>
    uint mChartsIndex = 0;
    /// <summary>
    /// While true, ShowCharts only sends a request and leaves the rows empty; RefreshCharts clears
    /// it, and OnReloginClear sets it back after a relogin.
    /// </summary>
    bool mFirstEnter = true;

    /// <summary>
    /// Column captions for the charts table; entry i is placed at mChartsOffset[i], so both arrays
    /// must keep the same length.
    /// </summary>
    string[] mChartsHeader = new string[] { LSingleton<MCsv>.Instance.Str("QualifyingRank", null), LSingleton<MCsv>.Instance.Str("name", null), LSingleton<MCsv>.Instance.Str("career", null), LSingleton<MCsv>.Instance.Str("forge_level", null), LSingleton<MCsv>.Instance.Str("force", null) };
    /// <summary>
    /// X positions of the five charts columns, shared by the header labels and every row cell so
    /// they line up.
    /// </summary>
    float[] mChartsOffset = new float[] { -320, -140, 40, 180, 320 };
    #endregion

    #region exchange
    FUIPanel mExchangePanel = null;
    FUIScrollGroup mExchangeGroup = null;
    GameObject mExchangeObj = null;
    /// <summary>
    /// Challenger models spawned on the main tab; entry i belongs to mChallengers[i] because the
    /// list is cleared before each rebuild.
    /// </summary>
    List<EActor> mActors = new List<EActor>();
    /// <summary>
    /// Model shown at the left of the charts tab for the first-ranked or clicked player; replaced
    /// on every selection.
    /// </summary>
    EActor mCharts = null;
    #endregion

    #region main
    FUIPanel mMainPanel = null;
    /// <summary>
    /// Rank-segment sprite ids, read as mRankAtlas[segment - 1], so GetRankSegment results used
    /// here must lie in 1..5.
    /// </summary>
    public int[] mRankAtlas = new int[] { 10088, 10087, 10086, 10085, 10084 };
    bool mMainFirstEnter = true;
    FUIScrollGroup mLogGroup = null;
    FUIButton mCreditSprite = null;
    FUIButton mFetchCreditButton = null;
    /// <summary>
    /// Position for the next global log label; reset in RefreshGlobalLog and moved 45 units down
    /// per line.
    /// </summary>
    Vector3 mLogPos;
    /// <summary>
    /// Cooldown reset button, present only while a cooldown is running; OnColdDownUpdate destroys
    /// it when the countdown reaches zero.
    /// </summary>
    FUIButton mColdDownButton = null;
    #endregion

    /// <summary>
    /// Local spawn position of each challenger model inside its challenger panel.
    /// </summary>
    Vector2 UIPos = new Vector2(0, -165);

    /// <summary>
    /// Label style ids; in the point list ranks 1 to 3 use firstId, twoId and threeId, the player's
    /// own row mainId and other rows otherId, while threeId and otherId also style caption and
    /// value labels.
    /// </summary>
    const int titleId   = 11101715;
    const int firstId   = 10101415;
    const int twoId     = 10102415;
    const int threeId   = 10101815;
    const int mainId    = 10101015;
    const int otherId   = 10102315;

    #region point
    /// <summary>
    /// Model of the row selected in the point list, despawned through PointDespawnActor before any
    /// replacement.
    /// </summary>
    EActor mPointActor = null;
    /// <summary>
    /// Container for the global log scroll group inside the main tab's right panel;
    /// RefreshGlobalLog does nothing without it.
    /// </summary>
    FUIPanel logPanel;
    /// <summary>
    /// Root of every point-tab object; DoRefreshMain, DoRefreshPoint and doShowLeftRole use a null
    /// value here as the sign that the point tab is not shown.
    /// </summary>
    GameObject mPointBase = null;
    /// <summary>
    /// Highlight bar, created on first selection and then moved to the y position of each selected
    /// point row.
    /// </summary>
    FUISprite mChooseSprite = null;
    FUIScrollGroup mPointGroup = null;
    FUILabel mRightNmaeLabel = null;
    FUILabel mRightTimeLabel = null;
    /// <summary>
    /// X positions of the five point columns; header labels sit directly on mPointBase, while row
    /// cells subtract the scroll group's 150 x offset so they land under the same headers.
    /// </summary>
    static readonly float[] mPoiuntRankPos = new float[] {-186, -30, 140, 300, 470 };

    FUILabel mainRankLabel = null;
    FUILabel mainPointLabel = null;
    FUILabel mainLastPointLabel = null;
    FUILabel mainLastRankLabel = null;

    /// <summary>
    /// Rank of the selected point row; 0 means none, and OnPressRole ignores clicks while it is 0.
    /// </summary>
    uint mPointLastChooseRank = 0;
    #endregion

    /// <summary>
    /// Builds the shell shared by all tabs: hides the main UI, registers the relogin reset, creates
    /// the base panel and label page, then selects mStartIndex.
    /// </summary>
    protected override void OnCreateUI()
    {
        LSingleton<CQualifying>.Instance.mMustOpen = false;
        CYDATO.MainSingleton<UIMain>.Instance.Active = false;
        // Registered under the window's name so a relogin runs OnReloginClear and the charts data
        // is requested again on the next visit.
        CYDATO.ErrorSingleton<UIRelogin>.Instance.RegModelClearFunc("UIQualifying", OnReloginClear);
        mBasePanel = FUI.NoSpritePanel(Center, "qualifying", new FVector4(1280, 720, 0, 0));
        CreateUiFrame();
        string[] labels = new string[]{ LSingleton<MCsv>.Instance.Str("QualifyingText0", null),
                                        LSingleton<MCsv>.Instance.Str("QualifyingText1", null),
                                        LSingleton<MCsv>.Instance.Str("QualifyingText2", null),
					   LSingleton<MCsv>.Instance.Str("QualifyingText18", null)
        };

        mLabelPage = new UILabelPage();
        // Create wires OnPageChange for tab clicks and OnClose for the close button; the returned
        // array's first button gets the credit tip attached.
        FUIButton[] resobj = mLabelPage.Create(mBasePanel.GameObj, labels, OnPageChange, OnClose);
        // On this first switch mHeaderIndex is still 0, so OnPageChange tries to tear down the
        // main tab, and its null checks skip objects that do not exist yet.
        mLabelPage.Chacge((int)mStartIndex);
        if (resobj != null)
            LSingleton<CTip>.Instance.Map(EN_TIP_TYPE.qualifying_credit, resobj[0], 66, 18, 3060);
        // Resource bar showing the player's credit at the top right of the window.
        new UIRes(WindowParent, new UIRes.EN_RES_TYPE[] { UIRes.EN_RES_TYPE.CREDIT }, new Vector2(470, 317));
    }


    /// <summary>
    /// Runs before the UI objects are destroyed, so every spawned model is returned to ActorManager
    /// while its transform still exists.
    /// </summary>
    protected override void BeforeDestoryUI()
    {
        foreach (EActor e in mActors)
            AssetManager<ActorManager>.Instance.ReqDespawn(e);
        if (mCharts != null)
        {
            AssetManager<ActorManager>.Instance.ReqDespawn(mCharts);
            mCharts = null;
        }
        PointDespawnActor();
    }

    /// <summary>
    /// Resets tab state so the next opening starts on a clean main tab; mFirstEnter is not reset
    /// here, so after the first data load a reopened charts tab fills from cached data at once.
    /// </summary>
    protected override void OnDestoryUI()
    {
        mBasePanel = null;
        mHeaderIndex = 0;
        mChartsPanel = null;
        mChartsCachedObj.Clear();
        mChartsIndex = 0;
        mStartIndex = Header.main;
        mMainFirstEnter = true;
        mActors.Clear();
        mCharts = null;
        PointOnDestory();
        // Fires the CloseUi trigger with the argument 13 once all state is cleared.
        LSingleton<CTrigger>.Instance.Trigger(ETriggerType.CloseUi, 13);
    }

    /// <summary>
    /// With backargs true it only plays animation 7 on the close button; with false it re-enables
    /// the main UI, flags a player close and destroys this window.
    /// </summary>
    public void OnClose(object obj, object args, object backargs)
    {
        if ((bool)backargs)
        {
            FUIButton b = (FUIButton)obj;
            FUITool.UIAnimation(b.transform, 7u);
        }
        else
        {
            CYDATO.MainSingleton<UIMain>.Instance.Active = true;
            mIsPlayerClose = true;
            DestoryUI();
        }
    }

    /// <summary>
    /// Switches tabs in two phases: tear down whatever mHeaderIndex names, then record the new
    /// index and build the chosen tab.
    /// </summary>
    public void OnPageChange(int index)
    {
        // An out-of-range mHeaderIndex hits the default branch and returns before mHeaderIndex
        // changes, so no new tab is built.
        switch((Header)mHeaderIndex)
        {
            case Header.main:
                foreach (EActor e in mActors)
                    AssetManager<ActorManager>.Instance.ReqDespawn(e);
                mActors.Clear();
                // DestroyImmediate removes the old panel at once, before the next tab creates
                // panels under the same anchor.
                if (mMainPanel != null && mMainPanel.GameObj != null)
                    GameObject.DestroyImmediate(mMainPanel.GameObj);
                break;
            case Header.charts:
                // mCharts keeps its reference here; RefreshCharts and OnRankSelect check
                // mCharts.xform before despawning it again.
                if (mCharts != null)
                    AssetManager<ActorManager>.Instance.ReqDespawn(mCharts);
                if (mChartsPanel != null && mChartsPanel.GameObj != null)
                    GameObject.DestroyImmediate(mChartsPanel.GameObj);
                break;
            case Header.exchange:
                if (mExchangePanel != null && mExchangePanel.GameObj != null)
                    GameObject.DestroyImmediate(mExchangePanel.GameObj);
                break;
            case Header.point:
                // The point tab also clears its widget references, so late server callbacks
                // reaching DoRefreshMain or DoRefreshPoint find mPointBase null and return.
                PointDespawnActor();
                if (mPointBase != null)
                {
                    GameObject.DestroyImmediate(mPointBase);
                }
                PointOnDestory();
                break;
            default:
                return;
        }
        // Stored before the Show call so state checks made during the build see the new tab.
        mHeaderIndex = index;
        switch((Header)index)
        {
            case Header.main:
                ShowMain();
                break;
            case Header.charts:
                ShowCharts();
                break;
            case Header.exchange:
                ShowExchange();
                break;
            case Header.point:
                ShowPoint();
                break;
        }
    }

    public void OnReloginClear() { mFirstEnter = true; }

    #region charts
    /// <summary>
    /// Sends the charts request and builds the static frame; rows appear either at once, when data
    /// was loaded before, or when RefreshCharts runs later.
    /// </summary>
    public void ShowCharts()
    {
        // The refresh button sends ChartsInfo(true); entering the tab sends false.
        LSingleton<CQualifying>.Instance.ChartsInfo(false);

        mChartsPanel = new FUIPanel(mBasePanel.GetAnchor(UIWidget.Pivot.Center), "chartsPanel",5003);
        mChartsPanel.LocalScal = new Vector3(1200, 602, 0);
        mChartsPanel.LocalPosition = new Vector3(0, -50, 0);
		
		FUISprite line_up = FUISprite.Create(mChartsPanel.GetAnchor(UIWidget.Pivot.Top), 5005);
        line_up.LocalScal = new Vector3(mChartsPanel.LocalScal.x - 20, 46);
		line_up.LocalPosition = new Vector3( 0, -22, 0);
		
		FUISprite line_down = FUISprite.Create(mChartsPanel.GetAnchor(UIWidget.Pivot.Bottom), 5007);
        line_down.LocalScal = new Vector3(mChartsPanel.LocalScal.x - 20, 37);
        line_down.LocalPosition = new Vector3(0, 15);

        // Drag area on the left; its OnDrag handler turns the displayed model.
        FUIPanel showPanel = new FUIPanel(mChartsPanel.GameObj, "showPanel", 9053);
        showPanel.LocalPosition = new Vector3(-420, 50);
        showPanel.Sprite.LocalScal = new Vector3(324, 317, 1);
        showPanel.Sprite.LocalScal = new Vector3(324, 317, 1);
        showPanel.AddCollider();
        showPanel.AddEvent(FEventType.OnDrag, OnDarg);

        FUIPanel showRankBack = new FUIPanel(showPanel.GameObj, "bk", 9082);
        showRankBack.LocalScal = new Vector3(150, 60);
        showRankBack.LocalPosition = new Vector3(0, 210);

        // Starts with "1" formatted into RankNum; RefreshCharts and OnRankSelect overwrite it.
        mChartsShowRank = new FUILabel(showPanel.GameObj, String.Format(LSingleton<MCsv>.Instance.Str("RankNum"), "1"), 11102315, new FVector2(0, 210), UIWidget.Pivot.Center);

        FUIButton viewNewbie = new FUIButton(showPanel.GameObj, 3072, LSingleton<MCsv>.Instance.Str("shuaxin"), 12101612);
		viewNewbie.LocalPosition = new Vector3(0f, -260f);
		viewNewbie.AddEvent(FEventType.OnPress, OnChartsRefresh, null);

        FUIPanel rankTitle = new FUIPanel(mChartsPanel.GameObj, "rank", 5004);
        rankTitle.LocalScal = new Vector3(809, 523);
        rankTitle.LocalPosition = new Vector3(150, 17);
        // X positions of the separators between columns; the loop draws one only for i below
        // Length - 1, so this needs one entry fewer than mChartsHeader.
        float[] offset = new float[] { -250, -30, 110, 250 };
        for (int i = 0; i < mChartsHeader.Length; ++i)
        {
            new FUILabel(rankTitle.GameObj, mChartsHeader[i], titleId, new FVector2(mChartsOffset[i], 215), UIWidget.Pivot.Center);
            if (i < mChartsHeader.Length - 1)
            {
                FUISprite line = FUISprite.Create(rankTitle.GameObj, 14010, new FVector2(offset[i], -3.8f));
                line.LocalScal = new Vector3(4, 507);
            }
        }

        // Vertical scroll group holding the rank rows built by RefreshCharts.
        mChartsRankGroup = new FUIScrollGroup(rankTitle.GameObj,
            new Vector2(-150, 215), new Vector4(141.4f, -246.5f, 840, 454.2f), new Vector2(5, 5), FUIScrollGroup.STYLE.VERTICLE);

        FUILabel mychart = new FUILabel(mChartsPanel.GameObj, LSingleton<MCsv>.Instance.Str("SelfRank") + ":", threeId, new FVector2(140, -265), UIWidget.Pivot.Center);
        LUtil.UseVariable(mychart);
        mChartsSelfRank = new FUILabel(mChartsPanel.GameObj, "0", otherId, new FVector2(195, -265), UIWidget.Pivot.West);
        // On later visits cached chart data is shown straight away instead of waiting for a reply.
        if (!mFirstEnter)
            RefreshCharts();
    }


    /// <summary>
    /// Rebuilds up to 100 rows from MQualifying.mCharts, keyed by rank from 1; the loop stops at
    /// the first missing rank, so ranks after a gap are not shown. It then shows the rank-1
    /// player's model.
    /// </summary>
    public void RefreshCharts()
    {
        // Returns when the charts tab is not built, for example when data arrives while another
        // tab is shown.
        if (mChartsPanel == null || mChartsPanel.GameObj == null)
            return;
        // From now on ShowCharts fills the rows immediately on entry.
        mFirstEnter = false;
        // Row objects are rebuilt, so the old rank-to-row map and the selection are discarded.
        mChartsCachedObj.Clear();
        mChartsRankGroup.Clear();
        mChartsIndex = 0;
        EChallenger firstRank = null;
        // Medal sprites for ranks 1 to 3, indexed as i - 1.
        int[] rankSpriteid = new int[] { 10076, 10077, 10078 };
        // Rows are 55 units apart starting at -58, so rank 3 sits at -58 - 2*55 = -168.
        float offY = -58;
        for (uint i = 1; i <= 100; ++i)
        {
            EChallenger challenger = null;
            if (!LSingleton<MQualifying>.Instance.mCharts.TryGetValue(i, out challenger))
            {
                break;
            }
            if (i == 1)
                firstRank = challenger;
            //add panel -------
            FUIButton panel = new FUIButton(mChartsRankGroup.GameObj, 10053, 10042, "", -1);
            panel.BackSprite.LocalScal = new Vector3(798, 55);
            panel.MiddleSprite.LocalScal = new Vector3(794, 51);
            // Even ranks hide the back sprite to give alternating stripes; the middle sprite is
            // the selection highlight and stays hidden until OnRankSelect.
            if (i % 2 == 0)
                panel.BackSprite.Active = false;
            panel.MiddleSprite.Active = false;
            panel.LocalPosition = new Vector3(150, offY);
            //---add element
            int fontSprte = (challenger.id == LSingleton<MRole>.Instance.eActor.id) ? 10111810 : otherId;
            // Ranks 1 to 3 get a medal sprite in the rank column; lower ranks get their number.
            if (i <= 3) //top icon
                FUISprite.Create(panel.GameObj, rankSpriteid[i - 1], new FVector2(mChartsOffset[0], 0), UIWidget.Pivot.Center);
            else
                new FUILabel(panel.GameObj, i.ToString(), fontSprte, new FVector2(mChartsOffset[0], 0), UIWidget.Pivot.Center);
            new FUILabel(panel.GameObj, challenger.nick, fontSprte, new FVector2(mChartsOffset[1], 0), UIWidget.Pivot.Center);

            if (challenger.vip != 0)
            {
                FUISprite.Create(panel.GameObj, 10079, new FVector2(-222, -2), UIWidget.Pivot.Center);
            }
            // The career enum name is used as the string key for the localized career text.
            new FUILabel(panel.GameObj, LSingleton<MCsv>.Instance.Str(((SCommon.Career)challenger.actorId).ToString()), fontSprte, new FVector2(mChartsOffset[2], 0), UIWidget.Pivot.Center);
            new FUILabel(panel.GameObj, challenger.level.ToString(), fontSprte, new FVector2(mChartsOffset[3], 0), UIWidget.Pivot.Center);
            new FUILabel(panel.GameObj, challenger.combat.ToString(), fontSprte, new FVector2(mChartsOffset[4], 0), UIWidget.Pivot.Center);
            panel.AddCollider();

            // The rank is passed as a boxed uint, which OnRankSelect casts back.
            panel.AddEvent(FEventType.OnClick, OnRankSelect, i);

            mChartsRankGroup.AddObject(panel.GameObj);
            mChartsCachedObj[i] = panel;
            offY -= 55;
        }
        mChartsSelfRank.text = LSingleton<MQualifying>.Instance.mRank.ToString();
        //display first rank
        if (mCharts != null)
        {
            if (mCharts.xform != null)
            {
                AssetManager<ActorManager>.Instance.ReqDespawn(mCharts);
            }
            mCharts = null;
        }
        // With no rank-1 entry no model is shown and the rank label keeps its previous text.
        if (firstRank == null)
            return;
        mCharts = new EActor(firstRank);
        Vector2 pos1 = new Vector2(-420f, -100f);
        AssetManager<ActorManager>.Instance.UISpawn(mCharts, mChartsPanel.transform, pos1);
        // Shows the player's rankex value, while OnRankSelect formats the row index.
        mChartsShowRank.text = String.Format(LSingleton<MCsv>.Instance.Str("RankNum"), firstRank.rankex.ToString());
    }

    /// <summary>
    /// Acts only when backargs is true and only sends the request; rows are not rebuilt here.
    /// </summary>
    public void OnChartsRefresh(object obj, object args, object backargs)
    {
		if (!(bool)backargs)
        	return;
        LSingleton<CQualifying>.Instance.ChartsInfo(true);
    }

    /// <summary>
    /// Clicking the selected row again does nothing. Otherwise it requests the player's details,
    /// moves the highlight and swaps the model; selecting rank 5 and then rank 2 hides row 5's
    /// middle sprite, shows row 2's and formats RankNum with 2.
    /// </summary>
    public void OnRankSelect(object obj, object args, object backargs)
    {
        uint index = (uint)args;
        if (index == mChartsIndex)
            return;
        // Rows exist only for ranks present in mCharts, so this key is found unless the dictionary
        // changed after the last RefreshCharts.
        EChallenger challenger = LSingleton<MQualifying>.Instance.mCharts[index];
        LSingleton<CFriend>.Instance.RoleDetail(challenger.id, null);
        // With mChartsIndex at 0 there is no old highlight to turn off.
        if (mChartsIndex != 0)
        {
            FUIButton oldobj = (FUIButton)mChartsCachedObj[mChartsIndex];
            oldobj.MiddleSprite.Active = false;
        }
        mChartsIndex = index;
        FUIButton newobj = (FUIButton)mChartsCachedObj[mChartsIndex];
        newobj.MiddleSprite.Active = true;
        mChartsShowRank.text = String.Format(LSingleton<MCsv>.Instance.Str("RankNum"), index);
        if (mCharts != null)
        {
            if (mCharts.xform != null)
                AssetManager<ActorManager>.Instance.ReqDespawn(mCharts);
            mCharts = null;
        }
        mCharts = new EActor(challenger);
        Vector2 pos1 = new Vector2(-420f, -100f);
        AssetManager<ActorManager>.Instance.UISpawn(mCharts, mChartsPanel.transform, pos1);
    }


    /// <summary>
    /// d holds the drag delta as a Vector2; the model turns about the world up axis by the negative
    /// horizontal delta, in degrees.
    /// </summary>
    void OnDarg(object obj, object arg, object d)
    {
        Vector2 v2 = (Vector2)d;
        if (mCharts != null && mCharts.xform != null)
        {
            Vector3 up = Vector3.up;
            mCharts.xform.Rotate(up, -v2.x);
        } 
    }
    #endregion

    #region exchange
    /// <summary>
    /// Requests exchange data and builds the frame, the rank header and an empty scroll group; the
    /// item cards come from RefreshExchange.
    /// </summary>
    public void ShowExchange()
    {
        LSingleton<CQualifying>.Instance.ExchangeInfo();
        mExchangePanel = new FUIPanel(mBasePanel.GetAnchor(UIWidget.Pivot.Center), "marketPanel", 5003);
        mExchangePanel.LocalScal = new Vector3(1200, 602, 0);
        mExchangePanel.LocalPosition = new Vector3(0, -43, 0);

        FUISprite line_up = FUISprite.Create(mExchangePanel.GetAnchor(UIWidget.Pivot.Top), 5005);
        line_up.LocalScal = new Vector3(mExchangePanel.LocalScal.x - 20, 46);
        line_up.LocalPosition = new Vector3(0, -22, 0);

        FUISprite line_down = FUISprite.Create(mExchangePanel.GetAnchor(UIWidget.Pivot.Bottom), 5007);
        line_down.LocalScal = new Vector3(mExchangePanel.LocalScal.x - 20, 37);
        line_down.LocalPosition = new Vector3(0, 15);

        // The rank widgets go under this holder so RefreshExchange can destroy and rebuild them as
        // one object.
        mExchangeObj = FUITool.AddEmptyObject(mExchangePanel.GameObj, "obj");
        uint rank = LSingleton<MQualifying>.Instance.mRank;

        FUIPanel rankPanel = new FUIPanel(mExchangeObj, "my rank", 9082);
        rankPanel.LocalScal = new Vector3(190, 60);
        rankPanel.LocalPosition = new Vector3(-475, 265);

        new FUILabel(rankPanel.GameObj, LSingleton<MCsv>.Instance.Str("SelfRank") + ":", threeId, new FVector2(-21, 0), UIWidget.Pivot.Center);
        new FUILabel(rankPanel.GameObj, rank.ToString(), otherId, new FVector2(25, 0), UIWidget.Pivot.West);

        // The segment picks the "rank" + segment string key and is compared with item conditions
        // in RefreshExchange.
        int rankSegment =  LSingleton<CQualifying>.Instance.GetRankSegment(LSingleton<MQualifying>.Instance.mRank);
        FUIPanel rankPanel1 = new FUIPanel(mExchangeObj, "rank", 9082);
        rankPanel1.LocalScal = new Vector3(205, 60);
        rankPanel1.LocalPosition = new Vector3(-240, 265);

        new FUILabel(rankPanel1.GameObj, LSingleton<MCsv>.Instance.Str("RankLv") + ":", threeId, new FVector2(-35, 0), UIWidget.Pivot.Center);

        new FUILabel(rankPanel1.GameObj, LSingleton<MCsv>.Instance.Str("rank" + rankSegment), otherId, new FVector2(19, 0), UIWidget.Pivot.West);

        // Parented to the panel itself rather than mExchangeObj, so this button survives
        // RefreshExchange.
        FUIPanel rankPanelMes = new FUIPanel(mExchangePanel.GameObj, "rank", 9082);
        rankPanelMes.LocalScal = new Vector3(120, 60);
        rankPanelMes.LocalPosition = new Vector3(-50, 265);

        FUIButton look = new FUIButton(rankPanelMes.GameObj, 10071, LSingleton<MCsv>.Instance.Str("RankMessage"), otherId);
        look.LocalPosition = new Vector3(0, 0, 0);
        // The back sprite's width follows the label's width.
        look.BackSprite.LocalScal = new Vector3(look.Label.LocalScal.x, 1f, 1f);
        look.BackSprite.transform.localPosition = new Vector3(0, -14, -245);
        look.Label.transform.localPosition = new Vector3(0f, 0f, -245f);
        look.AddEvent(FEventType.OnClick, OnLookRankMessage);
        look.BoxCollider.size = new Vector3(300, 50, 0);

        mExchangeGroup = new FUIScrollGroup(mExchangePanel.GetAnchor(UIWidget.Pivot.Center),
            new Vector2(-285.0001f, 362.9f), new Vector4(293, -384, 1117.56f, 531), new Vector2(5, 5), FUIScrollGroup.STYLE.VERTICLE);
    }


    void OnLookRankMessage( object obj, object args, object backargs )
	{
		UIQualifyingRankTips.Instance.CreateUI();
	}


    /// <summary>
    /// Rebuilds the rank header and one card per exchange entry. Each card shows the item, its
    /// limit and price, and a buy button that is disabled when the rank, limit or credit rule
    /// fails.
    /// </summary>
    public void RefreshExchange()
    {
        if (mExchangePanel == null || mExchangePanel.GameObj == null)
            return;
        // Destroys the rank widgets from ShowExchange or an earlier refresh before recreating
        // them.
        if (mExchangeObj != null)
            GameObject.DestroyImmediate(mExchangeObj);
        mExchangeObj = FUITool.AddEmptyObject(mExchangePanel.GameObj, "obj");
        /////////////rank message///////////
        uint rank = LSingleton<MQualifying>.Instance.mRank;

        FUIPanel rankPanel = new FUIPanel(mExchangeObj, "my rank", 9082);
        rankPanel.LocalScal = new Vector3(190, 60);
        rankPanel.LocalPosition = new Vector3(-475, 265);

        new FUILabel(rankPanel.GameObj, LSingleton<MCsv>.Instance.Str("SelfRank") + ":", threeId, new FVector2(-21, 0), UIWidget.Pivot.Center);
        new FUILabel(rankPanel.GameObj, rank.ToString(), otherId, new FVector2(25, 0), UIWidget.Pivot.West);

        int rankSegment = LSingleton<CQualifying>.Instance.GetRankSegment(LSingleton<MQualifying>.Instance.mRank);
        FUIPanel rankPanel1 = new FUIPanel(mExchangeObj, "rank", 9082);
        rankPanel1.LocalScal = new Vector3(205, 60);
        rankPanel1.LocalPosition = new Vector3(-240, 265);

        new FUILabel(rankPanel1.GameObj, LSingleton<MCsv>.Instance.Str("RankLv") + ":", threeId, new FVector2(-35, 0), UIWidget.Pivot.Center);

        new FUILabel(rankPanel1.GameObj, LSingleton<MCsv>.Instance.Str("rank" + rankSegment), otherId, new FVector2(19, 0), UIWidget.Pivot.West);
        ///////////////////////////////////
        mExchangeGroup.Clear();
        // Cards are laid out three per row from (-90, -255), with counter tracking how many were
        // placed.
        Vector3 upos = new Vector3(-90f, -255f);
        int counter = 0;
        foreach (ECsvBase b in LSingleton<MCsv>.Instance.GetDict<ECsvExchangeTable>().Values)
        {
            ECsvExchangeTable data = (ECsvExchangeTable)b;
            uint id = data.id;
            // Only exchange ids from 2000 to 2999 appear on this tab.
            if (id / 1000 != 2)
                continue;
            Dictionary<uint, ECsvBase> items = LSingleton<MCsv>.Instance.GetDict<ECsvItem>();
            uint item = 0;
            // The reward item depends on the player's sex: item1 for male, item2 otherwise.
            if (LSingleton<MRole>.Instance.eActor.sex == Sex.male)
                item = data.item1;
            else
                item = data.item2;
            // The item id must exist in the item table, or the dictionary lookup throws.
            int icon = ((ECsvItem)items[item]).icon;
            string itemName = ((ECsvItem)items[item]).name;
            uint limit = data.limit;
            SCommon.ExchangeCost costType = (SCommon.ExchangeCost)data.use_style;
            uint cost = data.use_num;
            string usestr = LSingleton<MCsv>.Instance.Str("score" + (int)costType) + ":";
            LUtil.UseVariable(usestr);
            SCommon.ExchangeRule ruleType = (SCommon.ExchangeRule)data.rule;
            FUIPanel item_panel = new FUIPanel(mExchangeGroup.GameObj, "itemPanel" + id, 5004);
            item_panel.LocalScal = new Vector3(342, 244);
            item_panel.LocalPosition = upos;

            FUISprite backTitle = FUISprite.Create(item_panel.GetAnchor(UIWidget.Pivot.Top), 5006);
            backTitle.LocalScal = new Vector3(item_panel.LocalScal.x - 20, 15);
            backTitle.LocalPosition = new Vector3(0, 2, 0);
		// Background frame chosen by the item's 1-based color, read as color - 1.
		int atlasType = UIBaseSystem.EQUIPMENT_BOTTOM[((ECsvItem)items[item]).color - 1];
            FUIButton itemImg = new FUIButton(item_panel.GameObj, atlasType, icon, "");
            itemImg.LocalPosition = new Vector3(-100, 40);
            itemImg.AddEvent(FEventType.OnClick, OnItemInfo, item);
			if (SConfig.IsEN()) 
			{
				FUILabel nameLabel = new FUILabel(item_panel.GameObj, itemName, titleId, UIWidget.Pivot.West, new FVector2(-30, 80));
				nameLabel.LocalScal = new Vector3(21, 25);
			} 
			else 
			{
				new FUILabel(item_panel.GameObj, itemName, titleId, UIWidget.Pivot.West, new FVector2(-30, 80));
			}
            uint count = 0;
            // Leaves count at 0 for items never exchanged.
            LSingleton<MQualifying>.Instance.mExchangeInfo.TryGetValue(id, out count);
            // Only limited items show their "(count/limit)" usage.
            if (ruleType != SCommon.ExchangeRule.unlimited)
            {
                new FUILabel(item_panel.GameObj, LSingleton<MCsv>.Instance.Str("limited_buy") + ":", threeId, UIWidget.Pivot.West, new FVector2(-30, 39f));
                new FUILabel(item_panel.GameObj, " (" + count + "/" + limit + ")", otherId, UIWidget.Pivot.West, new FVector2(30, 38));

            }
            SCommon.ExchangeCondition conditionsType = (SCommon.ExchangeCondition)data.Conditions1;
            uint conditionsValue = data.ConditionsLv1;

            new FUILabel(item_panel.GameObj, LSingleton<MCsv>.Instance.Str("limited_price") + ":", threeId, UIWidget.Pivot.West, new FVector2(-30, 5));

            FUILabel useLabel = new FUILabel(item_panel.GameObj, cost.ToString(), otherId, UIWidget.Pivot.West, new FVector2(35, 5));

            LUtil.UseVariable(useLabel);
            // A condition line appears only when the entry has a condition type.
            if (conditionsType != SCommon.ExchangeCondition.unknow)
                new FUILabel(item_panel.GameObj, String.Format(LSingleton<MCsv>.Instance.Str("QualifyingExchageText1"), LSingleton<MCsv>.Instance.Str("rank" + conditionsValue)), 10102010, new FVector2(0, -28.5f), UIWidget.Pivot.Center);
            FUIButton buyButton = new FUIButton(item_panel.GameObj, 3072, 3075, 16003, LSingleton<MCsv>.Instance.Str("partner_duihuan"), 11102315); 
            
            buyButton.FrontSprite.LocalScal = new Vector3(40, 40);
            buyButton.FrontSprite.LocalPosition = new Vector3(-50, 0);
            buyButton.Label.LocalPosition = new Vector3(15f, 0f);
            buyButton.MiddleSprite.Active = false;
            buyButton.LocalPosition = new Vector3(0, -80);
            mExchangeGroup.AddObject(item_panel.GameObj);
            // The button is disabled when a nonzero condition value is below the player's segment.
            // With condition 3, segment 4 disables it and segment 2 leaves it enabled. It is also
            // disabled when credit is below the cost, or for limited items when the limit is used
            // up.
            bool success = true;
            if (conditionsValue != 0 && conditionsValue < rankSegment)
                success = false;
            if (ruleType == SCommon.ExchangeRule.unlimited)
            {
                if (LSingleton<MRole>.Instance.eEconomy.credit < cost)
                    success = false;
            }
            else
            {
                if (limit - count <= 0 || LSingleton<MRole>.Instance.eEconomy.credit < cost)
                    success = false;
            }

            // A disabled card shows the middle sprite, hides the back sprite and gets no click
            // handler; an enabled one passes its exchange id to OnExchange.
            if (!success)
            {
                buyButton.MiddleSprite.Active = true;
                buyButton.BackSprite.Active = false;
            }
            else
                buyButton.AddEvent(FEventType.OnClick, OnExchange, id);

            //adjust the position
            if (counter != 0 && (counter + 1) % 3 == 0)
            {
                int offY = (counter + 1) / 3;
                upos = new Vector3(-90f, -255 - offY * 265);
            }
            else
            {
                upos = upos + new Vector3(380, 0, 0);
            }
            counter++;
        }
    }

    /// <summary>
    /// Rebuilds the main tab through OnPageChange directly, without going through mLabelPage.
    /// </summary>
    void OnAddSpirit( object obj, object args, object backargs )
    {
        OnPageChange(0);
    }


    /// <summary>
    /// args is the item id given to the item image's click handler.
    /// </summary>
    public void OnItemInfo(object obj, object args, object backargs)
    {
		uint id = (uint)args;
		UIHerosoulMarketTips.Instance.mItemid = id;
		UIHerosoulMarketTips.Instance.CreateUI();
    }


    /// <summary>
    /// Shows a confirmation with the credit cost and item name; the exchange id travels as args to
    /// OnConfirmExchange.
    /// </summary>
    public void OnExchange(object obj, object args, object backargs)
    {
        uint index = (uint)args;
        ECsvExchangeTable data = LSingleton<MCsv>.Instance.Get<ECsvExchangeTable>(index);
        uint use = data.use_num;
        uint itemIndex = LSingleton<MRole>.Instance.eActor.sex == Sex.male ? data.item1 : data.item2;
		ECsvItem item = LSingleton<MCsv>.Instance.Get<ECsvItem>(itemIndex);
		UIHintWindow.Instance.CreateHintWindow(
			LSingleton<MCsv>.Instance.Str("ExchangeText1", use.ToString(), item.name), OnConfirmExchange, index, null, "", "", "", NoMoreTipType.Default, false); 
    }


    /// <summary>
    /// Proceeds only on confirmation, then checks credit, the purchase limit and the entry's
    /// condition before sending the exchange request, showing an error tip for a failed limit or
    /// condition.
    /// </summary>
    public void OnConfirmExchange(object obj, object args, object backargs)
    {
        if (!(bool)backargs)
            return;
        uint index = (uint)args;
        ECsvExchangeTable data = LSingleton<MCsv>.Instance.Get<ECsvExchangeTable>(index);
        uint use = data.use_num;
        uint limit = data.limit;
        // MoneyCostEnough decides on credit; on failure this method just returns.
        if (!SCommon.MoneyCostEnough(SCommon.Money.credit, (int)use))
        {
            return;
        }
        uint count = 0;
        LSingleton<MQualifying>.Instance.mExchangeInfo.TryGetValue(index, out count);

        if (data.rule != (uint)SCommon.ExchangeRule.unlimited)
        {
            // Applies only to limited entries; an unlimited rule skips the count check.
            if (limit - count == 0)
            {
                UIErrorTips.Instance.CreateMessageWindow(LSingleton<MCsv>.Instance.Str("error_num"), true, 1.5f);
                return;
            }
        }
        // A rank condition applies only for QualifyingCredit and uses the same segment comparison
        // as the card, while RoleLevel compares the condition value with the player's level.
        SCommon.ExchangeCondition conditionsType = (SCommon.ExchangeCondition)data.Conditions1;
        uint conditionsValue = data.ConditionsLv1;
        int rankSegment = LSingleton<CQualifying>.Instance.GetRankSegment(LSingleton<MQualifying>.Instance.mRank);
        if (conditionsType == SCommon.ExchangeCondition.QualifyingCredit)
        {
            if (conditionsValue < rankSegment)
            {
                UIErrorTips.Instance.CreateMessageWindow(LSingleton<MCsv>.Instance.Str("RankLimited"), true, 1.5f);
                return;
            }
        }
        else if (conditionsType == SCommon.ExchangeCondition.RoleLevel)
        {
            if (conditionsValue > LSingleton<MRole>.Instance.eActor.level)
            {
                UIErrorTips.Instance.CreateMessageWindow(LSingleton<MCsv>.Instance.Str("lv_need"), true, 1.5f);
                return;
            }
        }
        LSingleton<CQualifying>.Instance.Exchange(index);
    }
    #endregion

    #region main
    /// <summary>
    /// Builds the main tab's frame; the first visit sends QualifyingInfo(0) and waits, later visits
    /// call RefreshMain straight away.
    /// </summary>
    void ShowMain()
    {
        // The refresh button sends QualifyingInfo with 1 instead.
        if (mMainFirstEnter)
            LSingleton<CQualifying>.Instance.QualifyingInfo(0);

        mMainPanel = new FUIPanel(mBasePanel.GetAnchor(UIWidget.Pivot.Center), "mainPanel",5003);
        mMainPanel.LocalScal = new Vector3(1200, 600, 0);
        mMainPanel.LocalPosition = new Vector3(0, -45, 0);
		
		FUISprite line_up = FUISprite.Create(mMainPanel.GetAnchor(UIWidget.Pivot.Top), 5005);
        line_up.LocalScal = new Vector3(mMainPanel.LocalScal.x - 20, 46);
		line_up.LocalPosition = new Vector3( 0, -22, 0);

        FUIPanel leftPanel = new FUIPanel(mMainPanel.GameObj, "left",5004);
        leftPanel.LocalScal = new Vector3(320, 555, 0);
        leftPanel.LocalPosition = new Vector3(-420, 10, 0);
		
		FUISprite left_title = FUISprite.Create(leftPanel.GetAnchor(UIWidget.Pivot.Top), 5006);
		left_title.LocalScal = new Vector3(leftPanel.LocalScal.x-20, 15);
		
        FUIPanel rightPanel = new FUIPanel(mMainPanel.GameObj, "right", 5004);
        rightPanel.LocalScal = new Vector3(830, 555, 0);
        rightPanel.LocalPosition = new Vector3(167, 10, 0);

		FUISprite right_title = FUISprite.Create(rightPanel.GetAnchor(UIWidget.Pivot.Top), 5006);
		right_title.LocalScal = new Vector3(rightPanel.LocalScal.x-20, 15);

        if (!mMainFirstEnter)
            RefreshMain();
    }


    /// <summary>
    /// Rebuilds the whole main tab: the left side shows rank, remaining attempts, cooldown, credit
    /// bar and fetch button, the right side the challenger models, a refresh button and the log. It
    /// starts by replacing mMainPanel entirely.
    /// </summary>
    public void RefreshMain()
    {
        // Returns when the main tab is not built, so data arriving while another tab is shown
        // changes nothing.
        if (mMainPanel == null || mMainPanel.GameObj == null)
            return;
        if (mMainPanel != null && mMainPanel.GameObj != null)
            GameObject.DestroyImmediate(mMainPanel.GameObj);
        mMainPanel = new FUIPanel(mBasePanel.GetAnchor(UIWidget.Pivot.Center), "mainPanel",5003);
        mMainPanel.LocalScal = new Vector3(1200, 600, 0);
        mMainPanel.LocalPosition = new Vector3(0, -45, 0);
             
		FUISprite line_up = FUISprite.Create(mMainPanel.GetAnchor(UIWidget.Pivot.Top), 5005);
        line_up.LocalScal = new Vector3(mMainPanel.LocalScal.x - 20, 46);
		line_up.LocalPosition = new Vector3( 0, -22, 0);
		
        FUIPanel leftPanel = new FUIPanel(mMainPanel.GameObj, "left",5004);
        leftPanel.LocalScal = new Vector3(320, 555, 0);
        leftPanel.LocalPosition = new Vector3(-420, 10, 0);
		
		FUISprite left_title = FUISprite.Create(leftPanel.GetAnchor(UIWidget.Pivot.Top), 5006);
		left_title.LocalScal = new Vector3(leftPanel.LocalScal.x-20, 15);

        // Left-panel rows sit at 230, 170 and 110, moving 60 down each.
        float startHeight = 230;
        new FUILabel(leftPanel.GameObj, LSingleton<MCsv>.Instance.Str("SelfRank") + ":", threeId, new FVector2(-135, startHeight), UIWidget.Pivot.West);

        int rankSegment = LSingleton<CQualifying>.Instance.GetRankSegment(LSingleton<MQualifying>.Instance.mRank);

        // Segment sprite from mRankAtlas, so the segment must lie in 1..5.
        FUISprite.Create(leftPanel.GameObj, mRankAtlas[rankSegment - 1], new FVector2(-15, startHeight), UIWidget.Pivot.Center).LocalScal = new Vector3(40, 46);
        new FUILabel(leftPanel.GameObj, String.Format(LSingleton<MCsv>.Instance.Str("QualifyingText12"), LSingleton<MQualifying>.Instance.mRank), otherId, new FVector2(5, startHeight),UIWidget.Pivot.West);

        // Remaining attempts over the maximum: mCountMax 5 and mCount 2 give "3/5".
        string pNum = ((int)(LSingleton<MQualifying>.Instance.mCountMax - LSingleton<MQualifying>.Instance.mCount)).ToString() + "/" + LSingleton<MQualifying>.Instance.mCountMax.ToString();
        new FUILabel(leftPanel.GameObj, LSingleton<MCsv>.Instance.Str("PracticeNum") + " : [ffffff]" + pNum, threeId, new FVector2(-135, startHeight - 60), UIWidget.Pivot.West);
        // The buy-attempts button appears only when no attempts remain.
        if (LSingleton<MQualifying>.Instance.mCountMax - LSingleton<MQualifying>.Instance.mCount == 0)
        {
            FUIButton am = new FUIButton(leftPanel.GameObj, 1054, "", -1);
            am.LocalPosition = new Vector3(85, startHeight-60);
            am.AddEvent(FEventType.OnPress, OnAddCount);
        }
        // Cleared so OnColdDownUpdate never touches a button from an earlier build; it is
        // recreated below only while a cooldown runs.
        mColdDownButton = null;
        // Players with the QUALIFY_CD_FREE privilege get no cooldown section at all.
        if (!LSingleton<CVip>.Instance.Validate(MVip.VIP_PRIVILEGE.QUALIFY_CD_FREE))
        {
            // Elapsed seconds since the cooldown tick; with mColdDown 600 and 150 elapsed the
            // label shows 450 seconds, while 0 or an elapsed time at or past mColdDown shows
            // 00:00:00 and no reset button.
            long coldSecond = LUtil.GetTime() - LSingleton<MQualifying>.Instance.mColdDownTick;
            string coldDownStr = "";
            bool haveColdDown = true;
            if (LSingleton<MQualifying>.Instance.mColdDown == 0 || coldSecond >= LSingleton<MQualifying>.Instance.mColdDown)
            {
                coldDownStr = "00:00:00";
                haveColdDown = false;
            }
            else
                coldDownStr = SCommon.FormatTime(LSingleton<MQualifying>.Instance.mColdDown - coldSecond);
            new FUILabel(leftPanel.GameObj, LSingleton<MCsv>.Instance.Str("QualifyingText9") + ":", threeId, new FVector2(-135, startHeight - 120), UIWidget.Pivot.West);
            // The label recalculates the countdown on every update through OnColdDownUpdate.
            new FUILabel(leftPanel.GameObj, coldDownStr, otherId, new FVector2(-30, startHeight - 120), UIWidget.Pivot.West).AddEvent(FEventType.OnUpdate, OnColdDownUpdate);
            if (haveColdDown)
            {
                mColdDownButton = new FUIButton(leftPanel.GameObj, 2082, "", -1);
                mColdDownButton.LocalPosition = new Vector3(85, startHeight - 120);
                mColdDownButton.AddEvent(FEventType.OnPress, OnColdDownReset);
            }
        }


        FUISprite.Create(leftPanel.GameObj, 5008, new FVector2(0, 45), UIWidget.Pivot.Center).LocalScal = new Vector3(270, 7);
        new FUILabel(leftPanel.GameObj, LSingleton<MCsv>.Instance.Str("QualifyingText11") + ":", threeId, new FVector2(-135, -20), UIWidget.Pivot.West);
        FUISprite.Create(leftPanel.GameObj, 2073, new FVector2(-138, -60), UIWidget.Pivot.West).LocalScal = new Vector3(275, 26);
        mCreditSprite = new FUIButton(leftPanel.GameObj,
           2074, string.Format("{0}/{1}", LSingleton<MQualifying>.Instance.mCurCredit,
            LSingleton<MQualifying>.Instance.mMaxCredit), 18102315);
        mCreditSprite.LocalPosition = new Vector3(-132, -61);
        mCreditSprite.BackSprite.Pivot = UIWidget.Pivot.West;
        mCreditSprite.BackSprite.LocalScal = new Vector3(265, 15);
        mCreditSprite.BackSprite.Type = UISprite.Type.Filled;
        mCreditSprite.BackSprite.FillDirection = UISprite.FillDirection.Horizontal;
        mCreditSprite.Label.LocalPosition = new Vector3(135, 0);
        // Bar width is 265 times the credit fraction: 30 of 100 gives 79.5. It is capped at 265,
        // and below 10 the bar sprite is hidden instead of drawn.
        float fillAmount = 265 * ((float)LSingleton<MQualifying>.Instance.mCurCredit / (float)LSingleton<MQualifying>.Instance.mMaxCredit);
        if (fillAmount > 265)
        {
            fillAmount = 265;
        }
        if (fillAmount < 10)
            mCreditSprite.BackSprite.Active = false;
        else
            mCreditSprite.BackSprite.LocalScal = new Vector3(fillAmount, 15);

        // Credit gain for the current rank, formatted into the QualifyingText line.
        int addSpeed = LSingleton<CQualifying>.Instance.GetCreditWithRank(LSingleton<MQualifying>.Instance.mRank);
        new FUILabel(leftPanel.GameObj, String.Format(LSingleton<MCsv>.Instance.Str("QualifyingText"), addSpeed.ToString()), 10102015, new FVector2(-140, -102), UIWidget.Pivot.West);
		new FUILabel(leftPanel.GameObj, LSingleton<MCsv>.Instance.Str("QualifyingText10"), 10102015, new FVector2(-140, -135), UIWidget.Pivot.West);

		mFetchCreditButton = new FUIButton(leftPanel.GameObj, 3072, 3075, 16003, LSingleton<MCsv>.Instance.Str("DailyDo"), 11102315);
		mFetchCreditButton.BackSprite.LocalScal = new Vector3(135,65);
		mFetchCreditButton.MiddleSprite.LocalScal = new Vector3(135,65);
		// The middle sprite marks the button as disabled when credit is 0, and OnFetchCredit tests
		// that same flag.
		if (LSingleton<MQualifying>.Instance.mCurCredit == 0)
			mFetchCreditButton.MiddleSprite.Active = true;
		else
			mFetchCreditButton.MiddleSprite.Active = false;
		mFetchCreditButton.FrontSprite.LocalScal = new Vector3(32, 39);
		mFetchCreditButton.FrontSprite.LocalPosition = new Vector3(-35, 0);
		mFetchCreditButton.Label.LocalPosition = new Vector3(10f, 0f);
		mFetchCreditButton.LocalPosition = new Vector3(-5, -210);
		mFetchCreditButton.AddEvent(FEventType.OnPress, OnFetchCredit);

        FUIPanel rightPanel = new FUIPanel(mMainPanel.GameObj, "right", 5004);
        rightPanel.LocalScal = new Vector3(830, 555, 0);
        rightPanel.LocalPosition = new Vector3(167, 10, 0);

	FUISprite right_title = FUISprite.Create(rightPanel.GetAnchor(UIWidget.Pivot.Top), 5006);
	right_title.LocalScal = new Vector3(rightPanel.LocalScal.x-20, 15);
        // Start positions by challenger count: one at x 0, two from -135, three from -270. Each
        // next one is 270 further right, so three sit at -270, 0 and 270, and the count must not
        // exceed three.
        Vector3[] posArray = new Vector3[] { new Vector3(0, 65, 0), new Vector3(-135f, 65f, 0), new Vector3(-270f, 65f, 0) };

        // Models from the previous build are despawned before new ones are spawned.
        foreach (EActor e in mActors)
            AssetManager<ActorManager>.Instance.ReqDespawn(e);
        mActors.Clear();
        // Name, rank and attack widgets are parented to this panel rather than to each challenger
        // panel.
        GameObject newPanel = FUITool.GetAPanel(rightPanel.GameObj, "new panel").gameObject;
        newPanel.transform.localPosition = new Vector3(0, 0, -200);

        if (LSingleton<MQualifying>.Instance.mChallengers.Count != 0)
        {
            Vector3 startPos = posArray[LSingleton<MQualifying>.Instance.mChallengers.Count - 1];
            for (int i = 0; i < LSingleton<MQualifying>.Instance.mChallengers.Count; ++i)
            {
            EChallenger eActor = LSingleton<MQualifying>.Instance.mChallengers[i];
            // The challenger's segment picks the rank sprite, so it must also lie in 1..5.
            int segment = LSingleton<CQualifying>.Instance.GetRankSegment(eActor.rankex);
            LUtil.UseVariable(segment);
            FUIPanel challengerObj = new FUIPanel(rightPanel.GameObj, "challengerObj", 5004);
            challengerObj.LocalScal = new Vector3(224, 384);
            challengerObj.AddCollider();
            // Clicking a challenger opens the prepare window with that challenger as defender.
            challengerObj.AddEvent(FEventType.OnClick, OnChallenge, eActor);
            challengerObj.LocalPosition = startPos;
            //back sprite ---- name
            FUIButton backSprite = new FUIButton(newPanel, 3059, eActor.nick, 11102315);
            backSprite.BackSprite.LocalScal = new Vector3(240, 56);
            backSprite.LocalPosition = new Vector3(startPos.x, 225);
            backSprite.BoxCollider.center = backSprite.BoxCollider.center;
            backSprite.BoxCollider.size = new Vector3(200, 56, 0);
            // Pressing the name bar requests that player's details by id.
            backSprite.AddEvent(FEventType.OnPress, OnLookPlayer, eActor.id);
            //back sprite ---rank
            FUIButton rankSprite = new FUIButton(newPanel, 3059, mRankAtlas[segment - 1], String.Format(LSingleton<MCsv>.Instance.Str("QualifyingText12"), eActor.rankex), 11102315);
            rankSprite.BackSprite.LocalScal = new Vector3(240, 56);
            rankSprite.MiddleSprite.LocalPosition = new Vector3(-70, 0);
            rankSprite.MiddleSprite.LocalScal = new Vector3(40, 46);
            rankSprite.LocalPosition = new Vector3(startPos.x, -95);
            FUIButton attackButton = new FUIButton(newPanel, 2064, 1052, "", -1);
            attackButton.BackSprite.LocalScal = new Vector3(250, 49);
                attackButton.MiddleSprite.LocalPosition = new Vector3(-50, 0);
                attackButton.LocalPosition = new Vector3(startPos.x, -42);
            new UIFontSprite(attackButton.GameObj, eActor.combat.ToString(), EFontSpriteStyle.Hurt, EFrontSprite.None);

            // mActors[i] is the model just added, because the list was cleared above and one model
            // is added per iteration.
            mActors.Add(new EActor(eActor));
            AssetManager<ActorManager>.Instance.UISpawn(mActors[i], challengerObj.transform, UIPos);
            startPos = startPos + new Vector3(270, 0, 0);
        }
        }
        FUIButton newbieSprite = new FUIButton(rightPanel.GameObj, 3072, 3075, LSingleton<MCsv>.Instance.Str("QualifyingText13"), 11102315);
        newbieSprite.BackSprite.LocalScal = new Vector3(135, 65);
		newbieSprite.MiddleSprite.LocalScal = new Vector3(135, 65);
		newbieSprite.MiddleSprite.Active = false;
        newbieSprite.LocalPosition = new Vector3(335, -210);
        newbieSprite.AddEvent(FEventType.OnPress, OnMainRefresh);

        // The log area is created last, then filled by RefreshGlobalLog.
        logPanel = new FUIPanel(rightPanel.GameObj, "log", 5004);
        logPanel.LocalPosition = new Vector3(-60, -208);
        logPanel.LocalScal = new Vector3(650, 115);
        RefreshGlobalLog();
    }


    /// <summary>
    /// Rebuilds the log list with at most 10 entries from mGlobalLogs. It returns without change
    /// when there are no logs or the main tab or log panel is missing, and clicking the list
    /// requests the full fight log.
    /// </summary>
    public void RefreshGlobalLog()
    {
        if (LSingleton<MQualifying>.Instance.mGlobalLogs == null ||
            LSingleton<MQualifying>.Instance.mGlobalLogs.Count <= 0)
            return;
        if (mMainPanel == null || mMainPanel.GameObj == null || logPanel == null || logPanel.GameObj == null)
            return;
        // The previous group is destroyed before a new one is made in the same panel.
        if (mLogGroup != null && mLogGroup.GameObj != null)
        {
            GameObject.DestroyImmediate(mLogGroup.GameObj);
        }
        mLogGroup = new FUIScrollGroup(logPanel.GameObj,
                   new Vector2(-135f, 215f), new Vector4(141.4f, -215f, 645f, 85f), new Vector2(5, 5), FUIScrollGroup.STYLE.VERTICLE);
        FUITool.AddEvent(mLogGroup.mColliderObject, FEventType.OnClick, OnFightLog);
        mLogPos = new Vector3(-180f, -190f);
        int count = LSingleton<MQualifying>.Instance.mGlobalLogs.Count;
        count = count > 10 ? 10 : count;
        for (int i = 0; i < count; ++i)
        {
            MQualifying.GlobalLog data = LSingleton<MQualifying>.Instance.mGlobalLogs[i];
            DateTime time = LUtil.UnixTime2DateTime(data.time);
            // Hours and minutes are zero-padded to two digits, so 9:05 becomes "09:05".
            String timeStr = (time.Hour < 10 ? ("0" + time.Hour) : ("" + time.Hour)) + ":" + (time.Minute < 10 ? ("0" + time.Minute) : ("" + time.Minute));

            FUILabel log = new FUILabel(mLogGroup.GameObj, String.Format(LSingleton<MCsv>.Instance.Str("QualifyingText17"), timeStr, data.winner, data.loser, data.rank),
                otherId, new FVector2(mLogPos.x, mLogPos.y), UIWidget.Pivot.West);
			// English builds use a smaller label scale for log lines.
			if (SConfig.IsEN())
			{
				log.LocalScal = new Vector3(17, 21);
			}
            mLogGroup.AddObject(log.transform.gameObject);
            mLogPos += new Vector3(0, -45);
            // Scrolls to the bottom after every added line, so the group ends at its last entry.
            mLogGroup.MoveToButtom();
        }
    }
    /// <summary>
    /// Updates the credit bar, fetch button state and "cur/max" text in place, without rebuilding
    /// the main tab; it does nothing if the bar was never built or has been destroyed.
    /// </summary>
    public void RefreshCredit()
    {
        if (mCreditSprite != null && mCreditSprite.GameObj != null)
        {
            float fillAmount = 265 * ((float)LSingleton<MQualifying>.Instance.mCurCredit / (float)LSingleton<MQualifying>.Instance.mMaxCredit);
			// Below 10 units the bar is hidden; otherwise it is shown again if needed and resized.
			if (fillAmount < 10)
				mCreditSprite.BackSprite.Active = false;
			else
			{
				if (!mCreditSprite.BackSprite.Active)
					mCreditSprite.BackSprite.Active = true;
				mCreditSprite.BackSprite.LocalScal = new Vector3(fillAmount, 15);
			}
			if (LSingleton<MQualifying>.Instance.mCurCredit == 0)
			    mFetchCreditButton.MiddleSprite.Active = true;
            else
				mFetchCreditButton.MiddleSprite.Active = false;
			 mCreditSprite.Label.text = string.Format("{0}/{1}", LSingleton<MQualifying>.Instance.mCurCredit,
                LSingleton<MQualifying>.Instance.mMaxCredit);
        }
    }

    /// <summary>
    /// Clicking the log list requests the fight log.
    /// </summary>
    void OnFightLog(object obj, object args, object backargs)
    {
        LSingleton<CQualifying>.Instance.FightLog();
    }

    void OnLookPlayer(object obj, object args, object backargs)
    {
        LSingleton<CFriend>.Instance.RoleDetail((uint)args, null);
    }

    /// <summary>
    /// Acts only when backargs is false, then builds a message with bought and maximum purchase
    /// counts and asks for confirmation.
    /// </summary>
    void OnAddCount(object obj, object args, object backargs)
    {
        if ((bool)backargs)
            return;
        string str = LSingleton<MCsv>.Instance.Str("QualiflyingBuyCountText1");
        str += string.Format(LSingleton<MCsv>.Instance.Str("QualiflyingBuyCountText6"), LSingleton<MQualifying>.Instance.mCountBuy, LSingleton<MQualifying>.Instance.mCountBuyMax);
        CYDATO.ErrorSingleton<UIHintWindow>.Instance.CreateHintWindow(str, OnConfirmBuyCount, null, null, "", "", "", NoMoreTipType.Default, false);
    }

    /// <summary>
    /// Proceeds only when backargs is false. Below the purchase limit it requires 50 diamonds and
    /// sends BuyCount; at the limit it shows a message chosen by VIP level: level 0, below the
    /// maximum, or at the maximum.
    /// </summary>
    void OnConfirmBuyCount(object obj, object args, object backargs)
    {
        if ((bool)backargs)
            return;
        if (LSingleton<MQualifying>.Instance.mCountBuy < LSingleton<MQualifying>.Instance.mCountBuyMax)
        {
            // When the diamond check fails the message box offers the VIP window through
            // OnShowVip.
            if (!LSingleton<CPackage>.Instance.ValidateMoney(50, SCommon.Money.diamond))
            {
                CYDATO.ErrorSingleton<UIMessageBox>.Instance.CreateMessageBox(LSingleton<MCsv>.Instance.Str("EpText6"), OnShowVip, null, "", LSingleton<MCsv>.Instance.Str("EpText7"), 0);
                return;
            }
            LSingleton<CQualifying>.Instance.BuyCount();
        }
        else
        {
            if (LSingleton<MVip>.Instance.mLv == 0)
                CYDATO.ErrorSingleton<UIMessageBox>.Instance.CreateMessageBox(LSingleton<MCsv>.Instance.Str("QualiflyingBuyCountText2"), OnShowVip, null, "", LSingleton<MCsv>.Instance.Str("EpText2"), 0);
            else if (LSingleton<MVip>.Instance.mLv < LSingleton<MVip>.Instance.mMaxLv)
                CYDATO.ErrorSingleton<UIMessageBox>.Instance.CreateMessageBox(LSingleton<MCsv>.Instance.Str("QualiflyingBuyCountText3"), OnShowVip, null, "", LSingleton<MCsv>.Instance.Str("EpText4"), 0);
            else if (LSingleton<MVip>.Instance.mLv == LSingleton<MVip>.Instance.mMaxLv)
                CYDATO.ErrorSingleton<UIMessageBox>.Instance.CreateMessageBox(LSingleton<MCsv>.Instance.Str("QualiflyingBuyCountText4"), OnBuyLimited);
        }
    }

    /// <summary>
    /// Opens the VIP window only when backargs is false.
    /// </summary>
    public void OnShowVip(object obj, object args, object backargs)
    {
        if ((bool)backargs)
            return;
        UIVip.Instance.Show();
    }
    public void OnBuyLimited(object obj, object args, object backargs)
    {

    }

    /// <summary>
    /// Per-frame countdown for the cooldown label, using the same elapsed-time rule as RefreshMain;
    /// when it reaches zero it shows 00:00:00 and destroys the reset button.
    /// </summary>
    void OnColdDownUpdate(object obj, object args, object backargs)
    {
        FUILabel cold = (FUILabel)obj;
        long currgetTime = LUtil.GetTime();
        long coldSecond = currgetTime - LSingleton<MQualifying>.Instance.mColdDownTick;
        if (LSingleton<MQualifying>.Instance.mColdDown == 0 || coldSecond >= LSingleton<MQualifying>.Instance.mColdDown)
        {
            cold.text = "00:00:00";
            if (mColdDownButton != null && mColdDownButton.GameObj != null)
                GameObject.DestroyImmediate(mColdDownButton.GameObj);
            return;
        }
        cold.text = SCommon.FormatTime(LSingleton<MQualifying>.Instance.mColdDown - coldSecond);
    }

    /// <summary>
    /// Computes the remaining time in whole minutes rounded up by one: 450 seconds gives 7 + 1 = 8
    /// and 120 seconds gives 3. It offers a reset and passes that minute count as args, which
    /// ConfirmColdDownReset checks as the diamond cost.
    /// </summary>
    void OnColdDownReset(object obj, object args, object backargs)
    {
        if (!(bool)backargs)
            return;
        long currgetTime = LUtil.GetTime();
        long coldSecond = currgetTime - LSingleton<MQualifying>.Instance.mColdDownTick;
        // Nothing happens if the cooldown has already ended.
        if (LSingleton<MQualifying>.Instance.mColdDown == 0 || coldSecond >= LSingleton<MQualifying>.Instance.mColdDown)
            return;
        uint minute = (uint)((long)LSingleton<MQualifying>.Instance.mColdDown - (long)coldSecond) / 60 + 1;
        CYDATO.ErrorSingleton<UIHintWindow>.Instance.CreateHintWindow(String.Format(LSingleton<MCsv>.Instance.Str("RstCDTips"), minute.ToString()), ConfirmColdDownReset, minute);
    }

    /// <summary>
    /// Checks the player can pay args diamonds, then sends the reset request; it returns silently
    /// if they cannot.
    /// </summary>
    public void ConfirmColdDownReset(object obj, object args, object backargs)
    {
        if (!(bool)backargs)
            return;
        uint diamond = (uint)args;
        if (!SCommon.MoneyCostEnough(SCommon.Money.diamond, (int)diamond))
        {
            return;
        }
        LSingleton<CQualifying>.Instance.ColdDownReset();
    }

    public void OnRecharge(object obj, object args, object backargs)
    {
        LSingleton<CShop>.Instance.ReqGetRecharge(null, null);
    }
	
    /// <summary>
    /// Ignores the press while the middle sprite is active, which RefreshMain and RefreshCredit set
    /// when credit is 0.
    /// </summary>
    public void OnFetchCredit(object obj, object args, object backargs)
    {
		if (!(bool)backargs)
			return;
		FUIButton button = (FUIButton)obj;
		if (button.MiddleSprite.Active)
			return;
		LSingleton<CQualifying>.Instance.FetchCredit();
    }


    /// <summary>
    /// With mCanRefresh equal to 1 it requests new challengers directly; otherwise it asks for
    /// confirmation and OnRefreshConfirm checks 10 diamonds first.
    /// </summary>
    void OnMainRefresh(object obj, object args, object backargs)
    {
        if (!(bool)backargs)
            return;
        int type = LSingleton<MQualifying>.Instance.mCanRefresh == 1 ? 1 : 0;
        if (type == 1)
            LSingleton<CQualifying>.Instance.QualifyingInfo((uint)type);
        else
        {
            CYDATO.ErrorSingleton<UIHintWindow>.Instance.CreateHintWindow(LSingleton<MCsv>.Instance.Str("QualifyingText3"), OnRefreshConfirm, null, null, "", "", "", NoMoreTipType.Default, false);
        }
    }

    public void OnRefreshConfirm(object obj, object args, object backargs)
    {
        if (!(bool)backargs)
            return;
        if (!SCommon.MoneyCostEnough(SCommon.Money.diamond, 10))
        {
            return;
        }
        LSingleton<CQualifying>.Instance.QualifyingInfo(1);
    }
    #endregion

    void OnChallenge(object obj, object args, object backargs)
    {
		UIQualifyingPrepare.Instance.mDefender = (EChallenger)args;
		UIQualifyingPrepare.Instance.CreateUI();
    }

	#region point
    /// <summary>
    /// Returns the point-tab model to ActorManager and drops the reference; safe to call when no
    /// model exists.
    /// </summary>
    void PointDespawnActor()
    {
        if (mPointActor != null)
        {
            AssetManager<ActorManager>.Instance.ReqDespawn(mPointActor);
            mPointActor = null;
        }
    }
    /// <summary>
    /// Drops the point tab's widget references so its refresh methods treat the tab as closed;
    /// mPointGroup is kept and destroyed by DoRefreshPoint if it is still set.
    /// </summary>
    void PointOnDestory()
    {
        mPointBase = null;
        mPointActor = null;
        mPointLastChooseRank = 0;
        mChooseSprite = null;
        mRightNmaeLabel = null;
        mRightTimeLabel = null;

        mainRankLabel = null;
        mainPointLabel = null;
        mainLastPointLabel = null;
        mainLastRankLabel = null;
    }


    void OnMessageBnt(object obj, object args, object backargs)
    {
        UIReadMe.Instance.CreateReadMe(LSingleton<MCsv>.Instance.Str("war_fame_point_mt"), LSingleton<MCsv>.Instance.Str("war_fame_point_mc"), 0);
    }

    /// <summary>
    /// Builds the point tab under WindowParent rather than the base panel. It returns early if the
    /// window is already destroyed, requests fresh data, lays out the static layout and header
    /// values, then fills the list from any cached data.
    /// </summary>
    void ShowPoint()
    {
        // Clears the selection before any rows exist so an old rank is not reused.
        mPointLastChooseRank = 0;
        if (IsDestory())
            return;
        LSingleton<CQualifying>.Instance.PointInfo();
        // Removes a leftover root before building a new one.
        if (mPointBase != null)
            GameObject.DestroyImmediate(mPointBase);

        /////////////////base object
        mPointBase = FUITool.AddEmptyObject(WindowParent, "point");
        //////////////////////////message
        FUIButton look = new FUIButton(mPointBase, 10071, LSingleton<MCsv>.Instance.Str("RankMessage"), otherId);
        look.BackSprite.LocalScal = new Vector3(look.Label.LocalScal.x, 1f, 1f);
        look.BackSprite.LocalPosition = new Vector3(0f, -14f);
        look.BoxCollider.size = new Vector3(100, 50);
        look.LocalPosition = new Vector3(-425, -310, 0);
        look.AddEvent(FEventType.OnClick, OnMessageBnt);
        FUI.SpriteWithId(mPointBase, 5003, UIWidget.Pivot.Center, new FVector4(1200f, 602f, 0f, -50f));
		
		FUI.SpriteWithId(mPointBase, 5005, UIWidget.Pivot.Center, new FVector4(1180f, 46f, 0f, 230));
		
		FUI.SpriteWithId(mPointBase, 5007, UIWidget.Pivot.Center, new FVector4(1180f, 46f, 0f, -336));
        FUI.Label(mPointBase, LSingleton<MCsv>.Instance.Str("qualifying_point_tips"), otherId, UIWidget.Pivot.Center, new FVector2(130, -310));
        FUIButton rightBtn = FUI.OneSpriteButtonWidthId(mPointBase, 5004, new FVector4(296f, 520f, -423f, -40f));
        rightBtn.AddEvent(FEventType.OnClick, OnPressRole);
        FUI.SpriteWithId(mPointBase, 9053, UIWidget.Pivot.Center, new FVector4(296f, 350f, -423f, -40f));
        FUI.SpriteWithId(mPointBase, 3059, UIWidget.Pivot.Center, new FVector4(260f, 58f, -423f, 186f));
        mRightNmaeLabel = FUI.Label(mPointBase, "", otherId, UIWidget.Pivot.Center, new FVector2(-423f, 186f));
        FUI.Label(mPointBase, LSingleton<MCsv>.Instance.Str("rank_ref_time"), 10102015, UIWidget.Pivot.Center, new FVector2(-460f, -250f));
        mRightTimeLabel = FUI.Label(mPointBase, "", otherId, UIWidget.Pivot.Center, new FVector2(-336, -250f));
        mRightTimeLabel.AddEvent(FEventType.OnUpdate, OnTimeUpdate);
        FUI.SpriteWithId(mPointBase, 5004, UIWidget.Pivot.Center, new FVector4(809f, 523f, 150f, -40f));
	FUI.SpriteWithId(mPointBase, 14010, UIWidget.Pivot.Center, new FVector4(4, 507, -126, -40));
	FUI.SpriteWithId(mPointBase, 14010, UIWidget.Pivot.Center, new FVector4(4, 507, 56, -40));
	FUI.SpriteWithId(mPointBase, 14010, UIWidget.Pivot.Center, new FVector4(4, 507, 210, -40));
        FUI.SpriteWithId(mPointBase, 14010, UIWidget.Pivot.Center, new FVector4(4, 507, 386, -40));
        FUI.Label(mPointBase, LSingleton<MCsv>.Instance.Str("QualifyingRank"), titleId, UIWidget.Pivot.Center, new FVector2(mPoiuntRankPos[0], 182));
        FUI.Label(mPointBase, LSingleton<MCsv>.Instance.Str("name"), titleId, UIWidget.Pivot.Center, new FVector2(mPoiuntRankPos[1], 182));
        FUI.Label(mPointBase, LSingleton<MCsv>.Instance.Str("rank_career"), titleId, UIWidget.Pivot.Center, new FVector2(mPoiuntRankPos[2], 182));
        FUI.Label(mPointBase, LSingleton<MCsv>.Instance.Str("force"), titleId, UIWidget.Pivot.Center, new FVector2(mPoiuntRankPos[3], 182));
            FUI.Label(mPointBase, LSingleton<MCsv>.Instance.Str("score1"), titleId, UIWidget.Pivot.Center, new FVector2(mPoiuntRankPos[4], 182));

        FUI.Label(mPointBase, LSingleton<MCsv>.Instance.Str("rank_main"), threeId, UIWidget.Pivot.West, new FVector2(-500f, 232));
        // Ranks of 0 or below, or 101 and above, are shown as the RankTips1 text instead of a
        // number.
        mainRankLabel = FUI.Label(mPointBase, (LSingleton<MQualifying>.Instance.mMyPointRank <= 0 || LSingleton<MQualifying>.Instance.mMyPointRank >= 101) ? LSingleton<MCsv>.Instance.Str("RankTips1") : LSingleton<MQualifying>.Instance.mMyPointRank.ToString(), otherId, UIWidget.Pivot.West, new FVector2(-395f, 232));

        FUI.Label(mPointBase, LSingleton<MCsv>.Instance.Str("RankMainPoint"), threeId, UIWidget.Pivot.West, new FVector2(-246, 232));
        mainPointLabel = FUI.Label(mPointBase, LSingleton<MQualifying>.Instance.mMyPoint.ToString(), otherId, UIWidget.Pivot.West, new FVector2(-135, 232));
        FUI.Label(mPointBase, LSingleton<MCsv>.Instance.Str("RankLastPoint"), threeId, UIWidget.Pivot.West, new FVector2(26, 232));
        mainLastPointLabel = FUI.Label(mPointBase, LSingleton<MQualifying>.Instance.mLastPoint.ToString(), otherId, UIWidget.Pivot.West, new FVector2(134, 232));
        FUI.Label(mPointBase, LSingleton<MCsv>.Instance.Str("RankLastRank"), threeId, UIWidget.Pivot.West, new FVector2(290, 232));
        mainLastRankLabel = FUI.Label(mPointBase, (LSingleton<MQualifying>.Instance.mLastPointRank <= 0 || LSingleton<MQualifying>.Instance.mLastPointRank >= 101) ? LSingleton<MCsv>.Instance.Str("RankTips1") : LSingleton<MQualifying>.Instance.mLastPointRank.ToString(), otherId, UIWidget.Pivot.West, new FVector2(400f, 232));

        // Fills the rows at once if point data is already held; otherwise DoRefreshPoint returns
        // and runs again when data arrives.
        DoRefreshPoint();
    }


    /// <summary>
    /// Maps career ids 1, 2 and 4 to their strings, with 4 using career3Str; any other id gives an
    /// empty string.
    /// </summary>
    string GetCareer(uint career)
    {
        if (career == 1)
        {
            return LSingleton<MCsv>.Instance.Str("career1Str");
        }
        else if (career == 2)
        {
            return LSingleton<MCsv>.Instance.Str("career2Str");
        }
        else if (career == 4)
        {
            return LSingleton<MCsv>.Instance.Str("career3Str");
        }
        return "";
    }

    /// <summary>
    /// Updates the point tab's header values (own rank, points, last points, last rank) in place,
    /// using the same 1..100 rule as ShowPoint; it returns when the point tab is not shown.
    /// </summary>
    public void DoRefreshMain()
    {
		if (mPointBase == null)
			return;
        mainRankLabel.text = (LSingleton<MQualifying>.Instance.mMyPointRank <= 0 || LSingleton<MQualifying>.Instance.mMyPointRank >= 101) ? LSingleton<MCsv>.Instance.Str("RankTips1") : LSingleton<MQualifying>.Instance.mMyPointRank.ToString();
        mainPointLabel.text = LSingleton<MQualifying>.Instance.mMyPoint.ToString();
        mainLastPointLabel.text = LSingleton<MQualifying>.Instance.mLastPoint.ToString();
        mainLastRankLabel.text = (LSingleton<MQualifying>.Instance.mLastPointRank <= 0 || LSingleton<MQualifying>.Instance.mLastPointRank >= 101) ? LSingleton<MCsv>.Instance.Str("RankTips1") : LSingleton<MQualifying>.Instance.mLastPointRank.ToString();
    }
	
    /// <summary>
    /// Rebuilds the point list for ranks 1 to 100, stopping at the first rank GetPointInfo cannot
    /// supply, then selects the player's own row or else rank 1. It returns without change when the
    /// tab is closed or no data is held.
    /// </summary>
    public void DoRefreshPoint()
    {
        if (mPointBase == null || LSingleton<MQualifying>.Instance.mPointRankInfo.Count <= 0)
            return;
        if (mPointGroup != null)
            mPointGroup.Destroy();
        float _posoffx = 150f;
        // The group is offset 150 in x, which is why each cell subtracts _posoffx from its column
        // position.
        mPointGroup = new FUIScrollGroup(mPointBase, new Vector2(_posoffx, (-198f + 138f)), new Vector4(0f, 0f, 1100f, 456f), new Vector2(0f, 10f), FUIScrollGroup.STYLE.VERTICLE);

        GameObject firstObj = null;
        uint firstRoleid = 0;
        Quaternion q3 = Quaternion.Euler(new Vector3(0, 0, 45));

        // Rows hang from y 218 and move down 54 each, so rank 3 sits at 218 - 108 = 110.
        Vector3 offsetpos = new Vector3(0f, 218, 0);
        float offposy = -28;
        for (uint k = 1; k <= 100; ++k)
        {
            PointInfoMsg.Info _info = LSingleton<MQualifying>.Instance.GetPointInfo(k);
            if (_info == null)
            {
                break;
            }

            GameObject item = FUITool.AddEmptyObject(mPointGroup.GameObj, k.ToString());
            item.transform.localPosition = offsetpos;
            offsetpos.y -= 54;

            // Rank 1 gets a tall 162-unit backdrop; from rank 4 on, even ranks get a stripe.
            if (k == 1)
            {
                FUI.SpriteWithId(item, 5002, UIWidget.Pivot.Top, new FVector4(798, 162, 0, 0));
            }
            if (k > 3 && k % 2 == 0)
            {
                FUI.SpriteWithId(item, 10053, UIWidget.Pivot.Top, new FVector4(798, 54, 0, 0));
            }

            int _fontsprite = otherId;
            if (k == 1)
            {
                _fontsprite = firstId;
                // Ranks 1 to 3 get a medal sprite turned 45 degrees about z.
                FUI.SpriteWithId(item, 100501002, UIWidget.Pivot.Center, new FVector4(0f, 0f, -360f, -10f)).transform.localRotation = q3;
            }
            else if (k == 2)
            {
                _fontsprite = twoId;
                FUI.SpriteWithId(item, 100501003, UIWidget.Pivot.Center, new FVector4(0f, 0f, -360f, -10f)).transform.localRotation = q3;
            }
            else if (k == 3)
            {
                _fontsprite = threeId;
	       FUI.SpriteWithId(item, 100501004, UIWidget.Pivot.Center, new FVector4(0f, 0f, -360f, -10f)).transform.localRotation = q3;
            }

            // The player's own row overrides the label style and becomes the row selected at the
            // end. Otherwise the first row seen is kept, so with the player at rank 7, rank 1 is
            // held until row 7 replaces it.
            if (_info.id == LSingleton<MRole>.Instance.eRole.id)
            {
                _fontsprite = mainId;
                firstObj = item;
                firstRoleid = k;
            }
            else
            {
                if (firstObj == null)
                {
                    firstObj = item;
                    firstRoleid = k;
                }

            }

            FUI.Label(item, k.ToString(), _fontsprite, UIWidget.Pivot.Center, new FVector2(mPoiuntRankPos[0] - _posoffx, offposy));
            FUI.Label(item, _info.name, _fontsprite, UIWidget.Pivot.Center, new FVector2(mPoiuntRankPos[1] - _posoffx, offposy));
            FUI.Label(item, GetCareer(_info.tid), _fontsprite, UIWidget.Pivot.Center, new FVector2(mPoiuntRankPos[2] - _posoffx, offposy));
            FUI.Label(item, _info.force.ToString(), _fontsprite, UIWidget.Pivot.Center, new FVector2(mPoiuntRankPos[3] - _posoffx, offposy));
            FUI.Label(item, _info.point.ToString(), _fontsprite, UIWidget.Pivot.Center, new FVector2(mPoiuntRankPos[4] - _posoffx, offposy));

            //collider
            BoxCollider _collider = FUITool.AddCollider(item);
            // The collider is centered 28 below the item origin, covering the 54-unit row that
            // hangs down from it.
            _collider.center = new Vector3(0f, -28, _collider.center.z);
            _collider.size = new Vector3(798, 54, 0);
            FUITool.AddEvent(item, FEventType.OnClick, OnPressLine, k);
            mPointGroup.AddObject(item);
        }

        if (firstObj != null && firstRoleid != 0)
        {
            // Selects the chosen row as if clicked, showing its model and name.
            OnPressLine(firstObj, firstRoleid, null);
        }
    }

    /// <summary>
    /// Counts down to 600 seconds after mLastPointInfoTime, and shows "00:00" when that time is 0.
    /// At expiry it sends PointInfo and sets the time to 0, so the request goes out once until a
    /// new time is stored. With the time at 1000 and now at 1250 it shows "05: 50".
    /// </summary>
    void OnTimeUpdate(object obj, object args, object backargs)
    {
        if (LSingleton<MQualifying>.Instance.mLastPointInfoTime == 0)
        {
            mRightTimeLabel.text = "00:00";
        }
        else
        {
            uint curTime = (uint)LUtil.GetTime();
            uint refreshTime = LSingleton<MQualifying>.Instance.mLastPointInfoTime + 600;
            if (refreshTime <= curTime)
            {
                LSingleton<CQualifying>.Instance.PointInfo();
                LSingleton<MQualifying>.Instance.mLastPointInfoTime = 0;
                mRightTimeLabel.text = "00:00";
            }
            else
            {
                uint spaceTime = refreshTime - curTime;
                uint mm = spaceTime / 60;
                uint ss = spaceTime % 60;

                string _mmstr = mm > 9 ? "" + mm : "0" + mm;
                string _ssstr = ss > 9 ? "" + ss : "0" + ss;
                string _t3 = _mmstr + ": " + _ssstr;

                mRightTimeLabel.text = _t3;
            }
        }
    }

    /// <summary>
    /// obj must be the row GameObject; the rank is stored and the highlight bar, created on first
    /// use, moves to that row's y before the model is shown.
    /// </summary>
    void OnPressLine(object obj, object args, object backargs)
    {
        if (mPointGroup != null && mPointGroup.GameObj != null)
        {
            mPointLastChooseRank = (uint)args;
            if (mChooseSprite == null || mChooseSprite.transform == null)
            {
                mChooseSprite = FUI.SpriteWithId(mPointGroup.GameObj, 10042, UIWidget.Pivot.Top, new FVector4(798, 54, 0, 0));
            }
            mChooseSprite.transform.localPosition = new Vector3(0, ((GameObject)obj).transform.localPosition.y, mChooseSprite.transform.localPosition.z);
            doShowLeftRole();
        }
    }

    /// <summary>
    /// Despawns the previous model, then, if the point tab is shown and the selected rank has data,
    /// spawns that player's model with its avatar and shows the name.
    /// </summary>
    void doShowLeftRole()
    {
        PointDespawnActor();
        if (mPointBase == null)
            return;
        PointInfoMsg.Info _info = LSingleton<MQualifying>.Instance.GetPointInfo(mPointLastChooseRank);
        if (_info != null)
        {
            mPointActor = new EActor(_info.tid, false);
            LSingleton<CActor>.Instance.UpdateAvatar(mPointActor, _info.avatar);
            AssetManager<ActorManager>.Instance.UISpawn(mPointActor, mPointBase.transform, new Vector2(-423, -186));
            mRightNmaeLabel.text = _info.name;
        }
    }

    /// <summary>
    /// Opens the detail view for the selected point row's player; it does nothing until a row has
    /// been selected.
    /// </summary>
    void OnPressRole(object obj, object args, object backargs)
    {
        if (mPointLastChooseRank != 0)
        {
            PointInfoMsg.Info _info = LSingleton<MQualifying>.Instance.GetPointInfo(mPointLastChooseRank);
            LSingleton<CFriend>.Instance.RoleDetail(_info.id, null);
        }
    }
	#endregion
}
