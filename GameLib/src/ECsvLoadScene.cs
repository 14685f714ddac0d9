/*
 * Holds one parsed row of a scene layout table as typed, read-only values. It is filled column by
 * column through SetField and read back through the named properties or by key through the
 * indexer. Position, rotation, scale and light-map offset each arrive as separate float columns.
 * They are stored exactly as converted, with no normalising or combining here, so any assembly
 * into vectors is left to the caller.
 */
using LitJson;
using System;

/// <summary>
/// One node of a scene layout asset/scene/<scene>_<day|night>.csv: the prefab name, its transform and light-map
/// data. parent -1 marks a root that owns child light-map rows; a row with parent > 0 belongs to that root.
/// </summary>
public class ECsvLoadScene : ECsvBase
{
	private uint m_id;
	private string m_name;
	/// <summary>
	/// Kept signed because a root row stores -1 here. A row that never receives a parent column
	/// stays at 0.
	/// </summary>
	private int m_parent;
	private int m_layer;
	private string m_tag;
	private float m_x;
	private float m_y;
	private float m_z;
	private float m_rx;
	private float m_ry;
	private float m_rz;
	private float m_rw;
	private float m_sx;
	private float m_sy;
	private float m_sz;
	/// <summary>
	/// Read as a signed int, so a negative light-map index in the data loads unchanged.
	/// </summary>
	private int m_lmIndex;
	private float m_lmOffx;
	private float m_lmOffy;
	private float m_lmOffz;
	private float m_lmOffw;
	/// <summary>
	/// Stored as its own string alongside the numeric parent. Nothing in this class links the two
	/// values.
	/// </summary>
	private string m_parentObj;

	public override uint id
	{
		get { return m_id; }
	}

	public string name
	{
		get { return m_name; }
	}

	public int parent
	{
		get { return m_parent; }
	}

	public int layer
	{
		get { return m_layer; }
	}

	public string tag
	{
		get { return m_tag; }
	}

	public float x
	{
		get { return m_x; }
	}

	public float y
	{
		get { return m_y; }
	}

	public float z
	{
		get { return m_z; }
	}

	public float rx
	{
		get { return m_rx; }
	}

	public float ry
	{
		get { return m_ry; }
	}

	public float rz
	{
		get { return m_rz; }
	}

	public float rw
	{
		get { return m_rw; }
	}

	public float sx
	{
		get { return m_sx; }
	}

	public float sy
	{
		get { return m_sy; }
	}

	public float sz
	{
		get { return m_sz; }
	}

	public int lmIndex
	{
		get { return m_lmIndex; }
	}

	public float lmOffx
	{
		get { return m_lmOffx; }
	}

	public float lmOffy
	{
		get { return m_lmOffy; }
	}

	public float lmOffz
	{
		get { return m_lmOffz; }
	}

	public float lmOffw
	{
		get { return m_lmOffw; }
	}

	public string parentObj
	{
		get { return m_parentObj; }
	}

	/// <summary>
	/// Each case picks the converter that matches the field type. That is ToSingle for all fourteen
	/// float columns, ToInt32 for parent, layer and lmIndex, ToString for the text columns and
	/// ToUInt32 for id. Unmatched names are skipped silently, and a repeated name overwrites the
	/// earlier value.
	/// </summary>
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
		case ("parent"):
			m_parent = ToInt32(obj);
			break;
		case ("layer"):
			m_layer = ToInt32(obj);
			break;
		case ("tag"):
			m_tag = ToString(obj);
			break;
		case ("x"):
			m_x = ToSingle(obj);
			break;
		case ("y"):
			m_y = ToSingle(obj);
			break;
		case ("z"):
			m_z = ToSingle(obj);
			break;
		case ("rx"):
			m_rx = ToSingle(obj);
			break;
		case ("ry"):
			m_ry = ToSingle(obj);
			break;
		case ("rz"):
			m_rz = ToSingle(obj);
			break;
		case ("rw"):
			m_rw = ToSingle(obj);
			break;
		case ("sx"):
			m_sx = ToSingle(obj);
			break;
		case ("sy"):
			m_sy = ToSingle(obj);
			break;
		case ("sz"):
			m_sz = ToSingle(obj);
			break;
		case ("lmIndex"):
			m_lmIndex = ToInt32(obj);
			break;
		case ("lmOffx"):
			m_lmOffx = ToSingle(obj);
			break;
		case ("lmOffy"):
			m_lmOffy = ToSingle(obj);
			break;
		case ("lmOffz"):
			m_lmOffz = ToSingle(obj);
			break;
		case ("lmOffw"):
			m_lmOffw = ToSingle(obj);
			break;
		case ("parentObj"):
			m_parentObj = ToString(obj);
			break;
		}
	}

	/// <summary>
	/// Wraps the current value in a new ECsvData on each call. Keys are case-sensitive, so "X"
	/// instead of "x" returns null, which callers must handle.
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
			case ("parent"):
				return new ECsvData(m_parent);
			case ("layer"):
				return new ECsvData(m_layer);
			case ("tag"):
				return new ECsvData(m_tag);
			case ("x"):
				return new ECsvData(m_x);
			case ("y"):
				return new ECsvData(m_y);
			case ("z"):
				return new ECsvData(m_z);
			case ("rx"):
				return new ECsvData(m_rx);
			case ("ry"):
				return new ECsvData(m_ry);
			case ("rz"):
				return new ECsvData(m_rz);
			case ("rw"):
				return new ECsvData(m_rw);
			case ("sx"):
				return new ECsvData(m_sx);
			case ("sy"):
				return new ECsvData(m_sy);
			case ("sz"):
				return new ECsvData(m_sz);
			case ("lmIndex"):
				return new ECsvData(m_lmIndex);
			case ("lmOffx"):
				return new ECsvData(m_lmOffx);
			case ("lmOffy"):
				return new ECsvData(m_lmOffy);
			case ("lmOffz"):
				return new ECsvData(m_lmOffz);
			case ("lmOffw"):
				return new ECsvData(m_lmOffw);
			case ("parentObj"):
				return new ECsvData(m_parentObj);
			}
			return null;
		}
	}
}
