/*
 * Stores one row made of an asset string, two Bind enum columns, two Vector3 columns, and uint,
 * float and bool columns. SetField sets them by name, and they are read back through the typed
 * properties or the string indexer. Vector3 is a struct, so offset1 and offset2 return copies, and
 * changing a returned vector does not alter the row. Unset offsets stay at Vector3's zero value.
 */
using UnityEngine;

public class ECsvFx : ECsvBase
{
	private uint m_id;
	private string m_asset;
	private Bind m_bind1;
	private uint m_downloadLevel;
	private Vector3 m_offset1;
	private Bind m_bind2;
	private Vector3 m_offset2;
	private float m_scale;
	private bool m_follow;
	private float m_dura;

	public override uint id { get {return m_id;} }
	public string asset { get {return m_asset;} }
	public Bind bind1 { get {return m_bind1;} }
	public uint downloadLevel { get {return m_downloadLevel;} }
	public Vector3 offset1 { get {return m_offset1;} }
	public Bind bind2 { get {return m_bind2;} }
	public Vector3 offset2 { get {return m_offset2;} }
	public float scale { get {return m_scale;} }
	public bool follow { get {return m_follow;} }
	public float dura { get {return m_dura;} }

	public override void SetField(string field, object obj)
	{
		switch (field)
		{
			case "id":
				m_id = ToUInt32(obj);
				break;
			case "asset":
				m_asset = ToString(obj);
				break;
			case "bind1":
				m_bind1 = ToEnum<Bind>(obj);
				break;
			case "downloadLevel":
				m_downloadLevel = ToUInt32(obj);
				break;
			case "offset1":
				m_offset1 = ToVector3(obj);
				break;
			case "bind2":
				m_bind2 = ToEnum<Bind>(obj);
				break;
			case "offset2":
				m_offset2 = ToVector3(obj);
				break;
			case "scale":
				m_scale = ToSingle(obj);
				break;
			case "follow":
				// follow goes through ToBoolean into a plain bool, so a row that never set it
				// reads as false.
				m_follow = ToBoolean(obj);
				break;
			case "dura":
				m_dura = ToSingle(obj);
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
				case "asset": return new ECsvData(m_asset);
				case "bind1": return new ECsvData(m_bind1);
				case "downloadLevel": return new ECsvData(m_downloadLevel);
				case "offset1": return new ECsvData(m_offset1);
				case "bind2": return new ECsvData(m_bind2);
				case "offset2": return new ECsvData(m_offset2);
				case "scale": return new ECsvData(m_scale);
				case "follow": return new ECsvData(m_follow);
				case "dura": return new ECsvData(m_dura);
			}
			// Any key that is not one of the ten column names, or a null key, returns null.
			return null;
		}
	}
}
