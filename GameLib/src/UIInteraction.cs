/*
 * Builds and runs a social window with four tabs: friends (follow list, blacklist and name
 * search), nearby players, a mailbox and rankings. OnCreateUI creates a 1280 by 720 base panel and
 * a UILabelPage tab strip. Its callback, OnPageChange, destroys the panel of the tab recorded in
 * mHeaderIndex and calls the Show method for the new tab. Each Show method builds widgets and asks
 * a singleton controller (CFriend, CScene, CMail or CCharts) for data, and the public Refresh
 * methods redraw a tab only while its panel exists. Pages are counted from 1 on screen and passed
 * as zero-based indexes to the friend and nearby lookups. The ranking tab owns a spawned preview
 * actor, which is despawned before each replacement, tab switch and window teardown.
 */
using System.Collections.Generic ;
using CYDATO ;
using SoulProtocol ;
using UnityEngine ;
using System ;

//-----------------------------------------------------------------------------------------------
// 社交界面
//-----------------------------------------------------------------------------------------------
public class UIInteraction : UISingleton<UIInteraction>
{
    /// <summary>
    /// Font ids for the labels. titleId is used for column headings. firstId, twoId and threeId are
    /// used for rows ranked 1, 2 and 3. mainId marks the local player's own row, and otherId is the
    /// default for values. threeId is also reused for field captions such as the main-rank and
    /// attention captions.
    /// </summary>
    private const int titleId = 11101715;
    private const int firstId = 10101415;
    private const int twoId = 10102415;
    private const int threeId = 10101815;
    private const int mainId = 10101015;
    private const int otherId = 10102315;

    /// <summary>
    /// Tab order. It must match the order of the InteractionText0 to InteractionText3 labels given
    /// to UILabelPage, because OnPageChange casts the tab index it receives straight to this enum.
    /// </summary>
    public enum Header
    {
        friend,
        nearby,
        mailbox,
        chart,
    };

    /// <summary>
    /// Root panel for the whole window. Every tab's panel is created under its centre anchor or its
    /// GameObj.
    /// </summary>
    private FUIPanel mBasePanel = null;
    /// <summary>
    /// One slot per Header value. GetHeader indexes this array by the enum's integer value.
    /// </summary>
    private FUIButton[] mHeaderButton = new FUIButton[4];
    /// <summary>
    /// Tab whose panel is currently built. It starts at friend, so the first OnPageChange tries to
    /// destroy a friend panel and skips the destroy when none exists yet.
    /// </summary>
    private int mHeaderIndex = 0;
    /// <summary>
    /// Tab that OnCreateUI opens. It is public so a caller can set it before the window is created,
    /// and OnDestoryUI resets it to friend.
    /// </summary>
    public Header mStartIndex = Header.friend;
    /// <summary>
    /// Relation captions, indexed by a player's relative value minus one and paired by index with
    /// mInteractionFonts. Only relative values 1 and 2 have an entry. The strings are read from
    /// MCsv when the field initialiser runs.
    /// </summary>
    public string[] mInteractionTexts = new string[]{
        LSingleton<MCsv>.Instance.Str("follow"),
        LSingleton<MCsv>.Instance.Str("black")
    };
    public int[] mInteractionFonts = new int[] { 10111010, 10111310 };
    /// <summary>
    /// Tab strip helper. It owns the tab buttons and reports tab changes to OnPageChange and
    /// closing to OnClose.
    /// </summary>
    private UILabelPage mLabelPage = null;

    //--------------------------------------------------------------------------------------
    protected override void OnCreateUI()
    {
        // Hides the main HUD while this window is open. The closing branch of OnClose turns it
        // back on before destroying the window.
        MainSingleton<UIMain>.Instance.Active = false;
        mBasePanel = FUI.NoSpritePanel(Center, "base obj", new FVector4(1280, 720));
        CreateUiFrame();
        string[] labels = new string[]{
            LSingleton<MCsv>.Instance.Str("InteractionText0"),
            LSingleton<MCsv>.Instance.Str("InteractionText1"),
            LSingleton<MCsv>.Instance.Str("InteractionText2"),
            LSingleton<MCsv>.Instance.Str("InteractionText3")
        };
        mLabelPage = new UILabelPage();
        // The returned buttons follow the order of labels, so index 2 is the mailbox tab.
        FUIButton[] buttons = mLabelPage.Create(mBasePanel.GameObj, labels, OnPageChange, OnClose);
        // Attaches the mail notification marker to the mailbox tab button with the given offsets.
        // CMail.CheckIsNeedSetTip, called from the mail code below, re-evaluates it.
        LSingleton<CTip>.Instance.Map(
            EN_TIP_TYPE.mail,
            buttons[2], 66f, 18f, 3060
        );
        // Selects the start tab last, after the tab buttons and the tip marker exist.
        mLabelPage.Chacge((int)mStartIndex);
    }

    //-----------------------------------------------------------------------------------
    //* 界面关闭之前的操作
    protected override void BeforeDestoryUI()
    {
        // Despawns the ranking preview actor and drops the ranking widget references. OnPageChange
        // also calls this method at every tab switch.
        OnRankBefDestory();
    }

    //-----------------------------------------------------------------------------------
    //* 界面关闭的相关的操作
    protected override void OnDestoryUI()
    {
        // Puts every per-opening field back to its initial value so the next OnCreateUI starts
        // clean. The friend page is set to 0 here, but FriendMenuChange sets it to 1 before any
        // list is requested.
        mBasePanel = null ;

        mHeaderButton = new FUIButton[4] ;
        mHeaderIndex = 0 ;
        mStartIndex = Header.friend ;

        mFriendPanel = null ;
        mFriendRightPanel = null ;
        // Recreated with three slots, one per Menu value. mFriendMenuIndex goes back to -1,
        // meaning no menu is selected.
        mFriendMenu = new FUIButton[3];
        mFriendMenuIndex = -1;
        mFriendPage = 0 ;

        mNearbyPanel = null ;
        mNearbyListPanel = null ;

        // The nearby caches are replaced with new dictionaries, so no buttons from the destroyed
        // window stay referenced.
        mNearbyCacheObj = new Dictionary<uint, GameObject>() ;
        mNearbyCacheButton = new Dictionary<uint, FUIButton>() ;
        mNearbyCacheObjIndex = 0 ;

        mNearbyPage = 0 ;
        mCommentLabel = null ;
        mAttentionLabelKey = null ;
        mAttentionLabelVal = null ;

        // Resets the ranking category, page, selection and widget references.
        RankDestoryDo();
    }

    //-----------------------------------------------------------------------------------
    private void OnPageChange(int index)
    {
        // The ranking actor is despawned first. Then the panel of the tab still recorded in
        // mHeaderIndex is destroyed, and only after that is the new tab recorded and built.
        BeforeDestoryUI();

        switch ((Header)mHeaderIndex)
        {
            case Header.friend:
                // DestroyImmediate removes the old tab at once, so its widgets are gone before the
                // new tab's widgets are built under the same base panel.
                if (mFriendPanel != null && mFriendPanel.GameObj != null) GameObject.DestroyImmediate(mFriendPanel.GameObj);
                break;

            case Header.nearby:
                if (mNearbyPanel != null && mNearbyPanel.GameObj != null) GameObject.DestroyImmediate(mNearbyPanel.GameObj);
                break;

            case Header.mailbox:
                if (mMailboxPanel != null && mMailboxPanel.GameObj != null) GameObject.DestroyImmediate(mMailboxPanel.GameObj);
                break;

            case Header.chart:
                // The ranking tab keeps a plain GameObject rather than an FUIPanel, so it is
                // checked and destroyed directly.
                if (mChartPanel != null) GameObject.DestroyImmediate(mChartPanel);
                break;

            default:
                // Only reached when mHeaderIndex holds a value outside Header. In that case the
                // switch is abandoned and no tab is shown.
                return;
        }

        // Updated before the Show call. RefreshFriend and RefreshNearbyObj compare against
        // mHeaderIndex, so replies that arrive after the Show request are accepted for the new
        // tab.
        mHeaderIndex = index;

        switch ((Header)index)
        {
            case Header.friend:
                ShowFriend();
                break;

            case Header.nearby:
                ShowNearby();
                break;

            case Header.mailbox:
                ShowMailbox();
                break;

            case Header.chart:
                ShowChart();
                break;
        }
    }

    //-----------------------------------------------------------------------------------
    public void OnClose(object obj, object args, object backargs)
    {
        // backargs must be a boxed bool. When it is true, the pressed close button only plays its
        // animation. When it is false, the HUD is restored and the window is destroyed.
        if ((bool)backargs)
        {
            FUIButton temp = (FUIButton)obj;
            FUITool.UIAnimation(temp.transform);
        }
        else
        {
            mIsPlayerClose = true;
           
            MainSingleton<UIMain>.Instance.Active = true;
            DestoryUI();
        }
    }

    //-----------------------------------------------------------------------------------
    public FUIButton GetHeader(Header enHeader)
    {
        // Casts the Header value to an int and uses it as the array index.
        return mHeaderButton[(int)enHeader];
    }

    #region 排行
    /// <summary>
    /// Ranking categories. The numbers select the CCharts data source in the switches below. Each
    /// name, through ToString, is also the MCsv key for its button caption, for example
    /// "Level_Rank".
    /// </summary>
    public enum RankType
    {
        Level_Rank = 1,
        Force_Rank = 2,
        Partner_Rank = 3,
        Soul_Rank = 4,
    }
    /// <summary>
    /// Order of the category buttons from top to bottom. ShowChart places the first at y 220 and
    /// moves each next one down by 76.
    /// </summary>
    private static readonly RankType[] showRank = new RankType[]
    {
        RankType.Level_Rank,
        RankType.Force_Rank,
        RankType.Partner_Rank,
        RankType.Soul_Rank,
    };
    // 存储排行相关要显示的对象
    private class RankWidget
    {
        //* 用来存储排行按钮的 以排行类型为键
        public Dictionary<RankType, FUIButton> rankTable = new Dictionary<RankType, FUIButton>() ;

        //* 右名字
        public FUILabel rightNmaeLabel = null;

        //* 右刷新倒计时
        public FUILabel rightTimeLabel = null;

        //* 排名
        public FUILabel mainRankLabel = null;

        //* 上一页
        public FUIButton prevButton = null;

        //* 下一页
        public FUIButton nextButton = null;

        //* 页数
        public FUILabel pageLabel = null;

        // 选择框
        public FUISprite chooseSprite = null;

        // 背景框
        public FUISprite actorBack = null;
    };

    /// <summary>
    /// Holds every ranking widget that later calls update. ShowChart creates it and
    /// OnRankBefDestory clears it. OnChartMenuChange redraws only while it is non-null.
    /// </summary>
    private RankWidget mRankWidget = null;

    /// <summary>
    /// Selected ranking category. OnRankBefDestory does not reset it, so leaving the ranking tab
    /// and coming back within one opening shows the same category. RankDestoryDo resets it to
    /// Level_Rank when the window is destroyed.
    /// </summary>
    public UIInteraction.RankType mChartInitMenu = RankType.Level_Rank;
    /// <summary>
    /// Preview actor shown in the right-hand column. It is despawned through
    /// ActorManager.ReqDespawn before each replacement.
    /// </summary>
    private EActor mChartPlayer = null ;
    /// <summary>
    /// Root of the ranking tab. OnPageChange destroys it when the user leaves the tab.
    /// </summary>
    private GameObject mChartPanel = null;
   
    //* 纪录当前页数
    private int mLastPage = 1 ;

    //* 存储 滚动窗口
    GameObject mRankBase = null;

    //* 选择的玩家ID
    uint current_playerId = 0;


    /// <summary>
    /// Called from OnDestoryUI only. It returns the ranking state to its defaults for the next
    /// opening.
    /// </summary>
    public void RankDestoryDo()
    {
        mChartInitMenu = RankType.Level_Rank ;
        mChartPanel = null;
        mRankWidget = null;
        mLastPage = 1; ;
        mRankBase = null;
        current_playerId = 0;
    }
    /// <summary>
    /// Runs before every tab switch and before the window is destroyed. With mRankWidget cleared,
    /// NeedRefreshRank has no effect until ShowChart rebuilds the widgets.
    /// </summary>
    public void OnRankBefDestory()
    {
        if (mChartPlayer != null)
        {
            AssetManager<ActorManager>.Instance.ReqDespawn(mChartPlayer);
        }
        mRankWidget = null ;
    }
    /// <summary>
    /// 在战斗后，需要刷新此界面
    /// </summary>
    public void NeedRefreshRank()
    {
        // Every category branch makes the same call, so the current category is redrawn from the
        // page CCharts reports as its start page. A value outside the four categories does
        // nothing.
        current_playerId = 0;
        switch (mChartInitMenu)
        {
            case RankType.Level_Rank:
                OnChartMenuChange(null, mChartInitMenu, null);
                break;
            case RankType.Force_Rank:
                OnChartMenuChange(null, mChartInitMenu, null);
                break;
            case RankType.Partner_Rank:
                OnChartMenuChange(null, mChartInitMenu, null);
                break;
            case RankType.Soul_Rank:
                OnChartMenuChange(null, mChartInitMenu, null);
                break;
        }
    }
    
    public void ShowChart()
    {
        // Starts a ranking data request and despawns any old preview actor. It then builds the
        // static frame and renders the current category from the data CCharts holds at this
        // moment.
        current_playerId = 0;

        LSingleton<CCharts>.Instance.RankInfoRequest();

        if (mChartPlayer != null)
        {
            AssetManager<ActorManager>.Instance.ReqDespawn(mChartPlayer);
        }

        
        // Reset here, but OnChartMenuChange at the end overwrites it with the category's start
        // page from CCharts.
        mLastPage = 1;
        mRankWidget = new RankWidget();            
        // The y offset of -50 matches the friend, mailbox and nearby panels, so all four tabs sit
        // in the same place below the tab strip.
        mChartPanel = FUITool.AddEmptyObject(mBasePanel.GameObj, "rank");
        mChartPanel.transform.localPosition = new Vector3(0, -50f, 0);

        //背景
        FUI.SpriteWithId(mChartPanel, 5003, UIWidget.Pivot.Center, new FVector4(1200, 602));
        //标题条
        FUI.SpriteWithId(mChartPanel, 5004, UIWidget.Pivot.Center,new FVector4(706, 520, -87, 24));
        //角色面板
        {
            // The whole right-hand column is one button. Clicking it calls OnPressPlayer, which
            // requests details for current_playerId.
            FUIButton actorButton = FUI.OneSpriteButtonWidthId(mChartPanel, 5004, new FVector4(296, 520, 423, 24));
            actorButton.AddEvent(FEventType.OnClick, new FEventHandle(OnPressPlayer)) ;

            // Backdrop behind the preview actor. The partner view swaps its icon and height, and
            // the level, force and soul views restore them.
            mRankWidget.actorBack = FUI.SpriteWithId(mChartPanel, 9053, UIWidget.Pivot.Center, new FVector4(296, 350, 423, 0));

            FUI.SpriteWithId(mChartPanel, 3059, UIWidget.Pivot.Center,new FVector4(260,  58, 423, 248));
            mRankWidget.rightNmaeLabel = FUI.Label(mChartPanel, "", otherId, UIWidget.Pivot.Center, new FVector2(423, 248));
            FUI.Label(mChartPanel, LSingleton<MCsv>.Instance.Str("rank_ref_time"), 10102015, UIWidget.Pivot.Center, new FVector2(390, -163));
            mRankWidget.rightTimeLabel = FUI.Label(mChartPanel, "", otherId, UIWidget.Pivot.Center, new FVector2(515, -163));
            // Each OnUpdate event of this label calls OnTimeUpdate, which decrements the shared
            // refresh counter by one and redraws the countdown.
            mRankWidget.rightTimeLabel.AddEvent(FEventType.OnUpdate, new FEventHandle(OnTimeUpdate)) ;

            FUI.Label(mChartPanel,
                LSingleton<MCsv>.Instance.Str("rank_main"),
                threeId, UIWidget.Pivot.Center, new FVector2(376, -202));
            mRankWidget.mainRankLabel = FUI.Label(mChartPanel, "", otherId, UIWidget.Pivot.Left, new FVector2(436, -202));
        }

        //滚动条
        {
            FUI.SpriteWithId(mChartPanel, 5005, UIWidget.Pivot.Center, new FVector4(1000, 46, 0, 282));
            FUI.SpriteWithId(mChartPanel, 5007, UIWidget.Pivot.Center, new FVector4(1000, 37, 0, -282));
        }

        //翻页
        {            
            mRankWidget.prevButton = FUI.OneSpriteButtonWidthId(mChartPanel, 3062, new FVector4(0, 0, -170, -245));
            // The Dir value passed here reaches OnPageMenuChange as args.
            mRankWidget.prevButton.AddEvent(FEventType.OnClick, new FEventHandle(OnPageMenuChange), Dir.previous) ;
            mRankWidget.nextButton = FUI.OneSpriteButtonWidthId(mChartPanel, 3063, new FVector4(0, 0, 32, -245));
            mRankWidget.nextButton.AddEvent(FEventType.OnClick, new FEventHandle(OnPageMenuChange), Dir.next);

            mRankWidget.pageLabel = FUI.Label(mChartPanel, "", 11102315, UIWidget.Pivot.Center, new FVector2(-64, -245));
        }

        //按钮
        {           
            // FVector4 is read here as width, height, x and y. The buttons are 132 by 68 at x
            // -502, and their y starts at 220.
            FVector4 pos = new FVector4(132, 68, -502, 220);
            foreach (RankType value in showRank)
            {
                FUIButton btn = FUI.TwoSpriteButtonWidthId(mChartPanel, 3218, 3217, pos);               
                FUI.AddLabelToButton(btn, LSingleton<MCsv>.Instance.Str(value.ToString()), 11102315, null) ;

                mRankWidget.rankTable[value] = btn;
                // MiddleSprite is the selected-state highlight. Every button starts unlit, and
                // OnChartMenuChange lights only the chosen category.
                btn.MiddleSprite.Active = false;
                // The RankType is passed as args, and OnChartMenuChange casts args back to
                // RankType.
                btn.AddEvent(FEventType.OnClick, new FEventHandle(OnChartMenuChange), value);
                // Moves the next button down. The four buttons end up at y 220, 144, 68 and -8.
                pos.W -= 76;                               
            }
        }

        //初始化
        OnChartMenuChange(null, mChartInitMenu, null);
    }

    private void OnTimeUpdate(object obj, object args, object backargs)
    {
        // RankRefTime lives in CCharts, so the countdown keeps its value across tab switches. When
        // it drops below 0 it restarts at 600 and a new ranking request is sent.
        LSingleton<CCharts>.Instance.RankRefTime--;
        if (LSingleton<CCharts>.Instance.RankRefTime < 0)
        {
            LSingleton<CCharts>.Instance.RankRefTime = 600;
            LSingleton<CCharts>.Instance.RankInfoRequest();
        }

        // Splits the remaining count into minutes and seconds. For example, 74 gives 1 and 14 and
        // is shown as "01: 14", with a space after the colon. Only values 0 to 9 get a leading
        // zero.
        int minite = LSingleton<CCharts>.Instance.RankRefTime / 60;
        int sec = LSingleton<CCharts>.Instance.RankRefTime % 60;
        string strMin = minite > 9 ? minite.ToString() : "0" + minite;
        string strSec = sec > 9 ? sec.ToString() : "0" + sec;
        string strTime = strMin + ": " + strSec;
        mRankWidget.rightTimeLabel.text = strTime;
    }
    //-------------------------------------------------------------------
    // 左上角不同的排行按钮变换
    //-------------------------------------------------------------------
    private void OnChartMenuChange(object obj, object args, object backargs)
    {
        // Called by the category buttons with a RankType in args, and directly with null obj and
        // backargs from ShowChart and NeedRefreshRank. The category is stored even when the chart
        // is not built, so the next ShowChart opens it.
        current_playerId = 0;

        mChartInitMenu = (RankType)args;
                
        if (mChartPanel != null && mRankWidget != null)
        {
            // 将按钮控制显隐
            foreach (KeyValuePair<RankType, FUIButton> it in mRankWidget.rankTable)
            {
                // Lights the highlight on the selected category only. This covers every button in
                // rankTable, so switching never leaves two lit.
                if (it.Key == mChartInitMenu)
                {
                    it.Value.MiddleSprite.Active = true;
                }
                else
                {
                    it.Value.MiddleSprite.Active = false;
                }
            }

            switch (mChartInitMenu)
            {
                case RankType.Level_Rank:
                    // The start page comes from CCharts for each category instead of always being
                    // 1. The Show call then draws that page.
                    mLastPage = LSingleton<CCharts>.Instance.GetLevelInitPage();
                    ShowLevelForceRank(true);
                    break;
                case RankType.Force_Rank:
                    mLastPage = LSingleton<CCharts>.Instance.GetForceInitPage();
                    ShowLevelForceRank(false);
                    break;
                case RankType.Partner_Rank:
                    mLastPage = LSingleton<CCharts>.Instance.GetPartnerInitPage();
                    ShowPartnerRank();
                    break;
                case RankType.Soul_Rank:
                    mLastPage = LSingleton<CCharts>.Instance.GetSoulInitPage();
                    ShowSoulRank();
                    break;
            }
        }
    }
    // 页数操作
    private void OnPageMenuChange(object obj, object args, object backargs)
    {
        // Any page change clears the selection. Previous stops at page 1 and next stops at the
        // category's page maximum from CCharts. These bounds are enforced here as well as by
        // CreateBack disabling the buttons.
        current_playerId = 0;
        switch ((Dir)args)
        {
            case Dir.previous:
                if (mLastPage > 1)
                {
                    mLastPage--;

                    switch (mChartInitMenu)
                    {
                        case RankType.Level_Rank:
                            ShowLevelForceRank(true);
                            break;
                        case RankType.Force_Rank:
                            ShowLevelForceRank(false);
                            break;
                        case RankType.Partner_Rank:
                            ShowPartnerRank();
                            break;
                        case RankType.Soul_Rank:
                            ShowSoulRank();
                            break;
                    }
                }
                break;
            case Dir.next:
                // Each category reads its own maximum, then moves forward one page only if the
                // current page is below it. At the last page, next does nothing.
                int maxpage = 1;
                switch (mChartInitMenu)
                {
                    case RankType.Level_Rank:
                        maxpage = LSingleton<CCharts>.Instance.LevelRankPageMax();
                        if (mLastPage < maxpage)
                        {
                            mLastPage++;
                            ShowLevelForceRank(true);
                        }
                        break;
                    case RankType.Force_Rank:
                        maxpage = LSingleton<CCharts>.Instance.ForceRankPageMax();
                        if (mLastPage < maxpage)
                        {
                            mLastPage++;
                            ShowLevelForceRank(false);
                        }
                        break;
                    case RankType.Partner_Rank:
                        maxpage = LSingleton<CCharts>.Instance.PartnerRankPageMax();
                        if (mLastPage < maxpage)
                        {
                            mLastPage++;
                            ShowPartnerRank();
                        }
                        break;
                    case RankType.Soul_Rank:
                        maxpage = LSingleton<CCharts>.Instance.SoulRankPageMax();
                        if (mLastPage < maxpage)
                        {
                            mLastPage++;
                            ShowSoulRank();
                        }
                        break;
                }
                break;
        }
    }
    // 底版的操作
    private void CreateBack(uint mainRank, int maxPage)
    {
        // Shared frame for every ranking view. It despawns the old preview, clears the name, sets
        // the main-rank text and the page controls, and rebuilds mRankBase. The caller then adds
        // columns and rows to mRankBase.
        if (mChartPlayer != null) AssetManager<ActorManager>.Instance.ReqDespawn(mChartPlayer);
        mRankWidget.rightNmaeLabel.text = "";
        // A main rank above 100 shows the RankTips1 text instead of a number. For example, 57 is
        // shown as "57" and 150 as the tip text.
        if (mainRank > 100)
        {
            mRankWidget.mainRankLabel.text = LSingleton<MCsv>.Instance.Str("RankTips1");
        }
        else
        {
            mRankWidget.mainRankLabel.text = mainRank.ToString();
        }
        // Previous is disabled on page 1 and next on the last page. For example, page 3 of 7 gives
        // the label "3/7" with both buttons enabled.
        if (mLastPage > 1)
        {
            mRankWidget.prevButton.Enable = true;
        }
        else
        {
            mRankWidget.prevButton.Enable = false;
        }
        mRankWidget.pageLabel.text = mLastPage + "/" + maxPage;
        if (mLastPage < maxPage)
        {
            mRankWidget.nextButton.Enable = true;
        }
        else
        {
            mRankWidget.nextButton.Enable = false;
        }

        // Everything from the previous page hangs under mRankBase, including the selection sprite.
        // Destroying mRankBase removes it all, which is why the DoPress methods recreate
        // chooseSprite when it or its transform is gone.
        if (mRankBase != null)
        {
            UnityEngine.Object.DestroyImmediate(mRankBase);
        }
        mRankBase = FUITool.AddEmptyObject(mChartPanel, "rankbase");
        // Top-left corner of the row area. Rows are laid out downward from here at 53 px steps.
        mRankBase.transform.localPosition = new Vector3(-434f, 216, 0);

        // Background striping. Page 1 places a 160 px tall block over the top rows and starts
        // striping at row 4. Other pages start at row 0. Only even rows get a 53 px stripe, so
        // page 1 stripes rows 4 and 6 (y -212 and -318) and other pages stripe rows 0, 2, 4 and 6.
        int start = 0;
        if (mLastPage == 1)
        {
            FUI.SpriteWithId(mRankBase, 5002, UIWidget.Pivot.TopLeft, new FVector4(694f, 160f)) ;
            start = 4;
        }
        
        for( ; start < 8; start++)
        {
            if (start % 2 == 0)
            {
                FUI.SpriteWithId(mRankBase, 10053, UIWidget.Pivot.TopLeft, new FVector4(694f, 53f, 0, - (start * 53)));
            }
         }

        // Closing strip at y -430, just below the eighth row slot, which ends at 8 * 53 = 424.
        FUI.SpriteWithId(mRankBase, 10053, UIWidget.Pivot.TopLeft, new FVector4(694f, 16, 0, - 430));
    }
    /// <summary>
    /// Maps career codes 1, 2 and 4 to their caption keys. Any other code gives an empty cell
    /// instead of an error.
    /// </summary>
    private string GetCareer(uint career)
    {
        if (career == 1)
        {
            return LSingleton<MCsv>.Instance.Str("career1Str");
        }
        else if (career == 2)
        {
            return LSingleton<MCsv>.Instance.Str("career2Str");
        }
        else  if (career == 4)
        {
            return LSingleton<MCsv>.Instance.Str("career3Str");
        }
        else             
        return "";
    }
    /// <summary>
    /// Used for both the guild column and the camp column. A null or empty value shows the
    /// "nothing" caption.
    /// </summary>
    private string GetGuildCamp(string name)
    {
        if (name == null || name == "")
        {
            return LSingleton<MCsv>.Instance.Str("nothing");
        }
        else
        {
            return name;
        }
    }
    /// <summary>
    /// Besides null and empty, a name equal to the "partner1" caption is also shown as the
    /// "nothing" caption.
    /// </summary>
    private string GetPartnerName(string name)
    {
        if (name == null || name == "" || name == LSingleton<MCsv>.Instance.Str("partner1"))
        {
            return LSingleton<MCsv>.Instance.Str("nothing");
        }
        else
        {
            return name;
        }
    }

    /// <summary>
    /// Column centres for rank, name, career, guild, camp and level or force. The title row and
    /// every data row use the same values so headings line up. The divider sprites at 85, 236, 328,
    /// 470 and 590 fall between neighbouring centres.
    /// </summary>
    private readonly static float[] levelForceRankX = new float[] {42, 162, 282, 398, 531, 643} ;
    /// <summary>
    /// Partner view columns: rank, player name, partner name, level name and force. The dividers at
    /// 85, 240, 400 and 580 sit between these centres.
    /// </summary>
    private readonly static float[] partnerRankX = new float[] { 42, 162, 320, 490, 638};
    /// <summary>
    /// 等级与战力的排行
    /// </summary>
    private void ShowLevelForceRank(bool isLevel)
    {
        // isLevel picks the data source, the main rank, the page maximum and the last column
        // (level or force). The backdrop is reset to its normal icon and height because the
        // partner view changes them.
        current_playerId = 0;

        mRankWidget.actorBack.IconId = 9053;
        mRankWidget.actorBack.transform.localScale = new Vector3(296, 350, 1);

        if (isLevel)
        {
            CreateBack(LSingleton<CCharts>.Instance.GetMainLevelRank(), LSingleton<CCharts>.Instance.LevelRankPageMax());            
        }
        else
        {
            CreateBack(LSingleton<CCharts>.Instance.GetMainForceRank(), LSingleton<CCharts>.Instance.ForceRankPageMax());
        }
                        

        //其它底色
        {
            FUI.SpriteWithId(mRankBase, 14010, UIWidget.Pivot.Top, new FVector4(4, 507, 85, 60));
            FUI.SpriteWithId(mRankBase, 14010, UIWidget.Pivot.Top, new FVector4(4, 507, 236, 60));
            FUI.SpriteWithId(mRankBase, 14010, UIWidget.Pivot.Top, new FVector4(4, 507, 328, 60));
            FUI.SpriteWithId(mRankBase, 14010, UIWidget.Pivot.Top, new FVector4(4, 507, 470, 60));
            FUI.SpriteWithId(mRankBase, 14010, UIWidget.Pivot.Top, new FVector4(4, 507, 590, 60));
        }

        //Title
        {
            GameObject titleBack = FUITool.AddEmptyObject(mRankBase, "title");
            titleBack.transform.localPosition = new Vector3(0, 28f, 0);
            
            FUI.Label(titleBack,
                LSingleton<MCsv>.Instance.Str("Guild_Rank"),
                titleId, UIWidget.Pivot.Center, new FVector2(levelForceRankX[0], 0));
            FUI.Label(titleBack,
                LSingleton<MCsv>.Instance.Str("name"),
                titleId, UIWidget.Pivot.Center, new FVector2(levelForceRankX[1], 0));
            FUI.Label(titleBack,
                LSingleton<MCsv>.Instance.Str("rank_career"),
                titleId, UIWidget.Pivot.Center, new FVector2(levelForceRankX[2], 0));
            FUI.Label(titleBack,
                LSingleton<MCsv>.Instance.Str("Guild_Name"),
                titleId, UIWidget.Pivot.Center, new FVector2(levelForceRankX[3], 0));
            FUI.Label(titleBack,
                LSingleton<MCsv>.Instance.Str("chat_view_camp"),
                titleId, UIWidget.Pivot.Center, new FVector2(levelForceRankX[4], 0));
            if (isLevel)
            {
                FUI.Label(titleBack,
                    LSingleton<MCsv>.Instance.Str("forge_level"),
                    titleId, UIWidget.Pivot.Center, new FVector2(levelForceRankX[5], 0));
            }
            else
            {
                // This heading is parented to mRankBase at y 28 instead of to titleBack. titleBack
                // itself sits at y 28, so the heading lands at the same height as the others.
                FUI.Label(mRankBase,
                    LSingleton<MCsv>.Instance.Str("force"),
                    titleId, UIWidget.Pivot.Center, new FVector2(levelForceRankX[5], 28));
            }
        }

        // Fetches the rows of the current page, passed as the 1-based mLastPage.
        List<RoleRankInfo> rankInfo = isLevel ? LSingleton<CCharts>.Instance.GetLevelRank(mLastPage) : LSingleton<CCharts>.Instance.GetForceRank(mLastPage);

        Quaternion quar = Quaternion.Euler(new Vector3(0f, 0f, 45f));
        int roleIndex = 0;
        FUIPanel chooseActorPanel = null;
        RoleRankInfo chooseActorInfo = null;

        foreach (RoleRankInfo info in rankInfo)
        {
            uint rank = isLevel? info.level_rank : info.force_rank;
            // Each row is a panel named after its rank. Its y is -26.8 - index * 53, so row 0 is
            // centred near the middle of the first 53 px slot and row 2 sits at -132.8.
            FUIPanel single = FUI.NoSpritePanel(mRankBase, rank.ToString(),
                new FVector4(1, 1, 0, -26.8f - roleIndex * 53));

            roleIndex++;

            int fontId = otherId; 
            // Ranks 1 to 3 get their own font and a medal sprite rotated 45 degrees on the row.
            if ( rank == 1)
            {
                fontId = firstId;

                GameObject obj = FUI.SpriteWithId(single.GameObj, 100501002, UIWidget.Pivot.Center, new FVector4(0, 0, 16, 10)).gameObject;
                obj.transform.localRotation = quar;
            }
            else if (rank == 2)
            {
                fontId = twoId;

                GameObject obj = FUI.SpriteWithId(single.GameObj, 100501003, UIWidget.Pivot.Center, new FVector4(0, 0, 16, 10)).gameObject;
                obj.transform.localRotation = quar;
            }
            else if (rank == 3)
            {
                fontId = threeId;

                GameObject obj = FUI.SpriteWithId(single.GameObj, 100501004, UIWidget.Pivot.Center, new FVector4(0, 0, 16, 10)).gameObject;
                obj.transform.localRotation = quar;
            }
            

            // The local player's row always takes mainId, even in the top three, where the medal
            // stays, and it becomes the preselected row. Otherwise the first row on the page is
            // preselected. If the same id appears twice, the later row wins.
            if ( info.id == LSingleton<MRole>.Instance.eRole.id)
            {
                fontId = mainId;
                chooseActorPanel = single;
                chooseActorInfo = info;
            }
            else
            {
                if (chooseActorPanel == null)
                {
                    chooseActorPanel = single;
                    chooseActorInfo = info;
                }
            }

            //VIP Icon
            {
                if (info.vip != 0)
                {
                    FUI.SpriteWithId(single.GameObj, 10079, UIWidget.Pivot.Center, new FVector4(40, 40, 102, 6));
                }
            }
                
            FUI.Label(single.GameObj,
                rank.ToString(),
                fontId, UIWidget.Pivot.Center, new FVector2(levelForceRankX[0], 0));
            //name
            if (SConfig.IsEN())
            {
                // English builds set an explicit 17 by 21 label scale on the name cell. Other
                // languages keep the default.
                FUI.Label(single.GameObj,
                info.nick,
                fontId, UIWidget.Pivot.Center, new FVector2(levelForceRankX[1], 0)).LocalScal = new Vector3(17,21);
            }
            else
            {
                FUI.Label(single.GameObj,
                info.nick,
                fontId, UIWidget.Pivot.Center, new FVector2(levelForceRankX[1], 0));
            }
            
            //rank_career
            FUI.Label(single.GameObj,
                GetCareer(info.career),
                fontId, UIWidget.Pivot.Center, new FVector2(levelForceRankX[2], 0));
            //nothing
            FUI.Label(single.GameObj,
                GetGuildCamp(info.guild),
                fontId, UIWidget.Pivot.Center, new FVector2(levelForceRankX[3], 0));
            //chat_view_camp
            FUI.Label(single.GameObj,
                GetGuildCamp(info.camp),
                fontId, UIWidget.Pivot.Center, new FVector2(levelForceRankX[4], 0));
            //etc
            FUI.Label(single.GameObj,
                isLevel ? info.level.ToString() : info.force.ToString(),
                fontId, UIWidget.Pivot.Center, new FVector2(levelForceRankX[5], 0));


            // The collider covers the full 686 by 53 row, so a click anywhere on it selects the
            // row. The row's info object is passed as args.
            BoxCollider boxColl = single.AddCollider();
            boxColl.size = new Vector3(686f, 53);
            single.AddEvent(FEventType.OnClick, new FEventHandle(OnPressOnLevelForceLine), info);
        }

        // Selects the chosen row right away so the preview and name are filled. On an empty page
        // nothing is selected, current_playerId stays 0 and the portrait click does nothing.
        if (chooseActorPanel != null && chooseActorInfo != null)
        {
            DoPressOnLevelForceLine(chooseActorPanel, chooseActorInfo);
        }
    }
    private void DoPressOnLevelForceLine(FUIPanel panl, RoleRankInfo chooseInfo)
    {
        // The selection sprite is created lazily under mRankBase, and again after CreateBack has
        // destroyed the old one. It is then moved to the clicked row's y. Its left pivot at x 0
        // lets it span the full 694 px row.
        if (mRankWidget.chooseSprite == null || mRankWidget.chooseSprite.transform == null)
        {
            mRankWidget.chooseSprite = FUI.SpriteWithId(mRankBase, 10042, UIWidget.Pivot.Left, new FVector4(694f, 53, 0, 0));
        }
        mRankWidget.chooseSprite.transform.localPosition = new Vector3(0f, panl.transform.localPosition.y);

        if (mChartPlayer != null) AssetManager<ActorManager>.Instance.ReqDespawn(mChartPlayer);
        // The preview is built from the row's career and avatar. It is spawned under mChartPanel
        // at (428, -138), inside the right column where actorButton sits at x 423.
        mChartPlayer = new EActor(chooseInfo.career);
        LSingleton<CActor>.Instance.UpdateAvatar(mChartPlayer, chooseInfo.avatar);
        AssetManager<ActorManager>.Instance.UISpawn(mChartPlayer, mChartPanel.transform, new Vector2(428, -138));

        mRankWidget.rightNmaeLabel.text = chooseInfo.nick;
        
        // Remembered so that a click on the portrait column opens this player's details.
        current_playerId = chooseInfo.id;
    }
    
    private void OnPressOnLevelForceLine(object obj, object args, object backargs)
    {
        // Ignores clicks that arrive when the row container no longer exists. obj is the row panel
        // and args is the info bound when the row was built.
        if (mRankBase != null)
        {
            FUIPanel panel = (FUIPanel)obj;
            RoleRankInfo chooseInfo = (RoleRankInfo)args;
            DoPressOnLevelForceLine(panel, chooseInfo);
        }
    }
    
    /// <summary>
    /// 伙伴排行
    /// </summary>
    private void ShowPartnerRank()
    {
        // Uses a different backdrop icon and a taller 473 px backdrop. The partner preview is
        // spawned higher, at y -50, instead of -138.
        current_playerId = 0;

        mRankWidget.actorBack.IconId = 13003;
        mRankWidget.actorBack.transform.localScale = new Vector3(296, 473, 1);

        CreateBack(LSingleton<CCharts>.Instance.GetMainPartnerRank(), LSingleton<CCharts>.Instance.PartnerRankPageMax());

        //其它底色
        {
            FUI.SpriteWithId(mRankBase, 14010, UIWidget.Pivot.Top, new FVector4(4, 507, 85, 60));
            FUI.SpriteWithId(mRankBase, 14010, UIWidget.Pivot.Top, new FVector4(4, 507, 240, 60));
            FUI.SpriteWithId(mRankBase, 14010, UIWidget.Pivot.Top, new FVector4(4, 507, 400, 60));
            FUI.SpriteWithId(mRankBase, 14010, UIWidget.Pivot.Top, new FVector4(4, 507, 580, 60));
        }

        //Title
        {
            GameObject titleBack = FUITool.AddEmptyObject(mRankBase, "title");
            titleBack.transform.localPosition = new Vector3(0, 28f, 0);

            FUI.Label(titleBack,
                LSingleton<MCsv>.Instance.Str("Guild_Rank"),
                titleId, UIWidget.Pivot.Center, new FVector2(partnerRankX[0], 0));
            FUI.Label(titleBack,
                LSingleton<MCsv>.Instance.Str("rank_player_name"),
                titleId, UIWidget.Pivot.Center, new FVector2(partnerRankX[1], 0));
            FUI.Label(titleBack,
                LSingleton<MCsv>.Instance.Str("MainSoul"),
                titleId, UIWidget.Pivot.Center, new FVector2(partnerRankX[2], 0));
            FUI.Label(titleBack,
                LSingleton<MCsv>.Instance.Str("forge_level"),
                titleId, UIWidget.Pivot.Center, new FVector2(partnerRankX[3], 0));
            FUI.Label(titleBack,
                LSingleton<MCsv>.Instance.Str("force"),
                titleId, UIWidget.Pivot.Center, new FVector2(partnerRankX[4], 0));
        }

        // Same row layout and preselection rules as the level and force view. Here the rank shown
        // and tested is partner_rank.
        List<RoleRankInfo> rankInfo = LSingleton<CCharts>.Instance.GetPartnerRank(mLastPage);

        Quaternion quar = Quaternion.Euler(new Vector3(0f, 0f, 45f));
        int roleIndex = 0;
        FUIPanel chooseActorPanel = null;
        RoleRankInfo chooseActorInfo = null;

        foreach (RoleRankInfo info in rankInfo)
        {
            FUIPanel single = FUI.NoSpritePanel(mRankBase, info.partner_rank.ToString(),
                new FVector4(1, 1, 0, -26.8f - roleIndex * 53));

            roleIndex++;

            int fontId = otherId;
            if (info.partner_rank == 1)
            {
                fontId = firstId;
                GameObject obj = FUI.SpriteWithId(single.GameObj, 100501002, UIWidget.Pivot.Center, new FVector4(0,0,16,10)).gameObject;
                obj.transform.localRotation = quar;
            }
            else if (info.partner_rank == 2)
            {
                fontId = twoId;
                GameObject obj = FUI.SpriteWithId(single.GameObj, 100501003, UIWidget.Pivot.Center, new FVector4(0, 0, 16, 10)).gameObject;
                obj.transform.localRotation = quar;
            }
            else if (info.partner_rank == 3)
            {
                fontId = threeId;
                GameObject obj = FUI.SpriteWithId(single.GameObj, 100501004, UIWidget.Pivot.Center, new FVector4(0, 0, 16, 10)).gameObject;
                obj.transform.localRotation = quar;
            }            
                        
            if (info.id == LSingleton<MRole>.Instance.eRole.id)
            {
                fontId = mainId;
                chooseActorPanel = single;
                chooseActorInfo = info;
            }
            else
            {
                if (chooseActorPanel == null)
                {
                    chooseActorPanel = single;
                    chooseActorInfo = info;
                }
            }

            // Vip Icon
            {
                if (info.vip != 0)
                {
                    FUI.SpriteWithId(single.GameObj, 10079, UIWidget.Pivot.Center, new FVector4(40, 40, 102, 6));
                }
            }

            FUI.Label(single.GameObj,
                info.partner_rank.ToString(),
                fontId, UIWidget.Pivot.Center, new FVector2(partnerRankX[0], 0));
            //name
            if (SConfig.IsEN())
            {
                FUI.Label(single.GameObj,
                info.nick,
                fontId, UIWidget.Pivot.Center, new FVector2(partnerRankX[1], 0)).LocalScal = new Vector3(18, 21);
            }
            else
            {
                FUI.Label(single.GameObj,
                info.nick,
                fontId, UIWidget.Pivot.Center, new FVector2(partnerRankX[1], 0));
            }
            
            //partner_name
            FUI.Label(single.GameObj,
                GetPartnerName(info.partner_nick),
                fontId, UIWidget.Pivot.Center, new FVector2(partnerRankX[2], 0));
            //level
            ECsvExpLvl partnerNameInfo = LSingleton<MCsv>.Instance.Get<ECsvExpLvl>(info.partner_level);
            // The level column shows the aide_name of the ECsvExpLvl row keyed by partner_level.
            // If no row exists, the cell is empty.
            FUI.Label(single.GameObj,
                partnerNameInfo != null ? partnerNameInfo.aide_name : "",
                fontId, UIWidget.Pivot.Center, new FVector2(partnerRankX[3], 0));
            //force
            FUI.Label(single.GameObj,
                info.partner_force.ToString(),
                fontId, UIWidget.Pivot.Center, new FVector2(partnerRankX[4], 0));


            BoxCollider boxColl = single.AddCollider();
            boxColl.size = new Vector3(686f, 53);
            single.AddEvent(FEventType.OnClick, new FEventHandle(OnPressOnPartnerLine), info);
        }

        if (chooseActorPanel != null && chooseActorInfo != null)
        {
            DoPressOnPartnerLine(chooseActorPanel, chooseActorInfo);
        }
    }
    private void DoPressOnPartnerLine(FUIPanel panl, RoleRankInfo chooseInfo)
    {
        if (mRankWidget.chooseSprite == null || mRankWidget.chooseSprite.transform == null)
        {
            mRankWidget.chooseSprite = FUI.SpriteWithId(mRankBase, 10042, UIWidget.Pivot.Left, new FVector4(694f, 53, 0, 0));
        }
        mRankWidget.chooseSprite.transform.localPosition = new Vector3(0f, panl.transform.localPosition.y);

        if (mChartPlayer != null)AssetManager<ActorManager>.Instance.ReqDespawn(mChartPlayer);
        // The partner model comes from the same ECsvExpLvl row. If the row is missing, no actor is
        // spawned and the name label is left unchanged, but current_playerId is still set.
        ECsvExpLvl baseInfo = LSingleton<MCsv>.Instance.Get<ECsvExpLvl>(chooseInfo.partner_level);
        if (baseInfo != null)
        {
            mChartPlayer = new EActor((uint)baseInfo.model);
            AssetManager<ActorManager>.Instance.UISpawn(mChartPlayer, mChartPanel.transform, new Vector2(428, -50));
            mRankWidget.rightNmaeLabel.text = chooseInfo.nick;
        }

        current_playerId = chooseInfo.id;
    }
    private void OnPressOnPartnerLine(object obj, object args, object backargs)
    {
        if (mRankBase != null)
        {
            FUIPanel panel = (FUIPanel)obj;
            RoleRankInfo chooseInfo = (RoleRankInfo)args;
            DoPressOnPartnerLine(panel, chooseInfo);
        }
    }


    /// <summary>
    /// Soul view columns: rank, player name, soul title, soul id, level and force. The dividers at
    /// 85, 236, 370, 500 and 590 fall between these centres.
    /// </summary>
    private readonly static float[] soulRankX = new float[] { 42, 162, 304, 437, 544, 643 };
    /// <summary>
    /// Soul排行
    /// </summary>
    private void ShowSoulRank()
    {
        current_playerId = 0;

        mRankWidget.actorBack.IconId = 9053;
        mRankWidget.actorBack.transform.localScale = new Vector3(296, 350, 1);

        CreateBack(LSingleton<CCharts>.Instance.GetMainSoulRank(), LSingleton<CCharts>.Instance.SoulRankPageMax());

        //其它底色
        {
            FUI.SpriteWithId(mRankBase, 14010, UIWidget.Pivot.Top, new FVector4(4, 507, 85, 60));
            FUI.SpriteWithId(mRankBase, 14010, UIWidget.Pivot.Top, new FVector4(4, 507, 236, 60));
            FUI.SpriteWithId(mRankBase, 14010, UIWidget.Pivot.Top, new FVector4(4, 507, 370, 60));
            FUI.SpriteWithId(mRankBase, 14010, UIWidget.Pivot.Top, new FVector4(4, 507, 500, 60));
            FUI.SpriteWithId(mRankBase, 14010, UIWidget.Pivot.Top, new FVector4(4, 507, 590, 60));
        }

        //Title
        {
            GameObject titleBack = FUITool.AddEmptyObject(mRankBase, "title");
            titleBack.transform.localPosition = new Vector3(0, 28f, 0);

            FUI.Label(titleBack,
                LSingleton<MCsv>.Instance.Str("Guild_Rank"),
                titleId, UIWidget.Pivot.Center, new FVector2(soulRankX[0], 0));
            FUI.Label(titleBack,
                LSingleton<MCsv>.Instance.Str("rank_player_name"),
                titleId, UIWidget.Pivot.Center, new FVector2(soulRankX[1], 0));
            FUI.Label(titleBack,
                LSingleton<MCsv>.Instance.Str("name"),
                titleId, UIWidget.Pivot.Center, new FVector2(soulRankX[2], 0));
            FUI.Label(titleBack,
                LSingleton<MCsv>.Instance.Str("rank_soul_lv"),
                titleId, UIWidget.Pivot.Center, new FVector2(soulRankX[3], 0));
            FUI.Label(titleBack,
                LSingleton<MCsv>.Instance.Str("forge_level"),
                titleId, UIWidget.Pivot.Center, new FVector2(soulRankX[4], 0));
            FUI.Label(titleBack,
                LSingleton<MCsv>.Instance.Str("force"),
                titleId, UIWidget.Pivot.Center, new FVector2(soulRankX[5], 0));
        }

        List<SoulProtocol.SoulRankInfo> rankInfo = LSingleton<CCharts>.Instance.GetSoulRank(mLastPage);

        Quaternion quar = Quaternion.Euler(new Vector3(0f, 0f, 45f));
        int roleIndex = 0;
        FUIPanel chooseActorPanel = null;
        SoulProtocol.SoulRankInfo chooseActorInfo = null;
        // Keeps the first row that belongs to the local player as the preselection, so later rows
        // with the same id do not move it.
        bool isHaveMain = false;

        foreach (SoulProtocol.SoulRankInfo info in rankInfo)
        {
            FUIPanel single = FUI.NoSpritePanel(mRankBase, info.rank.ToString(),
                new FVector4(1, 1, 0, -26.8f - roleIndex * 53));

            roleIndex++;
                        
            int fontId = otherId;
            if (info.rank == 1)
            {
                fontId = firstId;

                GameObject obj = FUI.SpriteWithId(single.GameObj, 100501002, UIWidget.Pivot.Center, new FVector4(0, 0, 16, 10)).gameObject;
                obj.transform.localRotation = quar;
            }
            else if (info.rank == 2)
            {
                fontId = twoId;

                GameObject obj = FUI.SpriteWithId(single.GameObj, 100501003, UIWidget.Pivot.Center, new FVector4(0, 0, 16, 10)).gameObject;
                obj.transform.localRotation = quar;
            }
            else if (info.rank == 3)
            {
                fontId = threeId;

                GameObject obj = FUI.SpriteWithId(single.GameObj, 100501004, UIWidget.Pivot.Center, new FVector4(0, 0, 16, 10)).gameObject;
                obj.transform.localRotation = quar;
            }
            
            if (info.id == LSingleton<MRole>.Instance.eRole.id)
            {
                fontId = mainId;
                if (!isHaveMain)
                {
                    chooseActorPanel = single;
                    chooseActorInfo = info;
                    isHaveMain = true;
                }
            }
            else
            {
                if (chooseActorPanel == null)
                {
                    chooseActorPanel = single;
                    chooseActorInfo = info;                  
                }
            }

            // Vip Icon
            {
                if (info.vip != 0)
                {
                    FUI.SpriteWithId(single.GameObj, 10079, UIWidget.Pivot.Center, new FVector4(40, 40, 102, 6));
                }
            }

            FUI.Label(single.GameObj,
                info.rank.ToString(),
                fontId, UIWidget.Pivot.Center, new FVector2(soulRankX[0], 0));
            //name
            FUI.Label(single.GameObj,
                info.nick,
                fontId, UIWidget.Pivot.Center, new FVector2(soulRankX[1], 0));
            
            // cof_id packs two values. The last two decimal digits go to the soul id column, and
            // the rest is the ECsvActor key whose title fills the name column. For example, 123405
            // gives id 5 and key 1234.
            uint id = info.cof_id % 100;
            uint model = info.cof_id / 100;
            ECsvActor tempInfo = LSingleton<MCsv>.Instance.Get<ECsvActor>(model);
            if (SConfig.IsEN())
            {
                FUI.Label(single.GameObj, tempInfo.title,
                fontId, UIWidget.Pivot.Center, new FVector2(soulRankX[2], 0)).LocalScal = new Vector3(16, 21);
            }
            else
            {
                FUI.Label(single.GameObj, tempInfo.title,
                fontId, UIWidget.Pivot.Center, new FVector2(soulRankX[2], 0));
            }
            
            FUI.Label(single.GameObj, id.ToString(),
                fontId, UIWidget.Pivot.Center, new FVector2(soulRankX[3], 0));
            FUI.Label(single.GameObj, info.level.ToString(),
                fontId, UIWidget.Pivot.Center, new FVector2(soulRankX[4], 0));
            // Placed at levelForceRankX[5], which is 643, the same x as soulRankX[5].
            FUI.Label(single.GameObj, info.force.ToString(),
                fontId, UIWidget.Pivot.Center, new FVector2(levelForceRankX[5], 0));
            
            


            BoxCollider boxColl = single.AddCollider();
            boxColl.size = new Vector3(686f, 53);
            single.AddEvent(FEventType.OnClick, new FEventHandle(OnPressOnSoulLine), info);
        }

        if (chooseActorPanel != null && chooseActorInfo != null)
        {
            DoPressOnSoulLine(chooseActorPanel, chooseActorInfo);
        }
    }
    private void DoPressOnSoulLine(FUIPanel panl, SoulProtocol.SoulRankInfo chooseInfo)
    {
        if (mRankWidget.chooseSprite == null || mRankWidget.chooseSprite.transform == null)
        {
            mRankWidget.chooseSprite = FUI.SpriteWithId(mRankBase, 10042, UIWidget.Pivot.Left, new FVector4(694f, 53, 0, 0));
        }
        mRankWidget.chooseSprite.transform.localPosition = new Vector3(0, panl.transform.localPosition.y);

        if (mChartPlayer != null)
        {
            AssetManager<ActorManager>.Instance.ReqDespawn(mChartPlayer);
        }
        // The preview uses the same cof_id / 100 key as the row's title lookup.
        uint model = chooseInfo.cof_id / 100;
        mChartPlayer = new EActor(model);
        AssetManager<ActorManager>.Instance.UISpawn(mChartPlayer, mChartPanel.transform, new Vector2(428, -138));
        mRankWidget.rightNmaeLabel.text = chooseInfo.nick;
                

        current_playerId = chooseInfo.id;
    }
    private void OnPressOnSoulLine(object obj, object args, object backargs)
    {
        if (mRankBase != null)
        {
            FUIPanel panel = (FUIPanel)obj;
            SoulProtocol.SoulRankInfo chooseInfo = (SoulProtocol.SoulRankInfo)args;
            DoPressOnSoulLine(panel, chooseInfo);
        }       
    }
 
    /// <summary>
    /// 查看选中玩家的详细信息
    /// </summary>
    private void OnPressPlayer(object obj, object args, object backargs)
    {
        // 0 means no row is selected. Every ranking redraw and page change resets the selection to
        // 0 before drawing.
        if (current_playerId != 0)
        {
            LSingleton<CFriend>.Instance.RoleDetail(current_playerId);
        }
    }

    #endregion

    #region 好友
    /*************************************
     * 下面都是 好友 的操作
    ********************************************/

    //* 左边面板
    FUIPanel mFriendPanel = null;

    //* 右边面板
    FUIPanel mFriendRightPanel = null;

    //* 页码数
    FUILabel mPageLabel = null;

    //* 体力
    FUILabel mAttentionLabelKey = null;
    /// <summary>
    /// Shows MFriend.mAttentionRate. RefreshAttentionRate updates it, and only the follow list
    /// shows it.
    /// </summary>
    FUILabel mAttentionLabelVal = null;

    //* 空界面评语
    FUILabel mCommentLabel = null;

    //* 右面板的 上一页/下一页 按钮
    FUIButton mPreButton = null;
    /// <summary>
    /// The previous and next page buttons are shown only for the follow and blacklist menus and
    /// hidden for search.
    /// </summary>
    FUIButton mNxtButton = null;

    //* 用来包含 超过数量 1/2/3 ... 的GroupView
    FUIScrollGroup mFriendGroup = null;

    // 搜索框
    FUIInput mSearchInput = null;

    // 搜索结果对象
    GameObject mSearchInputObj = null;


    //* 如果打开过一次,跳转页面的时候可以快速加载
    Dictionary<uint, FUIButton> mFriendCachedButton = new Dictionary<uint, FUIButton>();

    //* 存储 被选中的 ID
    uint mFriendCacehdIndex = 0;

    //* 右边不同的关系: 好友, 黑名单, 搜索
    FUIButton[] mFriendMenu = new FUIButton[(int)Menu.search + 1];
    /// <summary>
    /// Selected right-hand menu. -1 means none, which makes RefreshFriend and FriendContentChange
    /// skip every case and stops FriendMenuChange from clearing an old highlight.
    /// </summary>
    int mFriendMenuIndex = -1;

    //* 纪录好友的页数
    int mFriendPage = 1;

    //* 纪录黑名单的页数
    int mBlackPage = 1;
    #region 好友列表
    /// <summary>
    /// Menu order is also the button order from top to bottom. search + 1 gives the number of menu
    /// buttons.
    /// </summary>
    public enum Menu
    {
        follow,
        blacklist,
        search,
    };

    /// <summary>
    /// Paging direction used by the ranking, friend and nearby handlers.
    /// </summary>
    public enum Dir
    {
        previous,
        next
    };

    public enum SearchFrom
    {
        JoinFriend,
        JoinBlack
    }

    /// <summary>
    /// 通过好友按钮,让好友处于各界面
    /// </summary>
    public void ShowFriend()
    {
        #region 界面的初始化操作.

        //* 界面相关
        {
            // The friend tab is a 1200 by 602 panel. LocalScal acts as its size, and the title and
            // scroll bars are anchored to its top and bottom edges.
            mFriendPanel = new FUIPanel(mBasePanel.GetAnchor(UIWidget.Pivot.Center), "friendpanel", 5003);
            mFriendPanel.LocalScal = new Vector3(1200f, 602f, 0f);
            mFriendPanel.LocalPosition = new Vector3(0f, -50f, 0f);

            FUISprite friendTitle = FUISprite.Create(
                mFriendPanel.GetAnchor(UIWidget.Pivot.Top),
                5005);
            // The bars are 20 px narrower than the panel so they stay inside its border.
            friendTitle.LocalScal = new Vector3(mFriendPanel.LocalScal.x - 20f, 46);
            friendTitle.LocalPosition = new Vector3(0f, -22);

            FUISprite friendScroll = FUISprite.Create(
                mFriendPanel.GetAnchor(UIWidget.Pivot.Bottom),
                5007);
            friendScroll.LocalScal = new Vector3(mFriendPanel.LocalScal.x - 20f, 37);
            friendScroll.LocalPosition = new Vector3(0, 15);
        }

        
        
        string[] contents = new string[] { 
            LSingleton<MCsv>.Instance.Str("follow"),
            LSingleton<MCsv>.Instance.Str("black"),
            LSingleton<MCsv>.Instance.Str("InteractionText4")
        };

        // 右半边菜单按键
        {
            // Despite its name, this vector is the button position. The three menu buttons are
            // placed at x -500, with y 220, 110 and 0.
            Vector3 localScal = new Vector3(-500, 220);
            for (int index = 0; index < (int)Menu.search + 1; index++)
            {
                mFriendMenu[index] = new FUIButton(
                    mFriendPanel.GameObj,
                    3218,
                    3217,
                    contents[index],
                    11102315);
                // The normal and highlight sprites are both set to 136 by 68. The highlight stays
                // hidden until FriendMenuChange selects the button.
                mFriendMenu[index].BackSprite.LocalScal = mFriendMenu[index].MiddleSprite.LocalScal = new Vector3(136, 68, 1);
                mFriendMenu[index].MiddleSprite.Active = false;
                mFriendMenu[index].LocalPosition = localScal;

                // The menu index is passed as args. OnFriendMenuChange reacts only when backargs
                // is true.
                mFriendMenu[index].AddEvent(
                    FEventType.OnPress, new FEventHandle(OnFriendMenuChange),
                    index);

                localScal += new Vector3(0, -110);
            }
        }

        #endregion

        #region 创建一个右半边的容器.

        // Right-hand container for the lists, search box, comment and page controls, offset 70 px
        // right of the tab centre.
        mFriendRightPanel = new FUIPanel(
            mFriendPanel.GameObj,
            "listPanel",
            5004);
        mFriendRightPanel.LocalScal = new Vector3(1017f, 524f);
        mFriendRightPanel.LocalPosition = new Vector3(70f, 15f);

        FUISprite rightTitleBg = FUISprite.Create(
            mFriendRightPanel.GetAnchor(UIWidget.Pivot.Top),
            5006);
        rightTitleBg.LocalScal = new Vector3(mFriendRightPanel.LocalScal.x - 20f, 15);
        rightTitleBg.LocalPosition = new Vector3(0, 2);

        // Message for an empty list. It stays hidden until RefreshFriend finds no content. The
        // blacklist case swaps its text to BlackListComment.
        mCommentLabel = new FUILabel(
            mFriendRightPanel.GameObj,
            LSingleton<MCsv>.Instance.Str("FriendComment"), 10102015,
            new FVector2(0f, 0f),
            UIWidget.Pivot.Center);
        mCommentLabel.Active = false;

        // Attention caption and value. Both are hidden by every RefreshFriend call and shown again
        // only for the follow list.
        mAttentionLabelKey = new FUILabel(
           mFriendRightPanel.GameObj,
            LSingleton<MCsv>.Instance.Str("InteractionText5") + ":", threeId,
            new FVector2(350f, -278), // 体力标签
            UIWidget.Pivot.Center);
        mAttentionLabelVal = new FUILabel(
            mFriendRightPanel.GameObj,
            LSingleton<MFriend>.Instance.mAttentionRate.ToString(), otherId,
            new FVector2(395f, -278),  // 整行和体力标签一样的参数
            UIWidget.Pivot.Left);
        

        // The page label starts hidden, as do both page buttons. FriendMenuChange shows them for
        // follow and blacklist.
        mPageLabel = new FUILabel(
            mFriendRightPanel.GameObj,
            "0/0",
            otherId,
            new FVector2(0f, -280f),
            UIWidget.Pivot.Center);
        mPageLabel.Active = false;
        // 上一页的按键
        mPreButton = new FUIButton(
            mFriendRightPanel.GameObj, 
            3062,
            "",
            -1);
        mPreButton.LocalPosition = new Vector3(-90f, -280);
        mPreButton.AddEvent(
            FEventType.OnPress,
            new FEventHandle(this.OnFriendChange),
            Dir.previous);
        mPreButton.Active = false;

        // 下一页的按键
        mNxtButton = new FUIButton(
            mFriendRightPanel.GameObj, 
            3063,
            "",
            -1);
        mNxtButton.LocalPosition = new Vector3(90f, -280);
        mNxtButton.AddEvent(
            FEventType.OnPress,
            new FEventHandle(this.OnFriendChange),
            Dir.next);
        mNxtButton.Active = false;

        // 右半边用来装下所有的  列表
        mFriendGroup = new FUIScrollGroup(
            mFriendRightPanel.GameObj, 
            new Vector2(640f, -243f),
            new Vector4(-640f, 243f, 1100f, 550f),
            new Vector2(10f, 0f), FUIScrollGroup.STYLE.NONE, false);
        
        // Drag is allowed even when a page's content fits the view. A horizontal swipe therefore
        // still reaches OnFriendDragDirection and turns the page.
        mFriendGroup.IsRestrictWithinPanel = false ;
        mFriendGroup.DraggablePanel.disableDragIfFits = false ;

        // 滑动响应
        mFriendGroup.OnDragDirection = new FUIScrollGroup.OnDragFinishedDirection(this.OnFriendDragDirection);

        // The scroll group stays hidden until a list menu is chosen.
        mFriendGroup.Active = false;

        //* 创建搜索框
        mSearchInput = new FUIInput(mFriendRightPanel.GameObj, 10043, 11102010, LSingleton<MCsv>.Instance.Str("inputName"));
        mSearchInput.LocalPosition = new Vector3(0, 180);
        mSearchInput.Label.MaxWidth = 230;
        // The text starts 140 px left of the box centre and is limited to 230 px. The collider is
        // shifted left by 30 px so it covers the text and not the confirm button.
        mSearchInput.Label.transform.localPosition = new Vector3(-140, 0, mSearchInput.Label.transform.localPosition.z);
        mSearchInput.BoxColliderEx.size = new Vector3(250f, 73f);
        mSearchInput.BoxColliderEx.center = new Vector3(-30f, 0, mSearchInput.BoxColliderEx.center.z);
        
        // The confirm button is a child of the input, so it is shown and hidden together with the
        // search box.
        FUIButton searchConfirm = new FUIButton(mSearchInput.GameObj, 10052, "", -1);
        searchConfirm.LocalPosition = new Vector3(126, -3);
        searchConfirm.AddEvent(FEventType.OnPress, new FEventHandle(OnSearchConfirm));
           
        mSearchInput.Active = false;

        // 创建好相关的内容之后，你进行一个菜单的一键
        FriendMenuChange(0, mFriendMenu[0]);
        #endregion

    }

    /// <summary>
    /// 全局右边菜单的界面切换,这里需要将右边的界面都清理掉,然后重新调用右边的界面
    /// </summary>
    public void OnFriendMenuChange(object obj, object args, object backargs)
    {   
        // Acts only on the press with backargs true. Pressing the menu that is already selected is
        // ignored, so its list is not requested again.
        if (!(bool)backargs) return;

        int index = (int)args;
        if (mFriendMenuIndex == index) return;

        FriendMenuChange(index, (FUIButton)obj);
    }
    public void FriendMenuChange(int index, FUIButton menu)
    {
        // Highlights the new menu, clears the old rows and shows only the controls the new menu
        // needs. No rows are drawn here; RefreshFriend draws them from CFriend's content.
        mCommentLabel.Active = false;   
        
        // 菜单选择改变
        if (mFriendMenuIndex != -1)
            mFriendMenu[mFriendMenuIndex].MiddleSprite.Active = false;
        // The old highlight is switched off first, unless nothing was selected yet (-1).
        mFriendMenuIndex = index;
        mFriendMenu[mFriendMenuIndex].MiddleSprite.Active = true;       

        mFriendGroup.Clear();
        switch ((Menu)index)
        {
            // 显示好友
            case Menu.follow:                
                mSearchInput.Active = false;      
                if (!mFriendGroup.Active) mFriendGroup.Active = true;
                if (!mPageLabel.Active) mPageLabel.Active = true;
                if (!mPreButton.Active) mPreButton.Active = true;
                if (!mNxtButton.Active) mNxtButton.Active = true;

                // Every switch to the follow list restarts at page 1 before asking CFriend for the
                // list.
                mFriendPage = 1;
                LSingleton<CFriend>.Instance.FriendList();
                break;

            // 显示黑名单
            case Menu.blacklist:
                mSearchInput.Active = false;
                if (!mFriendGroup.Active) mFriendGroup.Active = true;
                if (!mPageLabel.Active) mPageLabel.Active = true;
                if (!mPreButton.Active) mPreButton.Active = true;
                if (!mNxtButton.Active) mNxtButton.Active = true;

                mBlackPage = 1;                
                LSingleton<CFriend>.Instance.BlackList();
                break;

            // 显示搜索框
            case Menu.search:               
                // Search hides the paging controls and the list, and shows the input reset to its
                // prompt. Any previous search result is removed.
                mPageLabel.Active = false;
                mPreButton.Active = false;
                mNxtButton.Active = false;

                mFriendGroup.Active = false;
                mSearchInput.Active = true;

                mSearchInput.text = LSingleton<MCsv>.Instance.Str("inputName");
                if (mSearchInputObj != null)GameObject.DestroyImmediate(mSearchInputObj);
                break;
        }
    }

    /// <summary>
    /// 响应上一页下一页的操作按钮/进行页数的变化
    /// </summary>
    public void OnFriendChange(object obj, object args, object backargs)
    {
        if (!(bool)backargs) return;

        // backargs must be a boxed bool. Only the press with true turns the page.
        Dir dir = (Dir)args;
        FriendContentChange(dir);
    }


    public void OnFriendDragDirection(Vector3 direction, float power)
    {
        // A drag whose x direction is below -0.2 goes to the next page, and one above 0.2 goes to
        // the previous page. Anything in between is ignored. For example, x = -0.5 moves forward.
        Dir dir;
        if (direction.x < -0.2f)
        {
            dir = Dir.next;
        }
        else if (direction.x > 0.2f)
        {
            dir = Dir.previous;
        }
        else return;
    
        FriendContentChange(dir);
    }

    /// <summary>
    /// 内容模块的页码变化
    /// </summary>
    public void FriendContentChange(Dir dir)
    {
        // Pages are kept separately for follow and blacklist. Each is bounded by 1 and CFriend's
        // page count for that relation, and each redraws through RefreshFriend. Search and -1 do
        // nothing.
        switch ((Menu)mFriendMenuIndex)
        {
            case Menu.follow:
                if (dir == Dir.next)
                {
                    if (mFriendPage >= LSingleton<CFriend>.Instance.GetContentPageNum(SCommon.Relative.friend)) return;
                    mFriendPage++;
                }
                else if (dir == Dir.previous)
                {
                    if (mFriendPage <= 1) return;
                    mFriendPage--;
                }
                RefreshFriend(false);
                break;
            case Menu.blacklist:
                if (dir == Dir.next)
                {
                    if (mBlackPage >= LSingleton<CFriend>.Instance.GetContentPageNum(SCommon.Relative.blacklist)) return;
                    mBlackPage++;
                }
                else if (dir == Dir.previous)
                {
                    if (mBlackPage <= 1) return;
                    mBlackPage--;
                }

                RefreshFriend(false);
                break;
        }
        
    }  

    
    /// <summary>
    /// 应答服务器下来的 好友操作, 
    /// 这时候需要默认选中默认好友被选中的操作.
    /// </summary>
    public void RefreshFriend(bool removeBlack, EPlayer player = null, bool cleanSearch = false)
    {
        // Draws only while the window is active, the friend panel exists and the friend tab is
        // current. This lets replies that arrive late after a tab switch be dropped.
        if (!IsActive) return;
        if (mFriendPanel == null || mFriendPanel.GameObj == null) return;

        if (mHeaderIndex != (int)Header.friend) return;

        // Starts from a blank state. The button cache is cleared because the rows it referred to
        // are about to be replaced, and OnFriendSelect may look up only current rows.
        mCommentLabel.Active = false;
        mAttentionLabelKey.Active = false;
        mAttentionLabelVal.Active = false;        
        mFriendCachedButton.Clear();

        switch ((Menu)mFriendMenuIndex)
        {
            // 现实好友分页数据
            case Menu.follow:

                mAttentionLabelKey.Active = true;
                mAttentionLabelVal.Active = true;
                mFriendGroup.Clear();
                // The label first reads "0/N". It is rewritten to the real page only when the page
                // has content, so an empty list keeps "0/N".
                mPageLabel.text = "0/" + LSingleton<CFriend>.Instance.GetContentPageNum(SCommon.Relative.friend);

                // The page is converted to a zero-based index, so mFriendPage 2 asks for index 1.
                // A null result means the page has no content.
                List<EPlayer> friends = LSingleton<CFriend>.Instance.GetContentWithPage(mFriendPage - 1, SCommon.Relative.friend);

                if (friends == null)
                {
                    mCommentLabel.text = LSingleton<MCsv>.Instance.Str("FriendComment");
                    mCommentLabel.Active = true;
                }
                else
                {
                    mPageLabel.text = mFriendPage.ToString() + "/" + LSingleton<CFriend>.Instance.GetContentPageNum(SCommon.Relative.friend);
                    DrawContent(friends);
                }
                break;

            // 显示黑名单
            case Menu.blacklist:

                mFriendGroup.Clear();
                mPageLabel.text = "0/" + LSingleton<CFriend>.Instance.GetContentPageNum(SCommon.Relative.blacklist);

                // The blacklist uses its own page counter and the blacklist relation in the same
                // way.
                List<EPlayer> blacks = LSingleton<CFriend>.Instance.GetContentWithPage(mBlackPage - 1, SCommon.Relative.blacklist);

                if (blacks == null)
                {
                    mCommentLabel.text = LSingleton<MCsv>.Instance.Str("BlackListComment");
                    mCommentLabel.Active = true;
                }
                else
                {
                    mPageLabel.text = mBlackPage.ToString() + "/" + LSingleton<CFriend>.Instance.GetContentPageNum(SCommon.Relative.blacklist);
                    DrawContent(blacks);
                }
                break;

            // 显示单一搜索结果
            case Menu.search:

                mSearchInput.text = LSingleton<MCsv>.Instance.Str("inputName");
                // A null player without removeBlack means the search found nothing, so a short
                // error message is shown and the previous result stays.
                if (player == null && !removeBlack)
                {
                    LSingleton<UIErrorTips>.Instance.CreateMessageWindow(LSingleton<MCsv>.Instance.Str("searchError"), true, 1.5f);
                }                
                else
                {
                    if (mSearchInputObj != null) GameObject.DestroyImmediate(mSearchInputObj);

                    // With cleanSearch true, the old result is removed and nothing new is drawn.
                    if (!cleanSearch)
                    {
					// The result card is placed under its own container below the search box, so a
					// later search or menu switch can remove it with one destroy.
					mSearchInputObj = FUITool.AddEmptyObject(mSearchInput.GameObj, "searchInputObj");
					FUIButton btn = new FUIButton(mSearchInputObj, 10041, 10042, "", -1);
					btn.BackSprite.LocalScal = new Vector3(339f, 98f);
					btn.MiddleSprite.LocalScal = new Vector3(318f, 87f);
					btn.BackSprite.Active = true;
					btn.MiddleSprite.Active = false;
					btn.LocalPosition = new Vector3(0, -170, 0f);
					btn.BoxCollider.size = new Vector3(325f, 100f, 0f);
					btn.BoxCollider.center = new Vector3(0f, 0f, btn.BoxCollider.center.z);
					// A click on the card calls OnFriendSelect with the player's id, so the card
					// is registered in mFriendCachedButton below.
					btn.AddEvent(FEventType.OnClick, new FEventHandle(OnFriendSelect), player.id);

                    FUISprite.Create(
						btn.GameObj,
						MainSingleton<UIMain>.Instance.GetActorCsvIcon(player.actorId),
                    new FVector2(-110, 0f), UIWidget.Pivot.Center);

                    // 姓名
                    new FUILabel(btn.GameObj, player.nick, 10131510, new FVector2(0, 15), UIWidget.Pivot.Center);
                    // 级别
                    new FUILabel(btn.GameObj, LSingleton<MCsv>.Instance.Str("forge_level") + ":", 10131510, new FVector2(0, -15), UIWidget.Pivot.Center);
                    new FUILabel(btn.GameObj, player.level.ToString(), 10131810, new FVector2(40, -15), UIWidget.Pivot.Center);

                   

                    //关系
                    if (player.relative == SCommon.Relative.unknown)
                    {
                        FUIButton joinBtn = new FUIButton(btn.GameObj, 3169, "", -1);
                        joinBtn.LocalPosition = new Vector3(100, 0);
                        joinBtn.AddEvent(FEventType.OnPress, new FEventHandle(OnJoinFriend), player.id);
                    }
                    else
                    {
                       // A known relation is shown as a caption from the relation arrays, indexed
                       // by relative minus one. An unknown relation gets a join button instead.
                       new FUILabel(btn.GameObj, mInteractionTexts[(int)player.relative-1], mInteractionFonts[(int)player.relative-1], new FVector2(105, 0), UIWidget.Pivot.Center) ;
                    }
                    mFriendCachedButton[player.id] = btn;
                    }
                }
                break;
        }
    }
    /// <summary>
    /// Lays out the players in a grid of three columns at x -975, -655 and -335. Rows start at y
    /// 423 and step down by 120. For example, the player at a = 3 goes to (-975, 303) and a = 4
    /// goes to (-655, 303).
    /// </summary>
    public void DrawContent(List<EPlayer> players)
    {
        Vector3 localScal = new Vector3(-975f, 423f);
        for (int a = 0; a < players.Count; a++)
        {
            EPlayer player = players[a];

            FUIButton btn = new FUIButton(mFriendGroup.GameObj, 10041, 10042, "", -1);
            btn.BackSprite.LocalScal = new Vector3(278f, 98f);
            btn.MiddleSprite.LocalScal = new Vector3(280f, 87f);
            btn.MiddleSprite.LocalPosition = new Vector3(10, 0);
            btn.BackSprite.Active = true;
            btn.MiddleSprite.Active = false;
            btn.LocalPosition = localScal;
            btn.BoxCollider.size = new Vector3(325f, 100f, 0f);
            btn.BoxCollider.center = new Vector3(0f, 0f, btn.BoxCollider.center.z);
            btn.AddEvent(FEventType.OnClick, new FEventHandle(OnFriendSelect), player.id);

            // 头像
            FUISprite.Create(
                btn.GameObj,
                MainSingleton<UIMain>.Instance.GetActorCsvIcon(player.actorId),
                new FVector2(-80f, 1.5f), UIWidget.Pivot.Center);

            // 姓名
            new FUILabel(btn.GameObj, player.nick, 10131510, new FVector2(50, 15), UIWidget.Pivot.Center);
            // 级别
            new FUILabel(btn.GameObj, LSingleton<MCsv>.Instance.Str("forge_level") + ":", 10131510, new FVector2(50, -15), UIWidget.Pivot.Center);
            new FUILabel(btn.GameObj, player.level.ToString(), 10131810, new FVector2(90, -15), UIWidget.Pivot.Center);

            //* 如果不在线的话 
            if (player.online == 0)
            {
                // Offline players are drawn at half alpha and get a looping alpha tween on the
                // button.
                btn.BackSprite.Alpha = 0.5f;
                btn.MiddleSprite.Alpha = 0.5f;
                btn.TweenAlpha(0.5f, 0f, 0f, null, null, UITweener.Style.Loop);
            }
           

            mFriendGroup.AddObject(btn.GameObj);
            // Keyed by player id, so a second entry with the same id replaces the first in the
            // cache.
            mFriendCachedButton[player.id] = btn;

            //* 进行位置的调换
            if ((a + 1) % 3 == 0)
            {
                // After every third player, the next position jumps back to the first column one
                // row lower. line is the number of finished rows.
                int line = (a + 1) / 3;
                localScal = new Vector3(-975, 423 - (line * 120));
            }
            else
            {
                localScal += new Vector3(320f, 0f);
            }
        }
    }

    /// <summary>
    /// 点击右边某一项的操作
    /// </summary>
    public void OnFriendSelect(object obj, object args, object backargs)
    {
        // Clears the highlight of the previous selection, if it still exists after a refresh. It
        // then lights the clicked card and requests the role details. The clicked id must be in
        // the cache, because the indexer throws for a missing key.
        uint ID = (uint)args;

        FUIButton btn = null;
        if (mFriendCachedButton.TryGetValue(mFriendCacehdIndex, out btn))
        {
            btn.MiddleSprite.Active = false;
        }

        FUIButton nowBtn = mFriendCachedButton[ID];
        nowBtn.MiddleSprite.Active = true;
        mFriendCacehdIndex = ID;

        LSingleton<CFriend>.Instance.RoleDetail(ID);
    }

    /// <summary>
    /// 点击搜索 搜索按钮
    /// </summary>
    public void OnSearchConfirm(object obj, object args, object backargs)
    {
        // The press with false is ignored. Text equal to the EnterName caption shows SearchTips.
        // Any other text is sent to CFriend.SearchRole.
        if (!(bool)backargs) return;

        if (mSearchInput.text == LSingleton<MCsv>.Instance.Str("EnterName"))
        {
            LSingleton<UIErrorTips>.Instance.CreateMessageWindow(LSingleton<MCsv>.Instance.Str("SearchTips"), true, 1.5f);
        }
        else
        {
            LSingleton<CFriend>.Instance.SearchRole(mSearchInput.text);
            // The old result is removed at once. A new one is drawn when the search reply is
            // applied through RefreshFriend.
            if (mSearchInputObj != null) GameObject.DestroyImmediate(mSearchInputObj);
        }
    }

    public void RefreshAttentionRate()
    {
        // Safe to call at any time. It updates the label only while it exists and has not been
        // destroyed.
        if (mAttentionLabelVal != null && mAttentionLabelVal.transform != null)
        {
            mAttentionLabelVal.text = LSingleton<MFriend>.Instance.mAttentionRate.ToString();
        }
    }
    #endregion
    #endregion

    #region 邮箱
    public void ShowMailbox()
    {
        // The mailbox tab is split in two. A 583 px list on the left at x -280 and a 522 px detail
        // area on the right at x 315.
        mMailboxPanel = new FUIPanel(mBasePanel.GetAnchor(UIWidget.Pivot.Center), "mailBoxPanel", 5003);
        mMailboxPanel.LocalScal = new Vector3(1200f, 602f, 0f);
        mMailboxPanel.LocalPosition = new Vector3(0f, -50f, 0f);

        FUISprite mailBoxTitle = FUISprite.Create(
            mMailboxPanel.GetAnchor(UIWidget.Pivot.Top),
            5005);
        mailBoxTitle.LocalScal = new Vector3(mMailboxPanel.LocalScal.x - 20f, 46);
        mailBoxTitle.LocalPosition = new Vector3(0f, -22);

        FUISprite mailBoxScroll = FUISprite.Create(
            mMailboxPanel.GetAnchor(UIWidget.Pivot.Bottom),
            5007);
        mailBoxScroll.LocalScal = new Vector3(mMailboxPanel.LocalScal.x - 20f, 37);
        mailBoxScroll.LocalPosition = new Vector3(0f, 15);

        FUIPanel mbContentBg = FUI.SpritePanelWidthId(
            mMailboxPanel.GetAnchor(UIWidget.Pivot.Center),
            5004,
            new FVector4(583, 477, -280, 40));
        FUI.SpriteWithId(mbContentBg.GameObj, 5007, UIWidget.Pivot.Center, new FVector4(650, 37, 0f, 235f)) ;
        // Vertical scroll list of mail rows, filled by RefreshMailList.
        mSGMails = new FUIScrollGroup(
            mbContentBg.GameObj, 
            new Vector2(0f, 170f), 
            new Vector4(0f, -165f, 561f, 460f), 
            new Vector2(0f, 10f), FUIScrollGroup.STYLE.VERTICLE, true);

        FUIPanel mbTextBg = FUI.SpritePanelWidthId(
            mMailboxPanel.GetAnchor(UIWidget.Pivot.Center),
            5004,
            new FVector4(522, 477, 315, 40));
        FUI.SpriteWithId(mbTextBg.GameObj, 5007, UIWidget.Pivot.Center, new FVector4(650, 37, 0f, 235f));

        new FUILabel(
            mbTextBg.GameObj,
            LSingleton<MCsv>.Instance.Str("sender") + ":", threeId,
            new FVector2(-120, 200), UIWidget.Pivot.Right);
        // The sender, theme and send-time values are left-pivoted 10 px right of their
        // right-pivoted captions.
        mLbSender = new FUILabel(
            mbTextBg.GameObj,
            "", otherId,
            new FVector2(-110, 200), UIWidget.Pivot.Left);

        new FUILabel(
            mbTextBg.GameObj,
            LSingleton<MCsv>.Instance.Str("theme") + ":", threeId,
            new FVector2(-120, 170), UIWidget.Pivot.Right);
        mLbTheme = new FUILabel(
            mbTextBg.GameObj,
            "", otherId,
            new FVector2(-110, 170), UIWidget.Pivot.Left);

        new FUILabel(
            mbTextBg.GameObj,
            LSingleton<MCsv>.Instance.Str("sendtime") + ":", threeId,
            new FVector2(-120, 140), UIWidget.Pivot.Right);
        mLbSendtime = new FUILabel(
            mbTextBg.GameObj,
            "", otherId,
            new FVector2(-110, 140), UIWidget.Pivot.Left);

        new FUILabel(
            mbTextBg.GameObj,
            LSingleton<MCsv>.Instance.Str("content") + ":", threeId,
            new FVector2(-120, 125), UIWidget.Pivot.TopRight);
        // The body text scrolls on its own inside a 370 by 140 area and wraps at 320 px.
        mSGContent = new FUIScrollGroup(
            mbTextBg.GameObj, 
            new Vector2(72f, 55f), 
            new Vector4(0f, 0f, 370f, 140f), 
            new Vector2(0f, 0f), FUIScrollGroup.STYLE.VERTICLE, true);
        mLbContent = new FUILabel(
            mSGContent.GameObj, 
            "", otherId, 
            new FVector2(-180f, 68f), 
            UIWidget.Pivot.TopLeft);
        mLbContent.MaxWidth = 320;

        mLbOvertime = new FUILabel(
            mbTextBg.GameObj, LSingleton<MCsv>.Instance.Str("overtime") + ":",
            otherId,
            new FVector2(-220f, -34f),
            UIWidget.Pivot.Left);

        FUI.SpriteWithId(mbTextBg.GameObj, 5008, UIWidget.Pivot.Center, new FVector4(505, 7, 0f, -60f)) ;
        // Horizontal strip of attachment icons, filled by SetContent.
        mSGItems = new FUIScrollGroup(
            mbTextBg.GameObj,
            new Vector2(-160, -150), 
            new Vector4(160, 0, 500, 130), 
            new Vector2(10, 0), FUIScrollGroup.STYLE.HORIZONTAL, true);

        // The select-all, delete and get buttons each bind their handler with null args.
        mBtnSelectAll = new FUIButton(
            mMailboxPanel.GetAnchor(UIWidget.Pivot.Center),
            3073, LSingleton<MCsv>.Instance.Str("mail_quanxuan"),
            12101612);
        mBtnSelectAll.LocalPosition = new Vector3(-435f, -235f);
        mBtnSelectAll.BottomSprite.LocalScal = new Vector3(200, 67);
        mBtnSelectAll.AddEvent(
            FEventType.OnClick,
            new FEventHandle(this.OnSelectAll), null);

        mBtnDel = new FUIButton(
            mMailboxPanel.GetAnchor(UIWidget.Pivot.Center),
            3073,
            LSingleton<MCsv>.Instance.Str("mail_shanchu"),
            12101612);
        mBtnDel.LocalPosition = new Vector3(-135f, -235f);
        mBtnDel.BottomSprite.LocalScal = new Vector3(200, 67);
        mBtnDel.AddEvent(
            FEventType.OnClick,
            new FEventHandle(this.OnDelete), null);

        mBtnGet = new FUIButton(
            mMailboxPanel.GetAnchor(UIWidget.Pivot.Center),
            3073,
            LSingleton<MCsv>.Instance.Str("mail_tiqu"), 11102315);
        mBtnGet.LocalPosition = new Vector3(310f, -235f);
        mBtnGet.BottomSprite.LocalScal = new Vector3(200, 67);
        mBtnGet.AddEvent(
            FEventType.OnClick,
            new FEventHandle(this.OnGetItem), null);

        // Shows the number of mails against a fixed 50. RefreshMailList rewrites it.
        mLbMailCount = new FUILabel(
            mMailboxPanel.GetAnchor(UIWidget.Pivot.Center),
            "0/" + 50,
            otherId,
            new FVector2(30, -235),
            UIWidget.Pivot.Center);

        // Highlight for the open mail. It starts hidden under the panel and is reparented onto
        // whichever row is opened.
        mSprSelected = FUISprite.Create(mMailboxPanel.GetAnchor(UIWidget.Pivot.Center), 10042);
        mSprSelected.LocalScal = new Vector3(561, 107);
        mSprSelected.Active = false;

        // Cleared so the first row's selection in RefreshMailList is not mistaken for a re-click.
        lastSelected = null;

        // Only requests the list. The rows are built in RefreshMailList.
        LSingleton<CMail>.Instance.ToGetMaillist();
    }
    private FUIPanel mMailboxPanel = null ;
    private FUIScrollGroup mSGMails = null;
    private FUISprite mSprSelected = null;
    private FUIScrollGroup mSGContent = null;
    private FUILabel mLbSender = null;
    private FUILabel mLbTheme = null;
    private FUILabel mLbSendtime = null;
    private FUILabel mLbContent = null;
    private FUILabel mLbOvertime = null;
    private FUIScrollGroup mSGItems = null;
    private FUILabel mLbMailCount = null;
    /// <summary>
    /// Attachment icons of the mail shown in the detail area. They are stamped as taken after a
    /// claim or when the mail is already taken.
    /// </summary>
    private List<GameObject> mItemList = new List<GameObject>();
    /// <summary>
    /// Mail rows in display order (newest first). Select-all, delete, claim and the row enable
    /// toggles all iterate this list.
    /// </summary>
    private List<SingleMailLine> mMailLines = new List<SingleMailLine>();
    /// <summary>
    /// Row whose mail is open in the detail area. Opening the same mail again is ignored by
    /// comparing its t.
    /// </summary>
    private SingleMailLine lastSelected = null;
    private FUIButton mBtnSelectAll = null;
    private FUIButton mBtnDel = null;
    private FUIButton mBtnGet = null;
    // 单向邮件行
    private class SingleMailLine
    {
        /// <summary>
        /// Builds one mail row. It adds the letter icon (id 10049 unread, 10050 read), an
        /// attachment marker if there is something unclaimed, the sender, theme and time, a click
        /// collider and a selection checkbox.
        /// </summary>
        public SingleMailLine(GameObject line, EMail mailArg, FEventHandle cbArg)
        {
            mail = mailArg;
            obj = line;
            cb = cbArg;
            isHaveItem = false;
            int bm = 10049;
            if (mail.is_read) bm = 10050;
            letter = FUISprite.Create(line, bm, new FVector2(-156, 0f), UIWidget.Pivot.Center);
            // The marker and isHaveItem are set only when the mail is not yet taken and carries
            // items, gold or diamonds. The claim and delete logic both read isHaveItem.
            if (!mail.is_got && (mail.items.Count > 0 || mail.gold > 0 || mail.diamond > 0))
            {
                item = FUISprite.Create(line, 10054, new FVector2(-121, -15f), UIWidget.Pivot.Center);
                isHaveItem = true;
            }

            new FUILabel(line, LSingleton<MCsv>.Instance.Str("sender") + ":", 10131510, new FVector2(0, 27), UIWidget.Pivot.Right);
            sender = new FUILabel(line, LSingleton<CMail>.Instance.SpecialTxt(mail.sender.nick, null), 10111810, new FVector2(0, 27), UIWidget.Pivot.Left);

            new FUILabel(line, LSingleton<MCsv>.Instance.Str("theme") + ":", 10131510, new FVector2(0, 0), UIWidget.Pivot.Right);
            title = new FUILabel(line, LSingleton<CMail>.Instance.SpecialTxt(mail.title, null), 10111810, new FVector2(0, 0), UIWidget.Pivot.Left);

            new FUILabel(line, LSingleton<MCsv>.Instance.Str("sendtime") + ":", 10131510, new FVector2(0, -27), UIWidget.Pivot.Right);
            // mail.t is treated as a Unix time for display. The list also uses it as the mail's
            // key.
            DateTime curTime1 = LUtil.UnixTime2DateTime(mail.t);
            sendtime = new FUILabel(line, curTime1.ToString("yyyy.MM.dd HH:mm"), 10111810, new FVector2(0, -27), UIWidget.Pivot.Left);

            // The collider is centred at x 40 and is 470 wide, so it spans x -195 to 285. The
            // checkbox at x -245 stays outside it.
            col = FUITool.AddCollider(line);
            col.center = new Vector3(40, col.center.y, col.center.z);
            col.size = new Vector3(470, col.size.y, col.size.z);

            check = new FUICheckBox(line, 3141, 3138, "", -1, 5f);
            check.LocalPosition = new Vector3(-245, 0f);
            check.CheckBoxCom.isChecked = false;
            check.CheckBoxCom.name = mail.t.ToString();
            // Ticking the box routes through SetSelected, so isSelected always follows the
            // checkbox.
            check.CheckBoxCom.onStateChange = this.SetSelected;

            // The row passes itself as args, which OnMailStateChange casts back to SingleMailLine.
            FUITool.AddEvent(line, FEventType.OnClick, cb, this);
        }
        public void SetSelected(bool isSelect)
        {
            // Sets the checkbox and isSelected together. Select-all, delete and claim read
            // isSelected.
            if (check == null) return;
            check.CheckBoxCom.isChecked = isSelect;
            isSelected = isSelect;
        }
        public void SetOpen()
        {
            // The icon switches to the read state. Only the first opening of an unread mail
            // notifies CMail, marks the mail read locally and re-evaluates the mail tip.
            if (letter == null) return;
            letter.IconId = 10050;
            if (!mail.is_read)
            {
                LSingleton<CMail>.Instance.ToOpenMail(mail.t);
                mail.is_read = true;
                LSingleton<CMail>.Instance.CheckIsNeedSetTip();
            }
        }
        /// <summary>
        /// Local bookkeeping after a claim is sent. The mail is marked read and taken, the
        /// attachment marker is hidden and the tip is re-evaluated.
        /// </summary>
        public void GetItem()
        {
            mail.is_read = true;
            mail.is_got = true;
            isHaveItem = false;
            if (item != null)item.Active = false;
            LSingleton<CMail>.Instance.CheckIsNeedSetTip();
        }
        public bool IsGuildInvite()
        {
            return mail.guildInviter != 0;
        }
        /// <summary>
        /// A row can be claimed only when it is selected, is not a guild invite and still has
        /// attachments. It must also not be expired. An overtime of 0 means the mail never expires,
        /// and otherwise the mail expires once that Unix time is earlier than the local clock.
        /// </summary>
        public bool IsCanGet()
        {
            if (!isSelected)
            {
                return false;
            }
            if (this.IsGuildInvite())
            {
                return false;
            }
            if (isHaveItem)
            {
                bool isOverTime = false;
                if (mail.overtime != 0)
                {
                    DateTime toTime = LUtil.UnixTime2DateTime(mail.overtime);
                    DateTime newt = DateTime.Now;
                    bool b = toTime < newt;
                    if (b)
                        isOverTime = true;
                }
                if (isOverTime)
                {
                    return false;
                }
                return true;
            }
            return false;
        }
        public uint GetGuildInviterID()
        {
            return mail.guildInviter;
        }
        public void SetEnable(bool isEnable)
        {
            if (col != null)col.enabled = isEnable;
        }
        public FEventHandle cb = null;
        public GameObject obj = null;
        public EMail mail = null;
        public FUICheckBox check = null;
        public FUISprite letter = null;
        public FUISprite item = null;
        public FUILabel sender = null;
        public FUILabel title = null;
        public FUILabel sendtime = null;
        public BoxCollider col = null;
        public bool isSelected = false;
        public bool isHaveItem = false;
    }
    /// <summary>
    /// Sorts by t in descending order, so larger t values (later send times) come first.
    /// </summary>
    private static int CompareDSC(EMail a, EMail b)
    {
        return b.t.CompareTo(a.t);
    }
    /// <summary>
    /// Rebuilds every row from MMail. It runs only while the window and the list exist. The row
    /// list and the current selection are dropped first, so no stale row stays referenced.
    /// </summary>
    public void RefreshMailList()
    {
        if (WindowParent==null||mSGMails==null)
        {
            return;
        }
        if (mSGMails == null || mSGMails.GameObj == null) return;
        mSGMails.Clear();
        mMailLines.Clear();
        lastSelected = null;

        // For example, 12 mails show "12/50".
        mLbMailCount.text = LSingleton<MMail>.Instance.mails.Count.ToString() + "/" + 50;
        // With no mail, the detail area is cleared using a blank EMail, whose t of 0 blanks the
        // time. The delete, select-all and get buttons are disabled.
        if (LSingleton<MMail>.Instance.mails.Count == 0)
        {
            mSprSelected.Active = false;
            this.SetContent(new EMail());
            mBtnDel.Enable = false;
            mBtnSelectAll.Enable = false;
            mBtnGet.Enable = false;
        }
        else
        {
            // Copies the cached mails so they can be sorted without touching MMail's collection.
            List<EMail> mailKeys = new List<EMail>(LSingleton<MMail>.Instance.mails.Values);
            mailKeys.Sort(CompareDSC);
            int index = 0;
            bool isFirstSelect = true;
            foreach (EMail it in mailKeys)
            {
                //row
                GameObject line = FUITool.AddEmptyObject(mSGMails.GameObj, "mail");
                // Rows are 107 px tall, the same height as mSprSelected. Even rows get a striped
                // background.
                line.transform.localPosition = new Vector3(0, -107 * index, 0);
                if (index % 2 == 0)FUI.SpriteWithId(line, 10053, UIWidget.Pivot.Center, new FVector4(561,107,0,0));
                SingleMailLine mailLine = new SingleMailLine(line, it, this.OnMailStateChange);
                mSGMails.AddObject(line);
                if (isFirstSelect)
                {
                    // Opens the first (newest) mail. mMailLines is still empty at this point, so
                    // the SetEnable(false) inside that call disables no rows.
                    OnMailStateChange(null, mailLine, null);
                    isFirstSelect = false;
                }
                mMailLines.Add(mailLine);
                index++;
            }
            mBtnDel.Enable = true;
            mBtnSelectAll.Enable = true;
            mBtnGet.Enable = true;
        }
    }
    public void RefreshMailInfo(EMail info)
    {
        // The reply's mail replaced the cached one; the row holds it from now on, so what the row
        // marks (read, taken) is what the list is rebuilt from.
        if (lastSelected != null && lastSelected.mail.t == info.t) lastSelected.mail = info;
        // Shows the received details and re-enables every row. OnMailStateChange disabled the rows
        // while the details were pending.
        this.SetContent(info);
        this.SetEnable(true);
    }
    private void OnMailStateChange(object ReceiveObj, object Arguments, object backArg)
    {
        SingleMailLine line = (Arguments as SingleMailLine);
        // Clicking the mail that is already open does nothing. Otherwise the previous row's
        // checkbox is cleared, so opening a mail also makes it the only row ticked by that action.
        if (lastSelected != null && lastSelected.mail.t == line.mail.t) return;
        if (lastSelected != null)lastSelected.SetSelected(false);
        lastSelected = line;
        line.SetOpen();
        line.SetSelected(true);                
        if (!mSprSelected.Active) mSprSelected.Active = true;
        // The highlight moves by reparenting onto the opened row.
        mSprSelected.Parent = line.obj;
        LSingleton<CMail>.Instance.ToGetMailInfo(line.mail.t);
        // Rows stay unclickable until RefreshMailInfo arrives with this mail's details.
        this.SetEnable(false);
    }
    private void SetContent(EMail mail)
    {
        // Fills the detail labels through CMail.SpecialTxt. The body also gets the mail's args. A
        // t of 0 leaves the time blank.
        mLbSender.text = LSingleton<CMail>.Instance.SpecialTxt(mail.sender.nick);
        mLbTheme.text = LSingleton<CMail>.Instance.SpecialTxt(mail.title);
        mLbContent.text = LSingleton<CMail>.Instance.SpecialTxt(mail.content, mail.args);
        if (mail.t == 0) mLbSendtime.text = "";
        else
        {
            DateTime curTime = LUtil.UnixTime2DateTime(mail.t);
            mLbSendtime.text = curTime.ToString("yyyy.MM.dd HH:mm");
        }

        // Attachments are laid out 140 px apart: gold first, then diamonds, then items. For
        // example, gold, diamonds and two items sit at x 0, 140, 280 and 420.
        mSGItems.Clear();
        mItemList.Clear();
        int index = 0;
        if (mail.gold != 0)
        {
            FUIButton gold = CYDATOEx.ButtonRes(
                SCommon.Money.gold,
                mSGItems.GameObj,
                new Vector2(0, 0), 1f,
                mail.gold);
            mSGItems.AddObject(gold.GameObj);
            mItemList.Add(gold.GameObj);
            index++;
        }
        if (mail.diamond != 0)
        {
            FUIButton diamond = CYDATOEx.ButtonRes(
                SCommon.Money.diamond,
                mSGItems.GameObj,
                new Vector2(index * 140, 0), 1f,
                mail.diamond);
            mSGItems.AddObject(diamond.GameObj);
            mItemList.Add(diamond.GameObj);
            index++;
        }

        for (int i = 0; i < mail.items.Count; i++)
        {
            EMailItem item = mail.items[i];
            ECsvItem info = LSingleton<MCsv>.Instance.Get<ECsvItem>(item.id);
            // An item with no ECsvItem row is logged and skipped. Its slot index is still counted,
            // because the position uses index + i.
            if (info == null)
            {
                LUtil.LogWarning("mail with not exist item , id = " + item.id);
                continue;
            }
            FUIButton itembtn = CYDATOEx.ButtonItem(item.id, mSGItems.GameObj, new Vector2((index + i) * 140, 0), 1f, item.count, true, otherId);
            mSGItems.AddObject(itembtn.GameObj);
            mItemList.Add(itembtn.GameObj);
        }
        // For a taken mail, every attachment icon gets a stamp sprite and the accepted caption
        // rotated 45 degrees. OnGetItem adds the same stamp after a claim.
        if (mail.is_got)
        {
            foreach (GameObject it in mItemList)
            {
                if (it == null || it.transform == null) continue;
                FUI.SpriteWithId(it, 2078, UIWidget.Pivot.Center, new FVector4(70, 70, -23.7f, 23.7f));
                FUILabel gotG = FUI.Label(it, LSingleton<MCsv>.Instance.Str("dailytask_label_accept"), otherId, UIWidget.Pivot.Center, new FVector2(-31f, 33f));
                gotG.transform.localRotation = UnityEngine.Quaternion.Euler(new Vector3(0, 0f, 45f));
            }
        }
        // The button text doubles as the mode flag. OnGetItem compares it with the mail_tiqu
        // caption to choose between claiming and accepting an invite.
        if (mail.guildInviter != 0)
            mBtnGet.Text = LSingleton<MCsv>.Instance.Str("mail_jieshou");
        else
            mBtnGet.Text = LSingleton<MCsv>.Instance.Str("mail_tiqu");
        if (mail.overtime != 0)
        {
            DateTime toTime = LUtil.UnixTime2DateTime(mail.overtime);
            string text = LSingleton<MCsv>.Instance.Str("overtime") + ":" + toTime.ToString("yyyy/MM/dd HH:mm:ss");
            mLbOvertime.text = text;
            mLbOvertime.Active = true;
        }
        else
        {
            mLbOvertime.Active = false;
        }

        // An invite always shows the button. A taken mail or one with no attachments hides it, and
        // any other mail shows it.
        if (mail.guildInviter != 0) mBtnGet.Active = true;
        else if (mail.is_got || (mail.gold == 0 && mail.diamond == 0 && mail.items.Count == 0)) mBtnGet.Active = false;
        else mBtnGet.Active = true;
    }
    private void SetEnable(bool enable)
    {
        // Enables or disables the click collider of every row.
        foreach (SingleMailLine it in mMailLines)
        {
            if (it == null) continue;
            it.SetEnable(enable);
        }
    }

    /// <summary>
    /// If every row is already selected, all rows are cleared. Otherwise all rows are selected.
    /// With an empty list there is nothing to change.
    /// </summary>
    private void OnSelectAll(object ReceiveObj, object Arguments, object backArg)
    {
        bool isSelectAll = true;
        SingleMailLine line;
        foreach (SingleMailLine it in mMailLines)
        {
            line = it;
            if (!line.isSelected)
            {
                isSelectAll = false;
                break;
            }
        }
        foreach (SingleMailLine it in mMailLines)
        {
            line = it;
            line.SetSelected(!isSelectAll);
        }
    }
    private void OnDelete(object ReceiveObj, object Arguments, object backArg)
    {
        // Gathers the t keys of all ticked rows and notes whether any of them is unread or still
        // has attachments. Nothing happens when no row is ticked.
        if (mMailLines.Count == 0) return;

        List<uint> ids = new List<uint>();
        bool isHaveItem = false;
        bool isHaveUnread = false;
        SingleMailLine line;
        foreach (SingleMailLine it in mMailLines)
        {
            line = it;
            if (!line.isSelected) continue;
            if (!line.mail.is_read) isHaveUnread = true;
            if (line.isHaveItem) isHaveItem = true;
            ids.Add(line.mail.t);
        }
        if (ids.Count == 0) return;
        // Confirmation messages in order of priority: unclaimed attachments, then more than one
        // mail, then an unread mail. A single read mail without attachments is deleted without
        // asking.
        if (isHaveItem)
        {
            CYDATO.ErrorSingleton<UIHintWindow>.Instance.CreateHintWindow(
                LSingleton<MCsv>.Instance.Str("mailtip_haveitem"), 
                new FEventHandle(OnSureDelete), ids);
        }
        else if (ids.Count > 1)
        {
            string text = LSingleton<MCsv>.Instance.Str("mailtip_multi");
            // For example, three ticked mails turn %d into "3" in the mailtip_multi text.
            text = text.Replace("%d", ids.Count.ToString());
            CYDATO.ErrorSingleton<UIHintWindow>.Instance.CreateHintWindow(
                text, 
                new FEventHandle(OnSureDelete), ids);
        }
        else if (isHaveUnread)
        {
            CYDATO.ErrorSingleton<UIHintWindow>.Instance.CreateHintWindow(
                LSingleton<MCsv>.Instance.Str("mailtip_unread"), 
                new FEventHandle(OnSureDelete), ids);
        }
        else Delete(ids.ToArray());
    }
    private void OnSureDelete(object ReceiveObj, object Arguments, object backArg)
    {
        // backArg must be a boxed bool, and deletion goes ahead only when it is false. The ids
        // come back as the args given to CreateHintWindow.
        if ((bool)backArg) return;
        List<uint> ids = Arguments as List<uint>;
        if (ids == null) return;
        this.Delete(ids.ToArray());
    }
    private void Delete(uint[] ids)
    {
        // Removes the mails from MMail first, so the RefreshMailList call below already draws the
        // list without them.
        foreach (uint it in ids)
        {
            LSingleton<MMail>.Instance.mails.Remove(it);
        }
        // The highlight is moved back to the panel before the rows are rebuilt, so it is not left
        // under a row being cleared.
        mSprSelected.Parent = mMailboxPanel.GetAnchor(UIWidget.Pivot.Center);
        LSingleton<CMail>.Instance.ToDeleteMails(ids);
        RefreshMailList();
        LSingleton<CMail>.Instance.CheckIsNeedSetTip();
    }
    private void OnGetItem(object ReceiveObj, object Arguments, object backArg)
    {
        FUIButton btn = ReceiveObj as FUIButton;
        // The button text chooses the mode. mail_tiqu means claim the ticked mails, and any other
        // text means accept a guild invite.
        if (btn.Text == LSingleton<MCsv>.Instance.Str("mail_tiqu"))
        {
            //check bag

            Dictionary<int, int> needItems = new Dictionary<int, int>();
            List<SingleMailLine> lines = new List<SingleMailLine>();
            SingleMailLine line;
            foreach (SingleMailLine it in mMailLines)
            {
                line = it;
                if (!line.IsCanGet()) continue;
                foreach (EMailItem ritem in line.mail.items)
                {
                    if (!needItems.ContainsKey((int)ritem.id)) needItems[(int)ritem.id] = 0;
                    // Adds up item counts per item id across every claimable row, so the bag check
                    // sees the total. For example, two mails giving 3 and 2 of item 7 need 5. Gold
                    // and diamonds are not part of this check.
                    needItems[(int)ritem.id] += ritem.count;
                }
                lines.Add(line);
            }
            // If the package cannot take everything, nothing is claimed and a short message is
            // shown.
            if (!LSingleton<CPackage>.Instance.IsItemCanInsert(needItems))
            {
                LSingleton<UIErrorTips>.Instance.CreateMessageWindow(
                    LSingleton<MCsv>.Instance.Str("package_full"),
                    true, 1.5f);
                return;
            }
            if (lines.Count > 0)
            {
                List<uint> ids = new List<uint>();
                foreach (SingleMailLine it in lines)
                {
                    line = it;
                    ids.Add(line.mail.t);
                    // Marks the rows as taken locally, stamps the icons in the detail area and
                    // then sends one request with all the ids.
                    line.GetItem();
                }
                foreach (GameObject it in mItemList)
                {
                    if (it == null || it.transform == null) continue;
                    FUI.SpriteWithId(it, 2078, UIWidget.Pivot.Center, new FVector4(70, 70, -23.7f, 23.7f));
                    FUILabel gotG = FUI.Label(it, LSingleton<MCsv>.Instance.Str("dailytask_label_accept"), otherId, UIWidget.Pivot.Center, new FVector2(-31f, 33f));
                    gotG.transform.localRotation = UnityEngine.Quaternion.Euler(new Vector3(0, 0f, 45f));
                }
                LSingleton<CMail>.Instance.ToGetMailItem(ids.ToArray());
            }
        }
        else
        {
            foreach (SingleMailLine it in mMailLines)
            {
                SingleMailLine line = it;
                // Accepts the first ticked row that has an inviter and ignores the rest. The
                // button text is then set back to claim mode.
                if (line.isSelected && line.GetGuildInviterID() != 0)
                {
                    LSingleton<CMail>.Instance.ToAcceptGuildInvite(line.mail.t);
                    break;
                }
            }
            btn.Text = LSingleton<MCsv>.Instance.Str("mail_tiqu");
        }
        // Both branches hide the get button afterward. SetContent shows it again the next time a
        // mail is displayed.
        btn.Active = false;
    }
    #endregion

    #region  附近的玩家

    // 每一项 对象
    FUIPanel mNearbyPanel = null ;

    /// <summary>
    /// Bordered container for the nearby grid. RefreshNearby and RefreshNearbyObj redraw only while
    /// it and mNearbyPanel exist.
    /// </summary>
    FUIPanel mNearbyListPanel = null ;

    //* 存储 用来存储可能有超过 6 个的scroll相关的内容
    FUIScrollGroup mNearbyGroup = null;

    //* 用来存储 每一行的 按钮
    Dictionary<uint, FUIButton> mNearbyCacheButton = new Dictionary<uint, FUIButton>();
    /// <summary>
    /// Per-player container holding the relation caption or join button, so RefreshNearbyObj can
    /// replace it without rebuilding the row.
    /// </summary>
    Dictionary<uint, GameObject> mNearbyCacheObj = new Dictionary<uint, GameObject>();

    /// <summary>
    /// Id of the selected nearby player. 0 means none.
    /// </summary>
    uint mNearbyCacheObjIndex = 0;

    //* 页码数
    FUILabel mNearbyPageLabel = null;

    /// <summary>
    /// Current nearby page, counted from 1. GetNearbyWithPage receives it minus one.
    /// </summary>
    int mNearbyPage = 1;

    //* 显示附近的玩家预览
    public void ShowNearby()
    {
        // Requests the nearby list and resets the selection. Rows are drawn later by
        // RefreshNearby.
        LSingleton<CScene>.Instance.NearbyList();

        mNearbyCacheObj.Clear();
        mNearbyCacheObjIndex = 0;

        mNearbyPage = 0 ;
        
        mNearbyPanel = new FUIPanel(mBasePanel.GetAnchor(UIWidget.Pivot.Center), "nearbyPanel", 5003);
        mNearbyPanel.LocalScal = new Vector3(1200f, 602f, 0f);
        mNearbyPanel.LocalPosition = new Vector3(0f, -50f, 0f);

        FUISprite nearbyTitle = FUISprite.Create(
            mNearbyPanel.GetAnchor(UIWidget.Pivot.Top),
            5005);
        nearbyTitle.LocalScal = new Vector3(mNearbyPanel.LocalScal.x - 20f, 46);
        nearbyTitle.LocalPosition = new Vector3(0f, -22);

        FUISprite nearbyScroll = FUISprite.Create(
            mNearbyPanel.GetAnchor(UIWidget.Pivot.Bottom),
            5007);
        nearbyScroll.LocalScal = new Vector3(mNearbyPanel.LocalScal.x - 20f, 37);
        nearbyScroll.LocalPosition = new Vector3(0, 15);

        //* 页面切换
        FUIButton preBtn = new FUIButton(mNearbyPanel.GameObj,
            3062,
            "",
            -1);
        preBtn.LocalPosition = new Vector3(-90, -267);
        // The previous and next buttons react on OnPress and pass their Dir as args.
        preBtn.AddEvent(FEventType.OnPress, new FEventHandle(OnNearbyContentSwitch), Dir.previous);

        FUIButton nxtBtn = new FUIButton(mNearbyPanel.GameObj,
            3063,
            "",
            -1);
        nxtBtn.LocalPosition = new Vector3(90, -267);
        nxtBtn.AddEvent(FEventType.OnPress, new FEventHandle(OnNearbyContentSwitch), Dir.next);

        // Shows "0/0" until RefreshNearby writes the real page and total.
        mNearbyPageLabel = new FUILabel(mNearbyPanel.GameObj, "0/0", otherId, new FVector2(0f, -265f), UIWidget.Pivot.Center);
        mNearbyPage = 1 ;

        // 附近玩家的背景
        mNearbyListPanel = new FUIPanel(
            mNearbyPanel.GameObj,
            "listPanel",
            5004);
        mNearbyListPanel.LocalScal = new Vector3(1152f, 524f);
        mNearbyListPanel.LocalPosition = new Vector3(0f, 15f);

        FUISprite nearbyFlag = FUISprite.Create(
            mNearbyListPanel.GetAnchor(UIWidget.Pivot.Top),
            5006);
        nearbyFlag.LocalScal = new Vector3(mNearbyListPanel.LocalScal.x - 20f, 15);
        nearbyFlag.LocalPosition = new Vector3(0, 2);

        //和panel一模一样的大小,然后除中上下滚动就可以了
        //最大显示 3 列 , 2行
        mNearbyGroup = new FUIScrollGroup(
            mNearbyListPanel.GameObj, 
            new Vector2(640f, -243f), 
            new Vector4(-640f, 243f, 1100f, 550f), 
            new Vector2(10f, 0f), FUIScrollGroup.STYLE.NONE, false); 
        
        // Same scroll setup as the friend list. Dragging is allowed even when a page fits, so a
        // swipe turns the page.
        mNearbyGroup.IsRestrictWithinPanel = false ;
        mNearbyGroup.DraggablePanel.disableDragIfFits = false;

        // 需要响应拖动事件
        mNearbyGroup.OnDragDirection = new FUIScrollGroup.OnDragFinishedDirection(OnNearbyDragDirection);
    }



    /// <summary>
    /// 响应 <, > 操作
    /// </summary>
    public void OnNearbyContentSwitch(object obj, object args, object backargs)
    {
        // backargs must be a boxed bool. Pages are bounded by 1 and by CScene.GetNearbyTotalNum,
        // which is used as the page count.
        if (!(bool)backargs) return;

        Dir dir = (Dir)args;

        if (dir == Dir.next)
        {
            if (mNearbyPage >= LSingleton<CScene>.Instance.GetNearbyTotalNum()) return;
            mNearbyPage++;
        }
        else if (dir == Dir.previous)
        {
            if (mNearbyPage <= 1) return;
            mNearbyPage--;
        }

        RefreshNearby();
    }
    private void OnNearbyDragDirection(Vector3 direction, float power)
    {
        // A drag below -0.2 on x goes to the next page and one above 0.2 goes to the previous
        // page. Smaller drags are ignored. The bounds are the same as for the buttons.
        if (direction.x < -0.2f)
        {
            // 往右边行进
            if (mNearbyPage >= LSingleton<CScene>.Instance.GetNearbyTotalNum()) return;
            mNearbyPage++;
        }
        else if (direction.x > 0.2f)
        {
            // 往左边行进
            if (mNearbyPage <= 1) return;

            mNearbyPage--;
        }
        else return;

        RefreshNearby();
    }
    /// <summary>
    /// 刷新附近信息.
    /// </summary>
    public void RefreshNearby()
    {
        // Rebuilds the current page from scratch. The grid and both caches are cleared first, so
        // the caches hold only rows that are visible.
        if (mNearbyPanel == null || mNearbyPanel.GameObj == null) return;
        if (mNearbyListPanel == null || mNearbyListPanel.GameObj == null) return;

        mNearbyGroup.Clear();
        mNearbyCacheObj.Clear();
        mNearbyCacheButton.Clear();

        mNearbyPageLabel.text = mNearbyPage.ToString() + "/" + LSingleton<CScene>.Instance.GetNearbyTotalNum();

        // For example, page 2 asks CScene for index 1.
        List<EPlayer> players = LSingleton<CScene>.Instance.GetNearbyWithPage(mNearbyPage - 1);
              
        // Three columns at x -1010, -640 and -270, stepping 370. Rows start at y 425 and step down
        // by 120. For example, a = 3 lands at (-1010, 305).
        Vector3 localScal = new Vector3(-1010f, 425f);
        for (int a = 0; a < players.Count; a++)
        {
            EPlayer player = players[a];
            FUIButton btn = new FUIButton(mNearbyGroup.GameObj, 10041, 10042, "", -1);
            btn.BackSprite.LocalScal = new Vector3(339f, 98f);
            btn.MiddleSprite.LocalScal = new Vector3(318f, 87f);
            btn.BackSprite.Active = true;
            btn.MiddleSprite.Active = false;
            btn.LocalPosition = localScal;
            btn.BoxCollider.size = new Vector3(325f, 100f, 0f);
            btn.BoxCollider.center = new Vector3(0f, 0f, btn.BoxCollider.center.z);
            btn.AddEvent(FEventType.OnClick, new FEventHandle(OnNearbySelect), player.id);

            // 头像
            FUISprite.Create(
                btn.GameObj,
                MainSingleton<UIMain>.Instance.GetActorCsvIcon(player.actorId),
                new FVector2(-110f, 0f), UIWidget.Pivot.Center);

            // 姓名
            new FUILabel(btn.GameObj, player.nick, 10131510, new FVector2(0, 15), UIWidget.Pivot.Center);
            // 级别
            new FUILabel(btn.GameObj, LSingleton<MCsv>.Instance.Str("forge_level") + ":", 10131510, new FVector2(0, -15), UIWidget.Pivot.Center);
            new FUILabel(btn.GameObj, player.level.ToString(), 10131810, new FVector2(40, -15), UIWidget.Pivot.Center);

            // The relation part of the row gets its own child object so it can be swapped later by
            // RefreshNearbyObj.
            GameObject objContent = FUITool.AddEmptyObject(btn.GameObj, "obj");
            //关系
            if (player.relative == SCommon.Relative.unknown)
            {
                FUIButton joinBtn = new FUIButton(objContent, 3169, "", -1);
                joinBtn.LocalPosition = new Vector3(100, 0);
                joinBtn.AddEvent(FEventType.OnPress, new FEventHandle(OnJoinFriend), player.id);
            }
            else
            {
                // Known relations use the caption arrays indexed by relative minus one. An unknown
                // relation gets a join button that calls OnJoinFriend.
                new FUILabel(objContent, mInteractionTexts[(int)player.relative - 1], mInteractionFonts[(int)player.relative - 1], new FVector2(105, 0), UIWidget.Pivot.Center);
            }

            mNearbyCacheObj[player.id] = objContent;

            mNearbyCacheButton[player.id] = btn;

            mNearbyGroup.AddObject(btn.GameObj);

            //* 进行位置的调换
            if ((a + 1) % 3 == 0)
            {
                // After every third player, the position goes back to the first column, one 120 px
                // row lower.
                int line = (a + 1) / 3;
                localScal = new Vector3(-1010, 425 - (line * 120));
            }
            else
            {
                localScal += new Vector3(370f, 0f);
            }
        }
    }

    //-------------------------------------------------------------------------------------------
    // 刷新附近的玩家的好友等信息
    //-------------------------------------------------------------------------------------------
    public void RefreshNearbyObj(EPlayer player)
    {
        // Updates one player's relation part. It acts only on the nearby tab and only for a player
        // whose row is on the current page.
        if (mNearbyPanel == null || mNearbyPanel.GameObj == null) return;
        if (mNearbyListPanel == null || mNearbyListPanel.GameObj == null) return;

        if (mHeaderIndex != (int)Header.nearby) return;

        FUIButton btn = null;
        if (!mNearbyCacheButton.TryGetValue(player.id, out btn))
        {
            return;
        }

        GameObject obj = null;
        if (mNearbyCacheObj.TryGetValue(player.id, out obj))
        {
            // The old relation object is destroyed at once and a new one is registered under the
            // same id.
            GameObject.DestroyImmediate(obj);
        }

        obj = FUITool.AddEmptyObject(btn.GameObj, "obj");
        mNearbyCacheObj[player.id] = obj;
        if (player.relative == SCommon.Relative.unknown)
        {
            FUIButton joinBtn = new FUIButton(obj, 3169, "", -1);
            joinBtn.LocalPosition = new Vector3(100, 0);
            joinBtn.AddEvent(FEventType.OnPress, new FEventHandle(OnJoinFriend), player.id);
        }
        else
        {
            new FUILabel(obj, mInteractionTexts[(int)player.relative - 1], mInteractionFonts[(int)player.relative - 1], new FVector2(105, 0), UIWidget.Pivot.Center);
        }
    }
    
    /// <summary>
    /// 点击附近 的每一个玩家
    /// </summary>
    public void OnNearbySelect(object obj, object args, object backargs)
    {
        // Clears the previous highlight if that row still exists and lights the clicked row. The
        // clicked id must be in the button cache.
        uint ID = (uint)args;

        FUIButton btn = null;
        if (mNearbyCacheButton.TryGetValue(mNearbyCacheObjIndex, out btn))
        {
            btn.MiddleSprite.Active = false;
        }

        FUIButton nowBtn = mNearbyCacheButton[ID];
        nowBtn.MiddleSprite.Active = true;

        mNearbyCacheObjIndex = ID;

        // The player must still be in MScene.allPlayers, because the indexer throws for a missing
        // id. The detail request carries the player's scene and the interaction source.
        EPlayer player = LSingleton<MScene>.Instance.allPlayers[ID];
        LSingleton<CScene>.Instance.PlayerDetail(ID, player.scene, SCommon.RoleDetailFrom.interaction);
    }

    /// <summary>
    /// 点击后添加好友.
    /// </summary>
    public void OnJoinFriend(object obj, object args, object backargs)
    {
        // Acts only on the press with backargs true and sends a friend request for the bound id.
        // The button stays until the row's relation is redrawn.
        if (!(bool)backargs) return;

        uint ID = (uint)args;
        LSingleton<CFriend>.Instance.JoinFriend(ID);
    }
    #endregion
}
