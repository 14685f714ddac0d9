/*
 * Chooses which equipment upgrade path (forge, star-up, refine or unban) to suggest and builds its
 * texts. GetLine picks an ECsvUpAblity row from the items equipped in MPackage, and GetRealLine
 * then limits it by player level. GetUpCombat adds up the combat the equipped items would gain
 * from that row. GetNextType and GetPrevType cycle through the four types and skip any whose
 * function is closed, that has no row, or that gives no gain. The string and count helpers measure
 * progress toward a row's toLevel against a fixed total of 6, and PushInfo reports reached targets
 * to CItemTips.
 */
using System.Collections.Generic;

public class MUpAblity : LSingleton<MUpAblity>
{
	public enum UpAblityType
	{
		None,
		Forge,
		StarUp,
		Refine,
		Unban,
	}

 	/// <summary>
 	/// Cycle order for GetNextType and GetPrevType. None is not in the list, so it is never picked
 	/// as a step; it is only the give-up result.
 	/// </summary>
 	private static UpAblityType[] showType = new UpAblityType[]
	{
		UpAblityType.Forge,
		UpAblityType.StarUp,
		UpAblityType.Refine,
		UpAblityType.Unban
	};

	/// <summary>
	/// Steps forward from last and wraps, so Forge follows Unban. A rejected candidate leads to a
	/// recursive call from that candidate with findCount + 1. After 8 rejections (two rounds of the
	/// 4 types) the method returns None, which also ends the recursion when nothing qualifies. For
	/// example, last = StarUp with Refine closed tries Unban next.
	/// </summary>
	public UpAblityType GetNextType(UpAblityType last, int findCount = 0)
	{
		int len = showType.Length; 
		if(findCount == len * 2)
			return UpAblityType.None;
		// If last is not in the list, for example None, findIdx stays 0 and the search starts at
		// Forge.
		int findIdx = 0;
		for(int i = 0 ; i < len ; i++)
		{
			if(last == showType[i])
			{
				findIdx = i + 1;
				break;
			}
		}
		if(findIdx >= len)
		{
			findIdx = 0;
		}
		UpAblityType findType = showType[findIdx];
		// StarUp has no function check here; only the row and gain tests below filter it.
		switch(findType)
		{
		case UpAblityType.Forge:                                                              
			if(!LSingleton<MTask>.Instance.FuncIsOpen(EFunction.EquipmentDuanZao))
			{
				return GetNextType(findType, findCount + 1);
			}
			break;
		case UpAblityType.Refine:
			if(!LSingleton<MTask>.Instance.FuncIsOpen(EFunction.EquipmentJingLian))
			{
				return GetNextType(findType, findCount + 1);
			}
			break;
		case UpAblityType.Unban:
			if(!LSingleton<MTask>.Instance.FuncIsOpen(EFunction.EquipmentJinJie))
			{
				return GetNextType(findType, findCount + 1);
			}
			break;
		}
		// A type is offered only if it has a level-limited row and the summed combat gain is
		// positive.
		ECsvUpAblity line = GetLine(findType);
		if (line == null)
			return GetNextType(findType, findCount + 1);
		if (GetUpCombat(line) <= 0)
			return GetNextType(findType, findCount + 1);
		return findType;
	}

	/// <summary>
	/// Mirrors GetNextType but steps backward and wraps from Forge to Unban, with the same limit of
	/// 8 rejections.
	/// </summary>
	public UpAblityType GetPrevType(UpAblityType last, int findCount = 0)
	{
		int len = showType.Length; 
		if(findCount == len * 2)
			return UpAblityType.None;
		// If last is not found, findIdx stays 0, so the search tries Forge instead of wrapping to
		// Unban.
		int findIdx = 0;
		for(int i = 0 ; i < len ; i++)
		{
			if(last == showType[i])
			{
				findIdx = i - 1;
				break;
			}
		}
		if(findIdx < 0)
		{
			findIdx = len - 1;
		}
		UpAblityType findType = showType[findIdx];
		switch(findType)
		{
		case UpAblityType.Forge:
			if(!LSingleton<MTask>.Instance.FuncIsOpen(EFunction.EquipmentDuanZao))
			{
				return GetPrevType(findType, findCount + 1);
			}
			break;
		case UpAblityType.Refine:
			if(!LSingleton<MTask>.Instance.FuncIsOpen(EFunction.EquipmentJingLian))
			{
				return GetPrevType(findType, findCount + 1);
			}
			break;
		case UpAblityType.Unban:
			if(!LSingleton<MTask>.Instance.FuncIsOpen(EFunction.EquipmentJinJie))
			{
				return GetPrevType(findType, findCount + 1);
			}
			break;
		}
		ECsvUpAblity line = GetLine(findType);
		if (line == null)
			return GetPrevType(findType, findCount + 1);
		if (GetUpCombat(line) <= 0)
			return GetPrevType(findType, findCount + 1);
		return findType;
	}

	/// <summary>
	/// Unknown types, including None, use the forge label.
	/// </summary>
	public string GetButtonString(UpAblityType type)
	{
		switch(type)
		{
		case UpAblityType.Forge:
			return LSingleton<MCsv>.Instance.Str("upAblity_4");
		case UpAblityType.Refine:
			return LSingleton<MCsv>.Instance.Str("upAblity_6");
		case UpAblityType.StarUp:
			return LSingleton<MCsv>.Instance.Str("upAblity_5");
		case UpAblityType.Unban:
			return LSingleton<MCsv>.Instance.Str("upAblity_7");
		default:
			return LSingleton<MCsv>.Instance.Str("upAblity_4");
		}
	}

	/// <summary>
	/// Describes one equipped item's standing against a row. Forge compares the item table level,
	/// and StarUp the item's own star level, with toLevel; values below it are wrapped in the
	/// markup tag pair. Refine shows the item's colour name. Unban checks whether the hundreds
	/// digit of typeId is 5, for example 12534 % 1000 = 534 and 534 / 100 = 5.
	/// </summary>
	public string GetItemString(EItem item, ECsvUpAblity line)
	{
		ECsvItem csvItem = LSingleton<MCsv>.Instance.Get<ECsvItem>((uint)item.typeId);
		switch(line.type)
		{
		case UpAblityType.Forge:
			if(csvItem.lv < line.toLevel)
			{
				return "[10102015]" + csvItem.lv.ToString() + LSingleton<MCsv>.Instance.Str("singleLvl") + "[-]";
			}
			return csvItem.lv.ToString() + LSingleton<MCsv>.Instance.Str("singleLvl");

		case UpAblityType.Refine:
			return  "[" + CPackage.GetItemColorToString((int)csvItem.color)  + "]" +  LSingleton<MCsv>.Instance.Str("eq_color_" + csvItem.color) + "[-]";

		case UpAblityType.StarUp:
			if(item.level < line.toLevel)
			{
				return "[10102015]" + item.level.ToString() + LSingleton<MCsv>.Instance.Str("single_star") + "[-]";
			}
			return item.level.ToString() + LSingleton<MCsv>.Instance.Str("single_star");

		case UpAblityType.Unban:
			if(((item.typeId % 1000) / 100) == 5)
			{
				return LSingleton<MCsv>.Instance.Str("upAblity_item1");
			}
			return "[10102015]" + LSingleton<MCsv>.Instance.Str("upAblity_item2") + "[-]";

		default:
			return "";
		}
	}

	/// <summary>
	/// Counts the non-null equipped slots that already meet the row's toLevel and formats the count
	/// with a fixed total of 6. The measure is table lv for Forge, table color for Refine, item
	/// level for StarUp, and hundreds digit 5 for Unban. Any other type gives an empty string.
	/// </summary>
	public string GetCountString(ECsvUpAblity line)
	{
		string ret = "";
		EItem[] items = LSingleton<MPackage>.Instance.equip;
		int count = 0;
		ECsvItem csv = null;
		switch(line.type)
		{
		case UpAblityType.Forge:
			foreach(var item in items)
			{
				if(item == null)
					continue;
				csv = LSingleton<MCsv>.Instance.Get<ECsvItem>((uint)item.typeId);
				if(csv.lv >= line.toLevel)
					count++;
			}
			ret = LSingleton<MCsv>.Instance.Str("upAblity_count_1", new string[]{line.toLevel.ToString(), count.ToString(), "6"});
			break;

		case UpAblityType.Refine:
			foreach(var item in items)
			{
				if(item == null)
					continue;
				csv = LSingleton<MCsv>.Instance.Get<ECsvItem>((uint)item.typeId);
				if(csv.color >= line.toLevel)
					count++;
			}
			string color_str = "[" + CPackage.GetItemColorToString((int)line.toLevel)  + "]" +  LSingleton<MCsv>.Instance.Str("eq_color_" + line.toLevel) + "[-]";

			ret = LSingleton<MCsv>.Instance.Str("upAblity_count_3", new string[]{color_str, count.ToString(), "6"});

			break;

		case UpAblityType.StarUp:
			foreach(var item in items)
			{
				if(item == null)
					continue;
				if(item.level >= line.toLevel)
					count++;
			}
			ret = LSingleton<MCsv>.Instance.Str("upAblity_count_2", new string[]{line.toLevel.ToString(), count.ToString(), "6"});
			break;

		case UpAblityType.Unban:
			foreach(var item in items)
			{
				if(item == null)
					continue;
				if(((item.typeId % 1000) / 100) == 5)
					count++;
			}
			ret = LSingleton<MCsv>.Instance.Str("upAblity_count_4", new string[]{count.ToString(), "6"});
			break;
		}
		return ret;
	}

	/// <summary>
	/// Uses the current battle level's recommended force when that instance row exists. Otherwise
	/// it uses the role's combat plus 1000, for example 8000 gives 9000.
	/// </summary>
	public int GetToCombat()
	{
		int toCombat = (int)LSingleton<MRole>.Instance.eRole.combat + 1000;
		if (LSingleton<MBattle>.Instance.CurLevel > 0)
		{
			ECsvInstance instance = LSingleton<MCsv>.Instance.Get<ECsvInstance>((uint)LSingleton<MBattle>.Instance.CurLevel);
			if (instance != null)
			{
				toCombat = instance.recommand_force;
			}
		}
		return toCombat;
	}

	/// <summary>
	/// For each equipped item, builds a temporary item as it would be after the row's upgrade,
	/// recalculates its combat and adds only positive differences. Forge, Refine and Unban swap in
	/// the equip of the ECsvMakingUse row keyed by the last eight digits of typeId plus a per-type
	/// offset. StarUp raises the level to toLevel. An item already at the target keeps its typeId
	/// and level, so its gain is only the recalculated combat minus the stored combat.
	/// </summary>
	public int GetUpCombat(ECsvUpAblity line)
	{
		int sum = 0;
		EItem[] items = LSingleton<MPackage>.Instance.equip;
		Dictionary<uint, ECsvBase> makingUses = LSingleton<MCsv>.Instance.GetDict<ECsvMakingUse>();
		foreach (EItem eItem in items)
		{
			if (eItem == null)
				continue;
			ECsvItem csvItem = LSingleton<MCsv>.Instance.Get<ECsvItem>((uint)eItem.typeId);
			if (csvItem == null)
				continue;

			int makingId = 0;
			ECsvBase obj = null;
			int level = eItem.level;
			switch(line.type)
			{
			case UpAblityType.Forge:
				if(csvItem.lv < line.toLevel)
				{
					// Example: typeId 123456789 gives 23456789 + 1600000000 = 1623456789. If that
					// id is not in ECsvMakingUse, the original typeId is kept.
					makingId = (eItem.typeId % 100000000 + 1600000000);
				}
				break;
			case UpAblityType.Refine:
				if(csvItem.color < line.toLevel)
				{
					makingId = (eItem.typeId % 100000000 + 1700000000);
				}
				break;
			case UpAblityType.StarUp:
				if(eItem.level < line.toLevel)
				{
					level = (int)line.toLevel;
				}
				break;
			case UpAblityType.Unban:
				if(((eItem.typeId % 1000) / 100) != 5)
				{
					makingId = (eItem.typeId % 100000000 + 1800000000);
				}
				break;
			}
			int typeId = eItem.typeId;
			if(makingId > 0)
			{
				if(makingUses.TryGetValue((uint)makingId, out obj))
				{
					typeId = ((ECsvMakingUse)obj).equip;
				}
			}
		
			EItem tmp = new EItem();
			tmp.typeId = typeId;
			tmp.level = level;
			LSingleton<CEquipment>.Instance.ReCalcEquipmentCombat(tmp);
			int up = (int)tmp.combat - (int)eItem.combat;
			if (up > 0)
			{
				sum += up;
			}
		}
		return sum;
	}

	/// <summary>
	/// Scans ECsvUpAblity rows in ascending id and takes the first row of the type for which some
	/// equipped item lies in [fromLevel, toLevel). That row goes through GetRealLine and the result
	/// is returned at once, even when it is null. Unban, or having no equipment, uses the first row
	/// of the type. The method returns null for None or when no row matches.
	/// </summary>
	public ECsvUpAblity GetLine(UpAblityType type)
	{
		if(type == UpAblityType.None)
			return null;

		Dictionary<uint, ECsvBase> Ablitys = LSingleton<MCsv>.Instance.GetDict<ECsvUpAblity>();
		EItem[] items = LSingleton<MPackage>.Instance.equip;
		List<uint> idList = new List<uint>(Ablitys.Keys);
		idList.Sort();
		foreach (uint id in idList)
		{
			ECsvUpAblity line = (ECsvUpAblity)Ablitys[id];
			if(type != line.type)
				continue;
			if(items == null || items.Length <= 0 || type == UpAblityType.Unban)
			{
				return GetRealLine(line);
			}
			foreach (EItem item in items)
			{
				if(item == null)
					continue;
				ECsvItem csvItem = null;
				// Items with no item table row are skipped.
				if(!LSingleton<MCsv>.Instance.TryGetValue<ECsvItem>((uint)item.typeId, out csvItem))
				{
					continue;
				}
				switch(type)
				{
				case UpAblityType.Forge:
					ECsvItem lv_csv = LSingleton<MCsv>.Instance.Get<ECsvItem>((uint)item.typeId);
					if(lv_csv.lv >= line.fromLevel && lv_csv.lv < line.toLevel)
						return GetRealLine(line);
					break;
				case UpAblityType.Refine:
					ECsvItem color_csv = LSingleton<MCsv>.Instance.Get<ECsvItem>((uint)item.typeId);
					if(color_csv.color >= line.fromLevel && color_csv.color < line.toLevel)
						return GetRealLine(line);
					break;
				case UpAblityType.StarUp:
					if(item.level >= line.fromLevel && item.level < line.toLevel)
						return GetRealLine(line);
					break;
				}
			}
		}
		return null;
	}

	/// <summary>
	/// Player level needed for a refine colour: 4 gives 25, 5 gives 35, 6 gives 45. Any other
	/// colour gives 0, which GetRealLine treats as no requirement.
	/// </summary>
	public uint GetRefineLevel(uint color)
	{
		if (color == 4) 
		{
			return 25;
		}
		else if (color == 5) 
		{
			return 35;		
		} 
		else if (color == 6) 
		{
			return 45;		
		} 
		return 0;
	}

	/// <summary>
	/// 取得升阶属性开启等级
	/// 根据玩家当前等级和要获得的属性id得到对应需升级的属性id，如果等级不够就降级
	/// </summary>
	/// <returns>The real line.</returns>
	/// <param name="line">Line.</param>
	public ECsvUpAblity GetRealLine(ECsvUpAblity line)
	{
		if(line == null)
		{
			return null;
		}

		if(line.type == UpAblityType.Unban)
		{
			//16级以上出现解绑按钮
			if(LSingleton<MRole>.Instance.eActor.level > 15)
			{
				return line; 
			}
			else
			{
				return null;
			}
		}
		//每个升级项需要达到的玩家等级限制
		if(line.type == UpAblityType.Forge || line.type == UpAblityType.StarUp || line.type == UpAblityType.Refine)
		{
			uint level = 0;
			//品阶需要二级表转换才能取得需要的等级
			if(line.type == UpAblityType.Refine)
			{
				level = GetRefineLevel(line.toLevel);
			}
			else
			{
				level = line.toLevel;
			}
			//需要的等级为0或角色等级大于等于需要的等级时代表开启升级项
			if(level == 0 || LSingleton<MRole>.Instance.eActor.level >= level)
			{
				return line;
			}
			//检查上一级升级项是否可显示
			uint upid = line.id - 1;
			ECsvUpAblity upLine = null;
			if(LSingleton<MCsv>.Instance.TryGetValue<ECsvUpAblity>(upid, out upLine))
			{
				uint upLevel = 0;
				//品阶需要二级表转换才能取得需要的等级
				if(upLine.type == UpAblityType.Refine)
				{
					upLevel = GetRefineLevel(upLine.toLevel);
				}
				else
				{
					upLevel = upLine.toLevel;
				}
				//上一级为0或角色等级大于等于上一级需要的等级时代表开启上一级升级项
				if(upLevel == 0 && line.type == upLine.type)
				{
					return upLine;
				}
				if(line.type == upLine.type && LSingleton<MRole>.Instance.eActor.level >= upLevel)
				{
					return upLine;
				} 
			}
			else
			{
				return null;
			}
		}
		return line;
	}

	/// <summary>
	/// Counts the non-null equipped slots at or above level, using the same per-type rule as
	/// GetCountString. PushInfo compares this count with 6.
	/// </summary>
	public int GetCount(UpAblityType type, int level)
	{
		EItem[] items = LSingleton<MPackage>.Instance.equip;
		int count = 0;
		foreach(var item in items)
		{
			if(item == null)
				continue;
			ECsvItem lv_csv;
			switch(type)
			{
			case UpAblityType.Forge:
				lv_csv = LSingleton<MCsv>.Instance.Get<ECsvItem>((uint)item.typeId);
				if(lv_csv.lv >= level)
					count++;
				break;
			case UpAblityType.Refine:
				lv_csv = LSingleton<MCsv>.Instance.Get<ECsvItem>((uint)item.typeId);
				if(lv_csv.color >= level)
					count++;
				break;
			case UpAblityType.StarUp:
				if(item.level >= level)
					count++;
				break;
			case UpAblityType.Unban:
				if(((item.typeId % 1000) / 100) == 5)
					count++;
				break;
			}
		}

		return count;
	}

	/// <summary>
	/// Counts the same way as GetCountString for the row's toLevel, but returns the count instead
	/// of the text.
	/// </summary>
	public int GetCount(ECsvUpAblity line)
	{
		string ret = "";
		EItem[] items = LSingleton<MPackage>.Instance.equip;
		int count = 0;
		ECsvItem csv = null;
		switch(line.type)
		{
		case UpAblityType.Forge:
			foreach(var item in items)
			{
				if(item == null)
					continue;
				csv = LSingleton<MCsv>.Instance.Get<ECsvItem>((uint)item.typeId);
				if(csv.lv >= line.toLevel)
					count++;
			}
			ret = LSingleton<MCsv>.Instance.Str("upAblity_count_1", new string[]{line.toLevel.ToString(), count.ToString(), "6"});
			break;

		case UpAblityType.Refine:
			foreach(var item in items)
			{
				if(item == null)
					continue;
				csv = LSingleton<MCsv>.Instance.Get<ECsvItem>((uint)item.typeId);
				if(csv.color >= line.toLevel)
					count++;
			}
			string color_str = "[" + CPackage.GetItemColorToString((int)line.toLevel)  + "]" +  LSingleton<MCsv>.Instance.Str("eq_color_" + line.toLevel) + "[-]";

			ret = LSingleton<MCsv>.Instance.Str("upAblity_count_3", new string[]{color_str, count.ToString(), "6"});
	
			break;

		case UpAblityType.StarUp:
			foreach(var item in items)
			{
				if(item == null)
					continue;
				if(item.level >= line.toLevel)
					count++;
			}
			ret = LSingleton<MCsv>.Instance.Str("upAblity_count_2", new string[]{line.toLevel.ToString(), count.ToString(), "6"});
			break;
			
		case UpAblityType.Unban:
			foreach(var item in items)
			{
				if(item == null)
					continue;
				if(((item.typeId % 1000) / 100) == 5)
					count++;
			}
			ret = LSingleton<MCsv>.Instance.Str("upAblity_count_4", new string[]{count.ToString(), "6"});
			break;
		}
		return count;
	}

	/// <summary>
	/// Takes the item's current value for the type: table lv, table color or star level, with Unban
	/// keeping 1. For every row of that type whose toLevel equals this value, it calls
	/// AddEquipTarget once 6 or more equipped items reach it. Several matching rows lead to several
	/// calls.
	/// </summary>
	public void PushInfo(UpAblityType type, EItem item)
	{
		Dictionary<uint, ECsvBase> dict = LSingleton<MCsv>.Instance.GetDict<ECsvUpAblity>();
		if(dict == null)
			return;
		int level = 1;
		switch(type)
		{
		case UpAblityType.Forge:
			ECsvItem csv_lv = LSingleton<MCsv>.Instance.Get<ECsvItem>((uint)item.typeId);
			level = csv_lv.lv;
			break;
		case UpAblityType.Refine:
			ECsvItem csv_color = LSingleton<MCsv>.Instance.Get<ECsvItem>((uint)item.typeId);
			level = csv_color.color;
			break;
		case UpAblityType.StarUp:
			level = item.level;
			break;
		case UpAblityType.Unban:
			break;
		}
		foreach(ECsvBase b in dict.Values)
		{
			ECsvUpAblity data = (ECsvUpAblity)b;
			if(data.type == type && data.toLevel == level)
			{
				if(GetCount(type, level) >= 6)
				{	
					LSingleton<CItemTips>.Instance.AddEquipTarget(type, (uint)level);				
				}
			}
		}
	}
}
