// Stand-in for the Java side of the Android device: the activity of the channel's platform SDK and
// the game's small Java helpers. The SDK calls the chosen channel makes (init, login, logout,
// switch account, the SDK's own server choice and verification, guest check and account bind,
// toolbar) are answered as a device would, by UnitySendMessage to the SdkCallBack component on
// "Main Camera"; the user id and session are made from UserName. Payment always answers unpaid
// (PayFail). Every Sdk* call is logged as "[device] Method(args)", so the user centre, role reports
// and pause the game sends are seen with their values. SetSharedPreferences values are kept in the
// persistent folder (SharedPreferences.txt), where the device's notice service reads them; the
// accounts bound on this device are kept beside them (BoundAccounts.txt). The other helpers
// (KillOtherProcess, sd card, package info, memory info, shake, ...) do nothing and return default
// values.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Net.Http;
using System.Threading;
using UnityEngine;

public class AndroidJavaSide : IJavaSide
{
	// The account the platform "logs in"; the Player may set it before login or an account switch.
	public string UserName = "player1";

	// The channel (SConfig.sdktype); 0 = read it from StreamingAssets config.txt and channel.txt
	// the way SConfig does.
	public int Channel;

	private AndroidJavaObject activity;

	// What the game stored with SetSharedPreferences, as the device keeps it.
	public readonly Dictionary<string, string> Preferences = new Dictionary<string, string>();

	// The accounts bound on this device (no longer guests).
	private readonly HashSet<string> bound = new HashSet<string>();

	// The server the SDK's own server choice holds (channels that choose the server in the SDK).
	private int sdkServer;

	public AndroidJavaSide()
	{
		foreach (string line in ReadLines("SharedPreferences.txt"))
		{
			int eq = line.IndexOf('=');
			if (eq > 0)
			{
				Preferences[Uri.UnescapeDataString(line.Substring(0, eq))] = Uri.UnescapeDataString(line.Substring(eq + 1));
			}
		}
		bound.UnionWith(ReadLines("BoundAccounts.txt"));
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
		if (method.StartsWith("Sdk"))
		{
			Console.WriteLine("[device] " + method + "(" + string.Join(", ", Array.ConvertAll(args, a => Convert.ToString(a, System.Globalization.CultureInfo.InvariantCulture))) + ")");
		}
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
				if (channel == 602 || channel == 802)
				{
					// These channels' SDK chooses the server: the session is its JSON.
					AnswerWithServer("LoginSuccess", false);
				}
				else
				{
					UnitySendMessage("Main Camera", "LoginSuccess", LoginSession(channel));
				}
				break;
			case "SdkVerifyUserInfo":
				AnswerWithServer("VerifyUserInfoSuccess", false);
				break;
			case "SdkChangeServer":
				AnswerWithServer("ChangeServerSuccess", true);
				break;
			case "SdkIsGuest":
				return !bound.Contains(UserName);
			case "SdkBindAccount":
				if (bound.Contains(UserName))
				{
					UnitySendMessage("Main Camera", "BindFail", "already bound");
				}
				else
				{
					bound.Add(UserName);
					File.WriteAllLines(StorePath("BoundAccounts.txt"), bound);
					UnitySendMessage("Main Camera", "BindSuccess", UserName);
				}
				break;
			case "SdkShowBar":
				UnitySendMessage("Main Camera", "ShowBarSuccess", "");
				break;
			case "SdkHideBar":
				UnitySendMessage("Main Camera", "HideBarSuccess", "");
				break;
			case "SetSharedPreferences":
				{
					string key = Convert.ToString(args[0]);
					string value = Convert.ToString(args[1]);
					Console.WriteLine("[device] preferences " + key + " = " + value);
					Preferences[key] = value;
					List<string> lines = new List<string>();
					foreach (KeyValuePair<string, string> p in Preferences)
					{
						lines.Add(Uri.EscapeDataString(p.Key) + "=" + Uri.EscapeDataString(p.Value));
					}
					File.WriteAllLines(StorePath("SharedPreferences.txt"), lines);
				}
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

	// The SDK asks the game's center server (config.txt's UrlCenterServer) for its servers and
	// answers with the one it holds, in the JSON SdkCallBack reads: at first the recommended one;
	// with next the one after it in the list, as its server picker would.
	private void AnswerWithServer(string callback, bool next)
	{
		Hashtable config = ReadJson("config.txt");
		Hashtable urls = config[Convert.ToString(config["SwitchKey"])] as Hashtable;
		string center = Convert.ToString(urls["UrlCenterServer"]);
		string user = UserId;
		int current = sdkServer;
		Thread t = new Thread(() =>
		{
			Hashtable chosen;
			using (HttpClient http = new HttpClient())
			{
				string act = current == 0 && !next ? "getRecommendServer" : "getServerList&page=1";
				string reply = http.GetStringAsync(center + "?act=" + act + "&user_id=" + Uri.EscapeDataString(user)).Result;
				Hashtable param = (MiniJSON.jsonDecode(reply) as Hashtable)["param"] as Hashtable;
				chosen = param["recommendServer"] as Hashtable;
				if (chosen == null)
				{
					ArrayList list = param["serverList"] as ArrayList;
					int at = list.Count - 1;
					while (at > 0 && Convert.ToInt32((list[at] as Hashtable)["server_id"]) != current)
					{
						at--;
					}
					chosen = list[next ? (at + 1) % list.Count : at] as Hashtable;
				}
			}
			sdkServer = Convert.ToInt32(chosen["server_id"]);
			Hashtable answer = new Hashtable();
			answer["userid"] = user;
			answer["serverid"] = chosen["server_id"];
			answer["mergeid"] = chosen["merge_id"];
			answer["servername"] = chosen["server_title"];
			answer["serveraddress"] = chosen["server_ip"];
			answer["serverport"] = chosen["server_port"];
			UnitySendMessage("Main Camera", callback, MiniJSON.jsonEncode(answer));
		});
		t.IsBackground = true;
		t.Start();
	}

	private static string StorePath(string name)
	{
		return Path.Combine(Application.persistentDataPath, name);
	}

	private static string[] ReadLines(string name)
	{
		return File.Exists(StorePath(name)) ? File.ReadAllLines(StorePath(name)) : new string[0];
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
