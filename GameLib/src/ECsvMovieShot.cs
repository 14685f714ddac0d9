using LitJson;
using System;

/// <summary>
/// One shot of MovieShot.csv; param is the JSON object the shot runs with, its "act" naming the ECsvMovie.ShotType.
/// </summary>
public class ECsvMovieShot : ECsvBase
{
	private uint m_id;
	private JsonData m_param;

	public override uint id
	{
		get { return m_id; }
	}

	public JsonData param
	{
		get { return m_param; }
	}

	public override void SetField(string field, object obj)
	{
		switch (field)
		{
		case ("id"):
			m_id = ToUInt32(obj);
			break;
		case ("param"):
			m_param = ToJsonData(obj);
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
			case ("param"):
				return new ECsvData(m_param);
			}
			return null;
		}
	}
}
