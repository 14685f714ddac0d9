/*
 * Runs the hero soul altar window, which has three tabs: an experience altar, raid charts and a
 * raid record, each drawn by its own sub view into a full-size panel. Create takes the altar
 * state, builds the window if it is not active, and hands the state to the experience altar view.
 * When CreatedIfRaided set jumpToChart_ beforehand, Create also switches to the chart tab and
 * reports the experience gained since OldExp was recorded. UpdateRank and UpdateRecords forward
 * later data to the chart and record views. While the window is built the main UI is hidden, and
 * destroying the window shows it again.
 */
using System.Collections.Generic;
using CYDATO;

public class UIHeroSoulAltar : CYDATO.UISingleton<UIHeroSoulAltar>
{
    /// <summary>
    /// The values double as tab indexes: the page labels and panels are created in this order, and
    /// OnChange casts the tab index back to this enum.
    /// </summary>
    private enum TableType
    {
        ExpAltar,
        Chart,
        Record,
    }

    UIHeroSoulRaidExpAltar uiExpAltar_ = new UIHeroSoulRaidExpAltar();
    UIHeroSoulRaidCharts uiRaidCharts_ = new UIHeroSoulRaidCharts();
    UIHeroSoulAltarRecord uiRecord_ = new UIHeroSoulAltarRecord();
    UILabelPage switchPage_ = null;
    CYDATO.FUIButton[] pages_ = null;
    Dictionary<TableType, CYDATO.FUIPanel> showList_ = new Dictionary<TableType, CYDATO.FUIPanel>();
    /// <summary>
    /// Set by CreatedIfRaided and cleared by the next Create that gets past its guards, which then
    /// opens the chart tab.
    /// </summary>
    bool jumpToChart_ = false;

    public void Create(SoulProtocol.HeroSoulAltarAllState s)
    {
        // Calls that arrive while the window is being built, or before the altar config table is
        // ready, are dropped; jumpToChart_ stays set for a later call.
        if (isCreating)
        {
            return;
        }
        if(!LSingleton<UIHeroSoulAltarConfig>.Instance.IsTableOK)
        {
            return;
        }

        if (!IsActive)
        {
            CreateUI();
        }        
        updateData(s);

        if (jumpToChart_)
        {
            switchPage_.Chacge(1);
            jumpToChart_ = false;
            // The gain is the raid altar experience now minus the value saved earlier. For
            // example, 200 now with an OldExp of 120 shows 80, and a result of zero or less shows
            // no message.
            int expGot = LSingleton<CHeroSoulRaid>.Instance.GetRaidAltarExp() - TipsSingleton<UIHeroSoulRaidConfirmation>.Instance.OldExp;
            if (expGot > 0)
            {
                LSingleton<UIErrorTips>.Instance.CreateMessageWindow(string.Format(LSingleton<MCsv>.Instance.Str("herosoulraid_exp_raided"), expGot), true, 1.5f);
            }
            // Resets the confirmation state so that a later CreatedIfRaided does not set the jump
            // again and a later Create does not report again.
            TipsSingleton<UIHeroSoulRaidConfirmation>.Instance.OldExp = 0;
            TipsSingleton<UIHeroSoulRaidConfirmation>.Instance.Confirmed = false;
            TipsSingleton<UIHeroSoulRaidConfirmation>.Instance.RaidConfirmationMessage = null;
        }
        //clear old experience since now have latest
        TipsSingleton<UIHeroSoulRaidConfirmation>.Instance.OldExp = 0;
    }

    /// <summary>
    /// Acts only after a raid was confirmed: it marks the chart jump and asks CHeroSoulRaid to
    /// request the window, and the next Create reads the flag.
    /// </summary>
    public void CreatedIfRaided()
    {
        if (TipsSingleton<UIHeroSoulRaidConfirmation>.Instance.Confirmed)
        {
            jumpToChart_ = true;
            LSingleton<CHeroSoulRaid>.Instance.RequestCreateUI();
        }
    }

    public void UpdateRank(UIHeroSoulAltarConfig.RankType t)
    {
        if (uiRaidCharts_ != null) uiRaidCharts_.UpdateRank(t);
    }

    public void UpdateRecords(List<SoulProtocol.HeroSoulRaidRecord> r)
    {
        if (uiRecord_ != null) uiRecord_.UpdateRecords(r);
    }

    protected override void OnCreateUI()
    {
        try
        {
            // A locked raid function returns before any tab, panel or hiding of the main UI,
            // leaving switchPage_ and pages_ null.
            if (!LSingleton<MTask>.Instance.FuncIsOpen(EFunction.HeroSoulRaid))
            {
                return;
            }

            switchPage_ = new UILabelPage();
            pages_ = switchPage_.Create(Center, new string[] { LSingleton<MCsv>.Instance.Str("herosoulraid_tab_exp_altar"), LSingleton<MCsv>.Instance.Str("herosoulraid_tab_raid_altar"), LSingleton<MCsv>.Instance.Str("herosoulraid_record") }, OnChange, OnClose);

            FUI.SpriteWithId(Center, TabelID.UI_UITemplet_5004, UIWidget.Pivot.Center, new CYDATO.FVector4(1204, 600, 0, -46));

            CreateUiFrame();
            new UIRes(WindowParent, new UIRes.EN_RES_TYPE[] { UIRes.EN_RES_TYPE.GOLD, UIRes.EN_RES_TYPE.DIA }, new UnityEngine.Vector2(300, 317));

            // All three panels are the same 1280 by 720 size at the centre, so each tab view fills
            // the same area. They are keyed by TableType for OnChange and OnDestoryUI.
            FUIPanel showPanel = FUI.NoSpritePanel(Center, "exp panel", new CYDATO.FVector4(1280, 720, 0, 0));
            showList_[TableType.ExpAltar] = showPanel;
            showPanel = FUI.NoSpritePanel(Center, "raid panel", new CYDATO.FVector4(1280, 720, 0, 0));
            showList_[TableType.Chart] = showPanel;
            showPanel = FUI.NoSpritePanel(Center, "record panel", new CYDATO.FVector4(1280, 720, 0, 0));
            showList_[TableType.Record] = showPanel;

            // The first tab is selected only after every panel is in showList_, because OnChange,
            // the tab callback, indexes the dictionary by the selected tab.
            switchPage_.Chacge((int)TableType.ExpAltar);

            MainSingleton<UIMain>.Instance.RealActive = false;
        }
        catch (System.Exception e)
        {
            // An exception part-way through is only logged, and whatever was built up to that
            // point stays.
            LUtil.LogError(e.ToString());
        }
    }

    protected override void OnDestoryUI()
    {
        // This runs before the pages_ check, so the main UI comes back even when nothing was
        // built.
        MainSingleton<UIMain>.Instance.RealActive = true;
        // A window opened while the function was locked built nothing.
        if (pages_ == null)
            return;
        uiExpAltar_.DestroyUI();
        uiRaidCharts_.DestroyUI();
        uiRecord_.DestroyUI();
        foreach(var p in showList_.Values)
        {
            UnityEngine.Object.Destroy(p.GameObj);
        }
        // The keys are kept with null values rather than removed; OnCreateUI overwrites them on
        // the next build.
        showList_[TableType.ExpAltar] = null;
        showList_[TableType.Chart] = null;
        showList_[TableType.Record] = null;
        foreach(var p in pages_)
        {
            UnityEngine.Object.Destroy(p.GameObj);
        }
        pages_ = null;
        switchPage_ = null;
    }

    private void OnClose(object obj, object arg, object isPress)
    {
        // A press only plays the button animation; the window closes on release and is marked as
        // closed by the player.
        if ((bool)isPress)
        {
            FUITool.UIAnimation(((FUIButton)obj).transform, 7);
            return;
        }
        mIsPlayerClose = true;
        DestoryUI();
    }

    private void OnChange(int index)
    {
        // Each case builds the chosen view and hides the other two. The experience view receives
        // the panel itself, while the chart and record views receive its GameObject. An index
        // outside the enum is ignored.
        switch((TableType)index)
        {
            case TableType.ExpAltar:
                uiExpAltar_.CreateUI(showList_[TableType.ExpAltar]);
                uiRaidCharts_.HideUI();
                uiRecord_.HideUI();
                break;
            case TableType.Chart:
                uiExpAltar_.HideUI();
                uiRaidCharts_.CreateUI(showList_[TableType.Chart].GameObj);
                uiRecord_.HideUI();
                break;
            case TableType.Record:
                uiExpAltar_.HideUI();
                uiRaidCharts_.HideUI();
                uiRecord_.CreateUI(showList_[TableType.Record].GameObj);
                break;
            default:
                break;
        }
    }

    /// <summary>
    /// Errors from the experience view are logged here, so the chart jump in Create still runs.
    /// </summary>
    private void updateData(SoulProtocol.HeroSoulAltarAllState s)
    {
        try
        {
            uiExpAltar_.UpdateUI(s);
        }
        catch (System.Exception e)
        {
            LUtil.LogError(e.ToString());
        }
    }
}
