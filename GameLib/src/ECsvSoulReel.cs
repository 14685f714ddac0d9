using LitJson;
using System;

/// <summary>
/// One reel row of SoulReel.csv (id = mask*10 + kind) with its cost.
/// </summary>
public class ECsvSoulReel : ECsvBase
{
	private uint m_id;
	private int m_cost;

	public override uint id
	{
		get { return m_id; }
	}

	public int cost
	{
		get { return m_cost; }
	}

	public override void SetField(string field, object obj)
	{
		switch (field)
		{
		case ("id"):
			m_id = ToUInt32(obj);
			break;
		case ("cost"):
			m_cost = ToInt32(obj);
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
			case ("cost"):
				return new ECsvData(m_cost);
			}
			return null;
		}
	}
}
