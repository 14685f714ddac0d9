/*
 * Holds one row of chapter table data: a numeric id and index, the Chapter string, two instance
 * ids and a StarSoul value. Each is set by column name through SetField and read back by name
 * through the indexer.
 */
using LitJson;

public class ECsvChapterSoul : ECsvBase
{
	private uint m_id;
	public override uint id
	{
		get { return m_id; }
	}
	private uint m_index;
	public uint index
	{
		get { return m_index; }
	}
	private string m_Chapter;
	public string Chapter
	{
		get { return m_Chapter; }
	}
	private uint m_InstanceID_show;
	public uint InstanceID_show
	{
		get { return m_InstanceID_show; }
	}
	private uint m_InstanceID_buy;
	public uint InstanceID_buy
	{
		get { return m_InstanceID_buy; }
	}
	private uint m_StarSoul;
	public uint StarSoul
	{
		get { return m_StarSoul; }
	}
	/// <summary>
	/// Names are case-sensitive, so "chapter" matches nothing and m_Chapter stays null; the indexer
	/// then wraps that null as it stands.
	/// </summary>
	public override void SetField (string field, object obj)
	{
		switch(field)
		{
		case "id":
			 m_id= ToUInt32 (obj);
			break;
		case "index":
			 m_index= ToUInt32 (obj);
			break;
		case "Chapter":
			 m_Chapter= ToString (obj);
			break;
		case "InstanceID_show":
			 m_InstanceID_show= ToUInt32 (obj);
			break;
		case "InstanceID_buy":
			 m_InstanceID_buy= ToUInt32 (obj);
			break;
		case "StarSoul":
			 m_StarSoul= ToUInt32 (obj);
			break;
		}
	}
	public override ECsvData this[string key]
	{
		get 
		{ 
			switch(key)
			{
			case "id":
				return new ECsvData(m_id);
			case "index":
				return new ECsvData(m_index);
			case "Chapter":
				return new ECsvData(m_Chapter);
			case "InstanceID_show":
				return new ECsvData(m_InstanceID_show);
			case "InstanceID_buy":
				return new ECsvData(m_InstanceID_buy);
			case "StarSoul":
				return new ECsvData(m_StarSoul);
			}
			// Unknown keys return null rather than an ECsvData.
			return null;
		}
	}
}
