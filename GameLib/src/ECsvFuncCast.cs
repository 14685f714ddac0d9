/*
 * Holds one row of six columns, set by name in SetField and read back through the typed properties
 * or the string indexer. Text columns use ToString, time uses ToSingle, and the rest use ToUInt32.
 * Unknown names are ignored on write and return null on read.
 */
using System.Collections.Generic;

public class ECsvFuncCast : ECsvBase
{
	private uint m_id;
	private uint m_func_id;
	private string m_func_des;
	private string m_open_des;
	/// <summary>
	/// time is the only float column in this row, so the indexer wraps it as a float, not an
	/// integer.
	/// </summary>
	private float m_time;
	private uint m_icon_id;

	public override uint id { get {return m_id;} }
	public uint func_id { get {return m_func_id;} }
	public string func_des { get {return m_func_des;} }
	public string open_des { get {return m_open_des;} }
	public float time { get {return m_time;} }
	public uint icon_id { get {return m_icon_id;} }

	public override void SetField(string field, object obj)
	{
		switch (field)
		{
			case "id":
				m_id = ToUInt32(obj);
				break;
			case "func_id":
				m_func_id = ToUInt32(obj);
				break;
			case "func_des":
				m_func_des = ToString(obj);
				break;
			case "open_des":
				m_open_des = ToString(obj);
				break;
			case "time":
				m_time = ToSingle(obj);
				break;
			case "icon_id":
				m_icon_id = ToUInt32(obj);
				break;
		}
	}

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
				case "id": return new ECsvData(m_id);
				case "func_id": return new ECsvData(m_func_id);
				case "func_des": return new ECsvData(m_func_des);
				case "open_des": return new ECsvData(m_open_des);
				case "time": return new ECsvData(m_time);
				case "icon_id": return new ECsvData(m_icon_id);
			}
			// A null key also ends here, because a switch on a null string matches none of the
			// cases.
			return null;
		}
	}

}
