/*
 * Holds one row with an unsigned id and a signed value. Both are set by column name through
 * SetField and read back through the indexer, which returns null for any other name.
 */
using LitJson;

public class ECsvCost : ECsvBase
{
	private uint m_id;
	public override uint id
	{
		get { return m_id; }
	}
	private int m_value;
	public int value
	{
		get { return m_value; }
	}
	public override void SetField (string field, object obj)
	{
		switch(field)
		{
		case "id":
			 m_id= ToUInt32 (obj);
			break;
		case "value":
			 m_value= ToInt32 (obj);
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
			case "value":
				return new ECsvData(m_value);
			}
			return null;
		}
	}
}
