using System;
using System.Collections.Generic;
using System.IO;
using System.Text.RegularExpressions;
using Xunit;
using static Fixtures;

// One stand-in and one Player at UIMain, shared by the tests of the class.
public sealed class MainScreenRun : OneUser
{
	public MainScreenRun() : base("Main")
	{
	}
}

// The main screen: its function buttons, the hubs, settings.
public class MainScreenTests : IClassFixture<MainScreenRun>
{
	readonly MainScreenRun run;

	// each test starts on UIMain: what an earlier one left open is closed
	public MainScreenTests(MainScreenRun run)
	{
		this.run = run;
		Back(run.Programs);
	}

	// Closes the window opened from UIMain by its close button (one of two icons).
	public static string Back(Programs programs)
	{
		return Screen(programs, "click None_3222_-1_-1", "click None_3056_-1_-1", "wait 1");
	}

	// Function.csv rows: id, title, main_pos, isInitOpen.
	static Dictionary<int, string[]> Functions()
	{
		Dictionary<int, string[]> rows = new Dictionary<int, string[]>();
		string[] lines = File.ReadAllLines(Path.Combine(Programs.Root, "Assets", "StreamingAssets", "asset", "csv", "Function.csv"));
		List<string> head = new List<string>(lines[0].Split(','));
		for (int i = 1; i < lines.Length; i++)
		{
			string[] c = lines[i].Split(',');
			if (c.Length < head.Count) continue;
			rows[int.Parse(c[0])] = new[] { c[0], c[head.IndexOf("title")], c[head.IndexOf("main_pos")], c[head.IndexOf("isInitOpen")] };
		}
		return rows;
	}

	[Fact]
	public void EachOpenFunctionWithAPlaceHasItsTitledButtonAndOpensItsScreen()
	{
		// the top row at once, the rest in the slide-out panel its handle opens
		string screen = run.Screen("click None_1049_-1_-1", "wait 0.5");
		int shown = 0;
		foreach (string[] f in Functions().Values)
		{
			bool placed = int.Parse(f[2]) > 0 && f[3] == "1";
			Assert.True(placed == screen.Contains("button: " + f[1] + "  [None_"), f[1]);
			shown += placed ? 1 : 0;
		}
		Assert.True(shown >= 10);

		Assert.Contains("window UIBase/UISystem", run.Screen("click 设置", "wait 1"));
		Back(run.Programs);
		Assert.Contains("window UIBase/UIActivityEnter", run.Screen("click 活动入口", "wait 1"));
		Back(run.Programs);

		// a new role has no partner: the button only tells so
		string tip = run.Screen("click None_1049_-1_-1", "wait 0.5", "click 侍魂", "wait 0.3");
		Assert.Contains("window PanelBase/error tips\n  label: Tips: 先打开侍魂界面,召唤一个侍魂吧", tip);
		Assert.DoesNotContain("CreateUI:UIPartner", tip);
	}

	[Fact]
	public void TheHubsListTheirOpenFunctionsAndEachCardOpensItsFunction()
	{
		Dictionary<int, string[]> f = Functions();
		// the battle button (no label) opens the battle hub: its nine modes, titled from the table
		string battle = run.Screen("click None_3301_-1_-1", "wait 1");
		Assert.Contains("window UIBase/UIBattleEnter", battle);
		foreach (int id in new[] { 35, 34, 40, 36, 37, 39, 41, 33, 42 })
		{
			Assert.Contains("label: " + f[id][1] + "\n  button: opentime / all_day  [None_33" + id + "_-1_-1]", battle);
		}
		Assert.Contains("window UIBase/UIQualifying", run.Screen("click None_3334_-1_-1", "wait 1"));
		Back(run.Programs);
		Assert.Contains("window UIBase/UIWarFame", run.Screen("click None_3301_-1_-1", "wait 1", "click None_3341_-1_-1", "wait 1"));
		Back(run.Programs);

		// the activity hub: sign-in, daily, star-soul tasks, Venus love, fame hall
		string activity = run.Screen("click 活动入口", "wait 1");
		Assert.Contains("window UIBase/UIActivityEnter", activity);
		foreach (int id in new[] { 27, 28, 29, 30, 31 })
		{
			Assert.Contains("label: " + f[id][1] + "\n  button: [None_33" + id + "_-1_-1]", activity);
		}
		Assert.Contains("window UIBase/UIStarSoulTask", run.Screen("click None_3329_-1_-1", "wait 1"));
		Back(run.Programs);
		Assert.Contains("window UIBase/UIFameHall", run.Screen("click 活动入口", "wait 1", "click None_3331_-1_-1", "wait 1"));
		Back(run.Programs);
	}

	[Fact]
	public void SettingsStayAfterARestartChangeRoleGoesToLoginAndQuitEndsTheProgram()
	{
		Programs player = new Programs(run.Programs, "settings");
		player.ToMainScreen("Setter");
		// music, sound, graphics and view: each press shows its other state
		string set = Screen(player, "wait 2", "click None_1049_-1_-1", "wait 0.5", "click 设置", "wait 1");
		Assert.Contains("button: system0  [None_1047_3203_-1]\n", set);
		set = Screen(player, "click system0", "click system1", "click system4", "click system5", "wait 0.5");
		Assert.Contains("button: system0  [None_1047_3203_-1] (shows icon_3210)", set);
		Assert.Contains("button: system1  [None_1047_3204_-1] (shows icon_3211)", set);
		Assert.Contains("button: system4  [None_1047_3207_-1] (shows icon_3212)", set);
		Assert.Contains("button: system5  [None_1047_3208_-1] (shows icon_3214)", set);
		// unstuck while not stuck: the code's message, the role stays
		Assert.Contains("window PanelBase/error tips\n  label: not_errorpos", Screen(player, "click system2", "wait 0.3"));
		// quit asks first, then the program ends through Application.Quit
		Assert.Contains("window ErrorBase/UIHintWindow", Screen(player, "click system8", "wait 0.5"));
		player.Send("click 确定", "wait 1");
		Assert.Contains("Application.Quit", player.FinishPlayer());

		// the same device again: the settings read back as they were left
		player.StartPlayer();
		player.Next("CreateUI:UILogin", 90);
		player.Send("wait 1", "click landing_login");
		player.Next("CreateUI:UISelectedRole", 60);
		player.Send("wait 2", "click landing_login");
		player.Next("CreateUI:UIMain", 90);
		set = Screen(player, "wait 2", "click None_1049_-1_-1", "wait 0.5", "click 设置", "wait 1");
		// the role selection went with its scene
		Assert.DoesNotContain("window UIBase/UISelectedRole", set);
		foreach (string shown in new[] { "system0  [None_1047_3210_-1]", "system1  [None_1047_3211_-1]", "system4  [None_1047_3212_-1]", "system5  [None_1047_3214_-1]" })
		{
			Assert.Contains("button: " + shown + "\n", set);
		}
		// change role: back to the login screen, made and listed once
		string login = Screen(player, "click system3", "wait 3");
		Assert.Single(Regex.Matches(login, "CreateUI:UILogin"));
		Assert.Single(Regex.Matches(login, "window UIBase/UILogin"));
		// the role selection the login opens again shows the role's model with no fault each frame
		string select = Screen(player, "click landing_login", "wait 3");
		Assert.Contains("window UIBase/UISelectedRole", select);
		Assert.DoesNotContain("Exception", select);
		player.Send("quit");
		player.FinishPlayer();
	}

	[Fact]
	public void ThePowerUpGuideShowsWhatTheWornGearCanGainAndEachRowJumpsToItsTab()
	{
		// with nothing worn the guide has nothing to show and closes at once
		string none = run.Screen("click 我要变强", "wait 1");
		Assert.Contains("CreateUI:UIUpAblity", none);
		Assert.DoesNotContain("window UIBase/UIUpAblity", none);

		// wear the helm and the ring from the bag
		run.Screen("click None_1049_-1_-1", "click 背包", "wait 1", "click None_6007_41003_6032", "wait 0.5", "click equipBtn", "wait 0.5",
			"click None_6007_41031_6032", "wait 0.5", "click equipBtn", "wait 0.5");
		Back(run.Programs);

		// the first row with a gain is forging (UpAblity.csv row 4), its button opens the forge tab
		string forge = run.Screen("click 我要变强", "wait 1");
		Assert.Contains("window UIBase/UIUpAblity", forge);
		Assert.Contains("label: 装备锻造到10级\n  label: upAblity_count_1 10 0 6\n", forge);
		Assert.Contains("label: 1singleLvl\n", forge);
		string tab = run.Screen("click upAblity_4", "wait 1.5");
		Assert.Contains("window UIBase/UIEquipment", tab);
		Assert.Contains("button: EquipmentText2  [None_3014_-1_-1] (shows icon_3015)", tab);
		Back(run.Programs);

		// the next row is starring up (row 1), which opens the star-up tab
		string star = run.Screen("click 我要变强", "wait 1", "click None_3063_-1_-1", "wait 1");
		Assert.Contains("label: 装备升到1星\n  label: upAblity_count_2 1 0 6\n", star);
		Assert.Contains("label: 0single_star\n", star);
		tab = run.Screen("click upAblity_5", "wait 1.5");
		Assert.Contains("window UIBase/UIEquipment", tab);
		Assert.Contains("button: EquipmentText0  [None_3014_-1_-1] (shows icon_3015)", tab);
		Back(run.Programs);
	}

	// how many item-source requests the stand-in has had
	int TrackRequests()
	{
		return System.Text.RegularExpressions.Regex.Matches(run.Programs.ServerLog(), "<- 10039 ").Count;
	}

	[Fact]
	public void TrackingAnItemListsItsSourcesFromTheTableAndEachOpenRowGoesThere()
	{
		// the wing's feather (UIWing's cost button): its sources from TrackItem.csv; the first stage
		// is open to a new role (10 runs left today), the purgatory floor (after the first stage's
		// scene) and the second stage not yet
		string wing = run.Screen("click None_1049_-1_-1", "click 背包", "wait 1", "click funcWing", "wait 1.5", "click Cost", "wait 1.5");
		Assert.Contains("window TipsBase/UITrackItem", wing);
		Assert.Contains("label: Wing Feather\n  label: ItemAccess\n  button: track_item_hunter  [one line]\n  button: track_item_team  [one line]\n"
			+ "  button: left_bracketcommonright_bracketscene_stage_1(10/10)  [one line]\n  label: Ember GateLv1 dailytask_label_lock\n"
			+ "  label: left_bracketcommonright_bracketscene_stage_2 dailytask_label_lock\n", wing);
		string team = run.Screen("click track_item_team", "wait 1.5");
		Assert.Contains("CreateUI:UIHuntdevil", team);
		Assert.Contains("window UIBase/UIHuntdevil", team);
		Back(run.Programs);

		// cotton (UIRes on the dress lottery): other sources, the star-soul row opens its tasks
		string dress = run.Screen("click None_1049_-1_-1", "click 背包", "wait 1", "click funcFashion", "wait 0.5", "click SuitText17", "wait 0.5",
			"click Lucky Robe", "wait 0.5", "click SuitText34", "wait 1.5");
		Assert.Contains("window UIBase/UIRotateDress", dress);
		int asked = TrackRequests();
		// gold cotton has no row in TrackItem.csv: the code asks nothing and shows nothing
		string none = run.Screen("click 0", "wait 1");
		Assert.DoesNotContain("UITrackItem", none);
		Assert.Equal(asked, TrackRequests());
		string cotton = run.Screen("click None_1054_-1_-1", "wait 1.5");
		Assert.Contains("label: Cotton\n  label: ItemAccess\n  button: track_item_credit  [one line]\n  button: track_item_starSoul  [one line]\n"
			+ "  button: track_item_openbox  [one line]\n  button: left_bracketcommonright_bracketscene_stage_1(10/10)  [one line]\n", cotton);
		Assert.Equal(asked + 1, TrackRequests());
		Assert.Contains("window UIBase/UIStarSoulTask", run.Screen("click track_item_starSoul", "wait 1.5"));
		Back(run.Programs);

		// the credit row: the arena's exchange tab, ExchangeTable.csv's goods, greyed for a role
		// with no credit
		run.Screen("click None_1049_-1_-1", "click 背包", "wait 1", "click funcFashion", "wait 0.5", "click SuitText17", "wait 0.5",
			"click Lucky Robe", "wait 0.5", "click SuitText34", "wait 1.5", "click None_1054_-1_-1", "wait 1.5");
		string credit = run.Screen("click track_item_credit", "wait 2");
		Assert.Contains("button: QualifyingText2  [None_3014_-1_-1] (shows icon_3015)", credit);
		Assert.Contains("button: Cotton / limited_price: / 10  [None_6007_100601013_-1]\n  label: Cotton\n  label: limited_price:\n  label: 10\n"
			+ "  label: partner_duihuan\n  button: Wing Feather / limited_price: / 20 / QualifyingExchageText1 rank3  [", credit);
		// the rank the stand-in's reply gives (the tab shows 0 until then)
		Assert.Matches(@"label: SelfRank:\n  label: [1-9]\n", credit);
		Back(run.Programs);
	}

	// The credit row's goods: a second role wins credit in the arena (10, MilitaryExploits.csv's win
	// row), buys the cotton it can pay, the feather it cannot stays greyed and sends nothing.
	[Fact]
	public void TheCreditRowsGoodsAreBoughtWithArenaCreditAndTooLittleCreditLeavesOneGreyed()
	{
		Programs player = new Programs(run.Programs, "credit");
		player.ToMainScreen("Creditor");
		player.Send("wait 2", "click 净界祈福");
		player.Next("CreateUI:UIQualifying", 30);
		player.Send("wait 2", "click challengerObj", "wait 1");
		player.Next("CreateUI:UIQualifyingPrepare", 30);
		player.Send("click tiaozhan");
		player.Next("CreateUI:UIBattle\n", 60);
		player.Send("wait 2");
		for (int i = 0; i < 8; i++)
		{
			player.Send("click None_12015_1640001_12016", "wait 1.5");
		}
		player.Next("CreateUI:UIBattleDone", 60);
		player.Send("wait 8", "click go_back_city");
		player.Next("CreateUI:UIQualifying", 60);
		string shop = Screen(player, "wait 2", "click None_3056_-1_-1", "wait 1", "click None_1049_-1_-1", "click 背包", "wait 1", "click funcFashion", "wait 0.5",
			"click SuitText17", "wait 0.5", "click Lucky Robe", "wait 0.5", "click SuitText34", "wait 1.5", "click None_1054_-1_-1", "wait 1.5",
			"click track_item_credit", "wait 2");
		Assert.Contains("label: 10\n  button: partner_duihuan  [None_3072_3075_16003]\n  button: Wing Feather", shop);
		Assert.Contains("label: 20\n  label: QualifyingExchageText1 rank3\n  label: partner_duihuan\n", shop);
		Assert.Contains("button: 10  [None_1053_-1_-1]", shop);

		Assert.Contains("label: ExchangeText1 10 Cotton", Screen(player, "click partner_duihuan", "wait 1"));
		string bought = Screen(player, "click 确定", "wait 2");
		Assert.Contains("label: 10\n  label: partner_duihuan\n  button: Wing Feather", bought);
		Assert.Contains("button: 0  [None_1053_-1_-1]", bought);
		Assert.DoesNotContain("UIHintWindow", Screen(player, "click partner_duihuan", "wait 1"));
		Assert.Contains("button: 1  [None_6007_100601013_6032]", Screen(player, "click None_3056_-1_-1", "wait 1", "click None_1049_-1_-1", "click 背包", "wait 1.5"));
		Assert.Single(System.Text.RegularExpressions.Regex.Matches(run.Programs.ServerLog(), "<- 10120 "));
		player.Send("quit");
		player.FinishPlayer();
	}

	[Fact]
	public void EnteringTheCityWithTheSignInPendingChainsIntoTheSignInScreen()
	{
		Programs player = new Programs(run.Programs, "notice");
		// the stand-in pushes the day's sign-in once the role is in the world, here in its opening;
		// its first entry into the city goes on from the notice's step to the sign-in screen (which
		// the walk to the main screen closes)
		string entered = player.ToMainScreen("Noticed");
		Assert.Contains("CreateUI:UISignin", entered.Substring(entered.IndexOf("CreateUI:UIMain")));
		player.Send("quit");
		player.FinishPlayer();
	}
}
