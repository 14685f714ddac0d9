// Stand-in for the Java side of the Android device: the activity of the channel's platform SDK and
// the game's small Java helpers. The SDK calls the chosen channel makes (init, login, logout,
// switch account) are answered as a device would, by UnitySendMessage to the SdkCallBack
// component on "Main Camera"; the user id and session are made from UserName. Payment always
// answers unpaid (PayFail). Role reports, toolbars, quit dialogs and the other helpers
// (KillOtherProcess, sd card, package info, memory info, shake, ...) do nothing and return
// default values.
using System;
using System.Collections;
using System.IO;
using UnityEngine;

public class AndroidJavaSide : IJavaSide
{
	// The account the platform "logs in"; the Player may set it before login or an account switch.
	public string UserName = "player1";

	// The channel (SConfig.sdktype); 0 = read it from StreamingAssets config.txt and channel.txt
	// the way SConfig does.
	public int Channel;

	private AndroidJavaObject activity;

	public AndroidJavaSide()
	{
	}

	public string UserId
	{
		get { return UserName; }
	}

	public string Session
	{
		get { return "session_" + UserName; }
	}

	public void Construct(AndroidJavaObject obj, object[] args)
	{
	}

	public object Call(AndroidJavaObject obj, string method, object[] args, Type returnType, bool isStatic)
	{
		int channel = GetChannel();
		switch (method)
		{
			case "SdkInit":
				// These channels wait for the platform's init callback; the others call OnInit
				// themselves right after SdkInit.
				if (channel == 203 || channel == 204 || channel == 206 || channel == 214 || channel == 217
					|| channel == 218 || channel == 223 || channel == 232)
				{
					UnitySendMessage("Main Camera", "InitSuccess", "");
				}
				break;
			case "SdkLogin":
			case "SdkLoginAuto":
				UnitySendMessage("Main Camera", "LoginSuccess", LoginSession(channel));
				break;
			case "SdkLogOut":
				// These channels run OnLogOut themselves after the Java call.
				if (channel != 212 && channel != 216 && channel != 227)
				{
					UnitySendMessage("Main Camera", "LoginOutSuccess", "");
				}
				break;
			case "SdkSwitchAccount":
				UnitySendMessage("Main Camera", "SwitchAccountSuccess", Session);
				break;
			case "SdkPay":
				// the platform's pay sheet, shown as a line; it is never paid
				Console.WriteLine("[device] SdkPay " + string.Join(" | ", Array.ConvertAll(args ?? new object[0], a => Convert.ToString(a))) + ": unpaid");
				UnitySendMessage("Main Camera", "PayFail", "unpaid");
				break;
			case "SdkUid":
				return UserId;
			case "SdkTimeStamp":
				return ((long)(DateTime.UtcNow - new DateTime(1970, 1, 1)).TotalSeconds).ToString();
			case "DeviceId":
				return "device_" + UserName;
		}
		return DefaultOf(returnType, method);
	}

	public object Get(AndroidJavaObject obj, string field, Type type, bool isStatic)
	{
		if (field == "currentActivity")
		{
			if (activity == null)
			{
				activity = new AndroidJavaObject("com.unity3d.player.UnityPlayerActivity");
			}
			return activity;
		}
		return DefaultOf(type, field);
	}

	// The session string as the channel's SdkCallBack.LoginSuccess case reads it.
	private string LoginSession(int channel)
	{
		switch (channel)
		{
			case 214:
			case 215:
			case 911:
			case 912:
			case 913:
			case 914:
			case 915:
				// uid|server id|session
				return UserId + "|1|" + Session;
			case 229:
				// usercode|uid|token
				return Session + "|" + UserId + "|" + Session;
			default:
				return Session;
		}
	}

	private object DefaultOf(Type type, string name)
	{
		if (type == null || type == typeof(void))
		{
			return null;
		}
		if (type == typeof(string))
		{
			return "";
		}
		if (type == typeof(AndroidJavaObject))
		{
			return new AndroidJavaObject(name);
		}
		return type.IsValueType ? Activator.CreateInstance(type) : null;
	}

	private int GetChannel()
	{
		if (Channel != 0)
		{
			return Channel;
		}
		Hashtable config = ReadJson("config.txt");
		Hashtable channelFile = ReadJson("channel.txt");
		int result = config != null && config["sdkPlatform"] != null ? Convert.ToInt32(config["sdkPlatform"]) : 0;
		if (channelFile != null && channelFile["platformId"] != null && channelFile["channelId"] != null
			&& Convert.ToInt32(channelFile["channelId"]) == result)
		{
			result = Convert.ToInt32(channelFile["platformId"]);
		}
		Channel = result;
		return result;
	}

	private static Hashtable ReadJson(string name)
	{
		string path = Path.Combine(Application.streamingAssetsPath, name);
		if (!File.Exists(path))
		{
			return null;
		}
		return MiniJSON.jsonDecode(File.ReadAllText(path)) as Hashtable;
	}

	private static void UnitySendMessage(string objectName, string method, string arg)
	{
		EngineHost.RunOnMainThread(() =>
		{
			GameObject target = GameObject.Find(objectName);
			if (target != null)
			{
				target.SendMessage(method, arg);
			}
		});
	}
}
