/*
 * Holds one row of an item group table. SetField converts six named CSV cells, keeping items as
 * LitJson JsonData and the rest as integers. The row is read through getters or by name through
 * the indexer; unknown names are ignored on write and give null on read.
 */
using LitJson;

public class ECsvItemGroup : ECsvBase
{
	public override ECsvData this[string key]
	{
		get
		{
			switch (key)
			{
				case "id":	{ return new ECsvData(m_id); }
				case "items":	{ return new ECsvData(m_items); }
				case "item":	{ return new ECsvData(m_item); }
				case "item_pro":	{ return new ECsvData(m_item_pro); }
				case "num":	{ return new ECsvData(m_num); }
				case "repeat":	{ return new ECsvData(m_repeat); }
			}
			return null;
		}
	}

	public override void SetField(string field, object obj)
	{
		switch (field)
		{
			case "id":	{ m_id=ToUInt32(obj); break; }
			// items stays as parsed JSON, so its shape is interpreted by whoever reads the items
			// getter.
			case "items":	{ m_items=ToJsonData(obj); break; }
			case "item":	{ m_item=ToInt32(obj); break; }
			case "item_pro":	{ m_item_pro=ToInt32(obj); break; }
			case "num":	{ m_num=ToInt32(obj); break; }
			case "repeat":	{ m_repeat=ToInt32(obj); break; }
		}
	}

	private uint m_id;
	private JsonData m_items;
	private int m_item;
	private int m_item_pro;
	private int m_num;
	private int m_repeat;

	public override uint id
	{
		get { return m_id; }
	}

	public JsonData items
	{
		get { return m_items; }
	}

	public int item
	{
		get { return m_item; }
	}

	public int item_pro
	{
		get { return m_item_pro; }
	}

	public int num
	{
		get { return m_num; }
	}

	public int repeat
	{
		get { return m_repeat; }
	}

}
