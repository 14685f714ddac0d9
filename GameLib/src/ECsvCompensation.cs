/*
 * Holds one row of compensation data: id, gold and diamond as unsigned values, plus an item column
 * kept as a LitJson JsonData tree. SetField fills by name and the indexer reads by name, while the
 * array and dictionary setters have no cases and store nothing.
 */
using System.Collections.Generic;
using LitJson;

public class ECsvCompensation : ECsvBase
{
	private uint m_id;
	public override uint id
	{
		get { return m_id; }
	}
	private JsonData m_item;
	public JsonData item
	{
		get { return m_item; }
	}
	private uint m_gold;
	public uint gold
	{
		get { return m_gold; }
	}
	private uint m_diamond;
	public uint diamond
	{
		get { return m_diamond; }
	}
	public override void SetField (string field, object obj)
	{
		switch(field)
		{
		case "id":
			 m_id= ToUInt32 (obj);
			break;
		case "item":
			 // Stored through ToJsonData, so callers walk the JsonData structure themselves. The
			 // field stays null until this case runs.
			 m_item= ToJsonData (obj);
			break;
		case "gold":
			 m_gold= ToUInt32 (obj);
			break;
		case "diamond":
			 m_diamond= ToUInt32 (obj);
			break;
		}
	}
	public override void SetFieldArray (string field, List<object> objs)
	{
		switch(field)
		{
		}
	}
	public override void SetFieldDict (string field, List<object> keys, List<object> values)
	{
		switch(field)
		{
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
			case "item":
				return new ECsvData(m_item);
			case "gold":
				return new ECsvData(m_gold);
			case "diamond":
				return new ECsvData(m_diamond);
			}
			return null;
		}
	}
}
