/// <summary>
/// Computes goddess stage values and stats, and handles the goddess network requests and responses.
/// Config rows in MCsv are keyed by MakeStageID, and GetAttr builds a 17-slot attribute array from
/// them. GetAttr uses full stage and stars for inactive goddesses, and GetForce turns that array
/// into a combat value for the current role's career. Requests go through CGateServer; most
/// remember their target id or mode in fields, because the responses are applied using those
/// fields. Responses update MGoddess counters and EGoddess fields, show tip windows, and refresh or
/// reselect the stage page of UIGoddess.
/// </summary>
public class CGoddess : LSingleton<CGoddess>
{
    public const int MAX_STAGE = 10;    // 缘分值总阶 1~10
    public const int MAX_STAR = 10;     // 缘分值阶星 0~10

    /// <summary>
    /// Example: goddess 3 at stage 7 gives 3007; stage values must stay below 1000 for IDs to stay
    /// distinct.
    /// </summary>
    public static uint MakeStageID(uint goddessID, int stage)
    {
        return (uint)(goddessID * 1000 + stage);
    }
    // ml 心愿赠送的前置条件
    public static int GetMLValue(EGoddess goddess)
    {
        // Returned when no config row exists for the current stage; otherwise, e.g. ml 100,
        // star_exp 20 and Star 3 give 100 + 3 * 20 = 160.
        int value = 999999;
        uint stageID = MakeStageID(goddess.ID, goddess.Stage);
        ECsvGoddessStage cfg = LSingleton<MCsv>.Instance.Get<ECsvGoddessStage>(stageID);
        if (cfg != null)
        {
            value = cfg.ml + goddess.Star * cfg.star_exp;
        }
        return value;
    }

    public static float[] GetAttr(EGoddess goddess)
    {
        int stage = 0;
        int star = 0;

        if (goddess.IsActive)
        {
            stage = goddess.Stage;
            star = goddess.Star;
        }
        else
        {
            // 未激活情况下，按满阶满星计算所有奖励
            stage = MAX_STAGE;
            star = MAX_STAR;
        }

        // key_1 and key_2 are 1-based slot numbers, so key 1 writes attrs[0]; a key of 0 means the
        // row has no attribute in that column.
        float[] attrs = new float[17];

        // Stages 1..stage are walked in order, and values are assigned rather than added, so a
        // later stage with the same key overwrites an earlier one; stages without a config row are
        // skipped.
        for (int i = 1; i <= stage; i++)
        {
            ECsvGoddessStage cfg = null;
            uint stageID = MakeStageID(goddess.ID, i);
            if (LSingleton<MCsv>.Instance.TryGetValue<ECsvGoddessStage>(stageID, out cfg))
            {
                if (cfg.key_1 != 0)
                {
                    int starValue = 0;
                    // 之前的阶按满星计算
                    if (i < stage)
                        starValue = (int)(cfg.star_step_1 * MAX_STAR);
                    else
                        starValue = (int)(cfg.star_step_1 * star);

                    // The cast truncates: a step of 2.5 with 4 stars at the final stage gives 50 +
                    // 10 = 60 for value 50, while earlier stages use MAX_STAR and give 50 + 25 =
                    // 75.
                    attrs[cfg.key_1 - 1] = cfg.value_1 + starValue;
                }
                if (cfg.key_2 != 0)
                {
                    int starValue = 0;
                    if (i < stage)
                        starValue = (int)(cfg.star_step_2 * MAX_STAR);
                    else
                        starValue = (int)(cfg.star_step_2 * star);

                    attrs[cfg.key_2 - 1] = cfg.value_2 + starValue;
                }
            }
        }

        // 因需求比较简单这里不走CCombat
        return attrs;
    }

    public static int GetForce(EGoddess goddess)
    {
        int force = 0;
        float[] attrs = GetAttr(goddess);
        // The career comes from the current role, not from the goddess.
        force = SCommon.CalcCombat((SCommon.Career)LSingleton<MRole>.Instance.eRole.career, attrs);
        return force;
    }

    #region // ui and assist
    public void Register()
    {
        LSingleton<MessageDispatcher>.Instance.Register(SMsgDefine.MSG_GODDESS_ON_INFO, OnGetInfo);
        LSingleton<MessageDispatcher>.Instance.Register(SMsgDefine.MSG_GODDESS_ON_GIFT, OnGift);
        LSingleton<MessageDispatcher>.Instance.Register(SMsgDefine.MSG_GODDESS_ON_ML, OnML);
        LSingleton<MessageDispatcher>.Instance.Register(SMsgDefine.MSG_GODDESS_ON_SUREGIFT, OnSureGift);
        LSingleton<MessageDispatcher>.Instance.Register(SMsgDefine.MSG_GODDESS_ON_WISH, OnWish);
    }

    /// <summary>
    /// Six hearts score 8 points; any other count scores itself, e.g. 5 gives 5.
    /// </summary>
    public static int CalcPoint(int heartCount)
    {
        int point = 0;
        if (heartCount == 6)
            point = 8;
        else
            point = heartCount;
        return point;
    }

    public void ShowUI(bool isShow)
    {
        if (isShow)
        {
            UIGoddess.Instance.CreateUI();
            GetInfo();
        }
    }

    public void SelectGoddess(uint id)
    {
        UIGoddessPageBase page = UIGoddess.Instance.GetCurPage();
        // Does nothing unless the current page is the stage page.
        if (page == null || page.Page != UIGoddess.EN_PAGE.STAGE)
            return;

        UIGoddessStage stage = page as UIGoddessStage;
        stage.SelectGoddess(id);
    }

    public static bool IsAnyGoddessActive()
    {
        foreach (EGoddess g in LSingleton<MGoddess>.Instance.Goddesses.Values)
        {
            if (g.IsActive)
            {
                return true;
            }
        }
        return false;
    }
    #endregion 

    #region // net msg
    public void GetInfo()
    {
        LSingleton<CGateServer>.Instance.Request(null, SMsgDefine.MSG_GODDESS_INFO);
    }

    private void OnGetInfo(byte[] msg)
    {
        SoulProtocol.GoddessInfoRsp rsp = (SoulProtocol.GoddessInfoRsp)ProtobufNet.Deserialize<SoulProtocol.GoddessInfoRsp>(msg);

        // The counters are overwritten from the response, and each listed goddess is fetched from
        // MGoddess before its fields are overwritten.
        LSingleton<MGoddess>.Instance.GiftCount = rsp.gift_count;
        LSingleton<MGoddess>.Instance.GoodMenCount = rsp.good_men_count;
        LSingleton<MGoddess>.Instance.MlCount = rsp.ml_count;

        EGoddess goddess;
        foreach (var item in rsp.goddesses)
        {
            goddess = LSingleton<MGoddess>.Instance.GetGoddess(item.id);
            goddess.FriendValue = item.friend_value;
            goddess.MlValue = item.ml_value;
            goddess.Star = item.star;
            goddess.Stage = item.stage;
        }

        SelectGoddess(1);
        UIGoddess.Instance.DoRefresh();
    }

    /// <summary>
    /// Each request stores its target and mode here, and the handlers apply the response to
    /// whatever the latest request stored.
    /// </summary>
    uint mTmpID;
    bool mIsGiftOrGoodmem;
    int  mLastHeartCount;

    public void Gift(uint id, bool isGiftOrGoodmem, int type = 0)
    {
        mTmpID = id;
        mIsGiftOrGoodmem = isGiftOrGoodmem;
        mGiftType = type;
        SoulProtocol.GoddessGiftReq req = new SoulProtocol.GoddessGiftReq();
        req.id = id;
        req.type = type;
        LSingleton<CGateServer>.Instance.RequestT<SoulProtocol.GoddessGiftReq>(req,
            mIsGiftOrGoodmem ? SMsgDefine.MSG_GODDESS_GIFT : SMsgDefine.MSG_GODDESS_GOODMEN);
    }

    private void OnGift(byte[] msg)
    {
        // The counters are decremented locally rather than read from the response; the good-men
        // count drops only for type 0, and the gift path resets mLastHeartCount so the tip shows
        // the full heart count.
        if (mIsGiftOrGoodmem)
        {
            LSingleton<MGoddess>.Instance.GiftCount--;
            mLastHeartCount = 0;
        }
        else
        {
            if (mGiftType == 0)
                LSingleton<MGoddess>.Instance.GoodMenCount--;
        }

        SoulProtocol.GoddessGiftRsp rsp = (SoulProtocol.GoddessGiftRsp)ProtobufNet.Deserialize<SoulProtocol.GoddessGiftRsp>(msg);

        // msg
        if (UIGoddessGift.Instance.IsActive)
            UIGoddessGift.Instance.Refresh(rsp.heart_count);

        LSingleton<UIErrorTips>.Instance.CreateMessageWindow(
            LSingleton<MCsv>.Instance.Str("gd_gift_heart", new string[] { (rsp.heart_count - mLastHeartCount).ToString() }), false, 1.5f);

        // Example on the good-men path: a previous count of 3 and a response of 5 show a gain of
        // 2.
        mLastHeartCount = rsp.heart_count;
    }

    public void SureGift()
    {
        LSingleton<CGateServer>.Instance.Request(null, SMsgDefine.MSG_GODDESS_SUREGIFT);
    }

    private void OnSureGift(byte[] msg)
    {
        SoulProtocol.GoddessSureGiftRsp rsp = (SoulProtocol.GoddessSureGiftRsp)ProtobufNet.Deserialize<SoulProtocol.GoddessSureGiftRsp>(msg);
        LSingleton<MGoddess>.Instance.GiftCount = rsp.gift_count;
        // The shown gain is computed before FriendValue is overwritten, so this order must stay.
        EGoddess goddess = LSingleton<MGoddess>.Instance.GetGoddess(rsp.id);

        // msg
        LSingleton<UIErrorTips>.Instance.CreateMessageWindow(
            LSingleton<MCsv>.Instance.Str("gd_gift_sure", new string[] { (rsp.friend_value - goddess.FriendValue).ToString() }), false, 1.5f);

        goddess.FriendValue = rsp.friend_value;
        // Stage is compared before it is assigned, so the upstage effect plays only when the stage
        // changed and the stage page is open.
        if (goddess.Stage != rsp.stage)
        {
            UIGoddessPageBase page = UIGoddess.Instance.GetCurPage();
            if (page != null && page.Page == UIGoddess.EN_PAGE.STAGE)
            {
                UIGoddessStage stageCtrl = page as UIGoddessStage;
                stageCtrl.ShowUpstageFX();
            }
        }

        goddess.Stage = rsp.stage;

        UIGoddess.Instance.DoRefresh();
        SelectGoddess(rsp.id);
    }

    int mMutliCount;
    int mGiftType;

    public void GiftBy10Full(uint id, int count)
    {
        mTmpID = id;
        mMutliCount = count;
        SoulProtocol.GoddessGiftReq req = new SoulProtocol.GoddessGiftReq();
        req.id = id;
        // The count travels in the request's type field.
        req.type = count;
        LSingleton<CGateServer>.Instance.RequestT<SoulProtocol.GoddessGiftReq>(req,
            SMsgDefine.MSG_GODDESS_10FULL);
    }

    public void ML(uint id, int count)
    {
        mTmpID = id;
        SoulProtocol.GoddessGiftReq req = new SoulProtocol.GoddessGiftReq();
        req.id = id;
        req.type = count;
        LSingleton<CGateServer>.Instance.RequestT<SoulProtocol.GoddessGiftReq>(req,
            SMsgDefine.MSG_GODDESS_ML);
    }

    private void OnML(byte[] msg)
    {
        SoulProtocol.GoddessMLRsp rsp = (SoulProtocol.GoddessMLRsp)ProtobufNet.Deserialize<SoulProtocol.GoddessMLRsp>(msg);
        
        // Any ret other than "ok" shows the string "gd_" plus ret, but the results are still
        // applied afterwards.
        if (rsp.ret != "ok")
        {
            LSingleton<UIErrorTips>.Instance.CreateMessageWindow(LSingleton<MCsv>.Instance.Str("gd_" + rsp.ret), true, 1.5f);
        }

        if (rsp.results.Count > 0)
        {
            EGoddess goddess = LSingleton<MGoddess>.Instance.GetGoddess(mTmpID);
            // Only the last result is applied, so the goddess ends in the state of that final
            // entry.
            SoulProtocol.GoddessSingleMsg single = rsp.results[rsp.results.Count - 1];
            goddess.MlValue = single.ml_value;
            goddess.Stage = single.stage;
            goddess.Star = single.star;
            SelectGoddess(mTmpID);
        }
    }

    public void Wish(uint id, int type)
    {
        mTmpID = id;
        SoulProtocol.GoddessGiftReq req = new SoulProtocol.GoddessGiftReq();
        req.id = id;
        req.type = type;
        LSingleton<CGateServer>.Instance.RequestT<SoulProtocol.GoddessGiftReq>(req,
            SMsgDefine.MSG_GODDESS_WISH);
    }

    private void OnWish(byte[] msg)
    {
        SoulProtocol.GoddessMLRsp rsp = (SoulProtocol.GoddessMLRsp)ProtobufNet.Deserialize<SoulProtocol.GoddessMLRsp>(msg);
        
        if (rsp.ret != "ok")
        {
            LSingleton<UIErrorTips>.Instance.CreateMessageWindow(LSingleton<MCsv>.Instance.Str("gd_" + rsp.ret), true, 1.5f);
        }

        if (rsp.results.Count > 0)
        {
            EGoddess goddess = LSingleton<MGoddess>.Instance.GetGoddess(mTmpID);
            SoulProtocol.GoddessSingleMsg single = rsp.results[rsp.results.Count - 1];
            goddess.MlValue = single.ml_value;
            goddess.Stage = single.stage;
            goddess.Star = single.star;
            // Same as OnML, except that WishValue is also copied.
            goddess.WishValue = single.wish_value;
            SelectGoddess(mTmpID);
        }
    }
    #endregion

}
