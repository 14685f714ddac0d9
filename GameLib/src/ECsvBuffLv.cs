/*
 * Holds one row of buff-level table data in private fields with read-only properties. A loader
 * fills the row by column name: scalar columns arrive through SetField, the four list columns
 * through SetFieldArray, and SetFieldDict stores nothing. The string indexer reads any of these
 * names back wrapped in a new ECsvData, so a column must appear in both a setter switch and the
 * indexer to round-trip. A field that was never set keeps its default: zero, false, the enum's
 * zero value or null.
 */
using System.Collections.Generic;
using LitJson;

public class ECsvBuffLv : ECsvBase
{
	private uint m_id;
	public override uint id
	{
		get { return m_id; }
	}
	private string m_title;
	public string title
	{
		get { return m_title; }
	}
	private int m_ico;
	public int ico
	{
		get { return m_ico; }
	}
	private string m_desc;
	public string desc
	{
		get { return m_desc; }
	}
	private BuffType m_type;
	public BuffType type
	{
		get { return m_type; }
	}
	private uint m_level;
	public uint level
	{
		get { return m_level; }
	}
	private uint m_kind;
	public uint kind
	{
		get { return m_kind; }
	}
	private BuffStackSet m_stackSet;
	public BuffStackSet stackSet
	{
		get { return m_stackSet; }
	}
	private uint m_stackMax;
	public uint stackMax
	{
		get { return m_stackMax; }
	}
	private float m_delay;
	public float delay
	{
		get { return m_delay; }
	}
	private bool m_accum;
	public bool accum
	{
		get { return m_accum; }
	}
	private BuffCheckSet m_checkSet;
	public BuffCheckSet checkSet
	{
		get { return m_checkSet; }
	}
	private CsvKey m_cTerm;
	public CsvKey cTerm
	{
		get { return m_cTerm; }
	}
	private CsvKey m_cSubTerm;
	public CsvKey cSubTerm
	{
		get { return m_cSubTerm; }
	}
	private uint m_cValue;
	public uint cValue
	{
		get { return m_cValue; }
	}
	private uint m_cMax;
	public uint cMax
	{
		get { return m_cMax; }
	}
	private BuffAffect m_affect;
	public BuffAffect affect
	{
		get { return m_affect; }
	}
	/// <summary>
	/// Stays null until SetFieldArray receives "aTo"; a SetField call with that name matches no
	/// case and is dropped.
	/// </summary>
	private CsvKey[] m_aTo;
	public CsvKey[] aTo
	{
		get { return m_aTo; }
	}
	private CsvKey[] m_aFrom;
	public CsvKey[] aFrom
	{
		get { return m_aFrom; }
	}
	/// <summary>
	/// Filled through ToArray_Int32, while aFloat uses ToArray_Single, so the two lists are
	/// converted independently and nothing here ties their lengths together.
	/// </summary>
	private int[] m_aInt;
	public int[] aInt
	{
		get { return m_aInt; }
	}
	private float[] m_aFloat;
	public float[] aFloat
	{
		get { return m_aFloat; }
	}
	private float m_dura;
	public float dura
	{
		get { return m_dura; }
	}
	private uint m_max;
	public uint max
	{
		get { return m_max; }
	}
	private uint m_checkFx;
	public uint checkFx
	{
		get { return m_checkFx; }
	}
	private uint m_affectFx;
	public uint affectFx
	{
		get { return m_affectFx; }
	}
	private uint m_lastFx;
	public uint lastFx
	{
		get { return m_lastFx; }
	}
	private uint m_overFx;
	public uint overFx
	{
		get { return m_overFx; }
	}
	/// <summary>
	/// Names are compared case-sensitively, so "Level", or a list name such as "aInt", falls
	/// through with no change and no error. A repeated name overwrites the earlier value. The
	/// inherited To* helper is chosen by the field's type, and each of the six enum columns uses
	/// ToEnum with its own enum type.
	/// </summary>
	public override void SetField (string field, object obj)
	{
		switch(field)
		{
		case "id":
			 m_id= ToUInt32 (obj);
			break;
		case "title":
			 m_title= ToString (obj);
			break;
		case "ico":
			 m_ico= ToInt32 (obj);
			break;
		case "desc":
			 m_desc= ToString (obj);
			break;
		case "type":
			 m_type= ToEnum<BuffType> (obj);
			break;
		case "level":
			 m_level= ToUInt32 (obj);
			break;
		case "kind":
			 m_kind= ToUInt32 (obj);
			break;
		case "stackSet":
			 m_stackSet= ToEnum<BuffStackSet> (obj);
			break;
		case "stackMax":
			 m_stackMax= ToUInt32 (obj);
			break;
		case "delay":
			 m_delay= ToSingle (obj);
			break;
		case "accum":
			 m_accum= ToBoolean (obj);
			break;
		case "checkSet":
			 m_checkSet= ToEnum<BuffCheckSet> (obj);
			break;
		case "cTerm":
			 m_cTerm= ToEnum<CsvKey> (obj);
			break;
		case "cSubTerm":
			 m_cSubTerm= ToEnum<CsvKey> (obj);
			break;
		case "cValue":
			 m_cValue= ToUInt32 (obj);
			break;
		case "cMax":
			 m_cMax= ToUInt32 (obj);
			break;
		case "affect":
			 m_affect= ToEnum<BuffAffect> (obj);
			break;
		case "dura":
			 m_dura= ToSingle (obj);
			break;
		case "max":
			 m_max= ToUInt32 (obj);
			break;
		case "checkFx":
			 m_checkFx= ToUInt32 (obj);
			break;
		case "affectFx":
			 m_affectFx= ToUInt32 (obj);
			break;
		case "lastFx":
			 m_lastFx= ToUInt32 (obj);
			break;
		case "overFx":
			 m_overFx= ToUInt32 (obj);
			break;
		}
	}
	/// <summary>
	/// Handles only the four list columns; a scalar name sent here is ignored, just as list names
	/// are ignored by SetField.
	/// </summary>
	public override void SetFieldArray (string field, List<object> objs)
	{
		switch(field)
		{
		case "aTo":
			 m_aTo= ToArray_CsvKey (objs);
			break;
		case "aFrom":
			 m_aFrom= ToArray_CsvKey (objs);
			break;
		case "aInt":
			 m_aInt= ToArray_Int32 (objs);
			break;
		case "aFloat":
			 m_aFloat= ToArray_Single (objs);
			break;
		}
	}
	/// <summary>
	/// The switch has no cases, so a key/value list sent for this row changes no field.
	/// </summary>
	public override void SetFieldDict (string field, List<object> keys, List<object> values)
	{
		switch(field)
		{
		}
	}
	/// <summary>
	/// Matches one of the 27 column names and wraps that field's current value in a new ECsvData on
	/// each read; any other key, including one that differs only in case, yields null.
	/// </summary>
	public override ECsvData this[string key]
	{
		get 
		{ 
			switch(key)
			{
			case "id":
				return new ECsvData(m_id);
			case "title":
				return new ECsvData(m_title);
			case "ico":
				return new ECsvData(m_ico);
			case "desc":
				return new ECsvData(m_desc);
			case "type":
				return new ECsvData(m_type);
			case "level":
				return new ECsvData(m_level);
			case "kind":
				return new ECsvData(m_kind);
			case "stackSet":
				return new ECsvData(m_stackSet);
			case "stackMax":
				return new ECsvData(m_stackMax);
			case "delay":
				return new ECsvData(m_delay);
			case "accum":
				return new ECsvData(m_accum);
			case "checkSet":
				return new ECsvData(m_checkSet);
			case "cTerm":
				return new ECsvData(m_cTerm);
			case "cSubTerm":
				return new ECsvData(m_cSubTerm);
			case "cValue":
				return new ECsvData(m_cValue);
			case "cMax":
				return new ECsvData(m_cMax);
			case "affect":
				return new ECsvData(m_affect);
			case "aTo":
				return new ECsvData(m_aTo);
			case "aFrom":
				return new ECsvData(m_aFrom);
			case "aInt":
				return new ECsvData(m_aInt);
			case "aFloat":
				return new ECsvData(m_aFloat);
			case "dura":
				return new ECsvData(m_dura);
			case "max":
				return new ECsvData(m_max);
			case "checkFx":
				return new ECsvData(m_checkFx);
			case "affectFx":
				return new ECsvData(m_affectFx);
			case "lastFx":
				return new ECsvData(m_lastFx);
			case "overFx":
				return new ECsvData(m_overFx);
			}
			// Reached only when no case matched, for example with the key "ATo".
			return null;
		}
	}
}
