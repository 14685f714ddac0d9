// Stands in for the device around the game: the Player's `pause <seconds>` sends the app to the
// background and back.
using System;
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
