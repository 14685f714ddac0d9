/*
 * Holds one row of a table. A loader fills it column by column through SetField, and callers read
 * it back through the typed properties or by column name through the string indexer. SetField
 * converts each recognised name with the matching base-class helper and stores the result, so the
 * properties and the indexer read the same fields. Columns that are never set keep their defaults:
 * 0 for numbers and null for arrays and JsonData. The array and dictionary callbacks leave the row
 * unchanged.
 */
using System.Collections.Generic;
using LitJson;

public class ECsvExplore : ECsvBase
{
	private uint m_id;
	/// <summary>
	/// The property returns this same array reference rather than a copy, so a caller that writes
	/// into it changes the row for every other reader of lv_limit.
	/// </summary>
	private uint[] m_lv_limit;
	private int m_free_num;
	private int m_free_cd;
	private int m_more_num;
	private int m_more_free;
	private int m_most_num;
	private int m_most_free;
	private int m_most_vip;
	private int m_one_const;
	/// <summary>
	/// Each JsonData column keeps whatever ToJsonData returned and stays null if the column was
	/// never supplied, so readers must check for null before indexing into it.
	/// </summary>
	private JsonData m_item_effect1;
	private JsonData m_item_effect2;
	private uint[] m_good_items;
	private uint[] m_best_items;
	private JsonData m_item_limit;
	private JsonData m_forever_limit;
	private JsonData m_guide_drop;
	private JsonData m_min_drop;

	public override uint id { get {return m_id;} }
	public uint[] lv_limit { get {return m_lv_limit;} }
	public int free_num { get {return m_free_num;} }
	public int free_cd { get {return m_free_cd;} }
	public int more_num { get {return m_more_num;} }
	public int more_free { get {return m_more_free;} }
	public int most_num { get {return m_most_num;} }
	public int most_free { get {return m_most_free;} }
	public int most_vip { get {return m_most_vip;} }
	public int one_const { get {return m_one_const;} }
	public JsonData item_effect1 { get {return m_item_effect1;} }
	public JsonData item_effect2 { get {return m_item_effect2;} }
	public uint[] good_items { get {return m_good_items;} }
	public uint[] best_items { get {return m_best_items;} }
	public JsonData item_limit { get {return m_item_limit;} }
	public JsonData forever_limit { get {return m_forever_limit;} }
	public JsonData guide_drop { get {return m_guide_drop;} }
	public JsonData min_drop { get {return m_min_drop;} }

	public override void SetField(string field, object obj)
	{
		// Names match exactly and case-sensitively. An unknown or null name matches no case, and
		// its value is dropped without error. A repeated name overwrites the earlier value.
		switch (field)
		{
			case "id":
				m_id = ToUInt32(obj);
				break;
			case "lv_limit":
				m_lv_limit = ToArray_UInt32(obj);
				break;
			case "free_num":
				m_free_num = ToInt32(obj);
				break;
			case "free_cd":
				m_free_cd = ToInt32(obj);
				break;
			case "more_num":
				m_more_num = ToInt32(obj);
				break;
			case "more_free":
				m_more_free = ToInt32(obj);
				break;
			case "most_num":
				m_most_num = ToInt32(obj);
				break;
			case "most_free":
				m_most_free = ToInt32(obj);
				break;
			case "most_vip":
				m_most_vip = ToInt32(obj);
				break;
			case "one_const":
				m_one_const = ToInt32(obj);
				break;
			case "item_effect1":
				m_item_effect1 = ToJsonData(obj);
				break;
			case "item_effect2":
				m_item_effect2 = ToJsonData(obj);
				break;
			case "good_items":
				m_good_items = ToArray_UInt32(obj);
				break;
			case "best_items":
				m_best_items = ToArray_UInt32(obj);
				break;
			case "item_limit":
				m_item_limit = ToJsonData(obj);
				break;
			case "forever_limit":
				m_forever_limit = ToJsonData(obj);
				break;
			case "guide_drop":
				m_guide_drop = ToJsonData(obj);
				break;
			case "min_drop":
				m_min_drop = ToJsonData(obj);
				break;
		}
	}

	public override void SetFieldArray(string field, List<object> objs)
	{
	}

	public override void SetFieldDict(string field, List<object> keys, List<object> values)
	{
	}

	public override ECsvData this[string key]
	{
		get
		{
			// Each key here mirrors a SetField case, so any column that can be set can also be
			// read by name. For example, after SetField("free_num", 3), this["free_num"] wraps the
			// int 3 in a fresh ECsvData.
			switch (key)
			{
				case "id": return new ECsvData(m_id);
				case "lv_limit": return new ECsvData(m_lv_limit);
				case "free_num": return new ECsvData(m_free_num);
				case "free_cd": return new ECsvData(m_free_cd);
				case "more_num": return new ECsvData(m_more_num);
				case "more_free": return new ECsvData(m_more_free);
				case "most_num": return new ECsvData(m_most_num);
				case "most_free": return new ECsvData(m_most_free);
				case "most_vip": return new ECsvData(m_most_vip);
				case "one_const": return new ECsvData(m_one_const);
				case "item_effect1": return new ECsvData(m_item_effect1);
				case "item_effect2": return new ECsvData(m_item_effect2);
				case "good_items": return new ECsvData(m_good_items);
				case "best_items": return new ECsvData(m_best_items);
				case "item_limit": return new ECsvData(m_item_limit);
				case "forever_limit": return new ECsvData(m_forever_limit);
				case "guide_drop": return new ECsvData(m_guide_drop);
				case "min_drop": return new ECsvData(m_min_drop);
			}
			// Unknown or null keys fall through to null rather than throwing, so callers must
			// check the result before using it.
			return null;
		}
	}
}
