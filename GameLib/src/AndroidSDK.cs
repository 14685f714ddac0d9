/*
 * Forwards game events (init, login, payment, role reporting, toolbar and quit) to a
 * channel-specific Java layer on Android through Unity's JNI bridge. The constructor looks up the
 * current Unity activity once and keeps it in jo. Each later method branches on SConfig.sdktype to
 * choose the Java method name and the argument list, so each channel code fixes a signature that
 * must match the Java side exactly. Several branches pull server and role data from other
 * singletons (MCenterServer, MRole, MOtherCache) at call time, and many Init and LogOut branches
 * also notify SdkFunc.
 */
using Object = UnityEngine.Object;
using UnityEngine;
using System;

public class AndroidSdk : LSingleton<AndroidSdk>
{
	/// <summary>
	/// Activity handle that every method below calls into. It is set only in the constructor; if
	/// the lookup throws, it keeps its default null.
	/// </summary>
	private AndroidJavaObject jo;

	public AndroidSdk()
	{
		try
		{
			// Turns on Unity's JNI helper debug logging for all later AndroidJavaObject calls in
			// the process.
			AndroidJNIHelper.debug = true;
			// UnityPlayer's static currentActivity field holds the activity hosting Unity; all
			// Sdk* method names are resolved on that object.
			AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
			jo = jc.GetStatic<AndroidJavaObject>("currentActivity");
			if (jo != null)
				Debug.Log(jo);
			else
				Debug.Log("get static object fail ***");
		}
		catch (System.Exception e)
		{
			 
			// The exception is logged and not rethrown, so creating the singleton does not fail
			// here.
			Debug.LogError(e.ToString());

		}
	}



	/// <summary>
	/// Sends the channel's init call with the argument shape its Java method expects. Codes 201,
	/// 206 and 214 parse appId with int.Parse, so a non-numeric appId throws FormatException there.
	/// Codes 203, 204, 206, 214, 217, 218, 223 and 232 do not call SdkFunc.OnInit in this method.
	/// Code 211 calls OnInit without any Java call. Unlisted codes do nothing but log.
	/// </summary>
	public void Init(string appId, string appKey)
	{
		switch (SConfig.sdktype)
		{
			case 201:
				
				jo.Call("SdkInit", int.Parse(appId));
				SdkFunc.Instance.OnInit();
				break;
			case 202:
				
				jo.Call("SdkInit", appId, appKey);
				SdkFunc.Instance.OnInit();
				break;
			case 203:
				
				jo.Call("SdkInit");
				break;
			case 204:
				
				jo.Call("SdkInit", 38112, 538348, 2871, false);
				break;
					
			case 205:
				
				jo.Call("SdkInit", appId, appKey);
				SdkFunc.Instance.OnInit();
				break;
			case 206:
				
				jo.Call("SdkInit", int.Parse(appId), appKey);
				break;
			case 207:
				
				jo.Call("SdkInit", appId, appKey, "901", "1");
				SdkFunc.Instance.OnInit();
				break;
			case 208:
				
				jo.Call("SdkInit");
				SdkFunc.Instance.OnInit();
				break;
			case 209:
				
				jo.Call("SdkInit", appId, appKey);
				SdkFunc.Instance.OnInit();
				break;
			case 210:
				
				jo.Call("SdkInit", appId, appKey);
				SdkFunc.Instance.OnInit();
				break;
			case 211:
				
				SdkFunc.Instance.OnInit();
				break;
			case 212:
				
				jo.Call("SdkInit");
				SdkFunc.Instance.OnInit();
				break;
			case 213:
				
				jo.Call("SdkInit", appKey);
				SdkFunc.Instance.OnInit();
				break;
			case 214:
				
				jo.Call("SdkInit", int.Parse(appId), appKey);
				break;
			case 215:
				
				jo.Call ("SdkInit", appId, appKey);
				SdkFunc.Instance.OnInit ();
				break;
			case 216:
				
				string publicKey = "YOUR_HUAWEI_PAY_PUBLIC_ID";
				string privateKey = "YOUR_HUAWEI_PAY_PRIVATE_ID";
				string appPrivateKey = "YOUR_HUAWEI_APP_PRIVATE_KEY";
				string LPPayPublicKey = "YOUR_HUAWEI_PAY_PUBLIC_KEY";
				string LPPayPrivateKey = "YOUR_HUAWEI_PAY_PRIVATE_KEY";
				string hwCpCode = "Example Games Co., Ltd.";

				string huaweiPayNotifyURL = "http://pay-a.example/pay_huawei.php";
				
				// JNI matches the Java overload by argument count and types, and the Java side
				// reads these eight strings by position, so their order must not change.
				jo.Call("SdkInit", appId, publicKey, privateKey, appPrivateKey, LPPayPublicKey, LPPayPrivateKey, hwCpCode,huaweiPayNotifyURL);
				SdkFunc.Instance.OnInit ();
				break;
			case 217:
				
				jo.Call ("SdkInit",appId);
				break;
			case 218:
				
				// Reads the packetid and signkey entries from SdkFunc's curIdAndKey, so those
				// entries must be filled before Init runs for this code.
				jo.Call ("SdkInit", appId, appKey, SdkFunc.Instance.curIdAndKey["packetid"], SdkFunc.Instance.curIdAndKey["signkey"], 1);
				break;
			case 219:
				
				jo.Call ("SdkInit", appId, appKey);
				SdkFunc.Instance.OnInit ();
				break;
			case 220:
				
				jo.Call ("SdkInit", appId);
				SdkFunc.Instance.OnInit();
				break;
			case 221:
				
				jo.Call ("SdkInit");
				SdkFunc.Instance.OnInit ();
				break;
			case 223:
				
				jo.Call("SdkInit", appId, appKey);
				break;
			case 224:
				
				jo.Call("SdkInit", appId, appKey);
				SdkFunc.Instance.OnInit ();
				break;
			case 225:
				
				jo.Call("SdkInit", appId, appKey);
				SdkFunc.Instance.OnInit ();
				break;
			case 226:
				
				jo.Call("SdkInit", appId, appKey);
				SdkFunc.Instance.OnInit ();
				break;
			case 227:
				
				string rsaPublicKey = "YOUR_LEWAN_RSA_PUBLIC_KEY";
				string rsaPrivateKey = "YOUR_LEWAN_RSA_PRIVATE_KEY";
				string lewanNotifyURL = "http://pay-b.example/pay_lewan.php";
				string lewanChannel = "SD_lewan";
				
				jo.Call("SdkInit", appId, appKey, rsaPublicKey, rsaPrivateKey,lewanChannel ,lewanNotifyURL);
				SdkFunc.Instance.OnInit ();
				break;
			case 228:
				
				jo.Call("SdkInit");
				SdkFunc.Instance.OnInit ();
				break;
			case 229:
				
				string mobileId = "269",oppoKey = "",zoneName = "zslm";
				jo.Call("SdkInit",zoneName, mobileId,oppoKey);
				SdkFunc.Instance.OnInit ();
				break;
			case 230:
				
				jo.Call ("SdkInit");
				// A second init for the analytics layer follows the main SdkInit. The DeviceId
				// query comes after both calls and is cached in MOtherCache.deviceId for later
				// use.
				jo.Call ("SdkInit_ReYun","YOUR_REYUN_APP_KEY_A",SConfig.sdkChannelId_Name);
				SdkFunc.Instance.OnInit();
				MOtherCache.deviceId = jo.Call<string>("DeviceId");
				break;
			case 231:
				
				jo.Call("SdkInit");
				SdkFunc.Instance.OnInit ();
				break;
			case 232:
				
				jo.Call("SdkInit", appId, appKey);
				break;
			case 233:
				
				jo.Call ("SdkInit", appId);
				jo.Call ("SdkInit_ReYun","YOUR_REYUN_APP_KEY_B",SConfig.sdkChannelId_Name);
				SdkFunc.Instance.OnInit();
				MOtherCache.deviceId = jo.Call<string>("DeviceId");
				break;
			case 237:
				
				jo.Call("SdkInit");
				SdkFunc.Instance.OnInit();
				break;
			case 602:
				
				jo.Call("SdkInit");
				SdkFunc.Instance.OnInit();
				break;
		case 802:		
			jo.Call("SdkInit");
			SdkFunc.Instance.OnInit();
			break;
		// Codes 911 to 915 share one path here, as they do in Pay, ShowBar, HideBar and EnterGame.
		case 911:
		case 912:
		case 913:
		case 914:
		case 915:
		{
			
			jo.Call("SdkInit");
			SdkFunc.Instance.OnInit();
			break;
		}
		
		default:
			break;
		}
		// Logged for every code, including codes with no case.
		LUtil.Log("SPlatform_Android--Init!", LUtil.LogType.Normal, false);
	}

	/// <summary>
	/// Only code 230 triggers an automatic login; every other code returns without a call.
	/// </summary>
	public void LoginAuto()
	{
		switch (SConfig.sdktype)
		{
		case 230:
			jo.Call("SdkLoginAuto");
			break;
		}
	}
	/// <summary>
	/// The default sends SdkLogin with no arguments; the listed codes differ only in extra
	/// arguments. For 215, ShowBar runs right after login and, since 215 is also listed there, it
	/// calls SdkShowBar.
	/// </summary>
	public void Login()
	{
		switch (SConfig.sdktype)
		{
		case 215:
			jo.Call ("SdkLogin");
			ShowBar ();
			break;
		case 213:	
			jo.Call ("SdkLogin", true);
			break;
		case 220	:
			jo.Call("SdkLogin");
			break;
		case 230:
			// Passes the platform type held by MTencentInfo, so that value must be set before
			// Login for code 230.
			jo.Call ("SdkLogin", MTencentInfo.Instance.PlatformType);
			break;
		case 233:
			jo.Call ("SdkLogin");
			break;
		case 214:	
			jo.Call ("SdkLogin", "001");
			break;
		
		default:
			jo.Call ("SdkLogin");
			break;
		}	
	}
	
	/// <summary>
	/// The switch has only a default, so every code calls SdkSwitchAccount.
	/// </summary>
	public void SwitchAccount()
	{
		switch (SConfig.sdktype)
		{
		default:
			jo.Call("SdkSwitchAccount");
			break;
		}	
	}
	/// <summary>
	/// Converts price (a double) per channel. (int)price truncates, so 6.5 becomes 6.
	/// (int)(price*100) gives hundredths, so 6.5 becomes 650. Some codes send a float, a string or
	/// the raw double instead. Unlisted codes make no call, so no payment starts for them.
	/// </summary>
	public void Pay(string billNo, string goodsInfo, double price, string productId, string productName, int num, string time, int goodsid, string signature)
	{
		switch (SConfig.sdktype)
		{
		case 201:
			
			jo.Call("SdkPay", productId, productName, billNo);
			break;

		case 202:
			
			jo.Call("SdkPay", billNo, goodsInfo, (int)(price));

			
			break;

		case 205:
			
			jo.Call("SdkPay", billNo, goodsInfo, (int)(price));
			
			break;

		case 203:

			// Role id, nick, uid and access token are read from their singletons at call time, so
			// the role and cache must already be loaded. The price goes out as a string of
			// price*100, so 6 becomes "600".
			jo.Call("SdkPay", billNo, "1", "http://pay-b.example/pay_360.php", productId, productName, LSingleton<MRole>.Instance.eRole.id.ToString(), LSingleton<MRole>.Instance.eRole.nick,
			        "女神雅典娜", (price*100).ToString(), LSingleton<MCacheInfo>.Instance.uid, MOtherCache.Instance.accessToken);
			break;

		case 204:
			
			jo.Call("SdkPay", billNo, (float)price, "http://pay-a.example/pay_uc.php");
			break;

		case 206:
			
			jo.Call("SdkPay",billNo,goodsInfo, productId, productName, price, num);
			
			break;

		case 218:
			// merge_id is cast to int for this code; codes 217, 214 and 227 send it as a string
			// instead.
			jo.Call("SdkPay",(int)LSingleton<MCenterServer>.Instance.GetCurServerInfo().merge_id, billNo, productName, (int)price);
			break;
		case 217:
			
			jo.Call("SdkPay", LSingleton<MCenterServer>.Instance.GetCurServerInfo().merge_id.ToString(), 
			        LSingleton<MRole>.Instance.eActor.id.ToString(), billNo, (int)price);
			break;
		case 223:
			
			jo.Call("SdkPay", (int)LSingleton<MCenterServer>.Instance.GetCurServerInfo().merge_id, billNo, (int)price);
			break;

		case 232:
			
			jo.Call("SdkPay", (int)LSingleton<MCenterServer>.Instance.GetCurServerInfo().merge_id, billNo, (int)price);
			break;

		case 207:
			
			jo.Call("SdkPay", billNo, productName, (float)price);
			break;
		case 209:
			
			jo.Call("SdkPay", billNo, productName, (float)price);
			break;
		case 208:
			
			jo.Call("SdkPay", billNo, (price * 100).ToString(), "0", "");
			break;

		case 210:
			
			jo.Call("SdkPay", billNo, (int)price, productName, goodsInfo);
			break;
			
			
		case 212:
		{
			// Strips every "+" from goodsInfo and productName before the call, so "60+6" becomes
			// "606".
			string filter4 = "+";
			if (goodsInfo.Contains(filter4))
			{
				goodsInfo = goodsInfo.Replace(filter4, "");
			}
			if (productName.Contains(filter4))
			{
				productName = productName.Replace(filter4, "");
			}
			jo.Call("SdkPay", (int)price, goodsInfo, productId, productName, billNo);
			break;
		}
		case 214:
			
			jo.Call("SdkPay", billNo, price.ToString(), productName, 1, productId,LSingleton<MCenterServer>.Instance.GetCurServerInfo().merge_id.ToString());
			break;

        case 215:
            jo.Call("SdkPay", billNo, productId, (int)(price * 100), productName, goodsInfo, "http://pay-a.example/pay_oppo.php", 1);
            break;
			

		case 211:
			jo.Call("SdkPay", billNo, goodsInfo, (int)(price*100));
			break;

			
		case 213:
			 
			jo.Call("SdkPay", billNo, time);
			break;
		case 219:
			
			jo.Call ("SdkPay",billNo, (int)price, "http://pay-a.example/pay_lenovo.php",goodsid);
			break;

		case 216:
			
			// Appends ".00" to the default string form of price, so 6 becomes "6.00".
			jo.Call("SdkPay", billNo, productName, goodsInfo, price.ToString()+".00");
			break;

		case 220:	
			// Codes 220, 230 and 233 send only the token URL held by MTencentInfo; all other Pay
			// arguments go unused.
			jo.Call("SdkPay", MTencentInfo.Instance.tokenUrl);
			break;
		
		case 230:
			jo.Call("SdkPay", MTencentInfo.Instance.tokenUrl);
			break;
		case 233:
			jo.Call("SdkPay", MTencentInfo.Instance.tokenUrl);
			break;

		case 221:
            // Sends two derived amounts: for price 6, (int)(price*100) is 600 and (int)price*10 is
            // 60.
            jo.Call("SdkPay", (int)(price * 100), productName, (int)(price) * 10, billNo, "http://pay-a.example/pay_wanpu.php");
			break;
		case 224:
			
			jo.Call("SdkPay", billNo, (int)price, productName);
			break;

		case 225:
			
			jo.Call("SdkPay", billNo, (int)price, productName);
			break;
		
		case 226:
			
			jo.Call("SdkPay", billNo, (int)price, productName);
			break;
		case 227:
			
			jo.Call("SdkPay", billNo, time,  price.ToString(),productId, LSingleton<MCenterServer>.Instance.GetCurServerInfo().merge_id.ToString());
			break;
		case 228:
			
			jo.Call("SdkPay", billNo, price, productName, goodsInfo, signature);
			break;
		case 237:
			
			jo.Call("SdkPay", billNo, price.ToString(), goodsInfo, productName);
			break;
		
		case 229:		
			
			int payType = 1;
			// payType is fixed at 1, and the price is sent as its string form.
			jo.Call("SdkPay", billNo, price.ToString(), payType);
			break;		
	    case 231:
	        
	        jo.Call("SdkPay", billNo, LSingleton<MCenterServer>.Instance.GetCurServerInfo().merge_id.ToString(),
	            LSingleton<MCenterServer>.Instance.GetCurServerInfo().title, LSingleton<MRole>.Instance.eActor.nick,
	            (int)LSingleton<MRole>.Instance.eActor.level, (int)price);
	        break;
		case 602:
		case 802:		
		{
			// Uses merge_id unless it is zero, then falls back to the server id. For merge_id 0
			// and id 12 the result is "12"; for merge_id 5 it is "5".
			string serverId = LSingleton<MCenterServer>.Instance.GetCurServerInfo().merge_id == 0
				? LSingleton<MCenterServer>.Instance.GetCurServerInfo().id.ToString()
				: LSingleton<MCenterServer>.Instance.GetCurServerInfo().merge_id.ToString();
			jo.Call("SdkPay", serverId, LSingleton<MCenterServer>.Instance.GetCurServerInfo().title,
			        LSingleton<MRole>.Instance.eActor.id.ToString(), LSingleton<MRole>.Instance.eActor.nick);
			break;
		}
			
		case 911:
		case 912:
		case 913:
		case 914:
		case 915:
		{
			
			jo.Call("SdkPay",productId, billNo,LSingleton<MRole>.Instance.eActor.id.ToString(),
			        LSingleton<MCenterServer>.Instance.GetCurServerInfo().merge_id.ToString(),LSingleton<MRole>.Instance.eActor.nick,
			        LSingleton<MRole>.Instance.eActor.level.ToString(),Math.Round(price,2));
			break;
		}		

		default:
			break;
		} 
	}
	
	/// <summary>
	/// Only a default case exists, so every code calls SdkQuit.
	/// </summary>
	public void ShowQuit()
	{
		switch (SConfig.sdktype)
		{
		default:
			jo.Call("SdkQuit");
			break;
		}
		
	}
	
	/// <summary>
	/// Only code 206 forwards the pause flag; the default value true is sent when no argument is
	/// given.
	/// </summary>
	public void ShowPause(bool background = true)
	{
		switch (SConfig.sdktype)
		{
		case 206:
			jo.Call("SdkPause", background);
			break;
		default:
			break;
		}
	}
	
	/// <summary>
	/// Codes 602 and 802 pass the current server title and role nick; every other code calls SdkBBS
	/// with no arguments.
	/// </summary>
	public void ShowBBS()
	{
		switch (SConfig.sdktype)
		{
			case 602:
			jo.Call("SdkBBS", LSingleton<MCenterServer>.Instance.GetCurServerInfo().title, LSingleton<MRole>.Instance.eActor.nick);
			break;
		case 802:
			jo.Call("SdkBBS", LSingleton<MCenterServer>.Instance.GetCurServerInfo().title, LSingleton<MRole>.Instance.eActor.nick);
			break;
		default:
			jo.Call("SdkBBS");
			break;
		}
	}	
	
	/// <summary>
	/// The branches differ in which side is told. 212, 216 and 227 call Java and then
	/// SdkFunc.OnLogOut. 214, 215 and 229 only notify SdkFunc. 210 and the default call Java only.
	/// 202 does nothing.
	/// </summary>
	public void LogOut()
	{
		switch (SConfig.sdktype)
		{
		case 202:
			break;
		case 212:
			
			jo.Call("SdkLogOut");
			SdkFunc.Instance.OnLogOut();
			break;
		case 215:
			
			SdkFunc.Instance.OnLogOut();
			break;
		case 210:
			
			jo.Call("SdkLogOut");
			break;
		case 216:

			jo.Call("SdkLogOut");
			
			
			SdkFunc.Instance.OnLogOut();
			break;
		case 214:
			
			SdkFunc.Instance.OnLogOut();
			break;
		case 227:
			
			jo.Call("SdkLogOut");
			
			
			SdkFunc.Instance.OnLogOut();
			break;
		case 229:
			
			SdkFunc.Instance.OnLogOut();
			
			break;
		default:
			
			jo.Call("SdkLogOut");
				
			break;
		}

	}
	
	/// <summary>
	/// ShowBar and HideBar list the same channel codes; keep both lists matching when a code is
	/// added, or the bar may be shown with no way to hide it.
	/// </summary>
	public void ShowBar()
	{
		switch (SConfig.sdktype)
		{
		case 204:
			jo.Call("SdkShowBar");
			break;
		case 209:
			jo.Call("SdkShowBar");
			break;
		case 218:
			jo.Call("SdkShowBar");
			break;
		case 223:
			jo.Call("SdkShowBar");
			break;
		case 206:
			jo.Call("SdkShowBar");
			break;
		case 215:
			jo.Call("SdkShowBar");
			break;
		case 216:
			jo.Call("SdkShowBar");
			break;
		case 232:
			jo.Call("SdkShowBar");
			break; 
		case 227:
			jo.Call("SdkShowBar");
			break; 
		case 911:
		case 912:
		case 913:
		case 914:
		case 915:
		{
			jo.Call("SdkShowBar");
			break;
		}
		default:
			break;
		}
	}
	
	public void HideBar()
	{

		// Logged on every call, before the code is checked.
		LUtil.Log("HideBar!!!!", LUtil.LogType.Normal, false);
		switch (SConfig.sdktype)
		{
		case 204:
			jo.Call("SdkHideBar");
			break;
		case 209:
			jo.Call("SdkHideBar");
			break;
		case 218:
			jo.Call("SdkHideBar");
			break;
		case 223:
			jo.Call("SdkHideBar");
			break;
		case 206:
			jo.Call("SdkHideBar");
			break;
		case 215:
			jo.Call("SdkHideBar");
			break;
		case 216:
			jo.Call("SdkHideBar");
			break;
		case 232:
			jo.Call("SdkHideBar");
			break; 
		case 227:
			jo.Call("SdkHideBar");
			break; 
		case 911:
		case 912:
		case 913:
		case 914:
		case 915:
		{
			jo.Call("SdkHideBar");
			break;
		}
		default:
			break;
		}
	}
	
	/// <summary>
	/// Reports role data with a per-channel Java method and argument order. zoneId is converted to
	/// a string for the SdkSubmitRoleInfo calls. Codes 230, 233 and 231 parse roleLevel with
	/// int.Parse, so a non-numeric level throws FormatException. The explicit empty cases behave
	/// the same as default.
	/// </summary>
	public void UpExternData(string roleId, string roleName, string roleLevel, int zoneId, string zoneName)
	{
		
		switch (SConfig.sdktype)
		{
			case 204:
				
				jo.Call("SdkUpExternData", roleId, roleName, roleLevel, zoneId, zoneName);
				break;
			case 218:
				
				jo.Call("SdkUpExternData", roleName, roleLevel, zoneId, zoneName);
				break;
		case 224:		
			jo.Call("SdkSubmitRoleInfo", zoneId.ToString(), zoneName, roleId, roleName, roleLevel);
			break;
		case 225:		
			jo.Call("SdkSubmitRoleInfo", zoneId.ToString(), zoneName, roleId, roleName, roleLevel);
			break;
		case 226:		
			jo.Call("SdkSubmitRoleInfo", zoneId.ToString(), zoneName, roleId, roleName, roleLevel);
			break;	
		case 215:
				
			// Fixed code value passed ahead of the zone and role fields for this channel.
			int	priceCode = 1916;

			jo.Call ("SdkSubmitRoleInfo", priceCode, zoneId.ToString(), roleName, roleLevel);
				
			break; 
			case 229:	

				jo.Call ("SdkGetUserInfo", zoneId.ToString(), roleId);
				break;
			case 227:	
				
				jo.Call("SdkUpRoleInfo", roleName, roleLevel, LSingleton<MCenterServer>.Instance.GetCurServerInfo().merge_id.ToString());
				break;
			
			case 230:		
				
				// Asks the center server for registration status first. The analytics login call
				// then goes out only when IsBigVersion(141) is true; EnterGame covers the opposite
				// case.
				LSingleton<CCenterServer>.Instance.SendIsRegist();
				if(SConfig.IsBigVersion(141))
				{
					
					jo.Call("SdkLogin_ReYun", int.Parse(roleLevel), LSingleton<MCenterServer>.Instance.GetCurServerInfo().merge_id.ToString(), MOtherCache.openId);
				}
				break;
			case 233:		
				
				
				LSingleton<CCenterServer>.Instance.SendIsRegist();

				if(SConfig.IsBigVersion(141))
				{	

					jo.Call("SdkLogin_ReYun", int.Parse(roleLevel), LSingleton<MCenterServer>.Instance.GetCurServerInfo().merge_id.ToString(), MOtherCache.openId);
				}
				break;

			case 231:
				jo.Call("SdkUpRoleInfo", LSingleton<MCenterServer>.Instance.GetCurServerInfo().merge_id.ToString(), 
					LSingleton<MCenterServer>.Instance.GetCurServerInfo().title,
				        roleName, int.Parse(roleLevel));
				
				break;
			case 216:
				break;
			case 217:
				break;
			case 219:	
				break;
			case 220:
				break;
			case 221:
				break;
			case 222:		
				break;
			case 223:		
				break;
			case 228:	
				break;
		case 232:			
			break; 				
		default:
			break;
		}
	}

    	/// <summary>
    	/// Has no sdktype check, so any code reaches the analytics register call once the version
    	/// gate passes. openId must already be cached in MOtherCache.
    	/// </summary>
    	public void Rigist_ReYun()
	{
			
		if(SConfig.IsBigVersion(141))
		{			
						
			jo.Call("SdkRegist_ReYun", MOtherCache.openId,LSingleton<MCenterServer>.Instance.GetCurServerInfo().merge_id.ToString());
		}		
	}
    /// <summary>
    /// Only codes 217 and 218 report role creation; there is no default, so other codes make no
    /// call.
    /// </summary>
    public void CreateRole(string roleId, string roleName, string roleLevel, int zoneId, string zoneName)
    {
        switch (SConfig.sdktype)
        {
	        case 217:
				
				jo.Call("SdkCreateRole", zoneId.ToString());
				break;
			case 218:
				
				jo.Call("SdkCreateRole", roleName, roleLevel, zoneId, zoneName);
				break;
	
	
		}		
	}
	
	    /// <summary>
	    /// Calls Java directly for every channel code, with no branching.
	    /// </summary>
	    public void SdkAntiAddictionQuery(string userId, string accessToken)
	{
			
		jo.Call("SdkAntiAddictionQuery", userId, accessToken);
	}

		    public void SdkRealNameRegister(string qihooUserId)
	{
			
		jo.Call("SdkRealNameRegister", qihooUserId);
	}

	/// <summary>
	/// Only code 201 triggers SdkUpdate; other codes do nothing.
	/// </summary>
	public void Upgrade()
	{

		switch (SConfig.sdktype)
		{
		case 201:
			
			jo.Call("SdkUpdate");
			break;
		default:
			

			break;
		}
	}
		/// <summary>
		/// Only code 201 fetches the auth code from Java; other codes return an empty string
		/// without a Java call.
		/// </summary>
		public string AuthCode()
	{

		switch (SConfig.sdktype)
		{
		case 201:
			
			return jo.Call<string>("SdkAuthCode");
		default:
			return "";
		}	
	}

	/// <summary>
	/// UserId, TimeStamp and Sign call Java for every code and return whatever string the Java side
	/// gives back.
	/// </summary>
	public string UserId()
	{
		return jo.Call<string>("SdkUid");
	}
	
	public string TimeStamp()
	{
		return jo.Call<string>("SdkTimeStamp");
	}
	
	public string Sign()
	{
		return jo.Call<string>("SdkSign");
	}
	
	/// <summary>
	/// Tells the channel the player entered the game. For code 230 no Java call is made: role info
	/// goes to the center server only when IsBigVersion(141) is false, the opposite gate from
	/// UpExternData. Codes 911 to 915 send role id, server id, nick and level, followed by an empty
	/// string.
	/// </summary>
	public void EnterGame()
	{
		switch (SConfig.sdktype)
		{


			case 208:

				jo.Call("SdkEnterGame");
				break;
			case 217:

				jo.Call("SdkEnterGame", LSingleton<MCenterServer>.Instance.GetCurServerInfo().merge_id.ToString());
				break;
			case 223:

				jo.Call("SdkEnterGame");
				break;
		case 227:
			jo.Call("SdkEnterGame", LSingleton<MCenterServer>.Instance.GetCurServerInfo().merge_id.ToString());
			break;
		case 230:
			if(!SConfig.IsBigVersion(141))
			{
				LSingleton<CCenterServer>.Instance.SendRoleInfo();
			}
			break;
		case 232:
			jo.Call("SdkEnterGame");
			break;
		case 911:
		case 912:
		case 913:
		case 914:
		case 915:
		{
			jo.Call("SdkEnterGame",LSingleton<MRole>.Instance.eActor.id.ToString(),
			        LSingleton<MCenterServer>.Instance.GetCurServerInfo().merge_id.ToString(),LSingleton<MRole>.Instance.eActor.nick,
			        LSingleton<MRole>.Instance.eActor.level.ToString(),"");
			break;
		}
		default:
			break;
		}
	}

	/// <summary>
	/// ChannelId and ProductCode are not branched; every code queries Java.
	/// </summary>
	public string ChannelId()
	{
		return jo.Call<string>("SdkChannelId");
	}

	public string ProductCode()
	{
		return jo.Call<string>("SdkProductCode");
	}
	
	/// <summary>
	/// ChangeServer, BindAccount and VerifyUserInfo forward a no-argument call for every channel
	/// code.
	/// </summary>
	public void ChangeServer()
	{
		jo.Call("SdkChangeServer");
	}
	
	public void BindAccount()
	{
		jo.Call("SdkBindAccount");
	}
	
	/// <summary>
	/// Returns the boolean from the Java side as is, for every code.
	/// </summary>
	public bool IsGuest()
	{
		return jo.Call<bool>("SdkIsGuest");
	}

	public void VerifyUserInfo()
	{
		jo.Call("SdkVerifyUserInfo");
	}
	
}
