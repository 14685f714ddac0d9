/// <summary>
/// Holds one row of six unsigned integers (id, vip, item, num, rate and rateMax), each filled by
/// SetField through ToUInt32 and read back by name through the indexer, which gives null for any
/// other key.
/// </summary>
public class ECsvVipDrop : ECsvBase
{
	public override uint id
	{
		get
		{
			return m_id;
		}
	}
	public uint vip
	{
		get
		{
			return m_vip;
		}
	}
	public uint item
	{
		get
		{
			return m_item;
		}
	}
	public uint num
	{
		get
		{
			return m_num;
		}
	}
	public uint rate
	{
		get
		{
			return m_rate;
		}
	}
	public uint rateMax
	{
		get
		{
			return m_rateMax;
		}
	}

	/// <summary>
	/// Unknown column names are ignored, and a column left unset stays 0.
	/// </summary>
	public override void SetField(string field, object obj)
	{
		switch (field)
		{
		case "id":					m_id = ToUInt32(obj);				break;
		case "vip":				m_vip = ToUInt32(obj);			break;
		case "item":				m_item = ToUInt32(obj);			break;
		case "num":				m_num = ToUInt32(obj);			break;
		case "rate":				m_rate = ToUInt32(obj);			break;
		case "rateMax":				m_rateMax = ToUInt32(obj);			break;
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
			case "vip":
				return new ECsvData(m_vip);				
			case "item":
				return new ECsvData(m_item);				
			case "num":
				return new ECsvData(m_num);				
			case "rate":
				return new ECsvData(m_rate);				
			case "rateMax":
				return new ECsvData(m_rateMax);				
			}
			return null;
		}
	}

	private uint m_id;
	private uint m_vip;
	private uint m_item;
	private uint m_num;
	private uint m_rate;
	private uint m_rateMax;
}
