// Stand-in for the game server's growth side: the role's attributes and combat, the bag's acts (wear,
// use, sell, open boxes), equipment, fashion and the wing. Each reply is computed from the request,
// the tables and the role's state kept here.
using System;
using System.Collections.Generic;
using System.Globalization;
using LitJson;
using SoulProtocol;

partial class StandInRole
{
	// the starting gear and items were put in the bag (first entry into the world)
	public bool growthGiven;
	// the wing (WingStage.csv stage, WingLevel.csv level): a new role has stage 1, level 0
	public uint wingStage = 1;
	public uint wingLevel;
	public uint wingExp;
	public uint wingShowPro;
	// the wing worn (an a_wing_N id of WingStage.csv); -1 none
	public int pendant = -1;
	// fashion (Avatar.csv ids) owned, and worn by part (the id's last digit); the suit (Fashion.csv)
	// worn; the gear types the role has had, which complete suits
	public HashSet<uint> fashions = new HashSet<uint>();
	public Dictionary<int, uint> fashionWorn = new Dictionary<int, uint>();
	public uint suitId;
	public HashSet<uint> suitRecord = new HashSet<uint>();
	// the dress lottery: the chips (0..7) drawn of each lottery dress (its cotton is the purse's)
	public Dictionary<uint, HashSet<uint>> dressChips = new Dictionary<uint, HashSet<uint>>();
}

partial class GateSession
{
	// refusals of the growth side, named in ErrorStr.csv
	public const int ERR_CAREER = -10011;		// gear of another career
	public const int ERR_SLOT = -10012;			// no such gear slot
	public const int ERR_NO_ITEM = -12001;		// no such item in the bag
	public const int ERR_GOLD = -12002;			// too little gold
	public const int ERR_MATERIAL = -12003;		// too little material
	public const int ERR_DIAMOND = -12005;		// too few diamonds
	public const int ERR_LIMIT = -12006;		// at the table's limit

	// what a new role is given on its first entry into the world: item type and amount (no more
	// stacks than the bag's first page shows, 16)
	static readonly int[,] StartItems = {
		{ 1101700101, 1 },	// Iron Sword
		{ 1101700201, 1 },	// Steel Sword
		{ 1104700101, 1 },	// Iron Helm
		{ 1105700101, 1 },	// Knight Plate (level 10)
		{ 1300001001, 5 },	// Gold Pouch
		{ 1300000002, 6 },	// Wolf Fang
		{ 1303001001, 3 },	// Bronze Box
		{ 1303001002, 2 },	// Silver Box
		{ 1304000001, 4 },	// Box Key
		{ 1102700101, 1 },	// Bronze Ring
		{ 1300000101, 2 },	// Star Stone
		{ 1300000102, 6 },	// Smith Ore (forge, advance, refine)
		{ 1210300001, 7 },	// Ruby Lv1
		{ 1200400001, 4 },	// Jade Lv1
		{ 1300000201, 4 },	// Wing Feather
	};

	// SCommon.Attr 1..16 by their column names in Actor.csv and WingLevel.csv
	static readonly string[] AttrActorColumn = { "", "hp", "mp", "patk", "pdef", "matk", "mdef", "crit", "parry", "weakdef", "weakatk", "natureatk", "naturedef", "holyatk", "holydef", "darkatk", "darkdef" };
	static readonly string[] AttrKey = { "", "hpmax", "mpmax", "patk", "pdef", "matk", "mdef", "crit", "parry", "weakdef", "weakatk", "natureatk", "naturedef", "holyatk", "holydef", "darkatk", "darkdef" };
	// the client's combat weights of attributes 1..10
	static readonly float[] CombatWeight = { 0, 0.2f, 0, 1, 1, 1, 1, 1.5f, 1.5f, 1.5f, 1.5f };

	static readonly Random growthRnd = new Random();

	partial void RegisterGrowth()
	{
		onEnterWorld.Add(GrowthEnterWorld);
		handlers[SMsgDefine.MSG_PACK_MOVE] = body => PackMove(Parse<PackageMoveReq>(body));
		handlers[SMsgDefine.MSG_PACK_REMOVE] = body => PackRemove(Parse<PackageRemoveReq>(body));
		handlers[SMsgDefine.MSG_PACK_USE] = body => PackUse(Parse<UseItemReq>(body));
		handlers[SMsgDefine.MSG_SELL_ITEM] = body => PackSell(Parse<SellItemReq>(body));
		handlers[SMsgDefine.MSG_CLICK_ITEM] = body => PackClick(Parse<ClickItemReq>(body));
		handlers[SMsgDefine.MSG_ITEMUSE_BOX] = body => PackOpenBox(Parse<UseItemBoxReq>(body));
		handlers[SMsgDefine.MSG_EQUIP_STARUP] = body => EquipStarup(Parse<StarupReq>(body));
		handlers[SMsgDefine.MSG_EQUIP_FORGE] = body => EquipChange(Parse<ForgeReq>(body).pos, 1600000000, SMsgDefine.RSP_EQUIPMENT_FORGE);
		handlers[SMsgDefine.MSG_EQUIP_ADVANCE] = body => EquipChange(Parse<AdvanceReq>(body).pos, 1800000000, SMsgDefine.RSP_EQUIPMENT_ADVANCE);
		handlers[SMsgDefine.MSG_EQUIP_REFINE] = body => EquipChange(Parse<RefineReq>(body).pos, 1700000000, SMsgDefine.RSP_EQUIPMENT_REFINE);
		handlers[SMsgDefine.MSG_EQUIP_INLAY] = body => EquipInlay(Parse<InlayReq>(body));
		handlers[SMsgDefine.MSG_EQUIP_ERASE] = body => EquipErase(Parse<EraseReq>(body));
		handlers[SMsgDefine.MSG_STONE_UPGRADE] = body => StoneUpgrade(Parse<StoneUpgradeReq>(body));
		handlers[SMsgDefine.MSG_STONE_PRODUCT] = body => StoneProduct(Parse<ProductReq>(body));
		handlers[SMsgDefine.REQ_Wing_Get] = body => SendWing();
		handlers[SMsgDefine.REQ_Wing_UpLevel] = body => WingUpLevel(Parse<WingUpLevelReq>(body));
		handlers[SMsgDefine.REQ_Wing_UpStage] = body => WingUpStage(Parse<WingUpStageReq>(body));
		handlers[SMsgDefine.REQ_Wing_Select] = body => WingSelect(Parse<WingSelectReq>(body));
		handlers[SMsgDefine.MSG_FASHION_INFO] = body => SendFashionInfo();
		handlers[SMsgDefine.MSG_FASHION_BUY] = body => FashionBuy(Parse<FashionBuyReq>(body));
		handlers[SMsgDefine.MSG_FASHION_PUTON] = body => FashionPuton(Parse<FashionPutonReq>(body));
		handlers[SMsgDefine.MSG_FASHION_RESET] = body => FashionReset(Parse<FashionResetReq>(body));
		handlers[SMsgDefine.MSG_SUIT_PUTON] = body => SuitPuton(Parse<PutonSuitReq>(body));
		handlers[SMsgDefine.MSG_DRESS_INFO] = body => SendDressInfo();
		handlers[SMsgDefine.MSG_CHIP_INFO] = body => DressDraw(Parse<ChipChooseReq>(body));
		handlers[SMsgDefine.MSG_FASHION_Rotate] = body => DressReceive(Parse<FashionRotateReq>(body));
	}

	void GrowthEnterWorld()
	{
		bool give = false;
		lock (StandInState.Lock)
		{
			if (!role.growthGiven)
			{
				role.growthGiven = true;
				give = true;
			}
		}
		if (give)
		{
			for (int i = 0; i < StartItems.GetLength(0); i++)
			{
				GiveGrowthItem(StartItems[i, 0], StartItems[i, 1]);
			}
		}
		lock (StandInState.Lock)
		{
			foreach (Item i in role.bag)
			{
				role.suitRecord.Add((uint)i.itemType);
			}
			foreach (Item i in role.worn)
			{
				role.suitRecord.Add((uint)i.itemType);
			}
		}
		SendAttrs();
		if (role.pendant >= 0)
		{
			SendLook();
		}
		SendSuits();
		SendFashionInfo();
	}

	// GiveItem, and gear gets its empty stone holes (Equipment.csv hole), sent as an update
	bool GiveGrowthItem(int itemType, int amount)
	{
		if (!GiveItem(itemType, amount))
		{
			return false;
		}
		int holes = Tables.Int(Tables.Row("Equipment", itemType), "hole");
		if (itemType / 100000000 != 11 || holes == 0)
		{
			return true;
		}
		PackageUpdateMsg update = new PackageUpdateMsg();
		lock (StandInState.Lock)
		{
			foreach (Item i in role.bag)
			{
				if (i.itemType == itemType && i.holes.Count == 0)
				{
					for (int h = 1; h <= holes; h++)
					{
						i.holes.Add(new Item.Hole { index = h, id = 0 });
					}
					update.items.Add(i);
				}
			}
		}
		if (update.items.Count > 0)
		{
			Send(SMsgDefine.RSP_PACK_UPDATE, update);
		}
		return true;
	}

	// the bag item or worn gear at a package id
	Item FindGrowthItem(int packageId)
	{
		lock (StandInState.Lock)
		{
			return packageId / 1000 == 3 ? role.worn.Find(i => i.packageId == packageId) : role.bag.Find(i => i.packageId == packageId);
		}
	}

	static int ItemInt(int itemType, string column)
	{
		return Tables.Int(Tables.Row("Item", itemType), column);
	}

	// a cell holding JSON; null when empty
	static JsonData JsonCell(Dictionary<string, string> row, string column)
	{
		string v = Tables.Cell(row, column).Trim();
		return v.Length == 0 ? null : JsonMapper.ToObject(v);
	}

	// the first number of a list cell such as [200]; 0 when empty
	static int FirstOf(Dictionary<string, string> row, string column)
	{
		JsonData d = JsonCell(row, column);
		return d != null && d.IsArray && d.Count > 0 ? (int)d[0] : 0;
	}

	// one weighted draw from an items cell [{"id":..,"w":..,"num":..}]: item type and amount
	static int[] Draw(JsonData items)
	{
		int total = 0;
		for (int i = 0; i < items.Count; i++)
		{
			total += (int)items[i]["w"];
		}
		int r;
		lock (growthRnd)
		{
			r = growthRnd.Next(Math.Max(1, total));
		}
		for (int i = 0; i < items.Count; i++)
		{
			r -= (int)items[i]["w"];
			if (r < 0 || i == items.Count - 1)
			{
				return new int[] { (int)items[i]["id"], (int)items[i]["num"] };
			}
		}
		return new int[] { 0, 0 };
	}

	#region attributes
	// the role's attributes 1..16: its career's row of Actor.csv, its worn gear (base + star value x
	// stars, a tenth column every ten stars) and each group's additions
	static float[] RoleAttrs(StandInRole role)
	{
		float[] a = new float[17];
		Dictionary<string, string> actor = Tables.Row("Actor", role.career);
		for (int k = 1; k <= 16; k++)
		{
			a[k] = Tables.Int(actor, AttrActorColumn[k]);
		}
		lock (StandInState.Lock)
		{
			foreach (Item gear in role.worn)
			{
				AddGearAttrs(a, gear);
			}
		}
		AddGrowthAttrs(a, role);
		return a;
	}

	static void AddGearAttrs(float[] a, Item gear)
	{
		Dictionary<string, string> eq = Tables.Row("Equipment", gear.itemType);
		int n = Tables.Int(eq, "b_num");
		for (int i = 1; i <= n; i++)
		{
			int t = Tables.Int(eq, "b_type" + i);
			if (t >= 1 && t <= 16)
			{
				a[t] += Num(Tables.Cell(eq, "b_value" + i)) + Num(Tables.Cell(eq, "s_value" + i)) * gear.level;
			}
		}
		int t10 = Tables.Int(eq, "b_type10");
		if (gear.level >= 10 && t10 >= 1 && t10 <= 16)
		{
			a[t10] += Num(Tables.Cell(eq, "b_value10")) + Num(Tables.Cell(eq, "s_value10")) * (gear.level / 10);
		}
		foreach (Item.Hole h in gear.holes)
		{
			if (h.id != 0)
			{
				Dictionary<string, string> stone = Tables.Row("Equipment", h.id);
				int st = Tables.Int(stone, "b_type1");
				if (st >= 1 && st <= 16)
				{
					a[st] += Num(Tables.Cell(stone, "b_value1"));
				}
			}
		}
	}

	// the wing's level adds its WingLevel.csv attributes, the fashion worn its Avatar.csv ones, the
	// suit worn its Fashion.csv ones and the active VIP badges their VipBadge.csv ones
	static void AddGrowthAttrs(float[] a, StandInRole role)
	{
		AddWingAttrs(a, role);
		lock (StandInState.Lock)
		{
			foreach (uint id in role.fashionWorn.Values)
			{
				Dictionary<string, string> av = Tables.Row("Avatar", id);
				for (int i = 0; i < 4; i++)
				{
					int t = Tables.Int(av, "attr" + i);
					if (t >= 1 && t <= 16)
					{
						a[t] += Tables.Int(av, "value" + i);
					}
				}
			}
			Dictionary<string, string> suit = role.suitId == 0 ? null : Tables.Row("Fashion", role.suitId);
			for (int i = 1; i <= 4; i++)
			{
				int t = Tables.Int(suit, "b_type" + i);
				if (t >= 1 && t <= 16)
				{
					a[t] += Tables.Int(suit, "b_value" + i);
				}
			}
			foreach (Dictionary<string, string> badge in Tables.Rows("VipBadge"))
			{
				int t = Tables.Int(badge, "attr0");
				if (Tables.Int(badge, "id") <= VipBadgeLevel(role) && t >= 1 && t <= 16)
				{
					a[t] += Tables.Int(badge, "value0");
				}
			}
		}
	}

	static float Num(string v)
	{
		float f;
		return float.TryParse(v, NumberStyles.Float, CultureInfo.InvariantCulture, out f) ? f : 0;
	}

	// a role's combat as the role sheet shows it (RSP_REFRESH_COMBAT); the rankings, cards and
	// teams show it too (KnownRoles.Power)
	public static int RoleCombat(StandInRole r)
	{
		return Combat(RoleAttrs(r));
	}

	static int Combat(float[] a)
	{
		float sum = 0;
		for (int k = 1; k < CombatWeight.Length; k++)
		{
			sum += a[k] * CombatWeight[k];
		}
		return (int)sum;
	}

	// the role's attributes (RSP_ATTRS_UPDATE) and combat (RSP_REFRESH_COMBAT) as computed now
	void SendAttrs()
	{
		float[] a = RoleAttrs(role);
		PActorAttr msg = new PActorAttr();
		msg.hpmax = msg.hp = (int)a[1];
		msg.mpmax = msg.mp = (int)a[2];
		msg.patk = (int)a[3];
		msg.pdef = (int)a[4];
		msg.matk = (int)a[5];
		msg.mdef = (int)a[6];
		msg.crit = (int)a[7];
		msg.parry = (int)a[8];
		msg.weakdef = (int)a[9];
		msg.weakatk = (int)a[10];
		msg.natureatk = (int)a[11];
		msg.naturedef = (int)a[12];
		msg.holyatk = (int)a[13];
		msg.holydef = (int)a[14];
		msg.darkatk = (int)a[15];
		msg.darkdef = (int)a[16];
		Dictionary<string, string> actor = Tables.Row("Actor", role.career);
		msg.spmax = msg.sp = Tables.Int(actor, "sp");
		msg.hit = Tables.Int(actor, "hit");
		msg.dodge = Tables.Int(actor, "dodge");
		msg.speed = -1;
		msg.level = (int)role.level;
		msg.exp = role.exp;
		Send(SMsgDefine.RSP_ATTRS_UPDATE, msg);
		RefreshCombatMsg combat = new RefreshCombatMsg();
		combat.who = 1;
		combat.combat = (uint)Combat(a);
		Send(SMsgDefine.RSP_REFRESH_COMBAT, combat);
	}
	#endregion

	#region bag
	// wear a bag piece in its slot (3001..3006); what the slot held goes to the bag slot it came from.
	// The client has moved it already; a refusal sends the bag again as the stand-in keeps it.
	void PackMove(PackageMoveReq req)
	{
		int refuse = 0;
		lock (StandInState.Lock)
		{
			Item item = role.bag.Find(i => i.packageId == req.from);
			int slot = req.to - 3000;
			if (item == null)
			{
				refuse = ERR_NO_ITEM;
			}
			else if (item.itemType / 100000000 != 11 || slot < 1 || slot > 6 || item.itemType / 1000000 % 100 != slot)
			{
				refuse = ERR_SLOT;
			}
			else if ((item.itemType / 100000 % 10 & (int)role.career) == 0)
			{
				refuse = ERR_CAREER;
			}
			else if (ItemInt(item.itemType, "lv") > role.level)
			{
				refuse = ERR_LEVEL;
			}
			else
			{
				Item old = role.worn.Find(i => i.packageId == req.to);
				role.bag.Remove(item);
				item.packageId = req.to;
				role.worn.Add(item);
				if (old != null)
				{
					role.worn.Remove(old);
					old.packageId = req.from;
					role.bag.Add(old);
				}
			}
		}
		if (refuse != 0)
		{
			SendError(RSP_ERROR_CODE, refuse, "move refused");
			SendPackInfo();
			return;
		}
		SendAttrs();
	}

	// the client took num of an item type out of its bag
	void PackRemove(PackageRemoveReq req)
	{
		if (!TakeItemType(req.item, req.num))
		{
			SendError(RSP_ERROR_CODE, ERR_NO_ITEM, "remove refused");
		}
	}

	// use num of a bag item with an effect (ItemEffect.csv): its gold, exp, diamonds, stamina and a draw
	// from its items per use; its cost items are taken first
	void PackUse(UseItemReq req)
	{
		Item item = FindGrowthItem(req.pos);
		Dictionary<string, string> effect = item == null ? null : Tables.Row("ItemEffect", item.itemType);
		if (item == null || effect == null || req.num <= 0 || item.amount < req.num)
		{
			SendError(RSP_ERROR_CODE, ERR_NO_ITEM, "use refused");
			return;
		}
		JsonData cost = JsonCell(effect, "cost");
		if (cost != null)
		{
			foreach (string key in cost.Keys)
			{
				if (CountItem(int.Parse(key)) < (int)cost[key] * req.num)
				{
					SendError(RSP_ERROR_CODE, ERR_MATERIAL, "use refused");
					return;
				}
			}
		}
		JsonData items = JsonCell(effect, "items");
		int slotsFree;
		lock (StandInState.Lock)
		{
			slotsFree = StandInState.BagSize - role.bag.Count;
		}
		if (items != null && items.Count > 0 && slotsFree < Tables.Int(effect, "num"))
		{
			SendError(RSP_ERROR_CODE, ERR_BAG_FULL, "use refused");
			return;
		}
		TakeItem(req.pos, req.num);
		if (cost != null)
		{
			foreach (string key in cost.Keys)
			{
				TakeItemType(int.Parse(key), (int)cost[key] * req.num);
			}
		}
		UseItemMsg msg = new UseItemMsg();
		msg.gold = FirstOf(effect, "gold") * req.num;
		msg.exp = FirstOf(effect, "exp") * req.num;
		msg.diamond = FirstOf(effect, "diamond") * req.num;
		msg.energy = FirstOf(effect, "energy") * req.num;
		lock (StandInState.Lock)
		{
			role.gold += msg.gold;
			role.diamond += msg.diamond;
			role.ep += msg.energy;
		}
		if (items != null && items.Count > 0)
		{
			for (int n = 0; n < req.num; n++)
			{
				int[] got = Draw(items);
				if (GiveGrowthItem(got[0], got[1]))
				{
					msg.items.Add(new UseItemMsg.Item { id = got[0], num = got[1] });
				}
			}
		}
		Send(SMsgDefine.RSP_PACK_USE_ITEM, msg);
		SendEconomy();
		if (msg.exp != 0)
		{
			FightGive(new FightReward { exp = msg.exp });
			SendAttrs();
		}
	}

	// sell num of a bag item for its Item.csv price each
	void PackSell(SellItemReq req)
	{
		Item item = FindGrowthItem(req.pos);
		if (item == null || req.pos / 1000 != 1 || req.num <= 0 || item.amount < req.num)
		{
			SendError(RSP_ERROR_CODE, ERR_NO_ITEM, "sell refused");
			return;
		}
		int money = ItemInt(item.itemType, "price") * req.num;
		TakeItem(req.pos, req.num);
		lock (StandInState.Lock)
		{
			role.gold += money;
		}
		SellItemMsg msg = new SellItemMsg();
		msg.money = money;
		Send(SMsgDefine.RSP_PACK_SELL_ITEM, msg);
		SendEconomy();
	}

	// the bag items (one, or all) seen: their "new" mark goes
	void PackClick(ClickItemReq req)
	{
		ClickItemMsg msg = new ClickItemMsg();
		lock (StandInState.Lock)
		{
			foreach (Item i in role.bag)
			{
				if (i.click == 0 && (req.all == 1 || i.packageId == req.pos))
				{
					i.click = 1;
					msg.pos.Add(i.packageId);
				}
			}
		}
		Send(SMsgDefine.RSP_PACK_CLICK_ITEM, msg);
	}

	// open num boxes of a type: each takes a box and its key (ItemEffect.csv cost), a missing one paid
	// in diamonds at its Item.csv Diamondprices, and draws one reward from the box's items
	void PackOpenBox(UseItemBoxReq req)
	{
		Dictionary<string, string> effect = Tables.Row("ItemEffect", req.id);
		JsonData cost = JsonCell(effect, "cost");
		JsonData items = JsonCell(effect, "items");
		if (effect == null || req.num <= 0 || items == null || items.Count == 0 || req.id % 10000000 / 1000000 != 3)
		{
			SendError(RSP_ERROR_CODE, ERR_NO_ITEM, "box refused");
			return;
		}
		int keyType = 0, keyPer = 0;
		if (cost != null)
		{
			foreach (string key in cost.Keys)
			{
				keyType = int.Parse(key);
				keyPer = (int)cost[key];
			}
		}
		int boxes = Math.Min(CountItem(req.id), req.num);
		int keys = Math.Min(keyType == 0 ? 0 : CountItem(keyType), keyPer * req.num);
		int diamonds = (req.num - boxes) * ItemInt(req.id, "Diamondprices") + (keyPer * req.num - keys) * ItemInt(keyType, "Diamondprices");
		int slotsFree;
		lock (StandInState.Lock)
		{
			slotsFree = StandInState.BagSize - role.bag.Count;
			if (diamonds > role.diamond)
			{
				slotsFree = -1;
			}
		}
		if (slotsFree < 0)
		{
			SendError(RSP_ERROR_CODE, ERR_DIAMOND, "box refused");
			return;
		}
		if (slotsFree < req.num * Math.Max(1, Tables.Int(effect, "num")))
		{
			SendError(RSP_ERROR_CODE, ERR_BAG_FULL, "box refused");
			return;
		}
		TakeItemType(req.id, boxes);
		TakeItemType(keyType, keys);
		lock (StandInState.Lock)
		{
			role.diamond -= diamonds;
		}
		UseItemBoxMsg msg = new UseItemBoxMsg();
		for (int n = 0; n < req.num; n++)
		{
			int[] got = Draw(items);
			GiveGrowthItem(got[0], got[1]);
			msg.items.Add(new UseItemBoxMsg.Item { id = got[0], num = got[1] });
		}
		Send(SMsgDefine.RSP_PACK_USE_BOX, msg);
		if (diamonds > 0)
		{
			SendEconomy();
		}
	}
	#endregion

	#region equipment
	// pays a MakingUse.csv row: its gold (res_value) and its materials m1..m_count from the bag; false,
	// with the refusal sent and nothing taken, when the role has too little
	bool PayMaking(Dictionary<string, string> row, int times, ushort errorId)
	{
		int gold = Tables.Int(row, "res_value") * times;
		int count = Tables.Int(row, "m_count");
		if (role.gold < gold)
		{
			SendError(errorId, ERR_GOLD, "too little gold");
			return false;
		}
		for (int i = 1; i <= count; i++)
		{
			if (CountItem(Tables.Int(row, "m" + i)) < Tables.Int(row, "m_value" + i) * times)
			{
				SendError(errorId, ERR_MATERIAL, "too little material");
				return false;
			}
		}
		for (int i = 1; i <= count; i++)
		{
			TakeItemType(Tables.Int(row, "m" + i), Tables.Int(row, "m_value" + i) * times);
		}
		lock (StandInState.Lock)
		{
			role.gold -= gold;
		}
		SendEconomy();
		return true;
	}

	// the gear piece changed: the client's copy (bag or worn) and, when worn, the role's attributes
	void GearChanged(Item gear)
	{
		PackageUpdateMsg update = new PackageUpdateMsg();
		update.items.Add(gear);
		Send(SMsgDefine.RSP_PACK_UPDATE, update);
		if (gear.packageId / 1000 == 3)
		{
			SendAttrs();
		}
	}

	// one star more (MakingUse.csv row 10000 + stars + 1), up to the role's level
	void EquipStarup(StarupReq req)
	{
		Item gear = FindGrowthItem(req.pos);
		if (gear == null || req.owner != 0 || gear.itemType / 100000000 != 11)
		{
			SendError(RSP_ERROR_CODE, ERR_NO_ITEM, "star-up refused");
			return;
		}
		Dictionary<string, string> row = Tables.Row("MakingUse", gear.level + 10001);
		if (gear.level >= role.level || row == null)
		{
			SendError(RSP_ERROR_CODE, ERR_LIMIT, "star-up refused");
			return;
		}
		if (!PayMaking(row, 1, RSP_ERROR_CODE))
		{
			return;
		}
		StarupMsg msg = new StarupMsg();
		lock (StandInState.Lock)
		{
			gear.level++;
			msg.pos = gear.packageId;
			msg.level = gear.level;
			foreach (Item.Hole h in gear.holes)
			{
				msg.holes.Add(new StarupMsg.Hole { index = h.index, id = h.id });
			}
		}
		Send(SMsgDefine.RSP_EQUIPMENT_STARUP, msg);
		if (gear.packageId / 1000 == 3)
		{
			SendAttrs();
		}
	}

	// forge, advance or refine: the gear becomes its MakingUse.csv row's equip (row id mask + type %
	// 100000000), keeping its stars and stones
	void EquipChange(int pos, int mask, ushort replyId)
	{
		Item gear = FindGrowthItem(pos);
		Dictionary<string, string> row = gear == null ? null : Tables.Row("MakingUse", (long)mask + gear.itemType % 100000000);
		int next = Tables.Int(row, "equip");
		if (gear == null || row == null || Tables.Row("Item", next) == null)
		{
			SendError(RSP_ERROR_CODE, ERR_LIMIT, "equipment refused");
			return;
		}
		if (ItemInt(next, "lv") > role.level)
		{
			SendError(RSP_ERROR_CODE, ERR_LEVEL, "equipment refused");
			return;
		}
		if (!PayMaking(row, 1, RSP_ERROR_CODE))
		{
			return;
		}
		lock (StandInState.Lock)
		{
			gear.itemType = next;
			role.suitRecord.Add((uint)next);
		}
		GearChanged(gear);
		SendSuits();
		if (replyId == SMsgDefine.RSP_EQUIPMENT_ADVANCE)
		{
			AdvanceMsg msg = new AdvanceMsg();
			msg.pos = pos;
			lock (StandInState.Lock)
			{
				foreach (Item.Hole h in gear.holes)
				{
					msg.holes.Add(new AdvanceMsg.Hole { index = h.index, id = h.id });
				}
			}
			Send(replyId, msg);
		}
		else if (replyId == SMsgDefine.RSP_EQUIPMENT_FORGE)
		{
			Send(replyId, new ForgeMsg { pos = pos });
		}
		else
		{
			Send(replyId, new RefineMsg { pos = pos });
		}
	}

	// attack stones (digit 8 of the id 1) go in attack gear (parts 1-3), the others in the rest
	static bool IsAttack(int itemType)
	{
		return itemType / 100000000 == 12 ? itemType % 100000000 / 10000000 == 1 : itemType % 100000000 / 1000000 % 10 <= 3;
	}

	// a bag stone set in an empty hole of the gear
	void EquipInlay(InlayReq req)
	{
		Item gear = FindGrowthItem(req.pos);
		Item stone = FindGrowthItem(req.stone);
		Item.Hole hole = gear == null ? null : gear.holes.Find(h => h.index == req.index);
		if (hole == null || hole.id != 0 || stone == null || stone.itemType / 100000000 != 12 || IsAttack(stone.itemType) != IsAttack(gear.itemType))
		{
			SendError(RSP_ERROR_CODE, ERR_SLOT, "inlay refused");
			return;
		}
		int stoneType = stone.itemType;
		TakeItem(req.stone, 1);
		InlayMsg msg = new InlayMsg();
		lock (StandInState.Lock)
		{
			hole.id = stoneType;
			msg.pos = req.pos;
			foreach (Item.Hole h in gear.holes)
			{
				msg.holes.Add(new InlayMsg.Hole { index = h.index, id = h.id });
			}
		}
		GearChanged(gear);
		Send(SMsgDefine.RSP_EQUIPMENT_INLAY, msg);
	}

	// the stone in a hole back to the bag, for the gold of MakingUse.csv row 40000 + its level
	void EquipErase(EraseReq req)
	{
		Item gear = FindGrowthItem(req.pos);
		Item.Hole hole = gear == null ? null : gear.holes.Find(h => h.index == req.index);
		if (hole == null || hole.id == 0)
		{
			SendError(RSP_ERROR_CODE, ERR_SLOT, "erase refused");
			return;
		}
		if (!PayMaking(Tables.Row("MakingUse", 40000 + hole.id % 10), 1, RSP_ERROR_CODE))
		{
			return;
		}
		int stoneType = hole.id;
		if (!GiveItem(stoneType, 1))
		{
			SendError(RSP_ERROR_CODE, ERR_BAG_FULL, "erase refused");
			return;
		}
		EraseMsg msg = new EraseMsg();
		lock (StandInState.Lock)
		{
			hole.id = 0;
			msg.pos = req.pos;
			foreach (Item.Hole h in gear.holes)
			{
				msg.holes.Add(new EraseMsg.Hole { index = h.index, id = h.id });
			}
		}
		GearChanged(gear);
		Send(SMsgDefine.RSP_EQUIPMENT_ERASE, msg);
	}

	// how many stones of type src make num of type des, through MakingUse.csv rows des, its m1, ...
	static int StoneCost(int src, int des, int num)
	{
		int res = 1;
		for (int id = des; ; )
		{
			Dictionary<string, string> row = Tables.Row("MakingUse", id);
			if (row == null)
			{
				return -1;
			}
			res *= Tables.Int(row, "m_value1");
			if (Tables.Int(row, "m1") == src)
			{
				return res * num;
			}
			id = Tables.Int(row, "m1");
		}
	}

	// the stone in a hole one level up (its type + 1), paid in stones of its type from the bag
	void StoneUpgrade(StoneUpgradeReq req)
	{
		Item gear = FindGrowthItem(req.pos);
		Item.Hole hole = gear == null ? null : gear.holes.Find(h => h.index == req.index);
		Dictionary<string, string> row = hole == null || hole.id == 0 ? null : Tables.Row("MakingUse", hole.id + 1);
		if (row == null)
		{
			SendError(RSP_ERROR_CODE, ERR_LIMIT, "upgrade refused");
			return;
		}
		if (!PayMaking(row, 1, RSP_ERROR_CODE))
		{
			return;
		}
		StoneUpgradeMsg msg = new StoneUpgradeMsg();
		lock (StandInState.Lock)
		{
			hole.id++;
			msg.pos = req.pos;
			foreach (Item.Hole h in gear.holes)
			{
				msg.holes.Add(new StoneUpgradeMsg.Hole { index = h.index, id = h.id });
			}
		}
		GearChanged(gear);
		Send(SMsgDefine.RSP_EQUIPMENT_STONE_UPGRADE, msg);
	}

	// merge bag stones into num of the target type, at the gold of the target's MakingUse.csv row each
	void StoneProduct(ProductReq req)
	{
		Item stone = FindGrowthItem(req.pos);
		int cost = stone == null || req.num <= 0 ? -1 : StoneCost(stone.itemType, req.target, req.num);
		if (cost < 0)
		{
			SendError(RSP_ERROR_CODE, ERR_NO_ITEM, "merge refused");
			return;
		}
		int gold = Tables.Int(Tables.Row("MakingUse", req.target), "res_value") * req.num;
		if (role.gold < gold)
		{
			SendError(RSP_ERROR_CODE, ERR_GOLD, "merge refused");
			return;
		}
		int srcType = stone.itemType;
		if (!TakeItemType(srcType, cost))
		{
			SendError(RSP_ERROR_CODE, ERR_MATERIAL, "merge refused");
			return;
		}
		if (!GiveItem(req.target, req.num))
		{
			GiveItem(srcType, cost);
			SendError(RSP_ERROR_CODE, ERR_BAG_FULL, "merge refused");
			return;
		}
		lock (StandInState.Lock)
		{
			role.gold -= gold;
		}
		SendEconomy();
		ProductMsg msg = new ProductMsg();
		msg.flag = 1;
		msg.desStoneId = req.target;
		msg.desStoneNum = req.num;
		Send(SMsgDefine.RSP_EQUIPMENT_PRODUCT, msg);
	}
	#endregion

	#region wing
	static void AddWingAttrs(float[] a, StandInRole role)
	{
		Dictionary<string, string> row = Tables.Row("WingLevel", role.wingStage * 1000 + role.wingLevel);
		for (int i = 1; row != null && row.ContainsKey("k_attr_" + i); i++)
		{
			int k = Array.IndexOf(AttrKey, Tables.Cell(row, "k_attr_" + i));
			if (k >= 1)
			{
				a[k] += Tables.Int(row, "v_attr_" + i);
			}
		}
	}

	void SendWing()
	{
		WingGetMsg msg = new WingGetMsg();
		lock (StandInState.Lock)
		{
			msg.stage = role.wingStage;
			msg.level = role.wingLevel;
			msg.exp = role.wingExp;
			msg.showPro = role.wingShowPro;
		}
		Send(SMsgDefine.MSG_Wing_Get, msg);
	}

	// the wing of a stage for the role's career (a_wing_1..3 by Knight, Runner, Warrior)
	int WingOf(uint stage)
	{
		int job = role.career == 4 ? 3 : (int)role.career;
		return Tables.Int(Tables.Row("WingStage", stage), "a_wing_" + job);
	}

	// num items (WingStage.csv itemLvUp) or num paid levels (costLvUp diamonds each, as many a day as
	// the VIP level's privilege18) give the stage's exp each; each WingLevel.csv exp reached is a level,
	// up to the stage's lvMax
	void WingUpLevel(WingUpLevelReq req)
	{
		Dictionary<string, string> stage = Tables.Row("WingStage", role.wingStage);
		WingUpLevelMsg msg = new WingUpLevelMsg();
		msg.ret = -1;
		if (req.num == 0 || role.wingLevel >= Tables.Int(stage, "lvMax"))
		{
			SendError(RSP_ERROR_CODE, ERR_LIMIT, "wing level refused");
		}
		else if (req.kind == 0 && !TakeItemType(Tables.Int(stage, "itemLvUp"), (int)req.num))
		{
			SendError(RSP_ERROR_CODE, ERR_MATERIAL, "wing level refused");
		}
		else if (req.kind != 0 && (req.num > Tables.Int(Tables.Row("Vip", 0), "privilege18") || role.diamond < req.num * Tables.Int(stage, "costLvUp")))
		{
			SendError(RSP_ERROR_CODE, ERR_DIAMOND, "wing level refused");
		}
		else
		{
			lock (StandInState.Lock)
			{
				if (req.kind != 0)
				{
					role.diamond -= (int)req.num * Tables.Int(stage, "costLvUp");
				}
				role.wingExp += req.num * (uint)Tables.Int(stage, "exp");
				while (role.wingLevel < Tables.Int(stage, "lvMax"))
				{
					uint need = (uint)Tables.Int(Tables.Row("WingLevel", role.wingStage * 1000 + role.wingLevel), "exp");
					if (role.wingExp < need)
					{
						break;
					}
					role.wingExp -= need;
					role.wingLevel++;
				}
				if (role.wingLevel >= Tables.Int(stage, "lvMax"))
				{
					role.wingExp = 0;
				}
				msg.ret = 0;
				msg.level = role.wingLevel;
				msg.exp = role.wingExp;
			}
		}
		Send(SMsgDefine.MSG_Wing_UpLevel, msg);
		if (msg.ret == 0)
		{
			if (req.kind != 0)
			{
				SendEconomy();
			}
			SendAttrs();
		}
	}

	// at the stage's lvMax: each try (num items, WingStage.csv num a try, or num tries at costStageUp
	// diamonds) adds the stage's showPro; 10000 raises the stage, which the role then wears
	void WingUpStage(WingUpStageReq req)
	{
		Dictionary<string, string> stage = Tables.Row("WingStage", role.wingStage);
		int per = Math.Max(1, Tables.Int(stage, "num"));
		int tries = req.kind == 0 ? (int)req.num / per : (int)req.num;
		int item = Tables.Int(stage, "itemStageUp");
		WingUpStageMsg msg = new WingUpStageMsg();
		msg.ret = -1;
		if (item == 0 || tries <= 0 || role.wingLevel < Tables.Int(stage, "lvMax") || Tables.Row("WingStage", role.wingStage + 1) == null)
		{
			SendError(RSP_ERROR_CODE, ERR_LIMIT, "wing stage refused");
			Send(SMsgDefine.MSG_Wing_UpStage, msg);
			return;
		}
		if (req.kind == 0 ? CountItem(item) < tries * per : role.diamond < tries * Tables.Int(stage, "costStageUp"))
		{
			SendError(RSP_ERROR_CODE, req.kind == 0 ? ERR_MATERIAL : ERR_DIAMOND, "wing stage refused");
			Send(SMsgDefine.MSG_Wing_UpStage, msg);
			return;
		}
		JsonData showPro = JsonCell(stage, "showPro");
		uint add = showPro != null && showPro.Count > 0 ? (uint)(int)showPro[0] : 10000;
		int used = 0;
		msg.ret = 0;
		lock (StandInState.Lock)
		{
			while (used < tries && msg.ret == 0)
			{
				used++;
				role.wingShowPro += add;
				msg.addShow.Add(add);
				if (role.wingShowPro >= 10000)
				{
					role.wingStage++;
					role.wingLevel = 0;
					role.wingExp = 0;
					role.wingShowPro = 0;
					msg.ret = 1;
				}
			}
			msg.stage = role.wingStage;
			if (req.kind != 0)
			{
				role.diamond -= used * Tables.Int(stage, "costStageUp");
			}
		}
		if (req.kind == 0)
		{
			TakeItemType(item, used * per);
		}
		else
		{
			SendEconomy();
		}
		Send(SMsgDefine.MSG_Wing_UpStage, msg);
		if (msg.ret == 1)
		{
			role.pendant = WingOf(role.wingStage);
			SendAttrs();
		}
	}

	// wear the wing of a stage the role has reached: the new look (RSP_EQUIPMENT_UPDATE_MODEL) and
	// the wing state again
	void WingSelect(WingSelectReq req)
	{
		if (req.stage == 0 || req.stage > role.wingStage || Tables.Row("WingStage", req.stage) == null)
		{
			SendError(RSP_ERROR_CODE, ERR_LIMIT, "wing select refused");
			return;
		}
		role.pendant = WingOf(req.stage);
		SendLook();
		SendWing();
	}

	// the role's look as the growth side keeps it (the wing worn); other parts unchanged
	void SendLook()
	{
		UpdateModelMsg msg = new UpdateModelMsg();
		msg.partner_model = -1;
		msg.avatar = DefaultAvatar();
		msg.avatar.mount = -1;
		msg.avatar.pendant = role.pendant;
		Send(SMsgDefine.RSP_EQUIPMENT_UPDATE_MODEL, msg);
	}
	#endregion

	#region fashion
	// the gear kinds a suit needs (Fashion.csv columns by part) and the ones the role has had
	static readonly string[] SuitParts = { "weapons", "ring", "necklace", "helmet", "dress", "shoes" };

	void SendSuits()
	{
		UpdateSuitMsg msg = new UpdateSuitMsg();
		lock (StandInState.Lock)
		{
			msg.suit_id = role.suitId;
			msg.record.AddRange(role.suitRecord);
		}
		Send(SMsgDefine.RSP_EQUIPMENT_UPDATE_SUIT, msg);
	}

	// a suit is complete when the role has had a piece of each part it names
	bool SuitComplete(Dictionary<string, string> suit)
	{
		foreach (string part in SuitParts)
		{
			JsonData ids = JsonCell(suit, part);
			if (ids == null || ids.Count == 0)
			{
				continue;
			}
			bool had = false;
			for (int i = 0; i < ids.Count; i++)
			{
				had |= role.suitRecord.Contains((uint)(int)ids[i]);
			}
			if (!had)
			{
				return false;
			}
		}
		return true;
	}

	void SuitPuton(PutonSuitReq req)
	{
		Dictionary<string, string> suit = Tables.Row("Fashion", req.id);
		if (suit == null || req.id % 100000 / 10000 != role.career || !SuitComplete(suit))
		{
			SendError(RSP_ERROR_CODE, ERR_LIMIT, "suit refused");
			return;
		}
		PutonSuitMsg msg = new PutonSuitMsg();
		lock (StandInState.Lock)
		{
			role.suitId = req.id;
			msg.id = req.id;
			foreach (KeyValuePair<int, uint> w in role.fashionWorn)
			{
				msg.items.Add(new PutonSuitMsg.Item { part = w.Key, id = w.Value });
			}
		}
		Send(SMsgDefine.RSP_EQUIPMENT_SUITPUTON, msg);
		SendAttrs();
	}

	// the fashion owned (no time limit) and worn
	void SendFashionInfo()
	{
		FashionInfoMsg msg = new FashionInfoMsg();
		lock (StandInState.Lock)
		{
			foreach (uint id in role.fashions)
			{
				msg.package.Add(new FashionInfoMsg.Pacakge { id = id, start = 0, interval = (uint)Tables.Int(Tables.Row("Avatar", id), "time") });
			}
			foreach (KeyValuePair<int, uint> w in role.fashionWorn)
			{
				msg.items.Add(new FashionInfoMsg.Puton { part = w.Key, id = w.Value });
			}
		}
		Send(SMsgDefine.RSP_FASHION_INFO, msg);
	}

	// buy a fashion sold for diamonds (Avatar.csv access 0) at its cost
	void FashionBuy(FashionBuyReq req)
	{
		Dictionary<string, string> av = Tables.Row("Avatar", req.id);
		int cost = Tables.Int(av, "cost");
		int refuse = 0;
		lock (StandInState.Lock)
		{
			if (av == null || Tables.Int(av, "access") != 0 || role.fashions.Contains(req.id))
			{
				refuse = ERR_LIMIT;
			}
			else if (role.diamond < cost)
			{
				refuse = ERR_DIAMOND;
			}
			else
			{
				role.diamond -= cost;
				role.fashions.Add(req.id);
			}
		}
		if (refuse != 0)
		{
			SendError(RSP_ERROR_CODE, refuse, "fashion buy refused");
			return;
		}
		SendEconomy();
		SendFashionInfo();
		Send(SMsgDefine.RSP_FASHION_Buy, new FashionBuyMsg { id = req.id });
	}

	// wear an owned fashion on its part (the id's last digit)
	void FashionPuton(FashionPutonReq req)
	{
		FashionPutonMsg msg = new FashionPutonMsg();
		lock (StandInState.Lock)
		{
			if (!role.fashions.Contains(req.id))
			{
				msg = null;
			}
			else
			{
				int part = (int)(req.id % 10);
				role.fashionWorn[part] = req.id;
				msg.id = req.id;
				msg.suit = role.suitId;
				msg.items.Add(new FashionPutonMsg.Item { part = part, id = req.id });
			}
		}
		if (msg == null)
		{
			SendError(RSP_ERROR_CODE, ERR_NO_ITEM, "fashion refused");
			return;
		}
		Send(SMsgDefine.RSP_FASHION_PUTON, msg);
		SendAttrs();
	}

	// take off the fashion of a part (the request's id is the part)
	void FashionReset(FashionResetReq req)
	{
		lock (StandInState.Lock)
		{
			role.fashionWorn.Remove((int)(req.id % 10));
		}
		Send(SMsgDefine.RSP_FASHION_RESET, new FashionResetMsg { id = req.id });
		SendAttrs();
	}

	// the lottery dresses (Avatar.csv access 5) with the chips drawn, and the role's cotton
	void SendDressInfo()
	{
		DressInfoMsg msg = new DressInfoMsg();
		lock (StandInState.Lock)
		{
			msg.cowwool = (uint)role.cowwool;
			msg.goldcowwool = (uint)role.goldcowwool;
			foreach (Dictionary<string, string> av in Tables.Rows("Avatar"))
			{
				if (Tables.Int(av, "access") != 5)
				{
					continue;
				}
				uint id = (uint)Tables.Int(av, "id");
				HashSet<uint> got;
				role.dressChips.TryGetValue(id, out got);
				DressInfoMsg.Dress d = new DressInfoMsg.Dress { id = id };
				for (uint c = 0; c < 8; c++)
				{
					d.chips.Add(new Chip { id = c, state = got != null && got.Contains(c) ? 1u : 0u });
				}
				msg.dresses.Add(d);
			}
		}
		Send(SMsgDefine.RSP_DRESS_INFO, msg);
	}

	// one or ten draws of a lottery dress, each at its Dress.csv cost in its cotton (costtype 9
	// cowwool, 10 golden): a chip not yet drawn, or a golden cotton once all eight are
	void DressDraw(ChipChooseReq req)
	{
		Dictionary<string, string> dress = Tables.Row("Dress", req.id);
		int draws = req.ten_times == 1 ? 10 : 1;
		int cost = Tables.Int(dress, "cost") * draws;
		bool golden = Tables.Int(dress, "costtype") == 10;
		ChipChooseMsg msg = new ChipChooseMsg();
		msg.id = req.id;
		lock (StandInState.Lock)
		{
			if (dress == null || (golden ? role.goldcowwool : role.cowwool) < cost)
			{
				msg = null;
			}
			else
			{
				if (golden)
				{
					role.goldcowwool -= cost;
				}
				else
				{
					role.cowwool -= cost;
				}
				HashSet<uint> got;
				if (!role.dressChips.TryGetValue(req.id, out got))
				{
					role.dressChips[req.id] = got = new HashSet<uint>();
				}
				for (int n = 0; n < draws; n++)
				{
					List<uint> left = new List<uint>();
					for (uint c = 0; c < 8; c++)
					{
						if (!got.Contains(c))
						{
							left.Add(c);
						}
					}
					if (left.Count == 0)
					{
						msg.gold++;
						role.goldcowwool++;
						continue;
					}
					uint chip;
					lock (growthRnd)
					{
						chip = left[growthRnd.Next(left.Count)];
					}
					got.Add(chip);
					msg.chips.Add(chip);
				}
			}
		}
		if (msg == null)
		{
			SendError(RSP_ERROR_CODE, ERR_MATERIAL, "dress draw refused");
			return;
		}
		SendEconomy();
		Send(SMsgDefine.RSP_CHIPCHOOSE_INFO, msg);
	}

	// a lottery dress with all eight chips drawn becomes the role's
	void DressReceive(FashionRotateReq req)
	{
		bool ok;
		lock (StandInState.Lock)
		{
			HashSet<uint> got;
			ok = role.dressChips.TryGetValue(req.id, out got) && got.Count == 8 && !role.fashions.Contains(req.id);
			if (ok)
			{
				role.fashions.Add(req.id);
			}
		}
		if (!ok)
		{
			SendError(RSP_ERROR_CODE, ERR_LIMIT, "dress refused");
			return;
		}
		SendFashionInfo();
		Send(SMsgDefine.RSP_FASHION_Rotate, new FashionRotateMsg { id = req.id });
	}
	#endregion
}
