using System;
using System.Globalization;
using System.IO;
using System.Text.RegularExpressions;
using Xunit;

// The device and its platform SDK: account bind and user centre, role reports, pause, push notices
// and the game log, each through the Player on one shared stand-in. The channel is the package's
// (config.txt's sdkPlatform and channel.txt), set before each Player starts; each test has its own
// accounts and device (persistent folder).
public class DeviceTests : IClassFixture<TestStandIn>
{
	readonly TestStandIn standIn;

	public DeviceTests(TestStandIn standIn)
	{
		this.standIn = standIn;
	}

	[Fact]
	public void TheBindButtonOfAGuestAndTheLoginScreensUserCentreReachTheChannelsSdk()
	{
		// channel 602: a guest gets the bind button on UIMain; the SDK binds and the button goes
		Programs guest = Device("guest602", 602);
		guest.ToMainScreen("Binder");
		guest.Send("wait 1", "screen", "click zalmevia_bind", "wait 0.3", "screen", "quit");
		string log = guest.FinishPlayer();
		int bind = log.IndexOf("[device] SdkBindAccount()");
		Assert.True(bind > 0);
		Assert.Contains("button: zalmevia_bind", log.Substring(0, bind));
		string after = log.Substring(bind);
		Assert.Contains("window PanelBase/error tips\n  label: zalmevia_BindSuccess", after.Replace("\r", ""));
		Assert.DoesNotContain("button: zalmevia_bind", after);

		// the bound account is no guest on its next login: no bind button
		guest.StartPlayer();
		guest.Next("CreateUI:UILogin", 90);
		guest.Send("wait 1", "click landing_login");
		guest.Next("CreateUI:UISelectedRole", 60);
		guest.Send("wait 3", "click landing_login");
		guest.Next("CreateUI:UIMain", 90);
		guest.Send("wait 1", "screen", "quit");
		string again = guest.FinishPlayer();
		Assert.Contains("[device] SdkIsGuest()", again);
		Assert.Contains("window MainBase/UIMain", again);
		Assert.DoesNotContain("zalmevia_bind", again);

		// channel 217 has the user centre (BBS) link on the login screen
		Programs forum = Device("forum217", 217);
		forum.StartPlayer();
		forum.Next("CreateUI:UILogin", 90);
		forum.Send("wait 1", "screen", "click click_bbs", "wait 0.3", "quit");
		string login = forum.FinishPlayer();
		int bbs = login.IndexOf("[device] SdkBBS()");
		Assert.True(bbs > 0);
		Assert.Contains("button: click_bbs", login.Substring(0, bbs));
	}

	[Fact]
	public void CreatingARoleAndEnteringTheGameAreReportedToTheSdkWithTheRolesValues()
	{
		// channel 218 reports a new role and each entry with name, level, zone and zone name
		Programs reporter = Device("reporter218", 218);
		reporter.ToMainScreen("Reporter");
		reporter.Send("quit");
		string log = reporter.FinishPlayer();
		int created = log.IndexOf("[device] SdkCreateRole(Reporter, 1, 1, S1)");
		int entered = log.IndexOf("[device] SdkUpExternData(Reporter, 1, 1, S1)");
		Assert.True(created > 0 && entered > created);

		// entering an old role is not reported as a new one
		reporter.StartPlayer();
		reporter.Next("CreateUI:UILogin", 90);
		reporter.Send("wait 1", "click landing_login");
		reporter.Next("CreateUI:UISelectedRole", 60);
		reporter.Send("wait 3", "click landing_login");
		reporter.Next("CreateUI:UIMain", 90);
		reporter.Send("wait 0.5", "quit");
		string again = reporter.FinishPlayer();
		Assert.Contains("[device] SdkUpExternData(Reporter, 1, 1, S1)", again);
		Assert.DoesNotContain("SdkCreateRole", again);
	}

	[Fact]
	public void GoingToTheBackgroundStopsABattleButNotTheCityAndUpdatesTheNotices()
	{
		Programs sleeper = Device("sleeper", 202);
		sleeper.StartPlayer();
		sleeper.Next("CreateUI:UILogin", 90);
		// on the login screen: no battle to stop, the notices are written
		sleeper.Send("wait 1", "pause 1", "wait 0.5", "screen", "click landing_login");
		string login = sleeper.Next("CreateUI:UICreateRole", 60);
		sleeper.Send("wait 3", "type Sleeper", "click landing_login");
		// the new role's opening is skipped to the city, as Programs.ToMainScreen does
		sleeper.Next("CreateUI:UIBattle\n", 90);
		sleeper.Send("wait 2", "click skip");
		sleeper.Next("CreateUI:UIMain", 90);
		if (sleeper.Next("CreateUI:UISignin", 5).Contains("CreateUI:UISignin"))
		{
			sleeper.Send("wait 1", "click None_3222_-1_-1", "wait 1");
		}
		// in the city (no battle field) the notices are written, and nothing is stopped or told the server
		int from = standIn.Server.ServerLog().Length;
		sleeper.Send("wait 1", "pause 2", "wait 0.5", "screen", "mark");
		string city = sleeper.Next("| quit", 60);
		Assert.Contains("[device] preferences push_count = 7", login);
		Assert.Contains("window UIBase/UILogin", login);
		Assert.DoesNotContain("UIBattleStop", login);
		Assert.Contains("[device] preferences push_count = 7", city.Substring(city.IndexOf("[device] to the background")));
		Assert.Contains("window MainBase/UIMain", city);
		Assert.DoesNotContain("UIBattleStop", city);
		Assert.DoesNotContain("<- 11020 ", standIn.Server.ServerLog().Substring(from));

		// in a battle (the stage door's first stage) the pause opens the battle stop menu and tells the
		// server (MSG_PAUSE_ID); a second pause while paused opens none; continue tells it again
		sleeper.Send("tap 100");
		sleeper.Next("CreateUI:UIBattleChoose", 30);
		string list = "";
		for (int i = 0; i < 30 && !list.Contains("[1001]"); i++)
		{
			sleeper.Send("wait 1", "screen", "mark");
			list = sleeper.Next("| quit", 30);
		}
		sleeper.Send("click 1001", "wait 1", "click tiaozhan");
		sleeper.Next("CreateUI:UIBattle\n", 60);
		sleeper.Send("wait 1", "pause 2", "wait 0.5", "pause 1", "wait 0.5", "screen", "click battle_continue", "wait 0.5", "screen", "quit");
		string battle = sleeper.FinishPlayer();
		battle = battle.Substring(battle.LastIndexOf("CreateUI:UIBattle\n"));
		int stopped = battle.IndexOf("CreateUI:UIBattleStop");
		Assert.True(stopped > 0);
		Assert.Equal(stopped, battle.LastIndexOf("CreateUI:UIBattleStop"));
		Assert.Contains("button: battle_continue", battle.Substring(stopped));
		// continue closes it: the menu is on the first screen only, the battle on both
		Assert.Single(Regex.Matches(battle, "window UIBase/UIBattleStop"));
		Assert.Equal(2, Regex.Matches(battle, "window MainBase/UIBattle\n").Count);
		Assert.Equal(2, Regex.Matches(standIn.Server.ServerLog().Substring(from), "<- 11020 ").Count);
		Assert.DoesNotContain("OnTimeOut", city + battle);
	}

	[Fact]
	public void ThePushInfoTheServerSendsAndTheGamesOwnNoticesAreKeptOnTheDevice()
	{
		Programs noticed = Device("noticed", 202);
		noticed.ToMainScreen("Noticed");
		noticed.Send("wait 1", "notices", "pause 1", "wait 0.5", "notices", "quit");
		string log = noticed.FinishPlayer();
		string tomorrow = DateTime.Today.AddDays(1).AddHours(10).ToString("yyyy-MM-dd HH:mm", CultureInfo.InvariantCulture);
		string afterTomorrow = DateTime.Today.AddDays(2).AddHours(10).ToString("yyyy-MM-dd HH:mm", CultureInfo.InvariantCulture);
		int first = log.IndexOf("[device] notices:");
		int second = log.IndexOf("[device] notices:", first + 1);
		Assert.True(first > 0 && second > first);
		// on entering: the server's slot for a role made today; full stamina has none (time -1)
		string entered = log.Substring(first, second - first);
		Assert.Contains("[device] notice 7 at " + tomorrow + ": pdesc7", entered);
		Assert.DoesNotContain("notice 6", entered);
		Assert.DoesNotContain("notice 3", entered);
		// in the background the game adds its title, count and its return notice
		string paused = log.Substring(second);
		Assert.Contains("[device] notices: title ", paused);
		Assert.Contains(", count 7", paused);
		Assert.Contains("[device] notice 3 at " + afterTomorrow + ": pdesc3", paused);
		Assert.Contains("[device] notice 7 at " + tomorrow + ": pdesc7", paused);

		// the device still holds them when the game starts again
		noticed.StartPlayer();
		noticed.Next("CreateUI:UILogin", 90);
		noticed.Send("notices", "quit");
		string kept = noticed.FinishPlayer();
		Assert.Contains("[device] notice 3 at " + afterTomorrow + ": pdesc3", kept);
		Assert.Contains("[device] notice 7 at " + tomorrow + ": pdesc7", kept);
	}

	[Fact]
	public void TheGameLogReachesTheSinkWithTheRolesValuesAndLoginMilestonesOncePerDevice()
	{
		Programs logger = Device("logger", 202);
		int from = standIn.Server.ServerLog().Length;
		logger.ToMainScreen("Logger");
		logger.Send("wait 1", "quit");
		logger.FinishPlayer();
		string first = standIn.Server.ServerLog().Substring(from);
		Assert.Matches("func=gameOffLog role \\d+ Logger server 1: enter_scene_start 1000", first);
		Assert.Contains(": start_game", first);
		Assert.Contains(": create_role_end", first);

		// the same device again: the role's actions are logged, the milestones are not sent twice
		from = standIn.Server.ServerLog().Length;
		logger.StartPlayer();
		logger.Next("CreateUI:UILogin", 90);
		logger.Send("wait 1", "click landing_login");
		logger.Next("CreateUI:UISelectedRole", 60);
		logger.Send("wait 3", "click landing_login");
		logger.Next("CreateUI:UIMain", 90);
		logger.Send("wait 1", "quit");
		logger.FinishPlayer();
		string again = standIn.Server.ServerLog().Substring(from);
		Assert.Matches("func=gameOffLog role \\d+ Logger server 1: enter_scene_start 1000", again);
		Assert.DoesNotContain("func=gamePrvLog", again);
	}

	// a Player with its own account and device on the shared stand-in, its package set to the channel
	Programs Device(string account, int channel)
	{
		standIn.SetChannel(channel);
		return new Programs(standIn.Server, account);
	}
}
