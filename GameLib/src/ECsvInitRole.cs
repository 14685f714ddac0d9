/// <summary>
/// Holds one row of a starting character table. SetField converts each named CSV cell to a string
/// or integer member, and the row is read through the typed getters or by column name through the
/// indexer. Only id is unsigned; the icon, asset, star, range, speed and sex columns are all plain
/// ints. A name outside the thirteen listed columns is ignored by SetField and gives null from the
/// indexer.
/// </summary>
public class ECsvInitRole : ECsvBase
{
	public override ECsvData this[string key]
	{
		get
		{
			// Keys match case-sensitively against these camel-case names, so "loginname" or
			// "LoginName" returns null.
			switch (key)
			{
				case "id":	{ return new ECsvData(m_id); }
				case "name":	{ return new ECsvData(m_name); }
				case "loginName":	{ return new ECsvData(m_loginName); }
				case "iconSHead":	{ return new ECsvData(m_iconSHead); }
				case "iconHead":	{ return new ECsvData(m_iconHead); }
				case "asset":	{ return new ECsvData(m_asset); }
				case "hpStar":	{ return new ECsvData(m_hpStar); }
				case "attStar":	{ return new ECsvData(m_attStar); }
				case "defStar":	{ return new ECsvData(m_defStar); }
				case "describe":	{ return new ECsvData(m_describe); }
				case "atkRange":	{ return new ECsvData(m_atkRange); }
				case "moveSpeed":	{ return new ECsvData(m_moveSpeed); }
				case "sex":	{ return new ECsvData(m_sex); }
			}
			return null;
		}
	}

	public override void SetField(string field, object obj)
	{
		switch (field)
		{
			// Only id is exposed to the base type, through the overridden id property. Every other
			// column is reachable only on this type, or by name through the indexer.
			case "id":	{ m_id=ToUInt32(obj); break; }
			case "name":	{ m_name=ToString(obj); break; }
			// name and loginName are separate columns. Both pass through ToString, and neither is
			// derived from the other.
			case "loginName":	{ m_loginName=ToString(obj); break; }
			case "iconSHead":	{ m_iconSHead=ToInt32(obj); break; }
			case "iconHead":	{ m_iconHead=ToInt32(obj); break; }
			case "asset":	{ m_asset=ToInt32(obj); break; }
			case "hpStar":	{ m_hpStar=ToInt32(obj); break; }
			case "attStar":	{ m_attStar=ToInt32(obj); break; }
			case "defStar":	{ m_defStar=ToInt32(obj); break; }
			case "describe":	{ m_describe=ToString(obj); break; }
			case "atkRange":	{ m_atkRange=ToInt32(obj); break; }
			case "moveSpeed":	{ m_moveSpeed=ToInt32(obj); break; }
			case "sex":	{ m_sex=ToInt32(obj); break; }
		}
	}

	private uint m_id;
	private string m_name;
	private string m_loginName;
	private int m_iconSHead;
	private int m_iconHead;
	private int m_asset;
	private int m_hpStar;
	private int m_attStar;
	private int m_defStar;
	private string m_describe;
	private int m_atkRange;
	private int m_moveSpeed;
	private int m_sex;

	public override uint id
	{
		get { return m_id; }
	}

	public string name
	{
		get { return m_name; }
	}

	public string loginName
	{
		get { return m_loginName; }
	}

	public int iconSHead
	{
		get { return m_iconSHead; }
	}

	public int iconHead
	{
		get { return m_iconHead; }
	}

	public int asset
	{
		get { return m_asset; }
	}

	public int hpStar
	{
		get { return m_hpStar; }
	}

	public int attStar
	{
		get { return m_attStar; }
	}

	public int defStar
	{
		get { return m_defStar; }
	}

	public string describe
	{
		get { return m_describe; }
	}

	public int atkRange
	{
		get { return m_atkRange; }
	}

	public int moveSpeed
	{
		get { return m_moveSpeed; }
	}

	public int sex
	{
		get { return m_sex; }
	}

}
