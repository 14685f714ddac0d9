/*
 * Keeps one row of seven uint columns, assigned by name in SetField and read back through the
 * typed properties or the string indexer. Every column goes through ToUInt32, so a column that was
 * never set reads as 0. The indexer cannot tell that apart from a stored 0.
 */
using System.Collections.Generic;

public class ECsvFlashSale : ECsvBase
{
	private uint m_id;
	private uint m_item_id;
	private uint m_time;
	private uint m_exchange_times;
	/// <summary>
	/// price and vip_price are independent columns, and nothing in this class relates either of
	/// them to vip_level.
	/// </summary>
	private uint m_price;
	private uint m_vip_level;
	private uint m_vip_price;

	public override uint id { get {return m_id;} }
	public uint item_id { get {return m_item_id;} }
	public uint time { get {return m_time;} }
	public uint exchange_times { get {return m_exchange_times;} }
	public uint price { get {return m_price;} }
	public uint vip_level { get {return m_vip_level;} }
	public uint vip_price { get {return m_vip_price;} }

	public override void SetField(string field, object obj)
	{
		// An unrecognised or null field name is ignored, and a repeated name overwrites the
		// earlier value.
		switch (field)
		{
			case "id":
				m_id = ToUInt32(obj);
				break;
			case "item_id":
				m_item_id = ToUInt32(obj);
				break;
			case "time":
				m_time = ToUInt32(obj);
				break;
			case "exchange_times":
				m_exchange_times = ToUInt32(obj);
				break;
			case "price":
				m_price = ToUInt32(obj);
				break;
			case "vip_level":
				m_vip_level = ToUInt32(obj);
				break;
			case "vip_price":
				m_vip_price = ToUInt32(obj);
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
			switch (key)
			{
				case "id": return new ECsvData(m_id);
				case "item_id": return new ECsvData(m_item_id);
				case "time": return new ECsvData(m_time);
				case "exchange_times": return new ECsvData(m_exchange_times);
				case "price": return new ECsvData(m_price);
				case "vip_level": return new ECsvData(m_vip_level);
				case "vip_price": return new ECsvData(m_vip_price);
			}
			// Keys outside the seven column names, including null, return null.
			return null;
		}
	}
}
