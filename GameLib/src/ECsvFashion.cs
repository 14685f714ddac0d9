/*
 * Holds one row made of a name, twelve JsonData columns, four numbered pairs of an int b_type and
 * a float b_value, and two uint columns. SetField converts each raw value by column name and
 * stores it. The properties and the string indexer read the same fields, so a value set under a
 * name is readable under that same name. This class does not override SetFieldArray or
 * SetFieldDict, so those calls reach the ECsvBase behaviour. Unset columns hold 0, 0f or null.
 */
using LitJson;

public class ECsvFashion : ECsvBase
{
	private uint m_id;
	private string m_name;
	/// <summary>
	/// Any of these JsonData columns may be null if the loader never supplied it, so readers should
	/// test for null before indexing into it.
	/// </summary>
	private JsonData m_ring;
	private JsonData m_necklace;
	private JsonData m_helmet;
	private JsonData m_dress;
	private JsonData m_shoes;
	private JsonData m_headdress;
	private JsonData m_back;
	private JsonData m_clothing;
	private JsonData m_foot;
	private JsonData m_weapons;
	private JsonData m_soul;
	private JsonData m_mount;
	/// <summary>
	/// The type and value fields pair up by their digit, so b_type1 goes with b_value1, and so on
	/// up to 4. They are separate fields, so nothing here checks that both halves of a pair were
	/// set.
	/// </summary>
	private int m_b_type1;
	private float m_b_value1;
	private int m_b_type2;
	private float m_b_value2;
	private int m_b_type3;
	private float m_b_value3;
	private int m_b_type4;
	private float m_b_value4;
	private uint m_head;
	private uint m_body;

	public override uint id { get {return m_id;} }
	public string name { get {return m_name;} }
	public JsonData ring { get {return m_ring;} }
	public JsonData necklace { get {return m_necklace;} }
	public JsonData helmet { get {return m_helmet;} }
	public JsonData dress { get {return m_dress;} }
	public JsonData shoes { get {return m_shoes;} }
	public JsonData headdress { get {return m_headdress;} }
	public JsonData back { get {return m_back;} }
	public JsonData clothing { get {return m_clothing;} }
	public JsonData foot { get {return m_foot;} }
	public JsonData weapons { get {return m_weapons;} }
	public JsonData soul { get {return m_soul;} }
	public JsonData mount { get {return m_mount;} }
	public int b_type1 { get {return m_b_type1;} }
	public float b_value1 { get {return m_b_value1;} }
	public int b_type2 { get {return m_b_type2;} }
	public float b_value2 { get {return m_b_value2;} }
	public int b_type3 { get {return m_b_type3;} }
	public float b_value3 { get {return m_b_value3;} }
	public int b_type4 { get {return m_b_type4;} }
	public float b_value4 { get {return m_b_value4;} }
	public uint head { get {return m_head;} }
	public uint body { get {return m_body;} }

	public override void SetField(string field, object obj)
	{
		// Matching is exact and case-sensitive. For example, a column named "Name" matches no case
		// and is dropped silently, and setting "b_value2" twice keeps only the last value.
		switch (field)
		{
			case "id":
				m_id = ToUInt32(obj);
				break;
			case "name":
				m_name = ToString(obj);
				break;
			case "ring":
				m_ring = ToJsonData(obj);
				break;
			case "necklace":
				m_necklace = ToJsonData(obj);
				break;
			case "helmet":
				m_helmet = ToJsonData(obj);
				break;
			case "dress":
				m_dress = ToJsonData(obj);
				break;
			case "shoes":
				m_shoes = ToJsonData(obj);
				break;
			case "headdress":
				m_headdress = ToJsonData(obj);
				break;
			case "back":
				m_back = ToJsonData(obj);
				break;
			case "clothing":
				m_clothing = ToJsonData(obj);
				break;
			case "foot":
				m_foot = ToJsonData(obj);
				break;
			case "weapons":
				m_weapons = ToJsonData(obj);
				break;
			case "soul":
				m_soul = ToJsonData(obj);
				break;
			case "mount":
				m_mount = ToJsonData(obj);
				break;
			case "b_type1":
				m_b_type1 = ToInt32(obj);
				break;
			case "b_value1":
				// Float columns go through ToSingle, so each b_value is stored as a float and the
				// indexer later wraps it as a float.
				m_b_value1 = ToSingle(obj);
				break;
			case "b_type2":
				m_b_type2 = ToInt32(obj);
				break;
			case "b_value2":
				m_b_value2 = ToSingle(obj);
				break;
			case "b_type3":
				m_b_type3 = ToInt32(obj);
				break;
			case "b_value3":
				m_b_value3 = ToSingle(obj);
				break;
			case "b_type4":
				m_b_type4 = ToInt32(obj);
				break;
			case "b_value4":
				m_b_value4 = ToSingle(obj);
				break;
			case "head":
				m_head = ToUInt32(obj);
				break;
			case "body":
				m_body = ToUInt32(obj);
				break;
		}
	}

	public override ECsvData this[string key]
	{
		get
		{
			switch (key)
			{
				case "id": return new ECsvData(m_id);
				case "name": return new ECsvData(m_name);
				case "ring": return new ECsvData(m_ring);
				case "necklace": return new ECsvData(m_necklace);
				case "helmet": return new ECsvData(m_helmet);
				case "dress": return new ECsvData(m_dress);
				case "shoes": return new ECsvData(m_shoes);
				case "headdress": return new ECsvData(m_headdress);
				case "back": return new ECsvData(m_back);
				case "clothing": return new ECsvData(m_clothing);
				case "foot": return new ECsvData(m_foot);
				case "weapons": return new ECsvData(m_weapons);
				case "soul": return new ECsvData(m_soul);
				case "mount": return new ECsvData(m_mount);
				case "b_type1": return new ECsvData(m_b_type1);
				case "b_value1": return new ECsvData(m_b_value1);
				case "b_type2": return new ECsvData(m_b_type2);
				case "b_value2": return new ECsvData(m_b_value2);
				case "b_type3": return new ECsvData(m_b_type3);
				case "b_value3": return new ECsvData(m_b_value3);
				case "b_type4": return new ECsvData(m_b_type4);
				case "b_value4": return new ECsvData(m_b_value4);
				case "head": return new ECsvData(m_head);
				case "body": return new ECsvData(m_body);
			}
			// An unknown or null key returns null.
			return null;
		}
	}
}
