/*
 * Typed row for a wing-level entry. Scalar columns arrive through SetField, and the attr column
 * arrives only through SetFieldDict. The indexer wraps whichever values have been set, and array
 * columns are ignored.
 */
using System.Collections.Generic;
using LitJson;

public class ECsvWingLevel : ECsvBase
{
	private uint m_id;
	private string m_name;
	private int m_exp;
	/// <summary>
	/// Stays null until an "attr" dictionary column is delivered, so attr and this["attr"] can hold
	/// null.
	/// </summary>
	private Dictionary<CsvKey, int> m_attr;

	public override uint id
	{
		get { return m_id; }
	}

	public string name
	{
		get { return m_name; }
	}

	public int exp
	{
		get { return m_exp; }
	}

	public Dictionary<CsvKey, int> attr
	{
		get { return m_attr; }
	}

	public override void SetField(string field, object obj)
	{
		switch (field)
		{

		case ("id"):
			m_id = ToUInt32(obj);
			break;
		case ("name"):
			m_name = ToString(obj);
			break;
		case ("exp"):
			m_exp = ToInt32(obj);
			break;

		}
	}

	public override void SetFieldArray(string field, List<object> objs)
	{
	}

	/// <summary>
	/// Pairs the keys and values lists through the base conversion and replaces any earlier attr
	/// map.
	/// </summary>
	public override void SetFieldDict(string field, List<object> keys,
		List<object> values)
	{
		switch (field)
		{

		case ("attr"):
			m_attr = ToDictionary_CsvKey_Int32(keys, values);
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
			case ("name"):
				return new ECsvData(m_name);
			case ("exp"):
				return new ECsvData(m_exp);
			case ("attr"):
				return new ECsvData(m_attr);

			}

			return null;
		}
	}

}
