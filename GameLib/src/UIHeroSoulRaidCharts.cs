/*
 * Shows the hero-soul altar leaderboard as a paged chart with one tab per RankType, plus a side
 * panel with the altars of the selected player. The class is the UIChart.LineData source, so the
 * chart pulls its column count, titles, cell text, fonts and line objects from this class, all
 * read from CHeroSoulRaid's cached rank list for currentRankType_. CreateUI must run first. A tab
 * change or a page change sends a rank request, and UpdateRank rebuilds the chart when data for
 * the shown tab is refreshed. Clicking a line, or building a non-empty chart, fills the right
 * panel. From there the user can step through altars 1 to 3 and send a raid request. DestroyUI
 * clears the state so the next CreateUI builds everything again.
 */
using System;
using UnityEngine;
using CYDATO;

class UIHeroSoulRaidCharts : UIChart.LineData
{
    /// <summary>
    /// Returned by GetMaxLineCount as the number of rows the chart shows.
    /// </summary>
    private const int maxLineCount_ = 8;

    private GameObject parent_ = null;
    private GameObject chartRoot_ = null;
    private GameObject rightRoot_ = null;
    private GameObject leftRoot_ = null;
    private UIChart uiChar_ = new UIChart();

    /// <summary>
    /// One slot per RankType, indexed by the enum's integer value; createLeftButtons and
    /// changeRankType rely on those values running from 0 upwards.
    /// </summary>
    private FUIButton[] rankButtons_ = new FUIButton[Enum.GetNames(typeof(UIHeroSoulAltarConfig.RankType)).Length];

    /// <summary>
    /// Tab captions indexed by (int)RankType, so their order must follow the enum's declaration
    /// order.
    /// </summary>
    private string[] rankButtonLabel_ = new string[]
    {
        LSingleton<MCsv>.Instance.Str("herosoulraid_chart_world"),
        LSingleton<MCsv>.Instance.Str("herosoulraid_chart_recommand"),
        LSingleton<MCsv>.Instance.Str("herosoulraid_chart_concern")
    };

    /// <summary>
    /// Widths of the six columns, indexed directly by GetColumnWidth, so only columns 0 to 5 are
    /// valid.
    /// </summary>
    static private int[] columnWidth_ = new int[] 
    {
        80,
        148,
        80,
        80,
        130,
        160
    };

    /// <summary>
    /// Widgets of the right panel; MainPicture is destroyed and recreated on every updateAltarDesc.
    /// </summary>
    class AltarDesc
    {
        public FUILabel Title;
        public FUILabel Desc;
        public FUILabel RestTime;
        public FUILabel ExpGain;
        public FUILabel RaidCount;
        public FUIButton RaidButton;
        public FUISprite MainPicture;
    }

    private AltarDesc altarDesc_ = null;
    private UIHeroSoulAltarConfig.RankType currentRankType_ = UIHeroSoulAltarConfig.RankType.World;
    private bool created_ = false;
    /// <summary>
    /// Altar being shown on the right; the arrow handlers keep it between 1 and 3.
    /// </summary>
    private int currentSelectedAltarID_ = 1;
    /// <summary>
    /// Record of the selected player; while it is null, updateAltarDesc, OnUpdate, OnRaid and the
    /// altar arrows do nothing.
    /// </summary>
    private SoulProtocol.HeroSoulAltarRankRecordEx currentRole_;

    private FUIButton prevButton_ = null;
    private FUIButton nextButton_ = null;
    private FUILabel pageLabel_ = null;
    public void CreateUI(GameObject rootObject)
    {
        try
        {
            // A second call only reactivates the existing hierarchy and returns to the World tab,
            // which sends a new request and rebuilds the chart.
            if (created_)
            {
                parent_.SetActive(true);
                changeRankType(UIHeroSoulAltarConfig.RankType.World);
                return;
            }

          
            LSingleton<CHeroSoulRaid>.Instance.RequestAltarRank(UIHeroSoulAltarConfig.RankType.World, LSingleton<MRole>.Instance.eRole.id,LSingleton<CHeroSoulRaid>.Instance.GetCurrentPage(UIHeroSoulAltarConfig.RankType.World));
            createLeftButtons(rootObject);

            parent_ = rootObject;

            var shadow = FUISprite.Create(rootObject, 5004, new FVector2(275, 234), UIWidget.Pivot.Top);
            shadow.LocalScal = new Vector2(295, 520);
            // This sprite's update event drives the per-frame cooldown refresh in OnUpdate.
            shadow.AddEvent(FEventType.OnUpdate, OnUpdate);



            // created_ is set and the first chart is built before the page buttons exist, so that
            // first build skips their enable state; later rebuilds set it.
            created_ = true;

            changeRankType(UIHeroSoulAltarConfig.RankType.World);

            
            prevButton_ = FUI.OneSpriteButtonWidthId(rootObject, 3062, new FVector4(0, 0, -170, -315));
            prevButton_.AddEvent(FEventType.OnClick, OnPageMenuChange, Dir.Previous);
            nextButton_ = FUI.OneSpriteButtonWidthId(rootObject, 3063, new FVector4(0, 0, 32, -315));
            nextButton_.AddEvent(FEventType.OnClick, OnPageMenuChange, Dir.Next);
            pageLabel_ = new FUILabel(rootObject, string.Empty, 10102315, new FVector2(-70.0f, -315.0f));
        }
        catch (Exception e)
        {
            LUtil.LogError(e.ToString());
        }
    }

    private enum Dir
    {
        Previous,
        Next
    }

    /// <summary>
    /// Arguments is the Dir given when the button was registered. Previous stops at page 1, Next
    /// stops at the page count, and a request is sent only when the page would change; for example,
    /// Next on page 3 of 3 gives min(4, 3) = 3, so nothing is sent.
    /// </summary>
    private void OnPageMenuChange(object ReceiveObj, object Arguments, object backArg)
    {
        if ((Dir)Arguments == Dir.Previous)
        {
            int currentPage = LSingleton<CHeroSoulRaid>.Instance.GetCurrentPage(currentRankType_);
            int newPage = Math.Max(1, currentPage - 1);
            if (currentPage != newPage)
            {
                LSingleton<CHeroSoulRaid>.Instance.RequestAltarRank(currentRankType_, LSingleton<MRole>.Instance.eRole.id, newPage);
            }
        }
        else
        {
            int currentPage = LSingleton<CHeroSoulRaid>.Instance.GetCurrentPage(currentRankType_);
            int newPage = Math.Max(1, currentPage + 1);
            int pageCount = LSingleton<CHeroSoulRaid>.Instance.GetCurrentRankPageCount(currentRankType_);
            newPage = Math.Min(newPage, pageCount);
            if (currentPage != newPage)
            {
                LSingleton<CHeroSoulRaid>.Instance.RequestAltarRank(currentRankType_, LSingleton<MRole>.Instance.eRole.id, newPage);
            }
        }
    }

    private void createLeftButtons(GameObject rootObject)
    {
        leftRoot_ = FUITool.AddEmptyObject(rootObject, "left root");
        FVector4 buttonRect = new FVector4(132, 68, -509, 171);
        // One two-sprite tab per RankType; each click passes its own RankType to
        // OnChartMenuChange.
        foreach (UIHeroSoulAltarConfig.RankType r in Enum.GetValues(typeof(UIHeroSoulAltarConfig.RankType)))
        {
            var v = FUI.TwoSpriteButtonWidthId(leftRoot_, 3218, 3217, buttonRect);
            FUI.AddLabelToButton(v, rankButtonLabel_[(int)r],11102315);
            rankButtons_[(int)r] = v;

            v.MiddleSprite.Active = false; 

            v.AddEvent(FEventType.OnClick, OnChartMenuChange, r);

            // Each further tab moves the rectangle's fourth component down by 76, for example 171,
            // 95, 19 for three tabs.
            buttonRect.W = buttonRect.W - 76;
            v.MiddleSprite.Active = false;
        }

        
    }

    /// <summary>
    /// Only hides the root, so all state stays in place for a later CreateUI.
    /// </summary>
    public void HideUI()
    {
        if (parent_ != null)
            parent_.SetActive(false);
    }

    /// <summary>
    /// parent_ belongs to the caller and is only released here; the three child roots are
    /// destroyed, and clearing created_ makes the next CreateUI rebuild them.
    /// </summary>
    public void DestroyUI()
    {
        parent_ = null;

        if (chartRoot_ != null)
        {
            UnityEngine.Object.Destroy(chartRoot_);
            chartRoot_ = null;
        }
       
        if (rightRoot_ != null)
        {
            UnityEngine.Object.Destroy(rightRoot_);
            rightRoot_ = null;
        }

        if (leftRoot_ != null)
        {
            UnityEngine.Object.Destroy(leftRoot_);
            leftRoot_ = null;
        }

        altarDesc_ = null;
        prevButton_ = null;
        nextButton_ = null;
        pageLabel_ = null;
        currentRole_ = null;
        created_ = false;
    }



    /// <summary>
    /// Rebuilds only when the UI exists and t is the tab on screen; updates for other tabs are
    /// ignored.
    /// </summary>
    public void UpdateRank(UIHeroSoulAltarConfig.RankType t)
    {
        if (null != parent_ && currentRankType_ == t)
        {
            UnityEngine.Object.Destroy(chartRoot_);
            chartRoot_ = null;
            createChart(parent_);
        }
    }


    private void createChart(GameObject rootObject)
    {
        if (rootObject == null)
            return;

        chartRoot_ = FUITool.AddEmptyObject(rootObject, "chart");
        UIChart.CreateParam param;
        param.LineDataInterface = this;
        param.RootObject = chartRoot_;
        param.ChartSize = new Vector2(707, 524);
        param.ChartTopLeftPosition = new Vector2(-439, 234);
        param.HasTitle = true;
        param.HasLineAndBackground = true;
        // The top-three decoration is shown only on the first page of the World tab.
        param.HasTopThreeSprite = (currentRankType_ == UIHeroSoulAltarConfig.RankType.World && LSingleton<CHeroSoulRaid>.Instance.GetCurrentPage(UIHeroSoulAltarConfig.RankType.World) == 1);
        uiChar_.Create(param);

        var ranks = LSingleton<CHeroSoulRaid>.Instance.GetAltarRank(currentRankType_);
        // The first row is selected automatically; an empty list removes the right panel instead.
        if (ranks != null && 0 < ranks.Count)
        {
            OnClickLine(0, null, ranks[0]);
        }
        else
        {
            if (rightRoot_ != null)
            {
                UnityEngine.Object.Destroy(rightRoot_);
                rightRoot_ = null;
            }
        }

        if (prevButton_ != null)
        {
            // Previous is enabled above page 1, and Next below the page count.
            if (LSingleton<CHeroSoulRaid>.Instance.GetCurrentPage(currentRankType_) > 1)
                prevButton_.Enable = true;
            else
                prevButton_.Enable = false;
        }

        if (nextButton_ != null)
        {
            int totalPage = LSingleton<CHeroSoulRaid>.Instance.GetCurrentRankPageCount(currentRankType_);

            if (LSingleton<CHeroSoulRaid>.Instance.GetCurrentPage(currentRankType_) < totalPage)
                nextButton_.Enable = true;
            else
                nextButton_.Enable = false;
        }

        if (pageLabel_ != null)
        {
            // Shows "current/total", such as "2/5", or nothing while the page count is zero or
            // less.
            if (LSingleton<CHeroSoulRaid>.Instance.GetCurrentRankPageCount(currentRankType_) <= 0)
            {
                pageLabel_.text = String.Empty;
            }
            else
            {
                pageLabel_.text = String.Format("{0}/{1}", LSingleton<CHeroSoulRaid>.Instance.GetCurrentPage(currentRankType_), LSingleton<CHeroSoulRaid>.Instance.GetCurrentRankPageCount(currentRankType_));
            }
        }
    }

    /// <summary>
    /// Creates the right panel with empty labels; the altar picture is left for updateAltarDesc to
    /// create.
    /// </summary>
    private void createRightAltarView()
    {
        rightRoot_ = FUITool.AddEmptyObject(parent_, "right root");
        var desc = FUISprite.Create(rightRoot_, 3059, new FVector2(418, 200));
        desc.LocalScal = new Vector2(295, 53);

        AltarDesc details = new AltarDesc();
        details.Title = new FUILabel(rightRoot_, string.Empty, 10102315, new FVector2(418, 200));
        details.MainPicture = null;
        details.Desc = new FUILabel(rightRoot_, string.Empty, 10102015, new FVector2(428, -97));
        var restlabel = new FUILabel(rightRoot_, LSingleton<MCsv>.Instance.Str("cool_down_time"), 10101815, new FVector2(301, -130), UIWidget.Pivot.Center);
        details.RestTime = new FUILabel(rightRoot_, string.Empty, 10101815, new FVector2(448, -130), UIWidget.Pivot.Center);
        var expgainlabel = new FUILabel(rightRoot_, LSingleton<MCsv>.Instance.Str("herosoulraid_raid_exp_gain"), 10101815, new FVector2(301, -156), UIWidget.Pivot.Center);
        details.ExpGain = new FUILabel(rightRoot_, string.Empty, 10102315, new FVector2(448, -156), UIWidget.Pivot.Center);
        var raidcountlabel = new FUILabel(rightRoot_, LSingleton<MCsv>.Instance.Str("herosoulraid_raid_count"), 10101815, new FVector2(301, -187), UIWidget.Pivot.Center);
        details.RaidCount = new FUILabel(rightRoot_, string.Empty, 10102315, new FVector2(448, -187), UIWidget.Pivot.Center);

        details.RaidButton = new FUIButton(rightRoot_, 3072, LSingleton<MCsv>.Instance.Str("herosoulraid_raid"), 11102315);
        details.RaidButton.LocalPosition = new Vector2(425, -246);
        details.RaidButton.LocalScal = new Vector2(133, 59);
        details.RaidButton.AddEvent(FEventType.OnClick, OnRaid);

        var leftButton = new FUIButton(rightRoot_, 3062, "");
        leftButton.LocalPosition = new Vector2(280, 51);
        leftButton.AddEvent(FEventType.OnClick, OnPreviousAltar);

        var rightButton = new FUIButton(rightRoot_, 3063, "");
        rightButton.LocalPosition = new Vector2(563, 51);
        rightButton.AddEvent(FEventType.OnClick, OnNextAltar);

        altarDesc_ = details;
    }

    public int GetColumnCount()
    {
        return 6;
    }

    public int GetMaxLineCount()
    {
        return maxLineCount_;
    }

    /// <summary>
    /// Row count comes from the cached list for the current tab, or 0 when nothing is cached.
    /// </summary>
    public int GetContentLineCount()
    {
        var instance = LSingleton<CHeroSoulRaid>.Instance;
        var v = instance.GetAltarRank(currentRankType_);
        if (v != null)
            return v.Count;
        return 0;
    }

    /// <summary>
    /// The text key is the prefix followed by the column number; any exception produces an empty
    /// title.
    /// </summary>
    public string TitleContent(int column)
    {
        try
        {
            return LSingleton<MCsv>.Instance.Str("herosoulraid_chart_title" + column.ToString());

        }
        catch (Exception)
        {
        }
        return String.Empty;
    }

    /// <summary>
    /// Gives the player's own row a distinct font; other rows, or an out-of-range row (whose
    /// exception is caught), return 0.
    /// </summary>
    public int FontID(int row, int column)
    {
        try
        {
            var v = LSingleton<CHeroSoulRaid>.Instance.GetAltarRank(currentRankType_);
            if (v != null)
            {
                if (v[row].id == LSingleton<MRole>.Instance.eRole.id)
                    return 10101015;
            }
        }
        catch (Exception)
        {
        }
        return 0;
    }

    /// <summary>
    /// Rows beyond the cached list come back empty, and no cell is ever marked as a button.
    /// </summary>
    public string Content(int lineIndex, int column, out bool isButton)
    {
        isButton = false;
        var v = LSingleton<CHeroSoulRaid>.Instance.GetAltarRank(currentRankType_);
        if (v != null)
        {
            if (lineIndex >= v.Count)
                return String.Empty;

            var o = new SoulProtocol.HeroSoulAltarRankRecordEx(v[lineIndex]);

            switch (column)
            {
                case 0: return o.order.ToString();
                case 1: return o.roleName;
                case 2: return o.altarMaxGrade.ToString();
                case 3: return o.altarCount.ToString();
                case 4: return o.partnerForce.ToString();
                case 5: return o.guild;
                default: return String.Empty; 
            }
        }
        return String.Empty;
    }

    /// <summary>
    /// The raw record returned here is what the chart passes to OnClickLine as o.
    /// </summary>
    public object LineObject(int lineIndex)
    {
        var ranks = LSingleton<CHeroSoulRaid>.Instance.GetAltarRank(currentRankType_);
        if (ranks != null && lineIndex < ranks.Count)
            return ranks[lineIndex];
        return null;
    }

    public int GetColumnWidth(int column)
    {
        return columnWidth_[column];
    }

    public UIChart.OnClickLine GetOnLineClick()
    {
        return OnClickLine;
    }

    /// <summary>
    /// Returning null means no cell of this chart has a button handler.
    /// </summary>
    public UIChart.OnButton GetOnButton()
    {
        return null;
    }

    /// <summary>
    /// The right panel is created on first use, starting at altar 1. o must be a
    /// HeroSoulAltarRankRecord, because it is cast directly.
    /// </summary>
    private void OnClickLine(int lineIndex, GameObject linePanel, object o)
    {
        if (rightRoot_ == null)
        {
            currentSelectedAltarID_ = 1;
            createRightAltarView();
        }

        if (rightRoot_ != null && o != null)
        {
            SoulProtocol.HeroSoulAltarRankRecordEx record = new SoulProtocol.HeroSoulAltarRankRecordEx((SoulProtocol.HeroSoulAltarRankRecord)o);

            if (altarDesc_ != null)
            {
                // Jumps to the record's first altar open for a raid rather than keeping the
                // previous choice.
                currentSelectedAltarID_ = record.GetFirstRaidEnableAltarID();
                currentRole_ = record;
                updateAltarDesc();

                if (currentRankType_ == UIHeroSoulAltarConfig.RankType.Concern && linePanel != null)
                {
                    UIMenuTips uits = TipsSingleton<UIMenuTips>.Instance;
                    string[] tipsText = { LSingleton<MCsv>.Instance.Str("chat_menu_checkinfo"), LSingleton<MCsv>.Instance.Str("herosoulraid_cancel_concern") };
                    uits.Create(tipsText, OnMenuTips, record.id, new FVector2(0, 136 - 53 * lineIndex), 180.0f);
                }
            }
        }
    }

    private void updateAltarDesc()
    {
        if (altarDesc_ == null)
            return;

        if (currentRole_ == null)
            return;

        // The title is written before the altar lookup, so it changes even when that altar has no
        // state.
        altarDesc_.Title.text = String.Format("{0}{1}[{2}]", currentRole_.roleName, LSingleton<MCsv>.Instance.Str("herosoulraid_someones_altar"), currentSelectedAltarID_);

        var altar = currentRole_.GetAltarState(currentSelectedAltarID_);
        if (altar == null)
            return;

        // The previous picture is destroyed first so each update leaves exactly one main picture.
        if (altarDesc_.MainPicture != null)
        {
            altarDesc_.MainPicture.Destroy();
            altarDesc_.MainPicture = null;
        }

        bool enable = false;

        int mainPictureID = UIHeroSoulAltarConfig.GetAltarMainPictureID(altar, out enable);
        altarDesc_.MainPicture = FUISprite.Create(rightRoot_, mainPictureID, new FVector2(418, 57));
        altarDesc_.MainPicture.Enable = enable;


        altarDesc_.Desc.text = string.Format("{0}{1}{2}", altar.grade, LSingleton<MCsv>.Instance.Str("singleLvl"), LSingleton<MCsv>.Instance.Str("herosoulraid_exp_altar"));

        var conf = UIHeroSoulAltarConfig.GetExpAltarByID((int)currentSelectedAltarID_);

        altarDesc_.RestTime.text = conf.GetCDString(String.Empty, altar);
        altarDesc_.ExpGain.text = conf.GetRaidExpGain(altar.grade).ToString();
        altarDesc_.RaidCount.text = altar.raid_count.ToString();


        string buttonLabel = null;
        // When a raid is not allowed, IsRaidEnable supplies the text shown on the disabled button.
        if (currentRole_.IsRaidEnable(currentSelectedAltarID_, ref buttonLabel))
        {
            altarDesc_.RaidButton.Enable = true;
            altarDesc_.RaidButton.Text = LSingleton<MCsv>.Instance.Str("herosoulraid_raid");
        }
        else
        {
            altarDesc_.RaidButton.Enable = false;
            altarDesc_.RaidButton.Text = buttonLabel;
        }
    }

    /// <summary>
    /// Only refreshes the cooldown text; every other field changes only through updateAltarDesc.
    /// </summary>
    private void OnUpdate(object ReceiveObj, object Arguments, object backArg)
    {
        if (currentRole_ == null)
            return;

        var selectedAltar = currentRole_.GetAltarState(currentSelectedAltarID_);

        if (selectedAltar == null)
            return;

        if (altarDesc_ == null)
            return;

        altarDesc_.RestTime.text = UIHeroSoulAltarConfig.GetExpAltarByID(currentSelectedAltarID_).GetCDString(String.Empty, selectedAltar);
    }

    private void OnChartMenuChange(object ReceiveObj, object args, object backArg)
    {
        UIHeroSoulAltarConfig.RankType newType = (UIHeroSoulAltarConfig.RankType)args;
        changeRankType(newType);

    }

    private void changeRankType(UIHeroSoulAltarConfig.RankType newRankType)
    {
        var oldType = currentRankType_;
        currentRankType_ = newRankType;

        // Shows the middle sprite of the selected tab only, hiding it on all the others.
        for (int i = 0; i != rankButtons_.Length; ++i)
        {
            var button = rankButtons_[i];
            if (button == null)
                continue;

            if (i == (int)currentRankType_)
            {
                button.MiddleSprite.Active = true;
                continue;
            }

            button.MiddleSprite.Active = false;
        }

        if (chartRoot_ != null)
        {
            UnityEngine.Object.Destroy(chartRoot_);
            chartRoot_ = null;
        }

        // Requests the tab's current page, then builds the chart at once from whatever is cached;
        // UpdateRank rebuilds it when data for this tab is refreshed.
        LSingleton<CHeroSoulRaid>.Instance.RequestAltarRank(currentRankType_, LSingleton<MRole>.Instance.eRole.id, LSingleton<CHeroSoulRaid>.Instance.GetCurrentPage(currentRankType_));
    
        createChart(parent_);
    }

    /// <summary>
    /// The press animation plays before the checks, so it runs even when no raid request is sent.
    /// </summary>
    private void OnRaid(object ReceiveObj, object args, object backArg)
    {
        FUITool.UIAnimation(((FUIButton)ReceiveObj).transform, 7);

        if (altarDesc_ == null)
            return;

        if (currentRole_ == null)
            return;

        var altar = currentRole_.GetAltarState(currentSelectedAltarID_);
        if (altar == null)
            return;

        LSingleton<CHeroSoulRaid>.Instance.RequestRaid(currentRole_.id, currentSelectedAltarID_);
    }

    private void OnPreviousAltar(object ReceiveObj, object args, object backArg)
    {
        if (altarDesc_ != null && currentRole_ != null)
        {
            // Counts down and wraps from 1 to 3.
            currentSelectedAltarID_--;
            if (currentSelectedAltarID_ == 0)
                currentSelectedAltarID_ = 3;

            updateAltarDesc();
        }
    }

    private void OnNextAltar(object ReceiveObj, object args, object backArg)
    {
        if (altarDesc_ != null && currentRole_ != null)
        {
            // Counts up and wraps from 3 to 1.
            currentSelectedAltarID_++;
            if (currentSelectedAltarID_ > 3)
                currentSelectedAltarID_ = 1;

            updateAltarDesc();
        }
    }

    /// <summary>
    /// backArg is the chosen menu entry and args the role id given in OnClickLine; entry 0 opens
    /// the role details and entry 1 cancels the concern. The action is dropped if the tab is no
    /// longer Concern.
    /// </summary>
    private void OnMenuTips(object ReceiveObj, object args, object backArg)
    {
        if (currentRankType_ != UIHeroSoulAltarConfig.RankType.Concern)
            return;

        switch ((int)backArg)
        {
            case 0:
                LSingleton<CFriend>.Instance.RoleDetail((uint)(int)args, null);
                break;

            case 1:
                LSingleton<CHeroSoulRaid>.Instance.RequestCancelConcern((int)args);
                break;

            default:
                break;
        }
    }
}
