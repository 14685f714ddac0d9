using System;
using System.Collections.Generic;
using System.IO;
using Xunit;

// One stand-in and one Player at UIMain, shared by the tests of the class.
public sealed class MainScreenRun : IDisposable
{
	public readonly Programs Programs = new Programs();

	public MainScreenRun()
	{
		Programs.StartServer();
		Programs.ToMainScreen("Main");
		Programs.Send("wait 2");
	}

	// Runs the commands, then `screen`, and returns what the Player printed up to its end (the
	// usage line an unknown command prints marks it).
	public string Screen(params string[] commands)
	{
		Programs.Send(commands);
		Programs.Send("screen", "end");
		return Programs.Next("commands: screen", 60).Replace("\r", "");
	}

	public void Dispose()
	{
		Programs.Send("quit");
		Programs.FinishPlayer();
		Programs.Dispose();
	}
}

// The main screen's function buttons, from Function.csv and the open functions the stand-in sends.
public class MainScreenTests : IClassFixture<MainScreenRun>
{
	readonly MainScreenRun run;

	public MainScreenTests(MainScreenRun run)
	{
		this.run = run;
	}

	// Function.csv rows: id, title, main_pos, isInitOpen.
	static List<string[]> Functions()
	{
		List<string[]> rows = new List<string[]>();
		string[] lines = File.ReadAllLines(Path.Combine(Programs.Root, "Assets", "StreamingAssets", "asset", "csv", "Function.csv"));
		List<string> head = new List<string>(lines[0].Split(','));
		for (int i = 1; i < lines.Length; i++)
		{
			string[] c = lines[i].Split(',');
			if (c.Length < head.Count) continue;
			rows.Add(new[] { c[head.IndexOf("id")], c[head.IndexOf("title")], c[head.IndexOf("main_pos")], c[head.IndexOf("isInitOpen")] });
		}
		return rows;
	}

	[Fact]
	public void EachOpenFunctionWithAPlaceHasItsTitledButtonAndOpensItsScreen()
	{
		// the top row at once, the rest in the slide-out panel its handle opens
		string screen = run.Screen("click None_1049_-1_-1", "wait 0.5");
		int shown = 0;
		foreach (string[] f in Functions())
		{
			bool placed = int.Parse(f[2]) > 0 && f[3] == "1";
			Assert.True(placed == screen.Contains("button: " + f[1] + "  [None_"), f[1]);
			shown += placed ? 1 : 0;
		}
		Assert.True(shown >= 10);

		Assert.Contains("window UIBase/UISystem", run.Screen("click 设置", "wait 1"));
		run.Screen("click None_3222_-1_-1", "wait 1");
		Assert.Contains("window UIBase/UIActivityEnter", run.Screen("click 活动入口", "wait 1"));
		run.Screen("click None_3222_-1_-1", "wait 1");

		// a new role has no partner: the button only tells so
		string tip = run.Screen("click None_1049_-1_-1", "wait 0.5", "click 侍魂", "wait 0.3");
		Assert.Contains("window PanelBase/error tips\n  label: Tips: 先打开侍魂界面,召唤一个侍魂吧", tip);
		Assert.DoesNotContain("CreateUI:UIPartner", tip);
	}
}
