// Stand-in for the game server's shop side: the shops' goods and purchases, recharge orders (never
// paid: billing is the device's and answers unpaid), buying gold and stamina, explore draws,
// sign-in and its make-up, and the daily to-do list. Replies are computed from the request, the
// role's state here and the client's tables.
using System;
using System.Collections.Generic;
using SoulProtocol;

// what the shop side keeps of a role
partial class StandInRole
{
	// goods bought today by goods id, for the goods with a daily limit
	public Dictionary<uint, int> shopBought = new Dictionary<uint, int>();
	// recharge orders handed out, all unpaid
	public List<string> orders = new List<string>();
	// gold and stamina bought today
	public int goldTimes;
	public int epTimes;
	// the day the daily counters above belong to
	public DateTime shopDay = DateTime.Today;
	// the stand-in's --start-ep has been applied to this role
	public bool startEpDone;
}

partial class GateSession
{
	// refusals, shown from the ErrorStr table
	public const int ERR_SHOP_NO_GOODS = -13101;	// no such goods in that shop
	public const int ERR_SHOP_LIMIT = -13102;		// the goods' limit for today is used up
	public const int ERR_GOLD_SHORT = -13103;		// too little gold
	public const int ERR_DIAMOND_SHORT = -13104;	// too little diamond
	public const int ERR_BAG_FULL = -13105;		// no room in the bag
	public const int ERR_BUY_TIMES = -13106;		// today's purchases allowed by the VIP level are used up

	// the stand-in's --start-ep N: roles enter the world with N stamina (a role's stamina otherwise
	// goes down only in battles, which this group has not)
	static readonly int StartEp = ArgAfter("--start-ep", -1);

	// the number after an option of the stand-in's command line; otherwise
	static int ArgAfter(string option, int otherwise)
	{
		string[] args = Environment.GetCommandLineArgs();
		int at = Array.IndexOf(args, option);
		int n;
		return at >= 0 && at + 1 < args.Length && int.TryParse(args[at + 1], out n) ? n : otherwise;
	}

	// the stand-in's goods: shop 1 tops up diamonds for cash (item 1300600002.. gives the icon),
	// shop 4 sells items for gold (price type 1) or diamond (2); limit -1 = none, else per day by VIP
	// level (index), a price is priceNum * discount, at least 1
	class Goods
	{
		public uint shop, id, index, itemId, onceNum, priceType, tag;
		public int itemType, resetDay = -1;
		public float priceNum, discount = 1;
		public int[] limitByVip;
	}

	static readonly Goods[] catalog =
	{
		new Goods { shop = 1, id = 101, index = 1, itemType = 3, itemId = 1300600002, onceNum = 60, priceNum = 6 },
		new Goods { shop = 1, id = 102, index = 2, itemType = 3, itemId = 1300600003, onceNum = 300, priceNum = 30 },
		new Goods { shop = 4, id = 401, index = 1, itemType = 2, itemId = 1, onceNum = 1, priceType = 1, priceNum = 100 },
		new Goods { shop = 4, id = 402, index = 2, itemType = 2, itemId = 2, onceNum = 1, priceType = 2, priceNum = 60, resetDay = 1, limitByVip = new int[] { 2, 5 } },
	};

	partial void RegisterShop()
	{
		handlers[SMsgDefine.REQ_Shop_Get] = body => ShopGet(Parse<ShopGetReq>(body));
		handlers[SMsgDefine.REQ_Shop_Buy] = body => ShopBuy(Parse<ShopBuyReq>(body));
		handlers[SMsgDefine.REQ_Shop_GetOrderId] = body => ShopOrder(Parse<ShopOrderIdReq>(body));
		handlers[SMsgDefine.REQ_Get_BuyGold] = body => SendBuyGold(SMsgDefine.MSG_Get_BuyGold, 1);
		handlers[SMsgDefine.REQ_BuyGold] = body => BuyGold();
		handlers[SMsgDefine.MSG_EP_BUY] = body => BuyEp();
		onEnterWorld.Add(() =>
		{
			lock (StandInState.Lock)
			{
				ShopNewDay();
				if (StartEp >= 0 && !role.startEpDone)
				{
					role.startEpDone = true;
					role.ep = StartEp;
				}
			}
			SendStamina();
		});
	}

	// the role's VIP level: nothing here raises it (VIP comes from paid recharge, which never pays)
	int VipLevel()
	{
		return 0;
	}

	// starts the day's counters again once the day has turned
	void ShopNewDay()
	{
		if (role.shopDay != DateTime.Today)
		{
			role.shopDay = DateTime.Today;
			role.shopBought.Clear();
			role.goldTimes = 0;
			role.epTimes = 0;
		}
	}

	// a privilege of the role's VIP level, from Vip.csv: 16 gold purchases a day, 19 more of them
	// by the real level (the same here), 17 stamina purchases a day
	int VipPrivilege(int n)
	{
		return Tables.Int(Tables.Row("Vip", VipLevel()), "privilege" + n);
	}

	// the n-th gold purchase of the day (from 1), from TimesPrice.csv: diamond cost and gold given;
	// past the last row, the last row's
	static void GoldPrice(int n, out int cost, out int gold)
	{
		List<Dictionary<string, string>> rows = Tables.Rows("TimesPrice");
		Dictionary<string, string> row = Tables.Row("TimesPrice", n) ?? (rows.Count > 0 ? rows[rows.Count - 1] : null);
		cost = Tables.Int(row, "gold_cost");
		gold = Tables.Int(row, "gold");
	}

	// the next gold purchase: its price, the gold it gives, and how many were bought today
	void SendBuyGold(ushort id, int ret)
	{
		BuyGoldMsg msg = new BuyGoldMsg();
		lock (StandInState.Lock)
		{
			ShopNewDay();
			GoldPrice(role.goldTimes + 1, out msg.cost, out msg.gold);
			msg.times = role.goldTimes;
		}
		msg.ret = ret;
		Send(id, msg);
	}

	void BuyGold()
	{
		int error = 0;
		lock (StandInState.Lock)
		{
			ShopNewDay();
			int cost, gold;
			GoldPrice(role.goldTimes + 1, out cost, out gold);
			if (role.goldTimes >= VipPrivilege(16) + VipPrivilege(19))
			{
				error = ERR_BUY_TIMES;
			}
			else if (role.diamond < cost)
			{
				error = ERR_DIAMOND_SHORT;
			}
			else
			{
				role.diamond -= cost;
				role.gold += gold;
				role.goldTimes++;
			}
		}
		if (error != 0)
		{
			SendError(SMsgDefine.RSP_ERROR_CODE, error, "buy gold");
			SendBuyGold(SMsgDefine.MSG_BuyGold, 0);
			return;
		}
		SendEconomy();
		SendStamina();
		SendBuyGold(SMsgDefine.MSG_BuyGold, 1);
	}

	// one stamina purchase: Cost.csv 10001 is its diamond price, 10002 the stamina it gives
	void BuyEp()
	{
		int error = 0;
		lock (StandInState.Lock)
		{
			ShopNewDay();
			int price = Tables.Int(Tables.Row("Cost", 10001), "value");
			if (role.epTimes >= VipPrivilege(17))
			{
				error = ERR_BUY_TIMES;
			}
			else if (role.diamond < price)
			{
				error = ERR_DIAMOND_SHORT;
			}
			else
			{
				role.diamond -= price;
				role.ep += Tables.Int(Tables.Row("Cost", 10002), "value");
				role.epTimes++;
			}
		}
		if (error != 0)
		{
			SendError(SMsgDefine.RSP_ERROR_CODE, error, "buy stamina");
			return;
		}
		SendEconomy();
		BuyEpMsg msg = new BuyEpMsg();
		lock (StandInState.Lock)
		{
			msg.ep = (uint)role.ep;
			msg.epmax = (uint)role.epmax;
			msg.epcount = (uint)role.epTimes;
			msg.epcountmax = (uint)VipPrivilege(17);
			msg.eptotal = 100;
		}
		Send(SMsgDefine.RSP_EP_BUY, msg);
	}

	// the stamina part of the purse with today's purchases and their VIP limit (the core's purse
	// sends the purchases as none of five); the other fields negative, left as they are
	void SendStamina()
	{
		UpEconomyMsg msg = new UpEconomyMsg();
		lock (StandInState.Lock)
		{
			msg.ep = role.ep;
			msg.epmax = role.epmax;
			msg.epcount = role.epTimes;
			msg.epcountmax = VipPrivilege(17);
		}
		msg.gold = msg.diamond = msg.coupon = msg.starsoul = msg.credit = msg.token = msg.common = -1;
		msg.mind = msg.cowwool = msg.goldcowwool = msg.soulsp = -1;
		Send(SMsgDefine.RSP_UPDATE_ECONONMY, msg);
	}

	// what is left of the goods' limit today; -1 = no limit
	int GoodsLeft(Goods g)
	{
		if (g.limitByVip == null)
		{
			return -1;
		}
		int bought;
		role.shopBought.TryGetValue(g.id, out bought);
		return Math.Max(0, g.limitByVip[Math.Min(VipLevel(), g.limitByVip.Length - 1)] - bought);
	}

	void ShopGet(ShopGetReq req)
	{
		ShopGetMsg msg = new ShopGetMsg();
		msg.shop_id = (int)req.shop_id;
		lock (StandInState.Lock)
		{
			ShopNewDay();
			foreach (Goods g in catalog)
			{
				if (g.shop != req.shop_id)
				{
					continue;
				}
				ShopGetMsg.PShopItem item = new ShopGetMsg.PShopItem();
				item.id = g.id;
				item.index = g.index;
				item.itemId = g.itemId;
				item.itemType = g.itemType;
				item.onceNum = g.onceNum;
				item.priceNum = g.priceNum;
				item.priceType = g.priceType;
				item.discount = g.discount;
				item.tag = g.tag;
				item.limit = GoodsLeft(g);
				item.resetDay = g.resetDay;
				int vip = VipLevel();
				if (g.limitByVip != null && vip + 1 < g.limitByVip.Length)
				{
					item.nextVip = vip + 1;
					item.nextLimit = g.limitByVip[vip + 1];
				}
				msg.items.Add(item);
			}
		}
		Send(SMsgDefine.MSG_Shop_Get, msg);
	}

	void ShopBuy(ShopBuyReq req)
	{
		Goods g = Array.Find(catalog, c => c.id == req.id && c.itemType == 2);
		int num = (int)Math.Max(1, req.num);
		int error = 0;
		lock (StandInState.Lock)
		{
			ShopNewDay();
			int price = Math.Max(1, (int)Math.Floor(g == null ? 0 : g.priceNum * g.discount)) * num;
			if (g == null)
			{
				error = ERR_SHOP_NO_GOODS;
			}
			else if (GoodsLeft(g) >= 0 && GoodsLeft(g) < num)
			{
				error = ERR_SHOP_LIMIT;
			}
			else if (g.priceType == 1 && role.gold < price)
			{
				error = ERR_GOLD_SHORT;
			}
			else if (g.priceType == 2 && role.diamond < price)
			{
				error = ERR_DIAMOND_SHORT;
			}
			else if (g.priceType != 1 && g.priceType != 2)
			{
				error = ERR_SHOP_NO_GOODS;
			}
			else if (!GiveItem((int)g.itemId, (int)g.onceNum * num))
			{
				error = ERR_BAG_FULL;
			}
			else
			{
				if (g.priceType == 1)
				{
					role.gold -= price;
				}
				else
				{
					role.diamond -= price;
				}
				if (g.limitByVip != null)
				{
					int bought;
					role.shopBought.TryGetValue(g.id, out bought);
					role.shopBought[g.id] = bought + num;
				}
			}
		}
		ShopBuyMsg msg = new ShopBuyMsg();
		msg.ret = error;
		if (error != 0)
		{
			SendError(SMsgDefine.RSP_ERROR_CODE, error, "shop buy " + req.id);
		}
		else
		{
			SendEconomy();
		}
		Send(SMsgDefine.MSG_Shop_Buy, msg);
	}

	// a recharge order: an order id for a diamond pack of shop 1, kept unpaid (the device's billing
	// answers unpaid; nothing here pays it)
	void ShopOrder(ShopOrderIdReq req)
	{
		ShopOrderIdMsg msg = new ShopOrderIdMsg();
		Goods g = Array.Find(catalog, c => c.id == req.goodsId && c.shop == 1);
		if (g == null || req.roleId != role.id)
		{
			msg.ret = ERR_SHOP_NO_GOODS;
		}
		else
		{
			lock (StandInState.Lock)
			{
				msg.orderId = "SO" + role.id + "-" + (role.orders.Count + 1) + "-" + g.id;
				role.orders.Add(msg.orderId);
			}
			Console.WriteLine("[gate] " + name + " order " + msg.orderId + " for " + g.onceNum + " diamond, unpaid");
		}
		Send(SMsgDefine.MSG_Shop_GetOrderId, msg);
	}
}
