/*
 * Holds one row of a sound table, filled through SetField and read back through typed getters or
 * the column-name indexer, which share one set of names. Volume and Delay go through ToSingle,
 * IsMusicDown through ToBoolean, and the other columns through ToInt32, ToUInt32 or ToString. Rand
 * then chooses among whichever of the three clip names were set.
 */
using LitJson;
using System;

/// <summary>
/// One sound of Sound.csv: up to three clip names (one is picked at random), volume, delay, whether music
/// ducks while it plays, its voice channel and priority.
/// </summary>
public class ECsvSound : ECsvBase
{
	private uint m_id;
	private string m_Sound1;
	private string m_Sound2;
	private string m_Sound3;
	private float m_Volume;
	private float m_Delay;
	private bool m_IsMusicDown;
	private int m_SoundType;
	private int m_PriorityLevel;

	public override uint id
	{
		get { return m_id; }
	}

	public string Sound1
	{
		get { return m_Sound1; }
	}

	public string Sound2
	{
		get { return m_Sound2; }
	}

	public string Sound3
	{
		get { return m_Sound3; }
	}

	public float Volume
	{
		get { return m_Volume; }
	}

	public float Delay
	{
		get { return m_Delay; }
	}

	public bool IsMusicDown
	{
		get { return m_IsMusicDown; }
	}

	public int SoundType
	{
		get { return m_SoundType; }
	}

	public int PriorityLevel
	{
		get { return m_PriorityLevel; }
	}

	public override void SetField(string field, object obj)
	{
		switch (field)
		{
		case ("id"):
			m_id = ToUInt32(obj);
			break;
		case ("Sound1"):
			m_Sound1 = ToString(obj);
			break;
		case ("Sound2"):
			m_Sound2 = ToString(obj);
			break;
		case ("Sound3"):
			m_Sound3 = ToString(obj);
			break;
		case ("Volume"):
			m_Volume = ToSingle(obj);
			break;
		case ("Delay"):
			m_Delay = ToSingle(obj);
			break;
		case ("IsMusicDown"):
			m_IsMusicDown = ToBoolean(obj);
			break;
		case ("SoundType"):
			m_SoundType = ToInt32(obj);
			break;
		case ("PriorityLevel"):
			m_PriorityLevel = ToInt32(obj);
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
			case ("Sound1"):
				return new ECsvData(m_Sound1);
			case ("Sound2"):
				return new ECsvData(m_Sound2);
			case ("Sound3"):
				return new ECsvData(m_Sound3);
			case ("Volume"):
				return new ECsvData(m_Volume);
			case ("Delay"):
				return new ECsvData(m_Delay);
			case ("IsMusicDown"):
				return new ECsvData(m_IsMusicDown);
			case ("SoundType"):
				return new ECsvData(m_SoundType);
			case ("PriorityLevel"):
				return new ECsvData(m_PriorityLevel);
			}
			return null;
		}
	}

	/// <summary>
	/// Created once for the class, so every row draws from the same random sequence.
	/// </summary>
	private static System.Random s_random = new System.Random();

	/// <summary>
	/// One of the non-empty clip names Sound1..Sound3, picked at random; "" when there is none.
	/// </summary>
	public string Rand()
	{
		// The array is compacted in place: non-empty names move to the front, so after the loop
		// the first n slots are the candidates. For example, Sound1 "a", Sound2 "" and Sound3 "c"
		// give all = {a, c, c} with n = 2, and Next(2) picks index 0 or 1 with equal chance.
		string[] all = { m_Sound1, m_Sound2, m_Sound3 };
		int n = 0;
		for (int i = 0; i < all.Length; i++)
		{
			if (!string.IsNullOrEmpty(all[i]))
			{
				all[n++] = all[i];
			}
		}
		// Next(n) returns 0 to n-1. The n == 0 test matters because Next(0) returns 0, and all[0]
		// would then be a null or empty Sound1; with the test, null is normalised to "".
		return n == 0 ? "" : all[s_random.Next(n)];
	}
}
