using System;
using System.Text.RegularExpressions;
using Xunit;
using static Fixtures;

// One stand-in for the class; each test walks its own new user (account and role) to UIMain.
public sealed class ShopStandIn : TestStandIn
{
	// roles enter with 40 of 100 stamina, so that stamina can be bought, and a sign-in cycle begun
	// the day before, not signed, so that a day can be made up
	public ShopStandIn() : base("--start-ep", "40", "--signin-missed", "1")
	{
	}
}

// Shop and recharge, gold and stamina, explore draws, sign-in, daily to-do: from UIMain through the
// Player and the stand-in.
public class ShopTests : IClassFixture<ShopStandIn>
{
	readonly ShopStandIn standIn;

	public ShopTests(ShopStandIn standIn)
	{
		this.standIn = standIn;
	}

	Programs NewUser(string name)
	{
		return standIn.NewUser(name);
	}

	[Fact]
	public void TheShopSellsTwoGoodsForGoldAndDiamondRefusesTooLittleMoneyAndRechargeEndsUnpaid()
	{
		Programs p = NewUser("Buyer");
		// the recharge tab opens first, filled with the stand-in's diamond packs
		string shop = Screen(p, "click 商城", "wait 1");
		Assert.Contains("window UIBase/UIShop", shop);
		Assert.Contains("label: 60Shop_Diamond\n  label: Shop_Extra\n  label: 6Shop_Cash", shop);
		Assert.Contains("label: 300Shop_Diamond", shop);
		string goods = Screen(p, "click Shop_Type4", "wait 1");
		Assert.Contains("button: item_1 / 100", goods);
		Assert.Contains("button: item_2 / 60", goods);

		// item 1 for 100 gold, item 2 for 60 diamonds
		string first = Screen(p, "click Shop_Buy", "wait 0.5", "click Shop_Buy", "wait 1");
		Assert.Contains("label: Shop_Suss", first);
		Assert.Contains("label: 9900", first);
		string second = Screen(p, "click Shop_Buy#2", "wait 0.5", "click Shop_Buy", "wait 1");
		Assert.Contains("label: Shop_Suss", second);
		Assert.Contains("label: 40", second);

		// 40 diamonds left: item 2 again gets the code's own box and nothing is bought
		string shortOf = Screen(p, "wait 2", "click Shop_Buy#2", "wait 0.5", "click Shop_Buy", "wait 1");
		Assert.Contains("window ErrorBase/UIMessageBox", shortOf);
		Assert.Contains("label: cost_judge_diamond\n", shortOf);
		Assert.DoesNotContain("Shop_Suss", shortOf);
		Assert.Contains("label: 40", shortOf);

		// a recharge: order id from the stand-in, the device's pay sheet, unpaid; no diamond added
		string recharge = Screen(p, "click cost_judge_diamondB", "wait 1", "click Shop_Type1", "wait 0.5", "click Shop_Buy#2", "wait 1");
		Assert.Matches(@"\[device\] SdkPay SO\d+-1-102 \| 300Shop_Diamond \| 0: unpaid", recharge);
		Assert.Contains("label: 40", recharge);

		// the fashion tab: the hats the stand-in sells for diamonds; Red Hat for 30, owned after
		string hats = Screen(p, "wait 4", "click Shop_Type3", "wait 1", "click Shop_Avatar1", "wait 0.5");
		Assert.Contains("button: Red Hat / hp:      30 / 30 / Shop_Buy  [Item_1]", hats);
		Assert.Contains("button: Blue Hat / pdef:      20 / 80 / Shop_Buy  [Item_2]", hats);
		string hat = Screen(p, "click Shop_Buy", "wait 0.5", "click Shop_Buy", "wait 1");
		Assert.Contains("label: Shop_Suss", hat);
		Assert.Contains("[Item_1]\n    button: Shop_Buy  [None_3073_-1_-1] (disabled)", hat);
		Assert.Contains("label: 10\n", hat);
		p.Send("quit");
		p.FinishPlayer();
	}

	[Fact]
	public void GoldIsBoughtAtTheDaysNthPriceAsTheVipLevelAllowsAndStaminaOnceAfterWhichTheVipPromptShows()
	{
		Programs p = NewUser("Goldie");
		// the first purchase of the day: 10 diamonds for 10000 gold, 3 a day at VIP 0 (Vip.csv)
		string open = Screen(p, "click 10000", "wait 1");
		Assert.Contains("window UIBase/UIBuyGold", open);
		Assert.Contains("label: 10\n  label: 10000\n  label: BuyGold_Times 10102315 3 3", open);
		string first = Screen(p, "click BuyGold_Confirm", "wait 0.5", "click 确定", "wait 0.3");
		Assert.Contains("label: BuyGold_Result 10000", first);
		Assert.Contains("label: 20\n  label: 10000\n  label: BuyGold_Times 10102315 2 3", first);
		string second = Screen(p, "wait 1", "click BuyGold_Confirm", "wait 0.5", "click 确定", "wait 1");
		Assert.Contains("label: 50\n  label: 15000\n  label: BuyGold_Times 10102315 1 3", second);
		Assert.Contains("label: 30000", second);
		Assert.Contains("label: 70", second);
		// the third, the last of the day: no more are offered
		string third = Screen(p, "click BuyGold_Confirm", "wait 0.5", "click 确定", "wait 1");
		Assert.Contains("label: 100\n  label: 20000\n  label: BuyGold_Times 10101315 0 3", third);
		Assert.Contains("button: BuyGold_Confirm  [None_3074_-1_-1] (disabled)", third);
		Assert.Contains("label: 45000", third);
		Assert.Contains("label: 20", third);

		// stamina: 20 diamonds for 50, once a day at VIP 0
		string offer = Screen(p, "click BuyGold", "wait 0.5", "click 40/100", "wait 1");
		Assert.Contains("label: EpText8 20 50 1 1 ", offer);
		string bought = Screen(p, "click 确定", "wait 0.3");
		Assert.Contains("label: EpText10 50", bought);
		Assert.Contains("label: 90/100", bought);
		Assert.Contains("label: 0\n", bought);
		// a second one is not offered: the code's VIP prompt shows instead
		string again = Screen(p, "wait 2", "click 90/100", "wait 1");
		Assert.Contains("window ErrorBase/UIMessageBox", again);
		Assert.Contains("label: EpText1 ", again);
		Assert.Contains("label: 90/100", again);
		p.Send("quit");
		p.FinishPlayer();
	}

	[Fact]
	public void ExploreDrawsOnceFreeThenTenForDiamondsFromTheTablesPoolAndRefusesTenMoreWithTooFewDiamonds()
	{
		Programs p = NewUser("Seeker");
		string open = Screen(p, "click 探险", "wait 1.5");
		Assert.Contains("window UIBase/UIExplore", open);
		// the normal stage's row: one free draw a day, ten draws pay for nine at 10 each
		Assert.Contains("label: explore_button_free\n  button: explore_button_one", open);
		Assert.Contains("label: 90\n  button: explore_button_more 10", open);

		string once = Screen(p, "click explore_button_one", "wait 3");
		Assert.Single(Regex.Matches(once, "button: explore_item item_[12]\\*1"));
		Assert.Contains("label: explore_free_tips 0", once);
		Assert.Contains("label: 100\n", once);

		string ten = Screen(p, "click explore_button_more 10", "wait 0.5", "click 确定", "wait 4");
		Assert.Equal(11, Regex.Matches(ten, "button: explore_item item_[12]\\*1").Count);
		Assert.Contains("label: 10\n", ten);

		// 10 diamonds left: ten more get the code's own box, and nothing is drawn
		string refused = Screen(p, "wait 1", "click explore_button_more 10", "wait 1");
		Assert.Contains("window ErrorBase/UIMessageBox", refused);
		Assert.Contains("label: cost_judge_diamond\n", refused);
		Assert.DoesNotContain("explore_more_diam", refused);
		p.Send("quit");
		p.FinishPlayer();
	}

	[Fact]
	public void SigninSignsTodayOnceRefusesTheNextDayAndMakesUpTheMissedDayForGold()
	{
		Programs p = NewUser("Signer");
		string open = Screen(p, "click 活动入口", "wait 1", "click None_3327_-1_-1", "wait 1");
		Assert.Contains("window UIBase/UISignin", open);
		// the calendar from Signin.csv for the role's career; today is day 1, one day is missed
		Assert.Contains("button: partner_get  [None_3072_-1_-1]\n  button: signin_makeup  [None_3072_-1_-1]\n", open);
		Assert.Contains("button: 1000 / di1tian", open);
		Assert.Contains("button: 50 / signin_vip 1 / di15tian", open);

		string signed = Screen(p, "click partner_get", "wait 1");
		Assert.Contains("button: activity_done  [None_3072_-1_-1] (disabled)", signed);
		Assert.Contains("label: 11000", signed);
		// day 2 is the next day, but today is signed: the stand-in refuses it
		string again = Screen(p, "click 1 / di2tian", "wait 0.5");
		Assert.Contains("label: error -13108", again);
		Assert.Contains("label: 11000", again);

		// the missed day made up for 100 gold (level 1), the experience UICompensation shows
		string offer = Screen(p, "click signin_makeup", "wait 1");
		Assert.Contains("label: compensation_day 1\n  label: exp_gap   :\n  label: 31301", offer);
		string madeUp = Screen(p, "click 100", "wait 0.5", "click 确定", "wait 0.5");
		Assert.Contains("label: get_success", madeUp);
		Assert.Contains("button: signin_makeup  [None_3072_-1_-1] (disabled)", madeUp);
		Assert.Contains("label: 10900", madeUp);
		// its exp raises the level as ExpLvl.csv gives it: 31301 reach the cap, 20 (19000 exp)
		string sheet = Screen(p, "click None_3222_-1_-1", "wait 0.5", "click None_1049_-1_-1", "wait 1", "click 背包", "wait 1", "click funcRole", "wait 1");
		Assert.Contains("label: Signer LV.20\n", sheet);
		p.Send("quit");
		p.FinishPlayer();
	}

	[Fact]
	public void DailyToDosShowTheStandInsProgressClaimTwoRewardsAndJumpToTheirFeatures()
	{
		Programs p = NewUser("Planner");
		string open = Screen(p, "click 活动入口", "wait 1", "click None_3328_-1_-1", "wait 1");
		Assert.Contains("window UIBase/UIDaily", open);
		Assert.Contains("label: dailytodo_1\n  label: 0/1\n  button: DailyAccept", open);
		Assert.Contains("label: dailytodo_3\n  label: 0/2\n  button: DailyAccept", open);

		// the sign-in row jumps to the sign-in; signed, the row is done and its 500 gold taken
		Assert.Contains("window UIBase/UISignin", Screen(p, "click DailyAccept#1", "wait 1"));
		string signed = Screen(p, "click partner_get", "wait 1", "click None_3222_-1_-1", "wait 0.5", "click 活动入口", "wait 1", "click None_3328_-1_-1", "wait 1");
		Assert.Contains("label: dailytodo_1\n  label: 1/1\n  button: DailyDo", signed);
		string first = Screen(p, "click DailyDo", "wait 0.5");
		Assert.Contains("label: progress_getgold:500", first);
		Assert.Contains("label: 1/1\n  label: DailyFinish", first);
		Assert.Contains("label: 11500", first);

		// the explore row jumps to explore; a draw done, its 10 diamonds taken
		Assert.Contains("window UIBase/UIExplore", Screen(p, "click DailyAccept#1", "wait 1.5"));
		string drawn = Screen(p, "click explore_button_one", "wait 3", "click None_3222_-1_-1", "wait 0.5", "click 活动入口", "wait 1", "click None_3328_-1_-1", "wait 1");
		Assert.Contains("label: dailytodo_2\n  label: 1/1\n  button: DailyDo", drawn);
		string second = Screen(p, "click DailyDo", "wait 0.5");
		Assert.Contains("label: progress_get,Shop_Diamond:10", second);
		Assert.Contains("label: 110", second);

		// the guild row, with no guild: the code's own message, and the list stays
		string noGuild = Screen(p, "wait 1", "click DailyAccept#4", "wait 0.3");
		Assert.Contains("label: Guild_Error_28", noGuild);
		Assert.Contains("window UIBase/UIDaily", noGuild);
		// the shopping row jumps to the shop
		Assert.Contains("window UIBase/UIShop", Screen(p, "wait 1.5", "click DailyAccept#1", "wait 1"));
		p.Send("quit");
		p.FinishPlayer();
	}
}
