using LitJson;
using System;

/// <summary>
/// One spawn point of Spawn.csv with the monster (actor) ids it creates.
/// </summary>
public class ECsvSpawn : ECsvBase
{
	private uint m_id;
	private uint[] m_monster;

	public override uint id
	{
		get { return m_id; }
	}

	public uint[] monster
	{
		get { return m_monster; }
	}

	public override void SetField(string field, object obj)
	{
		switch (field)
		{
		case ("id"):
			m_id = ToUInt32(obj);
			break;
		case ("monster"):
			m_monster = ToArray_UInt32(obj);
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
			case ("monster"):
				return new ECsvData(m_monster);
			}
			return null;
		}
	}
}
