/*
 * Holds one table row's values, each under a fixed column name: an id, two gap and two hit floats,
 * five range floats, a uint array and five lookup tables. A loader passes each column name and raw
 * cell value to SetField, which converts the value with the ECsvBase helpers and stores it; names
 * it does not know are dropped. The string indexer reads the same names back wrapped in ECsvData.
 * A field that no SetField call reaches keeps its default of 0 or null.
 */
using UnityEngine;
using System.Collections.Generic;
using LitJson;

public class ECsvAI : ECsvBase
{
	private uint m_id;
	public override uint id { get { return m_id; } }
	private float m_thinkGap;
	public float thinkGap { get { return m_thinkGap; } }
	private float m_skillGap;
	public float skillGap { get { return m_skillGap; } }
	private float m_thinkHit;
	public float thinkHit { get { return m_thinkHit; } }
	private float m_skillHit;
	public float skillHit { get { return m_skillHit; } }
	private float m_walkRange;
	public float walkRange { get { return m_walkRange; } }
	private float m_guardRange;
	public float guardRange { get { return m_guardRange; } }
	private float m_escapeRange;
	public float escapeRange { get { return m_escapeRange; } }
	private float m_followRange;
	public float followRange { get { return m_followRange; } }
	private float m_holdRange;
	public float holdRange { get { return m_holdRange; } }
	private uint[] m_usual;
	public uint[] usual { get { return m_usual; } }
	/// <summary>
	/// Keys and values both come from one JSON object: the property names become uint keys and the
	/// values become uints.
	/// </summary>
	private Dictionary<uint, uint> m_byHit;
	public Dictionary<uint, uint> byHit { get { return m_byHit; } }
	/// <summary>
	/// Float keys are parsed from JSON property names, so a lookup only hits when the float matches
	/// a parsed key exactly.
	/// </summary>
	private Dictionary<float, uint> m_byHp;
	public Dictionary<float, uint> byHp { get { return m_byHp; } }
	private Dictionary<float, uint> m_byDist;
	public Dictionary<float, uint> byDist { get { return m_byDist; } }
	private Dictionary<CsvKey, float> m_enemyWeight;
	public Dictionary<CsvKey, float> enemyWeight { get { return m_enemyWeight; } }
	private Dictionary<CsvKey, float> m_friendWeight;
	public Dictionary<CsvKey, float> friendWeight { get { return m_friendWeight; } }

	/// <summary>
	/// The switch is case-sensitive, so a header must match a case label exactly. For example,
	/// "ThinkGap" falls to default and is ignored.
	/// </summary>
	public override void SetField(string field, System.Object obj)
	{
		switch (field)
		{
			case "id":
				m_id = ToUInt32(obj);
				break;
			case "thinkGap":
				m_thinkGap = ToSingle(obj);
				break;
			case "skillGap":
				m_skillGap = ToSingle(obj);
				break;
			case "thinkHit":
				m_thinkHit = ToSingle(obj);
				break;
			case "skillHit":
				m_skillHit = ToSingle(obj);
				break;
			case "walkRange":
				m_walkRange = ToSingle(obj);
				break;
			case "guardRange":
				m_guardRange = ToSingle(obj);
				break;
			case "escapeRange":
				m_escapeRange = ToSingle(obj);
				break;
			case "followRange":
				m_followRange = ToSingle(obj);
				break;
			case "holdRange":
				m_holdRange = ToSingle(obj);
				break;
			// The converter returns null unless the cell object is a JsonData instance. A plain
			// string cell therefore leaves usual null.
			case "usual":
				m_usual = ToArray_UInt32(obj);
				break;
			case "byHit":
				m_byHit = ToDictionary_UInt32_UInt32(obj);
				break;
			case "byHp":
				m_byHp = ToDictionary_Single_UInt32(obj);
				break;
			case "byDist":
				m_byDist = ToDictionary_Single_UInt32(obj);
				break;
			// Keys are parsed as CsvKey names by Enum.Parse. A property name that is not a CsvKey
			// member makes the conversion throw.
			case "enemyWeight":
				m_enemyWeight = ToDictionary_CsvKey_Single(obj);
				break;
			case "friendWeight":
				m_friendWeight = ToDictionary_CsvKey_Single(obj);
				break;
			default:
				break;
		}
	}

	/// <summary>
	/// Each call wraps the current field in a new ECsvData. Names match those accepted by SetField.
	/// </summary>
	public override ECsvData this[string key]
	{
		get
		{
			switch (key)
			{
				case "id":
					return new ECsvData(m_id);
				case "thinkGap":
					return new ECsvData(m_thinkGap);
				case "skillGap":
					return new ECsvData(m_skillGap);
				case "thinkHit":
					return new ECsvData(m_thinkHit);
				case "skillHit":
					return new ECsvData(m_skillHit);
				case "walkRange":
					return new ECsvData(m_walkRange);
				case "guardRange":
					return new ECsvData(m_guardRange);
				case "escapeRange":
					return new ECsvData(m_escapeRange);
				case "followRange":
					return new ECsvData(m_followRange);
				case "holdRange":
					return new ECsvData(m_holdRange);
				case "usual":
					return new ECsvData(m_usual);
				case "byHit":
					return new ECsvData(m_byHit);
				case "byHp":
					return new ECsvData(m_byHp);
				case "byDist":
					return new ECsvData(m_byDist);
				case "enemyWeight":
					return new ECsvData(m_enemyWeight);
				case "friendWeight":
					return new ECsvData(m_friendWeight);
				// An unknown key yields null, so callers must check the result before they use it.
				default:
					return null;
			}
		}
	}
}
