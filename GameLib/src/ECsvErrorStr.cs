/*
 * Holds one row keyed by a string sid rather than a numeric id, with a string value. Both are set
 * through ToString and read back by name.
 */
using LitJson;

public class ECsvErrorStr : ECsvBase
{
	private string m_sid;
	public override string sid
	{
		get { return m_sid; }
	}
	private string m_value;
	public string value
	{
		get { return m_value; }
	}
	public override void SetField (string field, object obj)
	{
		switch(field)
		{
		case "sid":
			 m_sid= ToString (obj);
			break;
		case "value":
			 m_value= ToString (obj);
			break;
		}
	}
	public override ECsvData this[string key]
	{
		get 
		{ 
			switch(key)
			{
			case "sid":
				return new ECsvData(m_sid);
			case "value":
				return new ECsvData(m_value);
			}
			return null;
		}
	}
}
