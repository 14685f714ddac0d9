/*
 * Client logic for the hero-soul altar: it sends altar, rank, raid, record and concern requests
 * under numeric message IDs and caches what comes back. OnInitUI keeps the full altar state used
 * by GetAltarState and GetRaidAltarExp. OnGetAltarRank fills one list, page and total per rank
 * type, and OnRaidRecords keeps the raid history. Register must run before the rank getters,
 * because it creates the per-type rank lists, which are null until then. Error replies are turned
 * into localized tip windows through the two code-to-string tables.
 */
using System;
using System.Collections.Generic;
using SoulProtocol;
using CYDATO;
//猎魂祭坛客户端逻辑功能集合类
class CHeroSoulRaid :LSingleton<CHeroSoulRaid>
{
    //注册协议
    public void Register()
    {
        // Reply handlers are bound to numeric message IDs, and each request below is sent under a
        // different ID.
        LSingleton<MessageDispatcher>.Instance.Register(50400, OnInitUI);
        LSingleton<MessageDispatcher>.Instance.Register(50402, OnGetAltarRank);
        LSingleton<MessageDispatcher>.Instance.Register(50401, OnRaidConfirmation);
        LSingleton<MessageDispatcher>.Instance.Register(50403, OnRaidConfirmReply);
        LSingleton<MessageDispatcher>.Instance.Register(50404, OnRaidRecords);
        LSingleton<MessageDispatcher>.Instance.Register(50405, OnAddConcernOK);
        LSingleton<MessageDispatcher>.Instance.Register(50406, OnActivateOrUpgradeError);
        

        // The loop covers every rank type. Lists that already exist are kept, but page and total
        // are reset to 1 and 0 each time Register runs.
        for (int i = 0; i < altarRankCount_; ++i)
        {
  
            if (altarRanks_[i] == null)
                altarRanks_[i] = new List<HeroSoulAltarRankRecord>();
            currentRankPage_[i] = 1;
            currentRankCount_[i] = 0;
        }
        
    }

    //功能服务器客户端初始化协议
    public void RequestCreateUI()
    {
        // Carries no request body; the full state returns through OnInitUI, which creates the
        // altar window.
        LSingleton<CGateServer>.Instance.Request(null, 10730, 0);
    }

    //请求排行榜
    public void RequestAltarRank(UIHeroSoulAltarConfig.RankType type, uint playerID, int page)
    {
        // The player ID is sent as int, so values above int.MaxValue wrap to negative numbers.
        HeroSoulAltarRankRequest req = new HeroSoulAltarRankRequest();
        req.myID = (int)playerID;
        req.requestType = (int)type;
        req.requestPage = page;
        LSingleton<CGateServer>.Instance.RequestT<HeroSoulAltarRankRequest>(req, 10733);
    }
    
    //激活或者升级祭坛经验池
    public void RequestActivateExpAltar(/*0-2祭坛，3猎魂祭坛经验池*/int index, SCommon.Money moneyType)
    {
        HeroSoulRaidActivateOrUpgradeAltar req = new HeroSoulRaidActivateOrUpgradeAltar();
        // Indexes 0 to 3 become altar IDs 1 to 4, and index 3 also sets the raid-altar flag;
        // RequestAbsorb uses the same mapping.
        req.altarID = index + 1;
        req.isRaidAltar = false;
        if (index == 3)
            req.isRaidAltar = true;
        // The money type is converted to the server's code, checked with Verify to make sure it is
        // not invalid, and then sent as its int value.
        LUtil.Verify(SCommon.MoneyTypeToServerMoneyType(moneyType) != SCommon.ServerMoney.invalid);
        req.moneyType = (int)SCommon.MoneyTypeToServerMoneyType(moneyType);
        LSingleton<CGateServer>.Instance.RequestT<HeroSoulRaidActivateOrUpgradeAltar>(req, 10731);
    }

    //向目标玩家发起猎魂请求
    public void RequestRaid(int raidTargetID, int currentSelectAltarID)
    {
        // Starts a raid; the server's answer arrives through OnRaidConfirmation.
        HeroSoulRaidDoRaid req = new HeroSoulRaidDoRaid();
        req.raidTargetID = raidTargetID;
        req.altarID = currentSelectAltarID;
        LSingleton<CGateServer>.Instance.RequestT<HeroSoulRaidDoRaid>(req, 10732); 
    }

    /// <summary>
    /// Sends the confirmation under its own ID; OnRaidConfirmReply then moves the player to the
    /// battle scene.
    /// </summary>
    public void RequestRaidConfirm(int raidTargetID, int currentSelectAltarID)
    {
        HeroSoulRaidDoRaidConfirm req = new HeroSoulRaidDoRaidConfirm();
        req.raidTargetID = raidTargetID;
        req.altarID = currentSelectAltarID;
        LSingleton<CGateServer>.Instance.RequestT<HeroSoulRaidDoRaidConfirm>(req, 10734);
    }

    //献祭
    public void RequestAbsorb(int targetSoulID, int targetSoulPos, int altarIndex)
    {
        // altarIndex 1 becomes altarID 2; altarIndex 3 becomes altarID 4 with the raid flag set.
        HeroSoulAltarAbsorb req = new HeroSoulAltarAbsorb();
        req.altarID = altarIndex + 1;
        req.isRaidAltar = false;
        if (altarIndex == 3)
            req.isRaidAltar = true;
        req.targetSoulPos = targetSoulPos;
        req.targetSoulID = targetSoulID;
        LSingleton<CGateServer>.Instance.RequestT<HeroSoulAltarAbsorb>(req, 10735);
    }

    //请求猎魂记录
    public void RequestRecords()
    {
        // Carries no request body; the reply replaces the cached records in OnRaidRecords.
        LSingleton<CGateServer>.Instance.Request(null, 10736, 0);
    }

    /// <summary>
    /// Sends the target ID; success shows a tip through OnAddConcernOK.
    /// </summary>
    public void RequestAddConcern(int id)
    {
        HeroSoulRaidAddConcern req = new HeroSoulRaidAddConcern();
        req.targetID = id;
        LSingleton<CGateServer>.Instance.RequestT<HeroSoulRaidAddConcern>(req, 10737);
    }

    /// <summary>
    /// Uses the same message shape as adding a concern but a different ID.
    /// </summary>
    public void RequestCancelConcern(int id)
    {
        HeroSoulRaidAddConcern req = new HeroSoulRaidAddConcern();
        req.targetID = id;
        LSingleton<CGateServer>.Instance.RequestT<HeroSoulRaidAddConcern>(req, 10738);
    }

    public int GetCurrentPage(UIHeroSoulAltarConfig.RankType t)
    {
        // Holds 1 until a rank reply for this type arrives.
        return currentRankPage_[(int)t];
    }

    public int GetCurrentRankPageCount(UIHeroSoulAltarConfig.RankType t)
    {
        // Eight entries per page: a total of 20 gives 20/8+1 = 3 pages, and 0 gives 1, capped at
        // the type's PageMaxCount.
        int x = currentRankCount_[(int)t] / 8 + 1;
        return Math.Min(x, UIHeroSoulAltarConfig.PageMaxCount[(int)t]);
    }

    /*
     * 返回altarIndex祭坛的状态
      altarID	int	祭坛ID
        buff_type	int	buffType
        buff_add_val_r	float	当前等级 属性百分比加成
        buff_add_val_f	float	当前等级 属性固定值加成
        next_level_buff_val_f	float	下一等级 属性百分比加成
        next_level_buff_val_r	float	下一等级 属性固定值加成
        is_active	bool	是否激活
        next_level_cost_money	int	下一等级经验销毁金钱
        extra_exp	int	额外经验
        max_extra_exp	int	最大经验
        level	int	等级
    */
    public HeroSoulAltarState GetAltarState(int altarIndex)
    {
        // Index 3 looks up the raid altar by its flag alone; any other index looks up altarID
        // index+1. The result can be null.
        return getAltarState(altarIndex == 3, altarIndex + 1);
    }

    /**
     * 返回猎魂祭坛的经验池状态
     * */
    public int GetRaidAltarExp()
    {
        // Returns the raid altar's raid_count, or 0 while no raid-altar state is cached.
        var state = GetAltarState(3);
        if (state == null) return 0;
        return state.raid_count;
    }

    public List<HeroSoulRaidRecord> GetRecords()
    {
        // Returns the cached list itself, which OnRaidRecords clears and refills in place.
        return raidRecords_; 
    }

    /// <summary>
    /// Scans every state and keeps the last match, so if two match, the later one wins. If none
    /// match, it returns null.
    /// </summary>
    private HeroSoulAltarState getAltarState(bool isRaid, int altarID)
    {
        HeroSoulAltarState ret = null;
        foreach (var v in allState_.states)
        {
            if (isRaid)
            {
                if (v.isRaidAltar)
                    ret = v;
            }
            else
            {
                if (v.altarID == altarID)
                    ret = v;
            }
        }
        return ret;
    } 

    //返回全部的排行榜信息
    public List<HeroSoulAltarRankRecord>  GetAltarRank(UIHeroSoulAltarConfig.RankType t)
    {
        // Null for every type until Register has created the lists.
        return altarRanks_[(int)t];
    }

    public HeroSoulAltarAllState GetStates()
    {
        return allState_;
    }

#region
     private void OnInitUI(byte[] msg)
    {
        // A null result leaves the previous state and does not open the window.
        var rsp = ProtobufNet.Deserialize<HeroSoulAltarAllState>(msg);
        if (rsp != null)
        {
            this.allState_ = rsp;
            UISingleton<UIHeroSoulAltar>.Instance.Create(allState_);
        }
    }

    //返回排行榜数据
    public void OnGetAltarRank(byte[] msg)
    {
        // The server's requestType is checked against the array length before it is used as an
        // index; out-of-range replies are ignored.
        if (msg == null) return;
        var rsp = ProtobufNet.Deserialize<HeroSoulAltarRank>(msg);
        if (rsp == null) return;
        if (rsp.requestType >= 0 && rsp.requestType < altarRanks_.Length)
        {
            // The type's list is cleared and refilled in place, so references handed out earlier
            // by GetAltarRank see the new entries.
            altarRanks_[rsp.requestType].Clear();
            foreach (var v in rsp.list)
                altarRanks_[rsp.requestType].Add(v);
            currentRankPage_[rsp.requestType] = rsp.requestPage;
            currentRankCount_[rsp.requestType] = rsp.rank_count;

            // The window is updated only when the number is a defined RankType; the cache has
            // already been filled either way.
            if(LUtil.Verify(Enum.IsDefined(typeof(UIHeroSoulAltarConfig.RankType), rsp.requestType)))
                UISingleton<UIHeroSoulAltar>.Instance.UpdateRank((UIHeroSoulAltarConfig.RankType)rsp.requestType);
        }
    }

    //回应发问请求
    public void OnRaidConfirmation(byte[] msg)
    {
        if (msg == null) return;
        var rsp = ProtobufNet.Deserialize<HeroSoulRaidDoRaidStart>(msg);
        if (rsp == null) return;
        // A nonzero errorID shows a tip for 1.5 seconds; unknown codes give an empty message. Zero
        // opens the confirmation dialog.
        if (rsp.errorID != 0)
        {
            LSingleton<UIErrorTips>.Instance.CreateMessageWindow(raidErrorIDToString(rsp.errorID), true/*是否为提示窗口*/, 1.50f/*显示时间，如果是提示窗口有效，否则无效*/);
        }
        else
        {
            // The reply is stored on the dialog before CreateUI runs, so the dialog has the data
            // when it builds.
            TipsSingleton<UIHeroSoulRaidConfirmation>.Instance.RaidConfirmationMessage = rsp;
            TipsSingleton<UIHeroSoulRaidConfirmation>.Instance.CreateUI();
        }
    }

    //玩家回应发问
    public void OnRaidConfirmReply(byte[] msg)
    {
        if (msg == null) return;
        // The payload's scene ID is cast to uint for the scene transfer; a null reply does
        // nothing.
        var rsp = ProtobufNet.Deserialize<HeroSoulRaidDoRaidConfirmReply>(msg);
        if (rsp == null) return;
        //发起场景战斗
        LSingleton<CScene>.Instance.TransferScene((uint)rsp.sceneID);
    }

    //添加关注成功
    public void OnAddConcernOK(byte[] msg)
    {
        if (msg == null) return;
        // Only checks that a payload arrived; its contents are not read.
        LSingleton<UIErrorTips>.Instance.CreateMessageWindow(LSingleton<MCsv>.Instance.Str("herosoulraid_add_concern_ok"), true/*是否为提示窗口*/, 1.5f/*显示时间，如果是提示窗口有效，否则无效*/);
    }

    private void OnRaidRecords(byte[] msg)
    {
        if (msg == null) return;
        var rsp = ProtobufNet.Deserialize<HeroSoulRaidRecordList>(msg);
        if (rsp == null) return;
        // The old records are replaced, not merged, and then the window is given the same list.
        raidRecords_.Clear();
        foreach (var v in rsp.list)
        {
            raidRecords_.Add(v);
        }
        UISingleton<UIHeroSoulAltar>.Instance.UpdateRecords(raidRecords_);
    }

    private void OnActivateOrUpgradeError(byte[] msg)
    {
        if (msg == null) return;
        var rsp = ProtobufNet.Deserialize<HeroSoulRaidActivateOrUpgradAltarResult>(msg);
        if (rsp == null) return;
        // Any nonzero code is shown, including 10 and 11, which map to success texts, so
        // successful activations and upgrades also show a tip.
        if (rsp.errorID != 0)
        {
            LSingleton<UIErrorTips>.Instance.CreateMessageWindow(upgradeErrorIDToString(rsp.errorID), true/*是否为提示窗口*/, 1.5f/*显示时间，如果是提示窗口有效，否则无效*/);
        }
    }

    static string upgradeErrorIDToString(int p)
    {
        // Codes 1 to 5 map to error texts and 10 to 11 to success texts; every other code,
        // including 0, gives the empty string.
        switch (p)
        {
            case 1:
                return LSingleton<MCsv>.Instance.Str("herosoulraid_error_max_grade");
            case 2:
                return LSingleton<MCsv>.Instance.Str("herosoulraid_error_wrong_altar_id");
            case 3:
                return LSingleton<MCsv>.Instance.Str("herosoulraid_error_money_type");
            case 4:
                return LSingleton<MCsv>.Instance.Str("herosoulraid_error_level_unreach");
            case 5:
                return LSingleton<MCsv>.Instance.Str("herosoulraid_error_money_error");
            case 10:
                return LSingleton<MCsv>.Instance.Str("herosoulraid_succeeded_activate");
            case 11:
                return LSingleton<MCsv>.Instance.Str("herosoulraid_succeeded_upgrade");
            default:
                return string.Empty;
        }
    }

    static string raidErrorIDToString(int err)
    {
        // Codes 1 to 9 map to raid error texts; any other code gives the empty string.
        switch (err)
        {
            case 1:
                return LSingleton<MCsv>.Instance.Str("herosoulraid_error_no_altar");
            case 2:
                return LSingleton<MCsv>.Instance.Str("herosoulraid_error_unactivated");
            case 3:
                return LSingleton<MCsv>.Instance.Str("herosoulraid_error_myself");
            case 4:
                return LSingleton<MCsv>.Instance.Str("herosoulraid_error_max_raid_count");
            case 5:
                return LSingleton<MCsv>.Instance.Str("herosoulraid_error_cd_ex");
            case 6:
                return LSingleton<MCsv>.Instance.Str("herosoulraid_error_full");
            case 7:
                return LSingleton<MCsv>.Instance.Str("herosoulraid_error_get_my_souls");
            case 8:
                return LSingleton<MCsv>.Instance.Str("herosoulraid_error_get_target_souls");
            case 9:
                return LSingleton<MCsv>.Instance.Str("herosoulraid_error_soul_count");
            default:
                return string.Empty;
        }
    }



#endregion    
 
    /// <summary>
    /// Starts as an empty state object so that lookups have something to scan before OnInitUI
    /// replaces it.
    /// </summary>
    private HeroSoulAltarAllState allState_ = new HeroSoulAltarAllState();
    /// <summary>
    /// One slot per RankType value, indexed by the enum's int value; slots stay null until Register
    /// fills them.
    /// </summary>
    private List<HeroSoulAltarRankRecord> []altarRanks_ = new List<HeroSoulAltarRankRecord>[altarRankCount_];
    private int[] currentRankPage_ = new int[altarRankCount_];
    private int[] currentRankCount_ = new int[altarRankCount_];

    private List<HeroSoulRaidRecord> raidRecords_ = new List<HeroSoulRaidRecord>();
    /// <summary>
    /// Static initializers run before any instance is built, so the three arrays above get this
    /// length even though it is declared after them.
    /// </summary>
    private static readonly int altarRankCount_ = Enum.GetNames(typeof(UIHeroSoulAltarConfig.RankType)).Length;
}
