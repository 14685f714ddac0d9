/*
 * Holds one item in the package: its package id, template typeId, amount, level, combat value and
 * socketed holes. The Is* checks read categories from decimal digits of typeId. CompareTo puts
 * larger typeIds first and breaks ties by smaller amount. CsvItem loads the item's table row from
 * MCsv when first used and keeps it.
 */
using System;
using System.Collections.Generic;
using SoulProtocol;

/// <summary>
/// 道具实体类
/// </summary>
public class EItem : IComparable
{
	/// <summary>
	/// 包裹中的唯一Id
	/// </summary>
	/// <typeparam name="int"></typeparam>
	/// <returns></returns>
	public int packageId;

	/// <summary>
	/// 模版ID，区分武器
	/// </summary>
	public int typeId;

	/// <summary>
	/// 数量
	/// </summary>
	public int amount;

	/// <summary>
	/// 武器专用――武器的等级
	/// 消耗品没该字段。
	/// </summary>
	public int level;

	/// <summary>
	/// 点击次数
	/// </summary>
	public int click;

	/// <summary>
	/// 物品的战斗力。
	/// </summary>
	public uint combat;

	/// <summary>
	/// 该物品是否是一个宝箱。
	/// </summary>
	public bool IsBox()
	{
		// Removes the digits from the ten-millions place up, then tests the millions digit.
		// Example: 23456789 becomes 3456789, and 3456789 / 1000000 = 3, so the result is true.
		int temp = typeId - (typeId / 10000000 * 10000000);
		return temp / 1000000 == 3;
	}

	public bool IsEquipment()
	{
		int temp = typeId / SCommon.ITEM_MASK;
		return temp == SCommon.EQUIPMENT;
	}

	public bool IsEffect()
	{
		// Keeps the last four digits and tests the thousands digit. Example: typeId ending 1234
		// gives 1, so IsEffect is true; ending 2345 gives 2, so IsBuffer is true.
		int temp = typeId - (typeId / 10000 * 10000);
		int type = temp / 1000;
		return type == 1;
	}

	public bool IsBuffer()
	{
        int temp = typeId - (typeId / 10000 * 10000);
        int type = temp / 1000;
        return type == 2;
    }

	public bool IsShowFx()
	{
        // Tests the hundreds digit: 12580 gives 580 / 100 = 5, so the result is true.
        int temp = (typeId - (typeId / 1000 * 1000)) / 100;
        return temp >= 5;
    }

	public bool IsStone()
	{
		int temp = typeId / SCommon.ITEM_MASK;
		return temp == SCommon.STONE;
	}

	/// <summary>
	/// 武器是否为老武器。
	/// </summary>
	/// <typeparam name="bool"></typeparam>
	/// <returns></returns>
	public bool old = true;

	/// <summary>
	/// 孔里已经镶嵌了的物品模版Id。Key=孔位，int=typeId
	/// </summary>
	/// <typeparam name="Dictionary<int"></typeparam>
	/// <param name="int"></param>
	public Dictionary<int, int> holes = new Dictionary<int, int>();

	/// <summary>
	/// obj must be an EItem, or the cast throws InvalidCastException. It returns 0 only when both
	/// typeId and amount match.
	/// </summary>
	public int CompareTo(object obj)
	{
		EItem item = (EItem)obj;
        if (typeId > item.typeId)
            return -1;
        else if (typeId < item.typeId)
            return 1;
        else
        {
            if (amount > item.amount)
            {
                return 1;
            }
            else if (amount < item.amount)
            {
                return -1;
            }
            else
                return 0;
        }
	}

    ECsvItem mCsvItem = null;
    public ECsvItem CsvItem
    {
        get
        {
            // The cache fills only when the lookup returns non-null, so a missing row is looked up
            // again on every access.
            if (mCsvItem == null)
            {
                mCsvItem = LSingleton<MCsv>.Instance.Get<ECsvItem>((uint)this.typeId);
            }
            return mCsvItem;
        }
    }
}
