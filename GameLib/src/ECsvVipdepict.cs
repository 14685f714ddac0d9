/// <summary>
/// Holds one row of an id and sixteen text columns, depict1 to depict15 and endrow. SetField stores
/// each text through ToString and the id through ToUInt32, and the indexer returns any of them
/// wrapped in a new ECsvData.
/// </summary>
public class ECsvVipdepict : ECsvBase
{
	public override uint id
	{
		get
		{
			return m_id;
		}
	}
	public string depict1
	{
		get
		{
			return m_depict1;
		}
	}
	public string depict2
	{
		get
		{
			return m_depict2;
		}
	}
	public string depict3
	{
		get
		{
			return m_depict3;
		}
	}
	public string depict4
	{
		get
		{
			return m_depict4;
		}
	}
	public string depict5
	{
		get
		{
			return m_depict5;
		}
	}
	public string depict6
	{
		get
		{
			return m_depict6;
		}
	}
	public string depict7
	{
		get
		{
			return m_depict7;
		}
	}
	public string depict8
	{
		get
		{
			return m_depict8;
		}
	}
	public string depict9
	{
		get
		{
			return m_depict9;
		}
	}
	public string depict10
	{
		get
		{
			return m_depict10;
		}
	}
	public string depict11
	{
		get
		{
			return m_depict11;
		}
	}
	public string depict12
	{
		get
		{
			return m_depict12;
		}
	}
	public string depict13
	{
		get
		{
			return m_depict13;
		}
	}
	public string depict14
	{
		get
		{
			return m_depict14;
		}
	}
	public string depict15
	{
		get
		{
			return m_depict15;
		}
	}
	/// <summary>
	/// endrow is read and stored like the depict columns; nothing here gives it a special meaning.
	/// </summary>
	public string endrow
	{
		get
		{
			return m_endrow;
		}
	}

	/// <summary>
	/// The switch matches names exactly, so depict16 or Depict1 fall through and are ignored. A
	/// repeated column overwrites the earlier text.
	/// </summary>
	public override void SetField(string field, object obj)
	{
		switch (field)
		{
		case "id":					m_id = ToUInt32(obj);				break;
		case "depict1":				m_depict1 = ToString(obj);			break;
		case "depict2":				m_depict2 = ToString(obj);			break;
		case "depict3":				m_depict3 = ToString(obj);			break;
		case "depict4":				m_depict4 = ToString(obj);			break;
		case "depict5":				m_depict5 = ToString(obj);			break;
		case "depict6":				m_depict6 = ToString(obj);			break;
		case "depict7":				m_depict7 = ToString(obj);			break;
		case "depict8":				m_depict8 = ToString(obj);			break;
		case "depict9":				m_depict9 = ToString(obj);			break;
		case "depict10":				m_depict10 = ToString(obj);			break;
		case "depict11":				m_depict11 = ToString(obj);			break;
		case "depict12":				m_depict12 = ToString(obj);			break;
		case "depict13":				m_depict13 = ToString(obj);			break;
		case "depict14":				m_depict14 = ToString(obj);			break;
		case "depict15":				m_depict15 = ToString(obj);			break;
		case "endrow":				m_endrow = ToString(obj);			break;
		}
	}

	/// <summary>
	/// Lookups use the same exact names. Any other key, such as depict0, returns null, so a caller
	/// building names in a loop gets null past depict15.
	/// </summary>
	public override ECsvData this[string key]
	{
		get
		{
			switch (key)
			{
			case "id":
				return new ECsvData(m_id);				
			case "depict1":
				return new ECsvData(m_depict1);				
			case "depict2":
				return new ECsvData(m_depict2);				
			case "depict3":
				return new ECsvData(m_depict3);				
			case "depict4":
				return new ECsvData(m_depict4);				
			case "depict5":
				return new ECsvData(m_depict5);				
			case "depict6":
				return new ECsvData(m_depict6);				
			case "depict7":
				return new ECsvData(m_depict7);				
			case "depict8":
				return new ECsvData(m_depict8);				
			case "depict9":
				return new ECsvData(m_depict9);				
			case "depict10":
				return new ECsvData(m_depict10);				
			case "depict11":
				return new ECsvData(m_depict11);				
			case "depict12":
				return new ECsvData(m_depict12);				
			case "depict13":
				return new ECsvData(m_depict13);				
			case "depict14":
				return new ECsvData(m_depict14);				
			case "depict15":
				return new ECsvData(m_depict15);				
			case "endrow":
				return new ECsvData(m_endrow);				
			}
			return null;
		}
	}

	/// <summary>
	/// Text fields stay null until their column is set, so the depict properties can return null.
	/// </summary>
	private uint m_id;
	private string m_depict1;
	private string m_depict2;
	private string m_depict3;
	private string m_depict4;
	private string m_depict5;
	private string m_depict6;
	private string m_depict7;
	private string m_depict8;
	private string m_depict9;
	private string m_depict10;
	private string m_depict11;
	private string m_depict12;
	private string m_depict13;
	private string m_depict14;
	private string m_depict15;
	private string m_endrow;
}
