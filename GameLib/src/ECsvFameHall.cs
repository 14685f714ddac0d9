/*
 * Stores one row of six columns. SetField writes them by name, and they are read back through the
 * typed properties or through the string indexer, which builds a new ECsvData on each call. Unset
 * columns stay 0 or null.
 */
using System.Collections.Generic;

public class ECsvFameHall : ECsvBase
{
	private uint m_id;
	private uint m_class_id;
	private string m_honor;
	private int m_honor_icon;
	private string m_honor_title;
	private string m_honor_des;

	public override uint id { get {return m_id;} }
	public uint class_id { get {return m_class_id;} }
	public string honor { get {return m_honor;} }
	public int honor_icon { get {return m_honor_icon;} }
	public string honor_title { get {return m_honor_title;} }
	public string honor_des { get {return m_honor_des;} }

	public override void SetField(string field, object obj)
	{
		// String columns go through the one-argument ToString(object) helper, not
		// object.ToString(). A field name with no matching case is ignored and changes nothing.
		switch (field)
		{
			case "id":
				m_id = ToUInt32(obj);
				break;
			case "class_id":
				m_class_id = ToUInt32(obj);
				break;
			case "honor":
				m_honor = ToString(obj);
				break;
			case "honor_icon":
				m_honor_icon = ToInt32(obj);
				break;
			case "honor_title":
				m_honor_title = ToString(obj);
				break;
			case "honor_des":
				m_honor_des = ToString(obj);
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
				case "class_id": return new ECsvData(m_class_id);
				case "honor": return new ECsvData(m_honor);
				case "honor_icon": return new ECsvData(m_honor_icon);
				case "honor_title": return new ECsvData(m_honor_title);
				case "honor_des": return new ECsvData(m_honor_des);
			}
			// A key without a matching column, including null, yields null rather than an
			// exception.
			return null;
		}
	}
}
