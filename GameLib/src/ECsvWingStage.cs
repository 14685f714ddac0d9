/*
 * Typed row for a wing-stage entry. Most columns arrive through SetField. expPro, showPro and
 * basePro are converted from a single cell object by base helpers, and wing arrives as a list
 * through SetFieldArray. The indexer wraps current values, and unknown keys return null.
 */
using System.Collections.Generic;
using LitJson;

public class ECsvWingStage : ECsvBase
{
	private uint m_id;
	private string m_name;
	private string m_stageName;
	private uint[] m_wing;
	private int m_lvMax;
	private uint m_itemLvUp;
	private uint m_costLvUp;
	private int m_exp;
	private Dictionary<int, int> m_expPro;
	private uint m_itemStageUp;
	private uint m_num;
	private uint m_costStageUp;
	private int[] m_showPro;
	private int[] m_basePro;

	public override uint id
	{
		get { return m_id; }
	}

	public string name
	{
		get { return m_name; }
	}

	public string stageName
	{
		get { return m_stageName; }
	}

	public uint[] wing
	{
		get { return m_wing; }
	}

	public int lvMax
	{
		get { return m_lvMax; }
	}

	public uint itemLvUp
	{
		get { return m_itemLvUp; }
	}

	public uint costLvUp
	{
		get { return m_costLvUp; }
	}

	public int exp
	{
		get { return m_exp; }
	}

	public Dictionary<int, int> expPro
	{
		get { return m_expPro; }
	}

	public uint itemStageUp
	{
		get { return m_itemStageUp; }
	}

	public uint num
	{
		get { return m_num; }
	}

	public uint costStageUp
	{
		get { return m_costStageUp; }
	}

	public int[] showPro
	{
		get { return m_showPro; }
	}

	public int[] basePro
	{
		get { return m_basePro; }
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
		case ("stageName"):
			m_stageName = ToString(obj);
			break;
		case ("lvMax"):
			m_lvMax = ToInt32(obj);
			break;
		case ("itemLvUp"):
			m_itemLvUp = ToUInt32(obj);
			break;
		case ("costLvUp"):
			m_costLvUp = ToUInt32(obj);
			break;
		case ("exp"):
			m_exp = ToInt32(obj);
			break;
		case ("expPro"):
			// expPro is built from one cell object in SetField, not through SetFieldDict, which is
			// empty for this table.
			m_expPro = ToDictionary_Int32_Int32(obj);
			break;
		case ("itemStageUp"):
			m_itemStageUp = ToUInt32(obj);
			break;
		case ("num"):
			m_num = ToUInt32(obj);
			break;
		case ("costStageUp"):
			m_costStageUp = ToUInt32(obj);
			break;
		case ("showPro"):
			m_showPro = ToArray_Int32(obj);
			break;
		case ("basePro"):
			m_basePro = ToArray_Int32(obj);
			break;

		}
	}

	/// <summary>
	/// wing is the only column read from a list. Any other array column name is ignored.
	/// </summary>
	public override void SetFieldArray(string field, List<object> objs)
	{
		switch (field)
		{

		case ("wing"):
			m_wing = ToArray_UInt32(objs);
			break;

		}
	}

	public override void SetFieldDict(string field, List<object> keys,
		List<object> values)
	{
	}

	/// <summary>
	/// Array and dictionary fields are wrapped by reference, so changes made through the returned
	/// object show up in this row.
	/// </summary>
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
			case ("stageName"):
				return new ECsvData(m_stageName);
			case ("wing"):
				return new ECsvData(m_wing);
			case ("lvMax"):
				return new ECsvData(m_lvMax);
			case ("itemLvUp"):
				return new ECsvData(m_itemLvUp);
			case ("costLvUp"):
				return new ECsvData(m_costLvUp);
			case ("exp"):
				return new ECsvData(m_exp);
			case ("expPro"):
				return new ECsvData(m_expPro);
			case ("itemStageUp"):
				return new ECsvData(m_itemStageUp);
			case ("num"):
				return new ECsvData(m_num);
			case ("costStageUp"):
				return new ECsvData(m_costStageUp);
			case ("showPro"):
				return new ECsvData(m_showPro);
			case ("basePro"):
				return new ECsvData(m_basePro);

			}

			return null;
		}
	}
}
