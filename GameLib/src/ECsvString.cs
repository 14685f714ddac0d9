using LitJson;
using System;

/// <summary>
/// One row of the text table String.csv, keyed by sid; value may hold {0}, {1}... placeholders.
/// intId is a second numeric key (0 = none) used by MCsv.StrByIntId.
/// </summary>
public class ECsvString : ECsvBase
{
	private string m_sid;
	private string m_value;
	private int m_intId;

	public override string sid
	{
		get { return m_sid; }
	}

	public string value
	{
		get { return m_value; }
	}

	public int intId
	{
		get { return m_intId; }
	}

	public override void SetField(string field, object obj)
	{
		switch (field)
		{
		case ("sid"):
			m_sid = ToString(obj);
			break;
		case ("value"):
			m_value = ToString(obj);
			break;
		case ("intId"):
			m_intId = ToInt32(obj);
			break;
		}
	}

	public override ECsvData this[string key]
	{
		get
		{
			switch (key)
			{
			case ("sid"):
				return new ECsvData(m_sid);
			case ("value"):
				return new ECsvData(m_value);
			case ("intId"):
				return new ECsvData(m_intId);
			}
			return null;
		}
	}
}
