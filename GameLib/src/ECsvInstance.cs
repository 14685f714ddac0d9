/// <summary>
/// Holds one row of a stage table. SetField converts each named CSV cell into a typed member, and
/// the row is then read through getters or by name through the indexer. Besides integers, the row
/// stores an EStageDegree enum, a boss string, one string array and three unsigned-integer arrays.
/// The target/value columns are kept as three fixed numbered pairs rather than a collection.
/// Twenty-two column names appear in both switches; any other name is ignored on write and returns
/// null on read.
/// </summary>
public class ECsvInstance : ECsvBase
{
	public override ECsvData this[string key]
	{
		get
		{
			// These names must stay in step with SetField below. A column added to only one switch
			// is either never filled or never readable by name.
			switch (key)
			{
				case "id":	{ return new ECsvData(m_id); }
				case "degree":	{ return new ECsvData(m_degree); }
				case "recommand_force":	{ return new ECsvData(m_recommand_force); }
				case "lvl_limit":	{ return new ECsvData(m_lvl_limit); }
				case "practice_num":	{ return new ECsvData(m_practice_num); }
				case "boss":	{ return new ECsvData(m_boss); }
				case "limit_time":	{ return new ECsvData(m_limit_time); }
				case "pass_reward":	{ return new ECsvData(m_pass_reward); }
				case "vip_drop":	{ return new ECsvData(m_vip_drop); }
				case "target":	{ return new ECsvData(m_target); }
				case "drop_list1":	{ return new ECsvData(m_drop_list1); }
				case "drop_list2":	{ return new ECsvData(m_drop_list2); }
				case "drop_list4":	{ return new ECsvData(m_drop_list4); }
				case "ep":	{ return new ECsvData(m_ep); }
				case "times":	{ return new ECsvData(m_times); }
				case "target_size":	{ return new ECsvData(m_target_size); }
				case "target_0":	{ return new ECsvData(m_target_0); }
				case "value_0":	{ return new ECsvData(m_value_0); }
				case "target_1":	{ return new ECsvData(m_target_1); }
				case "value_1":	{ return new ECsvData(m_value_1); }
				case "target_2":	{ return new ECsvData(m_target_2); }
				case "value_2":	{ return new ECsvData(m_value_2); }
			}
			return null;
		}
	}

	public override void SetField(string field, object obj)
	{
		switch (field)
		{
			case "id":	{ m_id=ToUInt32(obj); break; }
			// degree goes through ToEnum with EStageDegree as its generic argument, so changing
			// the field's enum type requires changing this argument too.
			case "degree":	{ m_degree=ToEnum<EStageDegree>(obj); break; }
			case "recommand_force":	{ m_recommand_force=ToInt32(obj); break; }
			case "lvl_limit":	{ m_lvl_limit=ToInt32(obj); break; }
			case "practice_num":	{ m_practice_num=ToInt32(obj); break; }
			case "boss":	{ m_boss=ToString(obj); break; }
			case "limit_time":	{ m_limit_time=ToInt32(obj); break; }
			case "pass_reward":	{ m_pass_reward=ToInt32(obj); break; }
			case "vip_drop":	{ m_vip_drop=ToInt32(obj); break; }
			// target is the only string array in the row. The drop list columns use ToArray_UInt32
			// and hold unsigned integers instead.
			case "target":	{ m_target=ToArray_String(obj); break; }
			case "drop_list1":	{ m_drop_list1=ToArray_UInt32(obj); break; }
			case "drop_list2":	{ m_drop_list2=ToArray_UInt32(obj); break; }
			case "drop_list4":	{ m_drop_list4=ToArray_UInt32(obj); break; }
			case "ep":	{ m_ep=ToInt32(obj); break; }
			case "times":	{ m_times=ToInt32(obj); break; }
			// target_size and the three numbered target/value pairs are stored independently.
			// SetField does not compare target_size with how many pairs are filled, so the reader
			// decides which pairs to use.
			case "target_size":	{ m_target_size=ToInt32(obj); break; }
			case "target_0":	{ m_target_0=ToInt32(obj); break; }
			case "value_0":	{ m_value_0=ToInt32(obj); break; }
			case "target_1":	{ m_target_1=ToInt32(obj); break; }
			case "value_1":	{ m_value_1=ToInt32(obj); break; }
			case "target_2":	{ m_target_2=ToInt32(obj); break; }
			case "value_2":	{ m_value_2=ToInt32(obj); break; }
		}
	}

	private uint m_id;
	private EStageDegree m_degree;
	private int m_recommand_force;
	private int m_lvl_limit;
	private int m_practice_num;
	private string m_boss;
	private int m_limit_time;
	private int m_pass_reward;
	private int m_vip_drop;
	private string[] m_target;
	private uint[] m_drop_list1;
	private uint[] m_drop_list2;
	private uint[] m_drop_list4;
	private int m_ep;
	private int m_times;
	private int m_target_size;
	private int m_target_0;
	private int m_value_0;
	private int m_target_1;
	private int m_value_1;
	private int m_target_2;
	private int m_value_2;

	public override uint id
	{
		get { return m_id; }
	}

	public EStageDegree degree
	{
		get { return m_degree; }
	}

	public int recommand_force
	{
		get { return m_recommand_force; }
	}

	public int lvl_limit
	{
		get { return m_lvl_limit; }
	}

	public int practice_num
	{
		get { return m_practice_num; }
	}

	public string boss
	{
		get { return m_boss; }
	}

	public int limit_time
	{
		get { return m_limit_time; }
	}

	public int pass_reward
	{
		get { return m_pass_reward; }
	}

	public int vip_drop
	{
		get { return m_vip_drop; }
	}

	/// <summary>
	/// This getter hands out the stored array itself. Writing to its elements changes the row for
	/// every other reader; the drop list getters behave the same way.
	/// </summary>
	public string[] target
	{
		get { return m_target; }
	}

	public uint[] drop_list1
	{
		get { return m_drop_list1; }
	}

	public uint[] drop_list2
	{
		get { return m_drop_list2; }
	}

	public uint[] drop_list4
	{
		get { return m_drop_list4; }
	}

	public int ep
	{
		get { return m_ep; }
	}

	public int times
	{
		get { return m_times; }
	}

	public int target_size
	{
		get { return m_target_size; }
	}

	public int target_0
	{
		get { return m_target_0; }
	}

	public int value_0
	{
		get { return m_value_0; }
	}

	public int target_1
	{
		get { return m_target_1; }
	}

	public int value_1
	{
		get { return m_value_1; }
	}

	public int target_2
	{
		get { return m_target_2; }
	}

	public int value_2
	{
		get { return m_value_2; }
	}

}
