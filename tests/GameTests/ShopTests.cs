using System;
using Xunit;

// One stand-in for the class; each test walks its own new user (account and role) to UIMain.
public sealed class ShopStandIn : IDisposable
{
	public readonly Programs Programs = new Programs();

	public ShopStandIn()
	{
		Programs.StartServer();
	}

	public void Dispose()
	{
		Programs.Dispose();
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
		Programs p = new Programs(standIn.Programs, name.ToLowerInvariant());
		Assert.Contains("CreateUI:UIMain", p.ToMainScreen(name));
		p.Send("wait 2");
		return p;
	}

	// runs the commands, then prints the screen; what the Player printed since the last call
	static string Screen(Programs p, params string[] commands)
	{
		p.Send(commands);
		p.Send("wait 1", "screen");
		return p.Next("window MainBase/UIMain", 60).Replace("\r", "");
	}

	[Fact]
	public void TheShopSellsTwoGoodsForGoldAndDiamondRefusesTooLittleMoneyAndRechargeEndsUnpaid()
	{
		Programs p = NewUser("Buyer");
		// the recharge tab opens first, filled with the stand-in's diamond packs
		string shop = Screen(p, "click 商城");
		Assert.Contains("window UIBase/UIShop", shop);
		Assert.Contains("label: 60Shop_Diamond\n  label: Shop_Extra\n  label: 6Shop_Cash", shop);
		Assert.Contains("label: 300Shop_Diamond", shop);
		string goods = Screen(p, "click Shop_Type4");
		Assert.Contains("button: item_1 / 100", goods);
		Assert.Contains("button: item_2 / 60", goods);

		// item 1 for 100 gold, item 2 for 60 diamonds
		string first = Screen(p, "click Shop_Buy", "wait 0.5", "click Shop_Buy");
		Assert.Contains("label: Shop_Suss", first);
		Assert.Contains("label: 9900", first);
		string second = Screen(p, "click Shop_Buy#2", "wait 0.5", "click Shop_Buy");
		Assert.Contains("label: Shop_Suss", second);
		Assert.Contains("label: 40", second);

		// 40 diamonds left: item 2 again gets the code's own box and nothing is bought
		string shortOf = Screen(p, "wait 2", "click Shop_Buy#2", "wait 0.5", "click Shop_Buy");
		Assert.Contains("window ErrorBase/UIMessageBox", shortOf);
		Assert.Contains("label: cost_judge_diamond\n", shortOf);
		Assert.DoesNotContain("Shop_Suss", shortOf);
		Assert.Contains("label: 40", shortOf);

		// a recharge: order id from the stand-in, the device's pay sheet, unpaid; no diamond added
		string recharge = Screen(p, "click cost_judge_diamondB", "wait 1", "click Shop_Type1", "wait 0.5", "click Shop_Buy#2", "wait 1");
		Assert.Matches(@"\[device\] SdkPay SO\d+-1-102 \| 300Shop_Diamond \| 0: unpaid", recharge);
		Assert.Contains("label: 40", recharge);
		p.Send("quit");
		p.FinishPlayer();
	}
}
