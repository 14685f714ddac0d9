/*
 * Holds one row of a soul-group table. SetField fills it column by column, and it is read back
 * through typed getters or by column name through the string indexer. Both switches use the same
 * column names, so a column added to one must be added to the other. An unknown name is ignored by
 * SetField and gives null from the indexer. Cells are converted with the ECsvBase helpers
 * ToUInt32, ToInt32, ToString and ToJsonData.
 */
using LitJson;
using System;

/// <summary>
/// One soul set of SoulGroup.csv: difficulty (1-based), the member ids (JSON array), the rune skill and up to three bonuses.
/// </summary>
public class ECsvSoulGroup : ECsvBase
{
	private uint m_id;
	private int m_difficulty;
	/// <summary>
	/// Stays null until a Group column is set. The Group getter returns this same JsonData object,
	/// so changes made through it alter the row itself.
	/// </summary>
	private JsonData m_Group;
	private string m_Name;
	private int m_Rune;
	/// <summary>
	/// Three bonus slots, each a type and a value read as Int32. A slot whose columns never arrive
	/// stays 0 in both fields.
	/// </summary>
	private int m_b_type1;
	private int m_b_value1;
	private int m_b_type2;
	private int m_b_value2;
	private int m_b_type3;
	private int m_b_value3;

	public override uint id
	{
		get { return m_id; }
	}

	public int difficulty
	{
		get { return m_difficulty; }
	}

	public JsonData Group
	{
		get { return m_Group; }
	}

	public string Name
	{
		get { return m_Name; }
	}

	public int Rune
	{
		get { return m_Rune; }
	}

	public int b_type1
	{
		get { return m_b_type1; }
	}

	public int b_value1
	{
		get { return m_b_value1; }
	}

	public int b_type2
	{
		get { return m_b_type2; }
	}

	public int b_value2
	{
		get { return m_b_value2; }
	}

	public int b_type3
	{
		get { return m_b_type3; }
	}

	public int b_value3
	{
		get { return m_b_value3; }
	}

	public override void SetField(string field, object obj)
	{
		switch (field)
		{
		case ("id"):
			m_id = ToUInt32(obj);
			break;
		case ("difficulty"):
			m_difficulty = ToInt32(obj);
			break;
		case ("Group"):
			m_Group = ToJsonData(obj);
			break;
		case ("Name"):
			m_Name = ToString(obj);
			break;
		case ("Rune"):
			m_Rune = ToInt32(obj);
			break;
		case ("b_type1"):
			m_b_type1 = ToInt32(obj);
			break;
		case ("b_value1"):
			m_b_value1 = ToInt32(obj);
			break;
		case ("b_type2"):
			m_b_type2 = ToInt32(obj);
			break;
		case ("b_value2"):
			m_b_value2 = ToInt32(obj);
			break;
		case ("b_type3"):
			m_b_type3 = ToInt32(obj);
			break;
		case ("b_value3"):
			m_b_value3 = ToInt32(obj);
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
			case ("difficulty"):
				return new ECsvData(m_difficulty);
			case ("Group"):
				return new ECsvData(m_Group);
			case ("Name"):
				return new ECsvData(m_Name);
			case ("Rune"):
				return new ECsvData(m_Rune);
			case ("b_type1"):
				return new ECsvData(m_b_type1);
			case ("b_value1"):
				return new ECsvData(m_b_value1);
			case ("b_type2"):
				return new ECsvData(m_b_type2);
			case ("b_value2"):
				return new ECsvData(m_b_value2);
			case ("b_type3"):
				return new ECsvData(m_b_type3);
			case ("b_value3"):
				return new ECsvData(m_b_value3);
			}
			// Reached for any unlisted name, including one that differs only in case, since a C#
			// string switch compares ordinally.
			return null;
		}
	}
}
