/*
 * Holds one row of an item effect table. SetField converts each named CSV cell: the reward columns
 * become unsigned-integer arrays, items becomes ECsvWItems entries, and attr and cost become
 * dictionaries. The row is then read through getters or by name through the indexer. The
 * conversion helper picked for each case fixes that column's cell format. Unknown names are
 * ignored on write and give null on read.
 */
using System.Collections.Generic;

public class ECsvItemEffect : ECsvBase
{
	public override ECsvData this[string key]
	{
		get
		{
			switch (key)
			{
				case "id":	{ return new ECsvData(m_id); }
				case "gold":	{ return new ECsvData(m_gold); }
				case "exp":	{ return new ECsvData(m_exp); }
				case "inspiration":	{ return new ECsvData(m_inspiration); }
				case "achievement":	{ return new ECsvData(m_achievement); }
				case "integral":	{ return new ECsvData(m_integral); }
				case "energy":	{ return new ECsvData(m_energy); }
				case "diamond":	{ return new ECsvData(m_diamond); }
				case "items":	{ return new ECsvData(m_items); }
				case "attr":	{ return new ECsvData(m_attr); }
				case "item":	{ return new ECsvData(m_item); }
				case "item_pro":	{ return new ECsvData(m_item_pro); }
				case "num":	{ return new ECsvData(m_num); }
				case "cost":	{ return new ECsvData(m_cost); }
				case "des":	{ return new ECsvData(m_des); }
			}
			return null;
		}
	}

	public override void SetField(string field, object obj)
	{
		switch (field)
		{
			case "id":	{ m_id=ToUInt32(obj); break; }
			// gold, exp, inspiration, achievement, integral, energy and diamond all use
			// ToArray_UInt32, so every one of those cells must follow the same array format.
			case "gold":	{ m_gold=ToArray_UInt32(obj); break; }
			case "exp":	{ m_exp=ToArray_UInt32(obj); break; }
			case "inspiration":	{ m_inspiration=ToArray_UInt32(obj); break; }
			case "achievement":	{ m_achievement=ToArray_UInt32(obj); break; }
			case "integral":	{ m_integral=ToArray_UInt32(obj); break; }
			case "energy":	{ m_energy=ToArray_UInt32(obj); break; }
			case "diamond":	{ m_diamond=ToArray_UInt32(obj); break; }
			case "items":	{ m_items=ToArray_ECsvWItems(obj); break; }
			// attr is keyed by CsvKey, while cost maps uint to uint. Each dictionary is built here
			// in SetField from a single cell.
			case "attr":	{ m_attr=ToDictionary_CsvKey_Int32(obj); break; }
			case "item":	{ m_item=ToUInt32(obj); break; }
			case "item_pro":	{ m_item_pro=ToUInt32(obj); break; }
			case "num":	{ m_num=ToInt32(obj); break; }
			case "cost":	{ m_cost=ToDictionary_UInt32_UInt32(obj); break; }
			case "des":	{ m_des=ToString(obj); break; }
		}
	}

	private uint m_id;
	private uint[] m_gold;
	private uint[] m_exp;
	private uint[] m_inspiration;
	private uint[] m_achievement;
	private uint[] m_integral;
	private uint[] m_energy;
	private uint[] m_diamond;
	private ECsvWItems[] m_items;
	private Dictionary<CsvKey, int> m_attr;
	private uint m_item;
	private uint m_item_pro;
	private int m_num;
	private Dictionary<uint,uint> m_cost;
	private string m_des;

	public override uint id
	{
		get { return m_id; }
	}

	public uint[] gold
	{
		get { return m_gold; }
	}

	public uint[] exp
	{
		get { return m_exp; }
	}

	public uint[] inspiration
	{
		get { return m_inspiration; }
	}

	public uint[] achievement
	{
		get { return m_achievement; }
	}

	public uint[] integral
	{
		get { return m_integral; }
	}

	public uint[] energy
	{
		get { return m_energy; }
	}

	public uint[] diamond
	{
		get { return m_diamond; }
	}

	/// <summary>
	/// Arrays and dictionaries are returned as the stored instances. Changing elements or entries
	/// through these getters alters the row itself.
	/// </summary>
	public ECsvWItems[] items
	{
		get { return m_items; }
	}

	public Dictionary<CsvKey, int> attr
	{
		get { return m_attr; }
	}

	public uint item
	{
		get { return m_item; }
	}

	public uint item_pro
	{
		get { return m_item_pro; }
	}

	public int num
	{
		get { return m_num; }
	}

	public Dictionary<uint, uint> cost
	{
		get { return m_cost; }
	}

	public string des
	{
		get { return m_des; }
	}

}
