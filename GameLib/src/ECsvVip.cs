/*
 * Holds one row of the table: an id, an exp value, four JSON columns and nineteen privilege
 * values. Of those, privilege6 to privilege8 are floats and the rest are unsigned integers.
 * SetField converts each named scalar column, the overrides for array and dictionary columns do
 * nothing, and the string indexer hands any field back wrapped in ECsvData.
 */
using System.Collections.Generic;
using LitJson;

public class ECsvVip : ECsvBase
{
	public override uint id
	{
		get
		{
			return m_id;
		}
	}
	public uint exp
	{
		get
		{
			return m_exp;
		}
	}
	/// <summary>
	/// item1, item2, item4 and gifts are handed out as the same JsonData objects SetField stored,
	/// so a caller that edits one changes the row itself.
	/// </summary>
	public JsonData item1
	{
		get
		{
			return m_item1;
		}
	}
	public JsonData item2
	{
		get
		{
			return m_item2;
		}
	}
	public JsonData item4
	{
		get
		{
			return m_item4;
		}
	}
	public JsonData gifts
	{
		get
		{
			return m_gifts;
		}
	}
	public uint privilege1
	{
		get
		{
			return m_privilege1;
		}
	}
	public uint privilege2
	{
		get
		{
			return m_privilege2;
		}
	}
	public uint privilege3
	{
		get
		{
			return m_privilege3;
		}
	}
	public uint privilege4
	{
		get
		{
			return m_privilege4;
		}
	}
	public uint privilege5
	{
		get
		{
			return m_privilege5;
		}
	}
	/// <summary>
	/// privilege6 to privilege8 are floats, so they can hold fractional values that the uint
	/// privileges cannot.
	/// </summary>
	public float privilege6
	{
		get
		{
			return m_privilege6;
		}
	}
	public float privilege7
	{
		get
		{
			return m_privilege7;
		}
	}
	public float privilege8
	{
		get
		{
			return m_privilege8;
		}
	}
	public uint privilege9
	{
		get
		{
			return m_privilege9;
		}
	}
	public uint privilege10
	{
		get
		{
			return m_privilege10;
		}
	}
	public uint privilege11
	{
		get
		{
			return m_privilege11;
		}
	}
	public uint privilege12
	{
		get
		{
			return m_privilege12;
		}
	}
	public uint privilege13
	{
		get
		{
			return m_privilege13;
		}
	}
	public uint privilege14
	{
		get
		{
			return m_privilege14;
		}
	}
	public uint privilege15
	{
		get
		{
			return m_privilege15;
		}
	}
	public uint privilege16
	{
		get
		{
			return m_privilege16;
		}
	}
	public uint privilege17
	{
		get
		{
			return m_privilege17;
		}
	}
	public uint privilege18
	{
		get
		{
			return m_privilege18;
		}
	}
	public uint privilege19
	{
		get
		{
			return m_privilege19;
		}
	}

	/// <summary>
	/// Matches column names exactly and ignores any other. The JSON columns go through ToJsonData,
	/// and every privilege column goes through ToUInt32 except privilege6 to privilege8, which use
	/// ToSingle. Setting a name twice keeps the last value.
	/// </summary>
	public override void SetField(string field, object obj)
	{
		switch (field)
		{
		case "id":					m_id = ToUInt32(obj);				break;
		case "exp":				m_exp = ToUInt32(obj);			break;
		case "item1":				m_item1 = ToJsonData(obj);			break;
		case "item2":				m_item2 = ToJsonData(obj);			break;
		case "item4":				m_item4 = ToJsonData(obj);			break;
		case "gifts":				m_gifts = ToJsonData(obj);			break;
		case "privilege1":				m_privilege1 = ToUInt32(obj);			break;
		case "privilege2":				m_privilege2 = ToUInt32(obj);			break;
		case "privilege3":				m_privilege3 = ToUInt32(obj);			break;
		case "privilege4":				m_privilege4 = ToUInt32(obj);			break;
		case "privilege5":				m_privilege5 = ToUInt32(obj);			break;
		case "privilege6":				m_privilege6 = ToSingle(obj);			break;
		case "privilege7":				m_privilege7 = ToSingle(obj);			break;
		case "privilege8":				m_privilege8 = ToSingle(obj);			break;
		case "privilege9":				m_privilege9 = ToUInt32(obj);			break;
		case "privilege10":				m_privilege10 = ToUInt32(obj);			break;
		case "privilege11":				m_privilege11 = ToUInt32(obj);			break;
		case "privilege12":				m_privilege12 = ToUInt32(obj);			break;
		case "privilege13":				m_privilege13 = ToUInt32(obj);			break;
		case "privilege14":				m_privilege14 = ToUInt32(obj);			break;
		case "privilege15":				m_privilege15 = ToUInt32(obj);			break;
		case "privilege16":				m_privilege16 = ToUInt32(obj);			break;
		case "privilege17":				m_privilege17 = ToUInt32(obj);			break;
		case "privilege18":				m_privilege18 = ToUInt32(obj);			break;
		case "privilege19":				m_privilege19 = ToUInt32(obj);			break;
		}
	}

	/// <summary>
	/// Any array column passed here is dropped, since the body is empty; the row's data comes only
	/// through SetField.
	/// </summary>
	public override void SetFieldArray(string field, List<object> objs)
	{
	}

	/// <summary>
	/// Likewise, any dictionary column passed here is dropped.
	/// </summary>
	public override void SetFieldDict(string field, List<object> keys, List<object> values)
	{
	}

	/// <summary>
	/// Each call builds a new ECsvData around the current field value. Keys are the exact names
	/// SetField accepts; any other, such as item3 or a differently cased name, gives null.
	/// </summary>
	public override ECsvData this[string key]
	{
		get
		{
			switch (key)
			{
			case "id":
				return new ECsvData(m_id);				
			case "exp":
				return new ECsvData(m_exp);				
			case "item1":
				return new ECsvData(m_item1);				
			case "item2":
				return new ECsvData(m_item2);				
			case "item4":
				return new ECsvData(m_item4);				
			case "gifts":
				return new ECsvData(m_gifts);				
			case "privilege1":
				return new ECsvData(m_privilege1);				
			case "privilege2":
				return new ECsvData(m_privilege2);				
			case "privilege3":
				return new ECsvData(m_privilege3);				
			case "privilege4":
				return new ECsvData(m_privilege4);				
			case "privilege5":
				return new ECsvData(m_privilege5);				
			case "privilege6":
				return new ECsvData(m_privilege6);				
			case "privilege7":
				return new ECsvData(m_privilege7);				
			case "privilege8":
				return new ECsvData(m_privilege8);				
			case "privilege9":
				return new ECsvData(m_privilege9);				
			case "privilege10":
				return new ECsvData(m_privilege10);				
			case "privilege11":
				return new ECsvData(m_privilege11);				
			case "privilege12":
				return new ECsvData(m_privilege12);				
			case "privilege13":
				return new ECsvData(m_privilege13);				
			case "privilege14":
				return new ECsvData(m_privilege14);				
			case "privilege15":
				return new ECsvData(m_privilege15);				
			case "privilege16":
				return new ECsvData(m_privilege16);				
			case "privilege17":
				return new ECsvData(m_privilege17);				
			case "privilege18":
				return new ECsvData(m_privilege18);				
			case "privilege19":
				return new ECsvData(m_privilege19);				
			}
			return null;
		}
	}

	/// <summary>
	/// Fields keep their defaults, zero or null, until SetField sets them.
	/// </summary>
	private uint m_id;
	private uint m_exp;
	private JsonData m_item1;
	private JsonData m_item2;
	private JsonData m_item4;
	private JsonData m_gifts;
	private uint m_privilege1;
	private uint m_privilege2;
	private uint m_privilege3;
	private uint m_privilege4;
	private uint m_privilege5;
	private float m_privilege6;
	private float m_privilege7;
	private float m_privilege8;
	private uint m_privilege9;
	private uint m_privilege10;
	private uint m_privilege11;
	private uint m_privilege12;
	private uint m_privilege13;
	private uint m_privilege14;
	private uint m_privilege15;
	private uint m_privilege16;
	private uint m_privilege17;
	private uint m_privilege18;
	private uint m_privilege19;
}
