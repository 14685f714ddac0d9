// Stand-in for the game server's event side: the event panel (reward tiers of Activity.csv, CD-keys,
// the flash sale of FlashSale.csv) and the server-run events it announces on entering the world
// (group buy, daily discount, stone sale), each answered from the request, the role's state here
// and the client's tables.
using System;
using System.Collections.Generic;
using LitJson;
using SoulProtocol;

// what the event side keeps of a role
partial class StandInRole
{
	// reward tiers claimed, by activity id
	public Dictionary<int, HashSet<int>> actClaimed = new Dictionary<int, HashSet<int>>();
	// the days the role entered the world
	public HashSet<DateTime> loginDays = new HashSet<DateTime>();
	// flash sale goods bought, by FlashSale.csv id
	public Dictionary<uint, int> flashBought = new Dictionary<uint, int>();
	// group buy: the event days whose box the role bought, and the super box taken
	public HashSet<uint> groupDays = new HashSet<uint>();
	public bool groupSuper;
	// daily discount and stone sale: amounts bought by the event's slot
	public Dictionary<uint, uint> discountBought = new Dictionary<uint, uint>();
	public Dictionary<uint, uint> stoneBought = new Dictionary<uint, uint>();
	// diamonds spent on the events since they began (the holiday panels count them)
	public int eventSpent;
	// holiday panels: mooncakes taken, and the boxes exchanged on the national and the one-off panel
	public int cakesTaken;
	public int nationalBoxes;
	public int tmpOneBoxes;
	// Venus love: the day and the windows (0 = 12-14 h, 1 = 20-22 h) the role has used
	public DateTime venusDay;
	public bool[] venusUsed = new bool[2];
	// fame hall: the honours worshipped today, and the held honours the role shows as its title
	public DateTime worshipDay;
	public List<uint> worshipped = new List<uint>();
	public List<uint> honorShown = new List<uint>();
	public int worshipsGiven;
	// star-soul weekly tasks: the day their states belong to, and each task's state (ETaskState)
	public DateTime weeklyDay;
	public Dictionary<int, int> weekly = new Dictionary<int, int>();
}

partial class GateSession
{
	// refusals, shown from the ErrorStr table
	public const int ERR_EVENT_CLOSED = -13201;		// no such event, or it is over
	public const int ERR_EVENT_DIAMOND = -13202;	// too little diamond
	public const int ERR_EVENT_SOLD_OUT = -13203;	// nothing left of it for the role
	public const int ERR_EVENT_NOT_YET = -13204;	// not reached yet
	public const int ERR_STARSOUL_SHORT = -13206;	// too few star souls for the good

	// OnActGetRewardMsg.state (the client's EActivityRewardState)
	const int REWARD_SUCCESS = 0, REWARD_ERROR = 1, REWARD_NOT_REACHED = 2, REWARD_TAKEN = 3;
	// PActOne.state (EActivityShowState)
	const int TIER_NOT_REACHED = 0, TIER_DUE = 1, TIER_TAKEN = 2;
	// the CD-key reply's errorNo (CActivity.OnExchangeUniqueKeyServerReturn)
	const int KEY_VALID = 1, KEY_USED = 2, KEY_INVALID = 4, KEY_EXPIRED = 8, KEY_TAKEN = 100;
	// FlashSaleMsg.result: done, too little diamond, the role's count used up
	const int FLASH_DONE = 1, FLASH_DIAMOND = 2, FLASH_SOLD_OUT = 3;

	// the events began the day before the stand-in started (their second day is today when it starts)
	static readonly DateTime EventStart = DateTime.Today.AddDays(-1);

	// the CD-keys the operators handed out, each good once on the whole server: its reward
	// (ItemEffect id) and whether it has expired
	class CdKey
	{
		public uint reward;
		public bool expired;
		public bool used;
	}

	static readonly Dictionary<string, CdKey> cdKeys = new Dictionary<string, CdKey>(StringComparer.OrdinalIgnoreCase)
	{
		{ "GIFT-2024-GOLD", new CdKey { reward = 1320100005 } },
		{ "GIFT-2024-GEM", new CdKey { reward = 1320100006 } },
		{ "GIFT-2023-OLD", new CdKey { reward = 1320100005, expired = true } },
	};

	// the server-run events (EDynamicActType id), each with its settings as the client reads them
	static readonly Dictionary<uint, string> dynamicActs = new Dictionary<uint, string>
	{
		{ 103, "{\"panel_type\":1,\"btn_name\":\"团购\",\"timedesc\":\"7天\",\"content\":\"每天一份团购宝箱，全服购满即可领超级宝箱\",\"points\":1,"
			+ "\"super_award1\":{\"id\":1320000021,\"amount\":1},\"super_award2\":{\"id\":1320000021,\"amount\":1},"
			+ "\"award\":[[{\"id\":1320000011,\"amount\":2,\"normal\":20,\"discount\":10},{\"id\":1320000012,\"amount\":1,\"normal\":20,\"discount\":10}],"
			+ "[{\"id\":1320000011,\"amount\":3,\"normal\":30,\"discount\":10},{\"id\":1320000012,\"amount\":2,\"normal\":30,\"discount\":10}]]}" },
		{ 106, "{\"panel_type\":1,\"btn_name\":\"每日特惠\",\"timedesc\":\"5天\",\"content\":\"每天开放一件特惠商品\",\"award\":{"
			+ "\"1\":{\"id\":1320000011,\"amount\":5,\"normal\":10,\"discount\":5},\"2\":{\"id\":1320000012,\"amount\":3,\"normal\":60,\"discount\":40},"
			+ "\"3\":{\"id\":1320000011,\"amount\":5,\"normal\":10,\"discount\":5},\"4\":{\"id\":1320000012,\"amount\":3,\"normal\":20,\"discount\":8},"
			+ "\"5\":{\"id\":1320000021,\"amount\":1,\"normal\":50,\"discount\":25}}}" },
		{ 107, "{\"panel_type\":1,\"btn_name\":\"宝石特卖\",\"timedesc\":\"7天\",\"content\":\"宝石袋限量出售，每袋附赠精炼袋\",\"award\":{"
			+ "\"1\":{\"id\":1320000031,\"amount\":5,\"price\":6,\"extra_id\":1320000033},\"2\":{\"id\":1320000032,\"amount\":2,\"price\":12,\"extra_id\":1320000033}}}" },
	};

	// the holiday events of the main screen's widgets: the one-off panel (105), mooncakes (109),
	// national day (110, also the Zenus panel's time)
	static readonly Dictionary<uint, string> holidayActs = new Dictionary<uint, string>
	{
		{ 105, "{\"act_name\":\"Lucky Wheel\",\"timedesc\":\"3天\",\"diamond_box\":50,\"exchange_max\":200,"
			+ "\"box1\":{\"id\":1320000041},\"box2\":{\"id\":1320000042}}" },
		{ 109, "{\"cake_diamond\":20}" },
		{ 110, "{\"timedesc\":\"7天\",\"diamond_box\":20,\"exchange_max\":10}" },
	};

	// the stand-in's clock runs this many seconds off the machine's (--clock HH:MM sets the time of
	// day it starts at, the chat's `@day N` moves it N days on); the role's time stamp on entering the
	// game carries it to the client
	public static long ClockOffset = ClockArg();

	static long ClockArg()
	{
		TimeSpan time;
		if (!TimeSpan.TryParse(ServerMain.ArgAfter("--clock"), out time))
		{
			return 0;
		}
		return (long)(DateTime.Today.Add(time) - DateTime.Now).TotalSeconds;
	}

	static DateTime Now()
	{
		return DateTime.Now.AddSeconds(ClockOffset);
	}

	// Venus love's daily windows, as hours [from, to)
	static readonly int[][] VenusWindows = { new[] { 12, 14 }, new[] { 20, 22 } };
	// the stamina a window's love gives
	const int VenusEp = 30;

	partial void RegisterEvents()
	{
		handlers[SMsgDefine.MSG_ACTIVITY_INIT] = body => ActivityList();
		handlers[SMsgDefine.MSG_ACTIVITY_STATE] = body => ActivityClaim(Parse<GetActRewardReq>(body));
		handlers[SMsgDefine.MSG_ACTIVITY_EXCHANGE_UNIQUE_KEY] = body => CdKeyUse(Parse<GetActRewardReq>(body), false);
		handlers[SMsgDefine.MSG_ACTIVITY_INQUIRE_UNIQUE_KEY] = body => CdKeyUse(Parse<GetActRewardReq>(body), true);
		handlers[SMsgDefine.MSG_FLASH_SALE] = body => FlashSaleBuy(Parse<FlashSaleReq>(body));
		handlers[SMsgDefine.MSG_FLASH_SALE_TIME] = body => SendFlashSaleTime();
		handlers[SMsgDefine.MSG_GROUP_INFO] = body => SendGroupInfo();
		handlers[SMsgDefine.MSG_GROUP_BOX] = body => GroupBox(Parse<GetGroupBoxReq>(body));
		handlers[SMsgDefine.MSG_DAILYDISCOUNT_INFO] = body => SendDiscountInfo();
		handlers[SMsgDefine.MSG_DAILYDISCOUNT_BOX] = body => DiscountBuy(Parse<DailyDiscountBoxReq>(body));
		handlers[SMsgDefine.MSG_STONESALE_INFO] = body => SendStoneInfo();
		handlers[SMsgDefine.MSG_STONESALE_BOX] = body => StoneBuy(Parse<StoneSaleBoxReq>(body));
		handlers[SMsgDefine.PDynActStateReq] = body => SendDynamicActs(SMsgDefine.PDynActStateRef);
		handlers[SMsgDefine.MSG_MOONCAKE_INFO] = body => SendMoonCake(0);
		handlers[SMsgDefine.MSG_MOONCAKE_EXCHAGE] = body => MoonCakeTake();
		handlers[SMsgDefine.MSG_NATIONAL_INFO] = body => National(Parse<NationalInfoReq>(body).req_type);
		handlers[SMsgDefine.MSG_VENUS_INFO] = body => SendVenus(SMsgDefine.RSP_VENUS_INFO);
		handlers[SMsgDefine.MSG_VENUS_LOVE] = body => VenusLove();
		handlers[SMsgDefine.REQ_FAMEHALL_PERSON] = body => SendFameHall(Parse<GetFameHallPersonReq>(body).famehall_class);
		handlers[SMsgDefine.REQ_WORSHIP_PERSON] = body => Worship(Parse<WorshipFameHallReq>(body).famehall_type);
		handlers[SMsgDefine.REQ_FAMEHALL_SELF] = body => SendFameHallSelf();
		handlers[SMsgDefine.REQ_FAMEHALL_SAVE] = body => SaveHonors(Parse<SaveFameHallSelfReq>(body));
		handlers[SMsgDefine.MSG_DAILYTASK_INFO] = body => SendWeekInfo();
		handlers[SMsgDefine.MSG_DAILYTASK_ITEM] = body => StarSoulExchange(Parse<DailyTaskItemReq>(body));
		// a weekly task is handed in here; any other task goes on to the world side's handler
		Action<byte[]> otherTaskDone;
		handlers.TryGetValue(SMsgDefine.MSG_TASK_Done, out otherTaskDone);
		handlers[SMsgDefine.MSG_TASK_Done] = body =>
		{
			int id = Parse<TaskReq>(body).id;
			if (WeeklyTasks().Contains(id))
			{
				WeeklyDone(id);
			}
			else if (otherTaskDone != null)
			{
				otherTaskDone(body);
			}
		};
		handlers[SMsgDefine.MSG_ACT_TMP_ONE] = body => ActTmpOne(Parse<ActTmpOneReq>(body).req_type);
		onEnterWorld.Add(() =>
		{
			lock (StandInState.Lock)
			{
				role.loginDays.Add(DateTime.Today);
			}
			SendDynamicActs(SMsgDefine.PDynamicActLogin);
			SendFlashSaleTime();
			KnownRoles.Meet(role);
			FameCheck();
			SendWeekly();
			SendWeekInfo();
		});
	}

	// the running server events (PDynActLogin on entering the world, PDynActStateRef on request:
	// the same list)
	void SendDynamicActs(ushort id)
	{
		List<PDynActRef> acts = new List<PDynActRef>();
		List<KeyValuePair<uint, string>> running = new List<KeyValuePair<uint, string>>(dynamicActs);
		running.AddRange(holidayActs);
		foreach (KeyValuePair<uint, string> act in running)
		{
			PDynActRef one = new PDynActRef();
			one.id = act.Key;
			one.info = act.Value;
			one.start_time = (uint)new DateTimeOffset(EventStart).ToUnixTimeSeconds();
			one.state = 1;
			acts.Add(one);
		}
		if (id == SMsgDefine.PDynamicActLogin)
		{
			PDynActLogin msg = new PDynActLogin();
			msg.acts.AddRange(acts);
			Send(id, msg);
		}
		else
		{
			PDynActStateRef msg = new PDynActStateRef();
			msg.acts.AddRange(acts);
			Send(id, msg);
		}
	}

	static JsonData ActSettings(uint id)
	{
		string text;
		return dynamicActs.TryGetValue(id, out text) || holidayActs.TryGetValue(id, out text) ? JsonMapper.ToObject(text) : null;
	}

	// the event's day, 1 on the day it began
	static uint EventDay()
	{
		return (uint)(DateTime.Today - EventStart).TotalDays + 1;
	}

	// ---- the event panel: reward tiers of Activity.csv ----

	// the reward tiers of a row (its gift column), null for a row without tiers
	static JsonData ActivityTiers(Dictionary<string, string> row)
	{
		string gift;
		if (row == null || !row.TryGetValue("gift", out gift) || gift.Trim().Length == 0)
		{
			return null;
		}
		return JsonMapper.ToObject(gift);
	}

	// a tier is due when the role has what it asks: a level, or days logged in
	int TierState(int actId, string index, JsonData tier)
	{
		HashSet<int> claimed;
		if (role.actClaimed.TryGetValue(actId, out claimed) && claimed.Contains(int.Parse(index)))
		{
			return TIER_TAKEN;
		}
		if (tier.Keys.Contains("level") && role.level < (int)tier["level"])
		{
			return TIER_NOT_REACHED;
		}
		if (tier.Keys.Contains("days") && role.loginDays.Count < (int)tier["days"])
		{
			return TIER_NOT_REACHED;
		}
		return TIER_DUE;
	}

	void ActivityList()
	{
		OnActInitMsg msg = new OnActInitMsg();
		lock (StandInState.Lock)
		{
			foreach (Dictionary<string, string> row in Tables.Rows("Activity"))
			{
				string des;
				if (!row.TryGetValue("des", out des) || des.Length == 0)
				{
					continue;
				}
				PAct act = new PAct();
				act.id = Tables.Int(row, "id");
				JsonData tiers = ActivityTiers(row);
				if (tiers != null && Tables.Int(row, "showType") == 0)
				{
					foreach (string index in tiers.Keys)
					{
						PActOne one = new PActOne();
						one.index = int.Parse(index);
						one.state = TierState(act.id, index, tiers[index]);
						act.item.Add(one);
					}
				}
				msg.act.Add(act);
			}
		}
		Send(SMsgDefine.RSP_ACTIVITY_INFO, msg);
	}

	void ActivityClaim(GetActRewardReq req)
	{
		OnActGetRewardMsg msg = new OnActGetRewardMsg();
		msg.id = req.id;
		msg.index = req.index;
		bool paid = false;
		lock (StandInState.Lock)
		{
			JsonData tiers = ActivityTiers(Tables.Row("Activity", req.id));
			string index = req.index.ToString();
			if (tiers == null || !tiers.Keys.Contains(index))
			{
				msg.state = REWARD_ERROR;
			}
			else
			{
				int state = TierState(req.id, index, tiers[index]);
				if (state == TIER_TAKEN)
				{
					msg.state = REWARD_TAKEN;
				}
				else if (state == TIER_NOT_REACHED)
				{
					msg.state = REWARD_NOT_REACHED;
				}
				else if (!GiveEffect((uint)tiers[index]["reward" + role.career]))
				{
					msg.state = REWARD_NOT_REACHED;
				}
				else
				{
					HashSet<int> claimed;
					if (!role.actClaimed.TryGetValue(req.id, out claimed))
					{
						claimed = role.actClaimed[req.id] = new HashSet<int>();
					}
					claimed.Add(req.index);
					msg.state = REWARD_SUCCESS;
					paid = true;
				}
			}
		}
		if (paid)
		{
			SendEconomy();
		}
		Send(SMsgDefine.RSP_ACTIVITY_REWARD, msg);
	}

	// adds what an ItemEffect row gives (gold, diamond, items) to the role; false, with nothing
	// added, when the bag has no room for its items. The caller holds the lock and sends the purse.
	bool GiveEffect(uint effectId)
	{
		Dictionary<string, string> row = Tables.Row("ItemEffect", effectId);
		if (row == null)
		{
			return false;
		}
		List<int[]> items = new List<int[]>();
		string cell;
		if (row.TryGetValue("items", out cell) && cell.Trim().Length > 0)
		{
			JsonData list = JsonMapper.ToObject(cell);
			for (int i = 0; i < list.Count; i++)
			{
				items.Add(new int[] { (int)list[i]["id"], (int)list[i]["num"] });
			}
		}
		int room = StandInState.BagSize - role.bag.Count;
		if (items.Count > room)
		{
			return false;
		}
		foreach (int[] item in items)
		{
			GiveItem(item[0], item[1]);
		}
		role.gold += EffectFirst(row, "gold");
		role.diamond += EffectFirst(row, "diamond");
		return true;
	}

	// the first number of a list cell ("[500]"), 0 when there is none
	static int EffectFirst(Dictionary<string, string> row, string column)
	{
		string cell;
		if (!row.TryGetValue(column, out cell) || cell.Trim().Length == 0)
		{
			return 0;
		}
		JsonData list = JsonMapper.ToObject(cell);
		return list.Count > 0 ? (int)list[0] : 0;
	}

	// ---- CD-keys ----

	void CdKeyUse(GetActRewardReq req, bool inquire)
	{
		int result;
		bool paid = false;
		lock (StandInState.Lock)
		{
			CdKey key;
			if (req.giftK == null || !cdKeys.TryGetValue(req.giftK, out key))
			{
				result = KEY_INVALID;
			}
			else if (key.used)
			{
				result = KEY_USED;
			}
			else if (key.expired)
			{
				result = KEY_EXPIRED;
			}
			else if (inquire)
			{
				result = KEY_VALID;
			}
			else if (!GiveEffect(key.reward))
			{
				SendError(SMsgDefine.RSP_ERROR_CODE, ERR_BAG_FULL, "cd-key " + req.giftK);
				return;
			}
			else
			{
				key.used = true;
				result = KEY_TAKEN;
				paid = true;
			}
		}
		if (paid)
		{
			SendEconomy();
		}
		Console.WriteLine("[gate] " + name + " cd-key " + req.giftK + (inquire ? " inquired: " : " used: ") + result);
		SendError(SMsgDefine.RSP_ACTIVITY_EXCHANGE_UNIQUE_KEY, result, req.giftK);
	}

	// ---- flash sale (FlashSale.csv): type 1 at the price, type 2 at the VIP price ----

	void FlashSaleBuy(FlashSaleReq req)
	{
		FlashSaleMsg msg = new FlashSaleMsg();
		Dictionary<string, string> row = Tables.Row("FlashSale", req.id);
		lock (StandInState.Lock)
		{
			int bought;
			role.flashBought.TryGetValue(req.id, out bought);
			int price = Tables.Int(row, req.type == 2 && VipLevel() >= Tables.Int(row, "vip_level") ? "vip_price" : "price");
			if (row == null)
			{
				SendError(SMsgDefine.RSP_ERROR_CODE, ERR_EVENT_CLOSED, "flash sale " + req.id);
				return;
			}
			if (bought >= Tables.Int(row, "exchange_times"))
			{
				msg.result = FLASH_SOLD_OUT;
			}
			else if (role.diamond < price)
			{
				msg.result = FLASH_DIAMOND;
			}
			else if (!GiveItem(Tables.Int(row, "item_id"), 1))
			{
				SendError(SMsgDefine.RSP_ERROR_CODE, ERR_BAG_FULL, "flash sale " + req.id);
				return;
			}
			else
			{
				role.diamond -= price;
				role.eventSpent += price;
				role.flashBought[req.id] = bought + 1;
				msg.result = FLASH_DONE;
			}
		}
		if (msg.result == FLASH_DONE)
		{
			SendEconomy();
		}
		Send(SMsgDefine.RSP_FLASH_SALE, msg);
		FameCheck();
		WeeklyCheck();
	}

	// the sale runs from the events' start for the hours of its first row
	void SendFlashSaleTime()
	{
		FlashSaleTimeMsg msg = new FlashSaleTimeMsg();
		msg.start_time = (uint)new DateTimeOffset(EventStart).ToUnixTimeSeconds();
		msg.last_time = (uint)(Tables.Int(Tables.Row("FlashSale", 1), "time") * 3600);
		Send(SMsgDefine.RSP_FLASH_SALE_TIME, msg);
	}

	// ---- group buy (event 103): a box a day at its discount, and the super box once the server has
	// bought the points' worth of boxes ----

	// boxes bought on the whole server since the stand-in started
	static int groupBoxesSold;

	void SendGroupInfo()
	{
		GroupActInfoMsg msg = new GroupActInfoMsg();
		lock (StandInState.Lock)
		{
			msg.current_day = EventDay();
			msg.points = (uint)groupBoxesSold;
			msg.super_box = role.groupSuper;
			msg.buy_box.AddRange(role.groupDays);
		}
		Send(SMsgDefine.RSP_GROUP_INFO, msg);
	}

	// type 1: today's box for the two items' discount prices; type 2: the super box
	void GroupBox(GetGroupBoxReq req)
	{
		JsonData act = ActSettings(103);
		int error = 0;
		lock (StandInState.Lock)
		{
			uint day = EventDay();
			JsonData award = act["award"];
			if (req.type == 1)
			{
				if (day > award.Count)
				{
					error = ERR_EVENT_CLOSED;
				}
				else if (role.groupDays.Contains(day))
				{
					error = ERR_EVENT_SOLD_OUT;
				}
				else
				{
					JsonData box = award[(int)day - 1];
					int price = (int)box[0]["discount"] + (int)box[1]["discount"];
					if (role.diamond < price)
					{
						error = ERR_EVENT_DIAMOND;
					}
					else if (StandInState.BagSize - role.bag.Count < 2)
					{
						error = ERR_BAG_FULL;
					}
					else
					{
						GiveItem((int)box[0]["id"], (int)box[0]["amount"]);
						GiveItem((int)box[1]["id"], (int)box[1]["amount"]);
						role.diamond -= price;
						role.eventSpent += price;
						role.groupDays.Add(day);
						groupBoxesSold++;
					}
				}
			}
			else
			{
				JsonData super = act[role.career == 1 || role.career == 2 ? "super_award1" : "super_award2"];
				if (role.groupSuper)
				{
					error = ERR_EVENT_SOLD_OUT;
				}
				else if (role.groupDays.Count == 0 || groupBoxesSold < (int)act["points"])
				{
					error = ERR_EVENT_NOT_YET;
				}
				else if (!GiveItem((int)super["id"], (int)super["amount"]))
				{
					error = ERR_BAG_FULL;
				}
				else
				{
					role.groupSuper = true;
				}
			}
		}
		Sold(error, "group box " + req.type, SMsgDefine.RSP_GROUP_BOX, SendGroupInfo);
	}

	// ---- daily discount (event 106): slot n opens on the event's day n, each with its stock ----

	void SendDiscountInfo()
	{
		DailyDiscountInfoMsg msg = new DailyDiscountInfoMsg();
		lock (StandInState.Lock)
		{
			msg.day = EventDay();
			foreach (KeyValuePair<uint, uint> bought in role.discountBought)
			{
				DailyDiscountInfoMsg.item one = new DailyDiscountInfoMsg.item();
				one.index = bought.Key;
				one.num = bought.Value;
				msg.items.Add(one);
			}
		}
		Send(SMsgDefine.RSP_DAILYDISCOUNT_INFO, msg);
	}

	void DiscountBuy(DailyDiscountBoxReq req)
	{
		JsonData award = ActSettings(106)["award"];
		string slot = req.item_index.ToString();
		int error = award.Keys.Contains(slot) && req.item_index <= EventDay() ? 0 : ERR_EVENT_CLOSED;
		if (error == 0)
		{
			error = SlotBuy(role.discountBought, req.item_index, req.item_num, award[slot], (int)award[slot]["discount"], 0);
		}
		Sold(error, "daily discount " + req.item_index, SMsgDefine.RSP_DAILYDISCONT_BOX, SendDiscountInfo);
	}

	// ---- stone sale (event 107): bags with their stock and a gift (extra_id) with each ----

	void SendStoneInfo()
	{
		StoneSaleInfoMsg msg = new StoneSaleInfoMsg();
		lock (StandInState.Lock)
		{
			foreach (KeyValuePair<uint, uint> bought in role.stoneBought)
			{
				StoneSaleInfoMsg.item one = new StoneSaleInfoMsg.item();
				one.index = bought.Key;
				one.num = bought.Value;
				msg.items.Add(one);
			}
		}
		Send(SMsgDefine.RSP_STONESALE_INFO, msg);
	}

	void StoneBuy(StoneSaleBoxReq req)
	{
		JsonData award = ActSettings(107)["award"];
		string slot = req.item_index.ToString();
		int error = award.Keys.Contains(slot) ? 0 : ERR_EVENT_CLOSED;
		if (error == 0)
		{
			error = SlotBuy(role.stoneBought, req.item_index, req.item_num, award[slot], (int)award[slot]["price"], (int)award[slot]["extra_id"]);
		}
		Sold(error, "stone sale " + req.item_index, SMsgDefine.RSP_STONESALE_BOX, SendStoneInfo);
	}

	// an event's purchase: refused with its error, or the purse, the reply (id, an empty body), the
	// event's info, and the fame hall and weekly tasks the spending moves
	void Sold(int error, string what, ushort id, Action sendInfo)
	{
		if (error != 0)
		{
			SendError(SMsgDefine.RSP_ERROR_CODE, error, what);
			return;
		}
		SendEconomy();
		Send(id, new byte[0]);
		sendInfo();
		FameCheck();
		WeeklyCheck();
	}

	// num of a slot's item (and as many of its gift, if it has one) at price each, within its stock
	int SlotBuy(Dictionary<uint, uint> bought, uint index, uint num, JsonData slot, int price, int gift)
	{
		lock (StandInState.Lock)
		{
			uint had;
			bought.TryGetValue(index, out had);
			if (num == 0 || had + num > (uint)(int)slot["amount"])
			{
				return ERR_EVENT_SOLD_OUT;
			}
			int cost = price * (int)num;
			if (role.diamond < cost)
			{
				return ERR_EVENT_DIAMOND;
			}
			if (StandInState.BagSize - role.bag.Count < (gift != 0 ? 2 : 1) || !GiveItem((int)slot["id"], (int)num))
			{
				return ERR_BAG_FULL;
			}
			if (gift != 0)
			{
				GiveItem(gift, (int)num);
			}
			role.diamond -= cost;
			role.eventSpent += cost;
			bought[index] = had + num;
			return 0;
		}
	}

	// ---- holiday panels: what the role's event spending has earned ----

	// mooncakes: one for each cake_diamond diamonds spent; flag is the number just taken
	void SendMoonCake(int taken)
	{
		int per = (int)ActSettings(109)["cake_diamond"];
		MoonCakeInfoMsg msg = new MoonCakeInfoMsg();
		lock (StandInState.Lock)
		{
			msg.total = (uint)role.eventSpent;
			msg.cakecount = (uint)role.cakesTaken;
			msg.cakeexchange = (uint)(role.eventSpent / per - role.cakesTaken);
			msg.nextone = (uint)(per - role.eventSpent % per);
			msg.flag = taken;
		}
		Send(SMsgDefine.RSP_MOONCAKE_INFO, msg);
	}

	void MoonCakeTake()
	{
		int per = (int)ActSettings(109)["cake_diamond"];
		int taken;
		lock (StandInState.Lock)
		{
			taken = role.eventSpent / per - role.cakesTaken;
			if (taken <= 0)
			{
				SendError(SMsgDefine.RSP_ERROR_CODE, ERR_EVENT_NOT_YET, "no mooncake due");
				return;
			}
			if (!GiveItem(1307101304, taken))
			{
				SendError(SMsgDefine.RSP_ERROR_CODE, ERR_BAG_FULL, "mooncakes");
				return;
			}
			role.cakesTaken += taken;
		}
		SendMoonCake(taken);
	}

	// national day: type 1 the state, type 2 exchanges every box the spending pays for (diamond_box
	// each, up to exchange_max in all) for the career's box item
	void National(uint type)
	{
		NationalInfoMsg msg = new NationalInfoMsg();
		int error = 0;
		lock (StandInState.Lock)
		{
			if (type == 2)
			{
				error = ExchangeBoxes(ActSettings(110), ref role.nationalBoxes, role.career == 1 || role.career == 2 ? 1307101307 : 1307101306);
			}
			msg.current_diamond = (uint)(role.eventSpent - role.nationalBoxes * (int)ActSettings(110)["diamond_box"]);
			msg.exchange_num = (uint)role.nationalBoxes;
		}
		if (error != 0)
		{
			SendError(SMsgDefine.RSP_ERROR_CODE, error, "national boxes");
			return;
		}
		Send(SMsgDefine.RSP_NATIONAL_INFO, msg);
	}

	// the one-off panel: the same rule with its own box (box1, or box2 for knights and runners)
	void ActTmpOne(uint type)
	{
		JsonData act = ActSettings(105);
		ActTmpOneMsg msg = new ActTmpOneMsg();
		int error = 0;
		lock (StandInState.Lock)
		{
			if (type == 2)
			{
				error = ExchangeBoxes(act, ref role.tmpOneBoxes, (int)act[role.career == 1 || role.career == 2 ? "box2" : "box1"]["id"]);
			}
			msg.current_diamond = (uint)(role.eventSpent - role.tmpOneBoxes * (int)act["diamond_box"]);
			msg.exchange_num = (uint)role.tmpOneBoxes;
		}
		if (error != 0)
		{
			SendError(SMsgDefine.RSP_ERROR_CODE, error, "one-off boxes");
			return;
		}
		Send(SMsgDefine.RSP_ACT_TMP_ONE, msg);
	}

	// the boxes the spending not yet exchanged pays for, within the event's maximum, into the bag
	int ExchangeBoxes(JsonData act, ref int exchanged, int boxItem)
	{
		int box = (int)act["diamond_box"];
		int n = Math.Min((role.eventSpent - exchanged * box) / box, (int)act["exchange_max"] - exchanged);
		if (n <= 0)
		{
			return ERR_EVENT_NOT_YET;
		}
		if (!GiveItem(boxItem, n))
		{
			return ERR_BAG_FULL;
		}
		exchanged += n;
		return 0;
	}

	// ---- Venus love: once in each daily window, for stamina ----

	// the window open now, -1 when none
	static int VenusWindow(DateTime now)
	{
		for (int i = 0; i < VenusWindows.Length; i++)
		{
			if (now.Hour >= VenusWindows[i][0] && now.Hour < VenusWindows[i][1])
			{
				return i;
			}
		}
		return -1;
	}

	// first and second: the windows used today; remain: seconds until the next window opens, 0 while
	// one is open
	void SendVenus(ushort id)
	{
		DateTime now = Now();
		VenusLoveInfoMsg msg = new VenusLoveInfoMsg();
		lock (StandInState.Lock)
		{
			if (role.venusDay != now.Date)
			{
				role.venusDay = now.Date;
				role.venusUsed = new bool[VenusWindows.Length];
			}
			msg.first = role.venusUsed[0] ? 1u : 0u;
			msg.second = role.venusUsed[1] ? 1u : 0u;
		}
		if (VenusWindow(now) < 0)
		{
			DateTime next = now.Date.AddDays(1).AddHours(VenusWindows[0][0]);
			foreach (int[] w in VenusWindows)
			{
				DateTime open = now.Date.AddHours(w[0]);
				if (open > now && open < next)
				{
					next = open;
				}
			}
			msg.remain = (uint)Math.Ceiling((next - now).TotalSeconds);
		}
		if (id == SMsgDefine.RSP_VENUS_INFO)
		{
			Send(id, msg);
		}
		else
		{
			VenusLoveMsg love = new VenusLoveMsg();
			love.first = msg.first;
			love.second = msg.second;
			love.remain = msg.remain;
			Send(id, love);
		}
	}

	void VenusLove()
	{
		DateTime now = Now();
		int window = VenusWindow(now);
		lock (StandInState.Lock)
		{
			if (role.venusDay != now.Date)
			{
				role.venusDay = now.Date;
				role.venusUsed = new bool[VenusWindows.Length];
			}
			if (window < 0)
			{
				SendError(SMsgDefine.RSP_ERROR_CODE, ERR_EVENT_CLOSED, "venus love: no window open");
				return;
			}
			if (role.venusUsed[window])
			{
				SendError(SMsgDefine.RSP_ERROR_CODE, ERR_EVENT_SOLD_OUT, "venus love: window used");
				return;
			}
			role.venusUsed[window] = true;
			role.ep += VenusEp;
		}
		SendEconomy();
		SendVenus(SMsgDefine.RSP_VENUS_LOVE);
	}

	// ---- fame hall (FameHall.csv): each honour's holder is the role that leads its measure among
	// the roles that have been in the world (KnownRoles; the earlier role on a tie) ----

	// the holder each honour had when last looked at, to tell the change
	static readonly Dictionary<uint, StandInRole> fameHolders = new Dictionary<uint, StandInRole>();
	// worships of each honour's holder, by honour and holder id
	static readonly Dictionary<string, int> fameWorships = new Dictionary<string, int>();
	// worships a role may give a day, and what each gives the worshipper
	const int WorshipsADay = 3;
	const int WorshipGold = 100;

	static int Worships(uint honor, StandInRole holder)
	{
		int n;
		fameWorships.TryGetValue(honor + ":" + holder.id, out n);
		return n;
	}

	// an honour's measure of a role (its row's honor column names it); a role measuring 0 or less
	// holds nothing
	static int FameMeasure(string measure, StandInRole r)
	{
		switch (measure)
		{
			case "level": return (int)r.level;
			case "gold": return r.gold;
			case "diamond": return r.diamond;
			case "stamina": return r.ep;
			case "exp": return r.exp;
			case "devotee": return r.worshipsGiven;
			case "pioneer": return KnownRoles.All().Count - KnownRoles.All().IndexOf(r);
			case "spender": return r.eventSpent;
			case "admired":
				int n = 0;
				foreach (KeyValuePair<string, int> w in fameWorships)
				{
					if (w.Key.EndsWith(":" + r.id))
					{
						n += w.Value;
					}
				}
				return n;
		}
		return 0;
	}

	static StandInRole FameHolder(Dictionary<string, string> row)
	{
		StandInRole best = null;
		int top = 0;
		foreach (StandInRole r in KnownRoles.All())
		{
			int m = FameMeasure(row["honor"], r);
			if (m > top)
			{
				best = r;
				top = m;
			}
		}
		return best;
	}

	static List<Dictionary<string, string>> Honors()
	{
		return Tables.Rows("FameHall").FindAll(row => Tables.Int(row, "class_id") > 0);
	}

	// the honours whose holder changed: every open session is told (RSP_FAMEHALL_NOTIFY)
	void FameCheck()
	{
		List<NotifyFameHallMsg> changes = new List<NotifyFameHallMsg>();
		lock (StandInState.Lock)
		{
			foreach (Dictionary<string, string> row in Honors())
			{
				uint honor = (uint)Tables.Int(row, "id");
				StandInRole now = FameHolder(row);
				StandInRole before;
				fameHolders.TryGetValue(honor, out before);
				if (now == before)
				{
					continue;
				}
				fameHolders[honor] = now;
				if (now == null)
				{
					continue;
				}
				NotifyFameHallMsg msg = new NotifyFameHallMsg();
				msg.famehall_type = honor;
				msg.new_id = (uint)now.id;
				msg.new_nick = now.nick;
				msg.old_id = before == null ? 0u : (uint)before.id;
				msg.old_nick = before == null ? "" : before.nick;
				changes.Add(msg);
			}
		}
		foreach (NotifyFameHallMsg msg in changes)
		{
			foreach (GateSession s in SessionsNow())
			{
				if (s.inWorld)
				{
					s.Send(SMsgDefine.RSP_FAMEHALL_NOTIFY, msg);
				}
			}
		}
	}

	static List<GateSession> SessionsNow()
	{
		lock (All)
		{
			return new List<GateSession>(All);
		}
	}

	// a class of honours (tabs 1 to 3) with their holders
	void SendFameHall(uint famehallClass)
	{
		OnFameHallPersonMsg msg = new OnFameHallPersonMsg();
		msg.famehall_class = famehallClass;
		lock (StandInState.Lock)
		{
			foreach (Dictionary<string, string> row in Honors())
			{
				if (Tables.Int(row, "class_id") != famehallClass)
				{
					continue;
				}
				uint honor = (uint)Tables.Int(row, "id");
				msg.famehall_types.Add(honor);
				StandInRole holder = FameHolder(row);
				if (holder == null)
				{
					continue;
				}
				PFameHallPerson person = new PFameHallPerson();
				person.famehall_type = honor;
				person.id = holder.id;
				person.nick = holder.nick;
				person.career = holder.career;
				person.avatar = DefaultAvatar();
				person.worship_times = Worships(honor, holder);
				msg.famehall_person.Add(person);
			}
		}
		Send(SMsgDefine.RSP_FAMEHALL_PERSON, msg);
	}

	// worships an honour's holder: once an honour a day, WorshipsADay in all, for a little gold;
	// result is the honour worshipped, 0 when refused
	void Worship(uint honor)
	{
		OnWorshipFameHallMsg msg = new OnWorshipFameHallMsg();
		lock (StandInState.Lock)
		{
			if (role.worshipDay != DateTime.Today)
			{
				role.worshipDay = DateTime.Today;
				role.worshipped.Clear();
			}
			Dictionary<string, string> row = Honors().Find(r => Tables.Int(r, "id") == honor);
			StandInRole holder = row == null ? null : FameHolder(row);
			if (holder != null && !role.worshipped.Contains(honor) && role.worshipped.Count < WorshipsADay)
			{
				role.worshipped.Add(honor);
				fameWorships[honor + ":" + holder.id] = Worships(honor, holder) + 1;
				role.gold += WorshipGold;
				role.worshipsGiven++;
				msg.result = honor;
			}
			msg.worship_times = role.worshipped.Count;
			msg.worship_type.AddRange(role.worshipped);
		}
		if (msg.result != 0)
		{
			SendEconomy();
		}
		Send(SMsgDefine.RSP_FAMEHALL_WORSHIP, msg);
		FameCheck();
	}

	// the honours the role holds, and those it shows
	void SendFameHallSelf()
	{
		OnFameHallSelfMsg msg = new OnFameHallSelfMsg();
		lock (StandInState.Lock)
		{
			foreach (Dictionary<string, string> row in Honors())
			{
				if (FameHolder(row) == role)
				{
					msg.famehall_type.Add((uint)Tables.Int(row, "id"));
				}
			}
			role.honorShown.RemoveAll(h => !msg.famehall_type.Contains(h));
			msg.honor_id.AddRange(role.honorShown);
		}
		Send(SMsgDefine.RSP_FAMEHALL_SELF, msg);
	}

	// the honours to show: only those the role holds, one a class
	void SaveHonors(SaveFameHallSelfReq req)
	{
		lock (StandInState.Lock)
		{
			role.honorShown.Clear();
			foreach (uint honor in req.honor_id)
			{
				Dictionary<string, string> row = Honors().Find(r => Tables.Int(r, "id") == honor);
				if (row != null && FameHolder(row) == role
					&& !role.honorShown.Exists(h => Tables.Int(Tables.Row("FameHall", h), "class_id") == Tables.Int(row, "class_id")))
				{
					role.honorShown.Add(honor);
				}
			}
		}
		SendFameHallSelf();
	}

	// ---- star-soul weekly tasks: the day's tasks (Task.csv type Today), each done by what its row's
	// progress_des measures; the week's exchange of star souls ----

	// the week's star-soul goods: slot, item, amount, price; slot 4 is the featured hero soul
	static readonly string StarSoulGoods = "1,1320000011,5,10;2,1320000012,2,20;3,1320000021,1,60;4,1320000051,1,100";
	// the server's open week (Weeklytasks.csv id = week * 10 + day)
	const int OpenWeek = 1;

	static List<int> WeeklyTasks()
	{
		List<int> ids = new List<int>();
		foreach (Dictionary<string, string> row in Tables.Rows("Task"))
		{
			if (Tables.Cell(row, "type") == "Today")
			{
				ids.Add(Tables.Int(row, "id"));
			}
		}
		return ids;
	}

	// the day of the week, Monday 1 to Sunday 7
	static uint WeekDay()
	{
		return (uint)((int)DateTime.Today.DayOfWeek + 6) % 7 + 1;
	}

	// a task is done once the role has what its progress_des names: a login today, or the event
	// diamonds it counts
	bool WeeklyReached(Dictionary<string, string> row)
	{
		string what = Tables.Cell(row, "progress_des");
		if (what.StartsWith("Spend "))
		{
			return role.eventSpent >= int.Parse(what.Split(' ')[1]);
		}
		return what == "Log in";
	}

	// the day's tasks move on: a new day starts them again, a reached one is finished
	void WeeklyStates()
	{
		if (role.weeklyDay != DateTime.Today)
		{
			role.weeklyDay = DateTime.Today;
			role.weekly.Clear();
		}
		foreach (int id in WeeklyTasks())
		{
			int state;
			if (!role.weekly.TryGetValue(id, out state) || state == TaskProgress)
			{
				role.weekly[id] = WeeklyReached(Tables.Row("Task", id)) ? TaskFinish : TaskProgress;
			}
		}
	}

	// the day's tasks, given to the client on entering the world: accepted, then finished or handed
	// in as they stand
	void SendWeekly()
	{
		Dictionary<int, int> states;
		lock (StandInState.Lock)
		{
			WeeklyStates();
			states = new Dictionary<int, int>(role.weekly);
		}
		uint now = (uint)DateTimeOffset.UtcNow.ToUnixTimeSeconds();
		foreach (KeyValuePair<int, int> t in states)
		{
			TaskAcceptMsg accept = new TaskAcceptMsg();
			accept.id = t.Key;
			accept.time = now;
			Send(SMsgDefine.RSP_TASK_ACCEPT, accept);
			if (t.Value == TaskFinish)
			{
				SendTask(SMsgDefine.RSP_TASK_DONE, t.Key);
			}
			else if (t.Value == TaskDone)
			{
				SendTask(SMsgDefine.RSP_TASK_GETED, t.Key);
			}
		}
	}

	// after an act that may reach a task: the newly finished ones
	void WeeklyCheck()
	{
		List<int> finished = new List<int>();
		lock (StandInState.Lock)
		{
			Dictionary<int, int> before = new Dictionary<int, int>(role.weekly);
			WeeklyStates();
			foreach (KeyValuePair<int, int> t in before)
			{
				if (t.Value == TaskProgress && role.weekly[t.Key] == TaskFinish)
				{
					finished.Add(t.Key);
				}
			}
		}
		foreach (int id in finished)
		{
			SendTask(SMsgDefine.RSP_TASK_DONE, id);
		}
	}

	// hands a finished weekly task in: its gold and exp, its star souls (1300800001) to the purse,
	// other items to the bag
	void WeeklyDone(int id)
	{
		Dictionary<string, string> row = Tables.Row("Task", id);
		List<int[]> items = new List<int[]>();
		int exp;
		lock (StandInState.Lock)
		{
			WeeklyStates();
			int state;
			role.weekly.TryGetValue(id, out state);
			if (state != TaskFinish)
			{
				SendError(SMsgDefine.RSP_ERROR_CODE, ERR_EVENT_NOT_YET, "weekly task " + id + " is not finished");
				return;
			}
			role.weekly[id] = TaskDone;
			role.gold += Tables.Int(row, "gold");
			exp = Tables.Int(row, "exp");
			JsonData reward = JsonMapper.ToObject(Tables.Cell(row, "reward" + role.career));
			for (int i = 0; i < reward.Count; i++)
			{
				if ((int)reward[i]["id"] == 1300800001)
				{
					role.starsoul += (int)reward[i]["num"];
				}
				else
				{
					items.Add(new int[] { (int)reward[i]["id"], (int)reward[i]["num"] });
				}
			}
		}
		SendTask(SMsgDefine.RSP_TASK_GETED, id);
		foreach (int[] item in items)
		{
			GiveItem(item[0], item[1]);
		}
		FightGive(new FightReward { exp = exp });
	}

	// the week's state and its star-soul goods (DailyTaskInfoMsg; retCode 1 = ready)
	void SendWeekInfo()
	{
		DailyTaskInfoMsg msg = new DailyTaskInfoMsg();
		msg.retCode = 1;
		msg.opentime = OpenWeek;
		msg.currenttime = WeekDay();
		lock (StandInState.Lock)
		{
			msg.lastloginday = (uint)role.loginDays.Count;
		}
		msg.exchange_items = StarSoulGoods;
		Send(SMsgDefine.RSP_DAILYTASK_INFO, msg);
	}

	// a star-soul good (itemid is its slot) for its price; retcode -1 = done, 1 = refused
	void StarSoulExchange(DailyTaskItemReq req)
	{
		DailyTaskItemMsg msg = new DailyTaskItemMsg();
		msg.exchange_items = StarSoulGoods;
		msg.retcode = 1;
		string good = Array.Find(StarSoulGoods.Split(';'), g => g.Split(',')[0] == req.itemid.ToString());
		lock (StandInState.Lock)
		{
			if (good != null)
			{
				string[] v = good.Split(',');
				int price = int.Parse(v[3]);
				if (price == req.cost && role.starsoul >= price && GiveItem(int.Parse(v[1]), int.Parse(v[2])))
				{
					role.starsoul -= price;
					msg.retcode = -1;
				}
			}
		}
		if (msg.retcode == -1)
		{
			SendEconomy();
		}
		else
		{
			SendError(SMsgDefine.RSP_ERROR_CODE, ERR_STARSOUL_SHORT, "star-soul good " + req.itemid);
		}
		Send(SMsgDefine.RSP_DAILYTASK_ITEM, msg);
	}
}
