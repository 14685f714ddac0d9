/*
 * Stores one row whose columns are a uint id, ints, floats and a UnityEngine FontStyle value.
 * SetField fills them by name, and they are read back through the typed properties or the string
 * indexer. The style column goes through the generic ToEnum helper, so it is held as the Unity
 * enum itself rather than an int. Unset columns stay 0, 0f or FontStyle's zero value.
 */
using UnityEngine;

public class ECsvFont : ECsvBase
{
	private uint m_id;
	private int m_scalx;
	private int m_scaly;
	private FontStyle m_style;
	private int m_spacx;
	private int m_spacy;
	/// <summary>
	/// These four float columns are read with ToSingle and, like every other column here, are
	/// stored without any range check.
	/// </summary>
	private float m_r;
	private float m_g;
	private float m_b;
	private float m_a;
	private int m_effect;
	private int m_ecolor;
	private float m_disx;
	private float m_disy;

	public override uint id { get {return m_id;} }
	public int scalx { get {return m_scalx;} }
	public int scaly { get {return m_scaly;} }
	public FontStyle style { get {return m_style;} }
	public int spacx { get {return m_spacx;} }
	public int spacy { get {return m_spacy;} }
	public float r { get {return m_r;} }
	public float g { get {return m_g;} }
	public float b { get {return m_b;} }
	public float a { get {return m_a;} }
	public int effect { get {return m_effect;} }
	public int ecolor { get {return m_ecolor;} }
	public float disx { get {return m_disx;} }
	public float disy { get {return m_disy;} }

	public override void SetField(string field, object obj)
	{
		// Single-letter names such as "r" and "a" are matched exactly like the longer ones, so a
		// differently cased "R" matches no case and is ignored.
		switch (field)
		{
			case "id":
				m_id = ToUInt32(obj);
				break;
			case "scalx":
				m_scalx = ToInt32(obj);
				break;
			case "scaly":
				m_scaly = ToInt32(obj);
				break;
			case "style":
				m_style = ToEnum<FontStyle>(obj);
				break;
			case "spacx":
				m_spacx = ToInt32(obj);
				break;
			case "spacy":
				m_spacy = ToInt32(obj);
				break;
			case "r":
				m_r = ToSingle(obj);
				break;
			case "g":
				m_g = ToSingle(obj);
				break;
			case "b":
				m_b = ToSingle(obj);
				break;
			case "a":
				m_a = ToSingle(obj);
				break;
			case "effect":
				m_effect = ToInt32(obj);
				break;
			case "ecolor":
				m_ecolor = ToInt32(obj);
				break;
			case "disx":
				m_disx = ToSingle(obj);
				break;
			case "disy":
				m_disy = ToSingle(obj);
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
				case "scalx": return new ECsvData(m_scalx);
				case "scaly": return new ECsvData(m_scaly);
				// The value goes into ECsvData typed as FontStyle, the same type SetField stored.
				case "style": return new ECsvData(m_style);
				case "spacx": return new ECsvData(m_spacx);
				case "spacy": return new ECsvData(m_spacy);
				case "r": return new ECsvData(m_r);
				case "g": return new ECsvData(m_g);
				case "b": return new ECsvData(m_b);
				case "a": return new ECsvData(m_a);
				case "effect": return new ECsvData(m_effect);
				case "ecolor": return new ECsvData(m_ecolor);
				case "disx": return new ECsvData(m_disx);
				case "disy": return new ECsvData(m_disy);
			}
			// Any other key, including null, returns null.
			return null;
		}
	}
}
