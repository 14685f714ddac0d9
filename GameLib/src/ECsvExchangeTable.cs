/*
 * Holds one row of exchange table data: item ids and a number, use settings, two condition pairs,
 * a limit and a rule. All are unsigned except Conditions2, which maps unsigned keys to floats.
 * Every column, the dictionary included, arrives through SetField and is read back by name through
 * the indexer, which returns null for other names.
 */
using System.Collections.Generic;
using LitJson;

public class ECsvExchangeTable : ECsvBase
{
	private uint m_id;
	public override uint id
	{
		get { return m_id; }
	}
	private uint m_item1;
	public uint item1
	{
		get { return m_item1; }
	}
	private uint m_item2;
	public uint item2
	{
		get { return m_item2; }
	}
	private uint m_itemnumber;
	public uint itemnumber
	{
		get { return m_itemnumber; }
	}
	private uint m_use_style;
	public uint use_style
	{
		get { return m_use_style; }
	}
	private uint m_use_num;
	public uint use_num
	{
		get { return m_use_num; }
	}
	private uint m_Conditions1;
	public uint Conditions1
	{
		get { return m_Conditions1; }
	}
	private uint m_ConditionsLv1;
	public uint ConditionsLv1
	{
		get { return m_ConditionsLv1; }
	}
	/// <summary>
	/// Built from a single cell object by ToDictionary_UInt32_Single rather than through
	/// SetFieldDict, and null until the Conditions2 column is set, so readers should check for null
	/// before any lookup.
	/// </summary>
	private Dictionary<uint, float> m_Conditions2;
	public Dictionary<uint, float> Conditions2
	{
		get { return m_Conditions2; }
	}
	private uint m_ConditionsLv2;
	public uint ConditionsLv2
	{
		get { return m_ConditionsLv2; }
	}
	private uint m_limit;
	public uint limit
	{
		get { return m_limit; }
	}
	private uint m_rule;
	public uint rule
	{
		get { return m_rule; }
	}
	public override void SetField (string field, object obj)
	{
		switch(field)
		{
		case "id":
			 m_id= ToUInt32 (obj);
			break;
		case "item1":
			 m_item1= ToUInt32 (obj);
			break;
		case "item2":
			 m_item2= ToUInt32 (obj);
			break;
		case "itemnumber":
			 m_itemnumber= ToUInt32 (obj);
			break;
		case "use_style":
			 m_use_style= ToUInt32 (obj);
			break;
		case "use_num":
			 m_use_num= ToUInt32 (obj);
			break;
		case "Conditions1":
			 m_Conditions1= ToUInt32 (obj);
			break;
		case "ConditionsLv1":
			 m_ConditionsLv1= ToUInt32 (obj);
			break;
		case "Conditions2":
			 // Replaces the stored reference with the helper's result, so a second Conditions2
			 // call discards the earlier dictionary instead of merging into it.
			 m_Conditions2= ToDictionary_UInt32_Single (obj);
			break;
		case "ConditionsLv2":
			 m_ConditionsLv2= ToUInt32 (obj);
			break;
		case "limit":
			 m_limit= ToUInt32 (obj);
			break;
		case "rule":
			 m_rule= ToUInt32 (obj);
			break;
		}
	}
	public override ECsvData this[string key]
	{
		get 
		{ 
			switch(key)
			{
			case "id":
				return new ECsvData(m_id);
			case "item1":
				return new ECsvData(m_item1);
			case "item2":
				return new ECsvData(m_item2);
			case "itemnumber":
				return new ECsvData(m_itemnumber);
			case "use_style":
				return new ECsvData(m_use_style);
			case "use_num":
				return new ECsvData(m_use_num);
			case "Conditions1":
				return new ECsvData(m_Conditions1);
			case "ConditionsLv1":
				return new ECsvData(m_ConditionsLv1);
			case "Conditions2":
				return new ECsvData(m_Conditions2);
			case "ConditionsLv2":
				return new ECsvData(m_ConditionsLv2);
			case "limit":
				return new ECsvData(m_limit);
			case "rule":
				return new ECsvData(m_rule);
			}
			// Reached for any name outside the twelve cases.
			return null;
		}
	}
}
