using System;
using Xunit;

// One new user on one stand-in for the hero jobs: each test opens its screen from UIMain and
// closes it again.
public class HeroesRun : OneUser
{
	public HeroesRun() : base("Hero")
	{
	}

	protected HeroesRun(string[] serverOptions) : base("Hero", serverOptions)
	{
	}
}

// A new user on a stand-in whose new roles start with 20234 exp: level 20, the last of ExpLvl.csv,
// with 1234 exp over it.
public sealed class HeroesAtTheLevelCapRun : HeroesRun
{
	public HeroesAtTheLevelCapRun() : base(new[] { "--role-exp", "20234" })
	{
	}
}

// A new user on a stand-in whose new roles start with 4500 exp: level 10 of ExpLvl.csv's 20, the
// level the partner is trained to.
public sealed class HeroesAtLevelTenRun : HeroesRun
{
	public HeroesAtLevelTenRun() : base(new[] { "--role-exp", "4500" })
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

	// UIHerosoulEx from the function panel: two common summons paid in tickets give different souls
	// (the first gives the role its partner); one soul absorbs another and levels; two chapter souls
	// are bought with star souls while the third waits for its stage; advancing asks the soul's
	// level limit, then the partner's level
	[Fact]
	public void HeroSoulsAreSummonedMergedAndBoughtAndAdvancingWantsTheLevels()
	{
		string s = run.Screen("click None_1049_-1_-1", "wait 1", "click None_1047_3314_-1", "wait 2");
		Assert.Contains("window UIBase/UIHerosoulEx", s);
		Assert.Contains("button: 300  [None_1053_3076_-1]", s);
		Assert.Contains("button: 100cs_exchangeable / soul_7001  [None_3063_-1_-1]", s);

		s = run.Screen("click herosoul_text4 1", "wait 2");
		Assert.Contains("label: herosoul_text5 1\n", s);
		Assert.Contains("button: soul_7001  [None_5004_3130_-1]", s);
		s = run.Screen("click None_3056_-1_-1", "wait 0.5", "click soul_button_back", "wait 0.5",
			"click None_1049_-1_-1", "wait 1", "click None_1047_3314_-1", "wait 2");
		Assert.Contains("button: 200  [None_1053_3076_-1]", s);
		s = run.Screen("click herosoul_text4 2", "wait 2");
		Assert.Contains("label: herosoul_text5 2\n", s);
		Assert.Contains("button: soul_7002  [None_5004_3130_-1]", s);
		run.Screen("click None_3056_-1_-1", "wait 0.5", "click soul_button_back", "wait 0.5");

		s = run.Screen("click None_1049_-1_-1", "wait 1", "click None_1047_3314_-1", "wait 2", "click partner_table_4", "wait 1",
			"click soul_7001 / 1 / force: / 330", "wait 0.5", "click soul_7002", "wait 0.5", "click SoulMerge", "wait 1");
		Assert.Contains("label: herosoul_tips5 soul_7001 150", s);
		Assert.Contains("button: soul_7001 / exp_slidercolon_Chain / herosoul_level / herosoul_level / Lv.2  [None_9050_-1_-1]", s);

		s = run.Screen("click partner_table_5", "wait 1", "click soul_7001 / 1 / force: / 330", "wait 0.5", "click SoulAdvance", "wait 0.3");
		Assert.Contains("window PanelBase/error tips\n  label: soul_stage35 2\n", s);
		s = run.Screen("click soul_7001 / 2 / force: / 360", "wait 0.5", "click SoulAdvance", "wait 0.3");
		Assert.Contains("window PanelBase/error tips\n  label: soul_stage36 10\n", s);
		Assert.Contains("label: PartnerAdvance3 1\n", s);

		s = run.Screen("click herosoul_text14", "wait 1", "click cs_exchange", "wait 0.5", "click 确定", "wait 1");
		Assert.Contains("label: QualifyingExchageSuccess", s);
		Assert.Contains("button: cs_exchange_have_buy  [None_3072_-1_-1] (disabled)", s);
		Assert.Contains("button: 200  [None_1053_-1_-1]\n  label: 200", s);
		s = run.Screen("click None_3063_-1_-1", "wait 1", "click cs_exchange", "wait 0.5", "click 确定", "wait 1");
		Assert.Contains("label: soul_7002\n", s);
		Assert.Contains("button: 0  [None_1053_-1_-1]\n  label: 0", s);
		s = run.Screen("click None_3063_-1_-1", "wait 1");
		Assert.Contains("button: cs_exchange  [None_3072_-1_-1] (disabled)", s);
		Assert.Contains("label: cs_exchange_level_notpass chapter_3 scene_stage_1(common)", s);
		// the view tab: the 1-star souls, on its one page
		s = run.Screen("click herosoul_text15", "wait 1");
		Assert.Contains("label: 1/1", s);
		run.Screen("click None_3056_-1_-1", "wait 0.5");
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
	internal static int Gold(string screen)
	{
		string main = screen.Substring(screen.LastIndexOf("window MainBase/UIMain"));
		System.Text.RegularExpressions.Match m = System.Text.RegularExpressions.Regex.Match(main, "button: [0-9]+/[0-9]+  \\[None_1053_-1_-1\\][^\\[]*\\[None_1054_-1_-1\\]\\n  button: ([0-9]+)  \\[None_1053");
		Assert.True(m.Success, main);
		return int.Parse(m.Groups[1].Value);
	}
}

// The partner on a role at level 10 (the exp exchange's run has the role at the cap, 20, which one
// training does not reach); UIMain's gold as the exp exchange's test reads it.
public class HeroesTestsOfThePartner : IClassFixture<HeroesAtLevelTenRun>
{
	readonly HeroesRun run;

	public HeroesTestsOfThePartner(HeroesAtLevelTenRun run)
	{
		this.run = run;
	}

	// The partner: none at first, only the code's tip; the first summoned soul gives it. UIPartner
	// trains it (a token fills the training time, the exp is bought with gold) to the role's level,
	// where the code refuses more; it wears a soul in two slots and takes one off; the wardrobe
	// changes its look twice; a soul merged to its level limit then advances, the partner's level
	// now allowing it
	[Fact]
	public void ThePartnerComesWithTheFirstSoulTrainsWearsSoulsAndChangesItsLook()
	{
		string s = run.Screen("click None_1049_-1_-1", "wait 1", "click None_1047_3315_-1", "wait 0.3");
		Assert.Contains("window PanelBase/error tips\n  label: Tips: 先打开侍魂界面,召唤一个侍魂吧\n", s);
		Assert.DoesNotContain("window UIBase/UIPartner", s);

		run.Screen("click None_1049_-1_-1", "wait 1", "click None_1047_3314_-1", "wait 2", "click herosoul_text4 1", "wait 2",
			"click None_3056_-1_-1", "wait 0.5", "click soul_button_back", "wait 0.5",
			"click None_1049_-1_-1", "wait 1", "click None_1047_3314_-1", "wait 2", "click herosoul_text4 2", "wait 2",
			"click None_3056_-1_-1", "wait 0.5", "click soul_button_back", "wait 0.5");
		s = run.Screen("click None_1049_-1_-1", "wait 1", "click None_1047_3315_-1", "wait 2");
		Assert.Contains("window UIBase/UIPartner", s);
		Assert.Contains("label: aide_1\n", s);
		Assert.Contains("button: PartnerHerosoul11 5  [None_9050_9081_-1]", s);

		s = run.Screen("click partner_table_3", "wait 2");
		Assert.Contains("label: current_lv : aide_1\n", s);
		Assert.Contains("label: PartnerTrain6 3\n", s);
		s = run.Screen("click None_10068_-1_-1", "wait 1");
		Assert.Contains("label: PartnerTrain6 2\n", s);
		Assert.Contains("label: 08:00:00/08:00:00\n", s);
		int gold = Gold(s);
		s = run.Screen("click PartnerTrain8", "wait 0.5", "click 确定", "wait 1");
		Assert.Contains("label: PartnerTrain10 8000 gold 8000\n", s);
		Assert.Contains("label: current_lv : aide_10\n", s);
		Assert.Equal(gold - 8000, Gold(s));
		s = run.Screen("click None_10068_-1_-1", "wait 0.3");
		Assert.Contains("window PanelBase/error tips\n  label: PartnerTrainExpError\n", s);
		Assert.Contains("label: PartnerTrain6 2\n", s);

		s = run.Screen("click partner_table_1", "wait 1", "click PartnerHerosoul9", "wait 1",
			"click soul_7001 / 1 / force: / 330", "wait 0.5", "click puton_soul", "wait 1", "click None_3223_-1_-1", "wait 0.5");
		Assert.Contains("label: soul_7001PartnerHerosoul13", s);
		Assert.Contains("button: 1 / PartnerHerosoul9  [None_9050_3130_9052]", s);
		s = run.Screen("click PartnerHerosoul10", "wait 1", "click soul_7002 / 1 / force: / 604", "wait 0.5", "click puton_soul", "wait 1",
			"click None_3223_-1_-1", "wait 0.5");
		Assert.Contains("label: soul_7002PartnerHerosoul13", s);
		Assert.Contains("button: 1 / PartnerHerosoul10  [None_9050_3130_9052]", s);
		s = run.Screen("click 1 / PartnerHerosoul10", "wait 1", "click takedown_soul", "wait 1", "click None_3223_-1_-1", "wait 0.5");
		Assert.Contains("button: 1 / PartnerHerosoul9  [None_9050_3130_9052]", s);
		Assert.Contains("button: PartnerHerosoul10  [None_9050_9085_9052]", s);

		s = run.Screen("click None_3056_-1_-1", "wait 0.5", "click None_3111_-1_-1", "wait 2", "click funcFashion", "wait 2", "click partner_table_1", "wait 1");
		Assert.Contains("button: partner_model_202  [None_5008_10042_-1]\n  button: " + Gold(s), s);
		foreach (string look in new[] { "200", "201" })
		{
			run.Screen("click partner_model_" + look, "wait 1", "click SuitText7", "wait 1");
			s = run.Screen("click funcRole", "wait 1", "click funcFashion", "wait 2", "click partner_table_1", "wait 1");
			Assert.Contains("button: partner_model_202  [None_5008_10042_-1]\n  label: item_1308100" + look + "\n", s);
		}

		s = run.Screen("click None_3056_-1_-1", "wait 0.5", "click None_1049_-1_-1", "wait 1", "click None_1047_3314_-1", "wait 2",
			"click partner_table_4", "wait 1", "click soul_7001 / 1 / force: / 330", "wait 0.5", "click soul_7002 / 1 / force: / 604", "wait 0.5",
			"click SoulMerge", "wait 1", "click partner_table_5", "wait 1", "click soul_7001 / 2 / force: / 360", "wait 0.5");
		Assert.Contains("label: PartnerAdvance3 1\n", s);
		gold = Gold(s);
		s = run.Screen("click SoulAdvance", "wait 1");
		Assert.Contains("label: PartnerAdvance3 2\n", s);
		Assert.Equal(gold - 300, Gold(s));
		run.Screen("click None_3056_-1_-1", "wait 0.5");
	}

	static int Gold(string screen)
	{
		return HeroesTestsAtTheLevelCap.Gold(screen);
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
	// two badges are activated for diamonds, the role sheet counting them, and the third costs more
	// than are left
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
		// the role sheet behind counts the active badges: badge 1's hp, then 2's patk, 3's pdef
		Assert.Contains("label: hpcolon\n  label: 1150\n", s);
		Assert.Contains("label: patkcolon\n  label: 105\n", s);
		s = run.Screen("click vipbadge5", "wait 0.5");
		Assert.Contains("label: vipbadge6 20\n", s);
		s = run.Screen("click 确定", "wait 1");
		Assert.Contains("button: vipbadge_2 / vipbadge2 / patk : +10  [None_6050_6052_-1]", s);
		Assert.Contains("label: patkcolon\n  label: 115\n", s);
		s = run.Screen("click vipbadge5", "wait 0.5", "click 确定", "wait 1");
		Assert.Contains("button: vipbadge_3 / vipbadge2 / pdef : +10  [None_6050_6053_-1]", s);
		Assert.Contains("label: pdefcolon\n  label: 60\n", s);
		Assert.Contains("button: 50  [None_1053_-1_-1]", s);
		s = run.Screen("click vipbadge5", "wait 0.5", "click 确定", "wait 1");
		Assert.Contains("window ErrorBase/UIMessageBox (blocks the layers behind)\n  label: cost_judge_diamondA\n  label: cost_judge_diamond\n", s);
		Assert.Contains("button: vipbadge_3 / vipbadge2 / pdef : +10  [None_6050_6053_-1]", s);
	}
}
