using System;
using Xunit;

// One new user on one stand-in for the hero jobs: each test opens its screen from UIMain and
// closes it again.
public class HeroesRun : IDisposable
{
	public readonly Programs Programs = new Programs();

	public HeroesRun() : this(new string[0])
	{
	}

	protected HeroesRun(string[] serverOptions)
	{
		Programs.StartServer(serverOptions);
		Assert.Contains("CreateUI:UIMain", Programs.ToMainScreen("Hero"));
		Programs.Send("wait 2");
	}

	// runs the commands, then prints the screen; what the Player printed meanwhile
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

// A new user on a stand-in whose new roles start with 5734 exp: level 10, the last of ExpLvl.csv,
// with 1234 exp over it.
public sealed class HeroesAtTheLevelCapRun : HeroesRun
{
	public HeroesAtTheLevelCapRun() : base(new[] { "--role-exp", "5734" })
	{
	}
}

public class HeroesTests : IClassFixture<HeroesRun>
{
	readonly HeroesRun run;

	public HeroesTests(HeroesRun run)
	{
		this.run = run;
	}

	// UIRoleSkill from the function panel: the career's five skills; two are upgraded for spirit
	// and two equipped in the first slot; the ex skill asks a higher level and the code says so
	[Fact]
	public void SkillsAreUpgradedAndEquippedAndTheExSkillWantsALevel()
	{
		string s = run.Screen("click None_1049_-1_-1", "wait 1", "click 技能", "wait 2");
		Assert.Contains("window UIBase/UIRoleSkill", s);
		foreach (string id in new[] { "1102", "1104", "1106", "1107", "1108" })
		{
			Assert.Contains("button: skill_" + id + "  [" + id + "]", s);
		}
		Assert.Contains("button: skill_1102 / 1  [None_12011_-1_-1]", s);
		Assert.Contains("label: 300/100", s);

		s = run.Screen("click 1102&1&100&0", "wait 1");
		Assert.Contains("button: skill_1102 / 2  [None_12011_-1_-1]", s);
		Assert.Contains("label: current_lv2effect:", s);
		Assert.Contains("label: 200/200", s);
		s = run.Screen("click 1104", "click 1104&1&100&0", "wait 1");
		Assert.Contains("button: skill_1104 / 2  [None_12011_-1_-1]", s);
		Assert.Contains("label: 100/200", s);

		s = run.Screen("click skill_peizhi", "click skill_1107", "click None_12015_12012_12012", "wait 1");
		Assert.Contains("button: skill_set / skill_1 1 : / skill_1107 / skill_1 2 : / skill_1104 / skill_1 3 : / skill_1106", s);
		s = run.Screen("click skill_1108", "click None_12015_12012_12012", "wait 1");
		Assert.Contains("button: skill_set / skill_1 1 : / skill_1108 / skill_1 2 : / skill_1104 / skill_1 3 : / skill_1106", s);

		s = run.Screen("click skill2", "wait 1", "click skill_shengjiWushuang", "wait 0.3");
		Assert.Contains("window PanelBase/error tips\n  label: lv_need", s);
		Assert.Contains("label: current_lv1effect:\n  label: skill_1103_desc\n", s);
		run.Screen("click None_3056_-1_-1", "wait 1");
	}
}

public class HeroesTestsAtTheLevelCap : IClassFixture<HeroesAtTheLevelCapRun>
{
	readonly HeroesRun run;

	public HeroesTestsAtTheLevelCap(HeroesAtTheLevelCapRun run)
	{
		this.run = run;
	}

	// At the cap the stand-in offers the exchange: its widget replaces the level on UIMain and opens
	// UIExpExchange, which trades the 1230 of 1234 exp for 123 gold; with 4 exp left the code gives
	// the button nothing to do
	[Fact]
	public void TheExpExchangeTradesTheExpOverTheCapForGold()
	{
		string s = run.Screen("wait 1");
		Assert.Contains("button: [None_10089_10090_-1]", s);
		Assert.DoesNotContain("[None_3100_-1_-1]", s);
		s = run.Screen("click None_10089_10090_-1", "wait 1");
		Assert.Contains("window UIBase/UIExpExchange", s);
		Assert.Contains("button: 1234  [None_6072_6071_6073]", s);
		Assert.Contains("label: 1230\n  label: 123\n", s);
		int gold = Gold(s);

		s = run.Screen("click expexchange3", "wait 1");
		Assert.Contains("label: expexchange5 123\n", s);
		Assert.Contains("button: 4  [None_6072_6071_6073]", s);
		Assert.Contains("label: 0\n  label: 0\n", s);
		Assert.Equal(gold + 123, Gold(s));

		s = run.Screen("click expexchange3", "wait 1");
		Assert.DoesNotContain("expexchange5", s);
		Assert.Contains("button: 4  [None_6072_6071_6073]", s);
		Assert.Equal(gold + 123, Gold(s));
		run.Screen("click None_3222_-1_-1", "wait 0.5");
	}

	// the gold UIMain shows (its first money label after the stamina)
	static int Gold(string screen)
	{
		string main = screen.Substring(screen.LastIndexOf("window MainBase/UIMain"));
		System.Text.RegularExpressions.Match m = System.Text.RegularExpressions.Regex.Match(main, "button: [0-9]+/[0-9]+  \\[None_1053_-1_-1\\][^\\[]*\\[None_1054_-1_-1\\]\\n  button: ([0-9]+)  \\[None_1053");
		Assert.True(m.Success, main);
		return int.Parse(m.Groups[1].Value);
	}
}

// The VIP jobs on a run of their own: the badge that costs too much leaves the code's message box,
// whose button leads to the recharge screens.
public class HeroesTestsOfTheVip : IClassFixture<HeroesRun>
{
	readonly HeroesRun run;

	public HeroesTestsOfTheVip(HeroesRun run)
	{
		this.run = run;
	}

	// The VIP icon: UIVip shows level 0 and the tiers' privileges, and offers the trial; the trial
	// opens its button on UIMain, counting down, which opens UIVipTasteEnd; with the trial's level
	// two badges are activated for diamonds, and the third costs more than are left
	[Fact]
	public void TheVipTrialCountsDownOnTheMainScreenAndBadgesActivate()
	{
		string s = run.Screen("click None_1017_1015_-1", "wait 2");
		Assert.Contains("window UIBase/UIVip", s);
		Assert.Contains("label: 0/100\n", s);
		Assert.Contains("label: vip_1_1\n  label: vip_1_2\n", s);
		Assert.Contains("window PanelBase/Button\n  button: VIPTest", s);

		s = run.Screen("click VIPTest", "wait 2");
		Assert.DoesNotContain("window UIBase/UIVip", s);
		Assert.Matches("button: 00: 29: 5[0-9]  \\[None_-1_3345_-1\\]", s);
		string first = System.Text.RegularExpressions.Regex.Match(s, "00: 29: 5[0-9]").Value;
		s = run.Screen("wait 2");
		string later = System.Text.RegularExpressions.Regex.Match(s, "00: 29: [0-9][0-9]  \\[None_-1_3345").Value;
		Assert.True(string.CompareOrdinal(later, first) < 0, first + " then " + later);
		s = run.Screen("click None_-1_3345_-1", "wait 1");
		Assert.Contains("window UIBase/UIVipTasteEnd", s);
		Assert.Contains("button: VIPTaste25  [None_3074_-1_-1]", s);

		s = run.Screen("click None_3222_-1_-1", "wait 1", "click None_3111_-1_-1", "wait 2", "click None_6050_6051_-1", "wait 1");
		Assert.Contains("button: vipbadge_1 / vipbadge2 / hp : +100  [None_6050_6051_-1]", s);
		Assert.Contains("button: vipbadge_2 / vipbadge1 / patk : +10  [None_6050_6052_-1]", s);
		s = run.Screen("click vipbadge5", "wait 0.5");
		Assert.Contains("label: vipbadge6 20\n", s);
		s = run.Screen("click 确定", "wait 1");
		Assert.Contains("button: vipbadge_2 / vipbadge2 / patk : +10  [None_6050_6052_-1]", s);
		s = run.Screen("click vipbadge5", "wait 0.5", "click 确定", "wait 1");
		Assert.Contains("button: vipbadge_3 / vipbadge2 / pdef : +10  [None_6050_6053_-1]", s);
		Assert.Contains("button: 50  [None_1053_-1_-1]", s);
		s = run.Screen("click vipbadge5", "wait 0.5", "click 确定", "wait 1");
		Assert.Contains("window ErrorBase/UIMessageBox (blocks the layers behind)\n  label: cost_judge_diamondA\n  label: cost_judge_diamond\n", s);
		Assert.Contains("button: vipbadge_3 / vipbadge2 / pdef : +10  [None_6050_6053_-1]", s);
	}
}
