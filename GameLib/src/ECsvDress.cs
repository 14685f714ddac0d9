/*
 * Holds one row of three unsigned columns, id, cost and costtype. Each is converted with ToUInt32
 * in SetField and returned by name from the indexer.
 */
using LitJson;

public class ECsvDress : ECsvBase
{
	private uint m_id;
	public override uint id
	{
		get { return m_id; }
	}
	private uint m_cost;
	public uint cost
	{
		get { return m_cost; }
	}
	private uint m_costtype;
	public uint costtype
	{
		get { return m_costtype; }
	}
	public override void SetField (string field, object obj)
	{
		switch(field)
		{
		case "id":
			 m_id= ToUInt32 (obj);
			break;
		case "cost":
			 m_cost= ToUInt32 (obj);
			break;
		case "costtype":
			 m_costtype= ToUInt32 (obj);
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
			case "cost":
				return new ECsvData(m_cost);
			case "costtype":
				return new ECsvData(m_costtype);
			}
			// Unknown or differently cased keys, such as "Cost", fall through to null.
			return null;
		}
	}
}
