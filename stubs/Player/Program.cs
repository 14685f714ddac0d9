// Stands in for the host part of Unity: the player program that opens the launch scene and runs
// its frames. The touch screen is replaced by commands on standard input, one per line:
//   screen | click <label text or object name> | type <text> | wait <seconds> | quit
// Arguments: <persistent data folder> [<Assets folder>, by default the repository's]
// [--account <name>: the account the device's platform SDK logs in, player1 by default].
// A command a job needs beyond these is a static Command_<verb>(string arg) of this class, in a file
// of its own.
using System;
using System.Collections.Concurrent;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Reflection;
using System.Threading;
using UnityEngine;

public static partial class PlayerMain
{
	const float FrameSeconds = 1f / 30f;

	static int Main(string[] args)
	{
		string account = null;
		int at = Array.IndexOf(args, "--account");
		if (at >= 0 && at + 1 < args.Length)
		{
			account = args[at + 1];
			args = Array.FindAll(args, a => a != "--account" && a != account);
		}
		string persistent = args.Length > 0 ? Path.GetFullPath(args[0]) : Path.Combine(Path.GetTempPath(), "player-data");
		Directory.CreateDirectory(persistent);
		Start(args.Length > 1 ? Path.GetFullPath(args[1]) : FindAssets(), persistent);
		if (account != null)
		{
			((AndroidJavaSide)JavaSide.Current).UserName = account;
		}

		BlockingCollection<string> commands = new BlockingCollection<string>();
		Thread reader = new Thread(() =>
		{
			string line;
			while ((line = Console.In.ReadLine()) != null)
			{
				commands.Add(line);
			}
			commands.CompleteAdding();
		});
		reader.IsBackground = true;
		reader.Start();

		while (true)
		{
			string line;
			if (!commands.TryTake(out line, (int)(FrameSeconds * 1000)))
			{
				if (commands.IsCompleted || EngineHost.QuitRequested)
				{
					return 0;
				}
				Frame();
				continue;
			}
			if (!Run(line.Trim()) || EngineHost.QuitRequested)
			{
				return 0;
			}
		}
	}

	// The launch scene: a camera tagged MainCamera named "Main Camera" that carries the launcher,
	// and the object the game's story movies are played on.
	public static void Start(string assetsPath, string persistentDataPath)
	{
		EngineHost.Init(assetsPath, persistentDataPath);
		JavaSide.Current = new AndroidJavaSide();
		GameObject cameraObj = new GameObject("Main Camera");
		cameraObj.tag = "MainCamera";
		cameraObj.AddComponent<Camera>();
		new GameObject("NpcMovie");
		cameraObj.AddComponent<StartGame>();
	}

	// Runs one command; false when the player should stop.
	public static bool Run(string line)
	{
		int space = line.IndexOf(' ');
		string verb = space < 0 ? line : line.Substring(0, space);
		string arg = space < 0 ? string.Empty : line.Substring(space + 1).Trim();
		switch (verb)
		{
			case "":
				return true;
			case "screen":
				Console.WriteLine(UIScreen.Describe() + GuiTexts());
				return true;
			case "click":
				if (!UIScreen.Click(arg) && !ClickGui(arg))
				{
					Console.WriteLine("click: nothing named " + arg);
				}
				Frame();
				return true;
			case "type":
				if (!UIScreen.Type(arg))
				{
					Console.WriteLine("type: no input field");
				}
				Frame();
				return true;
			case "wait":
				Wait(float.Parse(arg, CultureInfo.InvariantCulture));
				return true;
			case "quit":
				return false;
			default:
				MethodInfo command = typeof(PlayerMain).GetMethod("Command_" + verb, BindingFlags.Static | BindingFlags.NonPublic | BindingFlags.Public);
				if (command == null)
				{
					Console.WriteLine("commands: screen | click <text or name> | type <text> | wait <seconds> | quit");
					return true;
				}
				command.Invoke(null, new object[] { arg });
				Frame();
				return true;
		}
	}

	public static void Wait(float seconds)
	{
		Stopwatch clock = Stopwatch.StartNew();
		while (clock.Elapsed.TotalSeconds < seconds && !EngineHost.QuitRequested)
		{
			Frame();
			Thread.Sleep((int)(FrameSeconds * 1000));
		}
	}

	public static void Frame()
	{
		EngineHost.Frame(FrameSeconds);
	}

	// The launcher's own screen is drawn with GUIText and GUITexture, outside NGUI.
	static string GuiTexts()
	{
		string text = string.Empty;
		foreach (GameObject go in EngineHost.AllObjects)
		{
			GUIText label = go.GetComponent<GUIText>();
			if (label != null && go.activeInHierarchy && !string.IsNullOrEmpty(label.text))
			{
				text += "  gui: " + label.text + " (" + go.name + ")\n";
			}
		}
		return text;
	}

	// A GUIText or GUITexture sits at a viewport position; the tap is a mouse release there.
	static bool ClickGui(string target)
	{
		foreach (GameObject go in EngineHost.AllObjects)
		{
			GUIText label = go.GetComponent<GUIText>();
			bool named = go.name == target || (label != null && label.text == target);
			if (!named || !go.activeInHierarchy || (label == null && go.GetComponent<GUITexture>() == null))
			{
				continue;
			}
			Vector3 pos = go.transform.position;
			Input.SimulateMouseUp(new Vector3(pos.x * Screen.width, pos.y * Screen.height, 0));
			return true;
		}
		return false;
	}

	// Assets/ of the repository: the first folder above the program that holds Game.sln.
	static string FindAssets()
	{
		foreach (string start in new[] { AppContext.BaseDirectory, Directory.GetCurrentDirectory() })
		{
			for (DirectoryInfo dir = new DirectoryInfo(start); dir != null; dir = dir.Parent)
			{
				if (File.Exists(Path.Combine(dir.FullName, "Game.sln")))
				{
					return Path.Combine(dir.FullName, "Assets");
				}
			}
		}
		return Path.GetFullPath("Assets");
	}
}
