/*
 * Holds one parsed recipe row as typed, read-only values, filled through SetField by column name
 * and read through the properties or the string indexer. The six material slots are fixed pairs of
 * id and amount, always present whether or not a recipe uses them. The feedback column is
 * converted into a LitJson JsonData tree, not a flat value.
 */
using LitJson;
using System;

/// <summary>
/// One recipe of MakingUse.csv: gold cost res_value, m_count materials m1.. with amounts m_value1..,
/// the product equip and an optional feedback item {"id","num"}.
/// </summary>
public class ECsvMakingUse : ECsvBase
{
	private uint m_id;
	private int m_res_value;
	/// <summary>
	/// Backing fields add the usual m_ prefix to the column name, so m_m_count backs the property
	/// m_count and m_m_value1 backs m_value1.
	/// </summary>
	private int m_m_count;
	private int m_m1;
	private int m_m_value1;
	private int m_m2;
	private int m_m_value2;
	private int m_m3;
	private int m_m_value3;
	private int m_m4;
	private int m_m_value4;
	private int m_m5;
	private int m_m_value5;
	private int m_m6;
	private int m_m_value6;
	private int m_equip;
	/// <summary>
	/// Stays null until a feedback column is set. The property returns this same JsonData
	/// reference, so a caller that edits it changes what every later reader of this row sees.
	/// </summary>
	private JsonData m_feedback;

	public override uint id
	{
		get { return m_id; }
	}

	public int res_value
	{
		get { return m_res_value; }
	}

	public int m_count
	{
		get { return m_m_count; }
	}

	public int m1
	{
		get { return m_m1; }
	}

	public int m_value1
	{
		get { return m_m_value1; }
	}

	public int m2
	{
		get { return m_m2; }
	}

	public int m_value2
	{
		get { return m_m_value2; }
	}

	public int m3
	{
		get { return m_m3; }
	}

	public int m_value3
	{
		get { return m_m_value3; }
	}

	public int m4
	{
		get { return m_m4; }
	}

	public int m_value4
	{
		get { return m_m_value4; }
	}

	public int m5
	{
		get { return m_m5; }
	}

	public int m_value5
	{
		get { return m_m_value5; }
	}

	public int m6
	{
		get { return m_m6; }
	}

	public int m_value6
	{
		get { return m_m_value6; }
	}

	public int equip
	{
		get { return m_equip; }
	}

	public JsonData feedback
	{
		get { return m_feedback; }
	}

	/// <summary>
	/// Converts every column except feedback with ToInt32 or ToUInt32. m_count is stored as read
	/// and is not checked against the six slots here, so callers decide how many pairs to read.
	/// Unknown names are ignored.
	/// </summary>
	public override void SetField(string field, object obj)
	{
		switch (field)
		{
		case ("id"):
			m_id = ToUInt32(obj);
			break;
		case ("res_value"):
			m_res_value = ToInt32(obj);
			break;
		case ("m_count"):
			m_m_count = ToInt32(obj);
			break;
		case ("m1"):
			m_m1 = ToInt32(obj);
			break;
		case ("m_value1"):
			m_m_value1 = ToInt32(obj);
			break;
		case ("m2"):
			m_m2 = ToInt32(obj);
			break;
		case ("m_value2"):
			m_m_value2 = ToInt32(obj);
			break;
		case ("m3"):
			m_m3 = ToInt32(obj);
			break;
		case ("m_value3"):
			m_m_value3 = ToInt32(obj);
			break;
		case ("m4"):
			m_m4 = ToInt32(obj);
			break;
		case ("m_value4"):
			m_m_value4 = ToInt32(obj);
			break;
		case ("m5"):
			m_m5 = ToInt32(obj);
			break;
		case ("m_value5"):
			m_m_value5 = ToInt32(obj);
			break;
		case ("m6"):
			m_m6 = ToInt32(obj);
			break;
		case ("m_value6"):
			m_m_value6 = ToInt32(obj);
			break;
		case ("equip"):
			m_equip = ToInt32(obj);
			break;
		case ("feedback"):
			m_feedback = ToJsonData(obj);
			break;
		}
	}

	/// <summary>
	/// Returns a new ECsvData on each call, and the feedback key passes the stored JsonData
	/// reference to it. Unknown keys return null.
	/// </summary>
	public override ECsvData this[string key]
	{
		get
		{
			switch (key)
			{
			case ("id"):
				return new ECsvData(m_id);
			case ("res_value"):
				return new ECsvData(m_res_value);
			case ("m_count"):
				return new ECsvData(m_m_count);
			case ("m1"):
				return new ECsvData(m_m1);
			case ("m_value1"):
				return new ECsvData(m_m_value1);
			case ("m2"):
				return new ECsvData(m_m2);
			case ("m_value2"):
				return new ECsvData(m_m_value2);
			case ("m3"):
				return new ECsvData(m_m3);
			case ("m_value3"):
				return new ECsvData(m_m_value3);
			case ("m4"):
				return new ECsvData(m_m4);
			case ("m_value4"):
				return new ECsvData(m_m_value4);
			case ("m5"):
				return new ECsvData(m_m5);
			case ("m_value5"):
				return new ECsvData(m_m_value5);
			case ("m6"):
				return new ECsvData(m_m6);
			case ("m_value6"):
				return new ECsvData(m_m_value6);
			case ("equip"):
				return new ECsvData(m_equip);
			case ("feedback"):
				return new ECsvData(m_feedback);
			}
			return null;
		}
	}
}
