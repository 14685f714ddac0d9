/// <summary>
/// Holds one row of an item buff table. SetField converts six named CSV cells into members, and the
/// row is read through getters or by name through the indexer. affectField and affectVal2 stay as
/// raw strings, while affectVal1, stackSet and time are ints. Unknown names are ignored on write
/// and give null on read.
/// </summary>
public class ECsvItemBuff : ECsvBase
{
	public override ECsvData this[string key]
	{
		get
		{
			switch (key)
			{
				case "id":	{ return new ECsvData(m_id); }
				case "affectField":	{ return new ECsvData(m_affectField); }
				case "affectVal1":	{ return new ECsvData(m_affectVal1); }
				case "affectVal2":	{ return new ECsvData(m_affectVal2); }
				case "stackSet":	{ return new ECsvData(m_stackSet); }
				case "time":	{ return new ECsvData(m_time); }
			}
			return null;
		}
	}

	public override void SetField(string field, object obj)
	{
		switch (field)
		{
			case "id":	{ m_id=ToUInt32(obj); break; }
			case "affectField":	{ m_affectField=ToString(obj); break; }
			case "affectVal1":	{ m_affectVal1=ToInt32(obj); break; }
			// affectVal2 uses ToString while affectVal1 uses ToInt32, so the two look alike by
			// name but hold different types.
			case "affectVal2":	{ m_affectVal2=ToString(obj); break; }
			case "stackSet":	{ m_stackSet=ToInt32(obj); break; }
			case "time":	{ m_time=ToInt32(obj); break; }
		}
	}

	private uint m_id;
	private string m_affectField;
	private int m_affectVal1;
	private string m_affectVal2;
	private int m_stackSet;
	private int m_time;

	public override uint id
	{
		get { return m_id; }
	}

	public string affectField
	{
		get { return m_affectField; }
	}

	public int affectVal1
	{
		get { return m_affectVal1; }
	}

	public string affectVal2
	{
		get { return m_affectVal2; }
	}

	public int stackSet
	{
		get { return m_stackSet; }
	}

	public int time
	{
		get { return m_time; }
	}

}
