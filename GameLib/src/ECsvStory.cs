/*
 * Holds one row of a twelve-step story table. SetField fills it column by column, and it is read
 * back through typed getters or by column name through the string indexer. Each step N is the
 * triple storyN, typeN and objN, and the same numeric suffix ties the three together in the
 * fields, the getters and both switches. Text goes through ToString, the step type through
 * ToEnum<EStoryType> and the object through ToInt32. Adding a step or column means changing four
 * places with the same spelling: the fields, a getter, a SetField case and an indexer case.
 */
using LitJson;
using System;

/// <summary>
/// One story of Story.csv: up to twelve steps, each a text, a step type and an object id; empty texts are skipped.
/// </summary>
public class ECsvStory : ECsvBase
{
	private uint m_id;
	/// <summary>
	/// Step text stays null until its column is set; nothing in this class fills in an absent step,
	/// so unused steps read as null.
	/// </summary>
	private string m_story1;
	/// <summary>
	/// An unset step type keeps the enum default, underlying value 0, whether or not EStoryType
	/// defines a member with that value.
	/// </summary>
	private EStoryType m_type1;
	/// <summary>
	/// Read as a signed Int32. It is 0 when the column is absent, so a stored 0 can't be told apart
	/// from a missing value.
	/// </summary>
	private int m_obj1;
	private string m_story2;
	private EStoryType m_type2;
	private int m_obj2;
	private string m_story3;
	private EStoryType m_type3;
	private int m_obj3;
	private string m_story4;
	private EStoryType m_type4;
	private int m_obj4;
	private string m_story5;
	private EStoryType m_type5;
	private int m_obj5;
	private string m_story6;
	private EStoryType m_type6;
	private int m_obj6;
	private string m_story7;
	private EStoryType m_type7;
	private int m_obj7;
	private string m_story8;
	private EStoryType m_type8;
	private int m_obj8;
	private string m_story9;
	private EStoryType m_type9;
	private int m_obj9;
	private string m_story10;
	private EStoryType m_type10;
	private int m_obj10;
	private string m_story11;
	private EStoryType m_type11;
	private int m_obj11;
	/// <summary>
	/// Step 12 is the last slot. A column such as story13 would fall through both switches, so it
	/// would be ignored on write and give null on read.
	/// </summary>
	private string m_story12;
	private EStoryType m_type12;
	private int m_obj12;

	public override uint id
	{
		get { return m_id; }
	}

	/// <summary>
	/// Getters return the stored values directly; the three getters with the same suffix together
	/// describe one step.
	/// </summary>
	public string story1
	{
		get { return m_story1; }
	}

	public EStoryType type1
	{
		get { return m_type1; }
	}

	public int obj1
	{
		get { return m_obj1; }
	}

	public string story2
	{
		get { return m_story2; }
	}

	public EStoryType type2
	{
		get { return m_type2; }
	}

	public int obj2
	{
		get { return m_obj2; }
	}

	public string story3
	{
		get { return m_story3; }
	}

	public EStoryType type3
	{
		get { return m_type3; }
	}

	public int obj3
	{
		get { return m_obj3; }
	}

	public string story4
	{
		get { return m_story4; }
	}

	public EStoryType type4
	{
		get { return m_type4; }
	}

	public int obj4
	{
		get { return m_obj4; }
	}

	public string story5
	{
		get { return m_story5; }
	}

	public EStoryType type5
	{
		get { return m_type5; }
	}

	public int obj5
	{
		get { return m_obj5; }
	}

	public string story6
	{
		get { return m_story6; }
	}

	public EStoryType type6
	{
		get { return m_type6; }
	}

	public int obj6
	{
		get { return m_obj6; }
	}

	public string story7
	{
		get { return m_story7; }
	}

	public EStoryType type7
	{
		get { return m_type7; }
	}

	public int obj7
	{
		get { return m_obj7; }
	}

	public string story8
	{
		get { return m_story8; }
	}

	public EStoryType type8
	{
		get { return m_type8; }
	}

	public int obj8
	{
		get { return m_obj8; }
	}

	public string story9
	{
		get { return m_story9; }
	}

	public EStoryType type9
	{
		get { return m_type9; }
	}

	public int obj9
	{
		get { return m_obj9; }
	}

	public string story10
	{
		get { return m_story10; }
	}

	public EStoryType type10
	{
		get { return m_type10; }
	}

	public int obj10
	{
		get { return m_obj10; }
	}

	public string story11
	{
		get { return m_story11; }
	}

	public EStoryType type11
	{
		get { return m_type11; }
	}

	public int obj11
	{
		get { return m_obj11; }
	}

	public string story12
	{
		get { return m_story12; }
	}

	public EStoryType type12
	{
		get { return m_type12; }
	}

	public int obj12
	{
		get { return m_obj12; }
	}

	/// <summary>
	/// Columns may arrive in any order, because each case writes one field on its own. A column
	/// seen twice keeps its last value, and an unknown column is skipped without error.
	/// </summary>
	public override void SetField(string field, object obj)
	{
		switch (field)
		{
		case ("id"):
			m_id = ToUInt32(obj);
			break;
		case ("story1"):
			m_story1 = ToString(obj);
			break;
		case ("type1"):
			// ECsvBase.ToEnum decides how a text or numeric cell maps to an EStoryType member.
			m_type1 = ToEnum<EStoryType>(obj);
			break;
		case ("obj1"):
			m_obj1 = ToInt32(obj);
			break;
		case ("story2"):
			m_story2 = ToString(obj);
			break;
		case ("type2"):
			m_type2 = ToEnum<EStoryType>(obj);
			break;
		case ("obj2"):
			m_obj2 = ToInt32(obj);
			break;
		case ("story3"):
			m_story3 = ToString(obj);
			break;
		case ("type3"):
			m_type3 = ToEnum<EStoryType>(obj);
			break;
		case ("obj3"):
			m_obj3 = ToInt32(obj);
			break;
		case ("story4"):
			m_story4 = ToString(obj);
			break;
		case ("type4"):
			m_type4 = ToEnum<EStoryType>(obj);
			break;
		case ("obj4"):
			m_obj4 = ToInt32(obj);
			break;
		case ("story5"):
			m_story5 = ToString(obj);
			break;
		case ("type5"):
			m_type5 = ToEnum<EStoryType>(obj);
			break;
		case ("obj5"):
			m_obj5 = ToInt32(obj);
			break;
		case ("story6"):
			m_story6 = ToString(obj);
			break;
		case ("type6"):
			m_type6 = ToEnum<EStoryType>(obj);
			break;
		case ("obj6"):
			m_obj6 = ToInt32(obj);
			break;
		case ("story7"):
			m_story7 = ToString(obj);
			break;
		case ("type7"):
			m_type7 = ToEnum<EStoryType>(obj);
			break;
		case ("obj7"):
			m_obj7 = ToInt32(obj);
			break;
		case ("story8"):
			m_story8 = ToString(obj);
			break;
		case ("type8"):
			m_type8 = ToEnum<EStoryType>(obj);
			break;
		case ("obj8"):
			m_obj8 = ToInt32(obj);
			break;
		case ("story9"):
			m_story9 = ToString(obj);
			break;
		case ("type9"):
			m_type9 = ToEnum<EStoryType>(obj);
			break;
		case ("obj9"):
			m_obj9 = ToInt32(obj);
			break;
		case ("story10"):
			m_story10 = ToString(obj);
			break;
		case ("type10"):
			m_type10 = ToEnum<EStoryType>(obj);
			break;
		case ("obj10"):
			m_obj10 = ToInt32(obj);
			break;
		case ("story11"):
			m_story11 = ToString(obj);
			break;
		case ("type11"):
			m_type11 = ToEnum<EStoryType>(obj);
			break;
		case ("obj11"):
			m_obj11 = ToInt32(obj);
			break;
		case ("story12"):
			m_story12 = ToString(obj);
			break;
		case ("type12"):
			m_type12 = ToEnum<EStoryType>(obj);
			break;
		case ("obj12"):
			m_obj12 = ToInt32(obj);
			break;
		}
	}

	/// <summary>
	/// Each call wraps the value in a new ECsvData, so two lookups of the same key give two
	/// different wrapper objects.
	/// </summary>
	public override ECsvData this[string key]
	{
		get
		{
			// A key matches only the exact spelling used in SetField; type1 and Type1 are
			// different keys.
			switch (key)
			{
			case ("id"):
				return new ECsvData(m_id);
			case ("story1"):
				return new ECsvData(m_story1);
			case ("type1"):
				return new ECsvData(m_type1);
			case ("obj1"):
				return new ECsvData(m_obj1);
			case ("story2"):
				return new ECsvData(m_story2);
			case ("type2"):
				return new ECsvData(m_type2);
			case ("obj2"):
				return new ECsvData(m_obj2);
			case ("story3"):
				return new ECsvData(m_story3);
			case ("type3"):
				return new ECsvData(m_type3);
			case ("obj3"):
				return new ECsvData(m_obj3);
			case ("story4"):
				return new ECsvData(m_story4);
			case ("type4"):
				return new ECsvData(m_type4);
			case ("obj4"):
				return new ECsvData(m_obj4);
			case ("story5"):
				return new ECsvData(m_story5);
			case ("type5"):
				return new ECsvData(m_type5);
			case ("obj5"):
				return new ECsvData(m_obj5);
			case ("story6"):
				return new ECsvData(m_story6);
			case ("type6"):
				return new ECsvData(m_type6);
			case ("obj6"):
				return new ECsvData(m_obj6);
			case ("story7"):
				return new ECsvData(m_story7);
			case ("type7"):
				return new ECsvData(m_type7);
			case ("obj7"):
				return new ECsvData(m_obj7);
			case ("story8"):
				return new ECsvData(m_story8);
			case ("type8"):
				return new ECsvData(m_type8);
			case ("obj8"):
				return new ECsvData(m_obj8);
			case ("story9"):
				return new ECsvData(m_story9);
			case ("type9"):
				return new ECsvData(m_type9);
			case ("obj9"):
				return new ECsvData(m_obj9);
			case ("story10"):
				return new ECsvData(m_story10);
			case ("type10"):
				return new ECsvData(m_type10);
			case ("obj10"):
				return new ECsvData(m_obj10);
			case ("story11"):
				return new ECsvData(m_story11);
			case ("type11"):
				return new ECsvData(m_type11);
			case ("obj11"):
				return new ECsvData(m_obj11);
			case ("story12"):
				return new ECsvData(m_story12);
			case ("type12"):
				return new ECsvData(m_type12);
			case ("obj12"):
				return new ECsvData(m_obj12);
			}
			// Null, not an exception, marks an unknown key, so callers must null-check the result
			// before using it.
			return null;
		}
	}
}
