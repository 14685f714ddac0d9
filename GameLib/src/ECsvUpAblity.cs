/// <summary>
/// Holds one row with a type, a fromLevel and toLevel pair and a des text. SetField converts each
/// named column into a typed field, with type parsed as an MUpAblity.UpAblityType enum. The string
/// indexer returns that field wrapped in a new ECsvData, or null for an unknown key.
/// </summary>
public class ECsvUpAblity : ECsvBase
{
	public override uint id
	{
		get
		{
			return m_id;
		}
	}
	public MUpAblity.UpAblityType type
	{
		get
		{
			return m_type;
		}
	}
	public uint fromLevel
	{
		get
		{
			return m_fromLevel;
		}
	}
	public uint toLevel
	{
		get
		{
			return m_toLevel;
		}
	}
	public string des
	{
		get
		{
			return m_des;
		}
	}

	/// <summary>
	/// Column names not listed are ignored; des is kept as text through ToString.
	/// </summary>
	public override void SetField(string field, object obj)
	{
		switch (field)
		{
		case "id":					m_id = ToUInt32(obj);				break;
		case "type":				m_type = ToEnum<MUpAblity.UpAblityType>(obj);			break;
		case "fromLevel":				m_fromLevel = ToUInt32(obj);			break;
		case "toLevel":				m_toLevel = ToUInt32(obj);			break;
		case "des":				m_des = ToString(obj);			break;
		}
	}

	public override ECsvData this[string key]
	{
		get
		{
			switch (key)
			{
			case "id":
				return new ECsvData(m_id);				
			case "type":
				return new ECsvData(m_type);				
			case "fromLevel":
				return new ECsvData(m_fromLevel);				
			case "toLevel":
				return new ECsvData(m_toLevel);				
			case "des":
				return new ECsvData(m_des);				
			}
			return null;
		}
	}

	private uint m_id;
	private MUpAblity.UpAblityType m_type;
	private uint m_fromLevel;
	private uint m_toLevel;
	private string m_des;
}
