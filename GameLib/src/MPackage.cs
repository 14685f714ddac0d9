using System.Collections.Generic;

/// <summary>
/// The role's bag and worn equipment. A package id is container base + slot: bag items keep the
/// id the server gave them, worn equipment is 3001..3006 (PackageType, PACK_MASK). CPackage fills it.
/// </summary>
public class MPackage : LSingleton<MPackage>
{
	public const int PACK_MASK = 1000;
	/// 装备栏数
	public static int equipmentMaxSize = 6;

	public int equipmentSize = equipmentMaxSize;
	/// 身上装备(装备位 -> 装备, 空位为null)
	public EItem[] equip = new EItem[equipmentMaxSize];
	/// 背包(包裹id -> 道具)
	public Dictionary<int, EItem> pack = new Dictionary<int, EItem>();
	/// 背包道具列表(显示顺序)
	public List<EItem> packList = new List<EItem>();

	public int packSize = 0;		/// 当前格数
	public int packMaxSize = 0;		/// 最大格数
	public int expandCount = 0;		/// 扩展次数
	public bool isLoaded = false;	/// 已收到包裹信息

	public void PackPush(EItem item)
	{
		EItem old = null;
		if (pack.TryGetValue(item.packageId, out old))
			packList.Remove(old);
		pack[item.packageId] = item;
		packList.Add(item);
	}

	public void PackPop(int packageId)
	{
		EItem item = null;
		if (pack.TryGetValue(packageId, out item))
		{
			pack.Remove(packageId);
			packList.Remove(item);
		}
	}

	/// <summary>
	/// Empties the bag and the equipment slots.
	/// </summary>
	public void ClearItem()
	{
		pack.Clear();
		packList.Clear();
		for (int i = 0; i < equip.Length; i++)
			equip[i] = null;
	}

	public void SortPackList()
	{
		packList.Sort();
	}

	/// <summary>
	/// Takes num units of the item type out of the bag, emptying stacks as needed; false (and
	/// nothing taken) when the bag holds fewer.
	/// </summary>
	public bool ReMoveItem(int itemId, int num)
	{
		int have = 0;
		foreach (EItem item in packList)
		{
			if (item.typeId == itemId)
				have += item.amount;
		}
		if (num <= 0 || have < num)
			return false;

		List<EItem> stacks = packList.FindAll(e => e.typeId == itemId);
		foreach (EItem item in stacks)
		{
			int take = System.Math.Min(item.amount, num);
			item.amount -= take;
			num -= take;
			if (item.amount == 0)
				PackPop(item.packageId);
			if (num == 0)
				break;
		}
		return true;
	}

	/// <summary>
	/// Sum of the star (strengthen) levels of the worn equipment.
	/// </summary>
	public int GetStarSum()
	{
		int sum = 0;
		foreach (EItem item in equip)
		{
			if (item != null)
				sum += item.level;
		}
		return sum;
	}

	/// <summary>
	/// Number of stones of at least the given level set in the worn equipment.
	/// </summary>
	public int GetStoneSum(int level)
	{
		int sum = 0;
		foreach (EItem item in equip)
		{
			if (item == null)
				continue;
			foreach (int stoneId in item.holes.Values)
			{
				if (stoneId == 0)
					continue;
				ECsvItem csv = LSingleton<MCsv>.Instance.Get<ECsvItem>((uint)stoneId);
				if (csv != null && csv.lv >= level)
					sum++;
			}
		}
		return sum;
	}
}
