/*
 * Holds one atlas table row, keyed by the string sid instead of a numeric id. Its float z and int
 * isInit columns are filled by SetField and read back by name through the indexer.
 */
using System;
using LitJson;
using UnityEngine;
using Object = UnityEngine.Object;
using UObject = UnityEngine.Object;

//图集(client)，对应atlas.csv
public class ECsvAtlas : ECsvBase
{
	private string m_sid;
	private float m_z;
	private int m_isInit;

	public override string sid
	{
		get { return m_sid; }
	}

	public float z
	{
		get { return m_z; }
	}

	public int isInit
	{
		get { return m_isInit; }
	}

	public override void SetField(string field, object obj)
	{
		switch (field)
		{
			case "sid":
				{
					m_sid = ToString(obj);
					break;
				}
			case "z":
				{
					m_z = ToSingle(obj);
					break;
				}
			case "isInit":
				{
					m_isInit = ToInt32(obj);
					break;
				}
		}
	}

	/// <summary>
	/// Keys other than the three column names fall out of the switch and return null.
	/// </summary>
	public override ECsvData this[string key]
	{
		get
		{
			switch (key)
			{
				case "sid":
					return new ECsvData(m_sid);
				case "z":
					return new ECsvData(m_z);
				case "isInit":
					return new ECsvData(m_isInit);
			}
			return null;
		}
	}
}
