// Stand-in for the game server's role core: what every job group shares of the role (money, bag,
// open functions) and what the server pushes once the role is in the world.
using System;
using System.Collections.Generic;
using SoulProtocol;

partial class GateSession
{
	// refusals every group gives, shown from ErrorStr.csv
	public const int ERR_LEVEL = -10013;		// the role's level (or VIP level) is too low
	public const int ERR_BAG_FULL = -12004;		// no room in the bag

	bool inWorld;

	void RegisterRole()
	{
		handlers[SMsgDefine.MSG_PACK_INIT] = body => SendPackInfo();
	}

	// the first scene a role enters in a session: its money, bag and open functions, then each group's pushes
	void EnterWorld()
	{
		if (inWorld)
		{
			return;
		}
		inWorld = true;
		lock (StandInState.Lock)
		{
			if (role.funcs.Count == 0)
			{
				foreach (Dictionary<string, string> row in Tables.Rows("Function"))
				{
					if (Tables.Int(row, "isInitOpen") == 1)
					{
						role.funcs.Add(Tables.Int(row, "id"));
					}
				}
			}
		}
		SendEconomy();
		SendPackInfo();
		SendTaskInfo();
		foreach (Action push in onEnterWorld)
		{
			push();
		}
	}

	// the role's whole purse, with today's stamina purchases and their VIP limit; the client keeps a
	// field that is negative as it is
	void SendEconomy()
	{
		UpEconomyMsg msg = new UpEconomyMsg();
		lock (StandInState.Lock)
		{
			msg.gold = role.gold;
			msg.diamond = role.diamond;
			msg.ep = role.ep;
			msg.epmax = role.epmax;
			msg.epcount = role.epTimes;
			msg.epcountmax = VipPrivilege(17);
			msg.starsoul = role.starsoul;
			msg.common = role.commonTicket;
			msg.mind = role.mindTicket;
			msg.cowwool = role.cowwool;
			msg.goldcowwool = role.goldcowwool;
		}
		msg.coupon = -1;
		msg.credit = -1;
		msg.token = -1;
		msg.soulsp = -1;
		Send(SMsgDefine.RSP_UPDATE_ECONONMY, msg);
	}

	void SendPackInfo()
	{
		PackageInfoMsg msg = new PackageInfoMsg();
		lock (StandInState.Lock)
		{
			msg.size = StandInState.BagSize;
			msg.maxSize = StandInState.BagSize;
			msg.items.AddRange(role.bag);
			msg.items.AddRange(role.worn);
		}
		Send(SMsgDefine.RSP_PACK_INFO, msg);
	}

	// the open functions; the task lists are the world group's
	void SendTaskInfo()
	{
		TaskMsg msg = new TaskMsg();
		msg.cur_level = -1;
		lock (StandInState.Lock)
		{
			msg.func.AddRange(role.funcs);
		}
		FillTaskInfo(msg);
		Send(SMsgDefine.RSP_TASK_INFO, msg);
	}

	partial void FillTaskInfo(TaskMsg msg);

	// puts amount of an item type in the bag, on its stacks first (Item.csv stack), and sends what
	// changed; false, with nothing changed, when the bag has no room
	bool GiveItem(int itemType, int amount)
	{
		PackageAddMsg added = new PackageAddMsg();
		PackageUpdateMsg updated = new PackageUpdateMsg();
		lock (StandInState.Lock)
		{
			int stack = Math.Max(1, Tables.Int(Tables.Row("Item", itemType), "stack"));
			int room = 0;
			foreach (Item i in role.bag)
			{
				if (i.itemType == itemType)
				{
					room += stack - i.amount;
				}
			}
			room += (StandInState.BagSize - role.bag.Count) * stack;
			if (amount <= 0 || room < amount)
			{
				return false;
			}
			foreach (Item i in role.bag)
			{
				if (i.itemType == itemType && i.amount < stack && amount > 0)
				{
					int put = Math.Min(stack - i.amount, amount);
					i.amount += put;
					amount -= put;
					updated.items.Add(i);
				}
			}
			while (amount > 0)
			{
				Item i = new Item();
				i.packageId = FreeSlot();
				i.itemType = itemType;
				i.amount = Math.Min(stack, amount);
				amount -= i.amount;
				role.bag.Add(i);
				added.items.Add(i);
			}
		}
		if (updated.items.Count > 0)
		{
			Send(SMsgDefine.RSP_PACK_UPDATE, updated);
		}
		if (added.items.Count > 0)
		{
			Send(SMsgDefine.RSP_PACK_ADD, added);
		}
		return true;
	}

	// takes amount of the item in a bag slot, and sends what changed; false, with nothing changed,
	// when the slot holds less
	bool TakeItem(int packageId, int amount)
	{
		Item item;
		lock (StandInState.Lock)
		{
			item = role.bag.Find(i => i.packageId == packageId);
			if (item == null || amount <= 0 || item.amount < amount)
			{
				return false;
			}
			item.amount -= amount;
			if (item.amount == 0)
			{
				role.bag.Remove(item);
			}
		}
		if (item.amount == 0)
		{
			PackageDelMsg del = new PackageDelMsg();
			del.packageIds.Add(packageId);
			Send(SMsgDefine.RSP_PACK_DEL, del);
		}
		else
		{
			PackageUpdateMsg update = new PackageUpdateMsg();
			update.items.Add(item);
			Send(SMsgDefine.RSP_PACK_UPDATE, update);
		}
		return true;
	}

	// how many of an item type the bag holds
	int CountItem(int itemType)
	{
		int n = 0;
		lock (StandInState.Lock)
		{
			foreach (Item i in role.bag)
			{
				if (i.itemType == itemType)
				{
					n += i.amount;
				}
			}
		}
		return n;
	}

	// takes amount of an item type from its stacks; false, with nothing taken, when the bag holds fewer
	bool TakeItemType(int itemType, int amount)
	{
		if (amount <= 0 || CountItem(itemType) < amount)
		{
			return amount == 0;
		}
		while (amount > 0)
		{
			Item stack;
			lock (StandInState.Lock)
			{
				stack = role.bag.Find(i => i.itemType == itemType);
			}
			int take = Math.Min(stack.amount, amount);
			TakeItem(stack.packageId, take);
			amount -= take;
		}
		return true;
	}

	// the lowest bag slot no item holds
	int FreeSlot()
	{
		for (int id = 1001; ; id++)
		{
			if (!role.bag.Exists(i => i.packageId == id))
			{
				return id;
			}
		}
	}
}
