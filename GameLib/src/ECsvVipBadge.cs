/*
 * Holds one row with an id, three description texts, the integers c2 and attr0, and the float
 * value0. SetField fills them by exact column name, and the indexer returns them wrapped in
 * ECsvData, or null for other keys.
 */
using System.Collections.Generic;

public class ECsvVipBadge : ECsvBase
{
	public override uint id
	{
		get
		{
			return m_id;
		}
	}
	public string desc
	{
		get
		{
			return m_desc;
		}
	}
	public string c1_desc
	{
		get
		{
			return m_c1_desc;
		}
	}
	public string c2_desc
	{
		get
		{
			return m_c2_desc;
		}
	}
	public int c2
	{
		get
		{
			return m_c2;
		}
	}
	public int attr0
	{
		get
		{
			return m_attr0;
		}
	}
	public float value0
	{
		get
		{
			return m_value0;
		}
	}

	public override void SetField(string field, object obj)
	{
		switch (field)
		{
		case "id":					m_id = ToUInt32(obj);				break;
		case "desc":				m_desc = ToString(obj);			break;
		case "c1_desc":				m_c1_desc = ToString(obj);			break;
		case "c2_desc":				m_c2_desc = ToString(obj);			break;
		// c2 and attr0 are signed, read through ToInt32, unlike the unsigned id.
		case "c2":				m_c2 = ToInt32(obj);			break;
		case "attr0":				m_attr0 = ToInt32(obj);			break;
		case "value0":				m_value0 = ToSingle(obj);			break;
		}
	}

	/// <summary>
	/// Array and dictionary columns are dropped, because both overrides have empty bodies.
	/// </summary>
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
			case "id":
				return new ECsvData(m_id);				
			case "desc":
				return new ECsvData(m_desc);				
			case "c1_desc":
				return new ECsvData(m_c1_desc);				
			case "c2_desc":
				return new ECsvData(m_c2_desc);				
			case "c2":
				return new ECsvData(m_c2);				
			case "attr0":
				return new ECsvData(m_attr0);				
			case "value0":
				return new ECsvData(m_value0);				
			}
			return null;
		}
	}

	/// <summary>
	/// Unset fields stay at zero or null.
	/// </summary>
	private uint m_id;
	private string m_desc;
	private string m_c1_desc;
	private string m_c2_desc;
	private int m_c2;
	private int m_attr0;
	private float m_value0;
}
