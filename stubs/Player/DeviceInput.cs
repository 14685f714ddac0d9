// Stands in for the device around the game: the Player's `pause <seconds>` sends the app to the
// background and back, and `notices` reads the notices the device's notice service holds (what
// the game stored with SetSharedPreferences: title, push_count, time<i> in ms since 1970, desc<i>).
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Threading;
using UnityEngine;

public static partial class PlayerMain
{
	// In the background Unity runs no frames; it tells every behaviour on leaving and on coming
	// back (OnApplicationFocus, OnApplicationPause), in the order Android's activity does.
	static void Command_pause(string arg)
	{
		float seconds = arg.Length == 0 ? 5f : float.Parse(arg, CultureInfo.InvariantCulture);
		Console.WriteLine("[device] to the background for " + seconds + " s");
		SendToAll("OnApplicationFocus", false);
		SendToAll("OnApplicationPause", true);
		Thread.Sleep((int)(seconds * 1000));
		Console.WriteLine("[device] back to the foreground");
		SendToAll("OnApplicationPause", false);
		SendToAll("OnApplicationFocus", true);
	}

	static void Command_notices(string arg)
	{
		Dictionary<string, string> prefs = ((AndroidJavaSide)JavaSide.Current).Preferences;
		string title;
		string count;
		prefs.TryGetValue("title", out title);
		prefs.TryGetValue("push_count", out count);
		Console.WriteLine("[device] notices: title " + title + ", count " + count);
		for (int i = 0; prefs.ContainsKey("time" + i) || i < 8; i++)
		{
			string time;
			string desc;
			if (!prefs.TryGetValue("time" + i, out time))
			{
				continue;
			}
			prefs.TryGetValue("desc" + i, out desc);
			// to the nearest minute
			double ms = double.Parse(time, CultureInfo.InvariantCulture);
			string when = ms < 253402300800000 ? DateTimeOffset.FromUnixTimeMilliseconds((long)ms + 30000).LocalDateTime.ToString("yyyy-MM-dd HH:mm", CultureInfo.InvariantCulture) : "never";
			Console.WriteLine("[device] notice " + i + " at " + when + ": " + desc);
		}
	}

	static void SendToAll(string message, bool value)
	{
		foreach (GameObject go in EngineHost.AllObjects)
		{
			if (go.activeInHierarchy)
			{
				go.SendMessage(message, value, SendMessageOptions.DontRequireReceiver);
			}
		}
	}
}
