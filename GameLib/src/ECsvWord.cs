/*
 * Table row of lines a unit can speak. SetField fills the chances and texts, and the indexer wraps
 * them. BornWord, DeadWord and CurrentWord each roll UnityEngine.Random.value against one chance
 * and return a line or null.
 */
using LitJson;
using System;

public class ECsvWord : ECsvBase
{
	private uint m_id;
	private float m_odds;
	private string[] m_dialogue;
	private string m_born;
	private float m_bornPro;
	private string m_dead;
	private float m_deadPro;

	public override uint id
	{
		get { return m_id; }
	}

	public float odds
	{
		get { return m_odds; }
	}

	public string[] dialogue
	{
		get { return m_dialogue; }
	}

	public string born
	{
		get { return m_born; }
	}

	public float bornPro
	{
		get { return m_bornPro; }
	}

	public string dead
	{
		get { return m_dead; }
	}

	public float deadPro
	{
		get { return m_deadPro; }
	}

	public override void SetField(string field, object obj)
	{
		switch (field)
		{

		case ("id"):
			m_id = ToUInt32(obj);
			break;
		case ("odds"):
			m_odds = ToSingle(obj);
			break;
		case ("dialogue"):
			m_dialogue = ToArray_String(obj);
			break;
		case ("born"):
			m_born = ToString(obj);
			break;
		case ("bornPro"):
			m_bornPro = ToSingle(obj);
			break;
		case ("dead"):
			m_dead = ToString(obj);
			break;
		case ("deadPro"):
			m_deadPro = ToSingle(obj);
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
			case ("odds"):
				return new ECsvData(m_odds);
			case ("dialogue"):
				return new ECsvData(m_dialogue);
			case ("born"):
				return new ECsvData(m_born);
			case ("bornPro"):
				return new ECsvData(m_bornPro);
			case ("dead"):
				return new ECsvData(m_dead);
			case ("deadPro"):
				return new ECsvData(m_deadPro);

			}

			return null;
		}
	}

	/// <summary>
	/// Returns born when a roll in Unity's 0 to 1 range is at most bornPro. With bornPro 0.3 this
	/// happens about 30% of the time, a value of 1 or more always passes, and a negative value
	/// never does.
	/// </summary>
	public string BornWord()
	{
		if (UnityEngine.Random.value <= bornPro)
		{
			return born;
		}
		else
		{
			return null;
		}
	}

	/// <summary>
	/// Same rule as BornWord, using deadPro and the dead text.
	/// </summary>
	public string DeadWord()
	{
		if (UnityEngine.Random.value <= deadPro)
		{
			return dead;
		}
		else
		{
			return null;
		}
	}

	public string CurrentWord()
	{
		// The roll happens before the array checks, so a null or empty dialogue still draws a
		// random number and then returns null.
		if (UnityEngine.Random.value <= odds && dialogue != null && dialogue.Length > 0)
		{
			// Random.Range with int bounds excludes the upper bound, so the index runs from 0 to
			// Length - 1.
			return dialogue[UnityEngine.Random.Range(0, dialogue.Length)];
		}
		else
		{
			return null;
		}
	}
}
