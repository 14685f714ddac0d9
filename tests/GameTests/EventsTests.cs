using System;
using System.Text.RegularExpressions;
using Xunit;
using static Fixtures;

// The events: the event panel (reward tiers, CD-key, flash sale, group buy, daily discount, stone
// sale), through the Player and one stand-in shared by the class; each test walks its own new user
// (account and role) to UIMain.
public class EventsTests : IClassFixture<TestStandIn>
{
	readonly TestStandIn standIn;

	public EventsTests(TestStandIn standIn)
	{
		this.standIn = standIn;
	}

	// a new user on the package's channel (config.txt's sdkPlatform and channel.txt), at UIMain
	Programs NewUser(string name, int channel = 202)
	{
		standIn.SetChannel(channel);
		return standIn.NewUser(name);
	}

	// the role's gold and diamonds as UIMain's purse shows them on a screen
	static int[] Purse(string screen)
	{
		MatchCollection m = Regex.Matches(screen.Substring(screen.LastIndexOf("window MainBase/UIMain")), @"button: (\d+)  \[None_1053_-1_-1\]");
		return new int[] { int.Parse(m[0].Groups[1].Value), int.Parse(m[1].Groups[1].Value) };
	}

	[Fact]
	public void TheEventPanelClaimsTheTiersThatAreDueRedeemsACdKeyAndItsBindButtonReachesTheDevice()
	{
		// channel 602: a guest, so the panel also lists the account bind
		Programs p = NewUser("Claimer", 602);
		string panel = Screen(p, "click 活动", "wait 1");
		Assert.Contains("window UIBase/UIActivity", panel);
		foreach (string ev in new[] { "Level Gift", "Login Gift", "CD-Key", "Flash Sale", "团购", "每日特惠", "宝石特卖", "zalmevia_bind" })
		{
			Assert.Contains("button: " + ev + "  [", panel);
		}
		// level 1 is reached (a claim button), level 10 is not (a greyed label, nothing to press); gold
		// shows the gold icon (SCommon.MoneyIcon's 3022 in Item.csv's gold row), diamonds the diamond's
		Assert.Contains("label: Level 1\n  button: 500  [None_6005_6031_3022]\n  button: activity_todone  [", panel);
		Assert.Contains("label: Level 10\n  button: 2000  [None_6005_6031_3022]\n  button: 5  [None_6005_6007_3151]\n  label: activity_todone\n", panel);
		Assert.Equal(new[] { 10000, 100 }, Purse(panel));

		string level = Screen(p, "click activity_todone", "wait 0.5");
		Assert.Contains("label: activity_reward_tips Level Gift(Level 1)", level);
		Assert.Contains("label: Level 1\n  button: 500  [None_6005_6031_3022]\n  label: activity_done\n", level);
		Assert.Equal(new[] { 10500, 100 }, Purse(level));

		string login = Screen(p, "wait 1.5", "click Login Gift", "wait 0.5", "click activity_todone", "wait 0.5");
		Assert.Contains("label: activity_reward_tips Login Gift(Day 1)", login);
		Assert.Contains("label: Day 1\n  button: 100  [None_6005_6008_3023]\n  label: activity_done\n  label: Day 3\n  button: 300  [None_6005_6008_3023]\n  label: activity_todone\n", login);
		Assert.Equal(new[] { 10500, 200 }, Purse(login));

		// a key with characters no key has gets the code's message and is not sent
		string bad = Screen(p, "wait 1.5", "click CD-Key", "wait 0.5", "type GIFT 2024!", "click activity_duihuan", "wait 0.3");
		Assert.Contains("window PanelBase/error tips\n  label: activity_input_error", bad);
		Assert.DoesNotContain("<- " + 10645, standIn.Server.ServerLog());
		string asked = Screen(p, "wait 1.5", "type GIFT-2024-GEM", "click inquire", "wait 0.5");
		Assert.Contains("label: unique_key_error_valid", asked);
		string redeemed = Screen(p, "wait 1.5", "type GIFT-2024-GEM", "click activity_duihuan", "wait 0.5");
		Assert.Contains("label: unique_key_succeeded", redeemed);
		Assert.Equal(new[] { 10500, 400 }, Purse(redeemed));
		string again = Screen(p, "wait 1.5", "type GIFT-2024-GEM", "click activity_duihuan", "wait 0.5");
		Assert.Contains("label: unique_key_error_used", again);
		Assert.Equal(new[] { 10500, 400 }, Purse(again));

		// the bind entry hands over to the device's SDK and closes the panel
		p.Send("click zalmevia_bind", "wait 0.3", "screen", "quit");
		string bind = p.FinishPlayer();
		Assert.Contains("[device] SdkBindAccount()", bind);
		Assert.Contains("window PanelBase/error tips\n  label: zalmevia_BindSuccess\nwindow MainBase/UIMain", bind.Replace("\r", ""));
	}

	[Fact]
	public void TheFlashSaleSellsTwoPacksUntilTheRolesCountIsUsedAndTheGroupBuyOpensTheSuperChest()
	{
		Programs p = NewUser("Flasher");
		string flash = Screen(p, "click 活动", "wait 1", "click Flash Sale", "wait 0.5");
		Assert.Matches(@"label: flashsale_lefttime \d+ \d+ \d+", flash);
		Assert.Contains("label: Small Flash Pack\n  label: limited_price:20\n  label: VIPText70 limited_price:10\n  button: flashsale_buy", flash);
		Assert.Contains("label: Flash Pack\n  label: limited_price:30\n  label: VIPText73 limited_price:20\n  button: flashsale_buy", flash);

		// no VIP level is asked of the first pack: its VIP price
		Assert.Contains("window ErrorBase/UIHintWindow (blocks the layers behind)\n  label: flashsale_tip8\n", Screen(p, "click flashsale_buy", "wait 0.3"));
		string first = Screen(p, "click 确定", "wait 0.5");
		Assert.Contains("window PanelBase/error tips\n  label: QualifyingExchageSuccess", first);
		Assert.Equal(new[] { 10000, 90 }, Purse(first));
		// the second asks VIP 3, so the role buys it at its price
		Assert.Contains("label: flashsale_tip7\n  button: flashsale_btn1", Screen(p, "wait 1.5", "click flashsale_buy#2", "wait 0.3"));
		string second = Screen(p, "click flashsale_btn2", "wait 0.5");
		Assert.Contains("label: QualifyingExchageSuccess", second);
		Assert.Equal(new[] { 10000, 60 }, Purse(second));
		// once is all a role may buy it: refused, nothing taken
		string soldOut = Screen(p, "wait 1.5", "click flashsale_buy#2", "wait 0.3", "click flashsale_btn2", "wait 0.5");
		Assert.Contains("window PanelBase/error tips\n  label: flashsale_tip6", soldOut);
		Assert.Equal(new[] { 10000, 60 }, Purse(soldOut));

		// group buy: today's box for its two discount prices, then the super chest the server's
		// purchases have opened
		string group = Screen(p, "wait 1.5", "click 团购", "wait 0.5");
		Assert.Contains("label: 0/1\n", group);
		Assert.Contains("label: Super Chest\n  button: activity_todone  [None_3072_-1_-1] (disabled)", group);
		Assert.Contains("label: group_buy_tip3 20\n  button: group_buy_tip4  [None_3072_-1_-1]\n", group);
		Assert.Contains("label: group_buy_tip5 20\n", Screen(p, "click group_buy_tip4", "wait 0.3"));
		string bought = Screen(p, "click 确定", "wait 0.5");
		Assert.Contains("label: 1/1\n", bought);
		Assert.Contains("label: Super Chest\n  button: activity_todone  [None_3072_-1_-1]\n", bought);
		Assert.Contains("button: group_buy_tip4  [None_3072_-1_-1] (disabled)", bought);
		Assert.Equal(new[] { 10000, 40 }, Purse(bought));
		string chest = Screen(p, "click activity_todone", "wait 0.5");
		Assert.Contains("label: Super Chest\n  button: activity_todone  [None_3072_-1_-1] (disabled)", chest);
		Assert.Contains("-> " + 50618, standIn.Server.ServerLog());
		p.Send("quit");
		p.FinishPlayer();
	}

	[Fact]
	public void TheStoneSaleFromItsMainScreenButtonAndTheDailyDiscountSellWithinStockAndPurse()
	{
		Programs p = NewUser("Bargain");
		string stone = Screen(p, "click 宝石特卖", "wait 1");
		Assert.Contains("button: 宝石特卖  [None_3217_-1_-1]", stone);
		Assert.Contains("label: Ruby Bag\n  button: stone_sale_tip1  [None_3151_14502_14503]\n  label: Forge Stone*2\n  label: stone_sale_tip2 5\n  label: stone_sale_tip3 6\n", stone);
		Assert.Contains("label: Sapphire Bag\n  button: stone_sale_tip1  [None_3151_14502_14503]\n  label: Luck Charm*2\n  label: stone_sale_tip2 2\n  label: stone_sale_tip3 12\n", stone);

		// two ruby bags (the + button), then one sapphire bag
		string ruby = Screen(p, "click daily_discount_tip2", "wait 0.3", "click None_3137_-1_-1", "click sure", "wait 0.5");
		Assert.Contains("label: Forge Stone*2\n  label: stone_sale_tip2 3\n", ruby);
		Assert.Equal(new[] { 10000, 88 }, Purse(ruby));
		string sapphire = Screen(p, "click daily_discount_tip2#2", "wait 0.3", "click sure", "wait 0.5");
		Assert.Contains("label: Luck Charm*2\n  label: stone_sale_tip2 1\n", sapphire);
		Assert.Equal(new[] { 10000, 76 }, Purse(sapphire));

		// daily discount: the event's second day, so two of its five slots are open
		string discount = Screen(p, "click 每日特惠", "wait 0.5");
		Assert.Contains("label: Forge Stone\n  label: daily_discount_tip 5\n", discount);
		Assert.Contains("label: Luck Charm\n  label: daily_discount_tip 3\n  label: group_buy_tip2 60\n  label: __________\n  label: daily_discount_tip1 40\n", discount);
		Assert.Equal(3, Regex.Matches(discount, @"label: battleEnter_wait\n  button: daily_discount_tip2  \[None_3073_-1_-1\] \(disabled\)").Count);
		string charm = Screen(p, "click daily_discount_tip2#2", "wait 0.3", "click sure", "wait 0.5");
		Assert.Contains("label: Luck Charm\n  label: daily_discount_tip 2\n", charm);
		Assert.Equal(new[] { 10000, 36 }, Purse(charm));
		string forge = Screen(p, "click daily_discount_tip2", "wait 0.3", "click sure", "wait 0.5");
		Assert.Contains("label: Forge Stone\n  label: daily_discount_tip 4\n", forge);
		Assert.Equal(new[] { 10000, 31 }, Purse(forge));
		// the two charms left cost 80 of the 31 diamonds: the code's box, nothing sent
		Assert.Contains("/ 2 / 80 / sure", Screen(p, "click daily_discount_tip2#2", "wait 0.3", "click None_3137_-1_-1"));
		string tooMany = Screen(p, "click sure", "wait 0.3");
		Assert.Contains("window ErrorBase/UIMessageBox", tooMany);
		Assert.Contains("label: cost_judge_diamond\n", tooMany);
		Assert.Contains("label: Luck Charm\n  label: daily_discount_tip 2\n", tooMany);
		Assert.Equal(new[] { 10000, 31 }, Purse(tooMany));
		Assert.Equal(2, Regex.Matches(standIn.Server.ServerLog(), "<- 10626 ").Count);
		p.Send("quit");
		p.FinishPlayer();
	}

	[Fact]
	public void TheHolidayPanelsFromTheirMainScreenWidgetsPayOutWhatTheRolesEventSpendingEarned()
	{
		Programs p = NewUser("Holly");
		string main = Screen(p, "wait 0.5");
		foreach (string widget in new[] { "中秋福利", "national_tittle", "national_tittle1", "Lucky Wheel" })
		{
			Assert.Contains("button: " + widget + "  [", main);
		}
		// nothing spent yet: the mooncake claim does nothing, the national claim is greyed
		string none = Screen(p, "click 中秋福利", "wait 1", "click 全部领取", "wait 0.5");
		Assert.Contains("label: 当前消耗钻石总量 :\n  label: 0\n  label: 再消耗20钻石可领取1个月饼\n", none);
		Assert.Contains("label: 可领取数量 :\n  label: 0个\n", none);
		Assert.DoesNotContain("<- 10618 ", standIn.Server.ServerLog());
		string national = Screen(p, "click None_3222_-1_-1", "wait 0.3", "click national_tittle", "wait 1");
		Assert.Contains("label: 0/10\n  label: national_tip2 20\n  label: national_tip3 0\n  button: national_get  [None_3073_-1_-1] (disabled)", national);

		// 54 diamonds spent on the events: two sapphire bags and a flash pack
		Screen(p, "click None_3222_-1_-1", "wait 0.3", "click 宝石特卖", "wait 1", "click daily_discount_tip2#2", "wait 0.3", "click None_3137_-1_-1", "click sure", "wait 0.5");
		Assert.Equal(new[] { 10000, 46 }, Purse(Screen(p, "click Flash Sale", "wait 0.5", "click flashsale_buy#2", "wait 0.3", "click flashsale_btn2", "wait 0.5", "click None_3222_-1_-1", "wait 2")));

		// a mooncake each 20: two
		string cakes = Screen(p, "click 中秋福利", "wait 1");
		Assert.Contains("label: 54\n  label: 再消耗6钻石可领取1个月饼\n", cakes);
		Assert.Contains("label: 可领取数量 :\n  label: 2个\n", cakes);
		string taken = Screen(p, "click 全部领取", "wait 0.5");
		Assert.Contains("window PanelBase/error tips\n  label: 恭喜您领取了2个中秋月饼，祝您中秋节快乐！", taken);
		Assert.Contains("label: 已获得月饼数 :\n  label: 2\n", taken);
		Assert.Contains("label: 可领取数量 :\n  label: 0\n", taken);

		// a national box each 20: two of the ten
		string boxes = Screen(p, "click None_3222_-1_-1", "wait 0.3", "click national_tittle", "wait 1", "click national_get", "wait 0.5");
		Assert.Contains("window PanelBase/error tips\n  label: national_tip5 2\n", boxes);
		Assert.Contains("label: 2/10\n  label: national_tip2 6\n  label: national_tip3 0\n  button: national_get  [None_3073_-1_-1] (disabled)", boxes);

		// the one-off panel's box each 50: one
		string wheel = Screen(p, "click None_3222_-1_-1", "wait 0.3", "click Lucky Wheel", "wait 1");
		Assert.Contains("label: 0/200\n  label: act_tmp_one_tip1 46 Lucky Wheel\n  label: national_tip3 1\n  button: national_get  [None_3073_-1_-1]\n", wheel);
		string wheelBox = Screen(p, "click national_get", "wait 0.5");
		Assert.Contains("window PanelBase/error tips\n  label: act_tmp_one_tip2 1 Lucky Wheel\n", wheelBox);
		Assert.Contains("label: 1/200\n", wheelBox);

		// Zenus: the featured hero soul and the national event's time
		string zenus = Screen(p, "click None_3222_-1_-1", "wait 0.3", "click national_tittle1", "wait 1");
		Assert.Contains("window UIBase/UIZenus", zenus);
		Assert.Contains("label: activity_time\n  label: 7天\n  label: national_tip4\n  label: Zenus\n  button: PartnerWeapon6", zenus);
		p.Send("quit");
		p.FinishPlayer();
	}

	[Fact]
	public void VenusLoveFromTheActivityHubGivesStaminaOnceInTheNoonWindow()
	{
		// a stand-in whose clock stands at half past twelve: the first of the day's two windows
		using (Programs noon = new Programs())
		{
			noon.StartServer("--clock", "12:30");
			Assert.Contains("CreateUI:UIMain", noon.ToMainScreen("Venny"));
			string venus = Screen(noon, "wait 2", "click 活动入口", "wait 1", "click None_3330_-1_-1", "wait 1");
			Assert.Contains("window UIBase/UIVenusLove", venus);
			Assert.Contains("  [15003]\n  label: VenusText6\n", venus);
			Assert.Contains("button: 100/100  [None_1053_-1_-1]", venus);

			// the heart let go short of the mark falls back; nothing is sent
			string missed = Screen(noon, "press 15003", "drag 0,40", "release", "wait 0.5");
			Assert.Contains("  [15003]\n", missed);
			Assert.DoesNotContain("<- 10143 ", noon.ServerLog());

			// on the mark: Venus's love, thirty stamina, and the window is used
			string loved = Screen(noon, "press 15003", "drag 0,95", "release", "wait 0.5");
			Assert.Contains("button: 130/100  [None_1053_-1_-1]", loved);
			Assert.DoesNotContain("[15003]", loved);
			string again = Screen(noon, "click None_3222_-1_-1", "wait 0.3", "click 活动入口", "wait 1", "click None_3330_-1_-1", "wait 1");
			Assert.Contains("window UIBase/UIVenusLove", again);
			Assert.DoesNotContain("[15003]", again);
			Assert.Contains("button: 130/100  [None_1053_-1_-1]", again);
			noon.Send("quit");
			noon.FinishPlayer();
		}
	}

	[Fact]
	public void TheFameHallFromTheActivityHubShowsTheHoldersTakesTwoWorshipsAndSavesTheRolesHonours()
	{
		// a stand-in of its own: the first role holds the honours nobody else measures up to
		using (Programs famer = new Programs())
		{
			famer.StartServer();
			Assert.Contains("CreateUI:UIMain", famer.ToMainScreen("Famer"));
			famer.Send("wait 1", "quit");
			famer.FinishPlayer();

			Programs fan = new Programs(famer, "fan");
			Assert.Contains("CreateUI:UIMain", fan.ToMainScreen("Fan"));
			string hall = Screen(fan, "wait 2", "click 活动入口", "wait 1", "click None_3331_-1_-1", "wait 1", "click famehall_tab2", "wait 0.5");
			Assert.Contains("window UIBase/UIFameHall", hall);
			Assert.Contains("label: famehall_person_tip\n  label: Worshipped others the most\n  label: Devotee\n", hall);
			string first = Screen(fan, "click famehall_tab1", "wait 0.5");
			Assert.Contains("label: Famer\n  label: The highest level on the server\n  label: Top Level\n", first);
			Assert.Contains("label: Famer\n  label: The most gold on the server\n  label: Top Gold\n", first);
			Assert.Contains("label: 1/3\n", first);
			Assert.Contains("label: famehall_worship_tip\n  label: 3\n", first);
			Assert.Equal(3, Regex.Matches(first, @"button: famehall_worship_tip2  \[None_100601003_-1_-1\]").Count);

			// worship the level's holder, then the gold's: a hundred gold each, one worship left
			string level = Screen(fan, "click None_100601003_-1_-1", "wait 0.5");
			Assert.Contains("window PanelBase/error tips\n  label: famehall_worship_tip3 Famer\n", level);
			Assert.Contains("label: famehall_worship_tip\n  label: 2\n", level);
			Assert.Equal(new[] { 10100, 100 }, Purse(level));
			string gold = Screen(fan, "wait 1.5", "click None_100601003_-1_-1", "wait 0.5");
			Assert.Contains("label: famehall_worship_tip3 Famer\n", gold);
			Assert.Contains("label: famehall_worship_tip\n  label: 1\n", gold);
			Assert.Equal(2, Regex.Matches(gold, @"button: famehall_worship_tip2  \[None_100601002_-1_-1\]").Count);
			Assert.Equal(new[] { 10200, 100 }, Purse(gold));
			// a holder worshipped today again: the code's own tip, nothing sent
			string again = Screen(fan, "wait 1.5", "click None_100601002_-1_-1", "wait 0.3");
			Assert.Contains("window PanelBase/error tips\n  label: famehall_worship_tip4\n", again);
			Assert.Equal(2, Regex.Matches(famer.ServerLog(), "<- 10702 ").Count);

			// the gold now makes the fan the gold's holder, and the worships the devotee: shown as its
			// honours, both saved as its titles and there when the hall opens again
			string own = Screen(fan, "wait 1.5", "click famehall_tab4", "wait 0.5");
			Assert.Contains("button: famehall_tab1  [None_3229_-1_-1]\n  button: [None_2101002_14500_14500]\n  button: strnone", own);
			Assert.Contains("button: famehall_tab2  [None_3229_-1_-1]\n  button: [None_2101008_14500_14500]\n  button: strnone", own);
			Assert.Contains("label: famehall_person_tip1\n  label: -\n", own);
			Screen(fan, "click None_2101002_14500_14500", "click None_2101008_14500_14500", "click SuitText7", "wait 0.5");
			// out of the hall, the new holders' notices (three) show three seconds each, then go
			Assert.Contains("window PanelBase/fameHall_tip\n  label: famehall_temp_tip\n  button: famehall_enter", Screen(fan, "click None_3222_-1_-1", "wait 1.5"));
			Assert.DoesNotContain("fameHall_tip", Screen(fan, "wait 8"));
			string saved = Screen(fan, "click 活动入口", "wait 1", "click None_3331_-1_-1", "wait 1", "click famehall_tab4", "wait 0.5");
			Assert.Contains("label: famehall_person_tip1\n  label: Worshipped others the most\n", saved);

			// the rules
			Assert.Contains("window TipsBase/UIFameHallRule (blocks the layers behind)\n  label: famehall_rule\n", Screen(fan, "click None_3060_-1_-1", "wait 0.3"));
			fan.Send("quit");
			fan.FinishPlayer();
		}
	}

	[Fact]
	public void TheStarSoulTasksFromTheActivityHubPayTheDaysFinishedTasksAndTheirStarSoulsBuyGoods()
	{
		Programs p = NewUser("Starry");
		string tasks = Screen(p, "click 活动入口", "wait 1", "click None_3329_-1_-1", "wait 1");
		Assert.Contains("window UIBase/UIStarSoulTask", tasks);
		// logged in today: finished; the event spending: under way
		Assert.Contains("label: Log in today\n  label: DailyReward\n  button: Log in today / DailyReward / X30  [None_15004_-1_-1]\n  label: X30\n  button: DailyDo", tasks);
		Assert.Contains("label: Spend 20 diamonds on the events\n  label: DailyReward\n  button: Spend 20 diamonds on the events / DailyReward / X50 / task_progress  [None_15004_-1_-1]\n  label: X50\n  button: DailyAccept", tasks);
		Assert.Contains("label: starsoultask_tip\n  button: 300  [None_1053_-1_-1]", tasks);
		Assert.Contains("label: X10\n  button: X10 / Forge Stone  [None_15004_-1_-1]", tasks);

		string login = Screen(p, "click DailyDo", "wait 0.5");
		Assert.Contains("label: Log in today\n  label: DailyReward\n  button: Log in today / DailyReward / X30 / DailyFinish  [None_15004_-1_-1]", login);
		Assert.Contains("label: starsoultask_tip\n  button: 330  [None_1053_-1_-1]", login);

		// exchanging with no good chosen: the code's message, nothing sent
		string none = Screen(p, "wait 1.5", "click activity_duihuan", "wait 0.3");
		Assert.Contains("window PanelBase/error tips\n  label: dailytask_label_exchange2\n", none);
		Assert.DoesNotContain("<- 10512 ", standIn.Server.ServerLog());
		Assert.Contains("label: dailytask_label_exchange1Forge Stone\n", Screen(p, "wait 1.5", "click 5", "click activity_duihuan", "wait 0.3"));
		string forge = Screen(p, "click 确定", "wait 0.5");
		Assert.Contains("window PanelBase/error tips\n  label: QualifyingExchageSuccess\n", forge);
		Assert.Contains("label: starsoultask_tip\n  button: 320  [None_1053_-1_-1]", forge);

		// 24 diamonds on two sapphire bags finish the spending task
		Screen(p, "wait 1.5", "click None_3222_-1_-1", "wait 0.3", "click 宝石特卖", "wait 1", "click daily_discount_tip2#2", "wait 0.3", "click None_3137_-1_-1", "click sure", "wait 0.5", "click None_3222_-1_-1", "wait 0.3");
		string spent = Screen(p, "click 活动入口", "wait 1", "click None_3329_-1_-1", "wait 1");
		Assert.Contains("label: Spend 20 diamonds on the events\n  label: DailyReward\n  button: Spend 20 diamonds on the events / DailyReward / X50  [None_15004_-1_-1]\n  label: X50\n  button: DailyDo", spent);
		string paid = Screen(p, "click DailyDo", "wait 0.5");
		Assert.Contains("/ X50 / DailyFinish  [None_15004_-1_-1]", paid);
		Assert.Contains("label: starsoultask_tip\n  button: 370  [None_1053_-1_-1]", paid);
		p.Send("quit");
		p.FinishPlayer();
	}
}
