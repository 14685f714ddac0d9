/*
 * Typed row for one war-fame table entry. SetField copies each known column into its field, and
 * the string indexer wraps the field back in an ECsvData. Unknown names are ignored when set and
 * give null when read, and array and dictionary columns are ignored.
 */
using System.Collections.Generic;
using LitJson;

public class ECsvWarFame : ECsvBase
{
	private uint m_id;
	private string m_title;
	private uint m_startT;
	private uint m_point_Win;
	private uint m_point_fail;
	private uint m_sceneId;
	private uint m_guess_use;

	public override uint id
	{
		get { return m_id; }
	}

	public string title
	{
		get { return m_title; }
	}

	public uint startT
	{
		get { return m_startT; }
	}

	public uint point_Win
	{
		get { return m_point_Win; }
	}

	public uint point_fail
	{
		get { return m_point_fail; }
	}

	public uint sceneId
	{
		get { return m_sceneId; }
	}

	public uint guess_use
	{
		get { return m_guess_use; }
	}

	public override void SetField(string field, object obj)
	{
		switch (field)
		{
		case ("id"):
			m_id = ToUInt32(obj);
			break;
		case ("title"):
			m_title = ToString(obj);
			break;
		case ("startT"):
			m_startT = ToUInt32(obj);
			break;
		case ("point_Win"):
			m_point_Win = ToUInt32(obj);
			break;
		case ("point_fail"):
			m_point_fail = ToUInt32(obj);
			break;
		case ("sceneId"):
			m_sceneId = ToUInt32(obj);
			break;
		case ("guess_use"):
			m_guess_use = ToUInt32(obj);
			break;
		}
	}

	/// <summary>
	/// Both overrides are empty, so array and dictionary columns for this table are dropped.
	/// </summary>
	public override void SetFieldArray(string field, List<object> objs)
	{
	}

	public override void SetFieldDict(string field, List<object> keys,
		List<object> values)
	{
	}

	/// <summary>
	/// Each call wraps the current field value in a new ECsvData. A title that was never set comes
	/// back as a wrapper around null.
	/// </summary>
	public override ECsvData this[string key]
	{
		get
		{
			switch (key)
			{
			case ("id"):
				return new ECsvData(m_id);
			case ("title"):
				return new ECsvData(m_title);
			case ("startT"):
				return new ECsvData(m_startT);
			case ("point_Win"):
				return new ECsvData(m_point_Win);
			case ("point_fail"):
				return new ECsvData(m_point_fail);
			case ("sceneId"):
				return new ECsvData(m_sceneId);
			case ("guess_use"):
				return new ECsvData(m_guess_use);
			}

			// Unknown keys return null, not the empty wrapper that ECsvLine returns, so callers
			// must check before converting.
			return null;
		}
	}
}
