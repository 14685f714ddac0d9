/*
 * Typed row for a weekly-task entry with four unsigned columns. SetField copies known names into
 * fields, and the indexer wraps them in new ECsvData objects. Unrecognised names are ignored when
 * set and return null when read.
 */
using LitJson;

public class ECsvWeeklytasks : ECsvBase
{
	private uint m_id;
	private uint m_IconId;
	private uint m_TaskId;
	private uint m_Difficulty;

	public override uint id
	{
		get { return m_id; }
	}

	public uint IconId
	{
		get { return m_IconId; }
	}

	public uint TaskId
	{
		get { return m_TaskId; }
	}

	public uint Difficulty
	{
		get { return m_Difficulty; }
	}

	public override void SetField(string field, object obj)
	{
		switch (field)
		{

		case ("id"):
			m_id = ToUInt32(obj);
			break;
		case ("IconId"):
			m_IconId = ToUInt32(obj);
			break;
		case ("TaskId"):
			m_TaskId = ToUInt32(obj);
			break;
		case ("Difficulty"):
			m_Difficulty = ToUInt32(obj);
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
			case ("IconId"):
				return new ECsvData(m_IconId);
			case ("TaskId"):
				return new ECsvData(m_TaskId);
			case ("Difficulty"):
				return new ECsvData(m_Difficulty);

			}

			// Callers get null here for any other key, including keys in a different case such as
			// "iconid".
			return null;
		}
	}
}
