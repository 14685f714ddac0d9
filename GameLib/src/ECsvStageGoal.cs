/*
 * Holds one row of a stage-goal table, filled column by column through SetField and read through
 * typed getters or the column-name indexer. Every numeric column goes through ToUInt32, and attr
 * goes through ToJsonData.
 */
using LitJson;
using System;

/// <summary>
/// One stage goal of StageGoal.csv; the last two digits of id are the goal level, attr is a JSON object of rewards.
/// </summary>
public class ECsvStageGoal : ECsvBase
{
	private uint m_id;
	private uint m_type;
	private uint m_career;
	/// <summary>
	/// Null until an attr column is set, so it must be checked before it is indexed.
	/// </summary>
	private JsonData m_attr;
	private uint m_stone;
	private uint m_value;

	public override uint id
	{
		get { return m_id; }
	}

	public uint type
	{
		get { return m_type; }
	}

	public uint career
	{
		get { return m_career; }
	}

	public JsonData attr
	{
		get { return m_attr; }
	}

	public uint stone
	{
		get { return m_stone; }
	}

	public uint value
	{
		get { return m_value; }
	}

	public override void SetField(string field, object obj)
	{
		switch (field)
		{
		case ("id"):
			m_id = ToUInt32(obj);
			break;
		case ("type"):
			m_type = ToUInt32(obj);
			break;
		case ("career"):
			m_career = ToUInt32(obj);
			break;
		case ("attr"):
			m_attr = ToJsonData(obj);
			break;
		case ("stone"):
			m_stone = ToUInt32(obj);
			break;
		case ("value"):
			m_value = ToUInt32(obj);
			break;
		}
	}

	public override ECsvData this[string key]
	{
		get
		{
			switch (key)
			{
			case ("id"):
				return new ECsvData(m_id);
			case ("type"):
				return new ECsvData(m_type);
			case ("career"):
				return new ECsvData(m_career);
			case ("attr"):
				return new ECsvData(m_attr);
			case ("stone"):
				return new ECsvData(m_stone);
			case ("value"):
				return new ECsvData(m_value);
			}
			// An unknown key gives null rather than an exception.
			return null;
		}
	}
}
