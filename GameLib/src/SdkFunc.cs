/*
 * Holds login, payment and feature settings for each SDK channel, picked by the integer
 * SConfig.sdktype. The constructor fills a table of per-channel settings, and InitSdk passes the
 * current channel's appid and appkey to AndroidSdk. Once OnInit has set the initialised flag,
 * Login, LogOut and SwtichAccount drive the SDK. The On* handlers update the shared login flags,
 * cache the uid or token, and send each channel's credentials to CCenterServer in the form that
 * channel needs. The Is*, NameLength, LogoRange, UnicodeRange and MatchString methods return
 * per-channel feature switches and name rules, and most of them also branch on SConfig.IsEN().
 */
using CYDATO;
using LitJson;
using System;
using System.Collections.Generic;
using UnityEngine;

public class SdkFunc
{
    /// <summary>
    /// Delegate type returned by SDKMainBtnGo; a null value means the channel has no action for
    /// that button.
    /// </summary>
    public delegate void BtnOnPress();

    public enum SDKShareType
    {
        facebook = 0,
        twitter = 1,
        kakao = 2,
        vk = 3,
    }

    /// <summary>
    /// Per-channel settings keyed by sdktype, filled only in the constructor. Every entry has
    /// "appid" and "appkey", and a few carry extra keys: 111 has "isaccept", 218 has "packetid" and
    /// "signkey", 217 has "qudaoid".
    /// </summary>
    private Dictionary<int, Dictionary<string, string>> IdAndKey = new Dictionary<int, Dictionary<string, string>>();
    /// <summary>
    /// Uid cached by the first successful uid-based login; OnLogin compares later logins against it
    /// to detect an account change.
    /// </summary>
    private string lastUid = "";
    /// <summary>
    /// Set by OnLogOut and cleared on the next successful OnLogin or when IsNeedReLogin handles it,
    /// so a logout seen during loading is still acted on later.
    /// </summary>
    private bool isLogOut = false;
    /// <summary>
    /// True only between a successful OnLogin and the next failed OnLogin, LogOut or OnLogOut;
    /// Login does nothing while it is true.
    /// </summary>
    private bool isLogined = false;
    private bool isBarShown = false;
    /// <summary>
    /// Set only by OnInit; Login, LoginAuto and QuitGame do nothing until it is true.
    /// </summary>
    private bool isInited = false;
    /// <summary>
    /// Raised by OnLogin when the uid changes outside the login UI, and consumed (reset) by
    /// IsNeedReLogin after it shows the relogin dialog.
    /// </summary>
    private bool isChangeAccount = false;
    /// <summary>
    /// PlayerPrefs key that LoginAuto checks; in this class it is written only after a successful
    /// login on channel 230.
    /// </summary>
    private string haveLoginKey = "haveLogin";

    public bool IsLogined { get { return isLogined; } }
    public bool IsInited { get { return isInited; } }
    /// <summary>
    /// Writable from outside, so other code can also force IsNeedReLogin onto its account-change
    /// path.
    /// </summary>
    public bool IsChangeAcc { get { return isChangeAccount; } set { isChangeAccount = value; } }

    /// <summary>
    /// Registers settings for each supported channel; a channel read through curIdAndKey must have
    /// an entry here or the lookup fails.
    /// </summary>
    public SdkFunc()
    {
        IdAndKey[102] = new Dictionary<string, string>();
        IdAndKey[102]["appid"] = "APP_ID_102";
        IdAndKey[102]["appkey"] = "APP_KEY_102";

        IdAndKey[103] = new Dictionary<string, string>();
        IdAndKey[103]["appid"] = "APP_ID_103";
        IdAndKey[103]["appkey"] = "APP_KEY_103";

        IdAndKey[101] = new Dictionary<string, string>();
        IdAndKey[101]["appid"] = "APP_ID_101";
        IdAndKey[101]["appkey"] = "APP_KEY_101";

        IdAndKey[106] = new Dictionary<string, string>();
        IdAndKey[106]["appid"] = "APP_ID_106";
        IdAndKey[106]["appkey"] = "APP_KEY_106";

        IdAndKey[104] = new Dictionary<string, string>();
        IdAndKey[104]["appid"] = "APP_ID_104";
        IdAndKey[104]["appkey"] = "APP_KEY_104";

        IdAndKey[111] = new Dictionary<string, string>();
        IdAndKey[111]["appid"] = "APP_ID_111";
        IdAndKey[111]["appkey"] = "APP_KEY_111";
        IdAndKey[111]["isaccept"] = "0";
        
        IdAndKey[112] = new Dictionary<string, string>();
        IdAndKey[112]["appid"] = "APP_ID_112";
        IdAndKey[112]["appkey"] = "APP_KEY_112";

        IdAndKey[201] = new Dictionary<string, string>();
        IdAndKey[201]["appid"] = "APP_ID_201";
        IdAndKey[201]["appkey"] = "APP_KEY_201";

        IdAndKey[202] = new Dictionary<string, string>();
        IdAndKey[202]["appid"] = "APP_ID_202";
        IdAndKey[202]["appkey"] = "APP_KEY_202";

        IdAndKey[205] = new Dictionary<string, string>();
        IdAndKey[205]["appid"] = "APP_ID_205";
        IdAndKey[205]["appkey"] = "APP_KEY_205";
        
        IdAndKey[203] = new Dictionary<string, string>();
        IdAndKey[203]["appid"] = "";
        IdAndKey[203]["appkey"] = "";

        IdAndKey[204] = new Dictionary<string, string>();
        IdAndKey[204]["appid"] = "";
        IdAndKey[204]["appkey"] = "";

        IdAndKey[206] = new Dictionary<string, string>();
        IdAndKey[206]["appid"] = "APP_ID_206";
        IdAndKey[206]["appkey"] = "APP_KEY_206";

        IdAndKey[109] = new Dictionary<string, string>();
        IdAndKey[109]["appid"] = "APP_ID_109";
        IdAndKey[109]["appkey"] = "APP_KEY_109";

        IdAndKey[110] = new Dictionary<string, string>();
        IdAndKey[110]["appid"] = "APP_ID_110";
        IdAndKey[110]["appkey"] = "APP_KEY_110";

        IdAndKey[107] = new Dictionary<string, string>();
        IdAndKey[107]["appid"] = "";
        IdAndKey[107]["appkey"] = "APP_KEY_107";

        IdAndKey[207] = new Dictionary<string, string>();
        IdAndKey[207]["appid"] = "APP_ID_207";
        IdAndKey[207]["appkey"] = "APP_KEY_207";

        IdAndKey[209] = new Dictionary<string, string>();
        IdAndKey[209]["appid"] = "APP_ID_209"; 
        IdAndKey[209]["appkey"] = "APP_KEY_209";

        IdAndKey[208] = new Dictionary<string, string>();
        IdAndKey[208]["appid"] = "APP_ID_208";
        IdAndKey[208]["appkey"] = "APP_KEY_208";

        IdAndKey[210] = new Dictionary<string, string>();
        IdAndKey[210]["appid"] = "APP_ID_210";
        IdAndKey[210]["appkey"] = "APP_KEY_210";

        IdAndKey[212] = new Dictionary<string, string>();
        IdAndKey[212]["appid"] = "";
        IdAndKey[212]["appkey"] = "";

        IdAndKey[214] = new Dictionary<string, string>();
        IdAndKey[214]["appid"] = "APP_ID_214";
        IdAndKey[214]["appkey"] = "APP_KEY_214";

        IdAndKey[215] = new Dictionary<string, string>();
        IdAndKey[215]["appid"] = "APP_ID_215";
        IdAndKey[215]["appkey"] = "APP_KEY_215";

        // Channel 218 carries more keys than most, but InitSdk passes on only appid and appkey.
        IdAndKey[218] = new Dictionary<string, string>();
        IdAndKey[218]["appid"] = "APP_ID_218";
        IdAndKey[218]["packetid"] = "PACKET_ID_218";
        IdAndKey[218]["appkey"] = "APP_KEY_218";
        IdAndKey[218]["signkey"] = "SIGN_KEY_218";

        IdAndKey[217] = new Dictionary<string, string>();
        IdAndKey[217]["appid"] = "APP_ID_217";
        IdAndKey[217]["appkey"] = "APP_KEY_217";
        IdAndKey[217]["qudaoid"] = "CHANNEL_ID_217";

        IdAndKey[223] = new Dictionary<string, string>();
        IdAndKey[223]["appid"] = "APP_ID_223";
        IdAndKey[223]["appkey"] = "APP_KEY_223";

        IdAndKey[232] = new Dictionary<string, string>();
        IdAndKey[232]["appid"] = "APP_ID_232";
        IdAndKey[232]["appkey"] = "APP_KEY_232";
		
		IdAndKey[211] = new Dictionary<string, string>();
        IdAndKey[211]["appid"] = "APP_ID_211";
        IdAndKey[211]["appkey"] = "APP_KEY_211";

        IdAndKey[213] = new Dictionary<string, string>();
        IdAndKey[213]["appid"] = "";
        IdAndKey[213]["appkey"] = "APP_KEY_213";

        IdAndKey[220] = new Dictionary<string, string>();
        IdAndKey[220]["appid"] = "APP_ID_220";
        IdAndKey[220]["appkey"] = "APP_KEY_220";

        IdAndKey[230] = new Dictionary<string, string>();
        IdAndKey[230]["appid"] = "APP_ID_230";
        IdAndKey[230]["appkey"] = "APP_KEY_230";

        IdAndKey[219] = new Dictionary<string, string>();
        IdAndKey[219]["appid"] = "APP_ID_219";
        IdAndKey[219]["appkey"] = "APP_KEY_219";

        IdAndKey[216] = new Dictionary<string, string>();
        IdAndKey[216]["appid"] = "APP_ID_216";
        IdAndKey[216]["appkey"] = "APP_KEY_216";

        IdAndKey[221] = new Dictionary<string, string>();
        IdAndKey[221]["appid"] = "";
        IdAndKey[221]["appkey"] = "";

		IdAndKey[224] = new Dictionary<string, string>();
        IdAndKey[224]["appid"] = "APP_ID_224";
        IdAndKey[224]["appkey"] = "APP_KEY_224";
	
		IdAndKey[225] = new Dictionary<string, string>();
        IdAndKey[225]["appid"] = "APP_ID_225";
        IdAndKey[225]["appkey"] = "APP_KEY_225";
	
		IdAndKey[226] = new Dictionary<string, string>();
        IdAndKey[226]["appid"] = "APP_ID_226";
        IdAndKey[226]["appkey"] = "APP_KEY_226";
		
		IdAndKey[227] = new Dictionary<string, string>();
        IdAndKey[227]["appid"] = "APP_ID_227";
        IdAndKey[227]["appkey"] = "";

		IdAndKey[228] = new Dictionary<string, string>();
        IdAndKey[228]["appid"] = "";
        IdAndKey[228]["appkey"] = "";

		IdAndKey[229] = new Dictionary<string, string>();
        IdAndKey[229]["appid"] = "";
        IdAndKey[229]["appkey"] = "";
	
		IdAndKey[231] = new Dictionary<string, string>();
        IdAndKey[231]["appid"] = "";
        IdAndKey[231]["appkey"] = "";

		IdAndKey[233] = new Dictionary<string, string>();
        IdAndKey[233]["appid"] = "APP_ID_233";
        IdAndKey[233]["appkey"] = "APP_KEY_233";
		
		IdAndKey[237] = new Dictionary<string, string>();
        IdAndKey[237]["appid"] = "APP_ID_237";
        IdAndKey[237]["appkey"] = "APP_KEY_237";
		
		//pp助手 初始化时 需要的参数
		IdAndKey[601] = new Dictionary<string, string>();
		IdAndKey[601]["appid"] = "APP_ID_601";
		IdAndKey[601]["appkey"] = "";
		//一起玩
		IdAndKey[602] = new Dictionary<string, string>();
		IdAndKey[602]["appid"] = "";
		IdAndKey[602]["appkey"] = "";
		//aonLive
		IdAndKey[801] = new Dictionary<string, string>();
		IdAndKey[801]["appid"] = "";
		IdAndKey[801]["appkey"] = "";
		//aonLink
		IdAndKey[802] = new Dictionary<string, string>();
		IdAndKey[802]["appid"] = "";
		IdAndKey[802]["appkey"] = "";

        IdAndKey[901] = new Dictionary<string, string>();
        IdAndKey[901]["appid"] = "FB_APP_ID";
        IdAndKey[901]["appkey"] = "FB_APP_KEY";

        IdAndKey[902] = new Dictionary<string, string>();
        IdAndKey[902]["appid"] = "FB_APP_ID";
        IdAndKey[902]["appkey"] = "FB_APP_KEY";

        IdAndKey[904] = new Dictionary<string, string>();
        IdAndKey[904]["appid"] = "FB_APP_ID";
        IdAndKey[904]["appkey"] = "FB_APP_KEY";

        IdAndKey[903] = new Dictionary<string, string>();
        IdAndKey[903]["appid"] = "FB_APP_ID";
        IdAndKey[903]["appkey"] = "FB_APP_KEY";

        IdAndKey[905] = new Dictionary<string, string>();
        IdAndKey[905]["appid"] = "FB_APP_ID";
        IdAndKey[905]["appkey"] = "FB_APP_KEY";
		
		IdAndKey[911] = new Dictionary<string, string>();
        IdAndKey[911]["appid"] = "FB_APP_ID";
        IdAndKey[911]["appkey"] = "FB_APP_KEY";
		
		IdAndKey[912] = new Dictionary<string, string>();
        IdAndKey[912]["appid"] = "FB_APP_ID";
        IdAndKey[912]["appkey"] = "FB_APP_KEY";
		
		IdAndKey[913] = new Dictionary<string, string>();
        IdAndKey[913]["appid"] = "FB_APP_ID";
        IdAndKey[913]["appkey"] = "FB_APP_KEY";
		
		IdAndKey[914] = new Dictionary<string, string>();
        IdAndKey[914]["appid"] = "FB_APP_ID";
        IdAndKey[914]["appkey"] = "FB_APP_KEY";
		
		IdAndKey[915] = new Dictionary<string, string>();
        IdAndKey[915]["appid"] = "FB_APP_ID";
        IdAndKey[915]["appkey"] = "FB_APP_KEY";
		
    }
    private static SdkFunc instance_ = null;
    /// <summary>
    /// Lazily caches the LSingleton&lt;SdkFunc&gt; instance on first access, so later calls skip
    /// the LSingleton lookup.
    /// </summary>
    public static SdkFunc Instance
    {
        get
        {
            if (instance_ == null)
            {
                instance_ = LSingleton<SdkFunc>.Instance;
            }
            return instance_;
        }
    }

    /// <summary>
    /// Logs the channel settings, then returns the table entry for SConfig.sdktype. The Dictionary
    /// indexer throws KeyNotFoundException if the constructor registered no entry for that value.
    /// </summary>
    public Dictionary<string, string> curIdAndKey
    {
        get
        {
            Debug.Log("SConfig.sdkChannelId:" + SConfig.sdkChannelId);
            Debug.Log("SConfig.sdktype:" + SConfig.sdktype);
            return IdAndKey[SConfig.sdktype];
        }
    }

    /// <summary>
    /// In the Windows or macOS editor this calls OnInit straight away, so the rest of the flow runs
    /// without a native SDK. On other platforms it hands the channel's appid and appkey to
    /// AndroidSdk.Init and sets no flag itself.
    /// </summary>
    public void InitSdk()
    {
        LUtil.Log("Sdk--InitSdk!", LUtil.LogType.Normal, false);
        // Both editor platforms are checked, and every other runtime platform takes the AndroidSdk
        // branch.
        if (Application.platform == RuntimePlatform.WindowsEditor 
            || Application.platform == RuntimePlatform.OSXEditor)
        {
            OnInit();
        }
        else
        {
            LUtil.Log("Sdk--InitSdk!", LUtil.LogType.Normal, false);
            LUtil.Log("Sdk--Init!", LUtil.LogType.Normal, false);
            // Reads curIdAndKey twice; each read logs and looks up SConfig.sdktype again.
            LSingleton<AndroidSdk>.Instance.Init(curIdAndKey["appid"], curIdAndKey["appkey"]);
        }
    }

    /// <summary>
    /// Does nothing unless the SDK is initialised, no user is logged in, and the haveLoginKey
    /// preference exists. In the shown code only a channel 230 login writes that preference, so
    /// other channels get an auto-login only if some other code sets the key.
    /// </summary>
    public void LoginAuto()
    {
        if (!this.IsInited)
        {
            return;
        }
        if (this.IsLogined)
        {
            return;
        }
        if (PlayerPrefs.HasKey(this.haveLoginKey))
        {
            LSingleton<AndroidSdk>.Instance.LoginAuto();
        }
    }

    /// <summary>
    /// Requires an initialised SDK and no current login, otherwise it returns silently. It records
    /// the start of the user login for CCommon, then either logs in directly with fixed test
    /// credentials in the editor, or asks AndroidSdk to start its login.
    /// </summary>
    public void Login()
    {
        LUtil.Log("IsInited: " + IsInited, LUtil.LogType.Normal, false);
        LUtil.Log("IsLogined: " + IsLogined, LUtil.LogType.Normal, false);
        if (!IsInited)
        {
            return;
        }
        if (IsLogined)
        {
            return;
        }
        LSingleton<CCommon>.Instance.CatchPlayerLoginAction(CCommon.Login_Action.User_Login_Start);
        if (Application.platform == RuntimePlatform.WindowsEditor 
            || Application.platform == RuntimePlatform.OSXEditor)
        {
            // In the editor the center-server login and OnLogin are both called here with fixed
            // strings, so OnLogin's channel switch may send a second CCenterServer login for the
            // configured sdktype.
            LSingleton<CCenterServer>.Instance.Login("1234dadfas55", "131634674313431");
            OnLogin(true, "12345dfaf5", null, null);
        }
        else
        {
            LUtil.Log("sdk--login!!!!!!!!!!!!!!!!!!!!!", LUtil.LogType.Normal, false);
            LSingleton<AndroidSdk>.Instance.Login();
        }
    }
    public void LoginEx()
    {
    }

    /// <summary>
    /// The listed channels (203, 217, 218, 220, 223, 228, 230, 231, 232, 602, 802) hand account
    /// switching to the native SDK. Every other channel emulates it here with a local logout
    /// followed by Login.
    /// </summary>
    public void SwtichAccount()
    {
        if(SConfig.sdktype == 203 || SConfig.sdktype==217 || SConfig.sdktype==223 || SConfig.sdktype==232
			|| SConfig.sdktype==218 || SConfig.sdktype == 220 || SConfig.sdktype == 230 || SConfig.sdktype == 228
			|| SConfig.sdktype == 231 || SConfig.sdktype == 602 || SConfig.sdktype == 802)
        {
            LSingleton<AndroidSdk>.Instance.SwitchAccount();
        }else
        {
            if (IsLogined)
            {
                // LogOut clears isLogined first, so the following Login passes its
                // already-logged-in check; it still needs IsInited to be true.
                LogOut();
                Login();
            }else
            {
                Login();
            }
        }
    }

	//BBS浮标
    public void HidePlatformIcon()
    {
        // Only acts after a successful login, so the bar is never hidden before the SDK has a
        // user; ShowPlatformIcon uses the same guard.
        if (!IsLogined)
        {
            return;
        }
        LSingleton<AndroidSdk>.Instance.HideBar();
    }
	
	public void SDKSuspendButton()
	{

	}
	
    public void ShowPlatformIcon() {
        if (!IsLogined) return;
        LSingleton<AndroidSdk>.Instance.ShowBar();
    }

    public void ShowUserCenter()
    {
        LSingleton<AndroidSdk>.Instance.ShowBBS();
    }

    public bool GetIsLogined()
    {
        return isLogined;
    }

    /// <summary>
    /// Reads the uid from AndroidSdk on every call, not from lastUid or MCacheInfo, so it may
    /// differ from the uid cached by the last OnLogin.
    /// </summary>
    public string GetCurUid()
    {
        return LSingleton<AndroidSdk>.Instance.UserId();
    }
    public string GetCurSession()
    {
        return "";
    }

    /// <summary>
    /// Clears only isLogined and leaves isLogOut untouched; isLogOut is raised by OnLogOut.
    /// </summary>
    public void LogOut()
    {
        if(IsLogined) isLogined = false;
        LSingleton<AndroidSdk>.Instance.LogOut();
    }

    public void EnterGame()
    {
        LSingleton<AndroidSdk>.Instance.EnterGame();
    }

    /// <summary>
    /// Forwards to AndroidSdk.Pay with its arguments reordered (price before proId) and without
    /// roleid or serverid.
    /// </summary>
    public void ReCharge(string billNo, string billTitle, string proId, string proName, double price, int num, string roleid, int serverid, string time = "", int goodsid = 1, string signature = "")
    {
        LSingleton<AndroidSdk>.Instance.Pay(billNo, billTitle, price, proId, proName, num, time, goodsid, signature);
    }
    public void ReCharge(string billNo, double price, int num, int waresid)
    {
    }
	
	
    public void EnterLoadUI() { }
    /// <summary>
    /// Runs the relogin check when the loading UI closes, which picks up any logout or account
    /// change flagged while loading blocked it.
    /// </summary>
    public void LeaveLoadUI() {
        IsNeedReLogin();
    }

    public void ChangeServer()
    {
		LSingleton<AndroidSdk>.Instance.ChangeServer();
    }
    
    /// <summary>
    /// Opens the relogin dialog when the session is no longer valid. It does nothing while a
    /// download is running or while the login UI is up; in those cases the flags stay set and a
    /// later call acts on them.
    /// </summary>
    public void IsNeedReLogin()
    {
        if (UIDownLoad.Instance.isLoading) return;
        if (UISingleton<UILogin>.Instance.IsActive) return;
        // A flagged account change or logout forces a relogin even if isLogined is true again,
        // since OnLogin may already have accepted the new account.
        if (isChangeAccount || isLogOut) 
        {
            // The gate server connection is closed only outside the login scene.
            if (LSingleton<MScene>.Instance.SceneType != ESceneType.Login) LSingleton<CGateServer>.Instance.Close();
            ErrorSingleton<UIRelogin>.Instance.OnReLoginFunc();
            // Both flags are reset only after the dialog has been triggered, so each flagged event
            // causes one relogin.
            isChangeAccount = false;
            isLogOut = false;
        } 
        else
        {
            // Without a flag, a relogin is needed only when no user is logged in.
            if (GetIsLogined()) return;
            if (LSingleton<MScene>.Instance.SceneType != ESceneType.Login) LSingleton<CGateServer>.Instance.Close();
            ErrorSingleton<UIRelogin>.Instance.OnReLoginFunc();
        }
    }

    public void AntiAddictionQuery(string userId, string accessToken)
    {
        LSingleton<AndroidSdk>.Instance.SdkAntiAddictionQuery(userId, accessToken);
    }

    public void RealNameRegister(string qihooUserId)
    {
        LSingleton<AndroidSdk>.Instance.SdkRealNameRegister(qihooUserId);
    }

    public void QuitGame()
    {
        // Before OnInit has run there is no SDK quit dialog to show, so the call does nothing.
        if (!isInited)
        {
            return;
        }
        LSingleton<AndroidSdk>.Instance.ShowQuit();
    }

    //向SDK上传角色信息
    public void UpExternData(string roleId, string roleName, string roleLevel, int zoneId, string zoneName)
    {
        LSingleton<AndroidSdk>.Instance.UpExternData(roleId, roleName, roleLevel, zoneId, zoneName);
    }

    //向SDK上传角色信息，该信息将会显示在渠道后台的用户数据中
    public void CreateRole(string roleId, string roleName, string roleLevel, int zoneId, string zoneName)
    {
        LSingleton<AndroidSdk>.Instance.CreateRole(roleId, roleName, roleLevel, zoneId, zoneName);
    }
	
	public void ShowPause(bool background = true)
	{
		LSingleton<AndroidSdk>.Instance.ShowPause(background);
	}

    public void TrackEvent()
    {
    }

    #region Third-Party-From-SDK
    public void SDKPrint(string print)
    {
    }

    /// <summary>
    /// Marks the SDK as initialised; in the editor InitSdk calls it directly. If CCenterServer
    /// reports the scene load as finished, it starts Login at once, otherwise login is left to a
    /// later Login call.
    /// </summary>
    public void OnInit()
    {
        LUtil.Log("OnInit!", LUtil.LogType.Normal, false);
        isInited = true;
        if (LSingleton<CCenterServer>.Instance.IsSceneLoadEnd)
        {
            LUtil.Log("OnInit---Login!!!!!!!!!!!!!!!!", LUtil.LogType.Normal, false);
            Login();
        }
    }
    /// <summary>
    /// Handles the result of an SDK login. A failure only clears isLogined. A success clears
    /// isLogOut and sets isLogined, logs two CCommon login actions and caches the channel's token
    /// or uid in MCacheInfo. It then sends that channel's credentials to CCenterServer through the
    /// matching Login variant.
    /// </summary>
    public void OnLogin(bool isSuccess = false, string uid = null, string token = null, string usercode = null)
    {
        LUtil.Log("OnLogin!", LUtil.LogType.Normal, false);
        if (!isSuccess)
        {
            // A failed login never raises isLogOut or isChangeAccount, so IsNeedReLogin sees it
            // only through the isLogined check.
            if (isLogined) isLogined = false;
        }
        else
        {
            if (isLogOut) isLogOut = false;
            // Opens the UIMomentLoad view with the value 10 before the center-server login is
            // sent.
            LSingleton<UIMomentLoad>.Instance.Create(10);
            isLogined = true;
            LSingleton<CCommon>.Instance.CatchPlayerLoginAction(CCommon.Login_Action.User_Login_End);
            LSingleton<CCommon>.Instance.CatchPlayerLoginAction(CCommon.Login_Action.Center_Login_Start);
            // Channel 203 stores the token in both MCacheInfo and MOtherCache; the channels in the
            // next group store it only in MCacheInfo. These token channels skip the uid caching
            // and account-change check below.
            if (SConfig.sdktype == 203)
            {
                LSingleton<MCacheInfo>.Instance.accessToken = token;
                MOtherCache.Instance.accessToken = token;
            }
            else 
            if(SConfig.sdktype==204 || SConfig.sdktype == 107 || SConfig.sdktype == 103 || SConfig.sdktype == 212 || SConfig.sdktype == 219 || SConfig.sdktype == 112 || SConfig.sdktype == 108)
            {
                LSingleton<MCacheInfo>.Instance.accessToken = token;
            }
            else
            {
                // Channels 220 and 230 keep the previously cached uid when the SDK reports none.
                // The local uid is then replaced with the cached value, so the center login below
                // uses it.
                if (SConfig.sdktype == 220 || SConfig.sdktype == 230)
                {
                    if (!string.IsNullOrEmpty(uid))
                        LSingleton<MCacheInfo>.Instance.uid = uid;
                    uid = LSingleton<MCacheInfo>.Instance.uid;
                }
                else
                    LSingleton<MCacheInfo>.Instance.uid = uid;
                //角色被顶掉协议会没有uid所以没办法判断是切号登录了
                if (string.IsNullOrEmpty(lastUid))
                {
                    // The first uid-based login only records the uid; no account change can be
                    // detected until a second login arrives.
                    lastUid = LSingleton<MCacheInfo>.Instance.uid;
                }
                else if (lastUid != LSingleton<MCacheInfo>.Instance.uid)
                {
                    // Example: lastUid "A", new uid "B", login UI hidden: isChangeAccount becomes
                    // true and lastUid becomes "B". With the login UI showing, only lastUid is
                    // updated.
                    if(!UISingleton<UILogin>.Instance.IsActive)
					{
						isChangeAccount = true;
                        // Only channel 220 runs the relogin check at once; other channels leave
                        // isChangeAccount for a later IsNeedReLogin call, such as from
                        // LeaveLoadUI.
                        if (SConfig.sdktype == 220 || SConfig.sdktype == 220)
                            IsNeedReLogin();
					}
                    lastUid = LSingleton<MCacheInfo>.Instance.uid;
                }
            }

            // Each channel needs a different CCenterServer call: uid plus token, token only, uid
            // only, or a channel-specific variant with extra codes. A sdktype with no case here
            // (for example 101 or 901) sets the login flags but sends no center-server login.
            switch (SConfig.sdktype)
            {
                case 201:
                    {
                        // Channel 201 sends the AndroidSdk auth code instead of the token passed
                        // in.
                        LSingleton<CCenterServer>.Instance.Login(uid, LSingleton<AndroidSdk>.Instance.AuthCode(), usercode);
                        break;
                    }
                case 202:
                    {
                        LSingleton<CCenterServer>.Instance.Login(uid, token);
                        break;
                    }
                case 205:
                    {
                        LSingleton<CCenterServer>.Instance.Login(uid, token);
                        break;
                    }
                case 203:
                    {
                        LSingleton<CCenterServer>.Instance.Login(token);
                        break;
                    }
                case 204:
                    {
                        LSingleton<CCenterServer>.Instance.Login(token);
                        break;
                    }
                case 206:
                    {
                        LSingleton<CCenterServer>.Instance.Login(uid, token);
                        break;
                    }
                case 218:
                    {
                        LSingleton<CCenterServer>.Instance.Login(uid, token);
                        break;
                    }
                case 217:
                    {
                        LSingleton<CCenterServer>.Instance.Login(uid, token, usercode);
                        break;
                    }
                case 223:
                    {
                        LSingleton<CCenterServer>.Instance.Login(uid, token);
                        break;
                    }
                case 232:
                    {
                        LSingleton<CCenterServer>.Instance.Login(uid, token);
                        break;
                    }
                case 207:
                    {
                        LSingleton<CCenterServer>.Instance.Login(uid, token);
                        break;
                    }
                case 208:
                    {
                        LSingleton<CCenterServer>.Instance.Login(uid, token);
                        break;
                    }
                case 209:
                    {
                        LSingleton<CCenterServer>.Instance.Login(uid, token);
                        break;
                    }
                case 210:
                    {
                        LSingleton<CCenterServer>.Instance.Login(uid, token);
                        break;
                    }
                case 212:
                    {
                        LSingleton<CCenterServer>.Instance.Login(token);
                        break;
                    }
                case 214:
                    {
                        LSingleton<CCenterServer>.Instance.Login_49you(uid, token, usercode);
                        break;
                    }
                case 215:
                    {
                        LSingleton<CCenterServer>.Instance.Login_oppo(uid, token, usercode);
                        break;
                    }
                case 211:
                    {
                        LSingleton<CCenterServer>.Instance.Login(uid, token);
                        break;
                    }
                case 213:
                    {
                        LSingleton<CCenterServer>.Instance.Login(uid, token);
                        break;
                    }
                case 220:
                    {
                        LSingleton<CCenterServer>.Instance.Login(uid, "");
                        break;
                    }
                case 230:
                    {
                        // Writes the preference that LoginAuto requires, which makes later
                        // auto-logins possible on this channel.
                        if (!PlayerPrefs.HasKey(haveLoginKey))
                        {
                            PlayerPrefs.SetInt(haveLoginKey, 1);
                        }
                        LSingleton<CCenterServer>.Instance.Login(uid, "");
                        break;
                    }
                case 233:
                    {
                        LSingleton<CCenterServer>.Instance.Login(uid, "");
                        break;
                    }
                case 219:
                    {
                        LSingleton<CCenterServer>.Instance.Login(token);
                        break;
                    }
                case 216:
                    {
                        LSingleton<CCenterServer>.Instance.Login(uid, token);
                        break;
                    }
                case 221:
                    {
                        // Channel 221 adds the channel id and product code read from AndroidSdk.
                        LSingleton<CCenterServer>.Instance.LoginWanpu(uid, token, LSingleton<AndroidSdk>.Instance.ChannelId(), LSingleton<AndroidSdk>.Instance.ProductCode());
                        break;
                    }
				case 224:
                    {
                        LSingleton<CCenterServer>.Instance.Login(uid, token);
                        break;
                    }
					case 225:
                    {
                        LSingleton<CCenterServer>.Instance.Login(uid, token);
                        break;
                    }
					case 226:
                    {
                        LSingleton<CCenterServer>.Instance.Login(uid, token);
                        break;
                    }
					case 227:
                    {
                        LSingleton<CCenterServer>.Instance.Login_LeWan(uid, token);
                        break;
                    }
					case 228:
                    {
                        LSingleton<CCenterServer>.Instance.Login(uid, token);
                        break;
                    }
					case 229:
                    {
                        LSingleton<CCenterServer>.Instance.Login(uid, token, usercode);
                        break;
                    }
					case 231:
                    {
                        LSingleton<CCenterServer>.Instance.Login(uid, token);
                        break;
                    }
					case 237:
                    {
                        LSingleton<CCenterServer>.Instance.Login_dianyoo(uid);
                        break;
                    }
					// Channels 602 and 802 log in with the uid alone through LoginBySdkServer.
					case 602:
					case 802:
                    {
                        LSingleton<CCenterServer>.Instance.LoginBySdkServer(uid);
                        break;
                    }
                    // Channels 911 to 915 share the Login_Efun call with uid, token and usercode.
                    case 911:
                    case 912:
                    case 913:
                    case 914:
                    case 915:
                        {
                            LSingleton<CCenterServer>.Instance.Login_Efun(uid, token, usercode);
                            break;
                        }
                default: { break; }
            }
        }
    }

    /// <summary>
    /// Handles a logout reported by the SDK. isLogOut is always raised, but the rest runs only if a
    /// user was logged in. That part either logs in again at once or closes the gate connection and
    /// shows the relogin dialog.
    /// </summary>
    public void OnLogOut()
    {

        LUtil.Log("OnLogOut", LUtil.LogType.Normal, false);
        isLogOut = true;
        if (isLogined)
        {
            isLogined = false;
            // Channels 220 and 233 call Login again straight away; isLogined was just cleared, so
            // Login's guard lets it through if the SDK is initialised.
            if (SConfig.sdktype == 220 || SConfig.sdktype == 233)
            {
                Login();
            }
            else
            {
                // During a download this returns with isLogOut still set, so IsNeedReLogin handles
                // the relogin when loading ends.
                if (UIDownLoad.Instance.isLoading) return;
                // Channel 230 shows the relogin dialog even when the login UI is active; other
                // channels skip it in that case.
                if (SConfig.sdktype == 230)
                {
                    if (LSingleton<MScene>.Instance.SceneType != ESceneType.Login) LSingleton<CGateServer>.Instance.Close();
                    ErrorSingleton<UIRelogin>.Instance.OnReLoginFunc();
                }
                else
                {
                    if (UISingleton<UILogin>.Instance.IsActive) return;
                    if (LSingleton<MScene>.Instance.SceneType != ESceneType.Login) LSingleton<CGateServer>.Instance.Close();
                    ErrorSingleton<UIRelogin>.Instance.OnReLoginFunc();
                }
            }
        }
    }

    /// <summary>
    /// Maps the SDK's account-switch callback to the login flow each channel needs. Most cases feed
    /// the session into OnLogin as a token or usercode, some treat the switch as a logout, and
    /// unlisted channels ignore it.
    /// </summary>
    public void OnSwitchAccountSuccess(string session)
    {
        switch (SConfig.sdktype)
        {
            case 203:
                {
                    // For 203, 223 and 232 the session is passed as the token and the uid is null.
                    OnLogin(true, null, session, null);
                    break;
                }
            // Channels 210 and 215 treat a switch as a logout, so OnLogOut's relogin handling
            // runs.
            case 210:
            case 215:
                {
                    OnLogOut();
                    break;
                }
            case 217:
                {
                    // Channel 217 passes the SDK timestamp as the token and the session as the
                    // usercode, matching its three-argument center login.
                    OnLogin(true, LSingleton<AndroidSdk>.Instance.UserId(), LSingleton<AndroidSdk>.Instance.TimeStamp(), session);
                    break;
                }
            case 223:
                {
                    OnLogin(true, null, session, null);
                    break;
                }
            case 232:
                {
                    OnLogin(true, null, session, null);
                    break;
                }
            case 224:
                {
                    // After OnLogin, IsNeedReLogin runs at once, so a uid change just flagged by
                    // OnLogin opens the relogin dialog without waiting for the loading UI.
                    OnLogin(true, LSingleton<AndroidSdk>.Instance.UserId(), session, null);
                    IsNeedReLogin();
                    break;
                }
            case 225:
                {
                    OnLogin(true, LSingleton<AndroidSdk>.Instance.UserId(), session, null);
                    IsNeedReLogin();
                    break;
                }
            case 226:
                {
                    OnLogin(true, LSingleton<AndroidSdk>.Instance.UserId(), session, null);
                    IsNeedReLogin();
                    break;
                }
			//这些SDk 不需要切换账号
			case 216:
				{
                    break;
				}
            default: break;
        }
    }

    /// <summary>
    /// Failed payments are ignored. On channel 203 a success is checked against MCacheInfo.time,
    /// and on 230 and 233 the payment type from the result string is reported to the center server.
    /// </summary>
    public void OnPayResult(bool isSuccess, string result = null)
    {
        if (!isSuccess)
        {
            return;
        }
        if (SConfig.sdktype == 203)
        {
            // Time.time counts seconds since startup, so with a cached time of 100, a payment at
            // 36100 or later triggers the relogin dialog.
            float num = Time.time - LSingleton<MCacheInfo>.Instance.time;
            if (num >= 36000)
            {
                ErrorSingleton<UIRelogin>.Instance.OnReLoginFunc();
            }
        }
        if (SConfig.sdktype == 230 || SConfig.sdktype == 233)
        {
            int payType = -1;
            // If result is null or not an integer, TryParse sets payType to 0, overwriting the -1.
            // ToString gives the enum member's name, or the number itself if PayType has no member
            // with that value.
            int.TryParse(result, out payType);
            MOtherCache.payType = ((PayType)payType).ToString();
            LSingleton<CCenterServer>.Instance.SendPayInfo();
        }
    }

    public void BindAccount()
    {
        LSingleton<AndroidSdk>.Instance.BindAccount();
    }

    public bool IsGuest()
    {
        return LSingleton<AndroidSdk>.Instance.IsGuest();
    }

    public void VerifyUserInfo()
    {//veify protocol
        LSingleton<AndroidSdk>.Instance.VerifyUserInfo();
    }

	//share
    public void SDKInvitation() {
        switch (SConfig.sdktype)
        {
        }
    }

    public void SDKShare(SDKShareType type,string des) {
        switch (SConfig.sdktype)
        {
        }
    }
	
	public string GetCountry() {
		return null;
	}
	
	/// <summary>
	/// These feature switches depend only on SConfig.sdktype. IsSDKShop, IsServerListSDK,
	/// IsActBindOn and IsExitOff all return true for the same four channels, 601, 602, 801 and 802.
	/// </summary>
	public bool IsSDKShop() {
        return SConfig.sdktype == 601 || SConfig.sdktype == 602 || SConfig.sdktype == 801 || SConfig.sdktype == 802;
	}
	
	public bool IsNoMonthCard() {
		return SConfig.sdktype == 601 || SConfig.sdktype == 602;
	}
	
	public bool IsServerListSDK() {
		return SConfig.sdktype == 601 || SConfig.sdktype == 602 || SConfig.sdktype == 801 || SConfig.sdktype == 802;
	}
	
    /// <summary>
    /// True for channels whose account switching is turned off. The list differs from the one
    /// SwtichAccount uses to choose native switching, so a channel can appear in either, both or
    /// neither.
    /// </summary>
    public bool IsSwitchAccountOff()
    {
        return SConfig.sdktype == 202 || SConfig.sdktype == 205 || SConfig.sdktype == 204 || SConfig.sdktype == 208
			|| SConfig.sdktype == 213 || SConfig.sdktype == 221 || SConfig.sdktype == 224 || SConfig.sdktype == 225
			|| SConfig.sdktype == 226 || SConfig.sdktype == 209 || SConfig.sdktype == 215 || SConfig.sdktype == 223
			|| SConfig.sdktype == 216 || SConfig.sdktype == 601 || SConfig.sdktype == 232;
    }

    //config
    public bool IsOfficialBBSOff()
    {
        // English builds always turn the official BBS off; otherwise it is off only for the listed
        // channels. IsVoiceOff and IsCharWideOne follow the same pattern of checking IsEN first.
        if (SConfig.IsEN()) return true;
        return SConfig.sdktype == 202 || SConfig.sdktype == 205 || SConfig.sdktype == 204 || SConfig.sdktype == 213
            || SConfig.sdktype == 208 || SConfig.sdktype == 207 || SConfig.sdktype == 211 || SConfig.sdktype == 219
            || SConfig.sdktype == 221 || SConfig.sdktype == 224 || SConfig.sdktype == 225 || SConfig.sdktype == 226
            || SConfig.sdktype == 210 || SConfig.sdktype == 209 || SConfig.sdktype == 216 || SConfig.sdktype == 223
            || SConfig.sdktype == 232 || SConfig.sdktype == 220 ||SConfig.sdktype==230||SConfig.sdktype==233
			|| SConfig.sdktype==218 || SConfig.sdktype==214 || SConfig.sdktype == 227 || SConfig.sdktype == 228
			|| SConfig.sdktype == 229 || SConfig.sdktype == 601 || SConfig.sdktype == 801 || SConfig.sdktype == 802
			|| SConfig.sdktype == 602 || SConfig.sdktype == 231;
    }

    public bool IsVoiceOff()
    {
        if (SConfig.IsEN()) return true;
        return SConfig.sdktype == 801 || SConfig.sdktype == 802;
    }
	
	public bool IsActBindOn(){
		return SConfig.sdktype == 601 || SConfig.sdktype == 602 || SConfig.sdktype == 801 || SConfig.sdktype == 802;
	}
	
	public bool IsMainBindOn(){
		return SConfig.sdktype == 601 || SConfig.sdktype == 602;
	}
	
	public bool IsActBBS(){
		return false;
	}
	
	public bool IsExitOff() {
		return SConfig.sdktype == 601 || SConfig.sdktype == 602 || SConfig.sdktype == 801 || SConfig.sdktype == 802;
	}
	
	/// <summary>
	/// Unlike the other switches this ignores IsEN, so an English build on a listed channel still
	/// gets true.
	/// </summary>
	public bool IsBBSSystemOn() {
		return SConfig.sdktype == 107 || SConfig.sdktype == 103 || SConfig.sdktype == 110
			||SConfig.sdktype == 601 || SConfig.sdktype == 602 || SConfig.sdktype == 801
            || SConfig.sdktype == 218 || SConfig.sdktype == 802;
	}

    public bool IsCharWideOne()
    {
        if (SConfig.IsEN()) return true;
        return SConfig.sdktype == 801 || SConfig.sdktype == 802;
    }

    /// <summary>
    /// Returns the regular-expression pattern that names are matched against. Channels 801 and 802
    /// use a fixed pattern; every other channel builds one from UnicodeRange.
    /// </summary>
    public string MatchString()
    {
        switch (SConfig.sdktype)
        {
            case 801:
            case 802:
                {
                    // Both character classes are the same, so the pattern accepts one or more of
                    // these characters and nothing else.
                    return @"^[A-Za-z0-9\u00a1-\u00fe\u0152-\u0153\u0160-\u0161\u0178-\u0179\u0192-\u0193\u02c6-\u02c9\u02dc-\u02dd\u03bc-\u03bd\u0e00-\u0e7f\u2010-\u201e\u2020-\u2030\u2039-\u203a\u2122\u2212\u2219\uf700-\uf71d][A-Za-z0-9\u00a1-\u00fe\u0152-\u0153\u0160-\u0161\u0178-\u0179\u0192-\u0193\u02c6-\u02c9\u02dc-\u02dd\u03bc-\u03bd\u0e00-\u0e7f\u2010-\u201e\u2020-\u2030\u2039-\u203a\u2122\u2212\u2219\uf700-\uf71d]{0,}$";
                }
            default:
                {
                    string s = String.Format(@"^[A-Za-z0-9]+[A-Za-z0-9\u{0:x4}-\u{1:x4}][A-Za-z0-9\u{0:x4}-\u{1:x4}]{{0,}}$", UnicodeRange()[0], UnicodeRange()[1]);
                    return s;
                }
        }
    }

    /// <summary>
    /// Returns a two-element array. The IsEN check comes before the channel switch, so an English
    /// build on 801 or 802 gets {3, 18}, not {3, 15}.
    /// </summary>
    public uint[] NameLength()
    {
        if (SConfig.IsEN()) return new uint[] { 3, 18 };
        switch (SConfig.sdktype)
        {
            case 801:
            case 802:
                {
                    return new uint[] { 3, 15 };
                }
            default: return new uint[] { 2, 13};
        }
    }

    /// <summary>
    /// Also checks IsEN before the channel, so an English build gets {500, 300} on every channel.
    /// </summary>
    public uint[] LogoRange()
    {
        if (SConfig.IsEN()) return new uint[] { 500, 300 };
        switch (SConfig.sdktype)
        {
            case 801:
            case 802:
                {
                    return new uint[] { 600, 400 };
                }
            default: return new uint[] { 400, 200};
        }
    }

    /// <summary>
    /// Here the channel switch comes first and IsEN is checked only in the default branch, so
    /// channels 801 and 802 get their own range even in an English build. An English build on any
    /// other channel gets 0x0020 to 0x0020, a one-character range that adds only that code to
    /// MatchString's classes.
    /// </summary>
    public ushort[] UnicodeRange()
    {
        switch (SConfig.sdktype)
        {
            case 801:
            case 802:
                {
                    return new ushort[] { 0x0E00, 0x0E7F };
                }
            default:
                {
                    if (SConfig.IsEN()) return new ushort[] { 0x0020, 0x0020 };
                    return new ushort[] { 0x4e00, 0x9fa5 };
                }
        }
    }
	
	/// <summary>
	/// Returns the action for the main button, or null for channels other than 802 in non-English
	/// builds, so callers must check for null before invoking it.
	/// </summary>
	public BtnOnPress SDKMainBtnGo() {
        switch (SConfig.sdktype)
        {
            case 802:
                return () =>
                    {
                        Application.OpenURL("https://page.example/game-th");
                    };
            default:
                {
                    if (SConfig.IsEN())
                    {
                        return () =>
                            {
                                // The lambda reads AppConf.ConfJson when the button is pressed,
                                // not when the delegate is built, so a later config change to
                                // "mainBtnUrl" takes effect; without that key the fixed page is
                                // opened.
                                if (AppConf.ConfJson.Contains("mainBtnUrl"))
                                    Application.OpenURL(AppConf.ConfJson["mainBtnUrl"].ToString());
                                else Application.OpenURL("https://page.example/game-main");
                            };
                    }
                    else return null;
                }
        }
	}

    public bool IsSpecialSDK()
    {
        return false;
    }

    #endregion
}
