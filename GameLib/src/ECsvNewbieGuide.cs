using LitJson;
using System;

/// <summary>
/// One guide step of NewbieGuide.csv; complete lists the guide ids reported to the server when it is done.
/// </summary>
public class ECsvNewbieGuide : ECsvBase
{
	private uint m_id;
	private uint[] m_complete;

	public override uint id
	{
		get { return m_id; }
	}

	public uint[] complete
	{
		get { return m_complete; }
	}

	public override void SetField(string field, object obj)
	{
		switch (field)
		{
		case ("id"):
			m_id = ToUInt32(obj);
			break;
		case ("complete"):
			m_complete = ToArray_UInt32(obj);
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
			case ("complete"):
				return new ECsvData(m_complete);
			}
			return null;
		}
	}
}
