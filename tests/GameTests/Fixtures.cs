using System;
using System.IO;
using System.Text.RegularExpressions;
using Xunit;

// A stand-in shared by the tests of a class (started with the options a subclass gives); each test
// walks its own new users to UIMain.
public class TestStandIn : IDisposable
{
	public readonly Programs Server = new Programs();

	public TestStandIn() : this(new string[0])
	{
	}

	protected TestStandIn(params string[] options)
	{
		Server.StartServer(options);
	}

	// the package's channel (config.txt's sdkPlatform and channel.txt) for the Players started next
	public void SetChannel(int channel)
	{
		string config = Path.Combine(Server.Assets, "StreamingAssets", "config.txt");
		File.WriteAllText(config, Regex.Replace(File.ReadAllText(config), "\"sdkPlatform\": *\\d+", "\"sdkPlatform\": " + channel));
		string channelFile = Path.Combine(Server.Assets, "StreamingAssets", "channel.txt");
		File.WriteAllText(channelFile, Regex.Replace(File.ReadAllText(channelFile), "\"(channelId|platformId)\": *\\d+", m => "\"" + m.Groups[1].Value + "\":" + channel));
	}

	// a new user at UIMain; its account is its name in lower case unless one is given
	public Programs NewUser(string name, string account = null)
	{
		Programs p = new Programs(Server, account ?? name.ToLowerInvariant());
		Assert.Contains("CreateUI:UIMain", p.ToMainScreen(name));
		p.Send("wait 2");
		return p;
	}

	public void Dispose()
	{
		Server.Dispose();
	}
}

// One new user on a stand-in of its own (started with the options a subclass gives), walked to
// UIMain and shared by the tests of a class.
public class OneUser : IDisposable
{
	public readonly Programs Programs = new Programs();

	protected OneUser(string name, params string[] options)
	{
		Programs.StartServer(options);
		Assert.Contains("CreateUI:UIMain", Programs.ToMainScreen(name));
		Programs.Send("wait 2");
	}

	public string Screen(params string[] commands)
	{
		return Fixtures.Screen(Programs, commands);
	}

	public void Dispose()
	{
		Programs.Send("quit");
		Programs.FinishPlayer();
		Programs.Dispose();
	}
}

// Two players on one stand-in (started with the options a subclass gives), each in the main city:
// Alice (account player1) and Bob (player2).
public class TwoPlayers : IDisposable
{
	public readonly Programs Alice = new Programs();
	public readonly Programs Bob;

	public TwoPlayers() : this(new string[0])
	{
	}

	protected TwoPlayers(params string[] options)
	{
		Alice.StartServer(options);
		Bob = new Programs(Alice, "player2");
		Alice.ToMainScreen("Alice");
		Bob.ToMainScreen("Bob");
	}

	public void Dispose()
	{
		foreach (Programs p in new[] { Alice, Bob })
		{
			try
			{
				p.Send("quit");
				p.FinishPlayer();
			}
			catch (Exception)
			{
			}
		}
		Alice.Dispose();
	}
}

// The screen as the Player prints it, for the tests of several classes.
public static class Fixtures
{
	// Runs the commands, then `screen`, and returns what the Player printed up to its end (the
	// usage line an unknown command prints marks it).
	public static string Screen(Programs p, params string[] commands)
	{
		p.Send(commands);
		p.Send("screen", "end");
		return p.Next("commands: screen", 60).Replace("\r", "");
	}

	// Sends the commands, then `screen`, and returns what the Player printed up to text; the rest
	// of that screen is read past (an unknown command's usage line ends it), so the next call sees
	// only what comes after.
	public static string ScreenUpTo(Programs p, string text, params string[] commands)
	{
		p.Send(commands);
		p.Send("wait 0.2", "screen", "?");
		string shown = p.Next(text, 30).Replace("\r", "");
		Assert.True(shown.Contains(text), "no \"" + text + "\" in:\n" + shown);
		p.Next("commands: screen |", 30);
		return shown;
	}

	// Takes screens, every so many seconds of the Player's time, until one shows text (a reply
	// that comes when it comes: the guild war's phases on the stand-in's clock, another Player's
	// answer), for at most the given seconds.
	public static string ScreenUntil(Programs p, string text, int seconds, double every = 2)
	{
		DateTime end = DateTime.Now.AddSeconds(seconds);
		while (true)
		{
			p.Send("wait 0.2", "screen", "?");
			string shown = p.Next("commands: screen |", 30).Replace("\r", "");
			if (shown.Contains(text) || DateTime.Now > end)
			{
				Assert.True(shown.Contains(text), "no \"" + text + "\" in:\n" + shown);
				return shown;
			}
			p.Send("wait " + every.ToString(System.Globalization.CultureInfo.InvariantCulture));
		}
	}

	// Opens the chat from UIMain's chat strip, sliding the strip out first when a screen opened
	// before has put it away.
	public static void OpenChat(Programs p)
	{
		string shown = ScreenUpTo(p, "[None_3301_-1_-1]");
		if (!shown.Substring(shown.LastIndexOf("window MainBase/UIMain")).Contains("[None_1010_-1_-1]"))
		{
			p.Send("click None_1016_1057_-1");
		}
		p.Send("click None_1010_-1_-1", "wait 1");
	}

	// A GM line in the chat sets the role's level (the social side's command); the chat is closed
	// again.
	public static void SetLevel(Programs p, int level)
	{
		Gm(p, "level " + level);
	}

	// A GM line typed after '@' in the chat (`level N`, `day N`); the chat is closed again.
	public static void Gm(Programs p, string line)
	{
		OpenChat(p);
		p.Send("type @" + line, "click send", "wait 1");
		ScreenUpTo(p, "window MainBase/UIMain", "click None_3222_-1_-1", "wait 0.5");
	}
}
