/*
 * Runs the game launcher end to end against a local server, then checks the player's log and its
 * persistent folder. Each test opens a Programs scope and starts the server and player in the
 * order its scenario needs. It waits for a marker line in the player's log, then ends the player
 * and inspects the full log.
 */
using System.IO;
using Xunit;

// The launcher's job, from the Player's start: config, center server, versions, libraries, plug-in.
public class LauncherTests
{
	[Fact]
	public void StartsTheGameLibraryFromTheCenterServersCdn()
	{
		using (Programs programs = new Programs())
		{
			programs.StartServer();
			programs.StartPlayer();
			// Blocks until the plug-in reports it has finished, so FinishPlayer's log includes the
			// whole start-up.
			programs.PlayerLogOnce("StartGamePlugin end", 90);
			string log = programs.FinishPlayer();

			Assert.Contains("act=getCenterUrl", log);
			Assert.Contains("AppConf.UrlCDN_Platform_Switch_Dir: http://127.0.0.1:" + programs.HttpPort + "/cdn/android/s1/", log);
			Assert.Contains("start plugin, full_name: GameLib.a:StartGamePlugin", log);
			Assert.True(File.Exists(Path.Combine(programs.Persistent, "GameLib.a")));
			Assert.Contains("\"dllVersion\":\"1\"", File.ReadAllText(Path.Combine(programs.Persistent, "Version.txt")));
		}
	}

	[Fact]
	public void DownloadsANewerDllZipAndLoadsTheLibrariesFromThePersistentFolder()
	{
		using (Programs programs = new Programs())
		{
			// Makes the server offer a newer library version, so the player must fetch dll2.zip
			// and record dllVersion 2.
			programs.StartServer("--dll-version", "2");
			programs.StartPlayer();
			programs.PlayerLogOnce("StartGamePlugin end", 90);
			string log = programs.FinishPlayer();

			Assert.Contains("dll2.zip", log);
			Assert.Contains("start plugin, full_name: GameLib.a:StartGamePlugin", log);
			Assert.Contains("\"dllVersion\":\"2\"", File.ReadAllText(Path.Combine(programs.Persistent, "Version.txt")));
		}
	}

	[Fact]
	public void ShowsTheNetErrorTipAndRetriesWhenTheCenterServerIsDown()
	{
		using (Programs programs = new Programs())
		{
			// The player starts before any server, so its center request fails and the error tip
			// appears.
			programs.StartPlayer();
			programs.Send("wait 2", "screen");
			string shown = programs.PlayerLogOnce("gui: 确定", 60);
			Assert.Contains("gui: 网络连接失败，请检查网络后重试", shown);
			Assert.DoesNotContain("start plugin", shown);

			programs.StartServer();
			// The server is now up, so confirming the tip makes the retry reach it and start the
			// plug-in.
			programs.Send("click 确定", "wait 10", "quit");
			string log = programs.FinishPlayer();
			Assert.Contains("start plugin, full_name: GameLib.a:StartGamePlugin", log);
		}
	}
}
