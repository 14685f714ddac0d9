/*
 * Holds one parsed row of the item table as typed, read-only values. A loader feeds each column
 * through SetField by its header name. Other code reads the values through the named properties or
 * by string key through the indexer, which wraps the current value in a new ECsvData. Both
 * switches use the same exact, case-sensitive column names, so a new column needs a field, a
 * property, a SetField case and an indexer case to be readable both ways.
 */
using LitJson;
using System;

/// <summary>
/// One item of Item.csv. type is a bit mask of the tip buttons; color is the quality tier (1-based).
/// </summary>
public class ECsvItem : ECsvBase
{
	/// <summary>
	/// Each field keeps its type default, 0 or null, until SetField receives its column, so a row
	/// missing a column reads as zero or null instead of failing.
	/// </summary>
	private uint m_id;
	private string m_name;
	private int m_icon;
	private int m_color;
	private int m_lv;
	private int m_type;
	private int m_stack;
	private int m_price;
	private string m_access;
	private string m_tips;
	private string m_info;
	private int m_link;
	private int m_limit_forge;
	private int m_limit_refine;
	private int m_limit_advance;
	/// <summary>
	/// The effect, voice and partnermodel ids are parsed as unsigned through ToUInt32, unlike the
	/// signed int columns, so both their properties and the indexer carry uint values.
	/// </summary>
	private uint m_dropFx;
	private uint m_dropVoice;
	private uint m_pickFx;
	private uint m_pickOverFx;
	private uint m_partnermodel;
	private int m_Diamondprices;

	public override uint id
	{
		get { return m_id; }
	}

	public string name
	{
		get { return m_name; }
	}

	public int icon
	{
		get { return m_icon; }
	}

	public int color
	{
		get { return m_color; }
	}

	public int lv
	{
		get { return m_lv; }
	}

	public int type
	{
		get { return m_type; }
	}

	public int stack
	{
		get { return m_stack; }
	}

	public int price
	{
		get { return m_price; }
	}

	public string access
	{
		get { return m_access; }
	}

	public string tips
	{
		get { return m_tips; }
	}

	public string info
	{
		get { return m_info; }
	}

	public int link
	{
		get { return m_link; }
	}

	public int limit_forge
	{
		get { return m_limit_forge; }
	}

	public int limit_refine
	{
		get { return m_limit_refine; }
	}

	public int limit_advance
	{
		get { return m_limit_advance; }
	}

	public uint dropFx
	{
		get { return m_dropFx; }
	}

	public uint dropVoice
	{
		get { return m_dropVoice; }
	}

	public uint pickFx
	{
		get { return m_pickFx; }
	}

	public uint pickOverFx
	{
		get { return m_pickOverFx; }
	}

	public uint partnermodel
	{
		get { return m_partnermodel; }
	}

	public int Diamondprices
	{
		get { return m_Diamondprices; }
	}

	/// <summary>
	/// Converts obj with the base helper that matches the field's declared type and stores it. A
	/// name with no case, including a differently cased one such as "diamondprices", falls through
	/// the switch and is ignored without error. Setting the same name twice keeps only the last
	/// value.
	/// </summary>
	public override void SetField(string field, object obj)
	{
		switch (field)
		{
		case ("id"):
			m_id = ToUInt32(obj);
			break;
		case ("name"):
			m_name = ToString(obj);
			break;
		case ("icon"):
			m_icon = ToInt32(obj);
			break;
		case ("color"):
			m_color = ToInt32(obj);
			break;
		case ("lv"):
			m_lv = ToInt32(obj);
			break;
		case ("type"):
			m_type = ToInt32(obj);
			break;
		case ("stack"):
			m_stack = ToInt32(obj);
			break;
		case ("price"):
			m_price = ToInt32(obj);
			break;
		case ("access"):
			m_access = ToString(obj);
			break;
		case ("tips"):
			m_tips = ToString(obj);
			break;
		case ("info"):
			m_info = ToString(obj);
			break;
		case ("link"):
			m_link = ToInt32(obj);
			break;
		case ("limit_forge"):
			m_limit_forge = ToInt32(obj);
			break;
		case ("limit_refine"):
			m_limit_refine = ToInt32(obj);
			break;
		case ("limit_advance"):
			m_limit_advance = ToInt32(obj);
			break;
		case ("dropFx"):
			m_dropFx = ToUInt32(obj);
			break;
		case ("dropVoice"):
			m_dropVoice = ToUInt32(obj);
			break;
		case ("pickFx"):
			m_pickFx = ToUInt32(obj);
			break;
		case ("pickOverFx"):
			m_pickOverFx = ToUInt32(obj);
			break;
		case ("partnermodel"):
			m_partnermodel = ToUInt32(obj);
			break;
		// Matching is exact, so the column header must be spelled "Diamondprices" with the capital
		// D for this value to load.
		case ("Diamondprices"):
			m_Diamondprices = ToInt32(obj);
			break;
		}
	}

	/// <summary>
	/// Builds a fresh ECsvData on every lookup instead of caching one, so each read reflects the
	/// field's current value. An unknown or differently cased key returns null, so callers must
	/// check the result before using it.
	/// </summary>
	public override ECsvData this[string key]
	{
		get
		{
			switch (key)
			{
			case ("id"):
				return new ECsvData(m_id);
			case ("name"):
				return new ECsvData(m_name);
			case ("icon"):
				return new ECsvData(m_icon);
			case ("color"):
				return new ECsvData(m_color);
			case ("lv"):
				return new ECsvData(m_lv);
			case ("type"):
				return new ECsvData(m_type);
			case ("stack"):
				return new ECsvData(m_stack);
			case ("price"):
				return new ECsvData(m_price);
			case ("access"):
				return new ECsvData(m_access);
			case ("tips"):
				return new ECsvData(m_tips);
			case ("info"):
				return new ECsvData(m_info);
			case ("link"):
				return new ECsvData(m_link);
			case ("limit_forge"):
				return new ECsvData(m_limit_forge);
			case ("limit_refine"):
				return new ECsvData(m_limit_refine);
			case ("limit_advance"):
				return new ECsvData(m_limit_advance);
			case ("dropFx"):
				return new ECsvData(m_dropFx);
			case ("dropVoice"):
				return new ECsvData(m_dropVoice);
			case ("pickFx"):
				return new ECsvData(m_pickFx);
			case ("pickOverFx"):
				return new ECsvData(m_pickOverFx);
			case ("partnermodel"):
				return new ECsvData(m_partnermodel);
			case ("Diamondprices"):
				return new ECsvData(m_Diamondprices);
			}
			return null;
		}
	}
}
