/// <summary>
/// Wires server activity messages to the client model and UI. Register maps each reply id to a
/// handler; until it runs, no reply here is handled. Most features pair a request method, which
/// fills a SoulProtocol request and sends it through CGateServer.RequestT with a request id, with a
/// handler that deserializes the reply bytes through ProtobufNet and passes the result to
/// MActivity, UIActivity or another UI singleton. The panelType field carries state from
/// ReqActivity to OnInit, which rebuilds the activity panel. OnActivityTimeState can start
/// ReqActivity or GetNationalInfo itself, so one reply can set off another request.
/// </summary>
public class CActivity : LSingleton<CActivity>
{
    //注册初始化活动界面消息
    public void Register()
    {
        // Each handler is bound to one fixed reply id. Changing an id here without the server
        // changing too leaves that handler silent.
        LSingleton<MessageDispatcher>.Instance.Register(50610, OnInit);
        LSingleton<MessageDispatcher>.Instance.Register(50611, OnGetReward);
        LSingleton<MessageDispatcher>.Instance.Register(50612, OnGetFlashSale);
        LSingleton<MessageDispatcher>.Instance.Register(50613, OnGetFlashSaleTime);
        LSingleton<MessageDispatcher>.Instance.Register(50614, OnMoonCakeInfo);
        LSingleton<MessageDispatcher>.Instance.Register(50615, OnNationalInfo);
        LSingleton<MessageDispatcher>.Instance.Register(50616, OnActivityTimeState);
        LSingleton<MessageDispatcher>.Instance.Register(50617, OnGetGroupActInfo);
        LSingleton<MessageDispatcher>.Instance.Register(50618, OnGetGroupBox);
        LSingleton<MessageDispatcher>.Instance.Register(50623, OnActTmpOne);
        LSingleton<MessageDispatcher>.Instance.Register(50624, DailyDiscountInfoMsg);
        LSingleton<MessageDispatcher>.Instance.Register(50625, DailyDiscountBoxMsg);
        LSingleton<MessageDispatcher>.Instance.Register(50626, StoneSaleInfoMsg);
        LSingleton<MessageDispatcher>.Instance.Register(50627, StoneSaleBoxMsg);
        // Redeem-code results come back as a generic ErrorMsg and are read by
        // OnExchangeUniqueKeyServerReturn, not by OnGetReward.
        LSingleton<MessageDispatcher>.Instance.Register(50630, OnExchangeUniqueKeyServerReturn);
    }

    //请求活动信息
    EActivityPanelType panelType = EActivityPanelType.Activity;
    /// <summary>
    /// The panelType field above holds the requested panel type until OnInit reads it, because the
    /// init reply does not carry the type. If two requests overlap, the later one overwrites it and
    /// both replies open that panel.
    /// </summary>
    public void ReqActivity(EActivityPanelType type)
    {
        // OnInit removes this loading indicator after the activity UI has been built.
        LSingleton<UIMomentLoad>.Instance.Create(5f);
        panelType = type;
        SoulProtocol.ActReq req = new SoulProtocol.ActReq();
        LSingleton<CGateServer>.Instance.RequestT(req, 10610);

        //刷新任务（签到的状态相对于任务面板会发生改变）
        LSingleton<CTask>.Instance.ReqSectionInfo();
    }

    //初始化活动
    public void OnInit(byte[] msg)
    {
        SoulProtocol.OnActInitMsg msgInfo = ProtobufNet.Deserialize<SoulProtocol.OnActInitMsg>(msg);
        // The model is filled before the UI calls so that CreateUI builds from the new data. The
        // panel type is also set before CreateUI.
        LSingleton<MActivity>.Instance.InitActivityInfo(msgInfo);
        CYDATO.UISingleton<UIActivity>.Instance.SetPanelType(panelType);
        CYDATO.UISingleton<UIActivity>.Instance.CreateUI();
        LSingleton<UIMomentLoad>.Instance.DestoryUI();
    }

    //请求领取活动奖励
    public void ReqGetReward(int id, int index, string gift_key = null)
    {
        SoulProtocol.GetActRewardReq req = new SoulProtocol.GetActRewardReq();
        req.id = id;
        req.index = index;
        // A null or empty code leaves giftK unset, so ordinary reward claims send only id and
        // index.
        if (gift_key != null && gift_key != "")
        {
            req.giftK = gift_key;
        }
        LSingleton<CGateServer>.Instance.RequestT(req, 10611);
    }

    //领取活动奖励返回
    public void OnGetReward(byte[] msg)
    {
        SoulProtocol.OnActGetRewardMsg msgInfo = ProtobufNet.Deserialize<SoulProtocol.OnActGetRewardMsg>(msg);
        EActivityRewardState msgState = (EActivityRewardState)(msgInfo.state);
        switch (msgState)
        {
            case EActivityRewardState.ERROR: //活动配置错误：关闭界面
                CYDATO.UISingleton<UIActivity>.Instance.DestoryUI();
                break;
            case EActivityRewardState.FAIL_CONT_REWARD://后置条件未达成，未领状态
                LSingleton<MActivity>.Instance.RefreshOneActivityState(msgInfo.id, msgInfo.index, EActivityShowState.NotCont);
                break;
            // The tip shows the input error, and the item goes back to CanAccept so the player can
            // enter a code again.
            case EActivityRewardState.FAIL_INPUT_ERROR://兑换码不正确，未领状态
                //重置为该物品最初的状态：因为返回的状态对客户端没有参考性，客户端只用判断成功之类的，出现失败回复为以前状态
                LSingleton<MActivity>.Instance.RefreshOneActivityState(msgInfo.id, msgInfo.index, EActivityShowState.CanAccept);
                break;
            case EActivityRewardState.SUCCESS://成功领取或者已经领取：已领状态
            // An already-claimed reply is treated the same as a fresh success, so the item ends up
            // in HasAccept either way.
            case EActivityRewardState.FAIL_HAS_REWARD:
                LSingleton<MActivity>.Instance.RefreshOneActivityState(msgInfo.id, msgInfo.index, EActivityShowState.HasAccept);
                break;
        }
        CYDATO.UISingleton<UIActivity>.Instance.ShowRewardTips(msgInfo.id, msgInfo.index, msgState);
    }


    // 兑换码
    public void ReqExchangeUniqueKey(string cdKey, bool inquireOnly)
    {
        // Reuses the reward request with id and index set to zero. Only giftK carries the entered
        // code.
        SoulProtocol.GetActRewardReq req = new SoulProtocol.GetActRewardReq();

        req.id     = 0;
        req.index  = 0;
        req.giftK  = cdKey;
        // inquireOnly chooses request id 10646, which only asks about the code. Otherwise 10645 is
        // sent.
        if (inquireOnly)
            LSingleton<CGateServer>.Instance.RequestT(req, 10646);
        else
            LSingleton<CGateServer>.Instance.RequestT(req, 10645);
    }

    public void OnExchangeUniqueKeyServerReturn(byte[] bytes)
    {
        SoulProtocol.ErrorMsg msg = ProtobufNet.Deserialize<SoulProtocol.ErrorMsg>(bytes);

        string msgStr = string.Empty;
        if (!string.IsNullOrEmpty(msg.errorStr))
            msgStr = msg.errorStr;

        string resultText = null;
        // result stays true for every code except 100, the success case, which sets it to false
        // before it is passed to the message window.
        bool result = true;
        switch (msg.errorNo)
        {
            case 1:
                resultText = LSingleton<MCsv>.Instance.Str("unique_key_error_valid");; // Valid KeyCode, can retrive reward
                break;
            case 2:
                resultText = LSingleton<MCsv>.Instance.Str("unique_key_error_used");  // 兑换码已使用
                break;
            case 4:
                resultText = LSingleton<MCsv>.Instance.Str("unique_key_error_invalid");  // 兑换码无效
                break;
            case 8:
                resultText = LSingleton<MCsv>.Instance.Str("unique_key_error_expired");  // 兑换码已过期
                break;
            case 100:
                resultText = LSingleton<MCsv>.Instance.Str("unique_key_succeeded");  // 领取成功
                result = false;
                break;
            case 200:
                resultText = LSingleton<MCsv>.Instance.Str("unique_key_excluded");  // 不满足活动条件
                break;
            // Any errorNo not listed above, for example 3, falls back to the unknown-error text.
            default:
                resultText = LSingleton<MCsv>.Instance.Str("unique_key_error_unknown"); // 这种情况应当不会出现
                break;
        }
        // The localized text is used as a format string. If it contains {0}, the server's errorStr
        // is put in its place.
        LSingleton<UIErrorTips>.Instance.CreateMessageWindow(string.Format(resultText, msgStr), result,1.5f);
    }
    //赛点兑换请求获取结束时间 
    public void GetFlashSaleTime()
    {
        SoulProtocol.FlashSaleTimeReq req = new SoulProtocol.FlashSaleTimeReq();
        req.code = 1;
        LSingleton<CGateServer>.Instance.RequestT(req, 10615);
    }
    ///<summary>
    ///赛点兑换返回获取结束时间
    ///</summary>
    public void OnGetFlashSaleTime(byte[] msg)
    {
        SoulProtocol.FlashSaleTimeMsg info = ProtobufNet.Deserialize<SoulProtocol.FlashSaleTimeMsg>(msg);
        // Only the stored times change here. Nothing on screen is refreshed by this reply.
        MActivity.Instance.flashSaleStartTime = info.start_time;
        MActivity.Instance.flashSaleLastTime = info.last_time;
    }
    //检查道具是否可以兑换()
    public void GetFlashSale(uint id, uint type)
    {
        // id is unsigned, so this check rejects id 0 or type 0 without contacting the server.
        if (id <= 0 || type == 0)
            return;
        SoulProtocol.FlashSaleReq req = new SoulProtocol.FlashSaleReq();
        req.id = id;
        req.type = type;
        LSingleton<CGateServer>.Instance.RequestT(req, 10614);
    }
    ///<summary>
    ///回调赛点兑换
    ///</summary>
    public void OnGetFlashSale(byte[] msg)
    {
        SoulProtocol.FlashSaleMsg info = ProtobufNet.Deserialize<SoulProtocol.FlashSaleMsg>(msg);
        // Results 1, 2 and 3 each show a localized tip. Any other result shows nothing.
        if (info.result == 1)
            LSingleton<CMessageCenter>.Instance.ShowErrorBox(LSingleton<MCsv>.Instance.Str("QualifyingExchageSuccess"), false);
        else if (info.result == 2)
            LSingleton<CMessageCenter>.Instance.ShowErrorBox(LSingleton<MCsv>.Instance.Str("flashsale_tip5"), false);
        else if (info.result == 3)
            LSingleton<CMessageCenter>.Instance.ShowErrorBox(LSingleton<MCsv>.Instance.Str("flashsale_tip6"), false);
    }
    // 请求中秋月饼信息
    public void MookCakeInfo()
    {
        SoulProtocol.MoonCakeInfoReq req = new SoulProtocol.MoonCakeInfoReq();
        LSingleton<CGateServer>.Instance.RequestT(req, 10617);
    }
    // 返回中秋月饼信息
    public void OnMoonCakeInfo(byte[] bytes)
    {
        SoulProtocol.MoonCakeInfoMsg msg = ProtobufNet.Deserialize<SoulProtocol.MoonCakeInfoMsg>(bytes);
        // A nonzero flag is shown as the number of mooncakes received. The open panel is refreshed
        // in place instead of being reopened. With flag 0 the panel is shown with the reply data.
        if (msg.flag != 0)
        {
            (CYDATO.UISingleton<UIMoonCake>.Instance).DoRefresh(msg);

            LSingleton<UIErrorTips>.Instance.CreateMessageWindow(string.Format("恭喜您领取了{0}个中秋月饼，祝您中秋节快乐！", msg.flag), false, 1.5f);
            return;
        }

        (CYDATO.UISingleton<UIMoonCake>.Instance).Show(msg);
    }

    // 圆月克苏鲁兑换
    public void MoonCakeExchange()
    {
        SoulProtocol.MoonCakeExchangeReq req = new SoulProtocol.MoonCakeExchangeReq();
        LSingleton<CGateServer>.Instance.RequestT(req, 10618);
    }

    // 客户端请求国庆刷新
    public void GetNationalInfo(uint type)
    {
        SoulProtocol.NationalInfoReq req = new SoulProtocol.NationalInfoReq();
        // req_type is passed on unchanged. OnActivityTimeState calls this with 1 when index 2 is
        // reported as open.
        req.req_type = type;
        LSingleton<CGateServer>.Instance.RequestT(req, 10619);
    }

    // 服务器返回国庆刷新
    public void OnNationalInfo(byte[] bytes)
    {
        SoulProtocol.NationalInfoMsg msg = ProtobufNet.Deserialize<SoulProtocol.NationalInfoMsg>(bytes);
        CYDATO.UISingleton<UINational>.Instance.Show(msg);
    }

    // 请求累充是否到期了
    public void ActivityTimeState(uint index)
    {
        SoulProtocol.ActivityStateReq req = new SoulProtocol.ActivityStateReq();
        req.index = index;
        LSingleton<CGateServer>.Instance.RequestT(req, 10620);
    }

    // 回复累充是否到期了
    public void OnActivityTimeState(byte[] bytes)
    {
        SoulProtocol.ActivityStateMsg stateMsg = ProtobufNet.Deserialize<SoulProtocol.ActivityStateMsg>(bytes);
        // index says which time-limited activity was checked: 1 opens the recharge panel, and 2
        // requests the national-holiday info. Any other index is ignored.
        if (stateMsg.index == 1)
        {
            if (stateMsg.state == 1)
            {
                // ChooseId is set before ReqActivity, so the value is already in place when OnInit
                // later builds the RechargeBack panel.
                CYDATO.UISingleton<UIActivity>.Instance.ChooseId = 21;
                ReqActivity(EActivityPanelType.RechargeBack);
            }
            else
                LSingleton<UIErrorTips>.Instance.CreateMessageWindow(LSingleton<MCsv>.Instance.Str("SuitText35"), true, 1.5f);

        }
        else if (stateMsg.index == 2)
        {
            if (stateMsg.state == 1)
            {
                // This starts a second round trip, and its reply reaches OnNationalInfo, which
                // shows UINational.
                GetNationalInfo(1);
            }
            else {
                LSingleton<UIErrorTips>.Instance.CreateMessageWindow(LSingleton<MCsv>.Instance.Str("SuitText36"), true, 1.5f);
            }        
        }
    }
    //请求团购活动
    public void GetGroupActInfo()
    {
        SoulProtocol.GroupActInfoReq req = new SoulProtocol.GroupActInfoReq();
        LSingleton<CGateServer>.Instance.RequestT(req, 10622);
    }

    //请求团购活动返回
    public void OnGetGroupActInfo(byte[] bytes)
    {
        SoulProtocol.GroupActInfoMsg msg = ProtobufNet.Deserialize<SoulProtocol.GroupActInfoMsg>(bytes);
        (CYDATO.UISingleton<UIActivity>.Instance).RefreshTypeGroupBuy(msg);
    }

    //请求团购
    public void GetGroupBox(uint type)
    {
        SoulProtocol.GetGroupBoxReq req = new SoulProtocol.GetGroupBoxReq();
        req.type = type;
        LSingleton<CGateServer>.Instance.RequestT(req, 10623);
    }


    //请求团购返回
    public void OnGetGroupBox(byte[] bytes)
    {

    }

    //请求每日特惠活动
    public void DailyDiscountInfoReq()
    {
        SoulProtocol.DailyDiscountInfoReq req = new SoulProtocol.DailyDiscountInfoReq();
        LSingleton<CGateServer>.Instance.RequestT(req, 10625);
    }

    //请求每日特惠真正返回
    public void DailyDiscountInfoMsg(byte[] bytes)
    {
        SoulProtocol.DailyDiscountInfoMsg msg = ProtobufNet.Deserialize<SoulProtocol.DailyDiscountInfoMsg>(bytes);
        (CYDATO.UISingleton<UIActivity>.Instance).RefreshTypeDailyDiscount(msg);
    }

    //请求每日特惠购买
    public void DailyDiscountBoxReq(uint index, uint num)
    {
        SoulProtocol.DailyDiscountBoxReq req = new SoulProtocol.DailyDiscountBoxReq();
        // Index and quantity are sent as given. No range check is made on the client.
        req.item_index = index;
        req.item_num = num;
        LSingleton<CGateServer>.Instance.RequestT(req, 10626);
    }

    //请求每日特惠购买返回
    public void DailyDiscountBoxMsg(byte[] bytes)
    {
        SoulProtocol.DailyDiscountBoxMsg msg = ProtobufNet.Deserialize<SoulProtocol.DailyDiscountBoxMsg>(bytes);

    }


    //请求石头贩卖活动
    public void StoneSaleInfoReq()
    {
        SoulProtocol.StoneSaleInfoReq req = new SoulProtocol.StoneSaleInfoReq();
        LSingleton<CGateServer>.Instance.RequestT(req, 10627);
    }

    //请求石头贩卖活动真正返回
    public void StoneSaleInfoMsg(byte[] bytes)
    {
        SoulProtocol.StoneSaleInfoMsg msg = ProtobufNet.Deserialize<SoulProtocol.StoneSaleInfoMsg>(bytes);
        (CYDATO.UISingleton<UIActivity>.Instance).RefreshTypeStoneSale(msg);
    }

    //请求石头购买
    public void StoneSaleBoxReq(uint index, uint num)
    {
        SoulProtocol.StoneSaleBoxReq req = new SoulProtocol.StoneSaleBoxReq();
        req.item_index = index;
        req.item_num = num;
        LSingleton<CGateServer>.Instance.RequestT(req, 10628);
    }

    //请求石头购买返回
    public void StoneSaleBoxMsg(byte[] bytes)
    {
        SoulProtocol.StoneSaleBoxMsg msg = ProtobufNet.Deserialize<SoulProtocol.StoneSaleBoxMsg>(bytes);

    }

    // 活动临时1请求
    public void ActTmpOneInfo(uint type)
    {
        SoulProtocol.ActTmpOneReq req = new SoulProtocol.ActTmpOneReq();
        req.req_type = type;
        // This request uses id 10624. The reply, registered under 50623, is handled by
        // OnActTmpOne.
        LSingleton<CGateServer>.Instance.RequestT(req, 10624);
    }

    // 活动临时1回复
    public void OnActTmpOne(byte[] bytes)
    {
        SoulProtocol.ActTmpOneMsg msg = ProtobufNet.Deserialize<SoulProtocol.ActTmpOneMsg>(bytes);
        (CYDATO.UISingleton<UIActTmpOne>.Instance).Show(msg);
    }
}
