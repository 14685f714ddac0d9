/*
 * Holds one row of equipment data: an id, a name, integer hand, hole and level values, b_num, and
 * five column groups with suffixes 1 to 4 and 10, each made of a b_type integer plus b_value and
 * s_value floats. SetField fills a field by its exact column name, and the indexer reads it back
 * by the same name, returning null for anything else.
 */
using LitJson;

public class ECsvEquipment : ECsvBase
{
	private uint m_id;
	public override uint id
	{
		get { return m_id; }
	}
	private string m_name;
	public string name
	{
		get { return m_name; }
	}
	private int m_right_hand;
	public int right_hand
	{
		get { return m_right_hand; }
	}
	private int m_left_hand;
	public int left_hand
	{
		get { return m_left_hand; }
	}
	private int m_hole;
	public int hole
	{
		get { return m_hole; }
	}
	private int m_level;
	public int level
	{
		get { return m_level; }
	}
	/// <summary>
	/// The suffix-10 group is declared and matched before b_num and groups 1 to 4, but each column
	/// is set and read purely by name, so this order has no effect.
	/// </summary>
	private int m_b_type10;
	public int b_type10
	{
		get { return m_b_type10; }
	}
	private float m_b_value10;
	public float b_value10
	{
		get { return m_b_value10; }
	}
	private float m_s_value10;
	public float s_value10
	{
		get { return m_s_value10; }
	}
	/// <summary>
	/// Read as a plain integer; nothing in this class links it to how many b_type groups are
	/// filled.
	/// </summary>
	private int m_b_num;
	public int b_num
	{
		get { return m_b_num; }
	}
	private int m_b_type1;
	public int b_type1
	{
		get { return m_b_type1; }
	}
	private float m_b_value1;
	public float b_value1
	{
		get { return m_b_value1; }
	}
	private float m_s_value1;
	public float s_value1
	{
		get { return m_s_value1; }
	}
	private int m_b_type2;
	public int b_type2
	{
		get { return m_b_type2; }
	}
	private float m_b_value2;
	public float b_value2
	{
		get { return m_b_value2; }
	}
	private float m_s_value2;
	public float s_value2
	{
		get { return m_s_value2; }
	}
	private int m_b_type3;
	public int b_type3
	{
		get { return m_b_type3; }
	}
	private float m_b_value3;
	public float b_value3
	{
		get { return m_b_value3; }
	}
	private float m_s_value3;
	public float s_value3
	{
		get { return m_s_value3; }
	}
	private int m_b_type4;
	public int b_type4
	{
		get { return m_b_type4; }
	}
	private float m_b_value4;
	public float b_value4
	{
		get { return m_b_value4; }
	}
	private float m_s_value4;
	public float s_value4
	{
		get { return m_s_value4; }
	}
	/// <summary>
	/// Every b_type name goes through ToInt32 and every b_value or s_value name through ToSingle,
	/// matching each field's declared type. A name outside the 22 cases, such as "b_type5", leaves
	/// the row unchanged.
	/// </summary>
	public override void SetField (string field, object obj)
	{
		switch(field)
		{
		case "id":
			 m_id= ToUInt32 (obj);
			break;
		case "name":
			 m_name= ToString (obj);
			break;
		case "right_hand":
			 m_right_hand= ToInt32 (obj);
			break;
		case "left_hand":
			 m_left_hand= ToInt32 (obj);
			break;
		case "hole":
			 m_hole= ToInt32 (obj);
			break;
		case "level":
			 m_level= ToInt32 (obj);
			break;
		case "b_type10":
			 m_b_type10= ToInt32 (obj);
			break;
		case "b_value10":
			 m_b_value10= ToSingle (obj);
			break;
		case "s_value10":
			 m_s_value10= ToSingle (obj);
			break;
		case "b_num":
			 m_b_num= ToInt32 (obj);
			break;
		case "b_type1":
			 m_b_type1= ToInt32 (obj);
			break;
		case "b_value1":
			 m_b_value1= ToSingle (obj);
			break;
		case "s_value1":
			 m_s_value1= ToSingle (obj);
			break;
		case "b_type2":
			 m_b_type2= ToInt32 (obj);
			break;
		case "b_value2":
			 m_b_value2= ToSingle (obj);
			break;
		case "s_value2":
			 m_s_value2= ToSingle (obj);
			break;
		case "b_type3":
			 m_b_type3= ToInt32 (obj);
			break;
		case "b_value3":
			 m_b_value3= ToSingle (obj);
			break;
		case "s_value3":
			 m_s_value3= ToSingle (obj);
			break;
		case "b_type4":
			 m_b_type4= ToInt32 (obj);
			break;
		case "b_value4":
			 m_b_value4= ToSingle (obj);
			break;
		case "s_value4":
			 m_s_value4= ToSingle (obj);
			break;
		}
	}
	/// <summary>
	/// Each of the 22 names returns a new ECsvData built from the field's current value, which is 0
	/// or null if SetField never saw that column. Adding a column group needs matching cases in
	/// both switches.
	/// </summary>
	public override ECsvData this[string key]
	{
		get 
		{ 
			switch(key)
			{
			case "id":
				return new ECsvData(m_id);
			case "name":
				return new ECsvData(m_name);
			case "right_hand":
				return new ECsvData(m_right_hand);
			case "left_hand":
				return new ECsvData(m_left_hand);
			case "hole":
				return new ECsvData(m_hole);
			case "level":
				return new ECsvData(m_level);
			case "b_type10":
				return new ECsvData(m_b_type10);
			case "b_value10":
				return new ECsvData(m_b_value10);
			case "s_value10":
				return new ECsvData(m_s_value10);
			case "b_num":
				return new ECsvData(m_b_num);
			case "b_type1":
				return new ECsvData(m_b_type1);
			case "b_value1":
				return new ECsvData(m_b_value1);
			case "s_value1":
				return new ECsvData(m_s_value1);
			case "b_type2":
				return new ECsvData(m_b_type2);
			case "b_value2":
				return new ECsvData(m_b_value2);
			case "s_value2":
				return new ECsvData(m_s_value2);
			case "b_type3":
				return new ECsvData(m_b_type3);
			case "b_value3":
				return new ECsvData(m_b_value3);
			case "s_value3":
				return new ECsvData(m_s_value3);
			case "b_type4":
				return new ECsvData(m_b_type4);
			case "b_value4":
				return new ECsvData(m_b_value4);
			case "s_value4":
				return new ECsvData(m_s_value4);
			}
			return null;
		}
	}
}
