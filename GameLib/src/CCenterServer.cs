/*
 * Drives the client side of logging in against the central HTTP server. It restores the cached
 * account, asks for a recommended server and server lists, sends account, registration and
 * channel-specific login requests, and relays payment, device and ad reports. Each request goes
 * out through one shared LNHttpMsgCom connection, and its reply comes back to a matching On…
 * handler registered in HttpMsgRegister. Replies that need a window funnel through CreateUI, which
 * holds the window back until the scene has loaded. Success paths then hand over to the gate
 * connection through CGateServer, with a delayed check that brings the login window back if gate
 * authentication has not finished.
 */
using System;
using System.Collections.Generic;
using LitJson;
using UnityEngine;

public class CCenterServer : LSingleton<CCenterServer> {

    /// <summary>
    /// Set only by a LoadSceneEnd notice and cleared only by Init; CreateUI opens no window while
    /// it is false.
    /// </summary>
    bool isSceneLoadEnd = false;
    /// <summary>
    /// The last non-scene notice still waiting to be shown. CreateUI never resets it after handling
    /// it, so only Init puts it back to None.
    /// </summary>
    NotifyType uiType = NotifyType.None;
    /// <summary>
    /// Error text for the LoginError window. Every CreateUI call overwrites it, including calls
    /// made without a message.
    /// </summary>
    string message = null;

    public bool IsSceneLoadEnd {
        get {
            return isSceneLoadEnd;
        }
    }

    /// <summary>
    /// Two independent events have to meet before a window opens: the scene load finishing and a
    /// reply notice arriving. They may come in either order. For example, if LoginError arrives
    /// first, it is only stored; the later LoadSceneEnd call finds uiType already set and shows the
    /// error path then. If LoadSceneEnd comes first, the reply notice acts at once.
    /// </summary>
    public void CreateUI(NotifyType notifyType, string pMessage = null) {
        message = pMessage;

        // LoadSceneEnd only sets the flag; every other value replaces the pending notice, so a
        // newer reply wins over an older one not yet shown.
        switch (notifyType) {
            case NotifyType.LoadSceneEnd:
                isSceneLoadEnd = true;
                break;

            default:
                uiType = notifyType;
                break;
        }
        LUtil.Log("isSceneLoadEnd:" + isSceneLoadEnd + "  ======uiType:" + uiType);

        // Both conditions must hold. A notice that arrives before the scene is loaded waits here
        // instead of being lost.
        if (isSceneLoadEnd && uiType != NotifyType.None) {
            // Each reply kind picks the next screen. CenterReturn opens registration only when no
            // account is cached and no SDK is in use, otherwise the login window. GateReturn moves
            // on to role selection.
            switch (uiType) {
                    // 登陆返回
                case NotifyType.CenterReturn:
                    // 如果没有用户信息，无法登陆，让玩家注册
                    if (string.IsNullOrEmpty(LSingleton<MCacheInfo>.Instance.account) && !SConfig.IsUsingSdk)
                        CYDATO.UISingleton<UIRegister>.Instance.CreateUI();
                    else
                        CYDATO.UISingleton<UILogin>.Instance.CreateUI();
                    break;

                    // 服务器返回
                case NotifyType.GateReturn:
                    // 选择角色
                    LSingleton<CRole>.Instance.CreateUI();
                    break;

                // The error text is shown first. The login or register window is then reopened
                // unless the player is already past login, on the server select or world scene,
                // where a later retry is expected instead.
                case NotifyType.LoginError:
                    {
                        if (!string.IsNullOrEmpty(message))
                            LSingleton<UIErrorTips>.Instance.CreateMessageWindow(message);

                        // 如果在选择角色，则不用弹出登录，等待后续重试
                        if (LSingleton<MScene>.Instance.SceneType == ESceneType.SelectServer ||
                            LSingleton<MScene>.Instance.SceneType == ESceneType.World)
                            break;

                        // IsLogin is true after Login and false after Regist, so the player is
                        // sent back to whichever form produced the failing request.
                        if (LSingleton<MCacheInfo>.Instance.IsLogin) {
                            // 弹出登录
                            if (!CYDATO.UISingleton<UILogin>.Instance.IsActive)
                                CYDATO.UISingleton<UILogin>.Instance.CreateUI();
                        } else {
                            // 弹出注册
                            CYDATO.UISingleton<UIRegister>.Instance.CreateUI();
                        }

                        break;
                    }

                // HTTP failures do not reopen a form; they go to the relogin flow with a
                // delayed-error reason.
                case NotifyType.HttpError:
                    {
                    CYDATO.ErrorSingleton<UIRelogin>.Instance.Relogin(true, UIRelogin.Why.DelayError, "");
                        break;
                    }
                default:
                    break;
            }
        }
    }

    /// <summary>
    /// Must run each time the login scene is entered. It resets the CreateUI gate, then restores
    /// the most recent cached user from PlayerPrefs. After that it either raises CenterReturn at
    /// once, for SDKs that supply their own server list, or asks the central server for a
    /// recommended server for that user.
    /// </summary>
    public void Init() {
        // Entering the login scene again: wait for its load to end and for the new login reply.
        isSceneLoadEnd = false;
        uiType = NotifyType.None;
        // Stays empty when nothing is cached, so the recommended-server request is then sent with
        // an empty user id.
        string defAccount = "";
        {
            // 如果上次登陆过，则获取缓存的用户信息
            string strUserList = PlayerPrefs.GetString(USERINFOSTR);
            // The list is written by OnLogin under the same USERINFOSTR key, so this finds data
            // only after at least one earlier successful login.
            if (strUserList != "") {
                LSingleton<MCacheInfo>.Instance.InitUserList(strUserList);

                // 获取最后登陆的角色
                if (LSingleton<MCacheInfo>.Instance.UserListCount != 0) {
                    // The entry at UserListCount - 1, the last one in the list, is taken as the
                    // default user. With three cached users that is index 2.
                    EAccountInfo defUser = LSingleton<MCacheInfo>.Instance.GetUser(LSingleton<MCacheInfo>.Instance.UserListCount - 1);

                    // SDK builds identify a user by uid alone. Account builds also restore the
                    // password and prefill the login inputs through MCenterServer.UpdateUserInput.
                    if (SConfig.IsUsingSdk) {
                        LSingleton<MCacheInfo>.Instance.SetCurUser(defUser.uid);
                        defAccount = defUser.uid;
                    } else {
                        LSingleton<MCacheInfo>.Instance.SetCurUser(defUser.account, defUser.password);
                        LSingleton<MCenterServer>.Instance.UpdateUserInput(defUser.account, defUser.password);
                        defAccount = defUser.account;
                    }
                }
            }
        }
        // For server-list SDKs, no recommended-server request is made and the login UI is queued
        // straight away.
        if (LSingleton<SdkFunc>.Instance.IsServerListSDK()) {
            CreateUI(NotifyType.CenterReturn);
        } else {
            ToGetRecommendServer(defAccount);
        }
    }

    public void ReInit() {
    }

    /// <summary>
    /// Only reconnects to the gate; the central-server login state is left as it is.
    /// </summary>
    public void ReLogin() {
        // 连接网关
        LSingleton<CGateServer>.Instance.Connect("", 0);
    }

    #region ios////////Adside rule
    /// <summary>
    /// Asks whether a banner should be shown. The reply arrives in OnGetIsShowAd; the return value
    /// is always true, whatever happens to the request.
    /// </summary>
    public bool ReqIsShowAd() {
        Dictionary<string, string> param = new Dictionary<string, string>();
        param["platform"] = SConfig.sdkChannelId.ToString();
        param["act"] = "GetIsShowAd";
        GetHttpConn().Post(SConfig.UrlCenterServer, param);
        return true;
    }
    /// <summary>
    /// A non-zero retCode only logs. On success the isShowAd flag decides whether a banner request
    /// is made.
    /// </summary>
    public void OnGetIsShowAd(JsonData param) {
        int retCode = (int)param["retCode"];
        if (retCode != 0) {
            Debug.Log("OnGetIsShowAd--something is wrong!");
        } else {
            if ((bool)param["isShowAd"])
                GoogleMobileAdsAPIScript.Instance.RequestBanner("YOUR_AD_UNIT_ID");
            else
                Debug.Log("Do not need show Ad");
        }
    }
    /// <summary>
    /// Posts a rating-config query whose reply is stored by OnGetIsRate. Always returns true.
    /// </summary>
    public bool ReqIsRate() {
        Dictionary<string, string> param = new Dictionary<string, string>();
        param["platform"] = SConfig.sdkChannelId.ToString();
        param["act"] = "GetIsRate";
        GetHttpConn().Post(SConfig.UrlCenterServer, param);
        return true;
    }
    /// <summary>
    /// SConfig.isRate changes only on retCode 0; a failure keeps the previous value.
    /// </summary>
    public void OnGetIsRate(JsonData param) {
        int retCode = (int)param["retCode"];
        if (retCode != 0) {
            Debug.Log("OnGetIsRate--something is wrong!");
        } else {
            SConfig.isRate = (bool)param["isRate"];
        }
    }
    #endregion
    #region rebate
    /// <summary>
    /// Reports a finished order together with client details from WebviewInfo and the player's uid.
    /// A current server must already be chosen, because game_region is read from its merge_id.
    /// </summary>
    public void PushOrderInfo(string order_id, string money, string gold, string bones) {
        LUtil.Log("PushOrderInfo!");
        Dictionary<string, string> param = new Dictionary<string, string>();
        param["platform"] = SConfig.sdkChannelId.ToString();
        param["act"] = "PushOrderInfo";
        param["CLI_VER"] = WebviewInfo.cli_ver;
        param["CLI_OS"] = WebviewInfo.cli_os;
        param["CLI_OSVER"] = WebviewInfo.cli_osver;
        param["DID"] = WebviewInfo.did;
        param["MODEL"] = WebviewInfo.model;
        param["open_id"] = MOtherCache.Instance.uid;
        param["order_id"] = order_id;
        param["money"] = money;
        param["gold"] = gold;
        param["bones"] = bones;
        param["game_region"] = LSingleton<MCenterServer>.Instance.GetCurServerInfo().merge_id.ToString();
        GetHttpConn().Post(SConfig.UrlCenterServer, param);
    }
    /// <summary>
    /// Sends device and router identifiers for the current uid. OnLogin calls it only while the
    /// IsPushDeviceInfo preference is absent, and OnPushDeviceInfo sets that preference on success.
    /// So the report repeats on later logins until one succeeds.
    /// </summary>
    public void PushDeviceInfo() {
        LUtil.Log("PushDeviceInfo!");
        Dictionary<string, string> param = new Dictionary<string, string>();
        param["platform"] = SConfig.sdkChannelId.ToString();
        param["act"] = "PushDeviceInfo";
        param["open_id"] = MOtherCache.Instance.uid;

        string m_rmac = IosInfo.GetRouteInfo(RouteInfoType.BSSID, true);
        param["rmac"] = m_rmac;
        param["rip"] = "";
        string m_idfa = IosInfo.GetUid(UidType.IDFA, true);
        param["idfa"] = m_idfa;
        param["mac"] = "";
        param["udid"] = IosInfo.GetUid(UidType.UDID, true);

        param["route"] = "";
        param["device"] = SystemInfo.deviceName;
        GetHttpConn().Post(SConfig.UrlCenterServer, param);
    }

    /// <summary>
    /// Only retCode 0 writes the IsPushDeviceInfo marker; failures leave it unset so the next login
    /// tries again.
    /// </summary>
    public void OnPushDeviceInfo(JsonData param) {
        int retCode = (int)param["retCode"];
        if (retCode != 0) {
            Debug.Log("PushDeviceInfo Fail!");
        } else
            PlayerPrefs.SetInt("IsPushDeviceInfo", 1);
    }
    #endregion

    #region adside
    /// <summary>
    /// Sends at most one device identifier, the first non-empty one in this order: IDFA, MAC, UDID,
    /// OpenUDID, then system version. For example, an empty IDFA with a MAC of "x" sends only
    /// mac_addr. If all five are empty, only platform and act go out.
    /// </summary>
    public void PushDeviceInfo_Ad() {
        LUtil.Log("PushDeviceInfo_Ad!");
        Dictionary<string, string> param = new Dictionary<string, string>();
        param["platform"] = SConfig.sdkChannelId.ToString();
        param["act"] = "PushDeviceInfo_Ad";
        string m_idfa = IosInfo.GetUid(UidType.IDFA, false);
        string m_mac = IosInfo.GetUid(UidType.MacAddress, false);
        string m_udid = IosInfo.GetUid(UidType.UDID, false);
        string m_openudid = IosInfo.GetUid(UidType.OPENUDID, false);
        string m_systemver = IosInfo.GetDevicesInfo(DeviceInfoType.systemversion, false);
        if (!string.IsNullOrEmpty(m_idfa))
            param["device_id"] = m_idfa;
        else if (!string.IsNullOrEmpty(m_mac)) {
            param["mac_addr"] = m_mac;
        } else if (!string.IsNullOrEmpty(m_udid)) {
            param["udid"] = m_udid;
        } else if (!string.IsNullOrEmpty(m_openudid)) {
            param["open_udid"] = m_openudid;
        } else if (!string.IsNullOrEmpty(m_systemver)) {
            param["client_system_ver"] = m_systemver;
        }

        GetHttpConn().Post(SConfig.UrlCenterServer, param);
    }

    /// <summary>
    /// Any non-zero retCode clears isAdUser, so each reply fully replaces the earlier value.
    /// </summary>
    public void OnPushDeviceInfo_Ad(JsonData param) {
        int retCode = (int)param["retCode"];
        if (retCode == 0) {
            MOtherCache.Instance.isAdUser = true;
        } else 
            MOtherCache.Instance.isAdUser = false;
    }

    /// <summary>
    /// Reports completion of the ad task using the IDFA and system version. The reply handler
    /// OnAdTaskDone takes no action.
    /// </summary>
    public void PushAdTaskDone() {
        LUtil.Log("PushAdTaskDone!");
        Dictionary<string, string> param = new Dictionary<string, string>();
        param["platform"] = SConfig.sdkChannelId.ToString();
        param["act"] = "AdTaskDone";
        param["cli_os_ver"] = IosInfo.GetDevicesInfo(DeviceInfoType.systemversion, false);
        param["idfa"] = IosInfo.GetUid(UidType.IDFA, false);
        param["mac"] = "";
        param["aid"] = "";
        param["tid"] = "";
        GetHttpConn().Post(SConfig.UrlCenterServer, param);
    }

    public void OnAdTaskDone(JsonData param) {
    }
    #endregion

    private LNHttpMsgCom http = null;
    /// <summary>
    /// Created lazily on first use and then reused, so every request in this class shares one
    /// connection and one callback setup. Replies are produced through Main.MsgProducerEx, and
    /// closing is handled by CGateServer.CloseCallBack.
    /// </summary>
    LNHttpMsgCom GetHttpConn() {
        if (http == null) {
            http = new LNHttpMsgCom();
            http.SetCallback(CGateServer.CloseCallBack, new LNHttpMsgCom.PackHandler(Main.MsgProducerEx), true);
        }
        return http;
    }

    /// <summary>
    /// Must be called before any reply is expected. Handlers are registered under "CCenterServer."
    /// plus the method name; OnUpdateUserLastServer, OnUpdateUserRoleServer and OnSelectServer are
    /// not in this list.
    /// </summary>
    public void HttpMsgRegister() {
        LSingleton<CHttpMsgDispatcher>.Instance.HttpHanderRegist("CCenterServer.OnActiveCode", OnActiveCode);
        LSingleton<CHttpMsgDispatcher>.Instance.HttpHanderRegist("CCenterServer.OnGetRecommendServer", OnGetRecommendServer);
        LSingleton<CHttpMsgDispatcher>.Instance.HttpHanderRegist("CCenterServer.OnGetServerList", OnGetServerList);
        LSingleton<CHttpMsgDispatcher>.Instance.HttpHanderRegist("CCenterServer.OnGetServerStatus", OnGetServerStatus);
        LSingleton<CHttpMsgDispatcher>.Instance.HttpHanderRegist("CCenterServer.OnLogin", OnLogin);
        LSingleton<CHttpMsgDispatcher>.Instance.HttpHanderRegist("CCenterServer.OnCreateRole", OnCreateRole);
        LSingleton<CHttpMsgDispatcher>.Instance.HttpHanderRegist("CCenterServer.OnIAPAuth", OnIAPAuth);
        LSingleton<CHttpMsgDispatcher>.Instance.HttpHanderRegist("CCenterServer.OnGetOrderIdJinLi", OnGetOrderIdJinLi);
        LSingleton<CHttpMsgDispatcher>.Instance.HttpHanderRegist("CCenterServer.OnGetTokenUrlTencent", OnGetTokenUrlTencent);
        LSingleton<CHttpMsgDispatcher>.Instance.HttpHanderRegist("CCenterServer.OnGetOrderInfo", OnGetOrderInfo);
        LSingleton<CHttpMsgDispatcher>.Instance.HttpHanderRegist("CCenterServer.OnGetIsShowAd", OnGetIsShowAd);
        LSingleton<CHttpMsgDispatcher>.Instance.HttpHanderRegist("CCenterServer.OnPushDeviceInfo", OnPushDeviceInfo);
        LSingleton<CHttpMsgDispatcher>.Instance.HttpHanderRegist("CCenterServer.OnPushDeviceInfo_Ad", OnPushDeviceInfo_Ad);
        LSingleton<CHttpMsgDispatcher>.Instance.HttpHanderRegist("CCenterServer.OnAdTaskDone", OnAdTaskDone);
        LSingleton<CHttpMsgDispatcher>.Instance.HttpHanderRegist("CCenterServer.OnGetIsRate", OnGetIsRate);
        LSingleton<CHttpMsgDispatcher>.Instance.HttpHanderRegist("CCenterServer.OnIsRegist", OnIsRegist);
    }

    // 上传推送Token
    public bool SendPushToken(string uuid, string token) {
        // Posts the device id and push token to the central server and always returns true.
        Dictionary<string, string> param = new Dictionary<string, string>();
        param["act"] = "";
        param["deviceId"] = uuid;
        param["token"] = token;
        GetHttpConn().Post(SConfig.UrlCenterServer, param);
        return true;
    }

    /// <summary>
    /// 苹果内购校验
    /// </summary>
    public bool SendIAPAuthInfo(string orderId, string authInfo, string price) {
        // The account comes from MCacheInfo, so it is the one stored by the last Login or Regist
        // call.
        Dictionary<string, string> param = new Dictionary<string, string>();
        param["account"] = LSingleton<MCacheInfo>.Instance.account;
        param["order_id"] = orderId;
        param["receipt_data"] = authInfo;
        param["money"] = price;

        // This request uses its own fixed address instead of SConfig.UrlCenterServer, unlike every
        // other post in this class.
        string loginUrl = "http://203.0.113.10/pay_ios.php";

        GetHttpConn().Post(loginUrl, param);
        return true;
    }

    public void OnIAPAuth(JsonData param) {
    }

    /// <summary>
    /// 发送充值链接，增加元宝
    /// </summary>
    public bool SendPayInfo() {
        // Every field except the fixed currency is read from MOtherCache. The server id and level
        // require a current server and a loaded actor.
        Dictionary<string, string> param = new Dictionary<string, string>();
        param["platform"] = SConfig.sdkChannelId.ToString();
        param["act"] = "payment";
        param["deviceid"] = MOtherCache.deviceId;
        param["who"] = MOtherCache.openId;
        param["transactionid"] = MOtherCache.orderId;
        param["paymenttype"] = MOtherCache.payType;
        param["currencytype"] = "CNY";
        param["currencyamount"] = MOtherCache.price;
        param["virtualcoinamount"] = MOtherCache.diomand;
        param["iapname"] = MOtherCache.goodsName;
        param["serverid"] = LSingleton<MCenterServer>.Instance.GetCurServerInfo().merge_id.ToString();
        param["iapamount"] = MOtherCache.goodsNum;
        param["level"] = LSingleton<MRole>.Instance.eActor.level.ToString();
        GetHttpConn().Post(SConfig.UrlCenterServer, param);
        return true;
    }

    /// <summary>
    /// 发送游戏角色数据，辅助热云打点
    /// </summary>
    public bool SendRoleInfo() {
        // Reports a logged-in role: the device, player, current server's merge_id and actor level.
        // Always returns true.
        Dictionary<string, string> param = new Dictionary<string, string>();
        param["platform"] = SConfig.sdkChannelId.ToString();
        param["act"] = "loggedin";
        param["deviceid"] = MOtherCache.deviceId;
        param["who"] = MOtherCache.openId;
        param["serverid"] = LSingleton<MCenterServer>.Instance.GetCurServerInfo().merge_id.ToString();
        param["level"] = LSingleton<MRole>.Instance.eActor.level.ToString();
        GetHttpConn().Post(SConfig.UrlCenterServer, param);
        return true;
    }

    /// <summary>
    /// 查询是否有角色----------------统计转换率专用
    /// </summary>
    public bool SendIsRegist() {
        // Asks whether the player already has a role on the current server; the answer is handled
        // in OnIsRegist.
        Dictionary<string, string> param = new Dictionary<string, string>();
        param["platform"] = SConfig.sdkChannelId.ToString();
        param["act"] = "isRegist";
        param["deviceid"] = MOtherCache.deviceId;
        param["who"] = MOtherCache.openId;
        param["serverid"] = LSingleton<MCenterServer>.Instance.GetCurServerInfo().merge_id.ToString();
        GetHttpConn().Post(SConfig.UrlCenterServer, param);
        return true;
    }

    /// <summary>
    /// Only a successful reply with is_regist equal to 0 triggers the registration report through
    /// AndroidSdk; any other value, or a failed reply, does nothing further.
    /// </summary>
    public void OnIsRegist(JsonData param) {
        int retCode = (int)param["retCode"];
        if (retCode != 0) {
            string message = (string)param["retMsg"];
        } else {
            int is_regist = param["is_regist"].ToInt32();
            if (is_regist == 0) {
                //重复调用，可能出错
                LSingleton<AndroidSdk>.Instance.Rigist_ReYun();
            }
        }
    }

    /// <summary>
    /// 申请金立支付订单号
    /// </summary>
    public bool GetOrderIdJinLi(string orderId, string deliver_type, string price, string subject, string total_fee) {
        // The token and player id come from the central-server user info set by OnLogin, so this
        // only works after a successful login.
        Dictionary<string, string> param = new Dictionary<string, string>();
        param["act"] = "getOutOrderNo";
        param["out_order_no"] = orderId;
        param["deal_price"] = price;
        param["total_fee"] = total_fee;
        param["subject"] = subject;
        param["deliver_type"] = deliver_type;
        param["token"] = LSingleton<MCenterServer>.Instance.GetCenterServerUserInfo().token;
        param["player_id"] = LSingleton<MCenterServer>.Instance.GetCenterServerUserInfo().uid;
        param["platform"] = SConfig.sdkChannelId.ToString();
        GetHttpConn().Post(SConfig.UrlCenterServer, param);
        return true;
    }

    /// <summary>
    /// A failure reuses the LoginError path of CreateUI to show retMsg. On success submit_time goes
    /// into the first argument of CShop.ReChargeFunc.
    /// </summary>
    public void OnGetOrderIdJinLi(JsonData param) {
        int retCode = (int)param["retCode"];
        if (retCode != 0) {
            string message = (string)param["retMsg"];
            CreateUI(NotifyType.LoginError, message);
        } else {
            string submit_time = (string)param["submit_time"];
            LSingleton<CShop>.Instance.ReChargeFunc(submit_time, "", "");

        }
    }

    /// <summary>
    /// 申请腾讯支付TokenURL
    /// </summary>
    public bool GetTokenUrlTencent(string produceId, float price, int num, string produceName, string produceDec, string productIconUrl, string billno) {
        // Price and count are sent as their ToString forms. The remaining session fields are read
        // from MTencentInfo, which must already be filled before this is called.
        Dictionary<string, string> param = new Dictionary<string, string>();
        param["act"] = "getTokenUrl";
        param["platform"] = SConfig.sdkChannelId.ToString();

        param["produce_id"] = produceId;
        param["price"] = price.ToString();
        param["num"] = num.ToString();
        param["produceName"] = produceName;
        param["produceDec"] = produceDec;
        param["productIconUrl"] = productIconUrl;
        param["metadata"] = billno;

        param["open_id"] = MTencentInfo.Instance.openId;
        param["access_token"] = MTencentInfo.Instance.accessToken;
        param["pf"] = MTencentInfo.Instance.pf;
        param["pf_key"] = MTencentInfo.Instance.pfKey;
        param["pay_token"] = MTencentInfo.Instance.payToken;
        param["pay_type"] = MTencentInfo.Instance.PlatformType.ToString();
        GetHttpConn().Post(SConfig.UrlCenterServer, param);
        return true;
    }

    /// <summary>
    /// The returned token URL is stored in MTencentInfo before ReChargeFunc is called with empty
    /// arguments, so the recharge step reads it from there.
    /// </summary>
    public void OnGetTokenUrlTencent(JsonData param) {
        int retCode = (int)param["retCode"];
        if (retCode != 0) {
            string message = (string)param["retMsg"];
            CreateUI(NotifyType.LoginError, message);
        } else {
            string token_url = (string)param["token_url"];

            MTencentInfo.Instance.tokenUrl = token_url;
            LSingleton<CShop>.Instance.ReChargeFunc("", "", "");
        }
    }

    /// <summary>
    /// vivo
    /// </summary>
    /// <param name="billNo"></param>
    /// <param name="price"></param>
    /// <param name="productName"></param>
    /// <param name="productDes"></param>
    public void GetOrderInfo(string billNo, double price, string productName, string productDes) {
        // Posts the bill and product details with the cached access token; the reply comes back to
        // OnGetOrderInfo.
        Dictionary<string, string> param = new Dictionary<string, string>();
        param["act"] = "getOrderInfo";
        param["platform"] = SConfig.sdkChannelId.ToString();
        param["bill_no"] = billNo;
        param["price"] = price.ToString();
        param["productName"] = productName;
        param["productDes"] = productDes;
        param["token"] = MOtherCache.Instance.accessToken;
        GetHttpConn().Post(SConfig.UrlCenterServer, param);
    }

    /// <summary>
    /// On success the order value and signature from the reply fill the second and third arguments
    /// of ReChargeFunc; failures show retMsg through CreateUI.
    /// </summary>
    public void OnGetOrderInfo(JsonData param) {
        int retCode = (int)param["retCode"];
        if (retCode != 0) {
            string message = (string)param["retMsg"];
            CreateUI(NotifyType.LoginError, message);
        } else {
            string vivoOrder = (string)param["vivoOrder"];
            string vivoSignature = (string)param["vivoSignature"];

            LSingleton<CShop>.Instance.ReChargeFunc("", vivoOrder, vivoSignature);

        }
    }

    /// <summary>
    /// 渠道（账号）登录
    /// </summary>
    public bool Login(string account, string password, uint serverId) {

        // In code builds an empty account or password is allowed, because codeLogin sends no
        // password. Otherwise either being empty ungreys the login button, shows a message and
        // stops before any state changes.
        if (!SConfig.IsCodeVer && (account.Length < 1 || password.Length < 1)) {
            if (CYDATO.UISingleton<UILogin>.Instance.IsActive)
                CYDATO.UISingleton<UILogin>.Instance.LoginButtonGrey(false);
            LSingleton<UIErrorTips>.Instance.CreateMessageWindow(LSingleton<MCsv>.Instance.Str("error_account_pwd_null"));
            return false;
        }

        // 设置登录模式
        LSingleton<MCacheInfo>.Instance.IsLogin = true;

        // 保留密码账户
        LSingleton<MCacheInfo>.Instance.password = password;
        // The account and password are cached before the reply arrives. A CenterReturn check in
        // CreateUI and the autoLogin key in OnGetRecommendServer read these values.
        LSingleton<MCacheInfo>.Instance.account = account;

        // 发送登陆请求
        Dictionary<string, string> param = new Dictionary<string, string>();
        param["account"] = account;
        param["server_id"] = serverId.ToString();
        param["platform"] = SConfig.sdkChannelId.ToString();
        // Code builds switch to codeLogin and leave the password out of the request.
        if (SConfig.IsCodeVer) {
            param["act"] = "codeLogin";
        } else {
            param["act"] = "login";
            param["password"] = password;
        }

        GetHttpConn().Post(SConfig.UrlCenterServer, param);
        return true;
    }

    /// <summary>
    /// This login and the channel logins below all post act "login" with cdkey_ver set to 1 in code
    /// builds and 0 otherwise. They differ only in the identity fields sent, and every reply comes
    /// back to OnLogin.
    /// </summary>
    public bool LoginWanpu(string uid, string sessionId, string channelId, string productCode) {
        Dictionary<string, string> param = new Dictionary<string, string>();
        param["act"] = "login";
        param["platform"] = SConfig.sdkChannelId.ToString();
        param["user_id"] = uid;
        param["session"] = sessionId;
        param["channel_id"] = channelId;
        param["product_code"] = productCode;
        int cdkeyver = SConfig.IsCodeVer ? 1 : 0;
        param["cdkey_ver"] = cdkeyver.ToString();
        GetHttpConn().Post(SConfig.UrlCenterServer, param);
        return true;
    }

    /// <summary>
    /// Sends the current server's title and id, so SetCurServerInfo must have run before this is
    /// called.
    /// </summary>
    public bool LoginBySdkServer(string uid) {
        Dictionary<string, string> param = new Dictionary<string, string>();
        param["act"] = "login";
        param["platform"] = SConfig.sdkChannelId.ToString();
        param["user_id"] = uid;
        param["server_name"] = LSingleton<MCenterServer>.Instance.GetCurServerInfo().title;
        param["server_id"] = LSingleton<MCenterServer>.Instance.GetCurServerInfo().id.ToString();
        int cdkeyver = SConfig.IsCodeVer ? 1 : 0;
        param["cdkey_ver"] = cdkeyver.ToString();
        GetHttpConn().Post(SConfig.UrlCenterServer, param);
        return true;
    }

    public bool Login_Efun(string uid, string sign, string timestamp) {
        Dictionary<string, string> param = new Dictionary<string, string>();
        param["act"] = "login";
        param["platform"] = SConfig.sdkChannelId.ToString();
        param["userid"] = uid;
        param["sign"] = sign;
        param["timestamp"] = timestamp;
        int cdkeyver = SConfig.IsCodeVer ? 1 : 0;
        param["cdkey_ver"] = cdkeyver.ToString();
        GetHttpConn().Post(SConfig.UrlCenterServer, param);
        return true;
    }

    public bool Login(string uid, string sessionId) {
        Dictionary<string, string> param = new Dictionary<string, string>();
        param["act"] = "login";
        param["platform"] = SConfig.sdkChannelId.ToString();
        param["user_id"] = uid;
        param["session"] = sessionId;
        int cdkeyver = SConfig.IsCodeVer ? 1 : 0;
        param["cdkey_ver"] = cdkeyver.ToString();
        GetHttpConn().Post(SConfig.UrlCenterServer, param);
        return true;
    }

    public bool Login(string accessToken) {
        Dictionary<string, string> param = new Dictionary<string, string>();
        param["act"] = "login";
        param["platform"] = SConfig.sdkChannelId.ToString();
        param["session"] = accessToken;
        // Only sdktype 108 adds the client details from WebviewInfo to the request.
        if (SConfig.sdktype == 108) {
            param["CLI_VER"] = WebviewInfo.cli_ver;
            param["CLI_OS"] = WebviewInfo.cli_os;
            param["CLI_OSVER"] = WebviewInfo.cli_osver;
            param["DID"] = WebviewInfo.did;
            param["MODEL"] = WebviewInfo.model;
            param["Net_Type"] = WebviewInfo.net_type;
        }
        int cdkeyver = SConfig.IsCodeVer ? 1 : 0;
        param["cdkey_ver"] = cdkeyver.ToString();
        GetHttpConn().Post(SConfig.UrlCenterServer, param);
        return true;
    }

    public bool Login(string uid, string authcode, string usercode) {
        Dictionary<string, string> param = new Dictionary<string, string>();
        param["act"] = "login";
        param["platform"] = SConfig.sdkChannelId.ToString();
        param["user_id"] = uid;
        param["session"] = authcode;
        param["usercode"] = usercode;

        LUtil.Log("login--param: user_id: " + uid + " usercode: " + usercode);
        int cdkeyver = SConfig.IsCodeVer ? 1 : 0;
        param["cdkey_ver"] = cdkeyver.ToString();
        GetHttpConn().Post(SConfig.UrlCenterServer, param);
        return true;
    }

    /// <summary>
    /// 49you登陆
    /// </summary>
    public bool Login_49you(string uid, string timeStamp, string sign) {
        Dictionary<string, string> param = new Dictionary<string, string>();
        param["act"] = "login";
        param["platform"] = SConfig.sdkChannelId.ToString();
        param["user_id"] = uid;
        param["timeStamp"] = timeStamp;
        param["sign"] = sign;

        LUtil.Log("login--param: user_id: " + uid + " timeStamp: " + timeStamp);
        int cdkeyver = SConfig.IsCodeVer ? 1 : 0;
        param["cdkey_ver"] = cdkeyver.ToString();
        GetHttpConn().Post(SConfig.UrlCenterServer, param);
        return true;
    }

    /// <summary>
    /// dianyoo登陆
    /// </summary>
    public bool Login_dianyoo(string uid) {
        LUtil.Log("====================> Login_dianyoo() uid:" + uid);
        Dictionary<string, string> param = new Dictionary<string, string>();
        param["act"] = "login";
        param["platform"] = SConfig.sdkChannelId.ToString();
        param["UserID"] = uid;
        GetHttpConn().Post(SConfig.UrlCenterServer, param);
        return true;
    }

    public bool Login_oppo(string uid, string tokenKey, string tokenSecret) {
        Dictionary<string, string> param = new Dictionary<string, string>();
        param["act"] = "login";
        param["platform"] = SConfig.sdkChannelId.ToString();
        param["user_id"] = uid;
        param["tokenKey"] = tokenKey;
        param["tokenSecret"] = tokenSecret;
        LUtil.Log("login--param: user_id: " + uid);
        int cdkeyver = SConfig.IsCodeVer ? 1 : 0;
        param["cdkey_ver"] = cdkeyver.ToString();
        GetHttpConn().Post(SConfig.UrlCenterServer, param);
        return true;
    }

    /// <summary>
    /// lewan登陆
    /// </summary>
    public bool Login_LeWan(string uid, string session) {
        // The session must split on '|' into exactly four parts: code, password, token, channel
        // id. "a|b|c|d" is accepted, while "a|b|c" or "a|b|c|d|e" reports SDK login failure and
        // sends nothing.
        string[] paras = session.Split('|');
        if (paras.Length != 4) {
            SdkFunc.Instance.OnLogin(false);
            LUtil.Log("LoginSuccess parse login message error");
            return false;
        }
        string code = paras[0];//账号
        string password = paras[1];//密码
        string token = paras[2];
        string channelId = paras[3];
        Dictionary<string, string> param = new Dictionary<string, string>();
        param["act"] = "login";
        param["platform"] = SConfig.sdkChannelId.ToString();
        param["code"] = code;
        param["password"] = password;
        param["token"] = token;
        param["channelId"] = channelId;
        LUtil.Log("login--param: code: " + code + "|channelId:" + channelId);
        int cdkeyver = SConfig.IsCodeVer ? 1 : 0;
        param["cdkey_ver"] = cdkeyver.ToString();
        GetHttpConn().Post(SConfig.UrlCenterServer, param);
        return true;
    }

    /// <summary>
    /// 发送注册
    /// </summary>
    public void Regist(string account, string password, uint serverID) {
        // Accounts of 1 to 32 characters and passwords of 6 to 32 characters are accepted. A
        // 5-character password shows error_pwd_length and clears the password field; an empty
        // account shows error_account_length.
        if (account.Length < 1 || account.Length > 32) {
            LSingleton<UIErrorTips>.Instance.CreateMessageWindow(LSingleton<MCsv>.Instance.Str("error_account_length"));
            return;
        } else if (password.Length < 6 || password.Length > 32) {
            LSingleton<UIErrorTips>.Instance.CreateMessageWindow(LSingleton<MCsv>.Instance.Str("error_pwd_length"));
            CYDATO.UISingleton<UIRegister>.Instance.ClearPassWord();
            return;
        }

        // 设置登录模式
        LSingleton<MCacheInfo>.Instance.IsLogin = false;

        // 保留密码账户
        LSingleton<MCacheInfo>.Instance.password = password;
        // IsLogin was set to false just before, so a LoginError after this request sends the
        // player back to the registration form.
        LSingleton<MCacheInfo>.Instance.account = account;

        // 发送注册请求
        Dictionary<string, string> param = new Dictionary<string, string>();
        param["act"] = "regist";
        param["server_id"] = serverID.ToString();
        param["account"] = account;
        param["password"] = password;
        param["platform"] = SConfig.sdkChannelId.ToString();

        GetHttpConn().Post(SConfig.UrlCenterServer, param);
    }

    /// <summary>
    /// Clearing isAuthOK makes the next OnDelayAuth check treat the gate as not yet authenticated.
    /// </summary>
    public void ReLoginClear() {
        LSingleton<MRole>.Instance.isAuthOK = false;
    }

    /// <summary>
    /// Feeds the bundled "serverlist" text resource through OnLogin as if it were a server reply,
    /// so it must have the same fields, retCode, token and the rest.
    /// </summary>
    public void ServerListReadFile() {
        TextAsset infoFile = (TextAsset)Resources.Load("serverlist", typeof(TextAsset));
        JsonData json = JsonMapper.ToObject(infoFile.text);
        OnLogin(json);
    }

    // 登陆结果
    public void OnLogin(JsonData param) {
        // The button is ungreyed and the wait indicator removed first, so this happens for
        // failures as well as successes.
        if (CYDATO.UISingleton<UILogin>.Instance.IsActive) {
            CYDATO.UISingleton<UILogin>.Instance.LoginButtonGrey(false);
        }
        LSingleton<UIMomentLoad>.Instance.DestoryUI();

        // Failures go to CreateUI as LoginError with the server's retMsg.
        int retCode = (int)param["retCode"];
        if (retCode != 0) {
            string message = (string)param["retMsg"];
            CreateUI(NotifyType.LoginError, message);
        } else {
            LSingleton<CCommon>.Instance.CatchPlayerLoginAction(CCommon.Login_Action.Center_Login_End);
            // How the uid is obtained depends on sdktype. Some types take user_id from the reply;
            // 220, 230 and 233 keep the uid already cached and copy it to MOtherCache.openId;
            // other types add the cached uid as it is. Types 203 and 108 also run their extra SDK
            // or device-report steps.
            if (SConfig.sdktype == 203) {
                LSingleton<MCacheInfo>.Instance.uid = (string)param["user_id"];
                LSingleton<MCacheInfo>.Instance.AddUser(LSingleton<MCacheInfo>.Instance.uid, LSingleton<MCacheInfo>.Instance.accessToken);
                LSingleton<SdkFunc>.Instance.AntiAddictionQuery(LSingleton<MCacheInfo>.Instance.uid, LSingleton<MCacheInfo>.Instance.accessToken);
                LSingleton<MCacheInfo>.Instance.time = Time.time;
            }
            else if (SConfig.sdktype == 204 || SConfig.sdktype == 107 || SConfig.sdktype == 103 || SConfig.sdktype == 112 || SConfig.sdktype == 212 || SConfig.sdktype == 219) {
                LSingleton<MCacheInfo>.Instance.uid = (string)param["user_id"];
                LSingleton<MCacheInfo>.Instance.AddUser(LSingleton<MCacheInfo>.Instance.uid, LSingleton<MCacheInfo>.Instance.accessToken);
            }
            else if (SConfig.sdktype == 220 || SConfig.sdktype == 230 || SConfig.sdktype == 233) {
                LSingleton<MCacheInfo>.Instance.AddUser(LSingleton<MCacheInfo>.Instance.uid);
                MOtherCache.openId = LSingleton<MCacheInfo>.Instance.uid;
                if (SConfig.sdktype == 230) {
                    CYDATO.UISingleton<UILogin>.Instance.RefreshUI();
                }
            }
            else if (SConfig.sdktype == 108) {
                LSingleton<MCacheInfo>.Instance.uid = (string)param["user_id"];
                MOtherCache.Instance.uid = LSingleton<MCacheInfo>.Instance.uid;
                LSingleton<MCacheInfo>.Instance.AddUser(LSingleton<MCacheInfo>.Instance.uid, LSingleton<MCacheInfo>.Instance.accessToken);
                // The device report goes out only while the IsPushDeviceInfo preference is
                // missing; OnPushDeviceInfo creates it on success.
                if (!PlayerPrefs.HasKey("IsPushDeviceInfo"))
                    PushDeviceInfo();
            }
            else
                LSingleton<MCacheInfo>.Instance.AddUser(LSingleton<MCacheInfo>.Instance.uid);
            // Only for 228 is the reply token also kept as the access token in MOtherCache.
            if (SConfig.sdktype == 228)
                MOtherCache.Instance.accessToken = (string)param["token"];
            // 保存账户信息
            PlayerPrefs.SetString(USERINFOSTR, LSingleton<MCacheInfo>.Instance.UserListToStr());

            // The token is read for every sdktype, so every successful reply must contain it.
            // SetUserInfo stores it with the uid, and later server-list, role and payment requests
            // read it from there.
            string token = (string)param["token"];
            LSingleton<MCenterServer>.Instance.SetUserInfo(LSingleton<MCacheInfo>.Instance.uid, token);
        }
    }

    // 获取服务器列表
    public void GetServerList(int page = 0) {
        // Opens the wait indicator; OnGetServerList removes it once a successful reply is applied.
        LSingleton<UIMomentLoad>.Instance.Create(10);
        string token = LSingleton<MCenterServer>.Instance.GetCenterServerUserInfo().token;

        Dictionary<string, string> param = new Dictionary<string, string>();
        // The act name depends on SConfig.IsOfficial, and OnGetServerList accepts either answer.
        param["act"] = SConfig.IsOfficial ? "getServerList" : "getServerListReview";
        param["page"] = page.ToString();
        param["platform"] = SConfig.sdkChannelId.ToString();
        param["show_type"] = SConfig.ServerShow.ToString();
        param["user_id"] = LSingleton<MCacheInfo>.Instance.uid;
        GetHttpConn().Post(SConfig.UrlCenterServer, param);
    }

    // 服务器列表响应
    public void OnGetServerList(JsonData param) {
        // A failed reply returns before any list or UI update.
        if (param["retCode"].ToInt32() != 0)
            return;

        if (param.Contains("serverList"))
            LSingleton<MCenterServer>.Instance.AddPageList(param["serverList"]);

        if (param.Contains("lastServer"))
            LSingleton<MCenterServer>.Instance.AddLastList(param["lastServer"]);

        // MaxPage is set before Refresh or CreateUI runs, so the window is drawn with the new page
        // count.
        CYDATO.UISingleton<UISelectedServer>.Instance.MaxPage = param["maxPage"].ToInt32();

        if (CYDATO.UISingleton<UISelectedServer>.Instance.IsActive)
            CYDATO.UISingleton<UISelectedServer>.Instance.Refresh();
        else
            CYDATO.UISingleton<UISelectedServer>.Instance.CreateUI();

                LSingleton<UIMomentLoad>.Instance.DestoryUI();
    }

    /// <summary>
    /// Only the latest GetServerStatus call's values are kept here, so a second request sent before
    /// the first reply replaces them.
    /// </summary>
    bool mIsStatuFromLogin = false;
    /// <summary>
    /// Stored by GetServerStatus; the shown reply handling does not read it.
    /// </summary>
    object mArguments = null;
    // 获取服务器状态信息
    public void GetServerStatus(uint id, bool isStatuFromLogin = false, object Arguments = null) {
        // Saved so that OnGetServerStatus, which receives only the reply, knows whether the query
        // was part of a login.
        mIsStatuFromLogin = isStatuFromLogin;
        mArguments = Arguments;
        Dictionary<string, string> param = new Dictionary<string, string>();
        param["act"] = "getServerStatus";
        param["server_id"] = id.ToString();
        param["platform"] = SConfig.sdkChannelId.ToString();
        GetHttpConn().Post(SConfig.UrlCenterServer, param);
    }

    /// <summary>
    /// Updates the cached server entry from the reply, then either blocks entry with a message or,
    /// for a login-started query, continues to the gate. A server_id not present in MCenterServer
    /// leaves everything unchanged.
    /// </summary>
    public void OnGetServerStatus(JsonData param) {
        if (param == null) {
            LUtil.Log("param is null!!");
            return;
        }

        // 提示信息
        EServerInfo serverInfo = LSingleton<MCenterServer>.Instance.GetServerInfo(param["server_id"].ToUInt32());
        // A missing entry skips the message and the login continuation.
        if (serverInfo != null) {
            serverInfo.status = param["status"].ToInt32();
            // For status 5, isExit comes from is_exit (1 means true, absent means false), and desc
            // comes from maintain_note or the localized StopServerInfo text when the note is null
            // or empty. Any other status clears desc.
            if (serverInfo.status == 5) {
                // is_exit=1时，游戏内 弹退出游戏框 时间：2016年11月28日19:09:38
                bool isExit = false;
                if (param.Contains("is_exit"))
                    isExit = param["is_exit"].ToInt32() == 1 ? true : false;

                serverInfo.isExit = isExit;

                if (param.Contains("maintain_note")) {
                    if (param["maintain_note"] == null || string.IsNullOrEmpty(param["maintain_note"].ToString()))
                        serverInfo.desc = LSingleton<MCsv>.Instance.Str("StopServerInfo");
                    else
                        serverInfo.desc = param["maintain_note"].ToString();
                }
            }
            else
                serverInfo.desc = "";
            // Status 5 blocks entry unless is_allow is 1. When blocked, the method returns before
            // the login continuation, and an exit flag turns the message into a box whose confirm
            // quits the game.
            if (serverInfo.status == 5) {
                // is_allow=1时，允许进入游戏  时间：2016年11月28日19:09:38
                if (param.Contains("is_allow") && param["is_allow"].ToInt32() == 1) {
                } else {
                    if (serverInfo.isExit)
                        CYDATO.ErrorSingleton<UIMessageBox>.Instance.CreateMessageBox(serverInfo.desc, OnSureExit);
                    else
                        LSingleton<UIErrorTips>.Instance.CreateMessageWindow(serverInfo.desc);

                    return;
                }
            }

            // When the SDK is already logged in, the gate is connected, the last-server record is
            // updated and the login button greyed. Otherwise the SDK login is started first.
            if (mIsStatuFromLogin) {
                if (LSingleton<SdkFunc>.Instance.IsLogined) {
                    LSingleton<CGateServer>.Instance.Connect("", 0);
                    // 更新用户最后登陆的服务器信息(只在渠道（账号）方式下更新)
                    LSingleton<CCenterServer>.Instance.UpdateLastLoginServer(LSingleton<MCenterServer>.Instance.GetCurServerInfo().id.ToString());

                    // 调整按钮做灰
                    CYDATO.UISingleton<UILogin>.Instance.LoginButtonGrey(true);
                } else {
                    LSingleton<SdkFunc>.Instance.Login();
                }
            }
        }
    }

    /// <summary>
    /// Performs the same continuation as a login-started status reply with an open server.
    /// </summary>
    public void OnVerifyUserInfoSuccess() {
        if (LSingleton<SdkFunc>.Instance.IsLogined) {
            LSingleton<CGateServer>.Instance.Connect("", 0);
            // 更新用户最后登陆的服务器信息(只在渠道（账号）方式下更新)
            LSingleton<CCenterServer>.Instance.UpdateLastLoginServer(LSingleton<MCenterServer>.Instance.GetCurServerInfo().id.ToString());

            // 调整按钮做灰
            CYDATO.UISingleton<UILogin>.Instance.LoginButtonGrey(true);
        } else {
            LSingleton<SdkFunc>.Instance.Login();
        }
    }

    /// <summary>
    /// Matches the message-box callback signature; all three arguments are ignored and the
    /// application quits.
    /// </summary>
    public void OnSureExit(System.Object ReceiveObj, System.Object Arguments, System.Object backArg)
    {
        Application.Quit();
    }

    /// <summary>
    /// Only records the chosen role id on the actor; no request is sent.
    /// </summary>
    public void SelectRole(uint roleId) {
        LSingleton<MRole>.Instance.eActor.actorId = roleId;
    }

    /// <summary>
    /// Stops with an error box when no current server is set. The server id sent is that current
    /// server's id, and the request authenticates with the token stored by OnLogin.
    /// </summary>
    public void CreateRole(int serverId, string nick, int job) {

        EServerInfo serverInfo = LSingleton<MCenterServer>.Instance.GetCurServerInfo();
        if (serverInfo == null) {
            LSingleton<CMessageCenter>.Instance.ShowErrorBox("error_check_server", true);
            return;
        }

        string token = LSingleton<MCenterServer>.Instance.GetCenterServerUserInfo().token;

        Dictionary<string, string> param = new Dictionary<string, string>();
        param["act"] = "createRole";
        // The nickname is sent as Base64 of its bytes in System.Text.Encoding.Default, so
        // non-ASCII names survive the form post.
        param["nick"] = Convert.ToBase64String(System.Text.Encoding.Default.GetBytes(nick));
        param["job"] = job.ToString();
        param["token"] = token;
        param["serverId"] = serverInfo.id.ToString();
        GetHttpConn().Post(SConfig.UrlCenterServer, param);
    }

    /// <summary>
    /// A failure shows retMsg and stops. Success stores the new role id, connects the gate and
    /// schedules the authentication check.
    /// </summary>
    public void OnCreateRole(JsonData param) {
        int retCode = (int)param["retCode"];
        if (retCode != 0) {
            string message = (string)param["retMsg"];
            LSingleton<CMessageCenter>.Instance.ShowErrorBox(message, false);
            return;
        }

        // JsonData holds whole numbers as long, so the value is unboxed as long first and then
        // narrowed to uint.
        uint roleId = (uint)(long)param["roleId"];

        LSingleton<MRole>.Instance.eActor.actorId = roleId;

        // 连接网关
        LSingleton<CGateServer>.Instance.Connect("", 0);

        // If the gate has not authenticated by the time the delay of 5 ends, OnDelayAuth brings
        // the login window back.
        iTimer.Delay(5, OnDelayAuth, null);
    }

    /// <summary>
    /// Connects to the gate and schedules the same delayed authentication check as OnCreateRole.
    /// </summary>
    public void SelectServer() {
        LSingleton<CGateServer>.Instance.Connect("", 0);
        iTimer.Delay(5f, OnDelayAuth, null);
    }

    /// <summary>
    /// A non-empty role list opens role selection; an empty one opens role creation.
    /// </summary>
    public void OnSelectServer(JsonData param) {
        if (LSingleton<MCenterServer>.Instance.roleList.Count > 0)
            CYDATO.UISingleton<UISelectedRole>.Instance.CreateUI();
        else
            CYDATO.UISingleton<UICreateRole>.Instance.CreateUI();
    }

    // 更新用户最后一次登陆的服务器信息
    public void UpdateLastLoginServer(string serverId) {
        // Records the current server as the user's last one, authenticated by the stored token.
        string token = LSingleton<MCenterServer>.Instance.GetCenterServerUserInfo().token;

        Dictionary<string, string> param = new Dictionary<string, string>();
        param["act"] = "updateUserLastServer";
        param["platform"] = SConfig.sdkChannelId.ToString();
        param["token"] = token;
        param["server_id"] = serverId;
        GetHttpConn().Post(SConfig.UrlCenterServer, param);
    }

    public void OnUpdateUserLastServer(JsonData param) {
    }

    /// <summary>
    /// Only 0 or 1 is accepted. The request is skipped when there is no current server or when the
    /// cached hasRole already equals the value.
    /// </summary>
    public void MarkRoleServerId(int hasRole) { // hasRole 1,0
        EServerInfo serverInfo = LSingleton<MCenterServer>.Instance.GetCurServerInfo();
        if (serverInfo == null || serverInfo.hasRole == hasRole || (hasRole != 0 && hasRole != 1))
            return;
        string token = LSingleton<MCenterServer>.Instance.GetCenterServerUserInfo().token;

        Dictionary<string, string> param = new Dictionary<string, string>();
        param["act"] = "updateUserRoleServer";
        param["token"] = token;
        param["platform"] = SConfig.sdkChannelId.ToString();
        param["server_id"] = serverInfo.id.ToString();
        param["mark"] = hasRole.ToString();
        GetHttpConn().Post(SConfig.UrlCenterServer, param);

        // The cache is updated as soon as the request is posted, so repeating the same value sends
        // nothing more even if that request failed.
        serverInfo.hasRole = hasRole;
    }

    public void OnUpdateUserRoleServer(JsonData param) {
    }

    /// <summary>
    /// Init passes the cached uid or account, or an empty string when no user is cached.
    /// </summary>
    public void ToGetRecommendServer(string uid) {
        Dictionary<string, string> param = new Dictionary<string, string>();
        param["act"] = SConfig.IsOfficial ? "getRecommendServer" : "getRecommendServerReview";
        param["platform"] = SConfig.sdkChannelId.ToString();
        param["show_type"] = SConfig.ServerShow.ToString();
        param["user_id"] = uid;
        GetHttpConn().Post(SConfig.UrlCenterServer, param);
    }

    /// <summary>
    /// A failure logs the code and still queues CenterReturn, so the login flow continues without a
    /// recommended server.
    /// </summary>
    public void OnGetRecommendServer(JsonData param) {
        if (param["retCode"].ToInt32() != 0) {
            LUtil.Log("OnGetRecommendServer retCode:" + param["retCode"].ToInt32());
            CreateUI(NotifyType.CenterReturn, null);
            return;
        }

        // The recommended server becomes the current server, which later login, payment and status
        // requests read.
        LSingleton<MCenterServer>.Instance.SetCurServerInfo(param["recommendServer"]);
        bool autoLogin = true;
        // The autoLogin preference holds the last account that reached this point and is rewritten
        // whenever that account changes.
        if (PlayerPrefs.HasKey("autoLogin")) {
            if (PlayerPrefs.GetString("autoLogin") == LSingleton<MCacheInfo>.Instance.account)
                autoLogin = false;
            else
                PlayerPrefs.SetString("autoLogin", LSingleton<MCacheInfo>.Instance.account);
        } else {
            PlayerPrefs.SetString("autoLogin", LSingleton<MCacheInfo>.Instance.account);
        }
        autoLogin = false;
        if (autoLogin && !string.IsNullOrEmpty(LSingleton<MCacheInfo>.Instance.account) && !string.IsNullOrEmpty(LSingleton<MCacheInfo>.Instance.password))
            LSingleton<CCenterServer>.Instance.Login(LSingleton<MCacheInfo>.Instance.account, LSingleton<MCacheInfo>.Instance.password, LSingleton<MCenterServer>.Instance.GetCurServerInfo().id);
        else
            CreateUI(NotifyType.CenterReturn, null);
    }

    /// <summary>
    /// Runs after the delay started by OnCreateRole or SelectServer. It returns if the gate is
    /// authenticated or a login or register form is already open; otherwise it opens the login
    /// window.
    /// </summary>
    void OnDelayAuth(System.Object arg) {
        //GateServer is authenticated, return!
        if (LSingleton<MRole>.Instance.isAuthOK)
            return;
        //UILogin is shown, return;
        if (CYDATO.UISingleton<UILogin>.Instance.IsActive || CYDATO.UISingleton<UIRegister>.Instance.IsActive)
            return;
        //Show UILogin
        CYDATO.UISingleton<UILogin>.Instance.CreateUI();
    }

    #region code
    /// <summary>
    /// Unlike the other requests, this one sends SConfig.PlatformCode as the platform.
    /// </summary>
    public void ReqActiveCode() {
        Dictionary<string, string> param = new Dictionary<string, string>();
        param["act"] = "getCode";
        param["platform"] = SConfig.PlatformCode;
        GetHttpConn().Post(SConfig.UrlCenterServer, param);
    }

    /// <summary>
    /// A non-zero retCode shows the no_activecode message; success writes the returned code into
    /// the login input.
    /// </summary>
    public void OnActiveCode(JsonData param) {
        if (param["retCode"].ToInt32() != 0) {
            LSingleton<UIErrorTips>.Instance.CreateMessageWindow(LSingleton<MCsv>.Instance.Str("no_activecode"));
            return;
        }
        CYDATO.UISingleton<UILogin>.Instance.SetInput(param["code"].ToString());
    }
    #endregion

    /// <summary>
    /// PlayerPrefs key shared by Init, which reads the cached user list, and OnLogin, which writes
    /// it after each successful login.
    /// </summary>
    private static string USERINFOSTR = "USERLISTSDK";
}
