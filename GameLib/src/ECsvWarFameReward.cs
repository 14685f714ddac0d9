/*
 * Holds one row with an id, a type number, a title text, a from and to pair, and the values
 * reward1, reward2 and reward4. SetField fills them by exact column name, the indexer reads them
 * back wrapped in ECsvData, and the empty overrides ignore array and dictionary columns.
 */
using System.Collections.Generic;

public class ECsvWarFameReward : ECsvBase
{
	public override uint id
	{
		get
		{
			return m_id;
		}
	}
	public uint type
	{
		get
		{
			return m_type;
		}
	}
	public string title
	{
		get
		{
			return m_title;
		}
	}
	public uint from
	{
		get
		{
			return m_from;
		}
	}
	public uint to
	{
		get
		{
			return m_to;
		}
	}
	public uint reward1
	{
		get
		{
			return m_reward1;
		}
	}
	public uint reward2
	{
		get
		{
			return m_reward2;
		}
	}
	public uint reward4
	{
		get
		{
			return m_reward4;
		}
	}

	/// <summary>
	/// Every numeric column here goes through ToUInt32, so type is a plain number rather than an
	/// enum. Unknown names are ignored.
	/// </summary>
	public override void SetField(string field, object obj)
	{
		switch (field)
		{
		case "id":					m_id = ToUInt32(obj);				break;
		case "type":				m_type = ToUInt32(obj);			break;
		case "title":				m_title = ToString(obj);			break;
		case "from":				m_from = ToUInt32(obj);			break;
		case "to":				m_to = ToUInt32(obj);			break;
		case "reward1":				m_reward1 = ToUInt32(obj);			break;
		case "reward2":				m_reward2 = ToUInt32(obj);			break;
		case "reward4":				m_reward4 = ToUInt32(obj);			break;
		}
	}

	public override void SetFieldArray(string field, List<object> objs)
	{
	}

	public override void SetFieldDict(string field, List<object> keys, List<object> values)
	{
	}

	/// <summary>
	/// Returns null for any key outside this switch, including reward3.
	/// </summary>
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
			case "title":
				return new ECsvData(m_title);				
			case "from":
				return new ECsvData(m_from);				
			case "to":
				return new ECsvData(m_to);				
			case "reward1":
				return new ECsvData(m_reward1);				
			case "reward2":
				return new ECsvData(m_reward2);				
			case "reward4":
				return new ECsvData(m_reward4);				
			}
			return null;
		}
	}

	private uint m_id;
	private uint m_type;
	private string m_title;
	private uint m_from;
	private uint m_to;
	private uint m_reward1;
	private uint m_reward2;
	private uint m_reward4;
}
