/*
 * Receives status messages from a platform SDK as single-string callbacks on a Unity
 * MonoBehaviour. Each handler logs, then forwards the outcome to SdkFunc.Instance or to server and
 * UI singletons. LoginSuccess is the only handler that branches: SConfig.sdktype decides how the
 * session string is split or parsed into the user id and token arguments of OnLogin. Several
 * handlers parse a JSON payload with LitJson and pass it to MCenterServer.SetCurServerBySDK before
 * anything else runs.
 */
using System;
using LitJson;
using UnityEngine;


/// <summary>
/// 回调函数 统一回调参数为字符串 解析需要的参数
/// </summary>
public class SdkCallBack : MonoBehaviour
{
    //初始化成功回调
    public void InitSuccess(string result)
    {
        LUtil.Log("InitSuccess!");
        // The result string is ignored; only the fact of the callback matters.
        SdkFunc.Instance.OnInit();
    }

    //登录成功
    public void LoginSuccess(string session)
    {
        LUtil.Log("LoginSuccess");
        // The sdktype picks which of the four OnLogin string slots gets the session and which are
        // filled from AndroidSdk or MTencentInfo. A type that matches no case falls through
        // silently, so OnLogin is not called at all.
        switch (SConfig.sdktype)
        {
            case 201:
                // The session goes into the fourth slot here, while most AndroidSdk types below
                // put it in the second.
                SdkFunc.Instance.OnLogin(true, AndroidSdk.Instance.UserId(), null, session);
                break;
            case (int)SdkType.SD逆战OL_IOS前后台分离:
                SdkFunc.Instance.OnLogin(true, null, session, null);
                break;
            case (int)SdkType.SD逆战OL_IOSYQKHD:
                SdkFunc.Instance.OnLogin(true, null, session, null);
                break;
            case (int)SdkType.逆战BJ_NMKYB: 
                SdkFunc.Instance.OnLogin(true, AndroidSdk.Instance.UserId(), AndroidSdk.Instance.TimeStamp(),session);
                break;
            case (int)SdkType.YDKJ_ASDK:
                SdkFunc.Instance.OnLogin(true, null, session, null);
                break;
            case (int)SdkType.SD逆战OL_腾讯应用宝:
                // SetParam fills MTencentInfo from the session first, because openId and
                // accessToken are read from it on the next line. The raw session itself is not
                // forwarded.
                MTencentInfo.Instance.SetParam(session);
                SdkFunc.Instance.OnLogin(true, MTencentInfo.Instance.openId, MTencentInfo.Instance.accessToken, null);
                break;
            case (int)SdkType.SD逆战OL_CDYYB:
                MTencentInfo.Instance.SetParam(session);
                SdkFunc.Instance.OnLogin(true, MTencentInfo.Instance.openId, MTencentInfo.Instance.accessToken, null);
                break;
            case (int)SdkType.sd逆战OL_越狱串钢局:
                MTencentInfo.Instance.SetParam(session);
                SdkFunc.Instance.OnLogin(true, MTencentInfo.Instance.openId, MTencentInfo.Instance.accessToken, null);
                break;
            case (int)SdkType.SD逆战OL_IOSHDSX:
                SdkFunc.Instance.OnLogin(true, null, session, null);
                break;
            case 202:
            case 205:
            case 206:
            case 207:
            case 208:
            case 209:
            case 210:
            case 211:
            case 213:
            case 216:
            case 218:
            case 221:
            case 223:
            case 224:
            case 225:
            case 226:
            case 227:
            case 228:
            case 232:
            case 237:
                // These numeric types share one path: the user id comes from AndroidSdk and the
                // session is passed as the second argument.
                SdkFunc.Instance.OnLogin(true, AndroidSdk.Instance.UserId(), session, null);
                break;
            case 229:
                // Exactly three pipe-separated fields are required, and the first field moves to
                // the last slot. For example, "a|b|c" gives OnLogin(true, "b", "c", "a"). Any
                // other count, such as "a|b", reports a failed login instead.
                string[] sessionparts = session.Split('|');
                if (sessionparts.Length == 3)
                {
                    SdkFunc.Instance.OnLogin(true, sessionparts[1], sessionparts[2], sessionparts[0]);
                }
                else
                {
                    SdkFunc.Instance.OnLogin(false, null, null, null);
                    LUtil.Log("LoginSuccess parse login message error");
                }
                break;
			case (int)SdkType.CSGZ:
				LUtil.Log("UID = " + AndroidSdk.Instance.UserId());
				SdkFunc.Instance.OnLogin(true, AndroidSdk.Instance.UserId(), session, null);
				break;
            case (int)SdkType.PC端:
                // The session is JSON here. The same object sets the current server and supplies
                // the "userid" value passed to OnLogin.
                JsonData jdata = LitJson.JsonMapper.ToObject(session);
                LSingleton<MCenterServer>.Instance.SetCurServerBySDK(jdata);
                SdkFunc.Instance.OnLogin(true, jdata["userid"].ToString(), null, null);
                break;
            case 802:
                // This type repeats the PC端 handling exactly.
                JsonData jdata1 = LitJson.JsonMapper.ToObject(session);
                LSingleton<MCenterServer>.Instance.SetCurServerBySDK(jdata1);
                SdkFunc.Instance.OnLogin(true, jdata1["userid"].ToString(), null, null);
                break;   
            case 214:
            case 215:
            case 911:
            case 912:
            case 913:
            case 914:
            case 915:
                // Unlike type 229, the fields keep their order. For example, "u|s|k" gives
                // OnLogin(true, "u", "s", "k"). A wrong field count reports a failed login.
                string[] sessionsdkxd = session.Split('|');//uid 当前登录服务器的ID session
                if (sessionsdkxd.Length == 3)
                {
                    string sessionuid = sessionsdkxd[0];
                    string serverid = sessionsdkxd[1];
                    string sdkserver= sessionsdkxd[2];
                    SdkFunc.Instance.OnLogin(true, sessionuid, serverid, sdkserver);
                }
                else
                {
                    SdkFunc.Instance.OnLogin(false, null, null, null);
                    LUtil.Log("LoginSuccess parse login message error");
                }
                break;

        }
    }


    //登录失败
    public void LoginFail(string result)
    {
        LUtil.Log("LoginFail");
        // LoginFail and LoginSystemFail report the same failure to SdkFunc and discard the SDK's
        // message.
        SdkFunc.Instance.OnLogin(false, null, null, null); 
    }

    //登录异常
    public void LoginSystemFail(string result)
    {
        LUtil.Log("LoginSystemFail");
        SdkFunc.Instance.OnLogin(false, null, null, null); 
    }

    //注销成功
    public void LoginOutSuccess(string result)
    {
        LUtil.Log("LoginOutSuccess");
        // Only a successful logout reaches SdkFunc; the two logout failure handlers below only
        // log.
        SdkFunc.Instance.OnLogOut();
    }

    //注销失败
    public void LogoutFail(string result)
    {
        LUtil.Log("LogoutFail, msg = " + result);
    }


    //注销异常
    public void LogoutSystemFail(string result)
    {
        LUtil.Log("LogoutSystemFail, msg = " + result);
    }

    //切换账号成功
    public void SwitchAccountSuccess(string session)
    {
        LUtil.Log("SwitchAccountSuccess");
        // The session is passed through unparsed, unlike in LoginSuccess.
        SdkFunc.Instance.OnSwitchAccountSuccess(session);
    }

    //切换账号失败
    public void SwitchAccountFail(string session)
    {
        LUtil.Log("SwitchAccountFail! " + session);
    }
    
    //防沉迷回调
    public void AntiAddictionQueryNoInfo(string result)
    {

        // The SDK's result is ignored; registration uses the uid cached in MCacheInfo.
        SdkFunc.Instance.RealNameRegister(LSingleton<MCacheInfo>.Instance.uid);
    }

    //支付成功
    public void PaySuccess(string result)
    {
        // Only a successful payment forwards the SDK's result string; both failure paths pass
        // null.
        SdkFunc.Instance.OnPayResult(true, result);
    }

    //支付失败
    public void PayFail(string result)
    {
        SdkFunc.Instance.OnPayResult(false, null);
    }

    //支付异常
    public void PaySystemFail(string result)
    {
        LUtil.Log("PaySystemFail, msg = " + result);
        SdkFunc.Instance.OnPayResult(false, null);
    }

    //升级成功
    public void UpgradeSuccess(string result)
    {
    }

    //升级失败
    public void UpgradeFail(string result)
    {
    }
    
    //SDK错误
    public void SDKError(string result)
    {
        LUtil.Log("SDKError, msg = " + result);
    }
    
    //获取个人信息失败
    public void GetUserInfoFail(string result)
    {
        LUtil.Log("GetUserInfoFail, result = " + result);
    }

    //展示工具条成功
    public void ShowBarSuccess(string result)
    {
        LUtil.Log("ShowBarSuccess, result = " + result);
    }

    //展示工具条失败
    public void ShowBarFail(string result)
    {
        LUtil.Log("ShowBarFail, result = " + result);
    }

    //隐藏工具条成功
    public void HideBarSuccess(string result)
    {
        LUtil.Log("HideBarSuccess, result = " + result);
    }

    //隐藏工具条失败
    public void HideBarFail(string result)
    {
        LUtil.Log("HideBarFail, result = " + result);
    }

    //初始化工具条失败
    public void InitBarFail(string result)
    {
        LUtil.Log("InitBarFail, result = " + result);
    }

    /// <summary>
    /// Takes no argument and does nothing when called.
    /// </summary>
    public void ResumeGame()
    {
    }

    public void VerifyUserInfoSuccess(string info)
    {
        LUtil.Log("DetectUserInfoSuccess:" + info);
        // The server is set from the JSON before CCenterServer is notified, so that the server
        // from info is already in place when the notification runs.
        JsonData jdata = LitJson.JsonMapper.ToObject(info);
        LSingleton<MCenterServer>.Instance.SetCurServerBySDK(jdata);
		LSingleton<CCenterServer>.Instance.OnVerifyUserInfoSuccess();

    }
    public void ChangeServerSuccess(string info)
    {
        LUtil.Log("ChangeServerSuccess:" + info);
        JsonData jdata = LitJson.JsonMapper.ToObject(info);
        // Unlike VerifyUserInfoSuccess, this updates the current server without notifying
        // CCenterServer.
        LSingleton<MCenterServer>.Instance.SetCurServerBySDK(jdata);

    }

    public void VerifyUserInfoFail(string res)
    {
        // The localized text is shown with the SDK's res appended after a space. The login UI is
        // then passed LoginButtonGrey(false).
        LSingleton<UIErrorTips>.Instance.CreateMessageWindow(LSingleton<MCsv>.Instance.Str("zalmevia_DetectUserInfoFail") + " " + res, true, 1.5f);
        CYDATO.UISingleton<UILogin>.Instance.LoginButtonGrey(false);
    }
	public void BindSuccess(string res)
	{
		// UIMain is notified before the localized success message is shown; res is unused.
		CYDATO.MainSingleton<UIMain>.Instance.OnZalmeviaBindOK();
		LSingleton<UIErrorTips>.Instance.CreateMessageWindow(LSingleton<MCsv>.Instance.Str("zalmevia_BindSuccess"), false, 1.5f);
	}
	public void BindFail(string res)
	{
		// As with the other failure messages, the SDK's res text is appended after the localized
		// string.
		LSingleton<UIErrorTips>.Instance.CreateMessageWindow(LSingleton<MCsv>.Instance.Str("zalmevia_BindFail") + " " + res, true, 1.5f);
	}
	public void GetServerListFail(string res)
	{
		// Only a message is shown here; no login or server state is changed.
		LSingleton<UIErrorTips>.Instance.CreateMessageWindow(LSingleton<MCsv>.Instance.Str("zalmevia_GetServerListFail") + " " + res, true, 1.5f);
	}
}
