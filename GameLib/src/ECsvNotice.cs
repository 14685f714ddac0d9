/*
 * Holds the notice row as typed, read-only values. It is filled by column name through SetField
 * and read through the properties or the indexer, which returns null for any key other than its
 * four.
 */
using LitJson;
using System;

/// <summary>
/// The notice of Notice.csv (row 1): shown again whenever version changes.
/// </summary>
public class ECsvNotice : ECsvBase
{
	private uint m_id;
	/// <summary>
	/// Parsed with ToInt32 and left at 0 when the row has no version column.
	/// </summary>
	private int m_version;
	private string m_title;
	private string m_content;

	public override uint id
	{
		get { return m_id; }
	}

	public int version
	{
		get { return m_version; }
	}

	public string title
	{
		get { return m_title; }
	}

	public string content
	{
		get { return m_content; }
	}

	public override void SetField(string field, object obj)
	{
		switch (field)
		{
		case ("id"):
			m_id = ToUInt32(obj);
			break;
		case ("version"):
			m_version = ToInt32(obj);
			break;
		case ("title"):
			m_title = ToString(obj);
			break;
		case ("content"):
			m_content = ToString(obj);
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
			case ("version"):
				return new ECsvData(m_version);
			case ("title"):
				return new ECsvData(m_title);
			case ("content"):
				return new ECsvData(m_content);
			}
			return null;
		}
	}
}
