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
	// gold bought today (stamina's count is the purse's)
	public int goldTimes;
	// explore's free draws used today and when the next may be drawn, by stage (1 normal, 2 advanced)
	public int[] exploreFree = new int[3];
	public DateTime[] exploreFreeAt = new DateTime[3];
	// sign-in: the first day of the current 15-day cycle (MinValue until the role enters the world),
	// cycles begun before it, days signed in it, the last day signed and missed days made up
	public DateTime signinStart = DateTime.MinValue;
	public int signinCycles;
	public int signinDays;
	public DateTime signinLast = DateTime.MinValue;
	public int signinMadeUp;
	// the day's to-dos (Dailytodo.csv ids): what is done of each, and those whose reward is taken
	public Dictionary<int, int> dailyDone = new Dictionary<int, int>();
	public HashSet<int> dailyClaimed = new HashSet<int>();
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
	public const int ERR_BUY_TIMES = -13106;		// today's purchases allowed by the VIP level are used up
	public const int ERR_SIGNED = -13108;		// today is signed already, or not the next day to sign
	public const int ERR_NO_MISSED = -13109;		// no missed day to make up
	public const int ERR_NOT_DONE = -13110;		// the to-do is not done, or its reward is taken

	// the to-do kinds (Dailytodo.csv's Do, UIDaily.DaiylyType) this group counts
	const int DailyShopping = 15, DailySignin = 19, DailyExplore = 26, DailyBuyEp = 28, DailyBuyGold = 30;

	// days of a sign-in cycle (UISignin shows 15 a cycle)
	const int SigninCycleDays = 15;
	// the stand-in's --signin-missed N: a role's first sign-in cycle began N days before it first
	// entered the world, and those days were not signed
	static readonly int SigninMissed = ServerMain.ArgAfter("--signin-missed", 0);

	// the stand-in's --start-ep N: roles enter the world with N stamina (a role's stamina otherwise
	// goes down only in battles, which this group has not)
	static readonly int StartEp = ServerMain.ArgAfter("--start-ep", -1);

	// the stand-in's goods: shop 1 tops up diamonds for cash (item 1300600002.. gives the icon),
	// shop 3 sells fashion (Avatar.csv rows sold for diamonds, kept as the wardrobe's, once each),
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
		new Goods { shop = 3, id = 301, index = 1, itemType = 1, itemId = 1131700012, onceNum = 1, priceType = 2, priceNum = 30 },
		new Goods { shop = 3, id = 302, index = 2, itemType = 1, itemId = 1131700022, onceNum = 1, priceType = 2, priceNum = 80 },
		new Goods { shop = 3, id = 303, index = 3, itemType = 1, itemId = 1131700013, onceNum = 1, priceType = 2, priceNum = 40 },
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
		handlers[SMsgDefine.MSG_Explore_INIT] = body => ExploreInit();
		handlers[SMsgDefine.MSG_Explore] = body => Explore(Parse<PExploreReqExplore>(body));
		handlers[SMsgDefine.MSG_SIGNIN_INFO_REQ] = body => SendSignin();
		handlers[SMsgDefine.MSG_SIGNIN_REQ] = body => Signin(Parse<ReqSignin>(body));
		handlers[SMsgDefine.MSG_SIGNIN_COMPENSATION_REQ] = body => Compensate(Parse<ReqCompensation>(body));
		handlers[SMsgDefine.MSG_DAILY_INFO] = body => SendDaily(SMsgDefine.RSP_DAILY_INFO);
		handlers[SMsgDefine.MSG_DAILY_REWARD] = body => DailyReward(Parse<DailyRewardReq>(body));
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
				if (role.signinStart == DateTime.MinValue)
				{
					role.signinStart = DateTime.Today.AddDays(-SigninMissed);
				}
			}
			SendEconomy();
			// the sign-in state, asking the client to show it while today is not signed
			SendSignin();
			// the day's to-do list
			SendDaily(SMsgDefine.RSP_DAILY_NOTIFY);
		});
	}

	// the role's VIP level: nothing here raises it (VIP comes from paid recharge, which never pays)
	int VipLevel()
	{
		return role.vipLevel;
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
			role.exploreFree = new int[3];
			role.dailyDone.Clear();
			role.dailyClaimed.Clear();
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
		SendBuyGold(SMsgDefine.MSG_BuyGold, 1);
		DailyProgress(DailyBuyGold, 1);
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
		DailyProgress(DailyBuyEp, 1);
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
		Goods g = Array.Find(catalog, c => c.id == req.id && (c.itemType == 2 || c.itemType == 1));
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
			else if (g.itemType == 1 && role.fashions.Contains(g.itemId))
			{
				error = ERR_SHOP_LIMIT;
			}
			else if (g.itemType == 2 && !GiveItem((int)g.itemId, (int)g.onceNum * num))
			{
				error = ERR_BAG_FULL;
			}
			else
			{
				if (g.itemType == 1)
				{
					role.fashions.Add(g.itemId);
				}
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
			DailyProgress(DailyShopping, num);
			if (g.itemType == 1)
			{
				SendFashionInfo();
				Send(SMsgDefine.RSP_FASHION_Buy, new FashionBuyMsg { id = g.itemId });
			}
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

	// explore's counters as PExploreOnInit and PExploreReward carry them: free draws used today
	// and seconds until the next free one, normal and advanced
	int[] ExploreCounters()
	{
		int[] c = new int[4];
		for (int stage = 1; stage <= 2; stage++)
		{
			c[(stage - 1) * 2] = role.exploreFree[stage];
			c[(stage - 1) * 2 + 1] = (int)Math.Max(0, Math.Ceiling((role.exploreFreeAt[stage] - DateTime.Now).TotalSeconds));
		}
		return c;
	}

	void ExploreInit()
	{
		PExploreOnInit msg = new PExploreOnInit();
		lock (StandInState.Lock)
		{
			ShopNewDay();
			int[] c = ExploreCounters();
			msg.use_free_num = c[0];
			msg.use_free_cd = c[1];
			msg.use_free_num_advance = c[2];
			msg.use_free_cd_advance = c[3];
		}
		Send(SMsgDefine.RSP_Explore_INFO, msg);
	}

	// one, "more" or "most" draws of a stage, by Explore.csv's row of the stage: a single draw is
	// free while today's free draws last and the cool-down is over, else one_const diamonds; many
	// draws pay for all but their free ones; each draw picks by weight from the ItemEffect rows the
	// row names for the role's career
	void Explore(PExploreReqExplore req)
	{
		Dictionary<string, string> row = Tables.Row("Explore", req.exploreStage);
		int error = 0;
		PExploreReward msg = new PExploreReward();
		msg.exploreStage = req.exploreStage;
		List<PExploreItem> best = new List<PExploreItem>();
		lock (StandInState.Lock)
		{
			ShopNewDay();
			int[] lv = JsonInts(row, "lv_limit");
			int count = req.isMore == 1 ? 1 : req.isMore == 2 ? Tables.Int(row, "more_num") : Tables.Int(row, "most_num");
			int paid = req.isMore == 1 ? 1 : count - Tables.Int(row, req.isMore == 2 ? "more_free" : "most_free");
			bool free = req.isMore == 1 && role.exploreFree[req.exploreStage] < Tables.Int(row, "free_num") && role.exploreFreeAt[req.exploreStage] <= DateTime.Now;
			int cost = free ? 0 : paid * Tables.Int(row, "one_const");
			List<int[]> pool = ExplorePool(row);
			if (row == null || req.exploreStage < 1 || req.exploreStage > 2 || req.isMore < 1 || req.isMore > 3 || pool.Count == 0)
			{
				error = ERR_SHOP_NO_GOODS;
			}
			else if (lv.Length < 2 || role.level < lv[0] || role.level > lv[1] || (req.isMore == 3 && VipLevel() < Tables.Int(row, "most_vip")))
			{
				error = ERR_LEVEL;
			}
			else if (role.diamond < cost)
			{
				error = ERR_DIAMOND_SHORT;
			}
			else if (StandInState.BagSize - role.bag.Count < count)
			{
				error = ERR_BAG_FULL;
			}
			else
			{
				role.diamond -= cost;
				if (free)
				{
					role.exploreFree[req.exploreStage]++;
					role.exploreFreeAt[req.exploreStage] = DateTime.Now.AddSeconds(Tables.Int(row, "free_cd"));
				}
				int[] bestItems = JsonInts(row, "best_items");
				for (int i = 0; i < count; i++)
				{
					int[] drawn = Draw(pool);
					GiveItem(drawn[0], drawn[2]);
					PExploreItem item = new PExploreItem();
					item.id = (uint)drawn[0];
					item.num = drawn[2];
					msg.Main_mes.Add(item);
					if (Array.IndexOf(bestItems, drawn[0]) >= 0)
					{
						best.Add(item);
					}
				}
			}
			int[] c = ExploreCounters();
			msg.use_free_num = c[0];
			msg.use_free_cd = c[1];
			msg.use_free_num_advance = c[2];
			msg.use_free_cd_advance = c[3];
		}
		if (error != 0)
		{
			SendError(SMsgDefine.RSP_ERROR_CODE, error, "explore " + req.exploreStage + "/" + req.isMore);
			return;
		}
		SendEconomy();
		Send(SMsgDefine.RSP_Explore_REWARD, msg);
		DailyProgress(DailyExplore, 1);
		// a best item drawn is told to every role in the world
		GateSession[] sessions;
		lock (All)
		{
			sessions = All.ToArray();
		}
		foreach (PExploreItem item in best)
		{
			PExploreMessage news = new PExploreMessage();
			news.exploreStage = req.exploreStage;
			news.item = item;
			news.nick = role.nick;
			foreach (GateSession other in sessions)
			{
				if (other.inWorld)
				{
					other.Send(SMsgDefine.RSP_Explore_Message, news);
				}
			}
		}
	}

	// the items of the ItemEffect rows an Explore.csv row names for the role's career (item_effect1
	// and item_effect2), each as { id, weight, num }
	List<int[]> ExplorePool(Dictionary<string, string> row)
	{
		List<int[]> pool = new List<int[]>();
		foreach (string column in new string[] { "item_effect1", "item_effect2" })
		{
			string cell;
			if (row == null || !row.TryGetValue(column, out cell) || cell.Trim().Length == 0)
			{
				continue;
			}
			LitJson.JsonData byCareer = LitJson.JsonMapper.ToObject(cell);
			string career = role.career.ToString();
			if (!byCareer.IsObject || !((System.Collections.IDictionary)byCareer).Contains(career))
			{
				continue;
			}
			string items;
			Dictionary<string, string> effect = Tables.Row("ItemEffect", (int)byCareer[career]);
			if (effect == null || !effect.TryGetValue("items", out items) || items.Trim().Length == 0)
			{
				continue;
			}
			foreach (LitJson.JsonData item in LitJson.JsonMapper.ToObject(items))
			{
				pool.Add(new int[] { (int)item["id"], (int)item["w"], (int)item["num"] });
			}
		}
		return pool;
	}

	static int[] Draw(List<int[]> pool)
	{
		int total = 0;
		foreach (int[] item in pool)
		{
			total += Math.Max(0, item[1]);
		}
		int at;
		lock (rnd)
		{
			at = rnd.Next(Math.Max(1, total));
		}
		foreach (int[] item in pool)
		{
			at -= Math.Max(0, item[1]);
			if (at < 0)
			{
				return item;
			}
		}
		return pool[pool.Count - 1];
	}

	// a cell holding a JSON list of numbers, as numbers; empty when there is none
	static int[] JsonInts(Dictionary<string, string> row, string column)
	{
		string cell;
		if (row == null || !row.TryGetValue(column, out cell) || cell.Trim().Length == 0)
		{
			return new int[0];
		}
		List<int> list = new List<int>();
		foreach (LitJson.JsonData n in LitJson.JsonMapper.ToObject(cell))
		{
			list.Add((int)n);
		}
		return list.ToArray();
	}

	// the day in the current sign-in cycle (0-based), after starting new cycles for the days past
	int SigninToday()
	{
		int day = (DateTime.Today - role.signinStart).Days;
		if (day >= SigninCycleDays)
		{
			role.signinCycles += day / SigninCycleDays;
			role.signinStart = role.signinStart.AddDays(day / SigninCycleDays * SigninCycleDays);
			role.signinDays = 0;
			role.signinMadeUp = 0;
			day %= SigninCycleDays;
		}
		return day;
	}

	// days of the cycle before today that were neither signed nor made up
	int SigninMissedDays()
	{
		int signedBefore = role.signinDays - (role.signinLast == DateTime.Today ? 1 : 0);
		return Math.Max(0, SigninToday() - signedBefore - role.signinMadeUp);
	}

	void SendSignin()
	{
		RspSigninInfo msg = new RspSigninInfo();
		lock (StandInState.Lock)
		{
			SigninToday();
			msg.cycle = 1 + role.signinCycles % 2;
			msg.day = role.signinDays;
			msg.is_got = role.signinLast == DateTime.Today;
			msg.is_show = !msg.is_got;
			msg.compensation_day = SigninMissedDays();
			msg.next_refresh = (int)(role.signinStart.AddDays(SigninCycleDays) - DateTime.Now).TotalSeconds;
		}
		Send(SMsgDefine.MSG_SIGNIN_INFO_RSP, msg);
	}

	// signs today as the cycle's next day: the reward of its Signin.csv row for the role's career
	// (an item, gold or diamond), doubled from the row's VIP level on
	void Signin(ReqSignin req)
	{
		int error = 0;
		lock (StandInState.Lock)
		{
			SigninToday();
			Dictionary<string, string> row = Tables.Row("Signin", role.signinCycles % 2 * SigninCycleDays + req.day);
			LitJson.JsonData reward = null;
			string items;
			if (row != null && row.TryGetValue("item", out items) && items.Trim().Length > 0)
			{
				LitJson.JsonData byCareer = LitJson.JsonMapper.ToObject(items);
				if (byCareer.IsObject && ((System.Collections.IDictionary)byCareer).Contains(role.career.ToString()))
				{
					reward = byCareer[role.career.ToString()];
				}
			}
			int times = VipLevel() >= Tables.Int(row, "vip") && Tables.Int(row, "vip") > 0 ? 2 : 1;
			if (role.signinLast == DateTime.Today || req.day != role.signinDays + 1)
			{
				error = ERR_SIGNED;
			}
			else if (reward == null || !reward.IsObject)
			{
				error = ERR_SHOP_NO_GOODS;
			}
			else
			{
				System.Collections.IDictionary r = reward;
				if (r.Contains("item") && !GiveItem((int)reward["item"], (int)reward["num"] * times))
				{
					error = ERR_BAG_FULL;
				}
				else
				{
					role.gold += r.Contains("gold") ? (int)reward["gold"] * times : 0;
					role.diamond += r.Contains("diamond") ? (int)reward["diamond"] * times : 0;
					role.signinDays++;
					role.signinLast = DateTime.Today;
				}
			}
		}
		if (error != 0)
		{
			SendError(SMsgDefine.RSP_ERROR_CODE, error, "sign in day " + req.day);
			return;
		}
		SendEconomy();
		SendSignin();
		DailyProgress(DailySignin, 1);
	}

	// makes up the cycle's missed days at once (UICompensation): its Compensation.csv row by the
	// number of days; type 0 free for 80% of the reward, 1 for the row's gold times the level for
	// all of it, 2 for the row's diamond for twice it. The reward is the experience UICompensation
	// shows, 31000 + level * ((level - 1) / 5 + 1 + 300) * days
	void Compensate(ReqCompensation req)
	{
		int error = 0, exp = 0;
		lock (StandInState.Lock)
		{
			int days = SigninMissedDays();
			List<Dictionary<string, string>> rows = Tables.Rows("Compensation");
			Dictionary<string, string> row = Tables.Row("Compensation", days) ?? (rows.Count > 0 ? rows[rows.Count - 1] : null);
			int gold = req.type == 1 ? Tables.Int(row, "gold") * (int)role.level : 0;
			int diamond = req.type == 2 ? Tables.Int(row, "diamond") : 0;
			float rate = req.type == 0 ? 0.8f : req.type == 1 ? 1f : 2f;
			if (days == 0 || row == null)
			{
				error = ERR_NO_MISSED;
			}
			else if (req.type < 0 || req.type > 2)
			{
				error = ERR_SHOP_NO_GOODS;
			}
			else if (role.gold < gold)
			{
				error = ERR_GOLD_SHORT;
			}
			else if (role.diamond < diamond)
			{
				error = ERR_DIAMOND_SHORT;
			}
			else
			{
				role.gold -= gold;
				role.diamond -= diamond;
				exp = (int)((31000 + role.level * ((role.level - 1) / 5 + 1 + 300) * days) * rate);
				role.signinMadeUp += days;
			}
		}
		if (error != 0)
		{
			SendError(SMsgDefine.RSP_ERROR_CODE, error, "compensation " + req.type);
			return;
		}
		// the exp and the levels it reaches, as a stage's reward gives them
		FightGive(new FightReward { exp = exp });
		SendSignin();
	}

	// a to-do's state as the client reads it: 1 being done, 2 done with its reward to take, 0 taken
	uint DailyState(Dictionary<string, string> row)
	{
		int id = Tables.Int(row, "id");
		int done;
		role.dailyDone.TryGetValue(id, out done);
		return role.dailyClaimed.Contains(id) ? 0u : done >= Tables.Int(row, "total") ? 2u : 1u;
	}

	// the day's to-dos, every Dailytodo.csv row with what is done of its total
	void SendDaily(ushort id)
	{
		DailyNotifyMsg msg = new DailyNotifyMsg();
		lock (StandInState.Lock)
		{
			ShopNewDay();
			foreach (Dictionary<string, string> row in Tables.Rows("Dailytodo"))
			{
				DailyNotifyMsg.Task task = new DailyNotifyMsg.Task();
				int done;
				role.dailyDone.TryGetValue(Tables.Int(row, "id"), out done);
				task.id = (uint)Tables.Int(row, "id");
				task.total = (uint)Tables.Int(row, "total");
				task.count = (uint)Math.Min(done, Tables.Int(row, "total"));
				task.state = DailyState(row);
				msg.task.Add(task);
			}
		}
		// DailyInfoMsg and DailyNotifyMsg are the same list
		Send(id, msg);
	}

	// n more done of the to-dos of a kind; the client is told of those that changed
	void DailyProgress(int kind, int n)
	{
		DailyUpdateMsg msg = new DailyUpdateMsg();
		lock (StandInState.Lock)
		{
			ShopNewDay();
			foreach (Dictionary<string, string> row in Tables.Rows("Dailytodo"))
			{
				int id = Tables.Int(row, "id");
				int done;
				role.dailyDone.TryGetValue(id, out done);
				if (Tables.Int(row, "Do") != kind || done >= Tables.Int(row, "total"))
				{
					continue;
				}
				role.dailyDone[id] = done + n;
				msg.task.Add(DailyTask(row));
			}
		}
		if (msg.task.Count > 0)
		{
			Send(SMsgDefine.RSP_DAILY_UPDATE, msg);
		}
	}

	DailyUpdateMsg.Task DailyTask(Dictionary<string, string> row)
	{
		DailyUpdateMsg.Task task = new DailyUpdateMsg.Task();
		task.id = (uint)Tables.Int(row, "id");
		task.total = (uint)Tables.Int(row, "total");
		task.count = (uint)Math.Min(role.dailyDone.ContainsKey((int)task.id) ? role.dailyDone[(int)task.id] : 0, (int)task.total);
		task.state = DailyState(row);
		return task;
	}

	// the reward of the done to-do of a kind (the client names it by its Do): Reward1 and Reward2 of
	// its row, {"type":1 item,2 gold,4 experience,5 diamond,"id":item,"num":n}
	void DailyReward(DailyRewardReq req)
	{
		DailyRewardMsg msg = new DailyRewardMsg();
		DailyUpdateMsg update = new DailyUpdateMsg();
		int exp = 0;
		lock (StandInState.Lock)
		{
			ShopNewDay();
			Dictionary<string, string> row = Tables.Rows("Dailytodo").Find(r => Tables.Int(r, "Do") == req.type_id && DailyState(r) == 2);
			if (row != null)
			{
				foreach (string column in new string[] { "Reward1", "Reward2" })
				{
					string cell;
					if (!row.TryGetValue(column, out cell) || cell.Trim().Length == 0)
					{
						continue;
					}
					LitJson.JsonData r = LitJson.JsonMapper.ToObject(cell);
					DailyRewardMsg.Reward reward = new DailyRewardMsg.Reward();
					reward.reward_type = (int)r["type"];
					reward.reward_num = (int)r["num"];
					reward.reward_id = ((System.Collections.IDictionary)r).Contains("id") ? (uint)(int)r["id"] : 0;
					switch (reward.reward_type)
					{
						case 1: GiveItem((int)reward.reward_id, reward.reward_num); break;
						case 2: role.gold += reward.reward_num; break;
						case 4: exp += reward.reward_num; break;
						case 5: role.diamond += reward.reward_num; break;
					}
					msg.reward.Add(reward);
				}
				role.dailyClaimed.Add(Tables.Int(row, "id"));
				update.task.Add(DailyTask(row));
			}
		}
		if (update.task.Count == 0)
		{
			SendError(SMsgDefine.RSP_ERROR_CODE, ERR_NOT_DONE, "daily reward " + req.type_id);
			return;
		}
		SendEconomy();
		if (exp > 0)
		{
			FightGive(new FightReward { exp = exp });
		}
		Send(SMsgDefine.RSP_DAILY_REWARD, msg);
		Send(SMsgDefine.RSP_DAILY_UPDATE, update);
	}
}
